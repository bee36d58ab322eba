/*
 * Checks what the main form shows from classes.dll's PDB as DiaSource reads it. It covers the
 * Debug > Symbols list and its order, the memory and disassembly views opened on a code symbol,
 * the Classes window, and PDBs that must be refused. DiaSource takes undecorated names from
 * llvm-undname, so the checks that expect them hold only where llvm-undname is installed; without
 * it each symbol keeps its stored name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class DebugSymbolsTests : FormTest
    {
        const string Total = "public: int __cdecl Geometry::Calculator::Total(class Shape const &, class Shape const &)";

        [Fact]
        public void TheDebugNodeListsThePdbSymbols()
        {
            MainForm form = Program.Browse("classes.dll");
            string[] symbols = Program.Children(form, "Debug", "Symbols");
            Assert.Contains("Measure", symbols);
            Assert.Contains(Total, symbols);
            Assert.Contains("public: static int Square::Count", symbols);
            NodeData measure = (NodeData)Program.Node(form, "Debug", "Symbols", "Measure").Tag;
            // 0x1000 is the RVA openSession computes: the address of the record's section plus the
            // record's offset. The memory view below starts there too.
            Assert.Equal(0x1000ul, measure.NodeHelper);
            Assert.Equal(NodeData.vmMemory | NodeData.vmDisassembly, measure.NodeViewSet);
            Assert.Contains("Name: ?Total@Calculator@Geometry@@QEAAHAEBVShape@@0@Z", Program.Children(form, "Debug", "Symbols", Total));

            // By the name shown: undecorated, else as stored
            Assert.Equal(symbols.OrderBy(name => name, StringComparer.CurrentCulture), symbols);
            // With undecorated names off, the stored names show and the list is sorted again by
            // them.
            Program.Field<Settings>(form, "pSettings").DisplayUndecoratedName = false;
            Program.Call(form, "ViewRefreshMenuItem_Click", form, EventArgs.Empty);
            symbols = Program.Children(form, "Debug", "Symbols");
            Assert.Contains("?Total@Calculator@Geometry@@QEAAHAEBVShape@@0@Z", symbols);
            Assert.Equal(symbols.OrderBy(name => name, StringComparer.CurrentCulture), symbols);
        }

        [Fact]
        public void MemoryAndDisassemblyOpenOnACodeSymbol()
        {
            MainForm form = Program.Browse("classes.dll");
            string[] memory = Program.Lines(Program.OpenView(form, Program.Node(form, "Debug", "Symbols", "Measure"), "ViewMemoryMenuItem_Click"), "MemoryListBox");
            Assert.StartsWith("0000000000001000   ", memory[0]);
            string[] rows = Program.Lines(Program.OpenView(form, Program.Node(form, "Debug", "Symbols", "Measure"), "ViewDisassemblyMenuItem_Click"), "DisassemblyListBox");
            // The listing opens with the symbol's name as a label; the call at 0x103F names its
            // target by its undecorated name.
            Assert.Equal("Measure:", rows[0]);
            Assert.Contains(rows, row => row.StartsWith("0000103F") && row.EndsWith("CALL            " + Total));
        }

        [Fact]
        public void ClassesShowsTheClassesAndTheirMembers()
        {
            MainForm form = Program.Browse("classes.dll");
            Program.Call(form, "ViewClassesMenuItem_Click", form, EventArgs.Empty);
            // The Classes window is taken as the newest MDI child.
            Form classes = form.MdiChildren.Last();
            TreeView tree = Program.Field<TreeView>(classes, "ClassesTreeView");
            Assert.Equal(new[] { "Geometry", "Shape", "Square" }, tree.Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray());
            TreeNode square = tree.Nodes.Cast<TreeNode>().Single(node => node.Text == "Square");
            Assert.Contains("public: virtual int __cdecl Square::Area(void) const", square.Nodes.Cast<TreeNode>().Select(node => node.Text));
            // Calculator is nested under Geometry, following the Geometry::Calculator scope in
            // Total's name.
            Assert.Equal("Calculator", tree.Nodes[0].Nodes[0].Text);
        }

        // A copy of an image in a folder of its own, with a PDB of the image's PDB name beside it
        static string Beside(string image, string pdbName, byte[] pdb)
        {
            // Uses one folder per image name, so the two cases below do not share a PDB; File.Copy
            // overwrites, so reruns reuse the folder.
            string folder = Path.Combine(Path.GetTempPath(), "pebrowse64-" + Path.GetFileNameWithoutExtension(image));
            Directory.CreateDirectory(folder);
            File.Copy(Program.DataFile(image), Path.Combine(folder, image), true);
            File.WriteAllBytes(Path.Combine(folder, pdbName), pdb);
            return Path.Combine(folder, image);
        }

        [Fact]
        public void AMissingForeignOrCutShortPdbGivesNoSymbols()
        {
            MainForm form = Program.Browse("delayed.dll");
            Assert.Empty(Program.Field<Symbols>(form, "pSymbols").DiaDebugSymbolList);

            // Another image's PDB under this image's PDB name: its GUID and age are not the record's
            byte[] pdb = File.ReadAllBytes(Program.DataFile("classes.pdb"));
            // loadDataForExe reads the age at offset 8 and the GUID at offset 12 of the PDB info
            // stream, and refuses the file when either differs from the record's.
            form = Program.Browse(Beside("delayed.dll", "delayed.pdb", pdb));
            Assert.DoesNotContain("Symbols", Program.Children(form, "Debug"));
            Assert.Empty(Program.Field<Symbols>(form, "pSymbols").DiaDebugSymbolList);

            // The image's own PDB cut short: its blocks lie past its end
            form = Program.Browse(Beside("classes.dll", "classes.pdb", pdb.Take(8192).ToArray()));
            // Cut at 8192 bytes, some block fails InFile, so MsfFile is not Valid and no Symbols
            // node appears; the exports, which need no PDB, still load.
            Assert.DoesNotContain("Symbols", Program.Children(form, "Debug"));
            Assert.Contains("Measure", Program.Children(form, "Exports"));
        }
    }
}
