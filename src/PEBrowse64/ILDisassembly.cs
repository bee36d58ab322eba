/*
 * Shows the IL of one .NET method in an owner-drawn list inside an MDI child window. The method is
 * named either by a token or by a tree node whose tag holds it; on load, the code finds the
 * method's parent type, titles the window, then decodes the method body one instruction at a time
 * into list lines. A second list, ILDisassemblyListing, runs in step with the ListBox items and
 * carries each line's instruction type and token; drawing uses it for colour and double-click uses
 * it to open a call's target in a new window. Window size, font, colours and the object-code
 * choice come from the shared Settings object.
 */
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
        /// <summary>
        /// Set only by the tree-node constructor; when present, Load reads the method token from
        /// its NodeData tag, which overrides MethodToken.
        /// </summary>
        private TreeNode Node = null;
        private Symbols pSymbols = null;
        private Settings pSettings = null;
        private DotNET pDotNET = null;
        /// <summary>
        /// Holds one ILDisassemblyListingItem per ListBox line, at the same index; DrawItem and
        /// DoubleClick index it with the ListBox index, so both must be filled together.
        /// </summary>
        private ArrayList ILDisassemblyListing = null;
        private unsafe byte* pMemory = null;
        private UInt32 MethodToken = 0;
        /// <summary>
        /// Widest line width seen so far in pixels, starting at the saved form width; it only
        /// grows, including across redisplays.
        /// </summary>
        private Int32 HorizontalExtent = 0;

        /// <summary>
        /// Opens a method by its token, as a double-click on a call does; Node stays null so Load
        /// keeps this token.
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
        /// Opens the method held by a tree node; MethodToken stays 0 until Load reads it from the
        /// node's tag.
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
        /// Builds a title such as "ILDisassembly of Type:Method (0x06000004)", with both names
        /// looked up through the DotNET helper.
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
        /// Adds the text to the ListBox and returns the matching listing item, which the caller
        /// must append to ILDisassemblyListing. Measures the text with a temporary Graphics so the
        /// horizontal scroll extent can cover the longest line.
        /// </summary>
        private ILDisassemblyListingItem AddILDisassemblyListingItem(UInt16 Offset, UInt32 InstructionType, UInt32 InstructionToken, String DisplayedString)
        {
            ILDisassemblyListingItem NewInstruction = null;
            Graphics g = null;
            Int32 InstructionWidth = 0;

            this.ILDisassemblyListBox.Items.Add(DisplayedString);

            NewInstruction = new ILDisassemblyListingItem();

            NewInstruction.Offset = Offset;
            NewInstruction.InstructionType = InstructionType;
            NewInstruction.InstructionToken = InstructionToken;
            NewInstruction.DisplayedString = DisplayedString;

            g = ILDisassemblyListBox.CreateGraphics();
            InstructionWidth = (Int32)g.MeasureString(DisplayedString, ILDisassemblyListBox.Font).Width;

            if (InstructionWidth > HorizontalExtent)
            {
                HorizontalExtent = InstructionWidth;
            }

            if (g != null)
            {
                g.Dispose();
            }

            return NewInstruction;
        }
        #endregion

        #region Form events
        private unsafe void ILDisassembly_Load(object sender, EventArgs e)
        {
            UInt32 TypeIndex = 0;
            UInt32 TypeCount = pDotNET.GetTableRecordCount(0x00000004);

            if (Node != null)
            {
                // For the tree-node constructor the token is only known here, so it has to be read
                // before the type search below uses it.
                MethodToken = (UInt32)((NodeData)Node.Tag).NodeHelper;
            }

            // The method's type is the last one whose MethodList starts at or before it
            for (UInt32 i = 1; i <= TypeCount; i++)
            {
                // The low 24 bits of a token are its row number. Example: MethodList values 1, 1
                // and 5 for three types and method token 0x06000004 (row 4) give TypeIndex 2,
                // since row 3 starts after it. If no row qualifies, TypeIndex stays 0.
                if (pDotNET.GetColumn(pHelper, 0x00000004, 0x02000000 | i, "MethodList") <= (MethodToken & 0x00FFFFFF))
                {
                    TypeIndex = i;
                }
            }
            FormatFormTitle(MethodToken, 0x02000000 | TypeIndex);

            // The font is set before the first display so line widths are measured with the font
            // that is drawn.
            ILDisassemblyListBox.Font = new Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);
            ILDisassemblyDisplayObjectCodeMenuItem.Checked = pSettings.DisplayObjCode;
            DisplayILDisassembly();
        }

        /// <summary>
        /// The method header, then one line per instruction: its offset, optionally its bytes, the
        /// mnemonic and operand, and the name of the token it names.
        /// </summary>
        private unsafe void DisplayILDisassembly()
        {
            // Filled by GetMethodHeaderInfo; only HeaderSize, MaxStack, CodeSize and
            // LocalVarSignatureToken are used below.
            UInt32 Flags, HeaderSize, MaxStack, CodeSize, LocalVarSignatureToken, ExtraSections;
            UInt32 Offset = 0;
            UInt32 OpCode, Operand, OperandSize, InstructionSize, OperandKind;
            Int32 InstructionType;
            // Buffer the disassembler writes each instruction's text into; new String(char*) reads
            // it up to the first null character.
            char* Text = stackalloc char[4096];
            UInt32 RVA = pDotNET.GetColumn(pHelper, 0x00000040, MethodToken, "RVA");
            StringBuilder Line = null;

            ILDisassemblyListBox.BeginUpdate();
            // Both lists are cleared together so indexes keep matching on a redisplay, such as
            // after toggling object code.
            ILDisassemblyListBox.Items.Clear();
            ILDisassemblyListing.Clear();

            pMemory = RVA != 0 ? Importer.mImageRvaToVa(pHelper, RVA) : null;
            // An RVA of 0 or a header the importer cannot read ends with a single comment line,
            // which still gets a listing item so drawing works.
            if (pMemory == null || Importer.GetMethodHeaderInfo(pMemory, &Flags, &HeaderSize, &MaxStack, &CodeSize, &LocalVarSignatureToken, &ExtraSections) == 0)
            {
                ILDisassemblyListing.Add(AddILDisassemblyListingItem(0, 0, 0, "// No IL body."));
                ILDisassemblyListBox.EndUpdate();
                return;
            }
            ILDisassemblyListing.Add(AddILDisassemblyListingItem(0, 0, 0, "// Method begins at RVA 0x" + RVA.ToString("X") + ", code size " + CodeSize.ToString() + ", max stack " + MaxStack.ToString() + (LocalVarSignatureToken != 0 ? ", locals 0x" + LocalVarSignatureToken.ToString("X8") : "")));

            // Instructions begin right after the method header, so every offset below is relative
            // to pCode.
            byte* pCode = pMemory + HeaderSize;
            // Runs while the decoder returns a non-negative instruction type; after each call
            // Offset is past the decoded instruction.
            while ((InstructionType = Importer.IlDisassemble(&Offset, &CodeSize, pCode, Text, &OpCode, &Operand, &OperandSize, &InstructionSize, &OperandKind)) >= 0)
            {
                // Example: a 5-byte instruction decoded with Offset ending at 0x0B starts at 6 and
                // is shown as "IL_0006:".
                UInt32 Start = Offset - InstructionSize;
                Line = new StringBuilder("IL_" + Start.ToString("x4") + ":  ");
                if (ILDisassemblyDisplayObjectCodeMenuItem.Checked)
                {
                    StringBuilder ObjectCode = new StringBuilder();
                    // At most 8 bytes are shown, two hex digits each, so up to 16 characters
                    // padded to 18 keep the mnemonic column aligned.
                    for (UInt32 i = 0; i < InstructionSize && i < 8; i++)
                    {
                        ObjectCode.Append(pCode[Start + i].ToString("X2"));
                    }
                    Line.Append(ObjectCode.ToString().PadRight(18));
                }
                Line.Append(new String(Text));

                // A token's name
                if (OperandKind == (UInt32)Importer.IlOperand.Token)
                {
                    Line.Append("  ");
                    Line.Append(pDotNET.GetDotNETTokenName(pHelper, Operand));
                }
                // Only token operands are stored, so DoubleClick can tell a call to a method
                // definition from other calls.
                ILDisassemblyListing.Add(AddILDisassemblyListingItem((UInt16)Start, (UInt32)InstructionType, OperandKind == (UInt32)Importer.IlOperand.Token ? Operand : 0, Line.ToString()));
            }

            // Set here as well as in Shown, since a redisplay can widen the longest line.
            ILDisassemblyListBox.HorizontalExtent = HorizontalExtent;
            ILDisassemblyListBox.EndUpdate();
        }

        private void ILDisassemblyDisplayObjectCodeMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the setting for this window only and rebuilds every line, as the byte column
            // changes each one.
            ILDisassemblyDisplayObjectCodeMenuItem.Checked = !ILDisassemblyDisplayObjectCodeMenuItem.Checked;
            DisplayILDisassembly();
        }

        private void ILDisassembly_Shown(object sender, EventArgs e)
        {
            // Set dialog window size.
            Size sz = new Size(pSettings.ILDisassemblyFormSizeWidth, pSettings.ILDisassemblyFormSizeHeight);
            // Size is applied on Shown rather than in the constructor so the saved size is set
            // once the MDI parent has laid out the form.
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

        /// <summary>
        /// Each activation merges this form's Edit menu into the main menu; Deactivate reverts it,
        /// so only the active window's menu is merged.
        /// </summary>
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
        /// Both commands are enabled only when the list has lines, checked each time the Edit menu
        /// is clicked.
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

        /// <summary>
        /// Copies the window title, then each line's text in list order, each on its own line.
        /// </summary>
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
        private void ILDisassemblyListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            SolidBrush myBrush = null;

            // Skips drawing while the listing is empty or shorter than the ListBox, which can
            // happen while both are being rebuilt.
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

            // Types 1, 2 and 3 use the jump, call and return colours from Settings; any other type
            // is drawn black.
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
            myBrush.Dispose();

            // If the ListBox has focus, draw the focus rectangle around the selected item.
            e.DrawFocusRectangle();
        }

        private unsafe void ILDisassemblyListBox_DoubleClick(object sender, EventArgs e)
        {
            ILDisassemblyListingItem SelectedListingItem = null;
            ILDisassembly pILDisassembly = null;

            if (ILDisassemblyListBox.SelectedItem == null)
            {
                return;
            }

            // The selected index maps directly to the listing item because both lists are filled
            // in step.
            SelectedListingItem = (ILDisassemblyListingItem)ILDisassemblyListing[ILDisassemblyListBox.SelectedIndex];

            if (SelectedListingItem.InstructionType != 0x00000002)
            {
                // Not a call
                return;
            }

            // The top byte of the token picks the table; only tokens with top byte 0x06 are
            // opened, and they go to the token constructor.
            if ((SelectedListingItem.InstructionToken & 0xFF000000) != 0x06000000)
            {
                // Not a method definition token
                return;
            }

            pILDisassembly = new ILDisassembly(pHelper, SelectedListingItem.InstructionToken, pSymbols, pSettings, pDotNET);
            pILDisassembly.MdiParent = this.MdiParent;
            pILDisassembly.Show();
        }
        #endregion

        #region Listing item
        /// <summary>
        /// Data kept for one list line: its IL offset, instruction type for colouring, token
        /// operand or 0, and the text shown.
        /// </summary>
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
