/*
 * Shows the disassembly of a loaded image in a form, starting either from a given address or from
 * a tree node, whose Load handler turns the node into a start address. DisplayAnalysis is the one
 * rebuild path. It gathers InstructionItems, either linearly through a section or from the
 * helper's analysis of a function, formats each into a row, adds gap, label and separator rows,
 * and collects named targets into the local-symbols pane. Menu toggles, register choices and go-to
 * all end by calling it again, because formatting reads the menu check states while it builds.
 * DisassemblyListing and the list box items stay index for index, and the draw, click and go-to
 * handlers depend on that.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PEBrowse64
{
	public unsafe partial class Disassembly : System.Windows.Forms.Form
	{
		/// <summary>
		/// DisassembleInstruction casts Info.InstructionType straight to this enum, so each member
		/// stands for the number the disassembler yields. Numbers that match no member fall to the
		/// default text colour when drawn. itInvalidInstruction also marks the rows that are not
		/// instructions (separators and labels).
		/// </summary>
		internal enum enuInstructionType : int
		{
			itInvalidInstruction			= -1,
			itUnknownInstruction 			= 0,
			itUnconditionalBranchInstruction	= 9,
			itCallInstruction			= 10,
			itUnconditionalJumpInstruction		= 11,
			itJumpInstruction			= 13,
			itIndirectCallInstruction		= 20,
			itIndirectJumpInstruction		= 21
		};
		
		/// <summary>
		/// One decoded instruction. It is built by DisassembleInstruction and turned into a row by
		/// FormatInstruction.
		/// </summary>
		class InstructionItem
		{
			public ulong InstructionAddress;
			/// <summary>
			/// Address of the branch or call target, or 0 when there is none. DisplayAnalysis,
			/// FormatInstruction and the go-to handlers skip zero targets.
			/// </summary>
			public ulong InstructionAddressTarget;
			/// <summary>
			/// Register bit mask that DisassemblyListBox_DrawItem ANDs with HighLightRegister.
			/// </summary>
			public ulong InstructionRegistersUsed;
			public ulong InstructionSourceRegister;
			public ulong InstructionTargetRegister;
			public uint InstructionSize;
			public uint InstructionImmediateData;
			public enuInstructionType itInstructionType;
			/// <summary>
			/// The instruction's bytes, boxed one per entry, copied from the image for
			/// InstructionSize bytes.
			/// </summary>
			public ArrayList InstructionObjectCode;
			public String InstructionText;
		}
		
		/// <summary>
		/// Native helper handle passed to every Importer call. All image, section and disassembly
		/// data comes through it.
		/// </summary>
		private void* pHelper;
		/// <summary>
		/// Tree node chosen in the main view, or null when the form was opened at a plain address.
		/// </summary>
		private TreeNode Node;
		private ulong DisplayStartingAddress;
		private Symbols pSymbols;
		private Settings pSettings;
		private byte* pMemory;
		/// <summary>
		/// Target of the last clicked call, or 0. DrawItem paints the row at this address in the
		/// jump-target colour.
		/// </summary>
		private ulong JumpTarget;
		/// <summary>
		/// Register mask picked from the Highlight Register menus; 0 means no row is highlighted.
		/// </summary>
		private ulong HighLightRegister;
		/// <summary>
		/// Decoded instructions for the current view, rebuilt on every DisplayAnalysis.
		/// </summary>
		private ArrayList InstructionList;
		/// <summary>
		/// One entry per list box row, at the same index, so e.Index and SelectedIndex can be used
		/// to look up here.
		/// </summary>
		private ArrayList DisassemblyListing;
		/// <summary>
		/// After sorting, its order matches LocalSymbolsListBox, so the double-click handler
		/// indexes it by the list box selection.
		/// </summary>
		private ArrayList LocalSymbolList;
		private ArrayList ParameterList;
		private ArrayList LocalVarsList;
		private ArrayList SourceLinesList;
		/// <summary>
		/// Row inserted where an instruction does not start where the previous one ended.
		/// </summary>
		private String GapSeparator;
		private String JumpSeparator;
		/// <summary>
		/// Only the length of the two padding strings is used: 32 columns for object code and 16
		/// for the mnemonic field.
		/// </summary>
		private String ObjCodePadding;
		private String InstructionPadding;
		/// <summary>
		/// True when a section node was chosen. It forces linear listing and disables the Analyze
		/// item.
		/// </summary>
		private Boolean SectionDisassembly;
		/// <summary>
		/// Widest measured row in pixels. It starts at the saved form width, so it only ever grows
		/// beyond that.
		/// </summary>
		private int HorizontalExtent;

		/// <summary>
		/// Shared setup for both constructors. Controls are created first, then empty lists and the
		/// fixed row strings, with no highlight and no jump target.
		/// </summary>
		public void Init()
		{
			InitializeComponent();

			InstructionList = new ArrayList();
			DisassemblyListing = new ArrayList();
			LocalSymbolList = new ArrayList();
			ParameterList = new ArrayList();
			LocalVarsList = new ArrayList();
			SourceLinesList = new ArrayList();

			GapSeparator = ";********************************************************************************";
			JumpSeparator = ";";
			ObjCodePadding = "                                ";
			InstructionPadding = "                ";
			HighLightRegister = 0;
			JumpTarget = 0;
		}

		/// <summary>
		/// Opens at an explicit virtual address; Load then only sets the title from it.
		/// </summary>
		public Disassembly(void* pMainHelper, UInt64 StartingAddress, Symbols pMainSymbols, Settings pMainSettings)
		{
			try
			{
				Init();

				pHelper = pMainHelper;
				Node = null;
				pSymbols = pMainSymbols;
				pSettings = pMainSettings;
				DisplayStartingAddress = StartingAddress;
				HorizontalExtent = pSettings.DisassemblyFormSizeWidth;
			}
			catch
			{
				// Releases whatever InitializeComponent created before the failure, then rethrows
				// so the caller sees the error.
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Opens for a tree node. DisplayStartingAddress is left for Disassembly_Load to derive
		/// from the node's data.
		/// </summary>
		public Disassembly(void* pMainHelper, TreeNode MainTreeViewNode, Symbols pMainSymbols, Settings pMainSettings)
		{
			try
			{
				Init();

				pHelper = pMainHelper;
				Node = MainTreeViewNode;
				pSymbols = pMainSymbols;
				pSettings = pMainSettings;
				HorizontalExtent = pSettings.DisassemblyFormSizeWidth;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}
		
		private class DisassemblyListingItem
		{
			public UInt64 VirtualAddress;
			public UInt64 JumpTarget;
			public UInt64 RegistersUsed;
			public enuInstructionType itInstructionType;
			public String DisplayedString;
		}

		private class LocalSymbolItem
		{
			public UInt64 InstructionAddress;
			public UInt64 SymbolAddress;
			public Boolean StackVariable;
			public String SymbolName;
		}

		/// <summary>
		/// Orders symbols by String.Compare, which is culture-sensitive. Equal names are ordered by
		/// the address of the instruction that names them, so a symbol used twice lists its uses in
		/// address order.
		/// </summary>
		private class LocalSymbolsByName : IComparer
		{
			int IComparer.Compare(Object Left, Object Right)
			{
				int Comparison;
				LocalSymbolItem LeftName;
				LocalSymbolItem RightName = null;

				LeftName = (LocalSymbolItem)Left;
				RightName = (LocalSymbolItem)Right;

				Comparison = String.Compare(LeftName.SymbolName, RightName.SymbolName);
				
				if (Comparison == 0)
				{
					if (LeftName.InstructionAddress > RightName.InstructionAddress)
					{
						Comparison = 1;
					}
					else if (LeftName.InstructionAddress < RightName.InstructionAddress)
					{
						Comparison = -1;
					}
					else
					{
						Comparison = 0;
					}
				}

				return Comparison;
			}
		}

		/// <summary>
		/// Linear scan for the first row whose VirtualAddress equals SearchAddress. The row index
		/// is written through Index and the item returned. When nothing matches, Index is -1 and
		/// the result is null.
		/// </summary>
		private DisassemblyListingItem SearchDisassemblyListing(UInt64 SearchAddress, int* Index)
		{
			IEnumerator Enumerator = null;
			DisassemblyListingItem ReturnHold = null;
			DisassemblyListingItem SearchItem = null;
		
			*Index = -1;

			Enumerator = DisassemblyListing.GetEnumerator();

			try
			{
				while (Enumerator.MoveNext())
				{
					SearchItem = (DisassemblyListingItem)Enumerator.Current;
					*Index = *Index + 1;

					if (SearchItem.VirtualAddress == SearchAddress)
					{
						ReturnHold = SearchItem;
						return ReturnHold;
					}
				}
			}
			finally
			{
				// Nongeneric enumerators need not be IDisposable, so the code checks before
				// disposing.
				if (Enumerator is IDisposable)
				{
					((IDisposable)Enumerator).Dispose();
				}
			}

			*Index = -1;
			ReturnHold = null;

			return ReturnHold;
		}

		/// <summary>
		/// Adds the text to the list box but not to DisassemblyListing. Every caller must add the
		/// returned item to DisassemblyListing right away, or the two lists lose step.
		/// </summary>
		private DisassemblyListingItem AddDisassemblyListingItem(UInt64 VirtualAddress, UInt64 JumpTarget, UInt64 RegistersUsed, enuInstructionType itInstructionType, String DisplayedString)
		{
			DisassemblyListingItem NewItem;
			Graphics g = null;
			int StringLength;

			DisassemblyListBox.Items.Add(DisplayedString);

			NewItem = new DisassemblyListingItem();
			NewItem.VirtualAddress = VirtualAddress;
			NewItem.JumpTarget = JumpTarget;
			NewItem.RegistersUsed = RegistersUsed;
			NewItem.itInstructionType = itInstructionType;
			NewItem.DisplayedString = DisplayedString;

			// Measures the row in the list box font and widens HorizontalExtent, so the horizontal
			// scrollbar can reach the longest row.
			g = DisassemblyListBox.CreateGraphics();

			try
			{
				StringLength = (int)g.MeasureString(DisplayedString, DisassemblyListBox.Font).Width;
				if (StringLength > this.HorizontalExtent)
				{
					this.HorizontalExtent = StringLength;
				}
			}
			finally
			{
				if (g is IDisposable)
				{
					g.Dispose();
				}
			}

			return NewItem;
		}

		/// <summary>
		/// Non-instruction row (separator or label): address, target and registers are 0, and the
		/// invalid type makes DrawItem use the non-code colour.
		/// </summary>
		private DisassemblyListingItem AddDisassemblyListingItem(String DisplayedString)
		{
			return AddDisassemblyListingItem(0, 0, 0, enuInstructionType.itInvalidInstruction, DisplayedString);
		}

		/// <summary>
		/// Records a named target together with the instruction that refers to it. The list is
		/// sorted and shown at the end of DisplayAnalysis.
		/// </summary>
		private void AddLocalSymbolItem(UInt64 InstructionAddress, UInt64 SymbolAddress, String SymbolName, [MarshalAs(UnmanagedType.U1)] Boolean StackVariable)
		{
			LocalSymbolItem NewItem = null;

			NewItem = new LocalSymbolItem();
			NewItem.InstructionAddress = InstructionAddress;
			NewItem.SymbolAddress = SymbolAddress;
			NewItem.StackVariable = StackVariable;
			NewItem.SymbolName = SymbolName;
			LocalSymbolList.Add(NewItem);
		}
		
		/// <summary>
		/// Copies the saved display settings into the menu checks before the first build, because
		/// DisplayAnalysis reads the checks rather than the settings.
		/// </summary>
		private void Disassembly_Load(object sender, System.EventArgs e)
		{
			NodeData ndData = null;
			ulong ImageBase = Importer.mImageBase(pHelper);

			DisassemblyListBox.Font = new Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);
			DisassemblyDisplayObjectCodeMenuItem.Checked = pSettings.DisplayObjCode;
			DisassemblyUseUppercaseMenuItem.Checked = pSettings.UseUppercase;
			DisassemblyEmbedSymbolsMenuItem.Checked = pSettings.EmbedSymbols;
			DisassemblyAnalyzeMenuItem.Checked = pSettings.RecursiveAnalysis;
			SectionDisassembly = false;

			if (Node != null)
			{
				ndData = (NodeData)Node.Tag;
				switch (ndData.NodeType)
				{
					case tNodeType.ntOptionalHeader:
						// The entry point
						DisplayStartingAddress = ImageBase + Importer.mAddressOfEntryPoint(pHelper);
						break;

					case tNodeType.ntSectionEntry:
						// The whole section, from its start
						DisplayStartingAddress = ImageBase + Importer.mSectionVirtualAddress(pHelper, (int)ndData.NodeHelper);
						SectionDisassembly = true;
						break;

					default:
						// Exports and code symbols name the RVA of their code
						DisplayStartingAddress = ImageBase + ndData.NodeHelper;
						break;
				}
				// The title is also the first line of a copy to the clipboard.
				Text = "Disassembly for " + ndData.NodeString;
			}
			else
			{
				Text = "Disassembly at 0x" + DisplayStartingAddress.ToString("X16");
			}

			// Builds the listing before the form is shown; Disassembly_Shown then applies the
			// saved sizes.
			DisplayAnalysis();
		}

		/// <summary>
		/// Clears both listings and both symbol lists, gathers instructions, and emits rows.
		/// BeginUpdate/EndUpdate hold off repainting until every row is in.
		/// </summary>
		private void DisplayAnalysis()
		{
			ulong ImageBase = Importer.mImageBase(pHelper);
			ulong Address;
			ulong PreviousEnd = 0;
			String SymbolName;

			Cursor.Current = Cursors.WaitCursor;
			DisassemblyListBox.BeginUpdate();
			DisassemblyListBox.Items.Clear();
			DisassemblyListing.Clear();
			InstructionList.Clear();
			LocalSymbolList.Clear();
			LocalSymbolsListBox.Items.Clear();

			// A section, or without Analyze, is listed in a line from its start; a function with
			// Analyze as the helper follows it from its entry
			if (SectionDisassembly || !DisassemblyAnalyzeMenuItem.Checked)
			{
				LinearInstructions(ImageBase);
			}
			else
			{
				AnalyzedInstructions();
			}

			foreach (InstructionItem Item in InstructionList)
			{
				Address = Item.InstructionAddress;
				// PreviousEnd is 0 only before the first instruction, so no gap row leads the
				// listing. For example, an instruction at 0x1000 of size 5 gives PreviousEnd
				// 0x1005, and a next address of 0x1010 puts a gap row between them.
				if (PreviousEnd != 0 && Address != PreviousEnd)
				{
					DisassemblyListing.Add(AddDisassemblyListingItem(GapSeparator));
				}
				if (DisassemblyEmbedSymbolsMenuItem.Checked)
				{
					// A symbol at the instruction's own address becomes a "name:" label row above
					// it.
					SymbolName = pSymbols.SymbolNameAtAddress((long)Address);
					if (SymbolName.Length > 0)
					{
						DisassemblyListing.Add(AddDisassemblyListingItem(SymbolName + ":"));
					}
				}

				// Named targets feed the local-symbols pane only while Embed Symbols is checked.
				if (Item.InstructionAddressTarget != 0 && DisassemblyEmbedSymbolsMenuItem.Checked)
				{
					SymbolName = pSymbols.SymbolNameAtAddress((long)Item.InstructionAddressTarget);
					if (SymbolName.Length > 0)
					{
						AddLocalSymbolItem(Address, Item.InstructionAddressTarget, SymbolName, false);
					}
				}
				DisassemblyListing.Add(AddDisassemblyListingItem(Address, Item.InstructionAddressTarget, Item.InstructionRegistersUsed, Item.itInstructionType, FormatInstruction(Item, ImageBase)));
				// Instructions from AnalyzedInstructions need not be contiguous, so this end
				// address is what detects the gaps.
				PreviousEnd = Address + Item.InstructionSize;

				// After a return or a jump the code does not go on
				if (Item.itInstructionType == enuInstructionType.itUnconditionalBranchInstruction || Item.itInstructionType == enuInstructionType.itUnconditionalJumpInstruction || Item.itInstructionType == enuInstructionType.itIndirectJumpInstruction)
				{
					DisassemblyListing.Add(AddDisassemblyListingItem(JumpSeparator));
				}
			}

			// The symbols the code names, by name
			LocalSymbolList.Sort(new LocalSymbolsByName());
			// Added in sorted order so that list box index i names LocalSymbolList[i].
			foreach (LocalSymbolItem LocalSymbol in LocalSymbolList)
			{
				LocalSymbolsListBox.Items.Add(LocalSymbol.SymbolName);
			}

			// Set after all rows are measured, so the scrollbar covers the widest row.
			DisassemblyListBox.HorizontalExtent = HorizontalExtent;
			DisassemblyListBox.EndUpdate();
			Cursor.Current = Cursors.Default;
		}

		// Consecutive instructions from the starting address, at most MaxInstructions, within its
		// section and the code, into InstructionList
		private void LinearInstructions(ulong ImageBase)
		{
			// Stops at whichever comes first: MaxInstructions, the section end, or an RVA the
			// helper does not count as code.
			ulong Address = DisplayStartingAddress;
			uint RVA = (uint)(Address - ImageBase);
			// An index of 0 or below is taken as no section. End then stays 0 and nothing is
			// listed.
			int Index = Importer.mSectionIndexGivenVA(pHelper, RVA);
			_IMAGE_SECTION_HEADER* pSection = Index > 0 ? Importer.mGetSectionHeader(pHelper, Index) : null;
			// The end uses the smaller of the virtual and raw sizes. For example, VirtualAddress
			// 0x1000, VirtualSize 0x2345 and SizeOfRawData 0x2400 end the listing at ImageBase +
			// 0x3345.
			ulong End = pSection != null ? ImageBase + pSection->VirtualAddress + Math.Min(pSection->VirtualSize, pSection->SizeOfRawData) : 0;

			while (InstructionList.Count < pSettings.MaxInstructions && Address < End && Importer.mIsCodeRVA(pHelper, (uint)(Address - ImageBase)))
			{
				InstructionItem Item = DisassembleInstruction(Address);
				InstructionList.Add(Item);
				Address += Item.InstructionSize;
			}
		}

		// The instructions the helper finds from the starting address, in address order, into
		// InstructionList
		private void AnalyzedInstructions()
		{
			uint i;
			uint Count = 0;
			// Native buffer for up to MaxInstructions entries, one byte over. It is filled by the
			// helper and released with Importer.delete once the addresses are read.
			_INSTRUCTION_ITEM* pItems = (_INSTRUCTION_ITEM*)Importer.@new((ulong)pSettings.MaxInstructions * (ulong)sizeof(_INSTRUCTION_ITEM) + 1);

			// The helper writes how many entries it filled into Count. The loop reads only those
			// entries and decodes each address again here for full details.
			Importer.mGetInstructionsForFunction(pHelper, DisplayStartingAddress, pItems, (uint)pSettings.MaxInstructions, &Count);
			for (i = 0; i < Count; i++)
			{
				InstructionList.Add(DisassembleInstruction(pItems[i].Address));
			}
			Importer.delete(pItems);
		}

		/// <summary>
		/// Decodes one instruction at a virtual address by mapping it to image memory through its
		/// RVA. The disassembler fills Info and two 256-character buffers that new String reads up
		/// to their terminator.
		/// </summary>
		private InstructionItem DisassembleInstruction(ulong Address)
		{
			_DISASSEMBLER_INFO Info;
			char* Mnemonic = stackalloc char[256];
			char* Operands = stackalloc char[256];
			byte* pCode = Importer.mImageRvaToVa(pHelper, (uint)(Address - Importer.mImageBase(pHelper)));
			InstructionItem Item = new InstructionItem();

			Importer.mDisassembler(pCode, Address, &Info, Mnemonic, Operands);
			Item.InstructionAddress = Address;
			Item.InstructionAddressTarget = Info.TargetAddress;
			Item.InstructionRegistersUsed = Info.RegistersUsed;
			Item.InstructionSourceRegister = Info.SourceRegister;
			Item.InstructionTargetRegister = Info.TargetRegister;
			Item.InstructionSize = Info.InstructionSize;
			Item.InstructionImmediateData = Info.ImmediateData;
			Item.itInstructionType = (enuInstructionType)Info.InstructionType;
			Item.InstructionObjectCode = new ArrayList();
			// Copies InstructionSize bytes from the mapped code so that Display Object Code can
			// show them later without another lookup.
			for (uint i = 0; i < Info.InstructionSize; i++)
			{
				Item.InstructionObjectCode.Add(pCode[i]);
			}
			// The mnemonic is padded to 15 characters plus a space, so operands start at column 16
			// unless the mnemonic is longer. For example, "mov" becomes "mov" followed by 13
			// spaces.
			Item.InstructionText = new String(Mnemonic).PadRight(InstructionPadding.Length - 1) + " " + new String(Operands);
			return Item;
		}

		// One row: the address (an RVA or a VA), the object code, then the instruction, with the
		// name of what it targets in place of the address
		private String FormatInstruction(InstructionItem Item, ulong ImageBase)
		{
			// Address, object code and instruction text. When the target is named, the name
			// replaces the hex target address in the text, or follows the instruction after " ; "
			// if that text is not found.
			StringBuilder Row = new StringBuilder();
			String Instruction = Item.InstructionText;
			String SymbolName = null;
			// Uppercase hex without leading zeros. For example, target 0x140001000 gives
			// "0x140001000", which the ordinal search must find exactly in the operand text.
			String TargetText = "0x" + Item.InstructionAddressTarget.ToString("X");
			int TargetIndex = -1;

			// RVAs print as 8 hex digits and VAs as 16. For example, VA 0x140001000 with ImageBase
			// 0x140000000 prints as 00001000 in RVA mode.
			Row.Append(pSettings.UseRVAs ? (Item.InstructionAddress - ImageBase).ToString("X8") : Item.InstructionAddress.ToString("X16"));
			Row.Append("  ");
			if (DisassemblyDisplayObjectCodeMenuItem.Checked)
			{
				StringBuilder ObjectCode = new StringBuilder();
				foreach (byte Code in Item.InstructionObjectCode)
				{
					ObjectCode.Append(Code.ToString("X2"));
					ObjectCode.Append(" ");
				}
				// Each byte is shown as "XX " (3 characters). The bytes are padded to 32 columns,
				// so instructions line up while the object code is at most 32 characters long. For
				// example, 5 bytes make 15 characters and 17 spaces.
				Row.Append(ObjectCode.ToString().PadRight(ObjCodePadding.Length));
			}

			if (Item.InstructionAddressTarget != 0 && DisassemblyEmbedSymbolsMenuItem.Checked)
			{
				SymbolName = pSymbols.SymbolNameAtAddress((long)Item.InstructionAddressTarget);
				if (SymbolName.Length > 0)
				{
					TargetIndex = Instruction.IndexOf(TargetText, StringComparison.Ordinal);
				}
			}

			if (TargetIndex >= 0)
			{
				// Only the text around the name is recased, so the symbol keeps its own spelling.
				Row.Append(ChangeCase(Instruction.Substring(0, TargetIndex)));
				Row.Append(SymbolName);
				Row.Append(ChangeCase(Instruction.Substring(TargetIndex + TargetText.Length)));
			}
			else
			{
				Row.Append(ChangeCase(Instruction));
				if (SymbolName != null && SymbolName.Length > 0)
				{
					Row.Append("  ; ");
					Row.Append(SymbolName);
				}
			}
			return Row.ToString();
		}

		/// <summary>
		/// Uses the invariant culture, so the case change does not depend on the user's locale.
		/// </summary>
		private String ChangeCase(String Text)
		{
			return DisassemblyUseUppercaseMenuItem.Checked ? Text.ToUpperInvariant() : Text.ToLowerInvariant();
		}

		/// <summary>
		/// Preview for the Jump/Call tooltip: the target's label, then up to
		/// MaxDisassemblyToolTipCount instructions decoded straight from the image from the target
		/// onward.
		/// </summary>
		private void DisplayToolTip(DisassemblyListingItem SelectedListingItem, StringBuilder ToolTipText)
		{
			ulong ImageBase = Importer.mImageBase(pHelper);
			ulong Address = SelectedListingItem.JumpTarget;
			String SymbolName = pSymbols.SymbolNameAtAddress((long)Address);

			// The target's name, then its first instructions
			if (SymbolName.Length > 0)
			{
				ToolTipText.AppendLine(SymbolName + ":");
			}
			// A zero target or one at or below ImageBase fails the first address test, so no
			// instructions are added. The loop also stops on the first non-code RVA.
			for (int i = 0; i < pSettings.MaxDisassemblyToolTipCount && Address > ImageBase && Importer.mIsCodeRVA(pHelper, (uint)(Address - ImageBase)); i++)
			{
				InstructionItem Item = DisassembleInstruction(Address);
				ToolTipText.AppendLine(FormatInstruction(Item, ImageBase));
				Address += Item.InstructionSize;
			}
		}

		/// <summary>
		/// Also called on double-click. It uses the selected row's JumpTarget and does nothing when
		/// nothing is selected or the target is 0.
		/// </summary>
		private void DisassemblyGoToMenuItem_Click(object sender, System.EventArgs e)
		{
			int Index;
			ulong ImageBase = Importer.mImageBase(pHelper);
			DisassemblyListingItem SelectedListingItem = null;

			if (DisassemblyListBox.SelectedItem == null)
			{
				return;
			}

			// The target's row where the listing holds it, else a listing from the target
			SelectedListingItem = (DisassemblyListingItem)DisassemblyListing[DisassemblyListBox.SelectedIndex];
			if (SelectedListingItem.JumpTarget == 0)
			{
				return;
			}
			SearchDisassemblyListing(SelectedListingItem.JumpTarget, &Index);
			// When the target is not in the current listing but is code, the view restarts at the
			// target. SectionDisassembly is cleared so the Analyze check picks linear or analyzed
			// listing. A non-code target that is not listed leaves everything as it was.
			if (Index < 0 && SelectedListingItem.JumpTarget > ImageBase && Importer.mIsCodeRVA(pHelper, (uint)(SelectedListingItem.JumpTarget - ImageBase)))
			{
				DisplayStartingAddress = SelectedListingItem.JumpTarget;
				SectionDisassembly = false;
				Text = "Disassembly at 0x" + DisplayStartingAddress.ToString("X16");
				DisplayAnalysis();
			}
			// After a rebuild this finds the target's row in the new listing.
			SelectListingRow(SelectedListingItem.JumpTarget);
		}

		// Selects and shows the row of the instruction at Address, where the listing holds one
		private void SelectListingRow(UInt64 Address)
		{
			// Selects the row and scrolls it to the top of the list box. Does nothing when no row
			// has that address.
			int Index;

			SearchDisassemblyListing(Address, &Index);
			if (Index >= 0)
			{
				DisassemblyListBox.SelectedIndex = Index;
				DisassemblyListBox.TopIndex = Index;
			}
		}

		/// <summary>
		/// Shared by the Edit menu item and the context-menu item.
		/// </summary>
		private void DisassemblyLocateStartingAddressMenuItem_Click(object sender, System.EventArgs e)
		{
			SelectListingRow(DisplayStartingAddress);
		}

		private void LocalSymbolsListBox_DoubleClick(object sender, System.EventArgs e)
		{
			if (LocalSymbolsListBox.SelectedIndex < 0)
			{
				return;
			}

			// The instruction that names the symbol
			SelectListingRow(((LocalSymbolItem)LocalSymbolList[LocalSymbolsListBox.SelectedIndex]).InstructionAddress);
		}

		/// <summary>
		/// Runs after Load has built the listing, so the saved width does not shrink the scroll
		/// extent measured during the build.
		/// </summary>
		private void Disassembly_Shown(object sender, EventArgs e)
		{
			Size FormSize;
			FormSize = new Size(pSettings.DisassemblyFormSizeWidth, pSettings.DisassemblyFormSizeHeight);
			Size = FormSize;
			DisassemblyListBox.HorizontalExtent = HorizontalExtent;
			DisassemblySplitContainer.SplitterDistance = pSettings.DisassemblySplitterDistance;
		}
		
		/// <summary>
		/// Saves the size and splitter position for the next form opened; Disassembly_Shown reads
		/// them back.
		/// </summary>
		private void Disassembly_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			pSettings.DisassemblyFormSizeWidth = this.Size.Width;
			pSettings.DisassemblyFormSizeHeight = this.Size.Height;
			pSettings.DisassemblySplitterDistance = DisassemblySplitContainer.SplitterDistance;
		}
		
		private void Disassembly_Activated(object sender, System.EventArgs e)
		{
			// Merges this form's Edit menu into the main strip while this form is active. The
			// designer sets Replace at merge index 1. Deactivate undoes the merge.
			ToolStripManager.Merge(DisassemblyMenuStrip, "MainMenuStrip");
		}
		
		private void Disassembly_Deactivate(object sender, System.EventArgs e)
		{
			ToolStripManager.RevertMerge("MainMenuStrip");
		}
		
		/// <summary>
		/// Analyze is disabled for section views. Go to is enabled and labelled with the target
		/// (name and address when named) only for return-type, call and indirect-call rows;
		/// otherwise it is reset. With no selection only Analyze is updated.
		/// </summary>
		private void DisassemblyEditMenu_DropDownOpening(object sender, System.EventArgs e)
		{
			DisassemblyListingItem SelectedListingItem = null;
			StringBuilder MenuSymbol = null;
			String SymbolHold = null;
			
			DisassemblyAnalyzeMenuItem.Enabled = !SectionDisassembly;

			if (DisassemblyListBox.SelectedItem == null)
			{
				return;
			}

			SelectedListingItem = (DisassemblyListingItem)DisassemblyListing[DisassemblyListBox.SelectedIndex];
			if (SelectedListingItem.itInstructionType == enuInstructionType.itUnconditionalBranchInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itCallInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itIndirectCallInstruction)
			{
				SymbolHold = pSymbols.SymbolNameAtAddress((long)SelectedListingItem.JumpTarget);
				if (SymbolHold.Length > 0)
				{
					MenuSymbol = new StringBuilder("&Go to ");
					MenuSymbol.Append(SymbolHold);
					MenuSymbol.Append(" (0x");
					MenuSymbol.Append(SelectedListingItem.JumpTarget.ToString("X16"));
					MenuSymbol.Append(")");
					DisassemblyGoToMenuItem.Text = MenuSymbol.ToString();
				}
				else
				{
					DisassemblyGoToMenuItem.Text = "&Go to 0x" + SelectedListingItem.JumpTarget.ToString("X16");
				}

				DisassemblyGoToMenuItem.Enabled = true;
			}
			else
			{
				DisassemblyGoToMenuItem.Text = "&Go to";
				DisassemblyGoToMenuItem.Enabled = false;
			}
		}
		
		/// <summary>
		/// Copies the title and then every row as shown. Does nothing on an empty listing.
		/// </summary>
		private void DisassemblyCopyMenuItem_Click(object sender, System.EventArgs e)
		{
			int Index;
			System.Text.StringBuilder ItemDetails = null;

			if (DisassemblyListBox.Items.Count < 1)
			{
				return;
			}

			ItemDetails = new System.Text.StringBuilder();
			ItemDetails.AppendLine(this.Text);

			for (Index = 0; Index < DisassemblyListBox.Items.Count; Index += 1)
			{
				ItemDetails.AppendLine(DisassemblyListBox.Items[Index].ToString());
			}

			Clipboard.SetDataObject(ItemDetails.ToString());
		}
		
		/// <summary>
		/// Re-reads the object code, case and symbol settings (not Analyze) into the checks and
		/// rebuilds, so changes made elsewhere appear here.
		/// </summary>
		private void DisassemblyRefreshMenuItem_Click(object sender, System.EventArgs e)
		{
			DisassemblyDisplayObjectCodeMenuItem.Checked = pSettings.DisplayObjCode;
			DisassemblyUseUppercaseMenuItem.Checked = pSettings.UseUppercase;
			DisassemblyEmbedSymbolsMenuItem.Checked = pSettings.EmbedSymbols;
			DisplayAnalysis();
		}
		
		/// <summary>
		/// Each toggle flips its check and rebuilds, because the rows are formatted from the check
		/// states at build time.
		/// </summary>
		private void DisassemblyAnalyzeMenuItem_Click(object sender, System.EventArgs e)
		{
			DisassemblyAnalyzeMenuItem.Checked = !DisassemblyAnalyzeMenuItem.Checked;
			DisplayAnalysis();
		}
		
		private void DisassemblyDisplayObjectCodeMenuItem_Click(object sender, System.EventArgs e)
		{
			DisassemblyDisplayObjectCodeMenuItem.Checked = !DisassemblyDisplayObjectCodeMenuItem.Checked;
			DisplayAnalysis();
		}
		
		private void DisassemblyUseUppercaseMenuItem_Click(object sender, System.EventArgs e)
		{
			DisassemblyUseUppercaseMenuItem.Checked = !DisassemblyUseUppercaseMenuItem.Checked;
			DisplayAnalysis();
		}
		
		private void DisassemblyEmbedSymbolsMenuItem_Click(object sender, System.EventArgs e)
		{
			DisassemblyEmbedSymbolsMenuItem.Checked = !DisassemblyEmbedSymbolsMenuItem.Checked;
			DisplayAnalysis();
		}
		
		/// <summary>
		/// Handles both the Edit submenu and the context submenu. All items in both are unchecked,
		/// then the pair matching the sender is checked, so the two menus stay in step.
		/// </summary>
		private void RegMenuItem_Click(object sender, System.EventArgs e)
		{
			IEnumerator ContextMenuEnumerator = null;
			IEnumerator MainMenuEnumerator = null;
			ToolStripMenuItem RegMenuItem = null;

			MainMenuEnumerator = DisassemblyHighlightRegisterMenuItem.DropDownItems.GetEnumerator();

			try
			{
				while (MainMenuEnumerator.MoveNext())
				{
					RegMenuItem = (ToolStripMenuItem)MainMenuEnumerator.Current;
					RegMenuItem.Checked = false;
				}
			}
			finally
			{
				if (MainMenuEnumerator is IDisposable)
				{
					((IDisposable)MainMenuEnumerator).Dispose();
				}
			}

			ContextMenuEnumerator = ContextHighlightRegisterMenuItem.DropDownItems.GetEnumerator();

			try
			{
				while (ContextMenuEnumerator.MoveNext())
				{
					RegMenuItem = (ToolStripMenuItem)ContextMenuEnumerator.Current;
					RegMenuItem.Checked = false;
				}
			}
			finally
			{
				if (ContextMenuEnumerator is IDisposable)
				{
					((IDisposable)ContextMenuEnumerator).Dispose();
				}
			}

			if (sender == RegRAXMenuItem || sender == PopUpRAXMenuItem)
			{
				// Each register choice sets a fixed mask that DrawItem ANDs with each row's
				// RegistersUsed; any overlapping bit highlights the row.
				this.HighLightRegister = 0x4000000001;
				RegRAXMenuItem.Checked = true;
				PopUpRAXMenuItem.Checked = true;
			}
			else if (sender == RegRCXMenuItem || sender == PopUpRCXMenuItem)
			{
				this.HighLightRegister = 0x8000000004;
				RegRCXMenuItem.Checked = true;
				PopUpRCXMenuItem.Checked = true;
			}
			else if (sender == RegRDXMenuItem || sender == PopUpRDXMenuItem)
			{
				this.HighLightRegister = 0x10000000008;
				RegRDXMenuItem.Checked = true;
				PopUpRDXMenuItem.Checked = true;
			}
			else if (sender == RegRBXMenuItem || sender == PopUpRBXMenuItem)
			{
				this.HighLightRegister = 0x20000000002;
				RegRBXMenuItem.Checked = true;
				PopUpRBXMenuItem.Checked = true;
			}
			else if (sender == RegRSIMenuItem || sender == PopUpRSIMenuItem)
			{
				this.HighLightRegister = 0x100000000020;
				RegRSIMenuItem.Checked = true;
				PopUpRSIMenuItem.Checked = true;
			}
			else if (sender == RegRDIMenuItem || sender == PopUpRDIMenuItem)
			{
				this.HighLightRegister = 0x200000000010;
				RegRDIMenuItem.Checked = true;
				PopUpRDIMenuItem.Checked = true;
			}
			else if (sender == RegRSPMenuItem || sender == PopUpRSPMenuItem)
			{
				this.HighLightRegister = 0x40000000080;
				RegRSPMenuItem.Checked = true;
				PopUpRSPMenuItem.Checked = true;
			}
			else if (sender == RegRBPMenuItem || sender == PopUpRBPMenuItem)
			{
				this.HighLightRegister = 0x80000000040;
				RegRBPMenuItem.Checked = true;
				PopUpRBPMenuItem.Checked = true;
			}
			else if (sender == RegR8MenuItem || sender == PopUpR8MenuItem)
			{
				this.HighLightRegister = 0x100;
				RegR8MenuItem.Checked = true;
				PopUpR8MenuItem.Checked = true;
			}
			else if (sender == RegR9MenuItem || sender == PopUpR9MenuItem)
			{
				this.HighLightRegister = 0x200;
				RegR9MenuItem.Checked = true;
				PopUpR9MenuItem.Checked = true;
			}
			else if (sender == RegR10MenuItem || sender == PopUpR10MenuItem)
			{
				this.HighLightRegister = 0x400;
				RegR10MenuItem.Checked = true;
				PopUpR10MenuItem.Checked = true;
			}
			else if (sender == RegR11MenuItem || sender == PopUpR11MenuItem)
			{
				this.HighLightRegister = 0x800;
				RegR11MenuItem.Checked = true;
				PopUpR11MenuItem.Checked = true;
			}
			else if (sender == RegR12MenuItem || sender == PopUpR12MenuItem)
			{
				this.HighLightRegister = 0x1000;
				RegR12MenuItem.Checked = true;
				PopUpR12MenuItem.Checked = true;
			}
			else if (sender == RegR13MenuItem || sender == PopUpR13MenuItem)
			{
				this.HighLightRegister = 0x2000;
				RegR13MenuItem.Checked = true;
				PopUpR13MenuItem.Checked = true;
			}
			else if (sender == RegR14MenuItem || sender == PopUpR14MenuItem)
			{
				this.HighLightRegister = 0x4000;
				RegR14MenuItem.Checked = true;
				PopUpR14MenuItem.Checked = true;
			}
			else if (sender == RegR15MenuItem || sender == PopUpR15MenuItem)
			{
				this.HighLightRegister = 0x8000;
				RegR15MenuItem.Checked = true;
				PopUpR15MenuItem.Checked = true;
			}
			else
			{
				// None, or any sender that matches no register item, sets mask 0, so no row is
				// highlighted.
				this.HighLightRegister = 0;
				RegNoneMenuItem.Checked = true;
				PopUpNoneMenuItem.Checked = true;
			}

			// The rebuild repaints every row with the new mask.
			DisplayAnalysis();
		}
		
		/// <summary>
		/// Only flips the check. DisassemblyListBox_Click reads it on the next click.
		/// </summary>
		private void DisassemblyDisplayJumpCallPreviewMenuItem_Click(object sender, System.EventArgs e)
		{
			DisassemblyDisplayJumpCallPreviewMenuItem.Checked = !DisassemblyDisplayJumpCallPreviewMenuItem.Checked;
		}
		
		/// <summary>
		/// Same rules as the Edit menu's drop-down handler, but labels have no accelerator. With no
		/// selection the item keeps its previous text and state.
		/// </summary>
		private void DisassemblyContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			DisassemblyListingItem SelectedListingItem = null;
			StringBuilder MenuSymbol = null;
			String SymbolHold = null;
			
			if (DisassemblyListBox.SelectedItem == null)
			{
				return;
			}

			SelectedListingItem = (DisassemblyListingItem)DisassemblyListing[DisassemblyListBox.SelectedIndex];
			if (SelectedListingItem.itInstructionType == enuInstructionType.itUnconditionalBranchInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itCallInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itIndirectCallInstruction)
			{
				SymbolHold = pSymbols.SymbolNameAtAddress((long)SelectedListingItem.JumpTarget);
				if (SymbolHold.Length > 0)
				{
					MenuSymbol = new StringBuilder("Go to ");
					MenuSymbol.Append(SymbolHold);
					MenuSymbol.Append(" (0x");
					MenuSymbol.Append(SelectedListingItem.JumpTarget.ToString("X16"));
					MenuSymbol.Append(")");
					ContextGoToMenuItem.Text = MenuSymbol.ToString();
				}
				else
				{
					ContextGoToMenuItem.Text = "Go to 0x" + SelectedListingItem.JumpTarget.ToString("X16");
				}

				ContextGoToMenuItem.Enabled = true;
			}
			else
			{
				ContextGoToMenuItem.Text = "Go to";
				ContextGoToMenuItem.Enabled = false;
			}
		}

		/// <summary>
		/// Owner-draw for each row, looked up in DisassemblyListing by index. Register highlight
		/// takes priority over jump-target highlight. Separator and label rows have RegistersUsed
		/// 0, so they never get the register colour.
		/// </summary>
		private void DisassemblyListBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			SolidBrush TextBrush = null;
			DisassemblyListingItem ListItem = null;
			DrawItemEventArgs BackgroundColor = null;

			ListItem = (DisassemblyListingItem)DisassemblyListing[e.Index];

			if ((ListItem.RegistersUsed & HighLightRegister) != 0)
			{
				BackgroundColor = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State, e.ForeColor, pSettings.HighlightRegisterColor);
				BackgroundColor.DrawBackground();
			}
			else if (JumpTarget != 0 && JumpTarget == ListItem.VirtualAddress)
			{
				BackgroundColor = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State, e.ForeColor, pSettings.HighlightJumpTargetColor);
				BackgroundColor.DrawBackground();
			}
			else
			{
				e.DrawBackground();
			}


			// The text colour follows the row type: non-code for separators and labels, then
			// return-type, call and jump colours, with the default colour for all other types.
			switch (ListItem.itInstructionType)
			{
				case enuInstructionType.itInvalidInstruction:
				{
					TextBrush = pSettings.CachedNonCodeColorBrush;
					break;
				}
				
				case enuInstructionType.itUnconditionalBranchInstruction:
				{
					TextBrush = pSettings.CachedReturnColorBrush;
					break;
				}

				case enuInstructionType.itCallInstruction:
				case enuInstructionType.itIndirectCallInstruction:
				{
					TextBrush = pSettings.CachedCallColorBrush;
					break;
				}

				case enuInstructionType.itUnconditionalJumpInstruction:
				case enuInstructionType.itJumpInstruction:
				case enuInstructionType.itIndirectJumpInstruction:
				{
					TextBrush = pSettings.CachedJumpColorBrush;
					break;
				}

				default:
				{
					TextBrush = pSettings.CachedDefaultColorBrush;
					break;
				}
			}

			e.Graphics.DrawString(ListItem.DisplayedString, e.Font, TextBrush, e.Bounds, StringFormat.GenericDefault);
			e.DrawFocusRectangle();
		}
		
		/// <summary>
		/// Double-clicking a return-type, call or indirect-call row goes to its target, as Go to
		/// does.
		/// </summary>
		private void DisassemblyListBox_DoubleClick(object sender, System.EventArgs e)
		{
			DisassemblyListingItem SelectedListingItem = null;

			if (DisassemblyListBox.SelectedItem == null)
			{
				return;
			}

			SelectedListingItem = (DisassemblyListingItem)DisassemblyListing[DisassemblyListBox.SelectedIndex];
			if (SelectedListingItem.itInstructionType == enuInstructionType.itUnconditionalBranchInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itCallInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itIndirectCallInstruction)
			{
				DisassemblyGoToMenuItem_Click(sender, e);
			}
		}
		
		/// <summary>
		/// A direct or indirect call sets JumpTarget so DrawItem marks the callee's row; any other
		/// row clears it. With the preview on, return-type and call rows get a tooltip preview of
		/// the target, and other rows remove it.
		/// </summary>
		private void DisassemblyListBox_Click(object sender, System.EventArgs e)
		{
			DisassemblyListingItem SelectedListingItem = null;
			StringBuilder ToolTipText = null;
			
			if (DisassemblyListBox.SelectedItem == null)
			{
				return;
			}

			JumpTarget = 0;
			SelectedListingItem = (DisassemblyListingItem)DisassemblyListing[DisassemblyListBox.SelectedIndex];
			if (SelectedListingItem.itInstructionType == enuInstructionType.itCallInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itIndirectCallInstruction)
			{
				JumpTarget = SelectedListingItem.JumpTarget;
			}
			else
			{
				JumpTarget = 0;
			}

			if (DisassemblyDisplayJumpCallPreviewMenuItem.Checked)
			{
				if (SelectedListingItem.itInstructionType == enuInstructionType.itCallInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itIndirectCallInstruction || SelectedListingItem.itInstructionType == enuInstructionType.itUnconditionalBranchInstruction)
				{
					ToolTipText = new StringBuilder();
					DisplayToolTip(SelectedListingItem, ToolTipText);
					DisassemblyToolTip.SetToolTip(DisassemblyListBox, ToolTipText.ToString());
				}
				else
				{
					DisassemblyToolTip.RemoveAll();
				}
			}

			// Repaints so that the old and new jump-target highlights update.
			DisassemblyListBox.Refresh();
		}
		
		/// <summary>
		/// When disposing, releases the designer components, such as the tooltip and context menu,
		/// and then the form itself, even if releasing the components throws.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing == true)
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
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}
	}
}
