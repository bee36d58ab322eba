namespace PEBrowse64
{
    partial class ILDisassembly
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.MenuStrip ILDisassemblyMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem ILDisassemblyEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ILDisassemblyCopyMenuItem;
        private System.Windows.Forms.ListBox ILDisassemblyListBox;
        private System.Windows.Forms.ToolStripSeparator ILDisassemblyEditSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ILDisassemblyDisplayObjectCodeMenuItem;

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
            this.ILDisassemblyMenuStrip = new System.Windows.Forms.MenuStrip();
            this.ILDisassemblyEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ILDisassemblyCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ILDisassemblyEditSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ILDisassemblyDisplayObjectCodeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ILDisassemblyListBox = new System.Windows.Forms.ListBox();
            this.ILDisassemblyMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ILDisassemblyMenuStrip
            // 
            this.ILDisassemblyMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ILDisassemblyEditMenuItem});
            this.ILDisassemblyMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.ILDisassemblyMenuStrip.Name = "ILDisassemblyMenuStrip";
            this.ILDisassemblyMenuStrip.Size = new System.Drawing.Size(284, 24);
            this.ILDisassemblyMenuStrip.TabIndex = 0;
            this.ILDisassemblyMenuStrip.Text = "&Edit";
            this.ILDisassemblyMenuStrip.Visible = false;
            // 
            // ILDisassemblyEditMenuItem
            // 
            this.ILDisassemblyEditMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ILDisassemblyCopyMenuItem,
            this.ILDisassemblyEditSeparator1,
            this.ILDisassemblyDisplayObjectCodeMenuItem});
            this.ILDisassemblyEditMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.ILDisassemblyEditMenuItem.MergeIndex = 1;
            this.ILDisassemblyEditMenuItem.Name = "ILDisassemblyEditMenuItem";
            this.ILDisassemblyEditMenuItem.Size = new System.Drawing.Size(39, 20);
            this.ILDisassemblyEditMenuItem.Text = "&Edit";
            this.ILDisassemblyEditMenuItem.Click += new System.EventHandler(this.ILDisassemblyEditMenuItem_Click);
            // 
            // ILDisassemblyCopyMenuItem
            // 
            this.ILDisassemblyCopyMenuItem.Enabled = false;
            this.ILDisassemblyCopyMenuItem.Name = "ILDisassemblyCopyMenuItem";
            this.ILDisassemblyCopyMenuItem.Size = new System.Drawing.Size(181, 22);
            this.ILDisassemblyCopyMenuItem.Text = "&Copy";
            this.ILDisassemblyCopyMenuItem.ToolTipText = "Copy display contents to the clipboard.";
            this.ILDisassemblyCopyMenuItem.Click += new System.EventHandler(this.ILDisassemblyCopyMenuItem_Click);
            // 
            // ILDisassemblyEditSeparator1
            // 
            this.ILDisassemblyEditSeparator1.Name = "ILDisassemblyEditSeparator1";
            this.ILDisassemblyEditSeparator1.Size = new System.Drawing.Size(178, 6);
            // 
            // ILDisassemblyDisplayObjectCodeMenuItem
            // 
            this.ILDisassemblyDisplayObjectCodeMenuItem.Enabled = false;
            this.ILDisassemblyDisplayObjectCodeMenuItem.Name = "ILDisassemblyDisplayObjectCodeMenuItem";
            this.ILDisassemblyDisplayObjectCodeMenuItem.Size = new System.Drawing.Size(181, 22);
            this.ILDisassemblyDisplayObjectCodeMenuItem.Text = "Display &Object Code";
            this.ILDisassemblyDisplayObjectCodeMenuItem.ToolTipText = "Include bytecode in display contents.";
            this.ILDisassemblyDisplayObjectCodeMenuItem.Click += new System.EventHandler(this.ILDisassemblyDisplayObjectCodeMenuItem_Click);
            // 
            // ILDisassemblyListBox
            // 
            this.ILDisassemblyListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ILDisassemblyListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ILDisassemblyListBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ILDisassemblyListBox.FormattingEnabled = true;
            this.ILDisassemblyListBox.HorizontalScrollbar = true;
            this.ILDisassemblyListBox.ItemHeight = 14;
            this.ILDisassemblyListBox.Location = new System.Drawing.Point(0, 0);
            this.ILDisassemblyListBox.Name = "ILDisassemblyListBox";
            this.ILDisassemblyListBox.Size = new System.Drawing.Size(284, 256);
            this.ILDisassemblyListBox.TabIndex = 1;
            this.ILDisassemblyListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ILDisassemblyListBox_DrawItem);
            this.ILDisassemblyListBox.DoubleClick += new System.EventHandler(this.ILDisassemblyListBox_DoubleClick);
            // 
            // ILDisassembly
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.ILDisassemblyListBox);
            this.Controls.Add(this.ILDisassemblyMenuStrip);
            this.MainMenuStrip = this.ILDisassemblyMenuStrip;
            this.Name = "ILDisassembly";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ILDisassembly";
            this.Deactivate += new System.EventHandler(this.ILDisassembly_Deactivate);
            this.Load += new System.EventHandler(this.ILDisassembly_Load);
            this.Shown += new System.EventHandler(this.ILDisassembly_Shown);
            this.Activated += new System.EventHandler(this.ILDisassembly_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ILDisassembly_FormClosing);
            this.ILDisassemblyMenuStrip.ResumeLayout(false);
            this.ILDisassemblyMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
