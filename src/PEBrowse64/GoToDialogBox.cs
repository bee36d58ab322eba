using System;
using System.Windows.Forms;

namespace PEBrowse64
{
    /// <summary>
    /// PEBrowse64 C# implementation of dialog for a hex value.
    /// </summary>
    public partial class GoToDialogBox : Form
    {
        public Int64 HexValue;

        /// <summary>
        /// InitialValue is shown as 16 upper-case hex digits, matching the 16-character mask, so
        /// 0x1000 appears as 0000000000001000.
        /// </summary>
        public GoToDialogBox(String InstructionLabel, String DialogBoxTitle, UInt64 InitialValue)
        {
            bool Success = false;

            try
            {
                InitializeComponent();

                this.Text = DialogBoxTitle;
                GoToInstructionLabel.Text = InstructionLabel;
                GoToDialogTextBox.Text = InitialValue.ToString("X16");
                // Stays zero until the OK handler sets it.
                HexValue = 0;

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

        private void GoToOkButton_Click(object sender, EventArgs e)
        {
            // The mask allows any 16 letters or digits; only hex digits make a value, else the
            // dialog stays open.
            if (Int64.TryParse(GoToDialogTextBox.Text.Trim(), System.Globalization.NumberStyles.HexNumber, null, out HexValue))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.DialogResult = DialogResult.None;
            }
        }
    }
}
