/*
 * Main MDI window of a 64-bit PE browser. It maps an executable read-only and hands the view to a
 * native helper (Importer.mCreateHelperEx). From what the helper reports, it builds a tree index
 * of headers, sections, exports, imports, resources, debug entries, PDB symbols and .NET metadata.
 * Each tree node carries a NodeData in its Tag, and its NodeViewSet bits decide which Memory,
 * Detail or Disassembly windows the menus, the popup and double-click may open; those windows
 * receive pHelper, pSymbols and pSettings. BrowseModule drives loading: ClearLoadedModule,
 * MemoryMapExecutable, helper creation, BuildModuleIndex, then the recent list. A non-null pHelper
 * is the shared test for "a module is loaded".
 */
namespace PEBrowse64
{

using System;
using System.IO;
using System.Security.Permissions;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

public partial class MainForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.MenuStrip MainFormMenuStrip;
	private System.Windows.Forms.ToolStripMenuItem FileMenuItem;
	private System.Windows.Forms.ToolStripMenuItem FileOpenMenuItem;
	private System.Windows.Forms.ToolStripSeparator FileMenuSeparator1;
	private System.Windows.Forms.ToolStripMenuItem FileExitMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ToolsMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ToolsConfigureMenuItem;
	private System.Windows.Forms.ToolStripMenuItem HelpMenuItem;
	private System.Windows.Forms.ToolStripMenuItem HelpAboutMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
	private System.Windows.Forms.ToolStripMenuItem WindowsMenuItem;
	private System.Windows.Forms.TreeView MainTreeView;
	private System.Windows.Forms.Splitter MainSplitter;
	private System.Windows.Forms.ToolStripMenuItem ViewMemoryMenuItem;
	private System.Windows.Forms.OpenFileDialog MainOpenFileDialog;
	private System.Windows.Forms.ToolStripMenuItem FileCloseMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewDetailMenuItem;
	private System.Windows.Forms.ToolStripMenuItem WindowCascadeMenuItem;
	private System.Windows.Forms.ToolStripMenuItem WindowTileHorizontalMenuItem;
	private System.Windows.Forms.ToolStripMenuItem WindowTileVerticalMenuItem;
	private System.Windows.Forms.ToolStripMenuItem WindowArrangeAllMenuItem;
	private System.Windows.Forms.ToolStripSeparator WindowSeparator1;
	private System.Windows.Forms.ToolStripMenuItem WindowCloseAllMenuItem;
	private System.Windows.Forms.ContextMenuStrip MainIndexPopupMenu;
	private System.Windows.Forms.ToolStripMenuItem PopUpDetailMenuItem;
	private System.Windows.Forms.ToolStripMenuItem PopUpMemoryMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewDisassemblyMenuItem;
	private System.Windows.Forms.ToolStripMenuItem PopUpDisassemblyMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewFunctionsMenuItem;
	private System.Windows.Forms.ToolStripSeparator ViewMenuSeparator1;
	private System.Windows.Forms.ImageList MainTreeviewImageList;
	private System.Windows.Forms.ToolStripMenuItem ViewRefreshMenuItem;
	private System.Windows.Forms.ToolStripSeparator ViewMenuSeparator2;
	private System.Windows.Forms.ToolStripMenuItem ViewDumpAtMenuItem;
	private System.Windows.Forms.ToolStripSeparator ViewMenuSeparator3;
	private System.Windows.Forms.ToolStripMenuItem ViewDisassembleAtMenuItem;
	private System.Windows.Forms.ToolStripMenuItem MainEditMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewSearchIndexMenuItem;
	private System.Windows.Forms.ToolStripSeparator ViewMenuSeparator4;
	private System.Windows.Forms.ToolStripMenuItem PopUpSearchIndexMenuItem;
	private System.Windows.Forms.ToolStripSeparator PopUpSeparator1;
	private System.Windows.Forms.ToolStripMenuItem ViewFindNextMenuItem;
	private System.Windows.Forms.StatusStrip MainStatusStrip;
	private System.Windows.Forms.ToolStripStatusLabel MainStatusLabel1;
	private System.Windows.Forms.ToolStripMenuItem ViewRebaseImageMenuItem;
	private System.Windows.Forms.ToolStripSeparator ToolsToolStripSeparator1;
	private System.Windows.Forms.ToolStripMenuItem ToolsScratchPadMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewCopyIndexMenuItem;
	private System.Windows.Forms.ToolStripSeparator WindowSeparator2;
	private System.Windows.Forms.ToolStripSeparator FileMenuSeparator2;
	private System.Windows.Forms.ToolStripMenuItem FileRecentModulesMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewSearchIndexFromMenuItem;
	private System.Windows.Forms.ToolStripMenuItem PopUpSearchIndexFromMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ViewClassesMenuItem;
	private System.ComponentModel.IContainer components;

	// Private variables for implementation

	private static string ProgramName;
	/// <summary>
	/// Full path of the mapped module, set only after the view is mapped. It is used for messages,
	/// the title and the PDB search path, and is null when no module is loaded.
	/// </summary>
	private string ExecutableFileName;
	/// <summary>
	/// Win32 file handle from CreateFileW, opened for reading. It is null when no file is open,
	/// because the failure value -1 is replaced by null before MemoryMapExecutable returns.
	/// </summary>
	private unsafe void* MemoryMappedFileHandle = null;
	/// <summary>
	/// File-mapping object covering the whole file; ClearLoadedModule closes it after unmapping the
	/// view and before closing the file handle.
	/// </summary>
	private unsafe void* MemoryMappingFileHandle = null;
	/// <summary>
	/// Start of the read-only view of the file. The native helper is created over this memory, so
	/// the view must stay mapped until the helper is destroyed.
	/// </summary>
	private unsafe void* pMappedBase = null;
	/// <summary>
	/// Native helper that parses the mapped image. Every menu-opening handler checks whether it is
	/// non-null to decide whether a module is loaded, and child windows receive it when they are
	/// created.
	/// </summary>
	private unsafe void* pHelper = null;
	private Symbols pSymbols = null;
	private Settings pSettings = null;
	private DotNET pDotNET = null;
	/// <summary>
	/// Node of the last search hit. Find Next skips matches until it meets this node again; while
	/// it is null, the first qualifying match is taken.
	/// </summary>
	private System.Windows.Forms.TreeNode LastFoundItem = null;
	/// <summary>
	/// Text of the last accepted search, repeated by Find Next; it stays null until a search dialog
	/// is confirmed.
	/// </summary>
	private string LastFoundString = null;

	public MainForm()
	{
		// If InitializeComponent throws, the partly built form and its components are disposed
		// before the exception propagates.
		try
	{
			InitializeComponent();
		}
		catch
		{
			// base.Dispose is called directly rather than this.Dispose. MainForm_Dispose would
			// call SaveSettings on pSettings, which is created only in MainForm_Load and is still
			// null during construction.
			base.Dispose( true );
			throw;
		}

	}

	protected override void Dispose( bool disposing )
	{
		// Managed cleanup (saving settings, disposing designer components) runs only on an
		// explicit dispose. The finally ensures the base form is still disposed if saving settings
		// throws.
		if ( disposing )
		{
			try
			{
				MainForm_Dispose();
			}
			finally
			{
				base.Dispose( true );
			}
		}
		else
		{
			base.Dispose( false );
		}
	}

