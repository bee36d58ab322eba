/*
 * Drives the main form on sample images and checks the tree nodes and detail views built for the
 * optional header's data directories. Program.Browse opens an image and returns its form, and
 * Program.Node walks the tree by node text. OpenView runs a menu handler on a node, and Lines
 * reads the rows of the named list box in the window it opens. Field and Call take fields and
 * handlers by their names as strings, so renaming one fails here at run time, not at compile time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class DataDirectoryTests : FormTest
    {
        /// <summary>
        /// Gives the rows of the detail view opened on the Optional Header child named directory,
        /// such as "Export" or "IAT".
        /// </summary>
        static string[] Detail(MainForm form, string directory)
        {
            return Program.Lines(Program.OpenView(form, Program.Node(form, "Optional Header", directory), "ViewDetailMenuItem_Click"), "DetailListBox");
        }

        /// <summary>
        /// Gives the NodeData a tree node carries in Tag; the cast throws if the node holds
        /// anything else.
        /// </summary>
        static NodeData Data(MainForm form, params string[] path)
        {
            return (NodeData)Program.Node(form, path).Tag;
        }

        [Fact]
        public void ExportsNodeAndDirectory()
        {
            MainForm form = Program.Browse("sample.dll");
            Assert.Equal(new[] { "AddNumbers", "CountDown", "ShowGreeting" }, Program.Children(form, "Exports"));
            // Equality demands exactly the memory and disassembly views, no others.
            Assert.Equal(NodeData.vmMemory | NodeData.vmDisassembly, Data(form, "Exports", "AddNumbers").NodeViewSet);
            string[] memory = Program.Lines(Program.OpenView(form, Program.Node(form, "Exports", "AddNumbers"), "ViewMemoryMenuItem_Click"), "MemoryListBox");
            // The memory view starts at the export's address, the 0x1370 the Export detail lists
            // next, and shows the function's bytes from there.
            Assert.StartsWith("0000000000001370   8D 04 11 C3", memory[0]);
            Assert.Contains("      1  0x00001370          AddNumbers", Detail(form, "Export"));
            Symbols symbols = Program.Field<Symbols>(form, "pSymbols");
            // Cast lets the predicate read ExportName and ExportVA; ExportVA is matched as
            // 0x371151374, not as an RVA like the 0x1370 the views show.
            Assert.Contains(symbols.ExportsList.Cast<Symbols.ExportItem>(), item => item.ExportName == "CountDown" && item.ExportVA == 0x371151374);
        }

        [Fact]
        public void ExportsInTheOrderTheSettingsChoose()
        {
            // By name, by address, then by name again where debug symbols go by class
            MainForm form = Program.Browse("calls.dll");
            Assert.Equal(new[] { "Add3", "Caller", "Counter", "Loop" }, Program.Children(form, "Exports"));
            Settings settings = Program.Field<Settings>(form, "pSettings");
            settings.SortSymbolsBy = 1;
            // The tree is read again only after the refresh handler runs, so each change of order
            // goes through it.
            Program.Call(form, "ViewRefreshMenuItem_Click", form, EventArgs.Empty);
            Assert.Equal(new[] { "Add3", "Loop", "Caller", "Counter" }, Program.Children(form, "Exports"));
            settings.SortSymbolsBy = 2;
            Program.Call(form, "ViewRefreshMenuItem_Click", form, EventArgs.Empty);
            Assert.Equal(new[] { "Add3", "Caller", "Counter", "Loop" }, Program.Children(form, "Exports"));
        }

        [Fact]
        public void ImportsNodeImportAndIATDirectories()
        {
            MainForm form = Program.Browse("sample.dll");
            // Neither an ordinal nor a case-blind sort by name yields this order, so the expected
            // order is not a sort by name.
            Assert.Equal(new[] { "KERNEL32.dll", "msvcrt.dll", "USER32.dll", "libgcc_s_seh-1.dll" }, Program.Children(form, "Imports"));
            Assert.Contains("Sleep", Program.Children(form, "Imports", "KERNEL32.dll"));
            // NodeHelper holds Sleep's thunk address. 0x9170 is 0x28 past KERNEL32's FirstThunk
            // 0x9148, five 8-byte entries on, and the Import and IAT rows below start with the
            // same address.
            Assert.Equal(0x9170ul, Data(form, "Imports", "KERNEL32.dll", "Sleep").NodeHelper);
            string[] import = Detail(form, "Import");
            Assert.Contains("    FirstThunk: 0x00009148", import);
            Assert.Contains("        0x00009170  Hint: 0x0582  Sleep", import);
            Assert.Contains(Detail(form, "IAT"), line => line.StartsWith("0x00009170  ") && line.EndsWith("  KERNEL32.dll!Sleep"));
        }

        [Fact]
        public void DelayImportsNodeAndDirectory()
        {
            MainForm form = Program.Browse("delayed.dll");
            Assert.Equal(new[] { "MessageBeep" }, Program.Children(form, "Delay Imports", "USER32.dll"));
            string[] delay = Detail(form, "Delay Import");
            // The first detail row is the DLL's name, before its descriptor's fields.
            Assert.Equal("USER32.dll", delay[0]);
            Assert.Contains("    Attributes: 0x00000001", delay);
            Assert.Contains(delay, line => line.EndsWith("  MessageBeep"));
        }

        [Fact]
        public void ResourcesByTypeNameAndLanguage()
        {
            MainForm form = Program.Browse("sample.dll");
            Assert.Equal(new[] { "String", "Version" }, Program.Children(form, "Resources"));
            Assert.Equal(new[] { "Language 0x0409" }, Program.Children(form, "Resources", "Version", "1"));
            // The last 17 characters of each of the first three rows are joined with their spaces
            // dropped. Each UTF-16 letter shows beside a dot for its zero byte, hence the pattern
            // V.S._.
            string[] memory = Program.Lines(Program.OpenView(form, Program.Node(form, "Resources", "Version", "1", "Language 0x0409"), "ViewMemoryMenuItem_Click"), "MemoryListBox");
            // VS_VERSIONINFO: its length, the value's length and type, then the key in UTF-16
            Assert.Contains("V.S._.V.E.R.S.I.O.N.", string.Concat(memory.Take(3).Select(row => row.Substring(row.Length - 17).Replace(" ", ""))));
        }

        [Fact]
        public void DebugNodeAndDirectory()
        {
            MainForm form = Program.Browse("delayed.dll");
            // Comparing the whole list also proves there is no Symbols node: delayed.dll gets no
            // PDB symbols, as AMissingForeignOrCutShortPdbGivesNoSymbols asserts.
            Assert.Equal(new[] { "Debug CodeView" }, Program.Children(form, "Debug"));
            string[] entry = Program.Lines(Program.OpenView(form, Program.Node(form, "Debug", "Debug CodeView"), "ViewDetailMenuItem_Click"), "DetailListBox");
            Assert.Contains("Type: 2", entry);
            Assert.Contains("PDB File Name: delayed.pdb", entry);
            // The directory view indents each entry's fields by four spaces; the entry's own view
            // does not.
            Assert.Contains("    Type: 2", Detail(form, "Debug"));
        }

        [Fact]
        public void ExceptionDirectoryListsTheRunTimeFunctions()
        {
            MainForm form = Program.Browse("sample.dll");
            string[] exception = Detail(form, "Exception");
            // .pdata holds 0x1E0 bytes of 12-byte entries
            Assert.Equal(0x1E0 / 12 + 1, exception.Length);
            // Row 0 is the leading row, so the first function is at index 1.
            Assert.StartsWith("0x00001000          ", exception[1]);
        }

        [Fact]
        public void BaseRelocationsTLSAndLoadConfig()
        {
            MainForm form = Program.Browse("sample.dll");
            string[] relocations = Detail(form, "Base Relocations");
            // Row 0 counts the remaining rows in hex and in decimal: 42 following rows would make
            // it "Relocations: 0x2A (42)".
            Assert.Equal("Relocations: 0x" + (relocations.Length - 1).ToString("X") + " (" + (relocations.Length - 1) + ")", relocations[0]);
            Assert.All(relocations.Skip(1), line => Assert.EndsWith("  Dir64", line));
            Assert.Contains(Detail(form, "TLS"), line => line.StartsWith("StartAddressOfRawData: 0x0000000371"));
            Program.DisposeMainForms();

            form = Program.Browse("delayed.dll");
            string[] loadConfig = Detail(form, "Load Config");
            // Values print in hex, then in decimal, as in 0x3E8 (1000) below.
            Assert.Equal("Size: 0x60 (96)", loadConfig[0]);
            Assert.Contains("CriticalSectionDefaultTimeout: 0x3E8 (1000)", loadConfig);
            Assert.Equal("SecurityCookie: 0x0000000000000000", loadConfig.Last());
        }

        [Fact]
        public void BoundImportDirectory()
        {
            // A copy of sample.dll with a bound import table in its header slack: one descriptor for
            // KERNEL32.dll, the empty one that ends the table, then the name
            byte[] image = File.ReadAllBytes(Program.DataFile("sample.dll"));
            // The descriptor holds TimeDateStamp first, then, at 0x384, the name's offset from the
            // table start. That offset is 16, which puts the name at 0x390. The eight zero bytes
            // from 0x388 form the empty descriptor that closes the table.
            BitConverter.GetBytes(0x12345678u).CopyTo(image, 0x380);
            BitConverter.GetBytes((ushort)16).CopyTo(image, 0x384);
            System.Text.Encoding.ASCII.GetBytes("KERNEL32.dll").CopyTo(image, 0x390);
            // Writes the table's address and size into the header at 0x160 and 0x164. The 0x20
            // bytes run from 0x380 to 0x3A0, past the 12-character name and its zero byte at
            // 0x39C.
            BitConverter.GetBytes(0x380u).CopyTo(image, 0x160);
            BitConverter.GetBytes(0x20u).CopyTo(image, 0x164);
            string bound = Path.Combine(Path.GetTempPath(), "bound.dll");
            File.WriteAllBytes(bound, image);

            MainForm form = Program.LoadedMainForm();
            form.Show();
            Program.Call(form, "BrowseModule", bound);
            // One row for the one descriptor, holding only the name and the stamp written above.
            Assert.Equal(new[] { "KERNEL32.dll  TimeDateStamp: 0x12345678" }, Detail(form, "Bound Import"));
            File.Delete(bound);
        }
    }
}
