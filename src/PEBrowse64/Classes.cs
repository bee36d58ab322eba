/*
 * Groups the program's debug symbols into a browsable tree of C++ classes and their members. On
 * load, GenerateClassName turns each symbol name starting with "?" into a "::" scope path that
 * ends in a member label. SearchForFragment and AddNewMembers then split that path into nested
 * ClassMember nodes under ClassList, and AddNodes mirrors that model into the TreeView. The Edit
 * menu is merged into the main menu only while this window is active, and Copy puts the tree on
 * the clipboard as tab-indented text. The window size is read from the shared Settings when the
 * window is shown and written back when it closes.
 */
#region USING DIRECTIVES

using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Diagnostics;

#endregion

namespace PEBrowse64
{
	public class Classes : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuStrip ClassesMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem EditMenuItem;
		private System.Windows.Forms.ToolStripMenuItem EditCopyMenuItem;
		private System.Windows.Forms.TreeView ClassesTreeView;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// One node of the in-memory class tree: a name fragment and its sub-nodes. Children stays
		/// null until the first child is added, so every reader checks for null before iterating.
		/// </summary>
		private class ClassMember
		{
			public string				MemberName;
			public System.Collections.ArrayList	Children;
		}

		/// <summary>
		/// Pairs a generated scope path with the symbol it came from, so the leaf node can later
		/// show that symbol's undecorated name.
		/// </summary>
		private class WorkItem
		{
			public string	GeneratedClassName;
			public DiaSymbolItem	pDiaItem;
		}

		private Symbols	pSymbols;
		private Settings	pSettings;
		/// <summary>
		/// Top-level roots, one per distinct outermost scope, filled by Classes_Load; its count
		/// becomes the item count in the title.
		/// </summary>
		private ArrayList	ClassList;