	/// <summary>
	/// Settings are saved here, so values that File &gt; Exit records into pSettings just before
	/// Close reach storage when the form is disposed.
	/// </summary>
	void MainForm_Dispose()
	{
		// Store any settings that should be remembered
		pSettings.SaveSettings();

		// Use standard for routine for disposal

		if ( components != null )
		{
			components.Dispose();
		}
	}


	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
		this.MainFormMenuStrip = new System.Windows.Forms.MenuStrip();
		this.FileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.FileOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.FileCloseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.FileMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.FileRecentModulesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.FileMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.FileExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.MainEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewSearchIndexMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewSearchIndexFromMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewFindNextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.ViewDumpAtMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewDisassembleAtMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.ViewRefreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewRebaseImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewCopyIndexMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
		this.ViewFunctionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewClassesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewMenuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
		this.ViewDetailMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewMemoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ViewDisassemblyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ToolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ToolsScratchPadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ToolsToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.ToolsConfigureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.WindowsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.WindowCascadeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.WindowTileHorizontalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.WindowTileVerticalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.WindowArrangeAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.WindowSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.WindowCloseAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.WindowSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.HelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.HelpAboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.MainTreeView = new System.Windows.Forms.TreeView();
		this.MainIndexPopupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.PopUpSearchIndexMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.PopUpSearchIndexFromMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.PopUpSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.PopUpDetailMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.PopUpMemoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.PopUpDisassemblyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.MainTreeviewImageList = new System.Windows.Forms.ImageList(this.components);
		this.MainSplitter = new System.Windows.Forms.Splitter();
		this.MainOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
		this.MainStatusStrip = new System.Windows.Forms.StatusStrip();
		this.MainStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
		this.MainFormMenuStrip.SuspendLayout();
		this.MainIndexPopupMenu.SuspendLayout();
		this.MainStatusStrip.SuspendLayout();
		this.SuspendLayout();
		// 
		// MainFormMenuStrip
		// 
		this.MainFormMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.FileMenuItem,
				this.MainEditMenuItem,
				this.ViewMenuItem,
				this.ToolsMenuItem,
				this.WindowsMenuItem,
				this.HelpMenuItem});
		this.MainFormMenuStrip.Location = new System.Drawing.Point(0, 0);
		this.MainFormMenuStrip.MdiWindowListItem = this.WindowsMenuItem;
		this.MainFormMenuStrip.Name = "MainMenuStrip";
		this.MainFormMenuStrip.Size = new System.Drawing.Size(492, 24);
		this.MainFormMenuStrip.TabIndex = 1;
		this.MainFormMenuStrip.Text = "MainMenuStrip";
		// 
		// FileMenuItem
		// 
		this.FileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.FileOpenMenuItem,
				this.FileCloseMenuItem,
				this.FileMenuSeparator1,
				this.FileRecentModulesMenuItem,
				this.FileMenuSeparator2,
				this.FileExitMenuItem});
		this.FileMenuItem.Name = "FileMenuItem";
		this.FileMenuItem.Size = new System.Drawing.Size(37, 20);
		this.FileMenuItem.Text = "&File";
		this.FileMenuItem.DropDownOpening += new System.EventHandler(this.FileMenuItem_DropDownOpening);
		// 
		// FileOpenMenuItem
		// 
		this.FileOpenMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
		this.FileOpenMenuItem.Name = "FileOpenMenuItem";
		this.FileOpenMenuItem.ShortcutKeys = System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control;
		this.FileOpenMenuItem.Size = new System.Drawing.Size(159, 22);
		this.FileOpenMenuItem.Text = "&Open";
		this.FileOpenMenuItem.ToolTipText = "Open for analysis the selected executable.";
		this.FileOpenMenuItem.Click += new System.EventHandler(this.FileOpenMenuItem_Click);
		// 
		// FileCloseMenuItem
		// 
		this.FileCloseMenuItem.Enabled = false;
		this.FileCloseMenuItem.Name = "FileCloseMenuItem";
		this.FileCloseMenuItem.Size = new System.Drawing.Size(159, 22);
		this.FileCloseMenuItem.Text = "Close";
		this.FileCloseMenuItem.ToolTipText = "Close the windows and end the analysis session for the current executable.";
		this.FileCloseMenuItem.Click += new System.EventHandler(this.FileCloseMenuItem_Click);
		// 
		// FileMenuSeparator1
		// 
		this.FileMenuSeparator1.Name = "FileMenuSeparator1";
		this.FileMenuSeparator1.Size = new System.Drawing.Size(156, 6);
		// 
		// FileRecentModulesMenuItem
		// 
		this.FileRecentModulesMenuItem.Name = "FileRecentModulesMenuItem";
		this.FileRecentModulesMenuItem.Size = new System.Drawing.Size(159, 22);
		this.FileRecentModulesMenuItem.Text = "&Recent Modules";
		this.FileRecentModulesMenuItem.ToolTipText = "Select and analyze a recently viewed executable.";
		// 
		// FileMenuSeparator2
		// 
		this.FileMenuSeparator2.Name = "FileMenuSeparator2";
		this.FileMenuSeparator2.Size = new System.Drawing.Size(156, 6);
		// 
		// FileExitMenuItem
		// 
		this.FileExitMenuItem.Name = "FileExitMenuItem";
		this.FileExitMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt;
		this.FileExitMenuItem.Size = new System.Drawing.Size(159, 22);
		this.FileExitMenuItem.Text = "E&xit";
		this.FileExitMenuItem.ToolTipText = "Exit this program.";
		this.FileExitMenuItem.Click += new System.EventHandler(this.FileExitMenuItem_Click);
		// 
		// MainEditMenuItem
		// 
		this.MainEditMenuItem.Name = "MainEditMenuItem";
		this.MainEditMenuItem.Size = new System.Drawing.Size(39, 20);
		this.MainEditMenuItem.Text = "&Edit";
		// 
		// ViewMenuItem
		// 
		this.ViewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ViewSearchIndexMenuItem,
				this.ViewSearchIndexFromMenuItem,
				this.ViewFindNextMenuItem,
				this.ViewMenuSeparator1,
				this.ViewDumpAtMenuItem,
				this.ViewDisassembleAtMenuItem,
				this.ViewMenuSeparator2,
				this.ViewRefreshMenuItem,
				this.ViewRebaseImageMenuItem,
				this.ViewCopyIndexMenuItem,
				this.ViewMenuSeparator3,
				this.ViewFunctionsMenuItem,
				this.ViewClassesMenuItem,
				this.ViewMenuSeparator4,
				this.ViewDetailMenuItem,
				this.ViewMemoryMenuItem,
				this.ViewDisassemblyMenuItem});
		this.ViewMenuItem.Name = "ViewMenuItem";
		this.ViewMenuItem.Size = new System.Drawing.Size(44, 20);
		this.ViewMenuItem.Text = "&View";
		this.ViewMenuItem.DropDownOpening += new System.EventHandler(this.ViewMenuItem_DropDownOpening);
		// 
		// ViewSearchIndexMenuItem
		// 
		this.ViewSearchIndexMenuItem.Name = "ViewSearchIndexMenuItem";
		this.ViewSearchIndexMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
		this.ViewSearchIndexMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewSearchIndexMenuItem.Text = "Search &Index...";
		this.ViewSearchIndexMenuItem.ToolTipText = "Search the index for the specified string.";
		this.ViewSearchIndexMenuItem.Click += new System.EventHandler(this.ViewSearchIndexMenuItem_Click);
		// 
		// ViewSearchIndexFromMenuItem
		// 
		this.ViewSearchIndexFromMenuItem.Name = "ViewSearchIndexFromMenuItem";
		this.ViewSearchIndexFromMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewSearchIndexFromMenuItem.Text = "Search Inde&x From...";
		this.ViewSearchIndexFromMenuItem.ToolTipText = "Search the index for the specified string starting at the selected node.";
		this.ViewSearchIndexFromMenuItem.Click += new System.EventHandler(this.ViewSearchIndexFromMenuItem_Click);
		// 
		// ViewFindNextMenuItem
		// 
		this.ViewFindNextMenuItem.Name = "ViewFindNextMenuItem";
		this.ViewFindNextMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3 | System.Windows.Forms.Keys.Shift;
		this.ViewFindNextMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewFindNextMenuItem.Text = "Find Ne&xt";
		this.ViewFindNextMenuItem.ToolTipText = "Repeat the last search.";
		this.ViewFindNextMenuItem.Click += new System.EventHandler(this.ViewFindNextMenuItem_Click);
		// 
		// ViewMenuSeparator1
		// 
		this.ViewMenuSeparator1.Name = "ViewMenuSeparator1";
		this.ViewMenuSeparator1.Size = new System.Drawing.Size(177, 6);
		// 
		// ViewDumpAtMenuItem
		// 
		this.ViewDumpAtMenuItem.Name = "ViewDumpAtMenuItem";
		this.ViewDumpAtMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4;
		this.ViewDumpAtMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewDumpAtMenuItem.Text = "D&ump At...";
		this.ViewDumpAtMenuItem.ToolTipText = "Open a memory window starting at the specified address.";
		this.ViewDumpAtMenuItem.Click += new System.EventHandler(this.ViewDumpAtMenuItem_Click);
		// 
		// ViewDisassembleAtMenuItem
		// 
		this.ViewDisassembleAtMenuItem.Name = "ViewDisassembleAtMenuItem";
		this.ViewDisassembleAtMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
		this.ViewDisassembleAtMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewDisassembleAtMenuItem.Text = "Dis&assemble At..";
		this.ViewDisassembleAtMenuItem.ToolTipText = "Open a disassembly window starting at the specified address.";
		this.ViewDisassembleAtMenuItem.Click += new System.EventHandler(this.ViewDisassembleAtMenuItem_Click);
		// 
		// ViewMenuSeparator2
		// 
		this.ViewMenuSeparator2.Name = "ViewMenuSeparator2";
		this.ViewMenuSeparator2.Size = new System.Drawing.Size(177, 6);
		// 
		// ViewRefreshMenuItem
		// 
		this.ViewRefreshMenuItem.Name = "ViewRefreshMenuItem";
		this.ViewRefreshMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
		this.ViewRefreshMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewRefreshMenuItem.Text = "&Refresh";
		this.ViewRefreshMenuItem.ToolTipText = "Refresh the contents of the index.";
		this.ViewRefreshMenuItem.Click += new System.EventHandler(this.ViewRefreshMenuItem_Click);
		// 
		// ViewRebaseImageMenuItem
		// 
		this.ViewRebaseImageMenuItem.Name = "ViewRebaseImageMenuItem";
		this.ViewRebaseImageMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewRebaseImageMenuItem.Text = "Re&base Image...";
		this.ViewRebaseImageMenuItem.ToolTipText = "Select a different imagebase for the current executable.";
		this.ViewRebaseImageMenuItem.Click += new System.EventHandler(this.ViewRebaseImageMenuItem_Click);
		// 
		// ViewCopyIndexMenuItem
		// 
		this.ViewCopyIndexMenuItem.Name = "ViewCopyIndexMenuItem";
		this.ViewCopyIndexMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewCopyIndexMenuItem.Text = "&Copy Index";
		this.ViewCopyIndexMenuItem.ToolTipText = "Copy the contents of the index to the clipboard.";
		this.ViewCopyIndexMenuItem.Click += new System.EventHandler(this.ViewCopyIndexMenuItem_Click);
		// 
		// ViewMenuSeparator3
		// 
		this.ViewMenuSeparator3.Name = "ViewMenuSeparator3";
		this.ViewMenuSeparator3.Size = new System.Drawing.Size(177, 6);
		// 
		// ViewFunctionsMenuItem
		// 
		this.ViewFunctionsMenuItem.Name = "ViewFunctionsMenuItem";
		this.ViewFunctionsMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewFunctionsMenuItem.Text = "&Functions";
		this.ViewFunctionsMenuItem.ToolTipText = "Display all functions within this module.";
		this.ViewFunctionsMenuItem.Click += new System.EventHandler(this.ViewFunctionsMenuItem_Click);
		// 
		// ViewMenuSeparator4
		// 
		this.ViewMenuSeparator4.Name = "ViewMenuSeparator4";
		this.ViewMenuSeparator4.Size = new System.Drawing.Size(177, 6);
		// 
		// ViewDetailMenuItem
		// 
		this.ViewDetailMenuItem.Name = "ViewDetailMenuItem";
		this.ViewDetailMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewDetailMenuItem.Text = "Detai&l";
		this.ViewDetailMenuItem.ToolTipText = "Display details for the selected item.";
		this.ViewDetailMenuItem.Click += new System.EventHandler(this.ViewDetailMenuItem_Click);
		// 
		// ViewMemoryMenuItem
		// 
		this.ViewMemoryMenuItem.Name = "ViewMemoryMenuItem";
		this.ViewMemoryMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewMemoryMenuItem.Text = "&Memory";
		this.ViewMemoryMenuItem.ToolTipText = "Display a memory window for the selected item.";
		this.ViewMemoryMenuItem.Click += new System.EventHandler(this.ViewMemoryMenuItem_Click);
		// 
		// ViewDisassemblyMenuItem
		// 
		this.ViewDisassemblyMenuItem.Name = "ViewDisassemblyMenuItem";
		this.ViewDisassemblyMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewDisassemblyMenuItem.Text = "&Disassembly";
		this.ViewDisassemblyMenuItem.ToolTipText = "Display a disassembly window for the selected item.";
		this.ViewDisassemblyMenuItem.Click += new System.EventHandler(this.ViewDisassemblyMenuItem_Click);
		// 
		// ToolsMenuItem
		// 
		this.ToolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolsScratchPadMenuItem,
				this.ToolsToolStripSeparator1,
				this.ToolsConfigureMenuItem});
		this.ToolsMenuItem.Name = "ToolsMenuItem";
		this.ToolsMenuItem.Size = new System.Drawing.Size(48, 20);
		this.ToolsMenuItem.Text = "&Tools";
		// 
		// ToolsScratchPadMenuItem
		// 
		this.ToolsScratchPadMenuItem.Name = "ToolsScratchPadMenuItem";
		this.ToolsScratchPadMenuItem.Size = new System.Drawing.Size(133, 22);
		this.ToolsScratchPadMenuItem.Text = "&ScratchPad";
		this.ToolsScratchPadMenuItem.ToolTipText = "Open a scratch pad window.";
		this.ToolsScratchPadMenuItem.Click += new System.EventHandler(this.ToolsScratchPadMenuItem_Click);
		// 
		// ToolsToolStripSeparator1
		// 
		this.ToolsToolStripSeparator1.Name = "ToolsToolStripSeparator1";
		this.ToolsToolStripSeparator1.Size = new System.Drawing.Size(130, 6);
		// 
		// ToolsConfigureMenuItem
		// 
		this.ToolsConfigureMenuItem.Name = "ToolsConfigureMenuItem";
		this.ToolsConfigureMenuItem.Size = new System.Drawing.Size(133, 22);
		this.ToolsConfigureMenuItem.Text = "&Configure";
		this.ToolsConfigureMenuItem.ToolTipText = "Configure various features for this program.";
		this.ToolsConfigureMenuItem.Click += new System.EventHandler(this.ToolsConfigureMenuItem_Click);
		// 
		// WindowsMenuItem
		// 
		this.WindowsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.WindowCascadeMenuItem,
				this.WindowTileHorizontalMenuItem,
				this.WindowTileVerticalMenuItem,
				this.WindowArrangeAllMenuItem,
				this.WindowSeparator1,
				this.WindowCloseAllMenuItem,
				this.WindowSeparator2});
		this.WindowsMenuItem.Name = "WindowsMenuItem";
		this.WindowsMenuItem.Size = new System.Drawing.Size(68, 20);
		this.WindowsMenuItem.Text = "&Windows";
		this.WindowsMenuItem.DropDownOpening += new System.EventHandler(this.WindowsMenuItem_DropDownOpening);
		// 
		// WindowCascadeMenuItem
		// 
		this.WindowCascadeMenuItem.Enabled = false;
		this.WindowCascadeMenuItem.Name = "WindowCascadeMenuItem";
		this.WindowCascadeMenuItem.Size = new System.Drawing.Size(151, 22);
		this.WindowCascadeMenuItem.Text = "&Cascade";
		this.WindowCascadeMenuItem.ToolTipText = "Arrange all windows in a cascade.";
		this.WindowCascadeMenuItem.Click += new System.EventHandler(this.WindowCascadeMenuItem_Click);
		// 
		// WindowTileHorizontalMenuItem
		// 
		this.WindowTileHorizontalMenuItem.Enabled = false;
		this.WindowTileHorizontalMenuItem.Name = "WindowTileHorizontalMenuItem";
		this.WindowTileHorizontalMenuItem.Size = new System.Drawing.Size(151, 22);
		this.WindowTileHorizontalMenuItem.Text = "Tile &Horizontal";
		this.WindowTileHorizontalMenuItem.ToolTipText = "Arrange all windows so that they tile horizontally.";
		this.WindowTileHorizontalMenuItem.Click += new System.EventHandler(this.WindowTileHorizontalMenuItem_Click);
		// 
		// WindowTileVerticalMenuItem
		// 
		this.WindowTileVerticalMenuItem.Enabled = false;
		this.WindowTileVerticalMenuItem.Name = "WindowTileVerticalMenuItem";
		this.WindowTileVerticalMenuItem.Size = new System.Drawing.Size(151, 22);
		this.WindowTileVerticalMenuItem.Text = "Tile &Vertical";
		this.WindowTileVerticalMenuItem.ToolTipText = "Arrange all windows so that they tile vertically.";
		this.WindowTileVerticalMenuItem.Click += new System.EventHandler(this.WindowTileVerticalMenuItem_Click);
		// 
		// WindowArrangeAllMenuItem
		// 
		this.WindowArrangeAllMenuItem.Enabled = false;
		this.WindowArrangeAllMenuItem.Name = "WindowArrangeAllMenuItem";
		this.WindowArrangeAllMenuItem.Size = new System.Drawing.Size(151, 22);
		this.WindowArrangeAllMenuItem.Text = "&Arrange All";
		this.WindowArrangeAllMenuItem.Click += new System.EventHandler(this.WindowArrangeAllMenuItem_Click);
		// 
		// WindowSeparator1
		// 
		this.WindowSeparator1.Name = "WindowSeparator1";
		this.WindowSeparator1.Size = new System.Drawing.Size(148, 6);
		// 
		// WindowCloseAllMenuItem
		// 
		this.WindowCloseAllMenuItem.Enabled = false;
		this.WindowCloseAllMenuItem.Name = "WindowCloseAllMenuItem";
		this.WindowCloseAllMenuItem.Size = new System.Drawing.Size(151, 22);
		this.WindowCloseAllMenuItem.Text = "C&lose All";
		this.WindowCloseAllMenuItem.ToolTipText = "Close all windows.";
		this.WindowCloseAllMenuItem.Click += new System.EventHandler(this.WindowCloseAllMenuItem_Click);
		// 
		// WindowSeparator2
		// 
		this.WindowSeparator2.Name = "WindowSeparator2";
		this.WindowSeparator2.Size = new System.Drawing.Size(148, 6);
		// 
		// HelpMenuItem
		// 
		this.HelpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.HelpAboutMenuItem});
		this.HelpMenuItem.Name = "HelpMenuItem";
		this.HelpMenuItem.Size = new System.Drawing.Size(44, 20);
		this.HelpMenuItem.Text = "&Help";
		// 
		// HelpAboutMenuItem
		// 
		this.HelpAboutMenuItem.Name = "HelpAboutMenuItem";
		this.HelpAboutMenuItem.Size = new System.Drawing.Size(116, 22);
		this.HelpAboutMenuItem.Text = "&About...";
		this.HelpAboutMenuItem.ToolTipText = "Display some additional information on this program.";
		this.HelpAboutMenuItem.Click += new System.EventHandler(this.HelpAboutMenuItem_Click);
		// 
		// MainTreeView
		// 
		this.MainTreeView.ContextMenuStrip = this.MainIndexPopupMenu;
		this.MainTreeView.Dock = System.Windows.Forms.DockStyle.Left;
		this.MainTreeView.ImageIndex = 15;
		this.MainTreeView.ImageList = this.MainTreeviewImageList;
		this.MainTreeView.Location = new System.Drawing.Point(0, 24);
		this.MainTreeView.Name = "MainTreeView";
		this.MainTreeView.SelectedImageIndex = 15;
		this.MainTreeView.Size = new System.Drawing.Size(121, 364);
		this.MainTreeView.StateImageList = this.MainTreeviewImageList;
		this.MainTreeView.TabIndex = 2;
		this.MainTreeView.DoubleClick += new System.EventHandler(this.MainTreeView_DoubleClick);
		// 
		// MainIndexPopupMenu
		// 
		this.MainIndexPopupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.PopUpSearchIndexMenuItem,
				this.PopUpSearchIndexFromMenuItem,
				this.PopUpSeparator1,
				this.PopUpDetailMenuItem,
				this.PopUpMemoryMenuItem,
				this.PopUpDisassemblyMenuItem});
		this.MainIndexPopupMenu.Name = "MainIndexPopupMenu";
		this.MainIndexPopupMenu.Size = new System.Drawing.Size(181, 120);
		this.MainIndexPopupMenu.Opening += new System.ComponentModel.CancelEventHandler(this.MainIndexPopupMenu_Opening);
		// 
		// PopUpSearchIndexMenuItem
		// 
		this.PopUpSearchIndexMenuItem.Enabled = false;
		this.PopUpSearchIndexMenuItem.Name = "PopUpSearchIndexMenuItem";
		this.PopUpSearchIndexMenuItem.Size = new System.Drawing.Size(180, 22);
		this.PopUpSearchIndexMenuItem.Text = "Search Index...";
		this.PopUpSearchIndexMenuItem.ToolTipText = "Search the index for the specified string.";
		this.PopUpSearchIndexMenuItem.Click += new System.EventHandler(this.ViewSearchIndexMenuItem_Click);
		// 
		// PopUpSearchIndexFromMenuItem
		// 
		this.PopUpSearchIndexFromMenuItem.Enabled = false;
		this.PopUpSearchIndexFromMenuItem.Name = "PopUpSearchIndexFromMenuItem";
		this.PopUpSearchIndexFromMenuItem.Size = new System.Drawing.Size(180, 22);
		this.PopUpSearchIndexFromMenuItem.Text = "Search Index From...";
		this.PopUpSearchIndexFromMenuItem.ToolTipText = "Search the index for the specified string starting at the selected node.";
		this.PopUpSearchIndexFromMenuItem.Click += new System.EventHandler(this.ViewSearchIndexFromMenuItem_Click);
		// 
		// PopUpSeparator1
		// 
		this.PopUpSeparator1.Name = "PopUpSeparator1";
		this.PopUpSeparator1.Size = new System.Drawing.Size(177, 6);
		// 
		// PopUpDetailMenuItem
		// 
		this.PopUpDetailMenuItem.Enabled = false;
		this.PopUpDetailMenuItem.Name = "PopUpDetailMenuItem";
		this.PopUpDetailMenuItem.Size = new System.Drawing.Size(180, 22);
		this.PopUpDetailMenuItem.Text = "Detail";
		this.PopUpDetailMenuItem.ToolTipText = "Display details for the selected item.";
		this.PopUpDetailMenuItem.Click += new System.EventHandler(this.ViewDetailMenuItem_Click);
		// 
		// PopUpMemoryMenuItem
		// 
		this.PopUpMemoryMenuItem.Enabled = false;
		this.PopUpMemoryMenuItem.Name = "PopUpMemoryMenuItem";
		this.PopUpMemoryMenuItem.Size = new System.Drawing.Size(180, 22);
		this.PopUpMemoryMenuItem.Text = "Memory";
		this.PopUpMemoryMenuItem.ToolTipText = "Display a memory window for the selected item.";
		this.PopUpMemoryMenuItem.Click += new System.EventHandler(this.ViewMemoryMenuItem_Click);
		// 
		// PopUpDisassemblyMenuItem
		// 
		this.PopUpDisassemblyMenuItem.Enabled = false;
		this.PopUpDisassemblyMenuItem.Name = "PopUpDisassemblyMenuItem";
		this.PopUpDisassemblyMenuItem.Size = new System.Drawing.Size(180, 22);
		this.PopUpDisassemblyMenuItem.Text = "Disassembly";
		this.PopUpDisassemblyMenuItem.ToolTipText = "Display a disassembly window for the selected item.";
		this.PopUpDisassemblyMenuItem.Click += new System.EventHandler(this.ViewDisassemblyMenuItem_Click);
		// 
		// MainTreeviewImageList
		// 
		this.MainTreeviewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MainTreeviewImageList.ImageStream")));
		this.MainTreeviewImageList.TransparentColor = System.Drawing.Color.Transparent;
		this.MainTreeviewImageList.Images.SetKeyName(0, "Accel0.ico");
		this.MainTreeviewImageList.Images.SetKeyName(1, "Bitmap.ico");
		this.MainTreeviewImageList.Images.SetKeyName(2, "Cursor.ico");
		this.MainTreeviewImageList.Images.SetKeyName(3, "Dialog0.ico");
		this.MainTreeviewImageList.Images.SetKeyName(4, "Icon0.ico");
		this.MainTreeviewImageList.Images.SetKeyName(5, "Menu0.ico");
		this.MainTreeviewImageList.Images.SetKeyName(6, "Rcdata.ico");
		this.MainTreeviewImageList.Images.SetKeyName(7, "String0.ico");
		this.MainTreeviewImageList.Images.SetKeyName(8, "Version0.ico");
		this.MainTreeviewImageList.Images.SetKeyName(9, "Bytes.ico");
		this.MainTreeviewImageList.Images.SetKeyName(10, "Gears.ico");
		this.MainTreeviewImageList.Images.SetKeyName(11, "Structure.ico");
		this.MainTreeviewImageList.Images.SetKeyName(12, "FontEnabled.bmp");
		this.MainTreeviewImageList.Images.SetKeyName(13, "Table.bmp");
		this.MainTreeviewImageList.Images.SetKeyName(14, "BookOpen.ico");
		this.MainTreeviewImageList.Images.SetKeyName(15, "IndexSearch.bmp");
		this.MainTreeviewImageList.Images.SetKeyName(16, "NoAccess.ico");
		this.MainTreeviewImageList.Images.SetKeyName(17, "CardFile.ico");
		// 
		// MainSplitter
		// 
		this.MainSplitter.Location = new System.Drawing.Point(121, 24);
		this.MainSplitter.Name = "MainSplitter";
		this.MainSplitter.Size = new System.Drawing.Size(3, 364);
		this.MainSplitter.TabIndex = 3;
		this.MainSplitter.TabStop = false;
		// 
		// MainOpenFileDialog
		// 
		this.MainOpenFileDialog.Title = "Load Executable:";
		// 
		// MainStatusStrip
		// 
		this.MainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MainStatusLabel1});
		this.MainStatusStrip.Location = new System.Drawing.Point(124, 366);
		this.MainStatusStrip.Name = "MainStatusStrip";
		this.MainStatusStrip.Size = new System.Drawing.Size(368, 22);
		this.MainStatusStrip.TabIndex = 5;
		this.MainStatusStrip.Text = "MainStatusStrip";
		// 
		// MainStatusLabel1
		// 
		this.MainStatusLabel1.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
		this.MainStatusLabel1.Name = "MainStatusLabel1";
		this.MainStatusLabel1.Size = new System.Drawing.Size(0, 17);
		// 
		// ViewClassesMenuItem
		// 
		this.ViewClassesMenuItem.Name = "ViewClassesMenuItem";
		this.ViewClassesMenuItem.Size = new System.Drawing.Size(180, 22);
		this.ViewClassesMenuItem.Text = "Class&es";
		this.ViewClassesMenuItem.ToolTipText = "View class hierarchy using debug symbols.";
		this.ViewClassesMenuItem.Click += new System.EventHandler(this.ViewClassesMenuItem_Click);
		// 
		// MainForm
		// 
		this.AllowDrop = true;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(492, 388);
		this.Controls.Add(this.MainStatusStrip);
		this.Controls.Add(this.MainSplitter);
		this.Controls.Add(this.MainTreeView);
		this.Controls.Add(this.MainFormMenuStrip);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.IsMdiContainer = true;
		this.MainMenuStrip = this.MainFormMenuStrip;
		this.Name = "MainForm";
		this.Text = "PEBrowse64 Professional";
		this.Load += new System.EventHandler(this.MainForm_Load);
		this.Shown += new System.EventHandler(this.MainForm_Shown);
		this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
		this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
		this.MainFormMenuStrip.ResumeLayout(false);
		this.MainFormMenuStrip.PerformLayout();
		this.MainIndexPopupMenu.ResumeLayout(false);
		this.MainStatusStrip.ResumeLayout(false);
		this.MainStatusStrip.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	#endregion
	#region Class methods
	/// <summary>
	/// Opens the file, creates a mapping of the file's full size and maps a read-only view, keeping
	/// the three handles in fields; it returns false if any step fails. If the open fails, nothing
	/// is left to release; if a later step fails, ClearLoadedModule releases what was made, which
	/// also clears the tree and closes child windows. An empty file fails here, since Windows
	/// cannot create a zero-size mapping of an empty file.
	/// </summary>
	unsafe bool MemoryMapExecutable( String ModuleName )
	{
		// Open the file and map all of it read-only

		fixed ( char* pModuleName = ModuleName )
		{
			// GENERIC_READ, FILE_SHARE_READ, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL
			MemoryMappedFileHandle = Importer.CreateFileW( pModuleName, 0x80000000, 1, null, 3, 0x80, null );
		}
		// CreateFileW signals failure with INVALID_HANDLE_VALUE (-1), not null. Resetting the
		// field to null keeps the rule ClearLoadedModule relies on: null means not open.
		if ( MemoryMappedFileHandle == (void*)-1 )
		{
			MemoryMappedFileHandle = null;
			return false;
		}

		// PAGE_READONLY, the whole file
		MemoryMappingFileHandle = Importer.CreateFileMappingW( MemoryMappedFileHandle, null, 2, 0, 0, null );
		// CreateFileMappingW returns null on failure, so the view is attempted only over a real
		// mapping; otherwise pMappedBase stays null and the check below cleans up.
		if ( MemoryMappingFileHandle != null )
		{
			// FILE_MAP_READ
			pMappedBase = Importer.MapViewOfFile( MemoryMappingFileHandle, 4, 0, 0, 0 );
		}
		// A null view covers both a failed mapping and a failed MapViewOfFile; both roads release
		// the file handle through ClearLoadedModule.
		if ( pMappedBase == null )
		{
			ClearLoadedModule();
			return false;
		}

		// The name is recorded only after the view exists, so a set ExecutableFileName implies a
		// mapped file.
		ExecutableFileName = ModuleName;
		// The title becomes ProgramName, " - " and the full path; ClearLoadedModule restores the
		// bare ProgramName.
		Text = ProgramName + " - " + ModuleName;

		return true;
	}

	/// <summary>
	/// Releases everything tied to the current module in reverse order of creation. Child windows
	/// close first, since they were given pHelper. Then the tree and symbol lists are cleared, then
	/// the helper is destroyed, as it reads the mapped view, and finally the view, the mapping and
	/// the file are released. Each pointer is nulled after release, so a repeated call finds
	/// nothing left to free.
	/// </summary>
	unsafe void ClearLoadedModule()
	{
		// Close the windows and the index, then release the helper and the file

		CloseAllWindows();
		ClearModuleIndex();

		// The helper is destroyed before UnmapViewOfFile because it was created over pMappedBase.
		if ( pHelper != null )
		{
			Importer.mDestroyHelper( pHelper );
			pHelper = null;
		}
		if ( pMappedBase != null )
		{
			Importer.UnmapViewOfFile( pMappedBase );
			pMappedBase = null;
		}
		// The mapping handle is closed before the file handle, the reverse of the order in which
		// MemoryMapExecutable opened them.
		if ( MemoryMappingFileHandle != null )
		{
			Importer.CloseHandle( MemoryMappingFileHandle );
			MemoryMappingFileHandle = null;
		}
		if ( MemoryMappedFileHandle != null )
		{
			Importer.CloseHandle( MemoryMappedFileHandle );
			MemoryMappedFileHandle = null;
		}

		ExecutableFileName = null;
		Text = ProgramName;

		// Only these five View items are disabled here; ViewMenuItem_DropDownOpening recomputes
		// all View items from pHelper each time the menu opens.
		ViewSearchIndexMenuItem.Enabled = false;
		ViewFindNextMenuItem.Enabled = false;
		ViewDumpAtMenuItem.Enabled = false;
		ViewDisassembleAtMenuItem.Enabled = false;
		ViewRefreshMenuItem.Enabled = false;
	}

	/// <summary>
	/// Root node for the DOS header at the start of the file, viewable as memory or detail. The 64
	/// matches the size of the DOS header in the PE format.
	/// </summary>
	void BuildDOSHeaderNode()
	{
		TreeNode DOSHeaderNode = null;
		NodeData ndData = null;

		ndData = new NodeData( tNodeType.ntDOSHeader, NodeData.vmMemory | NodeData.vmDetail, 0, 64 );
		ndData.NodeString = "DOS Header";

		DOSHeaderNode = new TreeNode( ndData.NodeString );
		DOSHeaderNode.ImageIndex = 9;
		DOSHeaderNode.Tag = ndData;
		MainTreeView.Nodes.Add( DOSHeaderNode );
	}

	/// <summary>
	/// Root node spanning the whole file as raw bytes, memory view only. BuildModuleIndex adds it
	/// even when the file is not a valid 64-bit PE.
	/// </summary>
	unsafe void BuildFileImageNode()
	{
		TreeNode FileImageNode = null;
		NodeData ndData = null;
		uint FileSizeHigh = 0;
		ulong FileSize;

		FileSize = Importer.GetFileSize( MemoryMappedFileHandle, &FileSizeHigh );
		// GetFileSize returns the low 32 bits and writes the high 32 bits through the pointer; for
		// example, high 1 and low 0x10 combine to 0x100000010 bytes.
		FileSize |= (ulong)FileSizeHigh << 32;

		ndData = new NodeData( tNodeType.ntFileImage, NodeData.vmMemory, 0, FileSize );
		ndData.NodeString = "File Image";

		FileImageNode = new TreeNode( ndData.NodeString );
		FileImageNode.ImageIndex = 9;
		FileImageNode.Tag = ndData;
		MainTreeView.Nodes.Add( FileImageNode );
	}

	/// <summary>
	/// Builds the Exports node from the helper's export array. For each non-forwarded export it
	/// registers a symbol at VA = image base + RVA, then sorts the symbol list by VA and the child
	/// nodes by SortSymbolNodes. Nothing is added when the module exports nothing.
	/// </summary>
	unsafe void BuildExportNode()
	{
		uint i;
		uint Count = 0;
		NodeData ndData = null;
		TreeNode ExportsNode = null;
		TreeNode ExportNode = null;
		_EXPORT_ITEM* pExports = null;
		ulong ImageBase = Importer.mImageBase( pHelper );

		ulong ExportsCount = Importer.mExportsCount( pHelper );
		if ( ExportsCount < 1 )
		{
			return;
		}

		ndData = new NodeData( tNodeType.ntNone, 0, 0, 0 );
		ndData.NodeString = "Exports";

		ExportsNode = new TreeNode( ndData.NodeString );
		ExportsNode.ImageIndex = 17;
		ExportsNode.Tag = ndData;
		MainTreeView.Nodes.Add( ExportsNode );

		// Scratch array sized for the reported count and filled by the helper. The loop uses
		// Count, the number of entries actually written, and the array is released with
		// Importer.delete once the nodes are built.
		pExports = (_EXPORT_ITEM*)Importer.@new( ExportsCount * (ulong)sizeof( _EXPORT_ITEM ) );
		Importer.mGetExportsArray( pHelper, pExports, (uint)ExportsCount, &Count );

		for ( i = 0; i < Count; i ++ )
		{
			// Each export offers its bytes, and its code where it is code; a forwarded one only names
			// the function it forwards to

			ndData = new NodeData( tNodeType.ntNone, NodeData.vmNone, pExports[ i ].AddressRVA, 0 );
			// Exports without a name are shown by ordinal, for example "Ordinal 7"; the name
			// string is copied into a .NET string, so it outlives the scratch array.
			ndData.NodeString = pExports[ i ].Name != null ? new string( pExports[ i ].Name ) : "Ordinal " + pExports[ i ].Ordinal.ToString();

			ExportNode = new TreeNode( ndData.NodeString );
			// Forwarded exports keep the vmNone passed above, so no window can be opened for them.
			// They show "name -> target" with image 16 (NoAccess.ico) and are not registered as
			// symbols.
			if ( pExports[ i ].Forwarder != null )
			{
				ExportNode.Text = ndData.NodeString + " -> " + new string( pExports[ i ].Forwarder );
				ExportNode.ImageIndex = 16;
			}
			else if ( Importer.mIsCodeRVA( pHelper, pExports[ i ].AddressRVA ) )
			{
				// Code exports can be shown as memory or disassembly and get image 10 (Gears.ico).
				// The data branch below gives memory only and image 9 (Bytes.ico); both register
				// the export as a symbol.
				ndData.NodeViewSet = NodeData.vmMemory | NodeData.vmDisassembly;
				ExportNode.ImageIndex = 10;
				pSymbols.AddExportSymbol( ImageBase + pExports[ i ].AddressRVA, ndData.NodeString );
			}
			else
			{
				ndData.NodeViewSet = NodeData.vmMemory;
				ExportNode.ImageIndex = 9;
				pSymbols.AddExportSymbol( ImageBase + pExports[ i ].AddressRVA, ndData.NodeString );
			}
			ExportNode.Tag = ndData;
			ExportsNode.Nodes.Add( ExportNode );
		}

		Importer.delete( pExports );
		// The symbol list is sorted by VA, independently of the display order SortSymbolNodes then
		// gives the tree.
		pSymbols.SortExportSymbolsByVA();
		SortSymbolNodes( ExportsNode );
	}

	unsafe void BuildImportNode()
	{
		int i;
		TreeNode ImportsNode = null;

		// Imports, then delay imports: a node per library with a node per function

		ulong LibraryCount = Importer.mImportLibraryCount( pHelper );
		// Imports and delay imports get separate roots, each added only when its library count is
		// above zero. Import symbols from both are sorted by VA once all libraries are in.
		if ( LibraryCount > 0 )
		{
			ImportsNode = CreateSubHeaderNode( "Imports" );
			MainTreeView.Nodes.Add( ImportsNode );
			for ( i = 0; i < (int)LibraryCount; i ++ )
			{
				AddImportLibraryNode( ImportsNode, new string( Importer.mImportLibraryName( pHelper, i ) ), i, false );
			}
		}

		LibraryCount = Importer.mDelayImportLibraryCount( pHelper );
		if ( LibraryCount > 0 )
		{
			ImportsNode = CreateSubHeaderNode( "Delay Imports" );
			MainTreeView.Nodes.Add( ImportsNode );
			for ( i = 0; i < (int)LibraryCount; i ++ )
			{
				AddImportLibraryNode( ImportsNode, new string( Importer.mDelayImportLibraryName( pHelper, i ) ), i, true );
			}
		}

		pSymbols.SortImportSymbolsByVA();
	}

	/// <summary>
	/// Adds one library node with a child per imported function; each child points at the
	/// function's 8-byte slot in the import address table. Each slot's VA is registered as an
	/// import symbol tagged with the library name, and the children are then put in the configured
	/// order.
	/// </summary>
	unsafe void AddImportLibraryNode( TreeNode ImportsNode, string LibraryName, int Index, bool DelayImport )
	{
		uint i;
		uint Count = 0;
		NodeData ndData = null;
		TreeNode LibraryNode = null;
		TreeNode FunctionNode = null;
		_IMPORT_ITEM* pImports = null;
		ulong ImageBase = Importer.mImageBase( pHelper );

		LibraryNode = CreateSubHeaderNode( LibraryName );
		ImportsNode.Nodes.Add( LibraryNode );

		// A library imports at most as many functions as its lookup table has room for

		pImports = (_IMPORT_ITEM*)Importer.@new( 65536 * (ulong)sizeof( _IMPORT_ITEM ) );
		// The capacity passed, 65536, matches the allocation above, and Count returns how many
		// entries were written. The same buffer serves delay imports through the delay-import
		// call.
		if ( DelayImport )
		{
			Importer.mGetDelayImportedFunctionArray( pHelper, (_DELAYIMPORT_ITEM*)pImports, 65536, Index, &Count );
		}
		else
		{
			Importer.mGetImportedFunctionArray( pHelper, pImports, 65536, Index, &Count );
		}

		for ( i = 0; i < Count; i ++ )
		{
			// The node shows the function's slot in the import address table

			ndData = new NodeData( tNodeType.ntNone, NodeData.vmMemory, pImports[ i ].IATAddressRVA, 8 );
			ndData.NodeString = pImports[ i ].Name != null ? new string( pImports[ i ].Name ) : "Ordinal " + pImports[ i ].Ordinal.ToString();

			FunctionNode = new TreeNode( ndData.NodeString );
			FunctionNode.ImageIndex = 9;
			FunctionNode.Tag = ndData;
			LibraryNode.Nodes.Add( FunctionNode );

			// For example, image base 0x140000000 and slot RVA 0x2000 register the symbol at
			// 0x140002000.
			pSymbols.AddImportSymbol( ImageBase + pImports[ i ].IATAddressRVA, LibraryName, ndData.NodeString );
		}

		// The buffer can be freed before sorting because the nodes hold copies of the names made
		// by new string.
		Importer.delete( pImports );
		SortSymbolNodes( LibraryNode );
	}

	// Exports and an import library's functions in the order Tools > Configure chooses: by address
	// (1), else by the name shown, as sorting by class (2) is for debug symbols only

	void SortSymbolNodes( TreeNode ParentNode )
	{
		// The children are copied to an array, sorted there, and the collection is then cleared
		// and refilled in the new order.
		TreeNode[] SymbolNodes = new TreeNode[ ParentNode.Nodes.Count ];

		ParentNode.Nodes.CopyTo( SymbolNodes, 0 );
		// With SortSymbolsBy 1, the address decides and names break ties; any other value sorts by
		// name, with the address breaking ties. For example, "B" with NodeHelper 0x1000 and "A"
		// with 0x2000 give B, A under setting 1, otherwise A, B.
		Array.Sort( SymbolNodes, ( Left, Right ) =>
		{
			NodeData LeftData = (NodeData)Left.Tag;
			NodeData RightData = (NodeData)Right.Tag;
			// String.Compare here is culture-sensitive, so name order follows the current culture
			// rather than raw character codes.
			int CompareNamesValue = String.Compare( LeftData.NodeString, RightData.NodeString );
			int CompareAddressesValue = LeftData.NodeHelper.CompareTo( RightData.NodeHelper );

			if ( pSettings.SortSymbolsBy == 1 && CompareAddressesValue != 0 )
			{
				return CompareAddressesValue;
			}
			return CompareNamesValue != 0 ? CompareNamesValue : CompareAddressesValue;
		} );
		ParentNode.Nodes.Clear();
		ParentNode.Nodes.AddRange( SymbolNodes );
	}

	/// <summary>
	/// Builds a three-level Resources tree (type, then name, then language) from the helper's flat
	/// resource array. The language leaves are built from each entry's DataRVA and DataSize and
	/// open only as memory. Nothing is added when there are no resources.
	/// </summary>
	unsafe void BuildResourcesNode()
	{
		uint i;
		uint Count = 0;
		NodeData ndData = null;
		TreeNode ResourcesNode = null;
		TreeNode TypeNode = null;
		TreeNode NameNode = null;
		TreeNode LanguageNode = null;
		_RESOURCE_ITEM* pResources = null;
		string TypeName, ResourceName;
		// Standard resource types by id, and the image that shows each
		string[] TypeNames = { "", "Cursor", "Bitmap", "Icon", "Menu", "Dialog", "String", "FontDir", "Font", "Accelerator", "RCData", "MessageTable", "Group Cursor", "", "Group Icon", "", "Version", "DlgInclude", "", "PlugPlay", "VXD", "AniCursor", "AniIcon", "HTML", "Manifest" };
		// Parallel to TypeNames by type id. For example, type 3 is "Icon" with image 4
		// (Icon0.ico), and type 6 is "String" with image 7 (String0.ico).
		int[] TypeImages = { 6, 2, 1, 4, 5, 3, 7, 6, 6, 0, 6, 7, 2, 6, 4, 6, 8, 6, 6, 6, 6, 2, 4, 6, 6 };

		ulong ResourcesCount = Importer.mResourcesCount( pHelper );
		if ( ResourcesCount < 1 )
		{
			return;
		}

		ResourcesNode = CreateSubHeaderNode( "Resources" );
		MainTreeView.Nodes.Add( ResourcesNode );

		pResources = (_RESOURCE_ITEM*)Importer.@new( ResourcesCount * (ulong)sizeof( _RESOURCE_ITEM ) );
		Importer.mGetResourcesArray( pHelper, pResources, (uint)ResourcesCount, &Count );

		for ( i = 0; i < Count; i ++ )
		{
			// Type, then name, then language; the resource's bytes hang on the language

			if ( pResources[ i ].Type == 0xFFFFFFFF )
			{
				// A type id of 0xFFFFFFFF selects the string form, taken from TypeName.
				TypeName = new string( pResources[ i ].TypeName );
			}
			else if ( pResources[ i ].Type < TypeNames.Length && TypeNames[ pResources[ i ].Type ].Length > 0 )
			{
				// Ids inside the table with a non-empty entry use the table name. Ids past the
				// table or with an empty entry fall to "Type N"; for example, type 13 becomes
				// "Type 13".
				TypeName = TypeNames[ pResources[ i ].Type ];
			}
			else
			{
				TypeName = "Type " + pResources[ i ].Type.ToString();
			}
			// Names follow the same rule: 0xFFFFFFFF selects the string name, and any other value
			// shows the numeric id in decimal.
			ResourceName = pResources[ i ].Name == 0xFFFFFFFF ? new string( pResources[ i ].NameString ) : pResources[ i ].Name.ToString();

			// A new type node starts only when the type text differs from the previous entry's, so
			// entries are grouped only while consecutive. Starting a new type also forces a new
			// name node, even if the name text repeats.
			if ( TypeNode == null || TypeNode.Text != TypeName )
			{
				TypeNode = CreateSubHeaderNode( TypeName );
				// Types past the image table get image 6 (Rcdata.ico); name and language nodes
				// reuse their type's image.
				TypeNode.ImageIndex = pResources[ i ].Type < TypeImages.Length ? TypeImages[ pResources[ i ].Type ] : 6;
				ResourcesNode.Nodes.Add( TypeNode );
				NameNode = null;
			}
			if ( NameNode == null || NameNode.Text != ResourceName )
			{
				NameNode = CreateSubHeaderNode( ResourceName );
				NameNode.ImageIndex = TypeNode.ImageIndex;
				TypeNode.Nodes.Add( NameNode );
			}

			ndData = new NodeData( tNodeType.ntNone, NodeData.vmMemory, pResources[ i ].DataRVA, pResources[ i ].DataSize );
			// NodeString spells out the whole path, for example "Icon 1 Language 0x0009" for
			// language 9, so menu captions identify the resource. The tree text shows only the
			// language part.
			ndData.NodeString = TypeName + " " + ResourceName + " Language 0x" + pResources[ i ].Language.ToString( "X4" );

			LanguageNode = new TreeNode( "Language 0x" + pResources[ i ].Language.ToString( "X4" ) );
			LanguageNode.ImageIndex = TypeNode.ImageIndex;
			LanguageNode.Tag = ndData;
			NameNode.Nodes.Add( LanguageNode );
		}

		Importer.delete( pResources );
	}

	/// <summary>
	/// Adds a Debug root with one detail-only node per debug directory entry, then PDB symbols
	/// beneath it. The helper is asked for entry i until it returns null, so the helper decides the
	/// count; nothing is added when entry 0 does not exist.
	/// </summary>
	unsafe void BuildDebugNode()
	{
		uint i;
		NodeData ndData = null;
		TreeNode DebugNode = null;
		TreeNode EntryNode = null;
		_IMAGE_DEBUG_DIRECTORY* pDebugDirectory = null;
		// Debug entry types by number
		string[] DebugTypes = { "Unknown", "COFF", "CodeView", "FPO", "Misc", "Exception", "Fixup", "OMAP To Source", "OMAP From Source", "Borland", "Reserved", "CLSID", "VC Feature", "POGO", "ILTCG", "MPX", "Repro", "", "", "", "Extended DLL Characteristics" };

		if ( Importer.mImageDebugDirectory( pHelper, 0 ) == null )
		{
			return;
		}

		DebugNode = CreateSubHeaderNode( "Debug" );
		MainTreeView.Nodes.Add( DebugNode );

		// One node for each entry of the debug directory

		for ( i = 0; ( pDebugDirectory = Importer.mImageDebugDirectory( pHelper, i ) ) != null; i ++ )
		{
			// The size given is one _IMAGE_DEBUG_DIRECTORY entry, which the PE format defines as
			// 28 bytes.
			ndData = new NodeData( tNodeType.ntDebug, NodeData.vmDetail, i, (ulong)sizeof( _IMAGE_DEBUG_DIRECTORY ) );
			// Types inside the table with a non-empty name are shown by name, others as "Type N";
			// for example, type 17 shows "Debug Type 17".
			ndData.NodeString = "Debug " + ( pDebugDirectory->Type < DebugTypes.Length && DebugTypes[ pDebugDirectory->Type ].Length > 0 ? DebugTypes[ pDebugDirectory->Type ] : "Type " + pDebugDirectory->Type.ToString() );

			EntryNode = new TreeNode( ndData.NodeString );
			EntryNode.ImageIndex = 14;
			EntryNode.Tag = ndData;
			DebugNode.Nodes.Add( EntryNode );
		}

		// Symbols are looked for only when a debug directory exists, since their node hangs under
		// the Debug node.
		BuildSymbolsNode( DebugNode );
	}

	// The symbols of the PDB that the image names, read through a DIA session

	unsafe void BuildSymbolsNode( TreeNode DebugNode )
	{
		void* pSession = null;
		NodeData ndData = null;
		TreeNode SymbolsNode = null;
		TreeNode SymbolNode = null;
		// The IAT's RVA range, start inclusive and end exclusive, is used below to show symbols
		// that lie inside it as data rather than code.
		uint IATStart = Importer.mDataDirectoryVirtualAddress( pHelper, Constants.DataIATDirectory );
		uint IATEnd = IATStart + Importer.mDataDirectorySize( pHelper, Constants.DataIATDirectory );

		// A non-zero result from DIA initialisation drops symbols without a message; the rest of
		// the index is unaffected.
		if ( Importer.mDiaInitialize() != 0 )
		{
			return;
		}
		// The PDB search path is the folder that holds the executable. Both strings are pinned
		// only for the session call.
		fixed ( char* pFileName = ExecutableFileName, pSearchPath = Path.GetDirectoryName( Path.GetFullPath( ExecutableFileName ) ) )
		{
			pSession = Importer.mCreateDiaSession( pFileName, pSearchPath, Importer.mImageBase( pHelper ) );
		}
		if ( pSession != null )
		{
			// The session fills pSymbols.DiaDebugSymbolList and is destroyed before DIA is
			// uninitialised. BuildModuleIndex empties the list first, so a rebuild does not
			// duplicate entries.
			Importer.mDiaSymbolsCount( pSession, pSymbols.DiaDebugSymbolList );
			Importer.mDestroyDiaSession( pSession );
		}
		Importer.mDiaUninitialize();

		// An image whose PDB yields no symbols gets no Symbols node.
		if ( pSymbols.DiaDebugSymbolList.Count < 1 )
		{
			return;
		}

		// By name, by address or by class, as the settings say

		switch ( pSettings.SortSymbolsBy )
		{
			case 1:
				pSymbols.SortDiaSymbolsByRVA();
				break;
			case 2:
				pSymbols.SortDiaSymbolsByClassName();
				break;
			// Any value other than 1 or 2 sorts by name, using the same name form the nodes
			// display, so the visible order is alphabetical.
			default:
				if ( pSettings.DisplayUndecoratedName )
				{
					pSymbols.SortDiaSymbolsByUndecoratedName();
				}
				else
				{
					pSymbols.SortDiaSymbolsByName();
				}
				break;
		}

		SymbolsNode = CreateSubHeaderNode( "Symbols" );
		DebugNode.Nodes.Add( SymbolsNode );

		foreach ( DiaSymbolItem pItem in pSymbols.DiaDebugSymbolList )
		{
			ndData = new NodeData( tNodeType.ntNone, NodeData.vmNone, pItem.SymbolAddress, pItem.SymbolSize );
			// The node text is the undecorated or decorated name, as settings choose;
			// AddCharacteristics then adds the other form as a child when the two differ.
			ndData.NodeString = pSettings.DisplayUndecoratedName ? pItem.SymbolUndecoratedName : pItem.SymbolName;

			SymbolNode = new TreeNode( ndData.NodeString );
			SymbolNode.Tag = ndData;
			AddCharacteristics( SymbolNode, pItem );
			// SymbolAddress is tested against the IAT's RVA range here and passed on as a flag, so
			// AddViewSetAndImage need not know the range.
			AddViewSetAndImage( pItem, ndData, SymbolNode, pHelper, pItem.SymbolAddress >= IATStart && pItem.SymbolAddress < IATEnd );
			SymbolsNode.Nodes.Add( SymbolNode );
		}
	}

	unsafe void BuildDotNETMethodsNode()
	{
		uint TypeIndex, MethodIndex;
		uint First, Last, RVA;
		NodeData ndData = null;
		TreeNode MethodsNode = null;
		TreeNode TypeNode = null;
		TreeNode MethodNode = null;

		// Returns without a message for non-.NET images or when the metadata cannot be read;
		// BuildDotNETNode repeats the same check and read.
		if ( !Importer.mIsDotNET( pHelper ) || !pDotNET.ReadDotNETMetadata( pHelper ) )
		{
			return;
		}

		MethodsNode = CreateSubHeaderNode( ".NET Methods" );
		MainTreeView.Nodes.Add( MethodsNode );

		// Record counts are requested by bit mask. Mask 4 is bit 2 and mask 64 is bit 6, the table
		// numbers behind the token prefixes 0x02 and 0x06 used below, matching how BuildDotNETNode
		// pairs the mask 1 << table with token table << 24.
		uint TypeCount = pDotNET.GetTableRecordCount( 4 );
		uint MethodCount = pDotNET.GetTableRecordCount( 64 );

		for ( TypeIndex = 1; TypeIndex <= TypeCount; TypeIndex ++ )
		{
			// A type's methods run from its MethodList up to the next type's

			uint TypeToken = 0x02000000 | TypeIndex;
			First = pDotNET.GetColumn( pHelper, 4, TypeToken, "MethodList" );
			// The last type's range ends one past the last method. For example, with 3 types, 10
			// methods and MethodList values 1, 4, 4: type 1 gets methods 1–3, type 2 (4 to 4) is
			// skipped as empty, and type 3 gets methods 4–10.
			Last = ( TypeIndex < TypeCount ) ? pDotNET.GetColumn( pHelper, 4, TypeToken + 1, "MethodList" ) : MethodCount + 1;
			if ( First >= Last )
			{
				continue;
			}

			TypeNode = CreateSubHeaderNode( pDotNET.GetDotNETTokenName( pHelper, TypeToken ) );
			MethodsNode.Nodes.Add( TypeNode );

			// The MethodCount bound stops the loop at the last method row even if Last lies beyond
			// it.
			for ( MethodIndex = First; MethodIndex < Last && MethodIndex <= MethodCount; MethodIndex ++ )
			{
				// IL is shown by the IL disassembly, native code (ImplFlags code type 1) by the x64 one

				uint MethodToken = 0x06000000 | MethodIndex;
				RVA = pDotNET.GetColumn( pHelper, 64, MethodToken, "RVA" );
				// Only the low two ImplFlags bits are tested; a native method carries its RVA, and
				// any other method carries its token.
				if ( ( pDotNET.GetColumn( pHelper, 64, MethodToken, "ImplFlags" ) & 3 ) == 1 )
				{
					ndData = new NodeData( tNodeType.ntNative, NodeData.vmDisassembly, RVA, 1 );
				}
				else
				{
					ndData = new NodeData( tNodeType.ntIL, NodeData.vmDisassembly, MethodToken, 0 );
				}
				// Methods without a body (RVA 0, for example abstract ones) get no views and image
				// 16 (NoAccess.ico).
				if ( RVA == 0 )
				{
					ndData.NodeViewSet = NodeData.vmNone;
				}
				// NodeString is qualified as Type::Method for menu captions, while the tree text
				// shows only the method name.
				ndData.NodeString = TypeNode.Text + "::" + pDotNET.GetDotNETTokenName( pHelper, MethodToken );

				MethodNode = new TreeNode( pDotNET.GetDotNETTokenName( pHelper, MethodToken ) );
				MethodNode.ImageIndex = ( RVA != 0 ) ? 10 : 16;
				MethodNode.Tag = ndData;
				TypeNode.Nodes.Add( MethodNode );
			}
		}
	}

	/// <summary>
	/// Builds a ".NET MetaData" tree: one node per table present, labelled with its name and row
	/// count. Each table holds a detail-only node per row, built from the row's token.
	/// </summary>
	unsafe void BuildDotNETNode()
	{
		uint i, Count, Token;
		string Name;
		NodeData ndData = null;
		TreeNode MetaDataNode = null;
		TreeNode TableNode = null;
		TreeNode RecordNode = null;

		if ( !Importer.mIsDotNET( pHelper ) || !pDotNET.ReadDotNETMetadata( pHelper ) )
		{
			return;
		}

		MetaDataNode = CreateSubHeaderNode( ".NET MetaData" );
		MainTreeView.Nodes.Add( MetaDataNode );

		// A node for each table, with a node for each of its records

		foreach ( uint Table in pDotNET.GetTableNumbers() )
		{
			// Tables are addressed by the bit mask 1 << table number, while tokens put the table
			// number in the top byte. For example, table 2, row 5 gives mask 4 and token
			// 0x02000005.
			Count = pDotNET.GetTableRecordCount( 1uL << (int)Table );
			// Numbers past DotNET.TableNames fall back to a hex label such as "Table 0x3F (3)".
			TableNode = CreateSubHeaderNode( ( Table < DotNET.TableNames.Length ? DotNET.TableNames[ Table ] : "Table 0x" + Table.ToString( "X2" ) ) + " (" + Count.ToString() + ")" );
			TableNode.ImageIndex = 13;
			MetaDataNode.Nodes.Add( TableNode );

			for ( i = 1; i <= Count; i ++ )
			{
				Token = ( Table << 24 ) | i;
				Name = pDotNET.GetDotNETTokenName( pHelper, 1uL << (int)Table, Token );

				ndData = new NodeData( tNodeType.ntDotNET, NodeData.vmDetail, Token, 0 );
				// Rows with an empty name show the token alone, for example "0x02000005".
				ndData.NodeString = "0x" + Token.ToString( "X8" ) + ( Name.Length > 0 ? " " + Name : "" );

				RecordNode = new TreeNode( ndData.NodeString );
				RecordNode.ImageIndex = 11;
				RecordNode.Tag = ndData;
				TableNode.Nodes.Add( RecordNode );
			}
		}
	}

	/// <summary>
	/// Appends, root first, each ancestor's level and index as two 8-digit hex numbers, so a node's
	/// key begins with its parent's key. For example, the root at index 2 gives "0000000000000002",
	/// and its child at index 1 appends "0000000100000001". A parent's key is a prefix of its
	/// children's keys, so string comparison puts parents before their children.
	/// </summary>
	void EncodeTreeNodePath( TreeNode Node, StringBuilder sb )
	{
		if ( Node == null )
		{
			return;
		}

		if ( Node.Parent != null )
		{
			EncodeTreeNodePath( Node.Parent, sb );
		}

		sb.Append( Node.Level.ToString( "X8" ) );
		sb.Append( Node.Index.ToString( "X8" ) );
	}

	/// <summary>
	/// Depth-first, pre-order search for a node whose text contains NodeText, ignoring case. With
	/// no previous hit, it records in LastFoundItem and returns the first match that lies past
	/// EncodedStartingNode, or the first match at all when the key is null. With a previous hit,
	/// matches are skipped until that node is met again. Returns null when the walk ends without a
	/// match.
	/// </summary>
	TreeNode SearchTreeViewForNode( TreeNodeCollection Nodes, string EncodedStartingNode, String NodeText )
	{
		foreach ( TreeNode Node in Nodes )
		{
			if ( Node.Text.IndexOf( NodeText, StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				if ( LastFoundItem == null )
				{
					// No item found yet - if a stop point exists then check node against the starting node

					if ( EncodedStartingNode != null )
					{
						StringBuilder EncodedString = new StringBuilder();
						EncodeTreeNodePath( Node, EncodedString );
						// Only nodes strictly after the start key qualify, so the selected node
						// itself is never returned, even if it matches.
						if ( String.Compare( EncodedStartingNode, EncodedString.ToString() ) < 0 )
						{
							LastFoundItem = Node;
							return Node;
						}
					}
					else
					{
						LastFoundItem = Node;
						return Node;
					}
				}
				else
				{
					if ( LastFoundItem == Node )
					{
						// Reaching the previous hit turns skipping off. Its own children are
						// searched next, so they are the first candidates for the next match.
						LastFoundItem = null;
					}
				}
			}
			if ( Node.Nodes.Count > 0 )
			{
				TreeNode NewNode = SearchTreeViewForNode( Node.Nodes, EncodedStartingNode, NodeText );
				if ( NewNode != null )
				{
					return NewNode;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Asks for the search text, then searches past StartingNode. Search Index passes null and
	/// Search Index From passes the selected node. Clearing LastFoundItem first makes this a fresh
	/// search rather than a Find Next.
	/// </summary>
	void StartSearchTreeViewForNode( TreeNode StartingNode, string StartingMessage )
	{
		TextSearch dlg = null;
		TreeNode Node = null;

		// Remove previously found item

		LastFoundItem = null;

		// Display dialog to search for text

		dlg = new TextSearch();
		if ( StartingMessage != null )
		{
			dlg.Text = StartingMessage;
		}
		if ( dlg.ShowDialog() == DialogResult.OK )
		{
			// The text is kept even when nothing is found, so Find Next can repeat it.
			LastFoundString = dlg.SearchText;
			StringBuilder EncodedString = new StringBuilder();

			EncodeTreeNodePath( StartingNode, EncodedString );

			// On a hit, the search has already stored the node in LastFoundItem, which is where
			// Find Next resumes.
			Node = SearchTreeViewForNode( MainTreeView.Nodes, EncodedString.ToString(), LastFoundString );
			if ( Node != null )
			{
				MainTreeView.SelectedNode = Node;
			}
			else
			{
				MessageBox.Show( "The string '" + LastFoundString + "' was not found." );
			}
		}
	}

	// Return contents of index for copying to the clipboard

	void CopyChildNodesToClipboard( TreeNode Node, StringBuilder sb )
	{
		if ( Node.Nodes.Count < 1 )
		{
			return;
		}

		foreach ( TreeNode ChildNode in Node.Nodes )
		{
			// Indents by one tab per level: children of a root (level 1) get one tab and their
			// children two. The caller writes the roots themselves unindented.
			for ( int i = 0; i < ChildNode.Level; i ++ )
			{
				sb.Append( "\t" );
			}

			sb.AppendLine( ChildNode.Text );

			CopyChildNodesToClipboard( ChildNode, sb );
		}
	}

	void CloseAllWindows()
	{
		// MdiChildren returns a fresh array, so closing forms while looping does not disturb the
		// enumeration.
		foreach ( Form frm in MdiChildren )
		{
			frm.Close();
		}
	}

	/// <summary>
	/// Makes the node for data directory Index, carrying the index in its NodeData. Resource,
	/// Security, Architecture and GlobalPtr offer memory only; every other listed directory offers
	/// memory and detail.
	/// </summary>
	TreeNode CreateDataDirectoryNode( int Index )
	{
		NodeData ndData = null;
		TreeNode NewNode = null;

		ndData = new NodeData( tNodeType.ntDataDirectory, 0, (ulong)Index, 0 );

		switch ( Index )
		{
			case Constants.DataExportDirectory:
				ndData.NodeString = "Export";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataImportDirectory:
				ndData.NodeString = "Import";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataResourceDirectory:
				ndData.NodeString = "Resource";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory;
				break;
			case Constants.DataExceptionDirectory:
				ndData.NodeString = "Exception";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataSecurityDirectory:
				ndData.NodeString = "Security";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory;
				break;
			case Constants.DataBaseRelocDirectory:
				ndData.NodeString = "Base Relocations";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataDebugDirectory:
				ndData.NodeString = "Debug";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataArchitectureDirectory:
				ndData.NodeString = "Architecture";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory;
				break;
			case Constants.DataGlobalPtrDirectory:
				ndData.NodeString = "GlobalPtr";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory;
				break;
			case Constants.DataTLSDirectory:
				ndData.NodeString = "TLS";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataLoadConfigDirectory:
				ndData.NodeString = "Load Config";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataBoundImportDirectory:
				ndData.NodeString = "Bound Import";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataIATDirectory:
				ndData.NodeString = "IAT";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataDelayImportDirectory:
				ndData.NodeString = "Delay Import";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
			case Constants.DataComDescriptorDirectory:
				ndData.NodeString = "CLR Header";
				ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
				break;
		}

		NewNode = new TreeNode( ndData.NodeString );
		NewNode.Tag = ndData;

		return NewNode;
	}

	void BuildFileHeaderNode()
	{
		TreeNode ModuleFileNode = null;
		NodeData ndData = null;

		// The 20 matches the size of the COFF file header in the PE format.
		ndData = new NodeData( tNodeType.ntFileHeader, NodeData.vmMemory | NodeData.vmDetail, 0, 20 );
		ndData.NodeString = "File Header";

		ModuleFileNode = new TreeNode( ndData.NodeString );
		ModuleFileNode.ImageIndex = 9;
		ModuleFileNode.Tag = ndData;
		MainTreeView.Nodes.Add( ModuleFileNode );
	}

	/// <summary>
	/// Adds the Optional Header root, with a child for each of the 16 data directories whose size
	/// is non-zero. The 240 matches the size of the PE32+ optional header.
	/// </summary>
	unsafe void BuildOptionalHeaderNode()
	{
		int i;
		NodeData ndData = null;
		TreeNode OptionalHeaderNode = null;
		TreeNode DataDirectoryNode = null;

		ndData = new NodeData( tNodeType.ntOptionalHeader, 0, 0, 240 );
		ndData.NodeString = "Optional Header";

		OptionalHeaderNode = new TreeNode( ndData.NodeString );
		OptionalHeaderNode.ImageIndex = 17;
		// Disassembly is offered only when there is an entry point to start from; a zero
		// AddressOfEntryPoint leaves memory and detail.
		if ( Importer.mAddressOfEntryPoint( pHelper ) == 0 )
		{
			ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
		}
		else
		{
			ndData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail | NodeData.vmDisassembly;
		}
		OptionalHeaderNode.Tag = ndData;
		MainTreeView.Nodes.Add( OptionalHeaderNode );

		// Data Directory

		for ( i = 0; i < 16; i ++ )
		{
			if ( Importer.mDataDirectorySize( pHelper, i ) > 0 )
			{
               DataDirectoryNode = CreateDataDirectoryNode( i );
				DataDirectoryNode.ImageIndex = 9;
				OptionalHeaderNode.Nodes.Add( DataDirectoryNode );
				if ( i == Constants.DataExceptionDirectory )
				{
					// The run-time function list is built here as a side effect when the exception
					// directory is present. BuildModuleIndex cleared the symbol lists beforehand,
					// so the list is built once per index build.
					pSymbols.BuildRunTimeFunctionList( pHelper );
				}
			}
		}
	}

	/// <summary>
	/// Adds a Sections root with one node per section, numbered from 1 as the helper calls expect.
	/// Under each section it nests the data directories whose start address falls in that section.
	/// The 40 matches the size of a section header.
	/// </summary>
	unsafe void BuildSectionHeaderNode()
	{
		int i, j;
		TreeNode SectionsNode;
		NodeData ndData;
		TreeNode SectionNode = null;
		TreeNode DataDirectoryNode = null;
		NodeData ndSectionData = null;

		SectionsNode = null;

		int NumberOfSections = Importer.mNumberOfSections( pHelper );

		if ( NumberOfSections < 1 )
		{
			return;
		}

		ndData = new NodeData( tNodeType.ntNone, 0, 0, 0 );
		ndData.NodeString = "Sections";

		SectionsNode = new TreeNode( ndData.NodeString );
		SectionsNode.ImageIndex = 17;
		SectionsNode.Tag = ndData;
		MainTreeView.Nodes.Add( SectionsNode );

		for ( i = 1; i <= NumberOfSections; i++ )
		{
			ndSectionData = new NodeData( tNodeType.ntSectionEntry, 0, (ulong)i, 40 );
			ndSectionData.NodeString = new string( Importer.mSectionName( pHelper, i ) );

			SectionNode = new TreeNode( ndSectionData.NodeString );
			SectionNode.ImageIndex = 9;
			// Disassembly is offered when the section's start address is code.
			if ( Importer.mIsCodeRVA( pHelper, Importer.mSectionVirtualAddress( pHelper, i ) ) )
			{
				ndSectionData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail | NodeData.vmDisassembly;
			}
			else
			{
				ndSectionData.NodeViewSet = NodeData.vmNone | NodeData.vmMemory | NodeData.vmDetail;
			}

			SectionNode.Tag = ndSectionData;
			SectionsNode.Nodes.Add( SectionNode );

			for ( j = 0; j < 16; j ++ )
			{
				if ( Importer.mDataDirectorySize( pHelper, j ) > 0 )
				{
					// The section index returned for the directory's address is compared with the
					// 1-based i, so a directory appears both here and under Optional Header. A
					// section holding any directory switches to image 17 (CardFile.ico), the image
					// used for grouping nodes.
					if ( Importer.mSectionIndexGivenVA( pHelper, Importer.mDataDirectoryVirtualAddress( pHelper, j ) ) == i )
					{
						DataDirectoryNode = CreateDataDirectoryNode( j );
						DataDirectoryNode.ImageIndex = 9;
						SectionNode.Nodes.Add( DataDirectoryNode );
						SectionNode.ImageIndex = 17;
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds read-only child nodes (no views, image 16) describing a PDB symbol: the other name
	/// form, offset, size, base type, type name and parent name. Each is added only when present or
	/// non-zero.
	/// </summary>
	void AddCharacteristics( TreeNode Node, DiaSymbolItem pItem )
	{
		NodeData ndData = null;
		NodeData ndName = null;
		NodeData ndOffset = null;
		NodeData ndSize = null;

		if ( pItem.SymbolName != null && String.Compare( pItem.SymbolName, pItem.SymbolUndecoratedName ) != 0 )
		{
			ndName = new NodeData( tNodeType.ntNone, 0, 0, 0 );
			if ( pSettings.DisplayUndecoratedName )
			{
				ndName.NodeString = "Name: " + pItem.SymbolName;
			}
			else
			{
				ndName.NodeString = "Name: " + pItem.SymbolUndecoratedName;
			}
			TreeNode NodeNameItem = new TreeNode( ndName.NodeString );
			NodeNameItem.ImageIndex = 16;
			NodeNameItem.Tag = ndName;
			Node.Nodes.Add( NodeNameItem );
		}
		if ( pItem.SymbolOffset > 0 )
		{
			ndOffset = new NodeData( tNodeType.ntNone, 0, 0, 0 );
			ndOffset.NodeString = "Offset: 0x" + pItem.SymbolOffset.ToString( "X" );
			TreeNode NodeOffsetItem = new TreeNode( ndOffset.NodeString );
			NodeOffsetItem.ImageIndex = 16;
			NodeOffsetItem.Tag = ndOffset;
			Node.Nodes.Add( NodeOffsetItem );
		}
		if ( pItem.SymbolSize > 0 )
		{
			ndSize = new NodeData( tNodeType.ntNone, 0, 0, 0 );
			ndSize.NodeString = "Size: 0x" + pItem.SymbolSize.ToString( "X" );
			TreeNode NodeSizeItem = new TreeNode( ndSize.NodeString );
			NodeSizeItem.ImageIndex = 16;
			NodeSizeItem.Tag = ndSize;
			Node.Nodes.Add( NodeSizeItem );
		}
		if ( pItem.SymbolBaseType != 0 )
		{
			StringBuilder BaseTypeName = new StringBuilder( "BaseType: " );
			// Codes without a case, such as 20, are shown in hex as "BaseType: 0x14".
			switch ( pItem.SymbolBaseType )
			{
				case 1:
					BaseTypeName.Append( "Void" );
					break;
				case 2:
					BaseTypeName.Append( "Char" );
					break;
				case 3:
					BaseTypeName.Append( "WChar" );
					break;
				case 4:
					BaseTypeName.Append( "Signed Char" );
					break;
				case 5:
					BaseTypeName.Append( "Unsigned Char" );
					break;
				case 6:
					BaseTypeName.Append( "Int" );
					break;
				case 7:
					BaseTypeName.Append( "UInt" );
					break;
				case 8:
					BaseTypeName.Append( "Float" );
					break;
				case 9:
					BaseTypeName.Append( "BCD" );
					break;
				case 10:
					BaseTypeName.Append( "Bool" );
					break;
				case 11:
					BaseTypeName.Append( "Short" );
					break;
				case 12:
					BaseTypeName.Append( "Unsigned Short" );
					break;
				case 13:
					BaseTypeName.Append( "Long" );
					break;
				case 14:
					BaseTypeName.Append( "ULong" );
					break;
				case 25:
					BaseTypeName.Append( "Currency" );
					break;
				case 26:
					BaseTypeName.Append( "Date" );
					break;
				case 27:
					BaseTypeName.Append( "Variant" );
					break;
				case 28:
					BaseTypeName.Append( "Complex" );
					break;
				case 29:
					BaseTypeName.Append( "Bit" );
					break;
				case 30:
					BaseTypeName.Append( "BSTR" );
					break;
				case 31:
					BaseTypeName.Append( "Hresult" );
					break;
				default:
					BaseTypeName.Append( "0x" );
					BaseTypeName.Append( pItem.SymbolBaseType.ToString( "X" ) );
					break;
			}
			ndData = new NodeData( tNodeType.ntNone, 0, 0, 0 );
			ndData.NodeString = BaseTypeName.ToString();
			TreeNode NodeBaseTypeItem = new TreeNode( ndData.NodeString );
			NodeBaseTypeItem.ImageIndex = 16;
			NodeBaseTypeItem.Tag = ndData;
			Node.Nodes.Add( NodeBaseTypeItem );
		}
		if ( pItem.SymbolTypeName != null )
		{
			ndData = new NodeData( tNodeType.ntNone, 0, 0, 0 );
			ndData.NodeString = "TypeName: " + pItem.SymbolTypeName;
			TreeNode NodeTypeNameItem = new TreeNode( ndData.NodeString );
			NodeTypeNameItem.ImageIndex = 16;
			NodeTypeNameItem.Tag = ndData;
			Node.Nodes.Add( NodeTypeNameItem );
		}
		if ( pItem.SymbolParentName != null )
		{
			ndData = new NodeData( tNodeType.ntNone, 0, 0, 0 );
			ndData.NodeString = "ParentName: " + pItem.SymbolParentName;
			TreeNode NodeParentNameItem = new TreeNode( ndData.NodeString );
			NodeParentNameItem.ImageIndex = 16;
			NodeParentNameItem.Tag = ndData;
			Node.Nodes.Add( NodeParentNameItem );
		}
	}

	/// <summary>
	/// Chooses a symbol's views and image, and the order of tests matters. Address 0 gives no view.
	/// A symbol inside the IAT, a `string' literal or a managed symbol gets memory only, even in a
	/// code section. Only the remaining symbols at code addresses get disassembly (image 10); the
	/// rest get memory (image 9).
	/// </summary>
	unsafe void AddViewSetAndImage( DiaSymbolItem pItem, NodeData pNodeData, TreeNode Node, void* pHelper, bool InIATTable )
	{
		if ( pItem.SymbolAddress == 0 )
		{
			pNodeData.NodeViewSet = NodeData.vmNone;
			Node.ImageIndex = 16;
		}
		else if ( InIATTable )
		{
			pNodeData.NodeViewSet = NodeData.vmMemory;
			Node.ImageIndex = 9;
		}
		else if ( pItem.SymbolUndecoratedName.IndexOf( "`string'" ) >= 0 )
		{
			pNodeData.NodeViewSet = NodeData.vmMemory;
			Node.ImageIndex = 9;
		}
		else if ( pItem.SymbolIsManaged )
		{
			pNodeData.NodeViewSet = NodeData.vmMemory;
			Node.ImageIndex = 9;
		}
		else if ( Importer.mIsCodeRVA( pHelper, (uint)pItem.SymbolAddress ) )
		{
			pNodeData.NodeViewSet = NodeData.vmMemory | NodeData.vmDisassembly;
			Node.ImageIndex = 10;
		}
		else
		{
			pNodeData.NodeViewSet = NodeData.vmMemory;
			Node.ImageIndex = 9;
		}
	}

	/// <summary>
	/// Grouping node with no views and image 17 (CardFile.ico), used for roots, libraries, resource
	/// types and names, and .NET types and tables.
	/// </summary>
	TreeNode CreateSubHeaderNode( string SubHeaderText )
	{
		TreeNode NewNode = null;
		NodeData ndData = null;

		ndData = new NodeData( tNodeType.ntNone, 0, 0, 0 );
		ndData.NodeString = SubHeaderText;

		NewNode = new TreeNode( ndData.NodeString );
		NewNode.ImageIndex = 17;
		NewNode.Tag = ndData;

		return NewNode;
	}

	/// <summary>
	/// Rebuilds the whole tree from pHelper; it runs on load, Refresh, Rebase Image and after
	/// Configure. Symbol lists are emptied and refilled as nodes are built, so the builders' order
	/// matters: headers and sections come first (the optional header builds the run-time function
	/// list), then exports, imports, resources and debug symbols, then .NET.
	/// </summary>
	unsafe void BuildModuleIndex()
	{
		if ( pHelper == null )
		{
			return;
		}

		Cursor.Current = Cursors.WaitCursor;

		pSymbols.ClearSymbolLists();
		pSymbols.FileName = ExecutableFileName;
		pSymbols.ImageBase = Importer.mImageBase( pHelper );

		// Updates are suspended so that clearing and adding many nodes repaint once, at EndUpdate.
		MainTreeView.BeginUpdate();
		MainTreeView.Nodes.Clear();
		// The font of the last build is disposed; the form's own font, which the tree shows
		// until its first build, is not
		Font OldFont = MainTreeView.Font;
		MainTreeView.Font = new Font( pSettings.DisplayFontName, pSettings.DisplayFontSize );
		if ( OldFont != Font ) OldFont.Dispose();

		// Invalid and 32-bit files get a message but still receive the File Image node below, so
		// their raw bytes can be viewed.
		if ( !Importer.mIsValidPEFile( pHelper ) )
		{
			MessageBox.Show( ExecutableFileName + " is not a valid PE file." );
		}
		else if ( !Importer.mIs64Bit( pHelper ) )
		{
			MessageBox.Show( ExecutableFileName + " is not a 64-bit executable." );
		}
		else
		{
			BuildDOSHeaderNode();
			BuildFileHeaderNode();
			BuildOptionalHeaderNode();
			BuildSectionHeaderNode();

			BuildExportNode();
			BuildImportNode();
			BuildResourcesNode();
			BuildDebugNode();

			// .Net info

			BuildDotNETMethodsNode();
			BuildDotNETNode();
		}

		// But also use the file as raw data

		BuildFileImageNode();

		// EndUpdate comes after the File Image node, so the tree repaints once with every root in
		// place.
		MainTreeView.EndUpdate();

		Cursor.Current = Cursors.Default;
	}

	/// <summary>
	/// Empties the tree and the symbol lists but leaves the helper and mapping alone;
	/// ClearLoadedModule calls it as one step of unloading.
	/// </summary>
	void ClearModuleIndex()
	{
		// Clear index

		MainTreeView.BeginUpdate();
		MainTreeView.Nodes.Clear();
		MainTreeView.EndUpdate();

		// Flush debug information

		pSymbols.ClearSymbolLists();
		pSymbols.FileName = "";
	}

	/// <summary>
	/// Loads a module: releases any current one, maps the file, creates the helper over the view
	/// and builds the index, then moves the path to the top of the recent list. Returns false only
	/// when mapping fails. If the helper cannot be created, the file stays mapped, the commands
	/// stay disabled and true is still returned.
	/// </summary>
	unsafe bool BrowseModule( String ModuleName )
	{
		// Clear previous file

		if ( pHelper != null )
		{
			// The previous module is released before the new file is opened, so its windows close
			// even if the new file then fails to open.
			ClearLoadedModule();
		}

		// Open specified module and build binary index

		if ( !MemoryMapExecutable( ModuleName ) )
		{
			return false;
		}

		// The helper reads the image in place, so the view must stay mapped until mDestroyHelper
		// runs in ClearLoadedModule.
		pHelper = Importer.mCreateHelperEx( (HINSTANCE__*)pMappedBase, true );

		if ( pHelper != null )
		{
			BuildModuleIndex();
		}

		// Enabled state follows pHelper, so a file that maps but is not accepted by the helper
		// leaves these items disabled.
		ViewSearchIndexMenuItem.Enabled = pHelper != null ? true : false;
		ViewFindNextMenuItem.Enabled = pHelper != null ? true : false;
		ViewDumpAtMenuItem.Enabled = pHelper != null ? true : false;
		ViewDisassembleAtMenuItem.Enabled = pHelper != null ? true : false;
		ViewRefreshMenuItem.Enabled = pHelper != null ? true : false;

		// Add this file to the recently used list

		// Remove previous occurrence of this name

		if ( pSettings.RecentModulesList.IndexOf( ModuleName ) != -1 )
		{
			// Opening B with the list A, B, C gives B, A, C. The match is an exact string
			// comparison, so the same file under a different spelling gets a second entry.
			pSettings.RecentModulesList.RemoveAt( pSettings.RecentModulesList.IndexOf( ModuleName ) );
		}

		// Insert new occurrence at the top of the list

		pSettings.RecentModulesList.Insert( 0, ModuleName );

		// Show file as loaded

		return true;
	}

	#endregion

	#region Form event handlers
	/// <summary>
	/// Creates the shared Settings, Symbols and DotNET objects used by the builders and child
	/// windows. It then overwrites defaults with values from the application's appSettings; absent
	/// keys leave Settings' defaults in place.
	/// </summary>
	void MainForm_Load( object sender, EventArgs e )
	{
		int i;
		System.Collections.Specialized.NameValueCollection Saved = null;

		// ProgramName takes the designer's Text, so ClearLoadedModule can restore the title after
		// a module is closed.
		ProgramName = Text;
		pSettings = new Settings( ProgramName );
		pSymbols = new Symbols();
		pDotNET = new DotNET();

		// Restore what SaveSettings stored in the program's configuration file

		Saved = System.Configuration.ConfigurationManager.AppSettings;

		// Recent modules are read as RecentModule0, RecentModule1 and so on, until the first
		// missing key. A gap ends the list early: with only keys 0 and 2 present, only entry 0 is
		// read.
		for ( i = 0; Saved[ "RecentModule" + i.ToString() ] != null; i ++ )
		{
			pSettings.RecentModulesList.Add( Saved[ "RecentModule" + i.ToString() ] );
		}

		// Booleans are true only for the exact text "True". Numbers go through Parse, which throws
		// on malformed text, and colours are stored as ARGB integers.
		if ( Saved[ "MainWindowMaximized" ] != null ) pSettings.MainWindowMaximized = ( Saved[ "MainWindowMaximized" ] == "True" );
		if ( Saved[ "MainSplitterSplitPosition" ] != null ) pSettings.MainSplitterSplitPosition = int.Parse( Saved[ "MainSplitterSplitPosition" ] );
		if ( Saved[ "MainFormSizeWidth" ] != null ) pSettings.MainFormSizeWidth = int.Parse( Saved[ "MainFormSizeWidth" ] );
		if ( Saved[ "MainFormSizeHeight" ] != null ) pSettings.MainFormSizeHeight = int.Parse( Saved[ "MainFormSizeHeight" ] );
		if ( Saved[ "DisassemblyFormSizeWidth" ] != null ) pSettings.DisassemblyFormSizeWidth = int.Parse( Saved[ "DisassemblyFormSizeWidth" ] );
		if ( Saved[ "DisassemblyFormSizeHeight" ] != null ) pSettings.DisassemblyFormSizeHeight = int.Parse( Saved[ "DisassemblyFormSizeHeight" ] );
		if ( Saved[ "DetailFormSizeWidth" ] != null ) pSettings.DetailFormSizeWidth = int.Parse( Saved[ "DetailFormSizeWidth" ] );
		if ( Saved[ "DetailFormSizeHeight" ] != null ) pSettings.DetailFormSizeHeight = int.Parse( Saved[ "DetailFormSizeHeight" ] );
		if ( Saved[ "MemoryFormSizeWidth" ] != null ) pSettings.MemoryFormSizeWidth = int.Parse( Saved[ "MemoryFormSizeWidth" ] );
		if ( Saved[ "MemoryFormSizeHeight" ] != null ) pSettings.MemoryFormSizeHeight = int.Parse( Saved[ "MemoryFormSizeHeight" ] );
		if ( Saved[ "FunctionsFormSizeWidth" ] != null ) pSettings.FunctionsFormSizeWidth = int.Parse( Saved[ "FunctionsFormSizeWidth" ] );
		if ( Saved[ "FunctionsFormSizeHeight" ] != null ) pSettings.FunctionsFormSizeHeight = int.Parse( Saved[ "FunctionsFormSizeHeight" ] );
		if ( Saved[ "ClassesFormSizeWidth" ] != null ) pSettings.ClassesFormSizeWidth = int.Parse( Saved[ "ClassesFormSizeWidth" ] );
		if ( Saved[ "ClassesFormSizeHeight" ] != null ) pSettings.ClassesFormSizeHeight = int.Parse( Saved[ "ClassesFormSizeHeight" ] );
		if ( Saved[ "ILDisassemblyFormSizeWidth" ] != null ) pSettings.ILDisassemblyFormSizeWidth = int.Parse( Saved[ "ILDisassemblyFormSizeWidth" ] );
		if ( Saved[ "ILDisassemblyFormSizeHeight" ] != null ) pSettings.ILDisassemblyFormSizeHeight = int.Parse( Saved[ "ILDisassemblyFormSizeHeight" ] );
		if ( Saved[ "ScratchPadFormSizeWidth" ] != null ) pSettings.ScratchPadFormSizeWidth = int.Parse( Saved[ "ScratchPadFormSizeWidth" ] );
		if ( Saved[ "ScratchPadFormSizeHeight" ] != null ) pSettings.ScratchPadFormSizeHeight = int.Parse( Saved[ "ScratchPadFormSizeHeight" ] );
		if ( Saved[ "UseRVAs" ] != null ) pSettings.UseRVAs = ( Saved[ "UseRVAs" ] == "True" );
		if ( Saved[ "DisplayUndecoratedName" ] != null ) pSettings.DisplayUndecoratedName = ( Saved[ "DisplayUndecoratedName" ] == "True" );
		if ( Saved[ "SortSymbolsBy" ] != null ) pSettings.SortSymbolsBy = uint.Parse( Saved[ "SortSymbolsBy" ] );
		if ( Saved[ "DisplayFontName" ] != null ) pSettings.DisplayFontName = Saved[ "DisplayFontName" ];
		if ( Saved[ "DisplayFontSize" ] != null ) pSettings.DisplayFontSize = float.Parse( Saved[ "DisplayFontSize" ] );
		if ( Saved[ "MaxHistory" ] != null ) pSettings.MaxHistory = int.Parse( Saved[ "MaxHistory" ] );
		if ( Saved[ "DisplayObjCode" ] != null ) pSettings.DisplayObjCode = ( Saved[ "DisplayObjCode" ] == "True" );
		if ( Saved[ "UseUppercase" ] != null ) pSettings.UseUppercase = ( Saved[ "UseUppercase" ] == "True" );
		if ( Saved[ "EmbedSymbols" ] != null ) pSettings.EmbedSymbols = ( Saved[ "EmbedSymbols" ] == "True" );
		if ( Saved[ "RecursiveAnalysis" ] != null ) pSettings.RecursiveAnalysis = ( Saved[ "RecursiveAnalysis" ] == "True" );
		if ( Saved[ "MaxInstructions" ] != null ) pSettings.MaxInstructions = int.Parse( Saved[ "MaxInstructions" ] );
		if ( Saved[ "MaxDisassemblyToolTipCount" ] != null ) pSettings.MaxDisassemblyToolTipCount = int.Parse( Saved[ "MaxDisassemblyToolTipCount" ] );
		if ( Saved[ "DisassemblySplitterDistance" ] != null ) pSettings.DisassemblySplitterDistance = int.Parse( Saved[ "DisassemblySplitterDistance" ] );
		if ( Saved[ "CallColor" ] != null ) pSettings.CallColor = Color.FromArgb( int.Parse( Saved[ "CallColor" ] ) );
		if ( Saved[ "JumpColor" ] != null ) pSettings.JumpColor = Color.FromArgb( int.Parse( Saved[ "JumpColor" ] ) );
		if ( Saved[ "ReturnColor" ] != null ) pSettings.ReturnColor = Color.FromArgb( int.Parse( Saved[ "ReturnColor" ] ) );
		if ( Saved[ "NonCodeColor" ] != null ) pSettings.NonCodeColor = Color.FromArgb( int.Parse( Saved[ "NonCodeColor" ] ) );
		if ( Saved[ "HighlightRegisterColor" ] != null ) pSettings.HighlightRegisterColor = Color.FromArgb( int.Parse( Saved[ "HighlightRegisterColor" ] ) );
		if ( Saved[ "HighlightJumpTargetColor" ] != null ) pSettings.HighlightJumpTargetColor = Color.FromArgb( int.Parse( Saved[ "HighlightJumpTargetColor" ] ) );
		if ( Saved[ "MaxMemoryDump" ] != null ) pSettings.MaxMemoryDump = uint.Parse( Saved[ "MaxMemoryDump" ] );

		// Brushes used to draw the disassembly rows

		pSettings.CachedCallColorBrush = new SolidBrush( pSettings.CallColor );
		pSettings.CachedJumpColorBrush = new SolidBrush( pSettings.JumpColor );
		pSettings.CachedReturnColorBrush = new SolidBrush( pSettings.ReturnColor );
		pSettings.CachedNonCodeColorBrush = new SolidBrush( pSettings.NonCodeColor );
		// The default brush uses the system window-text colour; it has no setting of its own.
		pSettings.CachedDefaultColorBrush = new SolidBrush( SystemColors.WindowText );

		// Show status string

		if ( pSettings.UseRVAs )
		{
			MainStatusLabel1.Text = "Use RVAs";
		}
		else
		{
			MainStatusLabel1.Text = "Use VAs";
		}
	}

	/// <summary>
	/// Size and splitter position are applied after the form is first shown, with the values Load
	/// read. A maximized window is not resized, so its designer size is used when it is restored.
	/// </summary>
	void MainForm_Shown( object sender, EventArgs e )
	{
		// Restore window size and position

		if ( pSettings.MainWindowMaximized )
		{
			WindowState = FormWindowState.Maximized;
		}
		else
		{
			Size = new Size( pSettings.MainFormSizeWidth, pSettings.MainFormSizeHeight );
		}

		MainSplitter.SplitPosition = pSettings.MainSplitterSplitPosition;
	}

	void MainForm_DragDrop( object sender, DragEventArgs e )
	{
		String[] DropStrings = null;

		// Get the names of the files

		if ( e.Data.GetDataPresent( DataFormats.FileDrop ) )
		{
			// The drop carries an array of paths; the checked format guarantees it is present.
			DropStrings = (string[])e.Data.GetData( DataFormats.FileDrop );

			// Only load the first one

			BrowseModule( DropStrings[ 0 ] );
		}

	}

	void MainForm_DragEnter( object sender, DragEventArgs e )
	{
		// Offering Copy for file drops is what allows DragDrop to fire on this form, which has
		// AllowDrop set in the designer.
		if ( e.Data.GetDataPresent( DataFormats.FileDrop ) )
		{
			e.Effect = DragDropEffects.Copy;
		}
		else
		{
			e.Effect = DragDropEffects.None;
		}
	}

	/// <summary>
	/// Rebuilt each time the menu opens so it reflects the current recent list; Close is enabled
	/// only while a module is loaded.
	/// </summary>
	unsafe void FileMenuItem_DropDownOpening( object sender, EventArgs e )
	{
		ToolStripMenuItem	RecentFileMenuItem = null;

		// Enable close menu if a file is loaded

		FileCloseMenuItem.Enabled = ( pHelper != null ) ? true : false;

		// Enable menu if recently loaded files exist

		FileRecentModulesMenuItem.Enabled = ( pSettings.RecentModulesList.Count > 0 ) ? true : false;

		// Clear current list

		FileRecentModulesMenuItem.DropDownItems.Clear();

		if ( pSettings.RecentModulesList.Count > 0 )
		{
			// Dynamically add dropdown entry for each recently used file

			int Indx = 0;
			String Path = null;

			foreach ( string item in pSettings.RecentModulesList )
			{
				Path = item;

				RecentFileMenuItem = new ToolStripMenuItem();
				RecentFileMenuItem.Enabled = true;
				RecentFileMenuItem.Size = new Size( 152, 22 );
				// The path itself is the menu text, and FileRecentModulesDynamicMenuItem_Click
				// reads it back from Text.
				RecentFileMenuItem.Text = Path;
				RecentFileMenuItem.Click += new System.EventHandler( this.FileRecentModulesDynamicMenuItem_Click );

				FileRecentModulesMenuItem.DropDownItems.Add( RecentFileMenuItem );

				Indx ++;
				// Indx is compared after incrementing, so MaxHistory 5 shows five entries. A
				// MaxHistory of 0 or less never matches and shows the whole list; the list itself
				// is not trimmed here.
				if ( Indx == pSettings.MaxHistory )
				{
					break;
				}
			}
		}
	}

	void FileOpenMenuItem_Click( object sender, EventArgs e )
	{
		// The filter is reset before every display; a confirmed selection goes straight to
		// BrowseModule.
		MainOpenFileDialog.Filter = "Executables (*.EXE;*.DLL;*.OCX;*.SYS;*.CPL;*.DPL;*.PKG)|*.EXE;*.DLL;*.OCX;*.SYS;*.CPL;*.DPL;*.PKG" +
			"|Dynamic-Link Libraries (*.DLL)|*.DLL" +
			"|Programs (*.EXE)|*.EXE" +
			"|ActiveX (*.OCX)|*.OCX" +
			"|System Drivers (*.SYS)|*.SYS" +
			"|Control Panel Exts. (*.CPL)|*.CPL" +
			"|Microsoft Developer Exts. (*.PKG)|*.PKG" +
			"|All Files (*.*)|*.*";
		if ( MainOpenFileDialog.ShowDialog() == DialogResult.OK )
		{
			BrowseModule( MainOpenFileDialog.FileName );
		}
	}

	void FileRecentModulesDynamicMenuItem_Click( object sender, EventArgs e )
	{
		ToolStripMenuItem selected = sender as ToolStripMenuItem;

		String BrowseModuleName = selected.Text;

		if ( !BrowseModule( BrowseModuleName ) )
		{
			// BrowseModule returns false when the file could not be opened or mapped for any
			// reason, and this prompt follows any such failure.
			if ( MessageBox.Show( BrowseModuleName + " was not found; do you wish to remove the menu entry?", "", MessageBoxButtons.YesNo ) == DialogResult.Yes )
			{
				pSettings.RecentModulesList.RemoveAt( pSettings.RecentModulesList.IndexOf( BrowseModuleName ) );
			}
		}
	}

	void FileCloseMenuItem_Click( object sender, EventArgs e )
	{
		// Clear and disable child windows, index, and menuitems

		ClearLoadedModule();
	}

	/// <summary>
	/// Releases the module, then records window state, size and splitter position into Settings
	/// before closing; the values reach storage when Dispose calls SaveSettings.
	/// </summary>
	void FileExitMenuItem_Click( object sender, EventArgs e )
	{
		// Clear and disable child windows, index, and menuitems

		ClearLoadedModule();

		// Store main window size and position

		if ( WindowState == FormWindowState.Maximized )
		{
			pSettings.MainWindowMaximized = true;
		}
		else
		{
			pSettings.MainWindowMaximized = false;
		}
		// The size is recorded even when maximized; when MainWindowMaximized is set, Shown
		// restores the maximized state and does not use it.
		pSettings.MainFormSizeWidth = Size.Width;
		pSettings.MainFormSizeHeight = Size.Height;
		pSettings.MainSplitterSplitPosition = MainSplitter.SplitPosition;

		// Close the main form - only exits after this returns

		Close();
	}

	/// <summary>
	/// Recomputes every View item each time the menu opens. Module-wide commands need pHelper, Find
	/// Next also needs a previous hit, and the per-node views need the matching bit in the selected
	/// node's NodeViewSet. Captions name the node through its NodeString.
	/// </summary>
	unsafe void ViewMenuItem_DropDownOpening( object sender, EventArgs e )
	{
		ViewSearchIndexMenuItem.Enabled = ( pHelper != null ) ? true : false;
		ViewSearchIndexFromMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null );
		// Find Next is offered only while LastFoundItem is set, so a search that found nothing
		// leaves it disabled until a new hit.
		ViewFindNextMenuItem.Enabled = ( pHelper != null && LastFoundItem != null ) ? true : false;
		ViewDumpAtMenuItem.Enabled = ( pHelper != null ) ? true : false;
		ViewDisassembleAtMenuItem.Enabled = ( pHelper != null ) ? true : false;
		ViewRefreshMenuItem.Enabled = ( pHelper != null ) ? true : false;
		ViewRebaseImageMenuItem.Enabled = ( pHelper != null ) ? true : false;
		ViewFunctionsMenuItem.Enabled = ( pHelper != null ) ? true : false;
		ViewClassesMenuItem.Enabled = ( pHelper != null ) ? true : false;
		ViewMemoryMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null && MainTreeView.SelectedNode.Tag != null && ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmMemory ) == NodeData.vmMemory );
		ViewDetailMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null && MainTreeView.SelectedNode.Tag != null && ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmDetail ) == NodeData.vmDetail );
		ViewDisassemblyMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null && MainTreeView.SelectedNode.Tag != null && ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmDisassembly ) == NodeData.vmDisassembly );

		if ( MainTreeView.SelectedNode == null || MainTreeView.SelectedNode.Tag == null )
		{
			ViewMemoryMenuItem.Text = "&Memory for";
			ViewDetailMenuItem.Text = "Detai&l for";
			ViewDisassemblyMenuItem.Text = "&Disassembly for";
			ViewSearchIndexFromMenuItem.Text = "Search Inde&x From...";
		}
		else
		{
			ViewMemoryMenuItem.Text = "&Memory for " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString;
			ViewDetailMenuItem.Text = "Detai&l for " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString;
			ViewDisassemblyMenuItem.Text = "&Disassembly for " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString;
			ViewSearchIndexFromMenuItem.Text = "Search Inde&x From " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString + "...";
		}
	}

	void ViewSearchIndexMenuItem_Click( object sender, EventArgs e )
	{
		if ( MainTreeView.Nodes.Count < 1 )
		{
			return;
		}

		// A null start searches the whole tree; the dialog keeps its default title.
		StartSearchTreeViewForNode( null, null );
	}

	void ViewSearchIndexFromMenuItem_Click( object sender, EventArgs e )
	{
		if ( MainTreeView.Nodes.Count < 1 )
		{
			return;
		}

		if ( MainTreeView.SelectedNode == null )
		{
			return;
		}

		// The dialog title names the selected node, and matches are taken only after it in tree
		// order.
		StartSearchTreeViewForNode( MainTreeView.SelectedNode, " Search from " + MainTreeView.SelectedNode.Text + ":" );
	}

	void ViewFindNextMenuItem_Click( object sender, EventArgs e )
	{
		if ( MainTreeView.Nodes.Count < 1 )
		{
			return;
		}

		if ( LastFoundString == null )
		{
			return;
		}

		// A null start key leaves LastFoundItem alone to decide where the walk resumes. If no
		// match follows it, LastFoundItem ends up null, and the next Find Next starts again from
		// the top of the tree.
		TreeNode Node = SearchTreeViewForNode( MainTreeView.Nodes, null, LastFoundString );

		if ( Node != null )
		{
			MainTreeView.SelectedNode = Node;
		}
		else
		{
			MessageBox.Show( "Another occurrence of '" + LastFoundString + "' was not found." );
		}
	}

	unsafe void ViewDumpAtMenuItem_Click( object sender, EventArgs e )
	{
		Memory frm = null;

		// Display modal dialog

		GoToDialogBox form = new GoToDialogBox( "Enter address to display:", "Dump Memory At:", pSymbols.ImageBase );

		// If values are OK, transfer them to the form.

		if ( form.ShowDialog() == DialogResult.OK )
		{

			// The dialog is seeded with the symbols' image base, and its HexValue becomes the
			// Memory window's start address.
			frm = new Memory( pHelper, (ulong)form.HexValue, pSettings, pSymbols );
			frm.MdiParent = this;
			frm.Show();
		}
	}

	unsafe void ViewDisassembleAtMenuItem_Click( object sender, EventArgs e )
	{
		Disassembly frm = null;

		// Display modal dialog

		GoToDialogBox form = new GoToDialogBox( "Enter address to disassemble:", "Disassemble Memory At:", pSymbols.ImageBase );

		// If values are OK, transfer them to the form.

		if ( form.ShowDialog() == DialogResult.OK )
		{

			// Same flow as Dump At, opening the x64 Disassembly window at the entered address
			// instead.
			frm = new Disassembly( pHelper, (ulong)form.HexValue, pSymbols, pSettings );
			frm.MdiParent = this;
			frm.Show();
		}
	}

	void ViewRefreshMenuItem_Click( object sender, EventArgs e )
	{
		BuildModuleIndex();
	}

	unsafe void ViewRebaseImageMenuItem_Click( object sender, EventArgs e )
	{
		// Display modal dialog

		GoToDialogBox form = new GoToDialogBox( "Enter new imagebase value:", "Rebase Image at:", pSymbols.ImageBase );

		// If values are OK, transfer them to the form.

		if ( form.ShowDialog() == DialogResult.OK )
		{

			// Set new imagebase and rebuild index if one is loaded

			Importer.mSetPseudoImageBase( pHelper, (ulong)form.HexValue );
			// The whole index is rebuilt after the helper's base is changed; open child windows
			// are left as they are.
			BuildModuleIndex();
		}
	}

	void ViewCopyIndexMenuItem_Click( object sender, EventArgs e )
	{
		StringBuilder sb = null;

		// With an empty tree there is nothing to copy, and the clipboard is left unchanged.
		if ( MainTreeView.Nodes.Count < 1 )
		{
			return;
		}

		// Create string to copy

		sb = new StringBuilder();

		// Name window

		sb.AppendLine( this.Text );

		// Populate clipboard with text

		foreach ( TreeNode Node in MainTreeView.Nodes )
		{
			// Roots are written unindented, followed by their descendants tab-indented by level.
			// For example, Sections with child .text gives "Sections", then a tab and ".text".
			sb.AppendLine( Node.Text );
			CopyChildNodesToClipboard( Node, sb );
		}

		// Set the clipboard to the string

		Clipboard.SetDataObject( sb.ToString() );
	}

	unsafe void ViewFunctionsMenuItem_Click( object sender, EventArgs e )
	{
		Functions frm = null;

		// The Functions window shares pSymbols, including the run-time function list built with
		// the optional header.
		frm = new Functions( pHelper, pSymbols, pSettings );
		frm.MdiParent = this;
		frm.Show();
	}

	void ViewClassesMenuItem_Click( object sender, EventArgs e )
	{
		Classes frm = null;

		// Classes needs only the symbols and settings, not the helper.
		frm = new Classes( pSymbols, pSettings );
		frm.MdiParent = this;
		frm.Show();
	}

	unsafe void ViewDetailMenuItem_Click( object sender, EventArgs e )
	{
		Detail frm = null;

		if ( MainTreeView.SelectedNode == null )
		{
			return;
		}
		// Should never happen

		Debug.Assert( MainTreeView.SelectedNode.Tag != null );

		// Create new window with appropriate details

		if ( ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmDetail ) != NodeData.vmDetail )
		{
			return;
		}

		frm = new Detail( pHelper, MainTreeView.SelectedNode, pSettings, pSymbols, pDotNET );
		frm.MdiParent = this;
		frm.Show();
	}

	unsafe void ViewMemoryMenuItem_Click( object sender, EventArgs e )
	{
		Memory frm = null;

		if ( MainTreeView.SelectedNode == null )
		{
			return;
		}
		// Should never happen

		Debug.Assert( MainTreeView.SelectedNode.Tag != null );

		// Create new window with appropriate details

		if ( ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmMemory ) != NodeData.vmMemory )
		{
			return;
		}

		// Only file sections can specify a size to display

		frm = new Memory( pHelper, MainTreeView.SelectedNode, pSettings, pSymbols );
		frm.MdiParent = this;
		frm.Show();
	}

	unsafe void ViewDisassemblyMenuItem_Click( object sender, EventArgs e )
	{
		Disassembly frm2 = null;
		ILDisassembly frm1 = null;
		ILDisassembly frm = null;

		if ( MainTreeView.SelectedNode == null )
		{
			return;
		}
		// Should never happen

		Debug.Assert( MainTreeView.SelectedNode.Tag != null );

		// Create new window with appropriate details

		if ( ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmDisassembly ) != NodeData.vmDisassembly )
		{
			return;
		}

		// The window is chosen by node type. ntIL and ntNative nodes with NodeSize 0 open
		// ILDisassembly. Every other node with the disassembly bit, such as sections, code exports
		// and code symbols, opens the x64 Disassembly window on the node.
		if ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeType == tNodeType.ntIL && ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeSize == 0 )
		{
			frm = new ILDisassembly( pHelper, MainTreeView.SelectedNode, pSymbols, pSettings, pDotNET );
			frm.MdiParent = this;
			frm.Show();
		}
		else if ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeType == tNodeType.ntNative && ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeSize == 0 )
		{
			frm1 = new ILDisassembly( pHelper, MainTreeView.SelectedNode, pSymbols, pSettings, pDotNET );
			frm1.MdiParent = this;
			frm1.Show();
		}
		else
		{
			// Only file sections can specify a size to display

			frm2 = new Disassembly( pHelper, MainTreeView.SelectedNode, pSymbols, pSettings );
			frm2.MdiParent = this;
			frm2.Show();
		}
	}

	void ToolsScratchPadMenuItem_Click( object sender, EventArgs e )
	{
		ScratchPad frm = null;

		// Scratch pad windows need only settings and can be opened with no module loaded.
		frm = new ScratchPad( pSettings );
		frm.MdiParent = this;
		frm.Show();
	}

	void ToolsConfigureMenuItem_Click( object sender, EventArgs e )
	{
		Configure form = null;
		Form[] MdiChildWindows = null;
		Form Window = null;

		form = new Configure( pSettings );

		// Display the form - this will return after it has been closed

		if ( form.ShowDialog() == DialogResult.OK )
		{
			// Reload all the data - this will reflect any changed options

			BuildModuleIndex();

			// Ask child windows to recalculate their changeable strings

			MdiChildWindows = MdiChildren;

			foreach ( Form c in MdiChildWindows )
			{
				Window = c;
				// Refresh repaints each child window, so any change that child shows depends on
				// its own painting code.
				Window.Refresh();
			}

			// Redo status string

			if ( pSettings.UseRVAs )
			{
				MainStatusLabel1.Text = "Use RVAs";
			}
			else
			{
				MainStatusLabel1.Text = "Use VAs";
			}
		}

	}

	/// <summary>
	/// Rebuilds the Windows menu each time it opens. The fixed layout items come first, enabled
	/// only when child windows exist, followed by one item per child whose Tag holds that form.
	/// </summary>
	void WindowsMenuItem_DropDownOpening( object sender, EventArgs e )
	{
		Form[] WindowMDIChildren = null;
		ToolStripMenuItem WindowMenuItem = null;

		// Clear current item list

		WindowsMenuItem.DropDownItems.Clear();

		// Add menu items as necessary

		ToolStripItem[] WindowsMenuItems = { WindowCascadeMenuItem, WindowTileHorizontalMenuItem, WindowTileVerticalMenuItem, WindowArrangeAllMenuItem, WindowSeparator1, WindowCloseAllMenuItem, WindowSeparator2 };

		WindowsMenuItem.DropDownItems.AddRange( WindowsMenuItems );
		WindowCascadeMenuItem.Enabled = MdiChildren.Length > 0 ? true : false;
		WindowTileHorizontalMenuItem.Enabled = MdiChildren.Length > 0 ? true : false;
		WindowTileVerticalMenuItem.Enabled = MdiChildren.Length > 0 ? true : false;
		WindowArrangeAllMenuItem.Enabled = MdiChildren.Length > 0 ? true : false;
		WindowCloseAllMenuItem.Enabled = MdiChildren.Length > 0 ? true : false;

		// Dynamically add dropdown entry for each child window

		WindowMDIChildren = MdiChildren;

		foreach ( Form Window in WindowMDIChildren )
		{
			WindowMenuItem = new ToolStripMenuItem();
			WindowMenuItem.Enabled = true;
			WindowMenuItem.Size = new Size( 152, 22 );
			WindowMenuItem.Text = Window.Text;
			WindowMenuItem.Click += new System.EventHandler( this.WindowDynamicMenuItem_Click );
			WindowMenuItem.Tag = Window;

			WindowsMenuItem.DropDownItems.Add( WindowMenuItem );
		}
	}

	void WindowCascadeMenuItem_Click( object sender, EventArgs e )
	{
		LayoutMdi( MdiLayout.Cascade );
	}

	void WindowTileHorizontalMenuItem_Click( object sender, EventArgs e )
	{
		LayoutMdi( MdiLayout.TileHorizontal );
	}

	void WindowTileVerticalMenuItem_Click( object sender, EventArgs e )
	{
		LayoutMdi( MdiLayout.TileVertical );
	}

	void WindowArrangeAllMenuItem_Click( object sender, EventArgs e )
	{
		// ArrangeIcons lines up the icons of minimized child windows; open children keep their
		// places.
		LayoutMdi( MdiLayout.ArrangeIcons );
	}

	void WindowCloseAllMenuItem_Click( object sender, EventArgs e )
	{
		CloseAllWindows();
	}

	void WindowDynamicMenuItem_Click( object sender, EventArgs e )
	{
		Form Window = null;

		ToolStripMenuItem selected;

		selected = sender as ToolStripMenuItem;
		// The clicked item's Tag is the child form stored when the menu was built.
		Window = selected.Tag as Form;

		Window.BringToFront();

	}

	void HelpAboutMenuItem_Click( object sender, EventArgs e )
	{
		About form = null;

		form = new About( pSettings );

		// Display the form - this will return after it has been closed

		form.ShowDialog();
	}

	/// <summary>
	/// Recomputed each time the popup opens, with the same enable rules and captions as the View
	/// menu. Its items are wired to the same click handlers as the View items.
	/// </summary>
	unsafe void MainIndexPopupMenu_Opening( object sender, System.ComponentModel.CancelEventArgs e )
	{
		// Check whether items have a detail listing

		PopUpSearchIndexMenuItem.Enabled = ( pHelper != null ) ? true : false;
		PopUpSearchIndexFromMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null );
		PopUpDetailMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null && ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmDetail ) == NodeData.vmDetail );
		PopUpMemoryMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null && ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmMemory ) == NodeData.vmMemory );
		PopUpDisassemblyMenuItem.Enabled = ( pHelper != null && MainTreeView.SelectedNode != null && ( ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeViewSet & NodeData.vmDisassembly ) == NodeData.vmDisassembly );

		if ( MainTreeView.SelectedNode == null || MainTreeView.SelectedNode.Tag == null )
		{
			PopUpDetailMenuItem.Text = "Detail for";
			PopUpMemoryMenuItem.Text = "Memory for";
			PopUpDisassemblyMenuItem.Text = "Disassembly for";
			PopUpSearchIndexFromMenuItem.Text = "Search Index From...";
		}
		else
		{
			PopUpDetailMenuItem.Text = "Detail for " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString;
			PopUpMemoryMenuItem.Text = "Memory for " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString;
			PopUpDisassemblyMenuItem.Text = "Disassembly for " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString;
			PopUpSearchIndexFromMenuItem.Text = "Search Index From " + ( (NodeData)( MainTreeView.SelectedNode.Tag ) ).NodeString + "...";
		}
	}

	/// <summary>
	/// Opens the most specific view the node offers: disassembly first, then memory, then detail.
	/// For example, a code export (memory and disassembly) opens disassembly, and grouping nodes
	/// with no views do nothing.
	/// </summary>
	void MainTreeView_DoubleClick( object sender, EventArgs e )
	{
		TreeNode ActiveNode = null;
		NodeData DataNode = null;

		if ( MainTreeView.SelectedNode == null )
		{
			return;
		}

		ActiveNode = MainTreeView.SelectedNode;
		Debug.Assert( ActiveNode.Tag != null );
		DataNode = ActiveNode.Tag as NodeData;

		if ( ( DataNode.NodeViewSet & NodeData.vmDisassembly ) == NodeData.vmDisassembly )
		{
			ViewDisassemblyMenuItem_Click( sender, e );
		}
		else if ( ( DataNode.NodeViewSet & NodeData.vmMemory ) == NodeData.vmMemory )
		{
			ViewMemoryMenuItem_Click( sender, e );
		}
		else if ( ( DataNode.NodeViewSet & NodeData.vmDetail ) == NodeData.vmDetail )
		{
			ViewDetailMenuItem_Click( sender, e );
		}
	}

	/// <summary>
	/// Orders tree nodes by their text with the culture-sensitive String.Compare.
	/// </summary>
	private class SortNodesByNodeString : IComparer
	{
		int IComparer.Compare( Object Left, Object Right )
		{
			TreeNode Node1;

			TreeNode Node2 = null;

			// Get two nodes to compare

			Node1 = (TreeNode)Left;
			Node2 = (TreeNode)Right;

			// Do comparison and return value

			return String.Compare( Node1.Text, Node2.Text );
		}
	}
	/// <summary>
	/// Orders tree nodes by NodeData.NodeHelper in ascending order, returning -1, 0 or 1.
	/// </summary>
	private class SortNodesByNodeHelper : IComparer
	{
		int IComparer.Compare( Object Left, Object Right )
		{
			int Result;
			TreeNode Node1 = null;

			TreeNode Node2 = null;

			Result = 0;

			// Get two nodes to compare

			Node1 = (TreeNode)Left;
			Node2 = (TreeNode)Right;

			// Do comparison and return value

			if ( ( (NodeData)( Node1.Tag ) ).NodeHelper < ( (NodeData)( Node2.Tag ) ).NodeHelper )
			{
				Result = -1;
			}
			else if ( ( (NodeData)( Node1.Tag ) ).NodeHelper > ( (NodeData)( Node2.Tag ) ).NodeHelper )
			{
				Result = 1;
			}
			else
			{
				Result = 0;
			}

			return Result;
		}
	}
	#endregion
}
}
