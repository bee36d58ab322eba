/*
 * Drives the disassembly view through its form handlers. Each test browses a sample image, opens a
 * view on a tree node or a typed address, and reads the listing back as row strings. A row is an
 * RVA or VA address, the object-code bytes padded to 32 columns, then a 16-column mnemonic. Label
 * rows, ";" block ends and star separators sit between instructions. Several tests rely on the
 * list box and the DisassemblyListing array sharing indexes. xUnit makes a new instance per test,
 * and FormTest's Dispose closes the main forms afterwards.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class DisassemblyTests : FormTest
    {
        static Form Disassemble(MainForm form, params string[] path)
        {
            return Program.OpenView(form, Program.Node(form, path), "ViewDisassemblyMenuItem_Click");
        }

        static string[] Rows(Form view)
        {
            return Program.Lines(view, "DisassemblyListBox");
        }

        static void Select(Form view, string rowStart)
        {
            ListBox list = Program.Field<ListBox>(view, "DisassemblyListBox");
            // FindIndex gives -1 when no row starts with the prefix, which clears the selection,
            // so a later SelectedItem assertion fails instead of this line.
            list.SelectedIndex = Rows(view).ToList().FindIndex(row => row.StartsWith(rowStart));
        }

        [Fact]
        public void AnExportIsDisassembledWithItsCallTargetsNamed()
        {
            MainForm form = Program.Browse("sample.dll");
            Form view = Disassemble(form, "Exports", "ShowGreeting");
            string[] rows = Rows(view);
            Assert.Equal("ShowGreeting:", rows[0]);
            Assert.Equal("000013A6  " + "48 83 EC 28 ".PadRight(32) + "SUB             RSP, 0X28", rows[1]);
            // Indirect calls through the import table show DLL:function in place of the slot
            // address.
            Assert.Contains("000013C3  " + "FF 15 3F 7E 00 00 ".PadRight(32) + "CALL            QWORD PTR [USER32.dll:MessageBoxA]", rows);
            Assert.Contains("000013CE  " + "FF 15 9C 7D 00 00 ".PadRight(32) + "CALL            QWORD PTR [KERNEL32.dll:Sleep]", rows);
            Assert.Equal(";", rows.Last());
            // The symbol list is not in call order: Sleep, whose call comes second, is entry 0,
            // which is why the double click below expects 000013CE.
            Assert.Equal(new[] { "KERNEL32.dll:Sleep", "USER32.dll:MessageBoxA" }, Program.Lines(view, "LocalSymbolsListBox"));

            // A double click on a local symbol selects the instruction that names it
            Program.Field<ListBox>(view, "LocalSymbolsListBox").SelectedIndex = 0;
            Program.Call(view, "LocalSymbolsListBox_DoubleClick", view, EventArgs.Empty);
            Assert.StartsWith("000013CE", (string)Program.Field<ListBox>(view, "DisassemblyListBox").SelectedItem);
        }

        [Fact]
        public void TheEntryPointIsFollowedAlongItsJumps()
        {
            MainForm form = Program.Browse("sample.dll");
            string[] rows = Rows(Disassemble(form, "Optional Header"));
            // In address order: the code the entry point jumps back to comes first, then a gap
            Assert.StartsWith("000011D0", rows[0]);
            // The entry block is found by its opening bytes, not by index, because the code it
            // jumps to is listed ahead of it.
            int entry = Array.FindIndex(rows, row => row.StartsWith("00001320  48 8B 05 39 2F 00 00"));
            Assert.Equal(";********************************************************************************", rows[entry - 1]);
            // The E9 displacement 0xFFFFFE9E is -0x162, taken from the next instruction at 0x1332,
            // which reaches 0x11D0. The operand shows it on the 0x371150000 base while the address
            // column stays an RVA, and the ";" after it closes the block.
            Assert.Equal("0000132D  " + "E9 9E FE FF FF ".PadRight(32) + "JMP             0X3711511D0", rows[entry + 2]);
            Assert.Equal(";", rows[entry + 3]);
        }

        [Fact]
        public void ASectionIsListedInALineUpToMaxInstructions()
        {
            MainForm form = Program.Browse("sample.dll");
            Form view = Disassemble(form, "Sections", ".text");
            // Only instruction rows pass: an eight-digit hex address followed by a space. Labels
            // such as "AddNumbers:" have no space at index 8, so 150 counts instructions alone.
            string[] rows = Rows(view).Where(row => row.Length > 8 && Uri.IsHexDigit(row[0]) && row[8] == ' ').ToArray();
            Assert.StartsWith("00001000", rows[0]);
            Assert.Equal(150, rows.Length);
            // The Analyze item is set when the Edit menu opens, so this handler must run before
            // Enabled is read; for a section listing it stays off.
            Program.Call(view, "DisassemblyEditMenu_DropDownOpening", view, EventArgs.Empty);
            Assert.False(Program.Field<ToolStripMenuItem>(view, "DisassemblyAnalyzeMenuItem").Enabled);
        }

        [Fact]
        public void TheTogglesChangeTheListing()
        {
            MainForm form = Program.Browse("sample.dll");
            Form view = Disassemble(form, "Exports", "ShowGreeting");
            // Each handler flips its option from the view's starting state. After the three clicks
            // mnemonics are lowercase, the byte column is gone and label rows and import names are
            // no longer shown, so row 0 is the first instruction.
            Program.Call(view, "DisassemblyUseUppercaseMenuItem_Click", view, EventArgs.Empty);
            Program.Call(view, "DisassemblyDisplayObjectCodeMenuItem_Click", view, EventArgs.Empty);
            Program.Call(view, "DisassemblyEmbedSymbolsMenuItem_Click", view, EventArgs.Empty);
            string[] rows = Rows(view);
            Assert.Equal("000013A6  sub             rsp, 0x28", rows[0]);
            // Without symbols the Sleep call shows its raw slot: the instruction ends at 0x13D4,
            // and adding the displacement 0x7D9C gives 0x9170 on the 0x371150000 base.
            Assert.Contains("000013CE  call            qword ptr [0x371159170]", rows);
            Settings settings = Program.Field<Settings>(form, "pSettings");
            settings.UseRVAs = false;
            // After Refresh with UseRVAs off, the label row and byte column are expected again and
            // the address column widens to 16 VA digits.
            Program.Call(view, "DisassemblyRefreshMenuItem_Click", view, EventArgs.Empty);
            Assert.Equal("ShowGreeting:", Rows(view)[0]);
            Assert.StartsWith("00000003711513A6  48 83 EC 28", Rows(view)[1]);
        }

        [Fact]
        public void PreviewGoToAndLocateStartingAddress()
        {
            MainForm form = Program.Browse("sample.dll");
            Form view = Disassemble(form, "Exports", "CountDown");
            Select(view, "00001390");
            ListBox list = Program.Field<ListBox>(view, "DisassemblyListBox");
            // The selected row's list index picks its entry in DisassemblyListing, which is what
            // DisplayToolTip takes.
            object item = Program.Field<System.Collections.ArrayList>(view, "DisassemblyListing")[list.SelectedIndex];
            System.Text.StringBuilder preview = new System.Text.StringBuilder();
            // The preview written into the builder is 20 lines of code beginning at 00002140, the
            // address Go To then moves the view to.
            Program.Call(view, "DisplayToolTip", item, preview);
            string[] lines = preview.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(20, lines.Length);
            Assert.StartsWith("00002140  ", lines[0]);

            Program.Call(view, "DisassemblyGoToMenuItem_Click", view, EventArgs.Empty);
            // Go To reloads the same view at that address, so the title carries the 16-digit VA
            // and the matching row is selected.
            Assert.Equal("Disassembly at 0x0000000371152140", view.Text);
            Assert.StartsWith("00002140", (string)list.SelectedItem);

            list.SelectedIndex = list.Items.Count - 1;
            // After Go To the view's starting address is 0x2140, so locating it from the last row
            // returns there rather than to CountDown.
            Program.Call(view, "DisassemblyLocateStartingAddressMenuItem_Click", view, EventArgs.Empty);
            Assert.StartsWith("00002140", (string)list.SelectedItem);
        }

        [Fact]
        public void ADoubleClickOnACallGoesToItsTarget()
        {
            MainForm form = Program.Browse("calls.dll");
            Form view = Disassemble(form, "Exports", "Caller");
            ListBox list = Program.Field<ListBox>(view, "DisassemblyListBox");
            Select(view, "000013A9");
            Assert.EndsWith("CALL            Loop", (string)list.SelectedItem);
            // As a double click in the list raises it
            Program.Call(list, "OnDoubleClick", EventArgs.Empty);
            Assert.StartsWith("00001374", (string)list.SelectedItem);
        }

        [Fact]
        public void ARegisterHighlightsTheRowsThatUseIt()
        {
            MainForm form = Program.Browse("sample.dll");
            Form view = Disassemble(form, "Exports", "ShowGreeting");
            // The menu item is passed as sender because the shared handler picks the register from
            // it; the chosen mask is kept in HighLightRegister.
            Program.Call(view, "RegMenuItem_Click", Program.Field<ToolStripMenuItem>(view, "RegRSPMenuItem"), EventArgs.Empty);
            ulong mask = Program.Field<ulong>(view, "HighLightRegister");
            string[] rows = Rows(view);
            var listing = Program.Field<System.Collections.ArrayList>(view, "DisassemblyListing").Cast<object>().ToArray();
            // Maps a row's address to its listing entry through the row index and tests its
            // RegistersUsed against the mask. This only holds while rows and entries, labels
            // included, line up one to one.
            Func<string, bool> highlighted = start => (Program.Field<ulong>(listing[Array.FindIndex(rows, row => row.StartsWith(start))], "RegistersUsed") & mask) != 0;
            Assert.True(highlighted("000013A6"));
            Assert.True(highlighted("000013D5"));
            Assert.False(highlighted("000013C9"));
        }

        [Fact]
        public void DisassembleAtOpensAtTheTypedAddress()
        {
            MainForm form = Program.Browse("sample.dll");
            // AnswerDialogs runs the handler and hands each dialog it raises to the callback. The
            // VA 0x371151370 typed here is RVA 0x1370, where AddNumbers starts.
            Program.AnswerDialogs(() => Program.Call(form, "ViewDisassembleAtMenuItem_Click", form, EventArgs.Empty), (dialog, text) =>
            {
                Program.Field<MaskedTextBox>(dialog, "GoToDialogTextBox").Text = "0000000371151370";
                Program.Call(dialog, "GoToOkButton_Click", dialog, EventArgs.Empty);
            });
            Form view = form.MdiChildren.Last();
            Assert.Equal("Disassembly at 0x0000000371151370", view.Text);
            Assert.Equal("AddNumbers:", Rows(view)[0]);
            Assert.EndsWith("LEA             EAX, [RCX+RDX]", Rows(view)[1]);
        }

        [Fact]
        public void TheFunctionsViewListsTheFunctionsAndDisassemblesOne()
        {
            MainForm form = Program.Browse("sample.dll");
            Program.Call(form, "ViewFunctionsMenuItem_Click", form, EventArgs.Empty);
            Form functions = form.MdiChildren.Last();
            TreeView tree = Program.Field<TreeView>(functions, "FunctionsTreeView");
            string[] names = tree.Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
            // Node text is "0x" and an eight-digit RVA, then two spaces and the name where one is
            // known; 0x00001320 and 0x00002140 have none.
            Assert.Contains("0x00001320", names);
            Assert.Contains("0x00001370  AddNumbers", names);
            Assert.Contains("0x00002140", names);
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(node => node.Text == "0x00001374  CountDown");
            // The Tag holds the RVA as a ulong, and the view it opens is titled with that RVA on
            // the 0x371150000 base.
            Assert.Equal(0x1374ul, (ulong)tree.SelectedNode.Tag);
            Program.Call(functions, "FunctionsDisassembleMenuItem_Click", functions, EventArgs.Empty);
            Assert.Equal("Disassembly at 0x0000000371151374", form.MdiChildren.Last().Text);
        }
    }
}
