using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PEBrowse64
{
    /// <summary>
    /// PEBrowse64 C# implementation of .NET IL assembly code disassembly.
    /// </summary>
    public partial class ILDisassembly : Form
    {
        private unsafe void* pHelper = null;
        private TreeNode Node = null;
        private Symbols pSymbols = null;
        private Settings pSettings = null;
        private DotNET pDotNET = null;
        private ArrayList ILDisassemblyListing = null;
        private unsafe byte* pMemory = null;
        private UInt32 MethodToken = 0;
        private Int32 HorizontalExtent = 0;

        /// <summary>
        /// Opens the listing for a single method identified by its metadata token, with no tree
        /// node; used when following a call from another listing.
        /// </summary>
        public unsafe ILDisassembly(void* pMainHelper, UInt32 MainToken, Symbols pMainSymbols, Settings pMainSettings, DotNET pMainDotNET)
        {
            bool Success = false;

            try
            {
                InitializeComponent();

                pHelper = pMainHelper;
                pSymbols = pMainSymbols;
                pSettings = pMainSettings;
                pDotNET = pMainDotNET;

                Node = null;
                ILDisassemblyListing = new ArrayList();

                MethodToken = MainToken;
                // The horizontal scroll extent starts at the saved window width and only grows as
                // wider lines are measured.
                HorizontalExtent = pSettings.ILDisassemblyFormSizeWidth;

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

        /// <summary>
        /// Opens the listing for a method chosen in a tree view; the token is left at zero here.
        /// </summary>
        public unsafe ILDisassembly(void* pMainHelper, TreeNode MainTreeViewNode, Symbols pMainSymbols, Settings pMainSettings, DotNET pMainDotNET)
        {
            bool Success = false;

            try
            {
                InitializeComponent();

                pHelper = pMainHelper;
                Node = MainTreeViewNode;
                pSymbols = pMainSymbols;
                pSettings = pMainSettings;
                pDotNET = pMainDotNET;
                ILDisassemblyListing = new ArrayList();

                MethodToken = 0;
                HorizontalExtent = pSettings.ILDisassemblyFormSizeWidth;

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

        #region Form updating
        /// <summary>
        /// Title combines the parent and method names with the method token in eight hex digits,
        /// for example a token of 0x06000012 ends the title with "(0x06000012)".
        /// </summary>
        private unsafe void FormatFormTitle(UInt32 MethodToken, UInt32 Parent)
        {
            StringBuilder s = null;

            s = new StringBuilder("ILDisassembly of ");
            s.Append(pDotNET.GetDotNETTokenName(pHelper, 0x00000004, Parent));
            s.Append(":");
            s.Append(pDotNET.GetDotNETTokenName(pHelper, 0x00000040, MethodToken));
            s.Append(" (0x");
            s.Append(MethodToken.ToString("X8"));
            s.Append(")");

            this.Text = s.ToString();
        }

        /// <summary>
        /// The string is added to the list box at the same time the item is built, so list box
        /// indexes line up with the listing only if the caller stores each returned item in
        /// ILDisassemblyListing in the same order.
        /// </summary>
        private ILDisassemblyListingItem AddILDisassemblyListingItem(UInt16 Offset, UInt32 InstructionType, UInt32 InstructionToken, String DisplayedString)
        {
            ILDisassemblyListingItem NewInstruction = null;
            Graphics g = null;
            ILDisassemblyListingItem ReturnVal = null;
            Int32 InstructionWidth = 0;

            this.ILDisassemblyListBox.Items.Add(DisplayedString);

            NewInstruction = new ILDisassemblyListingItem();

            NewInstruction.Offset = Offset;
            NewInstruction.InstructionType = InstructionType;
            NewInstruction.InstructionToken = InstructionToken;
            NewInstruction.DisplayedString = DisplayedString;

            // Each line is measured in the list box font so the widest line sets HorizontalExtent;
            // the fractional width is truncated, so a 301.7 pixel line counts as 301.
            g = ILDisassemblyListBox.CreateGraphics();
            Single InstructionWidthF = g.MeasureString(DisplayedString, ILDisassemblyListBox.Font).Width;
            InstructionWidth = (Int32)InstructionWidthF;

            if (InstructionWidth > HorizontalExtent)
            {
                HorizontalExtent = InstructionWidth;
            }

            if (g != null)
            {
                g.Dispose();
            }

            ReturnVal = NewInstruction;
            return ReturnVal;
        }
        #endregion

        #region Form events
        private unsafe void ILDisassembly_Load(object sender, EventArgs e)
        {
        	throw new NotImplementedException();
        }

        private void ILDisassemblyDisplayObjectCodeMenuItem_Click(object sender, EventArgs e)
        {
        	throw new NotImplementedException();
        }

        private void ILDisassembly_Shown(object sender, EventArgs e)
        {
            // Set dialog window size.
            Size sz = new Size(pSettings.ILDisassemblyFormSizeWidth, pSettings.ILDisassemblyFormSizeHeight);
            this.Size = sz;

            // Set horizontal scroll width.
            this.ILDisassemblyListBox.HorizontalExtent = this.HorizontalExtent;
        }

        private void ILDisassembly_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Remember dialog window size.
            pSettings.ILDisassemblyFormSizeWidth = this.Size.Width;
            pSettings.ILDisassemblyFormSizeHeight = this.Size.Height;
        }

        private void ILDisassembly_Activated(object sender, EventArgs e)
        {
            // Define main menustrip for MDI child form
            ToolStripManager.Merge(ILDisassemblyMenuStrip, "MainMenuStrip");
        }

        private void ILDisassembly_Deactivate(object sender, EventArgs e)
        {
            // Remove main menustrip for MDI child form
            ToolStripManager.RevertMerge("MainMenuStrip");
        }
        #endregion

        #region Menustrip events
        /// <summary>
        /// Both items depend only on whether the list has any lines, and are re-evaluated each time
        /// the Edit menu is clicked.
        /// </summary>
        private void ILDisassemblyEditMenuItem_Click(object sender, EventArgs e)
        {
            if (ILDisassemblyListBox.Items.Count > 0)
            {
                ILDisassemblyCopyMenuItem.Enabled = true;
            }
            else
            {
                ILDisassemblyCopyMenuItem.Enabled = false;
            }

            if (ILDisassemblyListBox.Items.Count > 0)
            {
                ILDisassemblyDisplayObjectCodeMenuItem.Enabled = true;
            }
            else
            {
                ILDisassemblyDisplayObjectCodeMenuItem.Enabled = false;
            }
        }

        private void ILDisassemblyCopyMenuItem_Click(object sender, EventArgs e)
        {
            int i;
            StringBuilder sb = null;

            if (ILDisassemblyListBox.Items.Count < 1)
            {
                return;
            }

            // Copy contents into a text string
            sb = new StringBuilder();
            sb.AppendLine(this.Text);

            for (i = 0; i < ILDisassemblyListBox.Items.Count; i++)
            {
                sb.AppendLine(ILDisassemblyListBox.Items[i].ToString());
            }

            // Then send that to clipboard
            Clipboard.SetDataObject(sb.ToString());
        }
        #endregion

        #region ListView events
        /// <summary>
        /// The list box is owner-drawn, so items are painted here from ILDisassemblyListing rather
        /// than from the list box's own strings. Indexes beyond the listing are skipped instead of
        /// throwing, which covers lines added to the list box before their item is stored.
        /// </summary>
        private void ILDisassemblyListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            SolidBrush myBrush = null;

            if (ILDisassemblyListing.Count < 1)
            {
                return;
            }

            if (e.Index >= ILDisassemblyListing.Count)
            {
                return;
            }

            // Draw the background of the ListBox control for each item.
            e.DrawBackground();

            ILDisassemblyListingItem Instruction = (ILDisassemblyListingItem)ILDisassemblyListing[e.Index];

            // Type 1 is drawn in the jump colour, 2 in the call colour, 3 in the return colour;
            // anything else is black.
            switch (Instruction.InstructionType)
            {
                case 0x00000001:
                    {
                        myBrush = new SolidBrush(pSettings.JumpColor);
                        break;
                    }
                case 0x00000002:
                    {
                        myBrush = new SolidBrush(pSettings.CallColor);
                        break;
                    }
                case 0x00000003:
                    {
                        myBrush = new SolidBrush(pSettings.ReturnColor);
                        break;
                    }
                default:
                    {
                        myBrush = new SolidBrush(Color.Black);
                        break;
                    }
            }

            // Draw the current item text based on the current Font 
            // and the custom brush settings.
            e.Graphics.DrawString(Instruction.DisplayedString, e.Font, myBrush, e.Bounds, StringFormat.GenericDefault);

            // If the ListBox has focus, draw the focus rectangle around the selected item.
            e.DrawFocusRectangle();
        }

        private unsafe void ILDisassemblyListBox_DoubleClick(object sender, EventArgs e)
        {
            ILDisassemblyListingItem Tmp = null;
            ILDisassembly pILDisassembly = null;

            if (ILDisassemblyListBox.SelectedItem == null)
            {
                return;
            }

            // Relies on the listing and list box holding items at matching indexes.
            Tmp = (ILDisassemblyListingItem)ILDisassemblyListing[ILDisassemblyListBox.SelectedIndex];

            if (Tmp.InstructionType != 0x00000002)
            {
                // Not a call
                return;
            }

            // The top byte of a metadata token is its table; only 0x06 method definitions are
            // opened, so calls through references or specs are ignored.
            if ((Tmp.InstructionToken & 0xFF000000) != 0x06000000)
            {
                // Not a method definition token
                return;
            }

            // Each followed call opens a new MDI child sharing the same helper, symbols, settings
            // and .NET data.
            pILDisassembly = new ILDisassembly(pHelper, Tmp.InstructionToken, pSymbols, pSettings, pDotNET);
            pILDisassembly.MdiParent = this.MdiParent;
            pILDisassembly.Show();
        }
        #endregion

        #region Listing item
        private class ILDisassemblyListingItem
        {
            public UInt16 Offset;
            public UInt32 InstructionType;
            public UInt32 InstructionToken;
            public String DisplayedString;
        }
        #endregion
    }
}
