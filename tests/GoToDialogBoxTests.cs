/*
 * Checks that the address dialog's OK button parses the masked text as hexadecimal into HexValue
 * and closes with OK. Text with non-hex letters leaves HexValue at 0 and DialogResult at None,
 * which keeps a modal dialog open.
 */
using System;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class GoToDialogBoxTests
    {
        [Fact]
        public void TypedHexDigitsBecomeHexValue()
        {
            GoToDialogBox form = new GoToDialogBox("Enter address to display:", "Dump Memory At:", 0x140000000);
            Program.Field<MaskedTextBox>(form, "GoToDialogTextBox").Text = "0000000140001A2F";
            Program.Call(form, "GoToOkButton_Click", form, EventArgs.Empty);
            Assert.Equal(0x140001A2FL, form.HexValue);
            Assert.Equal(DialogResult.OK, form.DialogResult);
        }

        [Fact]
        public void OtherLettersKeepTheDialogOpen()
        {
            GoToDialogBox form = new GoToDialogBox("Enter address to display:", "Dump Memory At:", 0);
            Program.Field<MaskedTextBox>(form, "GoToDialogTextBox").Text = "00000000000000XY";
            Program.Call(form, "GoToOkButton_Click", form, EventArgs.Empty);
            Assert.Equal(0L, form.HexValue);
            Assert.Equal(DialogResult.None, form.DialogResult);
        }
    }
}
