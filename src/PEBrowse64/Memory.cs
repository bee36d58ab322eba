/*
 * Shows the bytes of a loaded PE image as a hex dump, one 16-byte row per list item, for either a
 * virtual address or a tree node. Either constructor stores the helper handle and settings, and
 * Memory_Load later uses the helper with Importer to find a pointer, a size and a display address.
 * BytesInFileAt limits the size to what the file holds at that RVA, and FormatMemoryLine builds
 * each row to match the column header in OffsetLabel. While the form is active, its hidden Edit
 * menu is merged into the main window's menu strip.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace PEBrowse64
{
	/// <summary>
	/// Summary description for Memory.
	/// </summary>
	public partial class Memory : Form
	{
        /// <summary>
        /// Opaque handle passed to every Importer call; the form never reads through it.
        /// </summary>
        private unsafe void* pHelper;
        private TreeNode Node;
        private Settings pSettings;
        private Symbols pSymbols;
        /// <summary>
        /// Points into the mapped file at the first byte shown; null after Memory_Load means
        /// nothing could be located.
        /// </summary>
        unsafe private byte* pMemory;
       	private UInt64 MemorySize;
        /// <summary>
        /// Read only when Node is null, which selects the address path in Memory_Load.
        /// </summary>
        private UInt64 DisplayStartingAddress;

        private MenuStrip MemoryMenuStrip;
        private ToolStripMenuItem MemoryEditMenu;
        private ToolStripMenuItem MemoryCopyMenuItem;
        private SplitContainer MemorySplitContainer;
        private ListBox MemoryListBox;
        private Label OffsetLabel;
        private ToolStripSeparator MemorySeparator1;
        private ToolStripMenuItem MemoryTopMenuItem;
        private ToolStripMenuItem MemoryBottomMenuItem;
        private IContainer components;

		/// <summary>
		/// Dump at an address; Node stays null. If InitializeComponent throws, fAllDone stays false
		/// and the finally block disposes the half-built form.
		/// </summary>
		public unsafe Memory(void* pMainHelper, UInt64 MainStartingAddress, Settings pMainSettings, Symbols pMainSymbols)
		{
			//
			// Required for Windows Form Designer support
			//
			bool	fAllDone = false;

			try
			{
				InitializeComponent();

				pHelper = pMainHelper;
 				DisplayStartingAddress = MainStartingAddress;
                pSettings = pMainSettings;
                pSymbols = pMainSymbols;

				fAllDone = true;
			}
			finally
			{
				if (fAllDone == false)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Dump for a tree node whose Tag must hold a NodeData.
		/// </summary>
		public unsafe Memory(void* pMainHelper, TreeNode MainTreeViewNode, Settings pMainSettings, Symbols pMainSymbols)
		{
			//
			// Required for Windows Form Designer support
			//
			bool	fAllDone = false;

			try
			{
				InitializeComponent();

				pHelper = pMainHelper;
				Node = MainTreeViewNode;
                pSettings = pMainSettings;
                pSymbols = pMainSymbols;

				fAllDone = true;
			}
			finally
			{
				if (fAllDone == false)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Components are disposed before the base form, and the base still runs if that throws.
		/// </summary>
		override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
		{
			if (fDisposing == true)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void InitializeComponent()
		{
            this.MemoryMenuStrip = new System.Windows.Forms.MenuStrip();
            this.MemoryEditMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.MemoryCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MemorySplitContainer = new System.Windows.Forms.SplitContainer();
            this.MemoryListBox = new System.Windows.Forms.ListBox();
            this.OffsetLabel = new System.Windows.Forms.Label();
            this.MemorySeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MemoryTopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MemoryBottomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MemoryMenuStrip.SuspendLayout();
            this.MemorySplitContainer.Panel1.SuspendLayout();
            this.MemorySplitContainer.Panel2.SuspendLayout();
            this.MemorySplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // MemoryMenuStrip
            // 
            this.MemoryMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MemoryEditMenu});
            this.MemoryMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.MemoryMenuStrip.Name = "MemoryMenuStrip";
            this.MemoryMenuStrip.Size = new System.Drawing.Size(284, 24);
            this.MemoryMenuStrip.TabIndex = 1;
            this.MemoryMenuStrip.Text = "MemoryEditMenu";
            this.MemoryMenuStrip.Visible = false;
            // 
            // MemoryEditMenu
            // 
            this.MemoryEditMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MemoryCopyMenuItem,
            this.MemorySeparator1,
            this.MemoryTopMenuItem,
            this.MemoryBottomMenuItem});
            this.MemoryEditMenu.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.MemoryEditMenu.MergeIndex = 1;
            this.MemoryEditMenu.Name = "MemoryEditMenu";
            this.MemoryEditMenu.Size = new System.Drawing.Size(39, 20);
            this.MemoryEditMenu.Text = "&Edit";
            // 
            // MemoryCopyMenuItem
            // 
            this.MemoryCopyMenuItem.Name = "MemoryCopyMenuItem";
            this.MemoryCopyMenuItem.Size = new System.Drawing.Size(169, 22);
            this.MemoryCopyMenuItem.Text = "&Copy";
            this.MemoryCopyMenuItem.ToolTipText = "Copy display contents to the clipboard.";
            this.MemoryCopyMenuItem.Click += new System.EventHandler(this.MemoryCopyMenuItem_Click);
            // 
            // MemorySplitContainer
            // 
            this.MemorySplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MemorySplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.MemorySplitContainer.IsSplitterFixed = true;
            this.MemorySplitContainer.Location = new System.Drawing.Point(0, 24);
            this.MemorySplitContainer.Name = "MemorySplitContainer";
            this.MemorySplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // MemorySplitContainer.Panel1
            // 
            this.MemorySplitContainer.Panel1.Controls.Add(this.MemoryListBox);
            // 
            // MemorySplitContainer.Panel2
            // 
            this.MemorySplitContainer.Panel2.Controls.Add(this.OffsetLabel);
            this.MemorySplitContainer.Panel2MinSize = 13;
            this.MemorySplitContainer.Size = new System.Drawing.Size(284, 240);
            this.MemorySplitContainer.SplitterDistance = 223;
            this.MemorySplitContainer.TabIndex = 2;
            // 
            // MemoryListBox
            // 
            this.MemoryListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MemoryListBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MemoryListBox.FormattingEnabled = true;
            this.MemoryListBox.ItemHeight = 14;
            this.MemoryListBox.Location = new System.Drawing.Point(0, 0);
            this.MemoryListBox.Name = "MemoryListBox";
            this.MemoryListBox.Size = new System.Drawing.Size(284, 214);
            this.MemoryListBox.TabIndex = 1;
            // 
            // OffsetLabel
            // 
            this.OffsetLabel.AutoSize = true;
            this.OffsetLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.OffsetLabel.Location = new System.Drawing.Point(0, 0);
            this.OffsetLabel.Name = "OffsetLabel";
            this.OffsetLabel.Size = new System.Drawing.Size(370, 13);
            this.OffsetLabel.TabIndex = 1;
            this.OffsetLabel.Text = "                   0  1  2  3  4  5  6  7   8  9  A  B  C  D  E  F  01234567" +
                " 89ABCDEF";
            // 
            // MemorySeparator1
            // 
            this.MemorySeparator1.Name = "MemorySeparator1";
            this.MemorySeparator1.Size = new System.Drawing.Size(166, 6);
            // 
            // MemoryTopMenuItem
            // 
            this.MemoryTopMenuItem.Name = "MemoryTopMenuItem";
            this.MemoryTopMenuItem.Size = new System.Drawing.Size(169, 22);
            this.MemoryTopMenuItem.Text = "&Top of Display";
            this.MemoryTopMenuItem.ToolTipText = "Position the display at the starting byte.";
            this.MemoryTopMenuItem.Click += new System.EventHandler(this.MemoryTopMenuItem_Click);
            // 
            // MemoryBottomMenuItem
            // 
            this.MemoryBottomMenuItem.Name = "MemoryBottomMenuItem";
            this.MemoryBottomMenuItem.Size = new System.Drawing.Size(169, 22);
            this.MemoryBottomMenuItem.Text = "B&ottom of Display";
            this.MemoryBottomMenuItem.ToolTipText = "Position the display at the last byte.";
            this.MemoryBottomMenuItem.Click += new System.EventHandler(this.MemoryBottomMenuItem_Click);
            // 
            // Memory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.MemorySplitContainer);
            this.Controls.Add(this.MemoryMenuStrip);
            this.MainMenuStrip = this.MemoryMenuStrip;
            this.Name = "Memory";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Memory";
            this.Deactivate += new System.EventHandler(this.Memory_Deactivate);
            this.Load += new System.EventHandler(this.Memory_Load);
            this.Shown += new System.EventHandler(this.Memory_Shown);
            this.Activated += new System.EventHandler(this.Memory_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Memory_FormClosing);
            this.MemoryMenuStrip.ResumeLayout(false);
            this.MemoryMenuStrip.PerformLayout();
            this.MemorySplitContainer.Panel1.ResumeLayout(false);
            this.MemorySplitContainer.Panel2.ResumeLayout(false);
            this.MemorySplitContainer.Panel2.PerformLayout();
            this.MemorySplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Finds pMemory, MemorySize and the first displayed Address, then adds one row for every
		/// 16 bytes.
		/// </summary>
		private unsafe void Memory_Load(object sender, EventArgs e)
		{
			NodeData ndData = null;
			_IMAGE_SECTION_HEADER* pSection = null;
			ulong ImageBase = Importer.mImageBase(pHelper);
			ulong Address = 0;
			uint RVA = 0;
			bool AtFileOffset = false;

			MemoryListBox.Font = new Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);
			pMemory = null;
			MemorySize = 0;

			if (Node == null)
			{
				// Dump Memory At: a virtual address, at most MaxMemoryDump bytes
				Text = "Memory at 0x" + DisplayStartingAddress.ToString("X16");
				// The >= test comes first so the subtraction cannot wrap below zero; e.g.
				// ImageBase 0x140000000 and address 0x140001000 give RVA 0x1000.
				if (DisplayStartingAddress >= ImageBase && DisplayStartingAddress - ImageBase < Importer.mGetOptionalHeader(pHelper)->SizeOfImage)
				{
					RVA = (uint)(DisplayStartingAddress - ImageBase);
					pMemory = Importer.mImageRvaToVa(pHelper, RVA);
					MemorySize = pSettings.MaxMemoryDump;
				}
			}
			else
			{
				ndData = (NodeData)Node.Tag;
				Text = "Memory for " + ndData.NodeString;

				switch (ndData.NodeType)
				{
					case tNodeType.ntFileImage:
						// The file as it is on disk, at its file offsets
						AtFileOffset = true;
						pMemory = (byte*)Importer.mMappedAddress(pHelper);
						MemorySize = ndData.NodeSize;
						break;

					case tNodeType.ntDOSHeader:
						RVA = 0;
						break;

					case tNodeType.ntFileHeader:
						// Header bytes stand at the same offset in the file as in the image, so
						// their distance from the mapped base serves as their RVA.
						RVA = (uint)((byte*)Importer.mGetFileHeader(pHelper) - (byte*)Importer.mMappedAddress(pHelper));
						break;

					case tNodeType.ntOptionalHeader:
						RVA = (uint)((byte*)Importer.mGetOptionalHeader(pHelper) - (byte*)Importer.mMappedAddress(pHelper));
						break;

					case tNodeType.ntSectionEntry:
						// The section's bytes in the file
						pSection = Importer.mGetSectionHeader(pHelper, (int)ndData.NodeHelper);
						RVA = pSection->VirtualAddress;
						MemorySize = pSection->SizeOfRawData;
						break;

					case tNodeType.ntDataDirectory:
						RVA = Importer.mDataDirectoryVirtualAddress(pHelper, (int)ndData.NodeHelper);
						MemorySize = Importer.mDataDirectorySize(pHelper, (int)ndData.NodeHelper);
						if ((int)ndData.NodeHelper == Constants.DataSecurityDirectory)
						{
							// The certificates stand at a file offset, outside the image
							AtFileOffset = true;
							pMemory = (byte*)Importer.mMappedAddress(pHelper) + RVA;
						}
						break;

					default:
						// Any other node names the RVA of its bytes and their size
						RVA = (uint)ndData.NodeHelper;
						break;
				}
				// File-offset cases already set pMemory; all other cases turn the RVA into a
				// pointer here.
				if (!AtFileOffset)
				{
					pMemory = Importer.mImageRvaToVa(pHelper, RVA);
					if (MemorySize == 0)
					{
						// A size already taken from a section or directory wins; otherwise the
						// node size is used, and if that is zero, MaxMemoryDump.
						MemorySize = ndData.NodeSize != 0 ? ndData.NodeSize : pSettings.MaxMemoryDump;
					}
				}
			}

			if (pMemory == null)
			{
				MemoryListBox.Items.Add("No bytes of the file stand at this address.");
				return;
			}

			if (AtFileOffset)
			{
				// Rows are labelled with file offsets, starting at 0 for the whole file.
				Address = RVA;
			}
			else
			{
				// Only what the file holds is shown
				MemorySize = Math.Min(MemorySize, BytesInFileAt(RVA));
				Address = pSettings.UseRVAs ? RVA : ImageBase + RVA;
			}

			Cursor.Current = Cursors.WaitCursor;
			// Suspends redrawing so adding many rows doesn't repaint the list each time.
			MemoryListBox.BeginUpdate();
			for (ulong Offset = 0; Offset < MemorySize; Offset += 16)
			{
				// The last row may be short, e.g. MemorySize 40 gives rows at offsets 0, 16 and 32
				// with 16, 16 and 8 bytes.
				MemoryListBox.Items.Add(FormatMemoryLine(Address + Offset, pMemory + Offset, (int)Math.Min(16, MemorySize - Offset)));
			}
			MemoryListBox.EndUpdate();
			Cursor.Current = Cursors.Default;
		}

		// How many bytes from RVA on the file holds: the rest of its section's raw data, or of the
		// headers
		private unsafe ulong BytesInFileAt(uint RVA)
		{
			int Index = Importer.mSectionIndexGivenVA(pHelper, RVA);
			// An index above zero selects that section's header; otherwise the RVA is treated as
			// lying in the headers.
			_IMAGE_SECTION_HEADER* pSection = Index > 0 ? Importer.mGetSectionHeader(pHelper, Index) : null;
			uint End;

			// Example: a section at 0x1000 with 0x600 raw bytes and RVA 0x1200 gives End 0x1600,
			// so 0x400 bytes remain.
			End = pSection != null ? pSection->VirtualAddress + pSection->SizeOfRawData : Importer.mGetOptionalHeader(pHelper)->SizeOfHeaders;
			return RVA < End ? End - RVA : 0;
		}

		// One row as the offset label lays it out: address, 16 bytes in hex, then as text
		private unsafe string FormatMemoryLine(ulong Address, byte* pBytes, int Count)
		{
			StringBuilder Line = new StringBuilder(Address.ToString("X16"));
			int i;

			Line.Append("   ");
			for (i = 0; i < 16; i++)
			{
				// Missing bytes in a short row become three blanks, so the text column keeps its
				// place under the header.
				Line.Append(i < Count ? pBytes[i].ToString("X2") + " " : "   ");
				// One extra blank after the eighth byte matches the gap in the header between 7
				// and 8.
				if (i == 7)
				{
					Line.Append(" ");
				}
			}
			for (i = 0; i < Count; i++)
			{
				// Only printable ASCII, 0x20 through 0x7E, is shown as itself; every other byte
				// shows as '.'.
				Line.Append(pBytes[i] >= 0x20 && pBytes[i] < 0x7F ? (char)pBytes[i] : '.');
				if (i == 7)
				{
					Line.Append(" ");
				}
			}
			return Line.ToString();
		}

		private void Memory_Shown(object sender, EventArgs e)
		{
			// Restores the size saved in settings when the form last closed.
			Size = new Size(pSettings.MemoryFormSizeWidth, pSettings.MemoryFormSizeHeight);
		}

		private void Memory_FormClosing(object sender, FormClosingEventArgs e)
		{
			pSettings.MemoryFormSizeWidth = Size.Width;
			pSettings.MemoryFormSizeHeight = Size.Height;
		}

		private void Memory_Activated(object sender, EventArgs e)
		{
			// Merges the hidden Edit menu into the strip named "MainMenuStrip", replacing its Edit
			// menu while this form is active.
			ToolStripManager.Merge(MemoryMenuStrip, "MainMenuStrip");
		}

		private void Memory_Deactivate(object sender, EventArgs e)
		{
			ToolStripManager.RevertMerge("MainMenuStrip");
		}

		private void MemoryCopyMenuItem_Click(object sender, EventArgs e)
		{
			int				i;
			StringBuilder	MemoryStringBuilder = null;

			if (MemoryListBox.Items.Count < 1)
			{
				return;
			}

			MemoryStringBuilder = new StringBuilder(8192);

			// The window title goes first, so the copy says which bytes it holds.
			MemoryStringBuilder.AppendLine(Text);

			for (i=0; i<MemoryListBox.Items.Count; i++)
			{
				MemoryStringBuilder.AppendLine(MemoryListBox.Items[i].ToString());
			}
			Clipboard.SetDataObject(MemoryStringBuilder.ToString());
		}

		private void MemoryTopMenuItem_Click(object sender, EventArgs e)
		{
			if (MemoryListBox.Items.Count < 1)
			{
				return;
			}

			MemoryListBox.TopIndex = 0;
			MemoryListBox.SelectedIndex = 0;
			Refresh();
		}

		private void MemoryBottomMenuItem_Click(object sender, EventArgs e)
		{
			// Scrolls to and selects the last row.
			MemoryListBox.TopIndex = MemoryListBox.Items.Count - 1;
			MemoryListBox.SelectedIndex = MemoryListBox.Items.Count - 1;
			Refresh();
		}
	}
}
