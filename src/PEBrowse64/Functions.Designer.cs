namespace PEBrowse64
{
    partial class Functions
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.MenuStrip FunctionsMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem FunctionsEditMenu;
        private System.Windows.Forms.ToolStripMenuItem FunctionsCopyMenuItem;
        private System.Windows.Forms.TreeView FunctionsTreeView;
        private System.Windows.Forms.ToolStripMenuItem FunctionsDisassembleMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.FunctionsMenuStrip = new System.Windows.Forms.MenuStrip();
            this.FunctionsEditMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.FunctionsCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FunctionsDisassembleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FunctionsTreeView = new System.Windows.Forms.TreeView();
            this.FunctionsMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // FunctionsMenuStrip
            // 
            this.FunctionsMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FunctionsEditMenu});
            this.FunctionsMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.FunctionsMenuStrip.Name = "FunctionsMenuStrip";
            this.FunctionsMenuStrip.Size = new System.Drawing.Size(284, 24);
            this.FunctionsMenuStrip.TabIndex = 0;
            this.FunctionsMenuStrip.Text = "&Edit";
            this.FunctionsMenuStrip.Visible = false;
            // 
            // FunctionsEditMenu
            // 
            this.FunctionsEditMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FunctionsCopyMenuItem,
            this.FunctionsDisassembleMenuItem});
            this.FunctionsEditMenu.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.FunctionsEditMenu.MergeIndex = 1;
            this.FunctionsEditMenu.Name = "FunctionsEditMenu";
            this.FunctionsEditMenu.Size = new System.Drawing.Size(39, 20);
            this.FunctionsEditMenu.Text = "&Edit";
            this.FunctionsEditMenu.DropDownOpening += new System.EventHandler(this.FunctionsEditMenu_DropDownOpening);
            // 
            // FunctionsCopyMenuItem
            // 
            this.FunctionsCopyMenuItem.Name = "FunctionsCopyMenuItem";
            this.FunctionsCopyMenuItem.Size = new System.Drawing.Size(152, 22);
            this.FunctionsCopyMenuItem.Text = "&Copy";
            this.FunctionsCopyMenuItem.ToolTipText = "Copy display contents to the clipboard.";
            this.FunctionsCopyMenuItem.Click += new System.EventHandler(this.FunctionsCopyMenuItem_Click);
            // 
            // FunctionsDisassembleMenuItem
            // 
            this.FunctionsDisassembleMenuItem.Name = "FunctionsDisassembleMenuItem";
            this.FunctionsDisassembleMenuItem.Size = new System.Drawing.Size(152, 22);
            this.FunctionsDisassembleMenuItem.Text = "&Disassemble";
            this.FunctionsDisassembleMenuItem.ToolTipText = "Open a disassembly window at the selected item\'s address.";
            this.FunctionsDisassembleMenuItem.Click += new System.EventHandler(this.FunctionsDisassembleMenuItem_Click);
            // 
            // FunctionsTreeView
            // 
            this.FunctionsTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FunctionsTreeView.Location = new System.Drawing.Point(0, 24);
            this.FunctionsTreeView.Name = "FunctionsTreeView";
            this.FunctionsTreeView.Size = new System.Drawing.Size(284, 240);
            this.FunctionsTreeView.TabIndex = 1;
            this.FunctionsTreeView.DoubleClick += new System.EventHandler(this.FunctionsDisassembleMenuItem_Click);
            // 
            // Functions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.FunctionsTreeView);
            this.Controls.Add(this.FunctionsMenuStrip);
            this.MainMenuStrip = this.FunctionsMenuStrip;
            this.Name = "Functions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Functions";
            this.Deactivate += new System.EventHandler(this.Functions_Deactivate);
            this.Load += new System.EventHandler(this.Functions_Load);
            this.Shown += new System.EventHandler(this.Functions_Shown);
            this.Activated += new System.EventHandler(this.Functions_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Functions_FormClosing);
            this.FunctionsMenuStrip.ResumeLayout(false);
            this.FunctionsMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
