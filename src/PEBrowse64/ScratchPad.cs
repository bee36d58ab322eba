/*
 * A small text editor window whose Edit menu offers clipboard actions, one-step undo, and opening
 * and saving plain-text files. ScratchPadFileName and ScratchPadFileDirty track the file and
 * unsaved edits; the title shows the name with a leading '*' while there are unsaved changes. Menu
 * items are enabled each time the Edit menu opens, based on the selection, the clipboard and the
 * undo state. As in the memory window, the hidden menu strip is merged into the main menu strip
 * while the form is active, and the form size is kept in settings.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PEBrowse64
{
	/// <summary>
	/// Summary description for ScratchPad.
	/// </summary>
	public class ScratchPad : Form
	{
        private Settings pSettings;

        private MenuStrip ScratchPadMenuStrip;
        private ToolStripMenuItem ScratchPadEditMenu;
        private ToolStripMenuItem ScratchPadCopyMenuItem;
        private RichTextBox ScratchPadRichTextBox;
        private OpenFileDialog ScratchPadOpenFileDialog;
        private SaveFileDialog ScratchPadSaveFileDialog;
        private ToolStripSeparator ScratchPadSeparator1;
        private ToolStripMenuItem ScratchPadOpenMenuItem;
        private ToolStripMenuItem ScratchPadSaveAsMenuItem;
        private ToolStripMenuItem ScratchPadSaveMenuItem;
        private ToolStripMenuItem ScratchPadCutMenuItem;
        private ToolStripMenuItem ScratchPadPasteMenuItem;
        private ToolStripMenuItem ScratchPadDeleteMenuItem;
        private ToolStripMenuItem ScratchPadUndoMenuItem;
        /// <summary>
        /// Set by every text change, and cleared after a load or save.
        /// </summary>
        private Boolean ScratchPadFileDirty;
        /// <summary>
        /// Null until Open or Save As succeeds; Save works only once it is set.
        /// </summary>
        private String ScratchPadFileName;
        private IContainer components;

        /// <summary>
        /// If InitializeComponent throws, fAllDone stays false and the finally block disposes the
        /// half-built form.
        /// </summary>
        public ScratchPad(Settings pMainSettings)
		{
			//
			// Required for Windows Form Designer support
			//
			bool		fAllDone = false;

			try
			{
				InitializeComponent();
                pSettings = pMainSettings;
                ScratchPadFileDirty = false;
                ScratchPadFileName = null;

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
            this.ScratchPadMenuStrip = new System.Windows.Forms.MenuStrip();
            this.ScratchPadEditMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadCutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadDeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadUndoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ScratchPadOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadSaveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadSaveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScratchPadRichTextBox = new System.Windows.Forms.RichTextBox();
            this.ScratchPadOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ScratchPadSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.ScratchPadMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ScratchPadMenuStrip
            // 
            this.ScratchPadMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ScratchPadEditMenu});
            this.ScratchPadMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.ScratchPadMenuStrip.Name = "ScratchPadMenuStrip";
            this.ScratchPadMenuStrip.Size = new System.Drawing.Size(284, 24);
            this.ScratchPadMenuStrip.TabIndex = 0;
            this.ScratchPadMenuStrip.Text = "ScratchPadMenuStrip";
            // 
            // ScratchPadEditMenu
            // 
            this.ScratchPadEditMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ScratchPadCopyMenuItem,
            this.ScratchPadCutMenuItem,
            this.ScratchPadPasteMenuItem,
            this.ScratchPadDeleteMenuItem,
            this.ScratchPadUndoMenuItem,
            this.ScratchPadSeparator1,
            this.ScratchPadOpenMenuItem,
            this.ScratchPadSaveAsMenuItem,
            this.ScratchPadSaveMenuItem});
            this.ScratchPadEditMenu.MergeAction = System.Windows.Forms.MergeAction.Replace;
            this.ScratchPadEditMenu.Name = "ScratchPadEditMenu";
            this.ScratchPadEditMenu.Size = new System.Drawing.Size(39, 20);
            this.ScratchPadEditMenu.Text = "&Edit";
            this.ScratchPadEditMenu.DropDownOpening += new System.EventHandler(this.ScratchPadEditMenu_DropDownOpening);
            // 
            // ScratchPadCopyMenuItem
            // 
            this.ScratchPadCopyMenuItem.Name = "ScratchPadCopyMenuItem";
            this.ScratchPadCopyMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.ScratchPadCopyMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadCopyMenuItem.Text = "&Copy";
            this.ScratchPadCopyMenuItem.ToolTipText = "Copy the selected text to the clipboard.";
            this.ScratchPadCopyMenuItem.Click += new System.EventHandler(this.ScratchPadCopyMenuItem_Click);
            // 
            // ScratchPadCutMenuItem
            // 
            this.ScratchPadCutMenuItem.Name = "ScratchPadCutMenuItem";
            this.ScratchPadCutMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.ScratchPadCutMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadCutMenuItem.Text = "Cu&t";
            this.ScratchPadCutMenuItem.ToolTipText = "Cut the selected text to the clipboard.";
            this.ScratchPadCutMenuItem.Click += new System.EventHandler(this.ScratchPadCutMenuItem_Click);
            // 
            // ScratchPadPasteMenuItem
            // 
            this.ScratchPadPasteMenuItem.Name = "ScratchPadPasteMenuItem";
            this.ScratchPadPasteMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.ScratchPadPasteMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadPasteMenuItem.Text = "&Paste";
            this.ScratchPadPasteMenuItem.ToolTipText = "Past the clipboard contents to the current location.";
            this.ScratchPadPasteMenuItem.Click += new System.EventHandler(this.ScratchPadPasteMenuItem_Click);
            // 
            // ScratchPadDeleteMenuItem
            // 
            this.ScratchPadDeleteMenuItem.Name = "ScratchPadDeleteMenuItem";
            this.ScratchPadDeleteMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ScratchPadDeleteMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadDeleteMenuItem.Text = "&Delete";
            this.ScratchPadDeleteMenuItem.ToolTipText = "Delete the selected text.";
            this.ScratchPadDeleteMenuItem.Click += new System.EventHandler(this.ScratchPadDeleteMenuItem_Click);
            // 
            // ScratchPadUndoMenuItem
            // 
            this.ScratchPadUndoMenuItem.Name = "ScratchPadUndoMenuItem";
            this.ScratchPadUndoMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.ScratchPadUndoMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadUndoMenuItem.Text = "&Undo";
            this.ScratchPadUndoMenuItem.ToolTipText = "Undo the last change.";
            this.ScratchPadUndoMenuItem.Click += new System.EventHandler(this.ScratchPadUndoMenuItem_Click);
            // 
            // ScratchPadSeparator1
            // 
            this.ScratchPadSeparator1.Name = "ScratchPadSeparator1";
            this.ScratchPadSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // ScratchPadOpenMenuItem
            // 
            this.ScratchPadOpenMenuItem.Name = "ScratchPadOpenMenuItem";
            this.ScratchPadOpenMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadOpenMenuItem.Text = "&Open...";
            this.ScratchPadOpenMenuItem.ToolTipText = "Load the contents of the specified file into the scratchpad.";
            this.ScratchPadOpenMenuItem.Click += new System.EventHandler(this.ScratchPadOpenMenuItem_Click);
            // 
            // ScratchPadSaveAsMenuItem
            // 
            this.ScratchPadSaveAsMenuItem.Name = "ScratchPadSaveAsMenuItem";
            this.ScratchPadSaveAsMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadSaveAsMenuItem.Text = "Save &As...";
            this.ScratchPadSaveAsMenuItem.ToolTipText = "Save the contents of the scratchpad to the specified file.";
            this.ScratchPadSaveAsMenuItem.Click += new System.EventHandler(this.ScratchPadSaveAsMenuItem_Click);
            // 
            // ScratchPadSaveMenuItem
            // 
            this.ScratchPadSaveMenuItem.Enabled = false;
            this.ScratchPadSaveMenuItem.Name = "ScratchPadSaveMenuItem";
            this.ScratchPadSaveMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ScratchPadSaveMenuItem.Text = "&Save";
            this.ScratchPadSaveMenuItem.ToolTipText = "Save the contents of the scratchpad.";
            this.ScratchPadSaveMenuItem.Click += new System.EventHandler(this.ScratchPadSaveMenuItem_Click);
            // 
            // ScratchPadRichTextBox
            // 
            this.ScratchPadRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ScratchPadRichTextBox.Location = new System.Drawing.Point(0, 24);
            this.ScratchPadRichTextBox.Name = "ScratchPadRichTextBox";
            this.ScratchPadRichTextBox.Size = new System.Drawing.Size(284, 240);
            this.ScratchPadRichTextBox.TabIndex = 1;
            this.ScratchPadRichTextBox.Text = "";
            this.ScratchPadRichTextBox.TextChanged += new System.EventHandler(this.ScratchPadRichTextBox_TextChanged);
            // 
            // ScratchPadOpenFileDialog
            // 
            this.ScratchPadOpenFileDialog.Title = "Open Text-File:";
            // 
            // ScratchPadSaveFileDialog
            // 
            this.ScratchPadSaveFileDialog.Title = "Save Text-File:";
            // 
            // ScratchPad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.ScratchPadRichTextBox);
            this.Controls.Add(this.ScratchPadMenuStrip);
            this.MainMenuStrip = this.ScratchPadMenuStrip;
            this.Name = "ScratchPad";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Deactivate += new System.EventHandler(this.ScratchPad_Deactivate);
            this.Load += new System.EventHandler(this.ScratchPad_Load);
            this.Shown += new System.EventHandler(this.ScratchPad_Shown);
            this.Activated += new System.EventHandler(this.ScratchPad_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScratchPad_FormClosing);
            this.ScratchPadMenuStrip.ResumeLayout(false);
            this.ScratchPadMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        private void ScratchPad_Load(Object sender, EventArgs e)
		{
			// The strip is kept hidden and merged into the main window's menu instead.
			ScratchPadMenuStrip.AllowMerge = true;
			ScratchPadMenuStrip.Visible = false;

            ScratchPadRichTextBox.Font = new Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);
		}

        private void ScratchPad_Shown(Object sender, EventArgs e)
		{
			Size = new Size(pSettings.ScratchPadFormSizeWidth, pSettings.ScratchPadFormSizeHeight);
		}

        private void ScratchPad_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Answering Yes cancels the close so the user can save; No lets it close and the
			// changes are lost.
			if (ScratchPadFileDirty == true)
			{
				if (MessageBox.Show("The file has changed; do you wish to save it first?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					e.Cancel = true;
				}
				else
				{
					e.Cancel = false;
				}
			}

			// The size is stored even when the close was cancelled.
			pSettings.ScratchPadFormSizeWidth = Size.Width;
			pSettings.ScratchPadFormSizeHeight = Size.Height;
		}

        private void ScratchPad_Activated(object sender, EventArgs e)
		{
			ToolStripManager.Merge(ScratchPadMenuStrip, "MainMenuStrip");
		}

		private void ScratchPad_Deactivate(object sender, EventArgs e)
		{
			ToolStripManager.RevertMerge("MainMenuStrip");
		}

		private void ScratchPadEditMenu_DropDownOpening(object sender, EventArgs e)
		{
			// Save needs a known file name, so until then only Save As is available.
			ScratchPadSaveMenuItem.Enabled = (ScratchPadFileName == null) ? false : true;
			ScratchPadCopyMenuItem.Enabled = (ScratchPadRichTextBox.SelectionLength > 0) ? true : false;
			ScratchPadCutMenuItem.Enabled = (ScratchPadRichTextBox.SelectionLength > 0) ? true : false;
			// Paste is offered only when the clipboard holds text.
			ScratchPadPasteMenuItem.Enabled = Clipboard.ContainsText();
			ScratchPadDeleteMenuItem.Enabled = (ScratchPadRichTextBox.SelectionLength > 0) ? true : false;
			ScratchPadUndoMenuItem.Enabled = ScratchPadRichTextBox.CanUndo;
		}

		private void ScratchPadCopyMenuItem_Click(object sender, EventArgs e)
		{
			if (ScratchPadRichTextBox.SelectionLength > 0)
			{
				ScratchPadRichTextBox.Copy();
			}
		}

		private void ScratchPadCutMenuItem_Click(object sender, EventArgs e)
		{
			if (ScratchPadRichTextBox.SelectedText.Equals("") == false)
			{
				ScratchPadRichTextBox.Cut();
				ScratchPadRichTextBox.Refresh();
			}
		}

        private void ScratchPadPasteMenuItem_Click(object sender, EventArgs e)
		{
			if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text) == true)
			{
				if (ScratchPadRichTextBox.SelectionLength > 0)
				{
					// Answering No moves the caret past the selection, so the paste is inserted
					// there instead of replacing it.
					if (MessageBox.Show("Do you want to paste over current selection?", "", MessageBoxButtons.YesNo) == DialogResult.No)
					{
						ScratchPadRichTextBox.SelectionStart += ScratchPadRichTextBox.SelectionLength;
						ScratchPadRichTextBox.SelectionLength = 0;
					}
				}
				ScratchPadRichTextBox.Paste();
				ScratchPadRichTextBox.Refresh();
			}
		}

		private void ScratchPadDeleteMenuItem_Click(object sender, EventArgs e)
		{
			if (ScratchPadRichTextBox.SelectedText.Equals("") == false)
			{
				ScratchPadRichTextBox.SelectedText = "";
				ScratchPadRichTextBox.Refresh();
			}
		}

        private void ScratchPadUndoMenuItem_Click(object sender, EventArgs e)
		{
			ScratchPadRichTextBox.Undo();
			// Clearing the history right after undoing makes CanUndo false, so the undo is one
			// step only.
			ScratchPadRichTextBox.ClearUndo();
		}

		private void ScratchPadOpenMenuItem_Click(object sender, EventArgs e)
		{
            // The filter lists .TXT files first and allows any file.
            ScratchPadOpenFileDialog.Filter = "Text Files (*.TXT)|*.TXT" + "|All Files (*.*)|*.*";
			if (ScratchPadOpenFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
                    ScratchPadRichTextBox.LoadFile(ScratchPadOpenFileDialog.FileName, RichTextBoxStreamType.PlainText);
                    // Set after the load, and the title is given without the '*', so the pad
                    // starts as unchanged.
                    ScratchPadFileDirty = false;
                    ScratchPadFileName = ScratchPadOpenFileDialog.FileName;
                    Text = ScratchPadFileName;
				}
				catch (Exception pException)
				{
					MessageBox.Show(pException.Message);
				}
			}
		}

		private void ScratchPadSaveAsMenuItem_Click(object sender, EventArgs e)
		{
			ScratchPadSaveFileDialog.Filter = "Text Files (*.TXT)|*.TXT" + "|All Files (*.*)|*.*";
			if (ScratchPadSaveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
                    ScratchPadRichTextBox.SaveFile(ScratchPadSaveFileDialog.FileName, RichTextBoxStreamType.PlainText);
                    ScratchPadFileName = ScratchPadSaveFileDialog.FileName;
                    ScratchPadFileDirty = false;
                    Text = ScratchPadFileName;
				}
				catch (Exception pException)
				{
					MessageBox.Show(pException.Message);
				}
			}
		}

		private void ScratchPadSaveMenuItem_Click(object sender, EventArgs e)
		{
			// Also guarded here, since Save is enabled only when a name exists.
			if (ScratchPadFileName == null)
			{
				return;
			}

			try
			{
                ScratchPadRichTextBox.SaveFile(ScratchPadFileName, RichTextBoxStreamType.PlainText);
                ScratchPadFileDirty = false;
                Text = ScratchPadFileName;
			}
			catch (Exception pException)
			{
				MessageBox.Show(pException.Message);
			}
		}

        private void ScratchPadRichTextBox_TextChanged(object sender, EventArgs e)
		{
            // Any edit marks the pad as changed and puts '*' in the title; '<unknown>' stands in
            // for a pad not yet saved or opened.
            ScratchPadFileDirty = true;
            if (ScratchPadFileName != null)
            {
                Text = "*" + ScratchPadFileName;
            }
            else
            {
                Text = "*<unknown>";
            }
		}
	}
}
