using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PEBrowse64
{
    /// <summary>
    /// PEBrowse64 C# implementation of Project Functions list.
    /// </summary>
    public partial class Functions : Form
    {
        /// <summary>
        /// Opaque native helper pointer shared with the main window; it is only passed on to child
        /// windows, never owned or freed here.
        /// </summary>
        private unsafe void* pHelper = null;
        private Symbols pSymbols = null;
        private Settings pSettings = null;

        /// <summary>
        /// Construction follows the pattern used across these forms: if InitializeComponent or the
        /// field setup throws, the partially built form is disposed before the exception leaves.
        /// </summary>
        public unsafe Functions(void* pMainHelper, Symbols pMainSymbols, Settings pMainSettings)
        {
            bool Success = false;

            try
            {
                InitializeComponent();

                pHelper = pMainHelper;
                pSymbols = pMainSymbols;
                pSettings = pMainSettings;

                Success = true;
            }
            finally
            {
                if (Success == false)
                {
                    base.Dispose(true);
                }
            }
        }

        #region Form events
        /// <summary>
        /// One node for each function the helper finds, by address and name; the node's Tag is the
        /// function's RVA.
        /// </summary>
        private unsafe void Functions_Load(object sender, EventArgs e)
        {
            uint i;
            uint Count = 0;
            ulong* pFunctions = null;
            TreeNode FunctionNode = null;
            String SymbolName = null;
            String Address = null;

            FunctionsTreeView.Font = new Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);
            Cursor.Current = Cursors.WaitCursor;

            ulong FunctionsCount = Importer.mFunctionsCount(pHelper);
            pFunctions = (ulong*)Importer.@new(FunctionsCount * sizeof(ulong) + 1);
            Importer.mGetFunctionsArray(pHelper, pFunctions, (uint)FunctionsCount, &Count);

            FunctionsTreeView.BeginUpdate();
            for (i = 0; i < Count; i++)
            {
                SymbolName = pSymbols.SymbolNameAtAddress((long)(pFunctions[i] + pSymbols.ImageBase));
                Address = pSettings.UseRVAs ? "0x" + pFunctions[i].ToString("X8") : "0x" + (pFunctions[i] + pSymbols.ImageBase).ToString("X16");

                FunctionNode = new TreeNode(SymbolName.Length > 0 ? Address + "  " + SymbolName : Address);
                FunctionNode.Tag = pFunctions[i];
                FunctionsTreeView.Nodes.Add(FunctionNode);
            }
            FunctionsTreeView.EndUpdate();

            Importer.delete(pFunctions);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Size is applied on Shown rather than in the constructor so the saved settings override
        /// the designer's default client size.
        /// </summary>
        private void Functions_Shown(object sender, EventArgs e)
        {
            // Set dialog window size.
            Size sz = new Size(pSettings.FunctionsFormSizeWidth, pSettings.FunctionsFormSizeHeight);
            this.Size = sz;
        }

        /// <summary>
        /// Writes back the outer window size, which is what Shown reads, so reopening restores the
        /// same dimensions.
        /// </summary>
        private void Functions_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Remember dialog window size.
            pSettings.FunctionsFormSizeWidth = this.Size.Width;
            pSettings.FunctionsFormSizeHeight = this.Size.Height;
        }

        /// <summary>
        /// Merging on Activated and reverting on Deactivate keeps only the active child's Edit menu
        /// in the main window; the designer's Replace merge action at index 1 swaps out the
        /// parent's Edit entry.
        /// </summary>
        private void Functions_Activated(object sender, EventArgs e)
        {
            // Define main menustrip for MDI child form
            ToolStripManager.Merge(FunctionsMenuStrip, "MainMenuStrip");
        }

        private void Functions_Deactivate(object sender, EventArgs e)
        {
            // Remove main menustrip for MDI child form
            ToolStripManager.RevertMerge("MainMenuStrip");
        }
        #endregion

        #region Menustrip events
        private void FunctionsEditMenu_DropDownOpening(object sender, EventArgs e)
        {
            // Only enable the copy command if there's something to copy
            FunctionsCopyMenuItem.Enabled = (FunctionsTreeView.Nodes.Count > 0) ? true : false;

            // Enable the disassemble command only if an item is selected
            FunctionsDisassembleMenuItem.Enabled = (FunctionsTreeView.SelectedNode != null) ? true : false;
        }

        private void FunctionsCopyMenuItem_Click(object sender, EventArgs e)
        {
            StringBuilder sb = null;

            if (FunctionsTreeView.Nodes.Count < 1)
            {
                return;
            }

            // Copy tree contents into a text string
            sb = new StringBuilder();
            sb.AppendLine(this.Text);

            foreach (TreeNode Node in FunctionsTreeView.Nodes)
            {
                sb.AppendLine(Node.Text);
                // Top-level nodes are written without indentation; only descendants are indented
                // by their Level.
                CopyChildNodesToClipboard(Node, sb);
            }

            // Then send that to clipboard
            Clipboard.SetDataObject(sb.ToString());
        }

        /// <summary>
        /// Depth-first walk appending each descendant on its own line, indented with one tab per
        /// tree level, so a node at Level 2 gets two tabs. Nodes without children return at once.
        /// </summary>
        private void CopyChildNodesToClipboard(TreeNode Node, StringBuilder sb)
        {
            if (Node.Nodes.Count < 1)
            {
                return;
            }

            foreach (TreeNode Child in Node.Nodes)
            {
                // Add an appropriate indent for the node depth in the tree.
                for (int i = 0; i < Child.Level; i++)
                {
                    sb.Append("\t");
                }

                // Put current node contents to the string.
                sb.AppendLine(Child.Text);

                // Then recursively add child nodes contents to the string.
                CopyChildNodesToClipboard(Child, sb);
            }
        }

        /// <summary>
        /// Also wired to the tree's DoubleClick, so it runs without the menu's enable check; a
        /// double-click with no selection just returns.
        /// </summary>
        private unsafe void FunctionsDisassembleMenuItem_Click(object sender, EventArgs e)
        {
            Disassembly pDisassembly = null;

            if (FunctionsTreeView.SelectedNode == null)
            {
                return;
            }

            // The node Tag must hold a boxed ulong offset relative to the image base; unboxing any
            // other type throws. Adding ImageBase turns it into a virtual address for the
            // disassembly view.
            pDisassembly = new Disassembly(pHelper, (ulong)FunctionsTreeView.SelectedNode.Tag + pSymbols.ImageBase, pSymbols, pSettings);
            pDisassembly.MdiParent = this.MdiParent;
            pDisassembly.Show();
        }
        #endregion
    }
}
