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
            Assert.Equal(0x1000ul, measure.NodeHelper);
            Assert.Equal(NodeData.vmMemory | NodeData.vmDisassembly, measure.NodeViewSet);
            Assert.Contains("Name: ?Total@Calculator@Geometry@@QEAAHAEBVShape@@0@Z", Program.Children(form, "Debug", "Symbols", Total));

            // By the name shown: undecorated, else as stored
            Assert.Equal(symbols.OrderBy(name => name, StringComparer.CurrentCulture), symbols);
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
            Assert.Equal("Measure:", rows[0]);
            Assert.Contains(rows, row => row.StartsWith("0000103F") && row.EndsWith("CALL            " + Total));
        }

        [Fact]
        public void ClassesShowsTheClassesAndTheirMembers()
        {
            MainForm form = Program.Browse("classes.dll");
            Program.Call(form, "ViewClassesMenuItem_Click", form, EventArgs.Empty);
            Form classes = form.MdiChildren.Last();
            TreeView tree = Program.Field<TreeView>(classes, "ClassesTreeView");
            Assert.Equal(new[] { "Geometry", "Shape", "Square" }, tree.Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray());
            TreeNode square = tree.Nodes.Cast<TreeNode>().Single(node => node.Text == "Square");
            Assert.Contains("public: virtual int __cdecl Square::Area(void) const", square.Nodes.Cast<TreeNode>().Select(node => node.Text));
            Assert.Equal("Calculator", tree.Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void AFileWithoutItsPdbLoadsWithoutSymbols()
        {
            MainForm form = Program.Browse("delayed.dll");
            Assert.Equal(new[] { "Debug CodeView" }, Program.Children(form, "Debug"));
            Assert.Empty(Program.Field<Symbols>(form, "pSymbols").DiaDebugSymbolList);
        }

        [Fact]
        public void TheMsfStreamsOfThePdb()
        {
            Dia.MsfFile pdb = new Dia.MsfFile(File.ReadAllBytes(Program.DataFile("classes.pdb")));
            Assert.True(pdb.Valid);
            Assert.True(pdb.StreamCount > 4);
            // The PDB info stream: its version, signature and age, then the GUID the image's
            // CodeView record names
            byte[] info = pdb.Stream(1);
            Assert.Equal(20000404u, BitConverter.ToUInt32(info, 0));
            byte[] image = File.ReadAllBytes(Program.DataFile("classes.dll"));
            int rsds = Enumerable.Range(0, image.Length - 4).First(i => image[i] == 'R' && image[i + 1] == 'S' && image[i + 2] == 'D' && image[i + 3] == 'S');
            Assert.Equal(image.Skip(rsds + 4).Take(16).ToArray(), info.Skip(12).Take(16).ToArray());
            // The DBI stream begins with its version signature, -1
            Assert.Equal(-1, BitConverter.ToInt32(pdb.Stream(3), 0));
            Assert.False(new Dia.MsfFile(image).Valid);
        }
    }
}
