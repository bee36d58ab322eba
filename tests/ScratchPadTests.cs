/*
 * Opens the scratch pad through the Tools menu handler and pastes clipboard text while part of its
 * text is selected. Answering No to the overwrite prompt keeps the selection and inserts after it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class ScratchPadTests : FormTest
    {
        [Fact]
        public void PasteAnsweredNoInsertsAfterTheSelection()
        {
            MainForm form = Program.LoadedMainForm();
            form.Show();
            Program.Call(form, "ToolsScratchPadMenuItem_Click", form, EventArgs.Empty);
            Form pad = form.MdiChildren.Last();
            RichTextBox text = Program.Field<RichTextBox>(pad, "ScratchPadRichTextBox");
            text.Text = "abcdef";
            text.Select(1, 2);
            Clipboard.SetText("XY");
            Assert.Equal(new[] { "Do you want to paste over current selection?" }, Program.MessageBoxes(() => Program.Call(pad, "ScratchPadPasteMenuItem_Click", pad, EventArgs.Empty), DialogResult.No));
            // Select(1, 2) covers "bc", so "XY" lands at index 3, giving "abcXYdef"
            Assert.Equal("abcXYdef", text.Text);
        }
    }
}
