/*
 * Drives the main window through its private handlers and checks what the user would see: the
 * index tree, the window title, message box texts and open MDI children. The tests cover opening a
 * 64-bit DLL, rejecting a text file and a 32-bit image, clicking a recent-module entry whose file
 * is gone, and closing. Each test makes its own main form through the Program helpers, which reach
 * private members by reflection. MessageBoxes answers every modal box the action raises and
 * returns their texts.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public class OpenFileTests : FormTest
    {
        [Fact]
        public void OpeningA64BitDllBuildsItsIndex()
        {
            // Browse starts from default settings and asserts that BrowseModule returned true, so
            // every check below runs against a loaded image
            MainForm form = Program.Browse("sample.dll");
            TreeView tree = Program.Field<TreeView>(form, "MainTreeView");
            string[] top = tree.Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
            // Equal on arrays also checks order, so the index must list these eight nodes in
            // exactly this sequence
            Assert.Equal(new[] { "DOS Header", "File Header", "Optional Header", "Sections", "Exports", "Imports", "Resources", "File Image" }, top);
            Assert.Contains(".text", Program.Node(form, "Sections").Nodes.Cast<TreeNode>().Select(node => node.Text));
            Assert.Contains("Import", Program.Node(form, "Optional Header").Nodes.Cast<TreeNode>().Select(node => node.Text));
            Assert.Contains("sample.dll", form.Text);
        }

        [Fact]
        public void ATextFileIsNotAValidPEFileAndA32BitOneNotA64BitExecutable()
        {
            MainForm form = Program.LoadedMainForm();
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "This is only text, and no program at all.");
            Assert.Equal(new[] { text + " is not a valid PE file." }, Program.MessageBoxes(() => Program.Call(form, "BrowseModule", text), DialogResult.OK));
            string image = Program.DataFile("hello32.exe");
            Assert.Equal(new[] { image + " is not a 64-bit executable." }, Program.MessageBoxes(() => Program.Call(form, "BrowseModule", image), DialogResult.OK));
            // Either is still shown as raw data
            Assert.Equal("File Image", Program.Field<TreeView>(form, "MainTreeView").Nodes.Cast<TreeNode>().Single().Text);
            File.Delete(text);
        }

        [Fact]
        public void ARecentModuleThatIsGoneOffersToRemoveItself()
        {
            MainForm form = Program.LoadedMainForm();
            Settings settings = Program.Field<Settings>(form, "pSettings");
            // The menu item's text is the same path that was added to the recent list
            settings.RecentModulesList.Add("/nowhere/gone.dll");
            ToolStripMenuItem entry = new ToolStripMenuItem("/nowhere/gone.dll");
            // Answering Yes to the prompt is what should take the entry out of the list
            var shown = Program.MessageBoxes(() => Program.Call(form, "FileRecentModulesDynamicMenuItem_Click", entry, EventArgs.Empty), DialogResult.Yes);
            Assert.Equal(new[] { "/nowhere/gone.dll was not found; do you wish to remove the menu entry?" }, shown);
            Assert.DoesNotContain("/nowhere/gone.dll", settings.RecentModulesList.Cast<string>());
        }

        [Fact]
        public void CloseEmptiesTheIndex()
        {
            MainForm form = Program.Browse("sample.dll");
            // A memory view is opened first so that closing has an MDI child to remove as well as
            // the tree
            Program.OpenView(form, Program.Node(form, "DOS Header"), "ViewMemoryMenuItem_Click");
            Program.Call(form, "FileCloseMenuItem_Click", form, EventArgs.Empty);
            Assert.Empty(Program.Field<TreeView>(form, "MainTreeView").Nodes);
            Assert.Empty(form.MdiChildren);
        }
    }
}