		public Classes(Symbols pMainSymbols, Settings pMainSettings)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			pSymbols = pMainSymbols;
			pSettings = pMainSettings;
			ClassList = new ArrayList();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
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
		private void InitializeComponent()
		{
			this.ClassesMenuStrip = new System.Windows.Forms.MenuStrip();
			this.EditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.EditCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ClassesTreeView = new System.Windows.Forms.TreeView();
			this.ClassesMenuStrip.SuspendLayout();

			this.SuspendLayout();
			// 
			// ClassesMenuStrip
			// 
			this.ClassesMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] 
			{
				this.EditMenuItem,
			});

			this.ClassesMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.ClassesMenuStrip.Name = "ClassesMenuStrip";
			this.ClassesMenuStrip.Size = new System.Drawing.Size(284, 24);
			this.ClassesMenuStrip.TabIndex = 0;
			this.ClassesMenuStrip.Text = "menuStrip1";
			// 
			// EditMenuItem
			// 
			this.EditMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] 
			{
				this.EditCopyMenuItem,
			});

			this.EditMenuItem.MergeAction = System.Windows.Forms.MergeAction.Replace;
			this.EditMenuItem.Name = "EditMenuItem";
			this.EditMenuItem.Size = new System.Drawing.Size(39, 20);
			this.EditMenuItem.Text = "&Edit";
			// 
			// EditCopyMenuItem
			// 
			this.EditCopyMenuItem.Name = "EditCopyMenuItem";
			this.EditCopyMenuItem.Size = new System.Drawing.Size(152, 22);
			this.EditCopyMenuItem.Text = "&Copy";
			this.EditCopyMenuItem.Click += new System.EventHandler(this.EditCopyMenuItem_Click);
            // 
            // ClassesTreeView
            // 
            this.ClassesTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ClassesTreeView.Location = new System.Drawing.Point(0, 24);
            this.ClassesTreeView.Name = "ClassesTreeView";
            this.ClassesTreeView.Size = new System.Drawing.Size(284, 240);
            this.ClassesTreeView.TabIndex = 1;
            // 
            // Classes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.ClassesTreeView);
            this.Controls.Add(ClassesMenuStrip);
            this.MainMenuStrip = this.ClassesMenuStrip;
            this.Name = "Classes";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Classes";
            this.Deactivate += new System.EventHandler(this.Classes_Deactivate);
            this.Load += new System.EventHandler(this.Classes_Load);
            this.Shown += new System.EventHandler(this.Classes_Shown);
            this.Activated += new System.EventHandler(this.Classes_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Classes_FormClosing);
			this.ClassesMenuStrip.ResumeLayout(false);
			this.ClassesMenuStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
        }
        #endregion

		string GenerateClassName(DiaSymbolItem pItem)
		{
			string	UndecoratedName;
			string	Prefix = null;
			string	RetValue;

			// Returning null here makes Classes_Load skip the symbol entirely.
			if (pItem.SymbolName.StartsWith("?") == false)
			{
				return null;
			}

			UndecoratedName = pItem.SymbolName.Remove(0, 1);

			// A second "?" introduces a special-name code. Codes of the form "?_x" strip three
			// characters and all others strip two. Any code not listed still strips two characters
			// and becomes "operator <unknown>".
			if(UndecoratedName.StartsWith("?"))
			{
				if (UndecoratedName.IndexOf("?_C")==0)
				{
					Prefix = "`string'";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_E")==0)
				{
					Prefix = "`vector deleting destructor'";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_G")==0)
				{
					Prefix = "`scalar deleting destructor'";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_U")==0)
				{
					Prefix = "new[]";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_V")==0)
				{
					Prefix = "delete[]";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_0")==0)
				{
					Prefix = "operator /=";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_1")==0)
				{
					Prefix = "operator %=";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_2")==0)
				{
					Prefix = "operator >>=";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_3")==0)
				{
					Prefix = "operator <<=";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_4")==0)
				{
					Prefix = "operator &=";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_5")==0)
				{
					Prefix = "operator |=";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_6")==0)
				{
					Prefix = "operator ^=";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_7")==0)
				{
					Prefix = "`vftable'";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?_9")==0)
				{
					Prefix = "`vcall'";
					UndecoratedName = UndecoratedName.Remove(0, 3);
				}
				else if (UndecoratedName.IndexOf("?0")==0)
				{
					Prefix = ".ctor";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?1")==0)
				{
					Prefix = ".dtor";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?2")==0)
				{
					Prefix = "new";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?3")==0)
				{
					Prefix = "delete";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?4")==0)
				{
					Prefix = "operator =";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?5")==0)
				{
					Prefix = "operator >>";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?6")==0)
				{
					Prefix = "operator <<";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?7")==0)
				{
					Prefix = "operator !";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?8")==0)
				{
					Prefix = "operator ==";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?9")==0)
				{
					Prefix = "operator !=";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?A")==0)
				{
					Prefix = "operator []";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?B")==0)
				{
					Prefix = "operator TYPE()";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?C")==0)
				{
					Prefix = "operator ->";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?D")==0)
				{
					Prefix = "operator *";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?E")==0)
				{
					Prefix = "operator ++";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?F")==0)
				{
					Prefix = "operator --";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?G")==0)
				{
					Prefix = "operator -";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?H")==0)
				{
					Prefix = "operator +";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?I")==0)
				{
					Prefix = "operator &";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?J")==0)
				{
					Prefix = "operator ->*";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?K")==0)
				{
					Prefix = "operator /";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?L")==0)
				{
					Prefix = "operator %";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?M")==0)
				{
					Prefix = "operator <";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?N")==0)
				{
					Prefix = "operator <=";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?O")==0)
				{
					Prefix = "operator >";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?P")==0)
				{
					Prefix = "operator >=";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?Q")==0)
				{
					Prefix = "operator ,";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?R")==0)
				{
					Prefix = "operator ()";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?S")==0)
				{
					Prefix = "operator ~";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?T")==0)
				{
					Prefix = "operator ^";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?U")==0)
				{
					Prefix = "operator |";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?V")==0)
				{
					Prefix = "operator &&";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?W")==0)
				{
					Prefix = "operator ||";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?X")==0)
				{
					Prefix = "operator *=";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?Y")==0)
				{
					Prefix = "operator +=";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else if (UndecoratedName.IndexOf("?Z")==0)
				{
					Prefix = "operator -=";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}
				else
				{
					Prefix = "operator <unknown>";
					UndecoratedName = UndecoratedName.Remove(0, 2);
				}				
			}
			else if (UndecoratedName.IndexOf('@') > 0)
			{
				int	iIndex = UndecoratedName.IndexOf('@');
				Prefix = UndecoratedName.Substring(0, iIndex);
				UndecoratedName = UndecoratedName.Remove(0, iIndex + 1);
			}
			else
			{
				// This branch is reached only when '@' is missing or at position 0. The loop below
				// then finds no scope, so the method returns null.
				Prefix = "<unknown>";
				Debug.Assert(true);
			}

			// Each '@'-terminated fragment is inserted at the front, so scopes that the name
			// stores innermost-first come out outermost-first, each followed by "::". The loop
			// stops at the "@@" terminator (index 0) or when no '@' remains.
			StringBuilder	sbPostFix = new StringBuilder();
			int	index = UndecoratedName.IndexOf('@');

			while(index > 0)
			{
				sbPostFix.Insert(0, UndecoratedName.Substring(0, index) + "::");
				UndecoratedName = UndecoratedName.Remove(0, index + 1);
				index = UndecoratedName.IndexOf('@');
			}

			StringBuilder	sbRet = new StringBuilder();
			// With no scope there is no class to file the member under, so the symbol is dropped.
			if (sbPostFix.Length > 0)
			{
				sbRet.Append(sbPostFix.ToString());
			}
			else
			{
				return null;
			}

			sbRet.Append(Prefix);

			RetValue = sbRet.ToString();
			return RetValue;
		}

		/// <summary>
		/// Depth-first walk that writes every descendant on its own line, prefixed by one tab per
		/// TreeNode.Level. Roots are level 0, so their direct children get one tab.
		/// </summary>
		void CopyChildNodesToClipboard(TreeNode Node, StringBuilder sb)
		{
			if (Node.Nodes.Count < 1)
			{
				return;
			}

			foreach(TreeNode SubNode in Node.Nodes)
			{
				for(int iIndent = 0;iIndent < SubNode.Level;iIndent++)
				{
					sb.Append("\t");
				}

				sb.AppendLine(SubNode.Text);
				CopyChildNodesToClipboard(SubNode, sb);
			}
		}

		/// <summary>
		/// Linear scan using string.Compare with no options (culture-sensitive, case-sensitive).
		/// Returns the first match, or null for a null list, an empty list or no match.
		/// </summary>
		ClassMember SearchForFragment(string Fragment, ArrayList List)
		{
			if (List == null)
			{
				return null;
			}

			if (List.Count < 1)
			{
				return null;
			}

			foreach(ClassMember pItem in List)
			{
				if (string.Compare(pItem.MemberName, Fragment)==0)
				{
					return pItem;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks the remaining "::" path one fragment at a time, reusing an existing child with the
		/// same name or creating it, then recurses. Example: root "Bar" with "Foo::.ctor" finds or
		/// adds child "Foo", then recurses with ".ctor". That last call adds a leaf.
		/// </summary>
		void AddNewMembers(ClassMember pClassMember, string MethodName, DiaSymbolItem pDiaSymbolItem)
		{
			ClassMember		pFoundMember;
			ClassMember		pNewMember;
			int			iIndex;
			string		sTopLevel = null;
			string		sRemainder = null;

			pFoundMember = null;
			pNewMember = null;

			iIndex = MethodName.IndexOf("::");
			// A path with no "::", or one starting with "::" (index 0), is treated as the final
			// member.
			if (iIndex > 0)
			{
				sTopLevel = MethodName.Substring(0, iIndex);
				sRemainder = MethodName.Substring(iIndex+2);

				pFoundMember = SearchForFragment(sTopLevel, pClassMember.Children);

				if (pFoundMember == null)
				{
					pFoundMember = new ClassMember();
					pFoundMember.MemberName = sTopLevel;
					pFoundMember.Children = null;
					if (pClassMember.Children == null)
					{
						pClassMember.Children = new ArrayList();
					}

					pClassMember.Children.Add(pFoundMember);
				}

				AddNewMembers(pFoundMember, sRemainder, pDiaSymbolItem);
			}
			else
			{
				// The leaf shows the symbol's undecorated name, not the last path fragment. Leaves
				// are never looked up first, so each symbol gets its own leaf even when names
				// repeat.
				pNewMember = new ClassMember();
				pNewMember.MemberName = pDiaSymbolItem.SymbolUndecoratedName;
				pNewMember.Children = null;
				if (pClassMember.Children == null)
				{
					pClassMember.Children = new ArrayList();
				}

				pClassMember.Children.Add(pNewMember);
			}
		}


		/// <summary>
		/// A null parent adds a root node to the TreeView. Recursion then copies the subtree in the
		/// order children were added.
		/// </summary>
		void AddNodes(TreeNode pParentNode, ClassMember pClassItem)
		{
			TreeNode	pNewNode = null;

			if(pParentNode == null)
			{
				pNewNode = ClassesTreeView.Nodes.Add(pClassItem.MemberName);
			}
			else
			{
				pNewNode = pParentNode.Nodes.Add(pClassItem.MemberName);
			}

			if (pClassItem.Children != null && pClassItem.Children.Count > 0 && pNewNode != null)
			{
				foreach(ClassMember pItem in pClassItem.Children)
				{
					AddNodes(pNewNode, pItem);
				}
			}
		}

        /// <summary>
        /// Builds the whole tree once, between BeginUpdate and EndUpdate, so the view redraws only
        /// once. When there are no symbols, or no symbol yields a class path, a single message node
        /// is shown instead.
        /// </summary>
        private void Classes_Load(object sender, EventArgs e)
        {
			System.Collections.ArrayList	WorkItemList = null;

			Cursor.Current = Cursors.WaitCursor;

			ClassesTreeView.BeginUpdate();
			// The tree uses the display font chosen in Settings.
			ClassesTreeView.Font = new System.Drawing.Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);

			if(pSymbols.DiaDebugSymbolList.Count < 1)
			{
				ClassesTreeView.Nodes.Add("No debug symbols are available.");
			}
			else
			{
				// Roots and children are created in the order symbols are first seen, so the order
				// of the list after this call sets the order of the tree.
				pSymbols.SortDiaSymbolsByClassName();

				WorkItemList = new ArrayList();

				//Build internal workitem list - to avoid monster indent!
				foreach(DiaSymbolItem pDiaItem in pSymbols.DiaDebugSymbolList)
				{
					string	sGeneratedName = GenerateClassName(pDiaItem);
					if (string.IsNullOrEmpty(sGeneratedName) == false)
					{
						WorkItem	pItem = new WorkItem();

						pItem.GeneratedClassName = sGeneratedName;
						pItem.pDiaItem = pDiaItem;

						WorkItemList.Add(pItem);
					}
				}

				//If no classes are found, then we're done.
				if (WorkItemList.Count < 1)
				{
					ClassesTreeView.Nodes.Add("No class items found.");
				}
				else
				{
					ClassMember pClassMember;

					foreach(WorkItem	pWorkItem in WorkItemList)
					{
						string	sRemainder = null;
						int		iSplitIndex = pWorkItem.GeneratedClassName.IndexOf("::");
						// Every name that GenerateClassName returns ends in a "name::" fragment,
						// so for these items this test always passes.
						if (iSplitIndex > 0)
						{
							string	sTopLevel = pWorkItem.GeneratedClassName.Substring(0, iSplitIndex);
							sRemainder = pWorkItem.GeneratedClassName.Substring(iSplitIndex+2);

							pClassMember = SearchForFragment(sTopLevel, ClassList);

							if (pClassMember == null)
							{
								pClassMember = new ClassMember();
								pClassMember.MemberName = sTopLevel;
								pClassMember.Children = null;
								ClassList.Add(pClassMember);
							}

							AddNewMembers(pClassMember, sRemainder, pWorkItem.pDiaItem);
						}
					}

					WorkItemList.Clear();

					if (ClassList.Count > 0)
					{

						foreach(ClassMember	pMember in ClassList)
						{
							AddNodes(null, pMember);
						}

						// The title counts only outermost scopes, not members. For example, two
						// classes with ten methods between them show "2 item(s)".
						int iCount = ClassList.Count;
						Text = "Classes - " + iCount.ToString("D") + " item(s)";
					}
				}
			}

			ClassesTreeView.EndUpdate();
			// The strip itself stays hidden; its Edit items reach the user only through the merge
			// done in Classes_Activated.
			ClassesMenuStrip.AllowMerge = true;
			ClassesMenuStrip.Visible = false;

			Cursor.Current = Cursors.Default;
		}

		private void Classes_Shown(object sender, System.EventArgs e)
		{
			System.Drawing.Size	sz;

			// The saved size is applied on Shown, after loading has finished. Classes_FormClosing
			// stores the final size for the next time the window opens.
			sz = new System.Drawing.Size(pSettings.ClassesFormSizeWidth, pSettings.ClassesFormSizeHeight);
			this.Size = sz;
		}

		private void Classes_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			pSettings.ClassesFormSizeWidth = Size.Width;
			pSettings.ClassesFormSizeHeight = Size.Height;
		}
		private void Classes_Activated(object sender, System.EventArgs e)
		{
			// Merges into the strip named "MainMenuStrip". Because EditMenuItem uses
			// MergeAction.Replace, it replaces the matching main Edit item while this window is
			// active.
			ToolStripManager.Merge(ClassesMenuStrip, "MainMenuStrip");
		}

		private void Classes_Deactivate(object sender, System.EventArgs e)
		{
			// Undoing the merge on deactivation keeps this window's Copy command from acting while
			// another window has focus.
			ToolStripManager.RevertMerge("MainMenuStrip");
		}

		private void EditCopyMenuItem_Click(object sender, System.EventArgs e)
		{
			StringBuilder	sb = null;

			if (ClassesTreeView.Nodes.Count < 1)
			{
				return;
			}

			sb = new StringBuilder();

			// The window title is the first line of the copied text, and root nodes follow
			// unindented, each followed by its tab-indented subtree.
			sb.AppendLine(this.Text);

			foreach(TreeNode TopNode in ClassesTreeView.Nodes)
			{
				sb.AppendLine(TopNode.Text);
				CopyChildNodesToClipboard(TopNode, sb);
			}
			System.Windows.Forms.Clipboard.SetDataObject(sb.ToString());
		}
	}
}
