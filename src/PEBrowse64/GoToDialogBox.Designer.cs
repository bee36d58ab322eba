namespace PEBrowse64
{
    partial class GoToDialogBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Button GoToOkButton;
        private System.Windows.Forms.Button GoToCancelButton;
        private System.Windows.Forms.Label GoToInstructionLabel;
        private System.Windows.Forms.MaskedTextBox GoToDialogTextBox;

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
            this.GoToOkButton = new System.Windows.Forms.Button();
            this.GoToCancelButton = new System.Windows.Forms.Button();
            this.GoToInstructionLabel = new System.Windows.Forms.Label();
            this.GoToDialogTextBox = new System.Windows.Forms.MaskedTextBox();
            this.SuspendLayout();
            // 
            // GoToOkButton
            // 
            this.GoToOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.GoToOkButton.Location = new System.Drawing.Point(45, 158);
            this.GoToOkButton.Name = "GoToOkButton";
            this.GoToOkButton.Size = new System.Drawing.Size(75, 23);
            this.GoToOkButton.TabIndex = 0;
            this.GoToOkButton.Text = "Ok";
            this.GoToOkButton.UseVisualStyleBackColor = true;
            this.GoToOkButton.Click += new System.EventHandler(this.GoToOkButton_Click);
            // 
            // GoToCancelButton
            // 
            this.GoToCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.GoToCancelButton.Location = new System.Drawing.Point(137, 158);
            this.GoToCancelButton.Name = "GoToCancelButton";
            this.GoToCancelButton.Size = new System.Drawing.Size(75, 23);
            this.GoToCancelButton.TabIndex = 1;
            this.GoToCancelButton.Text = "Cancel";
            this.GoToCancelButton.UseVisualStyleBackColor = true;
            // 
            // GoToInstructionLabel
            // 
            this.GoToInstructionLabel.AutoSize = true;
            this.GoToInstructionLabel.Location = new System.Drawing.Point(46, 58);
            this.GoToInstructionLabel.Name = "GoToInstructionLabel";
            this.GoToInstructionLabel.Size = new System.Drawing.Size(35, 13);
            this.GoToInstructionLabel.TabIndex = 2;
            this.GoToInstructionLabel.Text = "label1";
            // 
            // GoToDialogTextBox
            // 
            this.GoToDialogTextBox.BeepOnError = true;
            this.GoToDialogTextBox.Location = new System.Drawing.Point(49, 101);
            this.GoToDialogTextBox.Mask = "AAAAAAAAAAAAAAAA";
            this.GoToDialogTextBox.Name = "GoToDialogTextBox";
            this.GoToDialogTextBox.Size = new System.Drawing.Size(106, 20);
            this.GoToDialogTextBox.TabIndex = 3;
            this.GoToDialogTextBox.Text = "0000000000000000";
            // 
            // GoToDialogBox
            // 
            this.AcceptButton = this.GoToOkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.GoToCancelButton;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.GoToDialogTextBox);
            this.Controls.Add(this.GoToInstructionLabel);
            this.Controls.Add(this.GoToCancelButton);
            this.Controls.Add(this.GoToOkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GoToDialogBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GoToDialogBox";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
