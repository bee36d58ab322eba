/*
 * Builds a fixed-size modal dialog that holds one text box and OK and Cancel buttons, laid out in
 * code in the constructor. Each button sets the dialog result that ShowDialog returns. Enter
 * presses OK and Escape presses Cancel. The caller reads SearchText once the dialog returns OK.
 */
using System;
using System.Windows.Forms;

namespace PEBrowse64
{
    /// <summary>
    /// Dialog that asks for the text to search the index for.
    /// </summary>
    public class TextSearch : Form
    {
        private TextBox SearchTextBox;
        private Button SearchOkButton;
        private Button SearchCancelButton;

        public TextSearch()
        {
            this.SearchTextBox = new TextBox();
            this.SearchOkButton = new Button();
            this.SearchCancelButton = new Button();
            // Layout stays suspended while the controls are positioned, and ResumeLayout and
            // PerformLayout apply everything in one pass at the end.
            this.SuspendLayout();
            this.SearchTextBox.Location = new System.Drawing.Point(12, 12);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(260, 20);
            // Tab order runs from the text box to OK to Cancel, so the text box takes focus first.
            this.SearchTextBox.TabIndex = 0;
            // Clicking OK closes the modal dialog with DialogResult.OK, and no click handler is
            // needed for that.
            this.SearchOkButton.DialogResult = DialogResult.OK;
            this.SearchOkButton.Location = new System.Drawing.Point(116, 44);
            this.SearchOkButton.Name = "SearchOkButton";
            this.SearchOkButton.Size = new System.Drawing.Size(75, 23);
            this.SearchOkButton.TabIndex = 1;
            this.SearchOkButton.Text = "OK";
            this.SearchCancelButton.DialogResult = DialogResult.Cancel;
            this.SearchCancelButton.Location = new System.Drawing.Point(197, 44);
            this.SearchCancelButton.Name = "SearchCancelButton";
            this.SearchCancelButton.Size = new System.Drawing.Size(75, 23);
            this.SearchCancelButton.TabIndex = 2;
            this.SearchCancelButton.Text = "Cancel";
            // Enter presses OK and Escape presses Cancel, even while the focus is in the text box.
            this.AcceptButton = this.SearchOkButton;
            this.CancelButton = this.SearchCancelButton;
            this.ClientSize = new System.Drawing.Size(284, 79);
            this.Controls.Add(this.SearchTextBox);
            this.Controls.Add(this.SearchOkButton);
            this.Controls.Add(this.SearchCancelButton);
            // A fixed border and no maximize or minimize boxes keep the 284 by 79 client area
            // unchanged.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextSearch";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Search Index:";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// This is the text box's contents at the time of reading, an empty string if nothing was
        /// typed. It is worth reading only after ShowDialog returned OK.
        /// </summary>
        public string SearchText
        {
            get
            {
                return SearchTextBox.Text;
            }
        }
    }
}
