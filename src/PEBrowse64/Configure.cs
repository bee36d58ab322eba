/*
 * Shows a fixed-size dialog that edits a caller-owned Settings object across Environment,
 * Disassembly and Memory tabs. On Load it copies the settings into the controls, and Apply copies
 * them back, calls SaveSettings and closes. Defaults resets the object, saves it and closes
 * without reading any control. The font and color buttons write into the Settings as soon as a
 * choice is made, so those edits stay in the shared object even when Cancel is pressed afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace PEBrowse64 {
	public class Configure : System.Windows.Forms.Form {
		private System.Windows.Forms.TabControl ConfigureTabControl;
		private System.Windows.Forms.TabPage EnvironmentTabPage;
		private System.Windows.Forms.TabPage DisassemblyTabPage;
		private System.Windows.Forms.Button ApplyButton;
		private System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Button DefaultsButton;
		private System.Windows.Forms.TabPage MemoryTabPage;
		private System.Windows.Forms.CheckBox UseUppercaseCheckBox;
		private System.Windows.Forms.CheckBox DisplayObjCodeCheckBox;
		private System.Windows.Forms.CheckBox EmbedSymbolsCheckBox;
		private System.Windows.Forms.CheckBox UseRVACheckBox;
		private System.Windows.Forms.NumericUpDown MaxMemoryDumpUpDown;
		private System.Windows.Forms.Label MaximumDumpBytesLabel;
		private System.Windows.Forms.Button CallColorButton;
		private System.Windows.Forms.Label SelectColorLabel;
		private System.Windows.Forms.Button ReturnColorButton;
		private System.Windows.Forms.Button JumpColorButton;
		private System.Windows.Forms.Button NonCodeButton;
		private System.Windows.Forms.GroupBox SortByGroupBox;
		private System.Windows.Forms.RadioButton SortByNameRadioButton;
		private System.Windows.Forms.RadioButton SortByAddressRadioButton;
		private System.Windows.Forms.Button DisplayFontBbutton;
		private System.Windows.Forms.FontDialog ConfigureFontDialog;
		private System.Windows.Forms.CheckBox RecursiveAnalysisCheckBox;
		private System.Windows.Forms.Label MaxInstrLabel;
		private System.Windows.Forms.NumericUpDown MaxInstrNumericUpDown;
		private System.Windows.Forms.CheckBox DisplayUndecoratedNamesCheckBox;
		private System.Windows.Forms.NumericUpDown MaxHistoryNumericUpDown;
		private System.Windows.Forms.Label MaxHistoryLabel;
		private System.Windows.Forms.Button HighlightRegisterButton;
		private System.Windows.Forms.Label HighLightedRegisterLabel;
		private System.Windows.Forms.Button JumpTargetColorButton;
		private System.Windows.Forms.Label JumpTargetColorLabel;
		private System.Windows.Forms.RadioButton SortByClassnameRadioButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Caller's Settings object, held by reference: every handler reads and writes it directly,
		/// so changes show in the caller's copy without any return value.
		/// </summary>
		private Settings pSettings=null;
		public Configure(Settings pMainSettings)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			pSettings=pMainSettings;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.ConfigureTabControl = new System.Windows.Forms.TabControl();
			this.EnvironmentTabPage = new System.Windows.Forms.TabPage();
			this.MaxHistoryLabel = new System.Windows.Forms.Label();
			this.MaxHistoryNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.DisplayUndecoratedNamesCheckBox = new System.Windows.Forms.CheckBox();
			this.DisplayFontBbutton = new System.Windows.Forms.Button();
			this.SortByGroupBox = new System.Windows.Forms.GroupBox();
			this.SortByClassnameRadioButton = new System.Windows.Forms.RadioButton();
			this.SortByAddressRadioButton = new System.Windows.Forms.RadioButton();
			this.SortByNameRadioButton = new System.Windows.Forms.RadioButton();
			this.UseRVACheckBox = new System.Windows.Forms.CheckBox();
			this.DisassemblyTabPage = new System.Windows.Forms.TabPage();
			this.JumpTargetColorButton = new System.Windows.Forms.Button();
			this.JumpTargetColorLabel = new System.Windows.Forms.Label();
			this.HighlightRegisterButton = new System.Windows.Forms.Button();
			this.HighLightedRegisterLabel = new System.Windows.Forms.Label();
			this.MaxInstrLabel = new System.Windows.Forms.Label();
			this.MaxInstrNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.RecursiveAnalysisCheckBox = new System.Windows.Forms.CheckBox();
			this.NonCodeButton = new System.Windows.Forms.Button();
			this.ReturnColorButton = new System.Windows.Forms.Button();
			this.JumpColorButton = new System.Windows.Forms.Button();
			this.CallColorButton = new System.Windows.Forms.Button();
			this.SelectColorLabel = new System.Windows.Forms.Label();
			this.EmbedSymbolsCheckBox = new System.Windows.Forms.CheckBox();
			this.UseUppercaseCheckBox = new System.Windows.Forms.CheckBox();
			this.DisplayObjCodeCheckBox = new System.Windows.Forms.CheckBox();
			this.MemoryTabPage = new System.Windows.Forms.TabPage();
			this.MaximumDumpBytesLabel = new System.Windows.Forms.Label();
			this.MaxMemoryDumpUpDown = new System.Windows.Forms.NumericUpDown();
			this.ApplyButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.DefaultsButton = new System.Windows.Forms.Button();
			this.ConfigureFontDialog = new System.Windows.Forms.FontDialog();
			this.ConfigureTabControl.SuspendLayout();
			this.EnvironmentTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxHistoryNumericUpDown)).BeginInit();
			this.SortByGroupBox.SuspendLayout();
			this.DisassemblyTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxInstrNumericUpDown)).BeginInit();
			this.MemoryTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxMemoryDumpUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// ConfigureTabControl
			// 
			this.ConfigureTabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
							 this.EnvironmentTabPage,
							 this.DisassemblyTabPage,
							 this.MemoryTabPage});
			this.ConfigureTabControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.ConfigureTabControl.Location = new System.Drawing.Point(0, 0);
			this.ConfigureTabControl.Name = "ConfigureTabControl";
			this.ConfigureTabControl.SelectedIndex = 0;
			this.ConfigureTabControl.Size = new System.Drawing.Size(452, 365);
			this.ConfigureTabControl.TabIndex = 0;
			// 
			// EnvironmentTabPage
			// 
			this.EnvironmentTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
							 this.MaxHistoryLabel,
							 this.MaxHistoryNumericUpDown,
							 this.DisplayUndecoratedNamesCheckBox,
							 this.DisplayFontBbutton,
							 this.SortByGroupBox,
							 this.UseRVACheckBox});
			this.EnvironmentTabPage.Location = new System.Drawing.Point(4, 22);
			this.EnvironmentTabPage.Name = "EnvironmentTabPage";
			this.EnvironmentTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.EnvironmentTabPage.Size = new System.Drawing.Size(444, 339);
			this.EnvironmentTabPage.TabIndex = 0;
			this.EnvironmentTabPage.Text = "Environment";
			this.EnvironmentTabPage.UseVisualStyleBackColor = true;
			// 
			// MaxHistoryLabel
			// 
			this.MaxHistoryLabel.AutoSize = true;
			this.MaxHistoryLabel.Location = new System.Drawing.Point(144, 217);
			this.MaxHistoryLabel.Name = "MaxHistoryLabel";
			this.MaxHistoryLabel.Size = new System.Drawing.Size(182, 13);
			this.MaxHistoryLabel.TabIndex = 5;
			this.MaxHistoryLabel.Text = "Maximum items in recent modules list.";
			// 
			// MaxHistoryNumericUpDown
			// 
			this.MaxHistoryNumericUpDown.Location = new System.Drawing.Point(93, 210);
			this.MaxHistoryNumericUpDown.Minimum = new System.Decimal(new int[] {
																					1,
																					0,
																					0,
																					0});
			this.MaxHistoryNumericUpDown.Name = "MaxHistoryNumericUpDown";
			this.MaxHistoryNumericUpDown.Size = new System.Drawing.Size(45, 20);
			this.MaxHistoryNumericUpDown.TabIndex = 4;
			this.MaxHistoryNumericUpDown.Value = new System.Decimal(new int[] {
																				  1,
																				  0,
																				  0,
																				  0});
			// 
			// DisplayUndecoratedNamesCheckBox
			// 
			this.DisplayUndecoratedNamesCheckBox.AutoSize = true;
			this.DisplayUndecoratedNamesCheckBox.Location = new System.Drawing.Point(94, 72);
			this.DisplayUndecoratedNamesCheckBox.Name = "DisplayUndecoratedNamesCheckBox";
			this.DisplayUndecoratedNamesCheckBox.Size = new System.Drawing.Size(231, 17);
			this.DisplayUndecoratedNamesCheckBox.TabIndex = 1;
			this.DisplayUndecoratedNamesCheckBox.Text = "Display undecorated debug symbol names?";
			this.DisplayUndecoratedNamesCheckBox.UseVisualStyleBackColor = true;
			// 
			// DisplayFontBbutton
			// 
			this.DisplayFontBbutton.Location = new System.Drawing.Point(125, 169);
			this.DisplayFontBbutton.Name = "DisplayFontBbutton";
			this.DisplayFontBbutton.Size = new System.Drawing.Size(87, 23);
			this.DisplayFontBbutton.TabIndex = 3;
			this.DisplayFontBbutton.Text = "Display Font...";
			this.DisplayFontBbutton.UseVisualStyleBackColor = true;
			this.DisplayFontBbutton.Click += new System.EventHandler(this.DisplayFontBbutton_Click);
			// 
			// SortByGroupBox
			// 
			this.SortByGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
							 this.SortByClassnameRadioButton,
							 this.SortByAddressRadioButton,
							 this.SortByNameRadioButton});
			this.SortByGroupBox.Location = new System.Drawing.Point(73, 101);
			this.SortByGroupBox.Name = "SortByGroupBox";
			this.SortByGroupBox.Size = new System.Drawing.Size(298, 47);
			this.SortByGroupBox.TabIndex = 2;
			this.SortByGroupBox.TabStop = false;
			this.SortByGroupBox.Text = "Sort export, import && debug symbols by:";
			// 
			// SortByClassnameRadioButton
			// 
			this.SortByClassnameRadioButton.AutoSize = true;
			this.SortByClassnameRadioButton.Location = new System.Drawing.Point(154, 19);
			this.SortByClassnameRadioButton.Name = "SortByClassnameRadioButton";
			this.SortByClassnameRadioButton.Size = new System.Drawing.Size(137, 17);
			this.SortByClassnameRadioButton.TabIndex = 2;
			this.SortByClassnameRadioButton.TabStop = true;
			this.SortByClassnameRadioButton.Text = "Classname (debug only)";
			this.SortByClassnameRadioButton.UseVisualStyleBackColor = true;
			// 
			// SortByAddressRadioButton
			// 
			this.SortByAddressRadioButton.AutoSize = true;
			this.SortByAddressRadioButton.Location = new System.Drawing.Point(77, 19);
			this.SortByAddressRadioButton.Name = "SortByAddressRadioButton";
			this.SortByAddressRadioButton.Size = new System.Drawing.Size(63, 17);
			this.SortByAddressRadioButton.TabIndex = 1;
			this.SortByAddressRadioButton.Text = "Address";
			this.SortByAddressRadioButton.UseVisualStyleBackColor = true;
			this.SortByAddressRadioButton.Click += new System.EventHandler(this.SortByAddressRadioButton_Click);
			// 
			// SortByNameRadioButton
			// 
			this.SortByNameRadioButton.AutoSize = true;
			this.SortByNameRadioButton.Checked = true;
			this.SortByNameRadioButton.Location = new System.Drawing.Point(10, 19);
			this.SortByNameRadioButton.Name = "SortByNameRadioButton";
			this.SortByNameRadioButton.Size = new System.Drawing.Size(53, 17);
			this.SortByNameRadioButton.TabIndex = 0;
			this.SortByNameRadioButton.TabStop = true;
			this.SortByNameRadioButton.Text = "Name";
			this.SortByNameRadioButton.UseVisualStyleBackColor = true;
			this.SortByNameRadioButton.Click += new System.EventHandler(this.SortByNameRadioButton_Click);
			// 
			// UseRVACheckBox
			// 
			this.UseRVACheckBox.AutoSize = true;
			this.UseRVACheckBox.Location = new System.Drawing.Point(93, 46);
			this.UseRVACheckBox.Name = "UseRVACheckBox";
			this.UseRVACheckBox.Size = new System.Drawing.Size(162, 17);
			this.UseRVACheckBox.TabIndex = 0;
			this.UseRVACheckBox.Text = "Display RVAs in symbol lists?";
			this.UseRVACheckBox.UseVisualStyleBackColor = true;
			// 
			// DisassemblyTabPage
			// 
			this.DisassemblyTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
							 this.JumpTargetColorButton,
							 this.JumpTargetColorLabel,
							 this.HighlightRegisterButton,
							 this.HighLightedRegisterLabel,
							 this.MaxInstrLabel,
							 this.MaxInstrNumericUpDown,
							 this.RecursiveAnalysisCheckBox,
							 this.NonCodeButton,
							 this.ReturnColorButton,
							 this.JumpColorButton,
							 this.CallColorButton,
							 this.SelectColorLabel,
							 this.EmbedSymbolsCheckBox,
							 this.UseUppercaseCheckBox,
							 this.DisplayObjCodeCheckBox});
			this.DisassemblyTabPage.Location = new System.Drawing.Point(4, 22);
			this.DisassemblyTabPage.Name = "DisassemblyTabPage";
			this.DisassemblyTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.DisassemblyTabPage.Size = new System.Drawing.Size(444, 339);
			this.DisassemblyTabPage.TabIndex = 1;
			this.DisassemblyTabPage.Text = "Disassembly";
			this.DisassemblyTabPage.UseVisualStyleBackColor = true;
			// 
			// JumpTargetColorButton
			// 
			this.JumpTargetColorButton.Location = new System.Drawing.Point(269, 268);
			this.JumpTargetColorButton.Name = "JumpTargetColorButton";
			this.JumpTargetColorButton.Size = new System.Drawing.Size(75, 23);
			this.JumpTargetColorButton.TabIndex = 14;
			this.JumpTargetColorButton.Text = "Jump Target";
			this.JumpTargetColorButton.UseVisualStyleBackColor = true;
			this.JumpTargetColorButton.Click += new System.EventHandler(this.JumpTargetColorButton_Click);
			// 
			// JumpTargetColorLabel
			// 
			this.JumpTargetColorLabel.AutoSize = true;
			this.JumpTargetColorLabel.Location = new System.Drawing.Point(59, 273);
			this.JumpTargetColorLabel.Name = "JumpTargetColorLabel";
			this.JumpTargetColorLabel.Size = new System.Drawing.Size(204, 13);
			this.JumpTargetColorLabel.TabIndex = 13;
			this.JumpTargetColorLabel.Text = "Highlighted jump target background color:";
			// 
			// HighlightRegisterButton
			// 
			this.HighlightRegisterButton.Location = new System.Drawing.Point(269, 239);
			this.HighlightRegisterButton.Name = "HighlightRegisterButton";
			this.HighlightRegisterButton.Size = new System.Drawing.Size(75, 23);
			this.HighlightRegisterButton.TabIndex = 12;
			this.HighlightRegisterButton.Text = "Register";
			this.HighlightRegisterButton.UseVisualStyleBackColor = true;
			this.HighlightRegisterButton.Click += new System.EventHandler(this.HighlightRegisterButton_Click);
			// 
			// HighLightedRegisterLabel
			// 
			this.HighLightedRegisterLabel.AutoSize = true;
			this.HighLightedRegisterLabel.Location = new System.Drawing.Point(59, 244);
			this.HighLightedRegisterLabel.Name = "HighLightedRegisterLabel";
			this.HighLightedRegisterLabel.Size = new System.Drawing.Size(186, 13);
			this.HighLightedRegisterLabel.TabIndex = 11;
			this.HighLightedRegisterLabel.Text = "Highlighted register background color:";
			// 
			// MaxInstrLabel
			// 
			this.MaxInstrLabel.AutoSize = true;
			this.MaxInstrLabel.Location = new System.Drawing.Point(114, 149);
			this.MaxInstrLabel.Name = "MaxInstrLabel";
			this.MaxInstrLabel.Size = new System.Drawing.Size(157, 13);
			this.MaxInstrLabel.TabIndex = 10;
			this.MaxInstrLabel.Text = "Max. instructions in linear mode:";
			// 
			// MaxInstrNumericUpDown
			// 
			this.MaxInstrNumericUpDown.Location = new System.Drawing.Point(277, 142);
			this.MaxInstrNumericUpDown.Maximum = new System.Decimal(new int[] {
																				  100000,
																				  0,
																				  0,
																				  0});
			this.MaxInstrNumericUpDown.Name = "MaxInstrNumericUpDown";
			this.MaxInstrNumericUpDown.Size = new System.Drawing.Size(55, 20);
			this.MaxInstrNumericUpDown.TabIndex = 4;
			// 
			// RecursiveAnalysisCheckBox
			// 
			this.RecursiveAnalysisCheckBox.AutoSize = true;
			this.RecursiveAnalysisCheckBox.Location = new System.Drawing.Point(112, 122);
			this.RecursiveAnalysisCheckBox.Name = "RecursiveAnalysisCheckBox";
			this.RecursiveAnalysisCheckBox.Size = new System.Drawing.Size(272, 17);
			this.RecursiveAnalysisCheckBox.TabIndex = 3;
			this.RecursiveAnalysisCheckBox.Text = "Use recursive analysis mode instead of linear mode?";
			this.RecursiveAnalysisCheckBox.UseVisualStyleBackColor = true;
			// 
			// NonCodeButton
			// 
			this.NonCodeButton.Location = new System.Drawing.Point(312, 207);
			this.NonCodeButton.Name = "NonCodeButton";
			this.NonCodeButton.Size = new System.Drawing.Size(75, 23);
			this.NonCodeButton.TabIndex = 9;
			this.NonCodeButton.Text = "Not Code";
			this.NonCodeButton.UseVisualStyleBackColor = true;
			this.NonCodeButton.Click += new System.EventHandler(this.NonCodeButton_Click);
			// 
			// ReturnColorButton
			// 
			this.ReturnColorButton.Location = new System.Drawing.Point(227, 207);
			this.ReturnColorButton.Name = "ReturnColorButton";
			this.ReturnColorButton.Size = new System.Drawing.Size(75, 23);
			this.ReturnColorButton.TabIndex = 8;
			this.ReturnColorButton.Text = "Return";
			this.ReturnColorButton.UseVisualStyleBackColor = true;
			this.ReturnColorButton.Click += new System.EventHandler(this.ReturnColorButton_Click);
			// 
			// JumpColorButton
			// 
			this.JumpColorButton.Location = new System.Drawing.Point(142, 207);
			this.JumpColorButton.Name = "JumpColorButton";
			this.JumpColorButton.Size = new System.Drawing.Size(75, 23);
			this.JumpColorButton.TabIndex = 7;
			this.JumpColorButton.Text = "Jump";
			this.JumpColorButton.UseVisualStyleBackColor = true;
			this.JumpColorButton.Click += new System.EventHandler(this.JumpColorButton_Click);
			// 
			// CallColorButton
			// 
			this.CallColorButton.Location = new System.Drawing.Point(57, 207);
			this.CallColorButton.Name = "CallColorButton";
			this.CallColorButton.Size = new System.Drawing.Size(75, 23);
			this.CallColorButton.TabIndex = 6;
			this.CallColorButton.Text = "Call";
			this.CallColorButton.UseVisualStyleBackColor = true;
			this.CallColorButton.Click += new System.EventHandler(this.CallColorButton_Click);
			// 
			// SelectColorLabel
			// 
			this.SelectColorLabel.AutoSize = true;
			this.SelectColorLabel.Location = new System.Drawing.Point(112, 180);
			this.SelectColorLabel.Name = "SelectColorLabel";
			this.SelectColorLabel.Size = new System.Drawing.Size(207, 13);
			this.SelectColorLabel.TabIndex = 5;
			this.SelectColorLabel.Text = "Select display color for instructions of type:";
			// 
			// EmbedSymbolsCheckBox
			// 
			this.EmbedSymbolsCheckBox.AutoSize = true;
			this.EmbedSymbolsCheckBox.Location = new System.Drawing.Point(112, 99);
			this.EmbedSymbolsCheckBox.Name = "EmbedSymbolsCheckBox";
			this.EmbedSymbolsCheckBox.Size = new System.Drawing.Size(220, 17);
			this.EmbedSymbolsCheckBox.TabIndex = 2;
			this.EmbedSymbolsCheckBox.Text = "Embed symbols in the instruction display?";
			this.EmbedSymbolsCheckBox.UseVisualStyleBackColor = true;
			// 
			// UseUppercaseCheckBox
			// 
			this.UseUppercaseCheckBox.AutoSize = true;
			this.UseUppercaseCheckBox.Location = new System.Drawing.Point(112, 76);
			this.UseUppercaseCheckBox.Name = "UseUppercaseCheckBox";
			this.UseUppercaseCheckBox.Size = new System.Drawing.Size(186, 17);
			this.UseUppercaseCheckBox.TabIndex = 1;
			this.UseUppercaseCheckBox.Text = "Display instructions in uppercase?";
			this.UseUppercaseCheckBox.UseVisualStyleBackColor = true;
			// 
			// DisplayObjCodeCheckBox
			// 
			this.DisplayObjCodeCheckBox.AutoSize = true;
			this.DisplayObjCodeCheckBox.Location = new System.Drawing.Point(112, 53);
			this.DisplayObjCodeCheckBox.Name = "DisplayObjCodeCheckBox";
			this.DisplayObjCodeCheckBox.Size = new System.Drawing.Size(125, 17);
			this.DisplayObjCodeCheckBox.TabIndex = 0;
			this.DisplayObjCodeCheckBox.Text = "Display object code?";
			this.DisplayObjCodeCheckBox.UseVisualStyleBackColor = true;
			// 
			// MemoryTabPage
			// 
			this.MemoryTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
							 this.MaximumDumpBytesLabel,
							 this.MaxMemoryDumpUpDown});
			this.MemoryTabPage.Location = new System.Drawing.Point(4, 22);
			this.MemoryTabPage.Name = "MemoryTabPage";
			this.MemoryTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.MemoryTabPage.Size = new System.Drawing.Size(444, 339);
			this.MemoryTabPage.TabIndex = 2;
			this.MemoryTabPage.Text = "Memory";
			this.MemoryTabPage.UseVisualStyleBackColor = true;
			// 
			// MaximumDumpBytesLabel
			// 
			this.MaximumDumpBytesLabel.AutoSize = true;
			this.MaximumDumpBytesLabel.Location = new System.Drawing.Point(36, 62);
			this.MaximumDumpBytesLabel.Name = "MaximumDumpBytesLabel";
			this.MaximumDumpBytesLabel.Size = new System.Drawing.Size(277, 13);
			this.MaximumDumpBytesLabel.TabIndex = 1;
			this.MaximumDumpBytesLabel.Text = "Maximum amount of bytes to display (16 byte increments):";
			// 
			// MaxMemoryDumpUpDown
			// 
			this.MaxMemoryDumpUpDown.Increment = new System.Decimal(new int[] {
																				  16,
																				  0,
																				  0,
																				  0});
			this.MaxMemoryDumpUpDown.Location = new System.Drawing.Point(319, 55);
			this.MaxMemoryDumpUpDown.Maximum = new System.Decimal(new int[] {
																				int.MaxValue,
																				0,
																				0,
																				0});
			this.MaxMemoryDumpUpDown.Name = "MaxMemoryDumpUpDown";
			this.MaxMemoryDumpUpDown.Size = new System.Drawing.Size(64, 20);
			this.MaxMemoryDumpUpDown.TabIndex = 0;
			this.MaxMemoryDumpUpDown.Value = new System.Decimal(new int[] {
																			 256,
																			 0,
																			 0,
																			 0});
			// 
			// ApplyButton
			// 
			this.ApplyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ApplyButton.Location = new System.Drawing.Point(66, 371);
			this.ApplyButton.Name = "ApplyButton";
			this.ApplyButton.Size = new System.Drawing.Size(75, 23);
			this.ApplyButton.TabIndex = 1;
			this.ApplyButton.Text = "Apply";
			this.ApplyButton.UseVisualStyleBackColor = true;
			this.ApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
			// 
			// CancelButton
			// 
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Location = new System.Drawing.Point(189, 371);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(75, 23);
			this.CancelButton.TabIndex = 2;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// DefaultsButton
			// 
			this.DefaultsButton.Location = new System.Drawing.Point(312, 371);
			this.DefaultsButton.Name = "DefaultsButton";
			this.DefaultsButton.Size = new System.Drawing.Size(75, 23);
			this.DefaultsButton.TabIndex = 3;
			this.DefaultsButton.Text = "Defaults";
			this.DefaultsButton.UseVisualStyleBackColor = true;
			this.DefaultsButton.Click += new System.EventHandler(this.DefaultsButton_Click);
			// 
			// Configure
			// 
			this.AcceptButton = this.ApplyButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(452, 406);
			this.Controls.Add(this.DefaultsButton);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.ApplyButton);
			this.Controls.Add(this.ConfigureTabControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Configure";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configure ";
			this.Load += new System.EventHandler(this.Configure_Load);
			this.ConfigureTabControl.ResumeLayout(false);
			this.EnvironmentTabPage.ResumeLayout(false);
			this.EnvironmentTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxHistoryNumericUpDown)).EndInit();
			this.SortByGroupBox.ResumeLayout(false);
			this.SortByGroupBox.PerformLayout();
			this.DisassemblyTabPage.ResumeLayout(false);
			this.DisassemblyTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxInstrNumericUpDown)).EndInit();
			this.MemoryTabPage.ResumeLayout(false);
			this.MemoryTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxMemoryDumpUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Uses the basic palette only (AllowFullOpen is false) and starts on the current color.
		/// Any result but OK returns the original, so callers can assign the result without
		/// checking.
		/// </summary>
		private Color HandleColorDialog(Color OriginalColor) {

			/* show ColorDialog and return the chosen color, or the original one if cancelled */

			ColorDialog DisplayColorDialog=null;
			DisplayColorDialog = new ColorDialog();
			DisplayColorDialog.AllowFullOpen=false;
			DisplayColorDialog.Color=OriginalColor;

			if(DisplayColorDialog.ShowDialog()==DialogResult.OK) {
				return DisplayColorDialog.Color;
			}
			else {
				return OriginalColor;
			}
		}
		/// <summary>
		/// The designer title "Configure " gets ProgramName appended, giving for example "Configure
		/// " plus the program's name. NumericUpDown.Value throws if a stored value is outside the
		/// control's range: MaxHistory must be 1 to 100 (Minimum 1, default Maximum),
		/// MaxInstructions 0 to 100000, and MaxMemoryDump at most int.MaxValue.
		/// </summary>
		private void Configure_Load(object sender, System.EventArgs e)
		{

			StringBuilder pTitle = new StringBuilder(this.Text);
			pTitle.Append(pSettings.ProgramName);
			this.Text = pTitle.ToString();

			UseRVACheckBox.Checked=pSettings.UseRVAs;
			DisplayUndecoratedNamesCheckBox.Checked=pSettings.DisplayUndecoratedName;
			// SortSymbolsBy 0 selects Name and 1 selects Address; any other value, including
			// negatives, falls through to Classname.
			if(pSettings.SortSymbolsBy==0) {
				SortByNameRadioButton.Checked=true;
				SortByAddressRadioButton.Checked=false;
				SortByClassnameRadioButton.Checked=false;
			}
			else if(pSettings.SortSymbolsBy==1) {
				SortByNameRadioButton.Checked=false;
				SortByAddressRadioButton.Checked=true;
				SortByClassnameRadioButton.Checked=false;
			}
			else {
				SortByNameRadioButton.Checked=false;
				SortByAddressRadioButton.Checked=false;
				SortByClassnameRadioButton.Checked=true;
			}
			decimal dMaxHistory = pSettings.MaxHistory;
			MaxHistoryNumericUpDown.Value=dMaxHistory;

			DisplayObjCodeCheckBox.Checked=pSettings.DisplayObjCode;
			UseUppercaseCheckBox.Checked=pSettings.UseUppercase;
			EmbedSymbolsCheckBox.Checked=pSettings.EmbedSymbols;
			RecursiveAnalysisCheckBox.Checked=pSettings.RecursiveAnalysis;
			decimal dMaxInstr = pSettings.MaxInstructions;
			MaxInstrNumericUpDown.Value=dMaxInstr;

			decimal dMaxMemoryDump = pSettings.MaxMemoryDump;
			MaxMemoryDumpUpDown.Value=dMaxMemoryDump;
		}
		/// <summary>
		/// Radio buttons in one group box already exclude each other. This handler only forces Name
		/// off when Address is clicked and leaves Classname to that automatic behaviour.
		/// </summary>
		private void SortByAddressRadioButton_Click(object sender, System.EventArgs e)
		{
			SortByNameRadioButton.Checked = (SortByAddressRadioButton.Checked) ? false : true;
		}
		private void SortByNameRadioButton_Click(object sender, System.EventArgs e)
		{
			SortByAddressRadioButton.Checked = (SortByNameRadioButton.Checked) ? false : true;
		}
		/// <summary>
		/// The dialog starts on the stored font, and any result except Cancel stores its name and
		/// size at once.
		/// </summary>
		private void DisplayFontBbutton_Click(object sender, System.EventArgs e)
		{
			ConfigureFontDialog.Font = new Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);
			if(ConfigureFontDialog.ShowDialog()!=DialogResult.Cancel) {
				pSettings.DisplayFontName=ConfigureFontDialog.Font.Name;
				pSettings.DisplayFontSize=ConfigureFontDialog.Font.Size;
			}
		}
		/// <summary>
		/// Each color handler follows the same pattern: the current color seeds the picker and the
		/// result goes straight back, unchanged if the picker was cancelled.
		/// </summary>
		private void CallColorButton_Click(object sender, System.EventArgs e)
		{
			Color NewColor = HandleColorDialog(pSettings.CallColor);
			pSettings.CallColor=NewColor;

		}
		private void JumpColorButton_Click(object sender, System.EventArgs e)
		{
			Color NewColor = HandleColorDialog(pSettings.JumpColor);
			pSettings.JumpColor=NewColor;
		}
		private void ReturnColorButton_Click(object sender, System.EventArgs e)
		{
			Color NewColor = HandleColorDialog(pSettings.ReturnColor);
			pSettings.ReturnColor=NewColor;
		}
		private void NonCodeButton_Click(object sender, System.EventArgs e)
		{
			Color NewColor = HandleColorDialog(pSettings.NonCodeColor);
			pSettings.NonCodeColor=NewColor;
		}

		private void HighlightRegisterButton_Click(object sender, System.EventArgs e)
		{
			Color NewColor = HandleColorDialog(pSettings.HighlightRegisterColor);
			pSettings.HighlightRegisterColor=NewColor;
		}

		private void JumpTargetColorButton_Click(object sender, System.EventArgs e)
		{
			Color NewColor = HandleColorDialog(pSettings.HighlightJumpTargetColor);
			pSettings.HighlightJumpTargetColor=NewColor;		
		}

		/// <summary>
		/// Reverses the Load mapping: Name gives 0, Address gives 1, and otherwise 2.
		/// </summary>
		private void ApplyButton_Click(object sender, System.EventArgs e)
		{
			pSettings.UseRVAs=UseRVACheckBox.Checked;
			pSettings.DisplayUndecoratedName=DisplayUndecoratedNamesCheckBox.Checked;
			if(SortByNameRadioButton.Checked) {
				pSettings.SortSymbolsBy=0;
			}
			else if(SortByAddressRadioButton.Checked) {
				pSettings.SortSymbolsBy=1;
			}
			else {
				pSettings.SortSymbolsBy=2;
			}

			decimal dMaxHistory = MaxHistoryNumericUpDown.Value;
			// The controls use no decimal places, so these casts see whole numbers. MaxHistory is
			// at least 1 because of the control's Minimum.
			pSettings.MaxHistory=(int)dMaxHistory;

			pSettings.DisplayObjCode=DisplayObjCodeCheckBox.Checked;
			pSettings.UseUppercase=UseUppercaseCheckBox.Checked;
			pSettings.EmbedSymbols=EmbedSymbolsCheckBox.Checked;
			pSettings.RecursiveAnalysis=RecursiveAnalysisCheckBox.Checked;
			pSettings.MaxInstructions=decimal.ToInt32(MaxInstrNumericUpDown.Value);

			decimal dMaxMemoryDump = MaxMemoryDumpUpDown.Value;
			// The value fits a uint because the control allows 0 to int.MaxValue. The 16-byte
			// Increment only affects the arrow keys, so typed values need not be multiples of 16.
			pSettings.MaxMemoryDump=(uint)dMaxMemoryDump;

			// Saving happens before Close, so the settings are stored by the time ShowDialog
			// returns OK.
			pSettings.SaveSettings();

			Close();
		}

		/// <summary>
		/// Font and color edits already written to pSettings are not reverted here.
		/// </summary>
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Whatever is in the controls is discarded. This button has no DialogResult, so closing a
		/// modal dialog this way returns Cancel even though the defaults were saved.
		/// </summary>
		private void DefaultsButton_Click(object sender, System.EventArgs e)
		{
			pSettings.SetDefaults();
			pSettings.SaveSettings();
			Close();
		}
	}
}
