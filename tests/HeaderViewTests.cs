/*
 * Checks the header and section views of sample.dll against the file's own bytes. Row rebuilds a
 * memory-view line from the raw image so dumps compare exactly. The tests cover detail listings,
 * dumps under RVA and VA addressing, Dump Memory At and Rebase Image through the address dialog,
 * index search, refresh and copying the tree. Dialogs are answered through a callback, and
 * settings change by writing the main form's pSettings before a view opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class HeaderViewTests : FormTest
    {
        /// <summary>
        /// Read once for the class, so every Row call indexes the same array; a fileOffset less
        /// than 16 bytes from the end would throw.
        /// </summary>
        static readonly byte[] Image = File.ReadAllBytes(Program.DataFile("sample.dll"));

        // The dump's row for 16 bytes of the file, as the memory view lays it out
        static string Row(ulong address, int fileOffset)
        {
            // Sixteen "XX " groups with an extra space after the eighth, then sixteen characters
            // where bytes outside 0x20–0x7E become '.', again spaced after the eighth. The address
            // goes first as sixteen hex digits and three spaces.
            string hex = string.Concat(Enumerable.Range(0, 16).Select(i => Image[fileOffset + i].ToString("X2") + " " + (i == 7 ? " " : "")));
            string text = string.Concat(Enumerable.Range(0, 16).Select(i => (Image[fileOffset + i] >= 0x20 && Image[fileOffset + i] < 0x7F ? (char)Image[fileOffset + i] : '.') + (i == 7 ? " " : "")));
            return address.ToString("X16") + "   " + hex + text;
        }

        [Fact]
        public void DetailShowsEachHeadersFields()
        {
            MainForm form = Program.Browse("sample.dll");
            string[] dos = Program.Lines(Program.OpenView(form, Program.Node(form, "DOS Header"), "ViewDetailMenuItem_Click"), "DetailListBox");
            // Numeric fields show hex and then decimal in parentheses, while addresses such as
            // ImageBase and VirtualAddress show only zero-padded hex.
            Assert.Contains("e_magic: 0x5A4D (23117)", dos);
            Assert.Contains("e_lfanew: 0x80 (128)", dos);
            string[] file = Program.Lines(Program.OpenView(form, Program.Node(form, "File Header"), "ViewDetailMenuItem_Click"), "DetailListBox");
            Assert.Contains("Machine: 0x8664 (34404)", file);
            Assert.Contains("NumberOfSections: 0xC (12)", file);
            string[] optional = Program.Lines(Program.OpenView(form, Program.Node(form, "Optional Header"), "ViewDetailMenuItem_Click"), "DetailListBox");
            Assert.Contains("ImageBase: 0x0000000371150000", optional);
            Assert.Contains("Magic: 0x20B (523)", optional);
            string[] text = Program.Lines(Program.OpenView(form, Program.Node(form, "Sections", ".text"), "ViewDetailMenuItem_Click"), "DetailListBox");
            Assert.Contains("VirtualAddress: 0x00001000", text);
            Assert.Contains("PointerToRawData: 0x400 (1024)", text);
        }

        [Fact]
        public void MemoryDumpsHeadersAndSectionsFromTheFile()
        {
            MainForm form = Program.Browse("sample.dll");
            string[] dos = Program.Lines(Program.OpenView(form, Program.Node(form, "DOS Header"), "ViewMemoryMenuItem_Click"), "MemoryListBox");
            // Four rows cover the 64-byte DOS header. The .text dump starts at RVA 0x1000 from
            // file offset 0x400 and runs 0x1600 bytes, 352 rows.
            Assert.Equal(4, dos.Length);
            Assert.Equal(Row(0, 0), dos[0]);
            string[] text = Program.Lines(Program.OpenView(form, Program.Node(form, "Sections", ".text"), "ViewMemoryMenuItem_Click"), "MemoryListBox");
            Assert.Equal(Row(0x1000, 0x400), text[0]);
            Assert.Equal(0x1600 / 16, text.Length);
            // Addresses as VAs where the settings say so
            Program.Field<Settings>(form, "pSettings").UseRVAs = false;
            text = Program.Lines(Program.OpenView(form, Program.Node(form, "Sections", ".text"), "ViewMemoryMenuItem_Click"), "MemoryListBox");
            // With VA addressing only the address column changes; the bytes still come from file
            // offset 0x400.
            Assert.Equal(Row(0x371151000, 0x400), text[0]);
        }

        static void AnswerAddress(Form dialog, string hexDigits)
        {
            Program.Field<MaskedTextBox>(dialog, "GoToDialogTextBox").Text = hexDigits;
            Program.Call(dialog, "GoToOkButton_Click", dialog, EventArgs.Empty);
        }

        [Fact]
        public void DumpMemoryAtAndRebaseImage()
        {
            MainForm form = Program.Browse("sample.dll");
            // The typed VA 0x371151010 is shown as RVA 0x1010. That lies 0x10 into .text, so it
            // reads from file offset 0x410, and the dump covers 256 bytes in sixteen rows.
            Program.AnswerDialogs(() => Program.Call(form, "ViewDumpAtMenuItem_Click", form, EventArgs.Empty), (dialog, text) => AnswerAddress(dialog, "0000000371151010"));
            string[] dump = Program.Lines(form.MdiChildren.Last(), "MemoryListBox");
            Assert.Equal(Row(0x1010, 0x410), dump[0]);
            Assert.Equal(256 / 16, dump.Length);

            Program.Field<Settings>(form, "pSettings").UseRVAs = false;
            // Rebasing to 0x140000000 changes the addresses of views opened afterwards, so .text
            // shows at 0x140001000 over the same bytes.
            Program.AnswerDialogs(() => Program.Call(form, "ViewRebaseImageMenuItem_Click", form, EventArgs.Empty), (dialog, text) => AnswerAddress(dialog, "0000000140000000"));
            string[] text2 = Program.Lines(Program.OpenView(form, Program.Node(form, "Sections", ".text"), "ViewMemoryMenuItem_Click"), "MemoryListBox");
            Assert.Equal(Row(0x140001000, 0x400), text2[0]);
        }

        [Fact]
        public void SearchIndexFindNextSearchFromAndRefresh()
        {
            MainForm form = Program.Browse("sample.dll");
            TreeView tree = Program.Field<TreeView>(form, "MainTreeView");
            Action<Form, string> search = (dialog, text) =>
            {
                Program.Field<TextBox>(dialog, "SearchTextBox").Text = "data";
                dialog.DialogResult = DialogResult.OK;
            };
            // Searching "data" stops at the first matching node, .data, and Find Next goes on to
            // .rdata.
            Program.AnswerDialogs(() => Program.Call(form, "ViewSearchIndexMenuItem_Click", form, EventArgs.Empty), search);
            Assert.Equal(".data", tree.SelectedNode.Text);
            Program.Call(form, "ViewFindNextMenuItem_Click", form, EventArgs.Empty);
            Assert.Equal(".rdata", tree.SelectedNode.Text);

            tree.SelectedNode = Program.Node(form, "Sections", ".rdata");
            // Search From starts at the selected node, so .rdata is passed over and a later node
            // containing "data" is selected.
            Program.AnswerDialogs(() => Program.Call(form, "ViewSearchIndexFromMenuItem_Click", form, EventArgs.Empty), search);
            Assert.NotEqual(".rdata", tree.SelectedNode.Text);
            Assert.Contains("data", tree.SelectedNode.Text);

            var shown = new System.Collections.Generic.List<string>();
            // The callback gets null text for the search form and the message text for a message
            // box, so it fills the box in the first case. Only the not-found message must appear,
            // exactly once.
            Program.AnswerDialogs(() => Program.Call(form, "ViewSearchIndexMenuItem_Click", form, EventArgs.Empty), (dialog, text) =>
            {
                if (text != null)
                {
                    shown.Add(text);
                }
                else
                {
                    Program.Field<TextBox>(dialog, "SearchTextBox").Text = "nothing like it";
                }
                dialog.DialogResult = DialogResult.OK;
            });
            Assert.Equal(new[] { "The string 'nothing like it' was not found." }, shown);

            int count = tree.GetNodeCount(true);
            Program.Call(form, "ViewRefreshMenuItem_Click", form, EventArgs.Empty);
            // GetNodeCount(true) counts children too, so Refresh must rebuild the whole tree to
            // the same size.
            Assert.Equal(count, tree.GetNodeCount(true));
        }

        [Fact]
        public void CopyIndexPutsTheTreeOnTheClipboard()
        {
            MainForm form = Program.Browse("sample.dll");
            Program.Call(form, "ViewCopyIndexMenuItem_Click", form, EventArgs.Empty);
            // Splitting with None keeps empty lines in place. The first line is the window title,
            // and a node one level down, such as .text under Sections, starts with a tab.
            string[] lines = Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(form.Text, lines[0]);
            Assert.Equal("DOS Header", lines[1]);
            Assert.Contains("\t.text", lines);
        }
    }
}
