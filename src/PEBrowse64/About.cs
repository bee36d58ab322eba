/*
 * An About dialog that shows the program name taken from a shared Settings object, with a
 * clickable link. The constructor builds the controls and stores the Settings reference.
 * About_Load later reads ProgramName from it for both the title bar and the bold label, so the
 * reference must be non-null by the time the form loads. If construction throws, the finally block
 * disposes the base form at once. The OK button serves as both accept and cancel button and
 * returns DialogResult.Cancel.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace PEBrowse64
{
	//===================================================================
	// Secondary Window: About
	//===================================================================
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button AboutOkButton;
		private System.Windows.Forms.PictureBox AboutPictureBox;
		private System.Windows.Forms.Label PEBrowse64Label;
		private System.Windows.Forms.Label VersionLabel;
		private System.Windows.Forms.Label CopyrightLabel;
		private System.Windows.Forms.Label EmailLabel;
		private System.Windows.Forms.Label NeedLatestLabel;
		private System.Windows.Forms.Label PeldeLinLabel;
		private System.Windows.Forms.LinkLabel PeldeLinLinkLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		private Settings pSettings;

		public About( Settings pMainSettings )
		{
			// The flag becomes true only after every step has run, so the finally block disposes
			// the form exactly when an exception escaped the try block.
			Boolean init_success = false;
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				pSettings = pMainSettings;

				init_success = true;
			}
			finally
			{
				// does not call the destructor, if ctor throws an exception
				if ( !init_success ) base.Dispose( true );
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		private void ManagedCleanup()
		{
			if( components != null )
			{
				components.Dispose();
			}
		}

		//---------------------------
		#region Windows Form Designer generated code
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this.AboutOkButton = new System.Windows.Forms.Button();
            this.AboutPictureBox = new System.Windows.Forms.PictureBox();
            this.PEBrowse64Label = new System.Windows.Forms.Label();
            this.VersionLabel = new System.Windows.Forms.Label();
            this.CopyrightLabel = new System.Windows.Forms.Label();
            this.EmailLabel = new System.Windows.Forms.Label();
            this.NeedLatestLabel = new System.Windows.Forms.Label();
            this.PeldeLinLabel = new System.Windows.Forms.Label();
            this.PeldeLinLinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.AboutPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // AboutOkButton
            // 
            this.AboutOkButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AboutOkButton.Location = new System.Drawing.Point(105, 213);
            this.AboutOkButton.Name = "AboutOkButton";
            this.AboutOkButton.Size = new System.Drawing.Size(75, 23);
            this.AboutOkButton.TabIndex = 0;
            this.AboutOkButton.Text = "OK";
            this.AboutOkButton.UseVisualStyleBackColor = true;
            // 
            // AboutPictureBox
            // 
            this.AboutPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("AboutPictureBox.Image")));
            this.AboutPictureBox.Location = new System.Drawing.Point(12, 24);
            this.AboutPictureBox.Name = "AboutPictureBox";
            this.AboutPictureBox.Size = new System.Drawing.Size(76, 79);
            this.AboutPictureBox.TabIndex = 1;
            this.AboutPictureBox.TabStop = false;
            // 
            // PEBrowse64Label
            // 
            this.PEBrowse64Label.AutoSize = true;
            this.PEBrowse64Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PEBrowse64Label.Location = new System.Drawing.Point(108, 30);
            this.PEBrowse64Label.Name = "PEBrowse64Label";
            this.PEBrowse64Label.Size = new System.Drawing.Size(151, 13);
            this.PEBrowse64Label.TabIndex = 2;
            this.PEBrowse64Label.Text = "PEBrowse64 Professional";
            // 
            // VersionLabel
            // 
            this.VersionLabel.AutoSize = true;
            this.VersionLabel.Location = new System.Drawing.Point(108, 54);
            this.VersionLabel.Name = "VersionLabel";
            this.VersionLabel.Size = new System.Drawing.Size(60, 13);
            this.VersionLabel.TabIndex = 3;
            this.VersionLabel.Text = "Version 2.1";
            // 
            // CopyrightLabel
            // 
            this.CopyrightLabel.AutoSize = true;
            this.CopyrightLabel.Location = new System.Drawing.Point(18, 122);
            this.CopyrightLabel.Name = "CopyrightLabel";
            this.CopyrightLabel.Size = new System.Drawing.Size(270, 13);
            this.CopyrightLabel.TabIndex = 4;
            this.CopyrightLabel.Text = "Copyright Jane Sample 2010-11. All rights reserved.";
            // 
            // EmailLabel
            // 
            this.EmailLabel.AutoSize = true;
            this.EmailLabel.Location = new System.Drawing.Point(55, 135);
            this.EmailLabel.Name = "EmailLabel";
            this.EmailLabel.Size = new System.Drawing.Size(172, 13);
            this.EmailLabel.TabIndex = 5;
            this.EmailLabel.Text = "E-mail: support@toolvendor.example";
            // 
            // NeedLatestLabel
            // 
            this.NeedLatestLabel.AutoSize = true;
            this.NeedLatestLabel.Location = new System.Drawing.Point(43, 161);
            this.NeedLatestLabel.Name = "NeedLatestLabel";
            this.NeedLatestLabel.Size = new System.Drawing.Size(198, 13);
            this.NeedLatestLabel.TabIndex = 6;
            this.NeedLatestLabel.Text = "Need the latest updates to this program?";
            // 
            // PeldeLinLabel
            // 
            this.PeldeLinLabel.AutoSize = true;
            this.PeldeLinLabel.Location = new System.Drawing.Point(53, 174);
            this.PeldeLinLabel.Name = "PeldeLinLabel";
            this.PeldeLinLabel.Size = new System.Drawing.Size(63, 13);
            this.PeldeLinLabel.TabIndex = 7;
            this.PeldeLinLabel.Text = "Please visit:";
            // 
            // PeldeLinLinkLabel
            // 
            this.PeldeLinLinkLabel.AutoSize = true;
            this.PeldeLinLinkLabel.Location = new System.Drawing.Point(113, 174);
            this.PeldeLinLinkLabel.Name = "PeldeLinLinkLabel";
            this.PeldeLinLinkLabel.Size = new System.Drawing.Size(119, 13);
            this.PeldeLinLinkLabel.TabIndex = 8;
            this.PeldeLinLinkLabel.TabStop = true;
            this.PeldeLinLinkLabel.Text = "www.toolvendor.example";
            this.PeldeLinLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.PeldeLinLinkLabel_LinkClicked);
            // 
            // About
            // 
            this.AcceptButton = this.AboutOkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.AboutOkButton;
            this.ClientSize = new System.Drawing.Size(284, 255);
            this.Controls.Add(this.PeldeLinLinkLabel);
            this.Controls.Add(this.PeldeLinLabel);
            this.Controls.Add(this.NeedLatestLabel);
            this.Controls.Add(this.EmailLabel);
            this.Controls.Add(this.CopyrightLabel);
            this.Controls.Add(this.VersionLabel);
            this.Controls.Add(this.PEBrowse64Label);
            this.Controls.Add(this.AboutPictureBox);
            this.Controls.Add(this.AboutOkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.Load += new System.EventHandler(this.About_Load);
            ((System.ComponentModel.ISupportInitialize)(this.AboutPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		//---------------------------

		//---------------------------
		private void PeldeLinLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			string LinkAddress = null;
			// The `as` cast yields null when LinkData is not a string; About_Load is what stores a
			// string here.
			LinkAddress = e.Link.LinkData as string;
			System.Diagnostics.Process.Start( LinkAddress );
		}
		private void About_Load(object sender, System.EventArgs e) {
			StringBuilder TitleBarText = null;

			// Update title bar with the name of the program
			TitleBarText = new StringBuilder( this.Text );
			TitleBarText.Append( " " );
			TitleBarText.Append( pSettings.ProgramName );
			this.Text = TitleBarText.ToString();

			PEBrowse64Label.Text = pSettings.ProgramName;

			// Links[0] is the link the label creates over its text; the click handler passes this
			// data to Process.Start.
			PeldeLinLinkLabel.Links[0].LinkData = "www.toolvendor.example";
		}
		//---------------------------

		protected override void Dispose( bool disposing )
		{
			// With disposing true, the designer components are released first, and the finally
			// block makes sure the base form is disposed even if that cleanup throws.
			if ( disposing )
			{
				try
				{
					ManagedCleanup();
				}
				finally
				{
				 	base.Dispose( disposing );
				}
			}
			else
			{
				base.Dispose( disposing );
			}
		}

	}
}
