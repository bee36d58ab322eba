using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace PEBrowse64
{
	public partial class Disassembly : System.Windows.Forms.Form
	{
		private MenuStrip DisassemblyMenuStrip;
		private ToolStripMenuItem DisassemblyEditMenu;
		private ToolStripMenuItem DisassemblyCopyMenuItem;
		private ToolStripSeparator DisassemblyMenuSeparator1;
		private ToolStripMenuItem DisassemblyDisplayObjectCodeMenuItem;
		private ToolStripMenuItem DisassemblyUseUppercaseMenuItem;
		private ToolStripMenuItem DisassemblyEmbedSymbolsMenuItem;
		private ToolStripMenuItem DisassemblyRefreshMenuItem;
		private ToolStripSeparator DisassemblyMenuSeparator2;
		private ToolStripMenuItem DisassemblyLocateStartingAddressMenuItem;
		private ContextMenuStrip DisassemblyContextMenu;
		private ToolStripMenuItem PopUpLocateStartAddressMenuItem;
		private ToolStripMenuItem DisassemblyGoToMenuItem;
		private ToolStripMenuItem ContextGoToMenuItem;
		private ToolStripMenuItem DisassemblyAnalyzeMenuItem;
		private ToolStripMenuItem DisassemblyHighlightRegisterMenuItem;
		private ToolStripMenuItem RegNoneMenuItem;
		private ToolStripMenuItem RegRAXMenuItem;
		private ToolStripMenuItem RegRCXMenuItem;
		private ToolStripMenuItem RegRDXMenuItem;
		private ToolStripMenuItem RegRBXMenuItem;
		private ToolStripMenuItem RegRSIMenuItem;
		private ToolStripMenuItem RegRDIMenuItem;
		private ToolStripMenuItem RegRSPMenuItem;
		private ToolStripMenuItem RegRBPMenuItem;
		private ToolStripMenuItem RegR8MenuItem;
		private ToolStripMenuItem RegR9MenuItem;
		private ToolStripMenuItem RegR10MenuItem;
		private ToolStripMenuItem RegR11MenuItem;
		private ToolStripMenuItem RegR12MenuItem;
		private ToolStripMenuItem RegR13MenuItem;
		private ToolStripMenuItem RegR14MenuItem;
		private ToolStripMenuItem RegR15MenuItem;
		private ToolStripMenuItem ContextHighlightRegisterMenuItem;
		private ToolStripMenuItem PopUpNoneMenuItem;
		private ToolStripMenuItem PopUpRAXMenuItem;
		private ToolStripMenuItem PopUpRCXMenuItem;
		private ToolStripMenuItem PopUpRDXMenuItem;
		private ToolStripMenuItem PopUpRBXMenuItem;
		private ToolStripMenuItem PopUpRSIMenuItem;
		private ToolStripMenuItem PopUpRDIMenuItem;
		private ToolStripMenuItem PopUpRSPMenuItem;
		private ToolStripMenuItem PopUpRBPMenuItem;
		private ToolStripMenuItem PopUpR8MenuItem;
		private ToolStripMenuItem PopUpR9MenuItem;
		private ToolStripMenuItem PopUpR10MenuItem;
		private ToolStripMenuItem PopUpR11MenuItem;
		private ToolStripMenuItem PopUpR12MenuItem;
		private ToolStripMenuItem PopUpR13MenuItem;
		private ToolStripMenuItem PopUpR14MenuItem;
		private ToolStripMenuItem PopUpR15MenuItem;
		private SplitContainer DisassemblySplitContainer;
		private ListBox DisassemblyListBox;
		private ListBox LocalSymbolsListBox;
		private ToolTip DisassemblyToolTip;
		private ToolStripMenuItem DisassemblyDisplayJumpCallPreviewMenuItem;
		private IContainer components;
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.DisassemblyMenuStrip = new System.Windows.Forms.MenuStrip();
            this.DisassemblyEditMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.DisassemblyRefreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyAnalyzeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyDisplayObjectCodeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyUseUppercaseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyEmbedSymbolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyHighlightRegisterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegNoneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRAXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRCXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRDXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRBXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRSIMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRDIMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRSPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegRBPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR8MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR9MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR10MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR11MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR12MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR13MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR14MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegR15MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyDisplayJumpCallPreviewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.DisassemblyLocateStartingAddressMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyGoToMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblyContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PopUpLocateStartAddressMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextGoToMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextHighlightRegisterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpNoneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRAXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRCXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRDXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRBXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRSIMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRDIMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRSPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpRBPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR8MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR9MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR10MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR11MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR12MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR13MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR14MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PopUpR15MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisassemblySplitContainer = new System.Windows.Forms.SplitContainer();
            this.LocalSymbolsListBox = new System.Windows.Forms.ListBox();
            this.DisassemblyListBox = new System.Windows.Forms.ListBox();
            this.DisassemblyToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.DisassemblyMenuStrip.SuspendLayout();
            this.DisassemblyContextMenu.SuspendLayout();
            this.DisassemblySplitContainer.Panel1.SuspendLayout();
            this.DisassemblySplitContainer.Panel2.SuspendLayout();
            this.DisassemblySplitContainer.SuspendLayout();
            this.SuspendLayout();
			// 
			// DisassemblyMenuStrip
			// 
            this.DisassemblyMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DisassemblyEditMenu});
            this.DisassemblyMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.DisassemblyMenuStrip.Name = "DisassemblyMenuStrip";
            this.DisassemblyMenuStrip.Size = new System.Drawing.Size(284, 24);
            this.DisassemblyMenuStrip.TabIndex = 0;
            this.DisassemblyMenuStrip.Text = "MainMenuStrip";
			// 
			// DisassemblyEditMenu
			// 
            this.DisassemblyEditMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DisassemblyCopyMenuItem,
            this.DisassemblyMenuSeparator1,
            this.DisassemblyRefreshMenuItem,
            this.DisassemblyAnalyzeMenuItem,
            this.DisassemblyDisplayObjectCodeMenuItem,
            this.DisassemblyUseUppercaseMenuItem,
            this.DisassemblyEmbedSymbolsMenuItem,
            this.DisassemblyHighlightRegisterMenuItem,
            this.DisassemblyDisplayJumpCallPreviewMenuItem,
            this.DisassemblyMenuSeparator2,
            this.DisassemblyLocateStartingAddressMenuItem,
            this.DisassemblyGoToMenuItem});
            this.DisassemblyEditMenu.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.DisassemblyEditMenu.MergeIndex = 1;
            this.DisassemblyEditMenu.Name = "DisassemblyEditMenu";
            this.DisassemblyEditMenu.Size = new System.Drawing.Size(39, 20);
            this.DisassemblyEditMenu.Text = "&Edit";
            this.DisassemblyEditMenu.DropDownOpening += new System.EventHandler(this.DisassemblyEditMenu_DropDownOpening);
			// 
			// DisassemblyCopyMenuItem
			// 
            this.DisassemblyCopyMenuItem.Name = "DisassemblyCopyMenuItem";
            this.DisassemblyCopyMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyCopyMenuItem.Text = "&Copy";
            this.DisassemblyCopyMenuItem.ToolTipText = "Copy display contents to the clipboard.";
            this.DisassemblyCopyMenuItem.Click += new System.EventHandler(this.DisassemblyCopyMenuItem_Click);
			// 
			// DisassemblyMenuSeparator1
			// 
            this.DisassemblyMenuSeparator1.Name = "DisassemblyMenuSeparator1";
            this.DisassemblyMenuSeparator1.Size = new System.Drawing.Size(210, 6);
			// 
			// DisassemblyRefreshMenuItem
			// 
            this.DisassemblyRefreshMenuItem.Name = "DisassemblyRefreshMenuItem";
            this.DisassemblyRefreshMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyRefreshMenuItem.Text = "&Refresh";
            this.DisassemblyRefreshMenuItem.ToolTipText = "Refresh the display contents.";
            this.DisassemblyRefreshMenuItem.Click += new System.EventHandler(this.DisassemblyRefreshMenuItem_Click);
			// 
			// DisassemblyAnalyzeMenuItem
			// 
            this.DisassemblyAnalyzeMenuItem.Name = "DisassemblyAnalyzeMenuItem";
            this.DisassemblyAnalyzeMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyAnalyzeMenuItem.Text = "&Analyze";
            this.DisassemblyAnalyzeMenuItem.ToolTipText = "Toggle analyze mode on or off.";
            this.DisassemblyAnalyzeMenuItem.Click += new System.EventHandler(this.DisassemblyAnalyzeMenuItem_Click);
			// 
			// DisassemblyDisplayObjectCodeMenuItem
			// 
            this.DisassemblyDisplayObjectCodeMenuItem.Name = "DisassemblyDisplayObjectCodeMenuItem";
            this.DisassemblyDisplayObjectCodeMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyDisplayObjectCodeMenuItem.Text = "&Display Object Code";
            this.DisassemblyDisplayObjectCodeMenuItem.ToolTipText = "Include object code in the display.";
            this.DisassemblyDisplayObjectCodeMenuItem.Click += new System.EventHandler(this.DisassemblyDisplayObjectCodeMenuItem_Click);
			// 
			// DisassemblyUseUppercaseMenuItem
			// 
            this.DisassemblyUseUppercaseMenuItem.Name = "DisassemblyUseUppercaseMenuItem";
            this.DisassemblyUseUppercaseMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyUseUppercaseMenuItem.Text = "&Use Uppercase";
            this.DisassemblyUseUppercaseMenuItem.ToolTipText = "Toggle the display between upper and lower-case.";
            this.DisassemblyUseUppercaseMenuItem.Click += new System.EventHandler(this.DisassemblyUseUppercaseMenuItem_Click);
			// 
			// DisassemblyEmbedSymbolsMenuItem
			// 
            this.DisassemblyEmbedSymbolsMenuItem.Name = "DisassemblyEmbedSymbolsMenuItem";
            this.DisassemblyEmbedSymbolsMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyEmbedSymbolsMenuItem.Text = "&Embed Symbols";
            this.DisassemblyEmbedSymbolsMenuItem.ToolTipText = "Embed any symbolic information in the individual instructions of the display.";
            this.DisassemblyEmbedSymbolsMenuItem.Click += new System.EventHandler(this.DisassemblyEmbedSymbolsMenuItem_Click);
			// 
			// DisassemblyHighlightRegisterMenuItem
			// 
            this.DisassemblyHighlightRegisterMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.RegNoneMenuItem,
            this.RegRAXMenuItem,
            this.RegRCXMenuItem,
            this.RegRDXMenuItem,
            this.RegRBXMenuItem,
            this.RegRSIMenuItem,
            this.RegRDIMenuItem,
            this.RegRSPMenuItem,
            this.RegRBPMenuItem,
            this.RegR8MenuItem,
            this.RegR9MenuItem,
            this.RegR10MenuItem,
            this.RegR11MenuItem,
            this.RegR12MenuItem,
            this.RegR13MenuItem,
            this.RegR14MenuItem,
            this.RegR15MenuItem});
            this.DisassemblyHighlightRegisterMenuItem.Name = "DisassemblyHighlightRegisterMenuItem";
            this.DisassemblyHighlightRegisterMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyHighlightRegisterMenuItem.Text = "&Highlight Register";
			// 
			// RegNoneMenuItem
			// 
            this.RegNoneMenuItem.Name = "RegNoneMenuItem";
            this.RegNoneMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegNoneMenuItem.Tag = "";
            this.RegNoneMenuItem.Text = "None";
            this.RegNoneMenuItem.ToolTipText = "No instructions will be highlighted.";
            this.RegNoneMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRAXMenuItem
			// 
            this.RegRAXMenuItem.Name = "RegRAXMenuItem";
            this.RegRAXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRAXMenuItem.Tag = "";
            this.RegRAXMenuItem.Text = "RAX";
            this.RegRAXMenuItem.ToolTipText = "Instructions using RAX will be highlighted.";
            this.RegRAXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRCXMenuItem
			// 
            this.RegRCXMenuItem.Name = "RegRCXMenuItem";
            this.RegRCXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRCXMenuItem.Tag = "";
            this.RegRCXMenuItem.Text = "RCX";
            this.RegRCXMenuItem.ToolTipText = "Instructions using RCX will be highlighted.";
            this.RegRCXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRDXMenuItem
			// 
            this.RegRDXMenuItem.Name = "RegRDXMenuItem";
            this.RegRDXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRDXMenuItem.Tag = "";
            this.RegRDXMenuItem.Text = "RDX";
            this.RegRDXMenuItem.ToolTipText = "Instructions using RDX will be highlighted.";
            this.RegRDXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRBXMenuItem
			// 
            this.RegRBXMenuItem.Name = "RegRBXMenuItem";
            this.RegRBXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRBXMenuItem.Tag = "";
            this.RegRBXMenuItem.Text = "RBX";
            this.RegRBXMenuItem.ToolTipText = "Instructions using RBX will be highlighted.";
            this.RegRBXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRSIMenuItem
			// 
            this.RegRSIMenuItem.Name = "RegRSIMenuItem";
            this.RegRSIMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRSIMenuItem.Tag = "";
            this.RegRSIMenuItem.Text = "RSI";
            this.RegRSIMenuItem.ToolTipText = "Instructions using RSI will be highlighted.";
            this.RegRSIMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRDIMenuItem
			// 
            this.RegRDIMenuItem.Name = "RegRDIMenuItem";
            this.RegRDIMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRDIMenuItem.Tag = "";
            this.RegRDIMenuItem.Text = "RDI";
            this.RegRDIMenuItem.ToolTipText = "Instructions using RDI will be highlighted.";
            this.RegRDIMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRSPMenuItem
			// 
            this.RegRSPMenuItem.Name = "RegRSPMenuItem";
            this.RegRSPMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRSPMenuItem.Tag = "";
            this.RegRSPMenuItem.Text = "RSP";
            this.RegRSPMenuItem.ToolTipText = "Instructions using RSP will be highlighted.";
            this.RegRSPMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegRBPMenuItem
			// 
            this.RegRBPMenuItem.Name = "RegRBPMenuItem";
            this.RegRBPMenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegRBPMenuItem.Tag = "";
            this.RegRBPMenuItem.Text = "RBP";
            this.RegRBPMenuItem.ToolTipText = "Instructions using RBP will be highlighted.";
            this.RegRBPMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR8MenuItem
			// 
            this.RegR8MenuItem.Name = "RegR8MenuItem";
            this.RegR8MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR8MenuItem.Tag = "";
            this.RegR8MenuItem.Text = "R8";
            this.RegR8MenuItem.ToolTipText = "Instructions using R8 will be highlighted.";
            this.RegR8MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR9MenuItem
			// 
            this.RegR9MenuItem.Name = "RegR9MenuItem";
            this.RegR9MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR9MenuItem.Tag = "";
            this.RegR9MenuItem.Text = "R9";
            this.RegR9MenuItem.ToolTipText = "Instructions using R9 will be highlighted.";
            this.RegR9MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR10MenuItem
			// 
            this.RegR10MenuItem.Name = "RegR10MenuItem";
            this.RegR10MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR10MenuItem.Tag = "";
            this.RegR10MenuItem.Text = "R10";
            this.RegR10MenuItem.ToolTipText = "Instructions using R10 will be highlighted.";
            this.RegR10MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR11MenuItem
			// 
            this.RegR11MenuItem.Name = "RegR11MenuItem";
            this.RegR11MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR11MenuItem.Tag = "";
            this.RegR11MenuItem.Text = "R11";
            this.RegR11MenuItem.ToolTipText = "Instructions using R11 will be highlighted.";
            this.RegR11MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR12MenuItem
			// 
            this.RegR12MenuItem.Name = "RegR12MenuItem";
            this.RegR12MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR12MenuItem.Tag = "";
            this.RegR12MenuItem.Text = "R12";
            this.RegR12MenuItem.ToolTipText = "Instructions using R12 will be highlighted.";
            this.RegR12MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR13MenuItem
			// 
            this.RegR13MenuItem.Name = "RegR13MenuItem";
            this.RegR13MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR13MenuItem.Tag = "";
            this.RegR13MenuItem.Text = "R13";
            this.RegR13MenuItem.ToolTipText = "Instructions using R13 will be highlighted.";
            this.RegR13MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR14MenuItem
			// 
            this.RegR14MenuItem.Name = "RegR14MenuItem";
            this.RegR14MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR14MenuItem.Tag = "";
            this.RegR14MenuItem.Text = "R14";
            this.RegR14MenuItem.ToolTipText = "Instructions using R14 will be highlighted.";
            this.RegR14MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// RegR15MenuItem
			// 
            this.RegR15MenuItem.Name = "RegR15MenuItem";
            this.RegR15MenuItem.Size = new System.Drawing.Size(103, 22);
            this.RegR15MenuItem.Tag = "";
            this.RegR15MenuItem.Text = "R15";
            this.RegR15MenuItem.ToolTipText = "Instructions using R15 will be highlighted.";
            this.RegR15MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// DisassemblyDisplayJumpCallPreviewMenuItem
			// 
            this.DisassemblyDisplayJumpCallPreviewMenuItem.Name = "DisassemblyDisplayJumpCallPreviewMenuItem";
            this.DisassemblyDisplayJumpCallPreviewMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyDisplayJumpCallPreviewMenuItem.Text = "Display &Jump/Call Preview";
            this.DisassemblyDisplayJumpCallPreviewMenuItem.ToolTipText = "Toggle jump/call preview on or off.";
            this.DisassemblyDisplayJumpCallPreviewMenuItem.Click += new System.EventHandler(this.DisassemblyDisplayJumpCallPreviewMenuItem_Click);
			// 
			// DisassemblyMenuSeparator2
			// 
            this.DisassemblyMenuSeparator2.Name = "DisassemblyMenuSeparator2";
            this.DisassemblyMenuSeparator2.Size = new System.Drawing.Size(210, 6);
			// 
			// DisassemblyLocateStartingAddressMenuItem
			// 
            this.DisassemblyLocateStartingAddressMenuItem.Name = "DisassemblyLocateStartingAddressMenuItem";
            this.DisassemblyLocateStartingAddressMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyLocateStartingAddressMenuItem.Text = "Locate &Starting Address";
            this.DisassemblyLocateStartingAddressMenuItem.ToolTipText = "Locate the starting instruction for this display.";
            this.DisassemblyLocateStartingAddressMenuItem.Click += new System.EventHandler(this.DisassemblyLocateStartingAddressMenuItem_Click);
			// 
			// DisassemblyGoToMenuItem
			// 
            this.DisassemblyGoToMenuItem.Enabled = false;
            this.DisassemblyGoToMenuItem.Name = "DisassemblyGoToMenuItem";
            this.DisassemblyGoToMenuItem.Size = new System.Drawing.Size(213, 22);
            this.DisassemblyGoToMenuItem.Text = "&Go to";
            this.DisassemblyGoToMenuItem.ToolTipText = "Reposition the display at the specified address.";
            this.DisassemblyGoToMenuItem.Click += new System.EventHandler(this.DisassemblyGoToMenuItem_Click);
			// 
			// DisassemblyContextMenu
			// 
            this.DisassemblyContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopUpLocateStartAddressMenuItem,
            this.ContextGoToMenuItem,
            this.ContextHighlightRegisterMenuItem});
            this.DisassemblyContextMenu.Name = "DisassemblyContextMenu";
            this.DisassemblyContextMenu.Size = new System.Drawing.Size(182, 70);
            this.DisassemblyContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.DisassemblyContextMenu_Opening);
			// 
			// PopUpLocateStartAddressMenuItem
			// 
            this.PopUpLocateStartAddressMenuItem.Name = "PopUpLocateStartAddressMenuItem";
            this.PopUpLocateStartAddressMenuItem.Size = new System.Drawing.Size(181, 22);
            this.PopUpLocateStartAddressMenuItem.Text = "Locate Start Address";
            this.PopUpLocateStartAddressMenuItem.ToolTipText = "Locate the starting instruction for this display.";
            this.PopUpLocateStartAddressMenuItem.Click += new System.EventHandler(this.DisassemblyLocateStartingAddressMenuItem_Click);
			// 
			// ContextGoToMenuItem
			// 
            this.ContextGoToMenuItem.Name = "ContextGoToMenuItem";
            this.ContextGoToMenuItem.Size = new System.Drawing.Size(181, 22);
            this.ContextGoToMenuItem.Text = "Go to";
            this.ContextGoToMenuItem.ToolTipText = "Reposition the display at the specified address.";
            this.ContextGoToMenuItem.Click += new System.EventHandler(this.DisassemblyGoToMenuItem_Click);
			// 
			// ContextHighlightRegisterMenuItem
			// 
            this.ContextHighlightRegisterMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopUpNoneMenuItem,
            this.PopUpRAXMenuItem,
            this.PopUpRCXMenuItem,
            this.PopUpRDXMenuItem,
            this.PopUpRBXMenuItem,
            this.PopUpRSIMenuItem,
            this.PopUpRDIMenuItem,
            this.PopUpRSPMenuItem,
            this.PopUpRBPMenuItem,
            this.PopUpR8MenuItem,
            this.PopUpR9MenuItem,
            this.PopUpR10MenuItem,
            this.PopUpR11MenuItem,
            this.PopUpR12MenuItem,
            this.PopUpR13MenuItem,
            this.PopUpR14MenuItem,
            this.PopUpR15MenuItem});
            this.ContextHighlightRegisterMenuItem.Name = "ContextHighlightRegisterMenuItem";
            this.ContextHighlightRegisterMenuItem.Size = new System.Drawing.Size(181, 22);
            this.ContextHighlightRegisterMenuItem.Text = "Highlight Register";
			// 
			// PopUpNoneMenuItem
			// 
            this.PopUpNoneMenuItem.Name = "PopUpNoneMenuItem";
            this.PopUpNoneMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpNoneMenuItem.Text = "None";
            this.PopUpNoneMenuItem.ToolTipText = "No instructions will be highlighted.";
            this.PopUpNoneMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRAXMenuItem
			// 
            this.PopUpRAXMenuItem.Name = "PopUpRAXMenuItem";
            this.PopUpRAXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRAXMenuItem.Text = "RAX";
            this.PopUpRAXMenuItem.ToolTipText = "Instructions using RAX will be highlighted.";
            this.PopUpRAXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRCXMenuItem
			// 
            this.PopUpRCXMenuItem.Name = "PopUpRCXMenuItem";
            this.PopUpRCXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRCXMenuItem.Text = "RCX";
            this.PopUpRCXMenuItem.ToolTipText = "Instructions using RCX will be highlighted.";
            this.PopUpRCXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRDXMenuItem
			// 
            this.PopUpRDXMenuItem.Name = "PopUpRDXMenuItem";
            this.PopUpRDXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRDXMenuItem.Text = "RDX";
            this.PopUpRDXMenuItem.ToolTipText = "Instructions using RDX will be highlighted.";
            this.PopUpRDXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRBXMenuItem
			// 
            this.PopUpRBXMenuItem.Name = "PopUpRBXMenuItem";
            this.PopUpRBXMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRBXMenuItem.Text = "RBX";
            this.PopUpRBXMenuItem.ToolTipText = "Instructions using RBX will be highlighted.";
            this.PopUpRBXMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRSIMenuItem
			// 
            this.PopUpRSIMenuItem.Name = "PopUpRSIMenuItem";
            this.PopUpRSIMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRSIMenuItem.Text = "RSI";
            this.PopUpRSIMenuItem.ToolTipText = "Instructions using RSI will be highlighted.";
            this.PopUpRSIMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRDIMenuItem
			// 
            this.PopUpRDIMenuItem.Name = "PopUpRDIMenuItem";
            this.PopUpRDIMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRDIMenuItem.Text = "RDI";
            this.PopUpRDIMenuItem.ToolTipText = "Instructions using RDI will be highlighted.";
            this.PopUpRDIMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRSPMenuItem
			// 
            this.PopUpRSPMenuItem.Name = "PopUpRSPMenuItem";
            this.PopUpRSPMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRSPMenuItem.Text = "RSP";
            this.PopUpRSPMenuItem.ToolTipText = "Instructions using RSP will be highlighted.";
            this.PopUpRSPMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpRBPMenuItem
			// 
            this.PopUpRBPMenuItem.Name = "PopUpRBPMenuItem";
            this.PopUpRBPMenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpRBPMenuItem.Text = "RBP";
            this.PopUpRBPMenuItem.ToolTipText = "Instructions using RBP will be highlighted.";
            this.PopUpRBPMenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR8MenuItem
			// 
            this.PopUpR8MenuItem.Name = "PopUpR8MenuItem";
            this.PopUpR8MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR8MenuItem.Text = "R8";
            this.PopUpR8MenuItem.ToolTipText = "Instructions using R8 will be highlighted.";
            this.PopUpR8MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR9MenuItem
			// 
            this.PopUpR9MenuItem.Name = "PopUpR9MenuItem";
            this.PopUpR9MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR9MenuItem.Text = "R9";
            this.PopUpR9MenuItem.ToolTipText = "Instructions using R9 will be highlighted.";
            this.PopUpR9MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR10MenuItem
			// 
            this.PopUpR10MenuItem.Name = "PopUpR10MenuItem";
            this.PopUpR10MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR10MenuItem.Text = "R10";
            this.PopUpR10MenuItem.ToolTipText = "Instructions using R10 will be highlighted.";
            this.PopUpR10MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR11MenuItem
			// 
            this.PopUpR11MenuItem.Name = "PopUpR11MenuItem";
            this.PopUpR11MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR11MenuItem.Text = "R11";
            this.PopUpR11MenuItem.ToolTipText = "Instructions using R11 will be highlighted.";
            this.PopUpR11MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR12MenuItem
			// 
            this.PopUpR12MenuItem.Name = "PopUpR12MenuItem";
            this.PopUpR12MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR12MenuItem.Text = "R12";
            this.PopUpR12MenuItem.ToolTipText = "Instructions using R12 will be highlighted.";
            this.PopUpR12MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR13MenuItem
			// 
            this.PopUpR13MenuItem.Name = "PopUpR13MenuItem";
            this.PopUpR13MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR13MenuItem.Text = "R13";
            this.PopUpR13MenuItem.ToolTipText = "Instructions using R13 will be highlighted.";
            this.PopUpR13MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR14MenuItem
			// 
            this.PopUpR14MenuItem.Name = "PopUpR14MenuItem";
            this.PopUpR14MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR14MenuItem.Text = "R14";
            this.PopUpR14MenuItem.ToolTipText = "Instructions using R14 will be highlighted.";
            this.PopUpR14MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// PopUpR15MenuItem
			// 
            this.PopUpR15MenuItem.Name = "PopUpR15MenuItem";
            this.PopUpR15MenuItem.Size = new System.Drawing.Size(103, 22);
            this.PopUpR15MenuItem.Text = "R15";
            this.PopUpR15MenuItem.ToolTipText = "Instructions using R15 will be highlighted.";
            this.PopUpR15MenuItem.Click += new System.EventHandler(this.RegMenuItem_Click);
			// 
			// DisassemblySplitContainer
			// 
            this.DisassemblySplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisassemblySplitContainer.Location = new System.Drawing.Point(0, 24);
            this.DisassemblySplitContainer.Name = "DisassemblySplitContainer";
            this.DisassemblySplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// DisassemblySplitContainer.Panel1
			// 
            this.DisassemblySplitContainer.Panel1.Controls.Add(this.LocalSymbolsListBox);
			// 
			// DisassemblySplitContainer.Panel2
			// 
            this.DisassemblySplitContainer.Panel2.Controls.Add(this.DisassemblyListBox);
            this.DisassemblySplitContainer.Size = new System.Drawing.Size(284, 240);
            this.DisassemblySplitContainer.SplitterDistance = 120;
            this.DisassemblySplitContainer.TabIndex = 2;
			// 
			// LocalSymbolsListBox
			// 
            this.LocalSymbolsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LocalSymbolsListBox.FormattingEnabled = true;
            this.LocalSymbolsListBox.HorizontalScrollbar = true;
            this.LocalSymbolsListBox.Location = new System.Drawing.Point(0, 0);
            this.LocalSymbolsListBox.Name = "LocalSymbolsListBox";
            this.LocalSymbolsListBox.Size = new System.Drawing.Size(284, 108);
            this.LocalSymbolsListBox.TabIndex = 0;
            this.LocalSymbolsListBox.DoubleClick += new System.EventHandler(this.LocalSymbolsListBox_DoubleClick);
			// 
			// DisassemblyListBox
			// 
            this.DisassemblyListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisassemblyListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DisassemblyListBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisassemblyListBox.FormattingEnabled = true;
            this.DisassemblyListBox.HorizontalScrollbar = true;
            this.DisassemblyListBox.ItemHeight = 14;
            this.DisassemblyListBox.Location = new System.Drawing.Point(0, 0);
            this.DisassemblyListBox.Name = "DisassemblyListBox";
            this.DisassemblyListBox.Size = new System.Drawing.Size(284, 116);
            this.DisassemblyListBox.TabIndex = 2;
            this.DisassemblyListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DisassemblyListBox_DrawItem);
            this.DisassemblyListBox.Click += new System.EventHandler(this.DisassemblyListBox_Click);
            this.DisassemblyListBox.DoubleClick += new System.EventHandler(this.DisassemblyListBox_DoubleClick);
			// 
			// Disassembly
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.ContextMenuStrip = this.DisassemblyContextMenu;
            this.Controls.Add(this.DisassemblySplitContainer);
            this.Controls.Add(this.DisassemblyMenuStrip);
            this.MainMenuStrip = this.DisassemblyMenuStrip;
            this.Name = "Disassembly";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Disassembly";
            this.Deactivate += new System.EventHandler(this.Disassembly_Deactivate);
            this.Load += new System.EventHandler(this.Disassembly_Load);
            this.Shown += new System.EventHandler(this.Disassembly_Shown);
            this.Activated += new System.EventHandler(this.Disassembly_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Disassembly_FormClosing);
            this.DisassemblyMenuStrip.ResumeLayout(false);
            this.DisassemblyMenuStrip.PerformLayout();
            this.DisassemblyContextMenu.ResumeLayout(false);
            this.DisassemblySplitContainer.Panel1.ResumeLayout(false);
            this.DisassemblySplitContainer.Panel2.ResumeLayout(false);
            this.DisassemblySplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
