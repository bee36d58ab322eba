/*
 * A window that shows the fields of one part of a 64-bit PE image, chosen by the tree node it is
 * given, as lines in a list box, with a Copy command that can be merged into the main window's
 * menu. The constructor only stores the shared helper pointer, node, settings, symbols and .NET
 * reader. Load reads the node's NodeData, picks one Display method by node type, and that method
 * reads structures through Importer calls on pHelper and appends text lines. Addresses pass
 * through FormatAddress, which applies the settings' RVA/VA choice. The window size is read from
 * the settings on Shown and written back on FormClosing, and the menu is merged on Activated and
 * reverted on Deactivate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

namespace PEBrowse64
{
	public partial class Detail : Form
	{
		/// <summary>
		/// Every display method appends its output here, and the Copy handler reads these same
		/// items back.
		/// </summary>
		private System.Windows.Forms.ListBox DetailListBox;
		private System.Windows.Forms.MenuStrip DetailMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem DetailEditMenu;
		private System.Windows.Forms.ToolStripMenuItem DetailCopyMenuItem;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Opaque pointer passed unchanged to every Importer and DotNET call; nothing in this form
		/// frees it.
		/// </summary>
		unsafe private void* pHelper;
		/// <summary>
		/// Its Tag must be a NodeData: Load dispatches on its NodeType, and several views read
		/// NodeHelper as an index or token.
		/// </summary>
		private TreeNode Node;
		/// <summary>
		/// Shared settings object: font, RVA/VA choice and window size are read from it, and the
		/// size is written back on closing.
		/// </summary>
		private Settings pSettings;
		private Symbols pSymbols;
		private DotNET pDotNET;

		/// <summary>
		/// Only stores the references; nothing is read from the image until the Load event fires.
		/// </summary>
		public unsafe Detail(void *pMainHelper, TreeNode MainTreeViewNode, Settings pMainSettings, Symbols pMainSymbols, DotNET pMainDotNET)
		{
			// Stays false if InitializeComponent throws, so the finally block can tell a
			// half-built form from a complete one.
			bool Initialized = false;

			try
			{
				InitializeComponent();

				pHelper = pMainHelper;
				Node = MainTreeViewNode;
				pSettings = pMainSettings;
				pSymbols = pMainSymbols;
				pDotNET = pMainDotNET;

				Initialized = true;
			}
			finally
			{
				if (!Initialized)
				{
					// Releases the partly created form; the exception itself still propagates to
					// the caller.
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Designer layout: a list box that fills the client area below a menu strip holding Edit
		/// &gt; Copy, plus handlers for Load, Shown, Activated, Deactivate and FormClosing.
		/// </summary>
		private void InitializeComponent()
		{
			this.DetailListBox = new System.Windows.Forms.ListBox();
			this.DetailMenuStrip = new System.Windows.Forms.MenuStrip();
			this.DetailEditMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.DetailCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.DetailMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// DetailListBox
			// 
			this.DetailListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DetailListBox.FormattingEnabled = true;
			this.DetailListBox.HorizontalScrollbar = true;
			this.DetailListBox.Location = new System.Drawing.Point(0, 24);
			this.DetailListBox.Name = "DetailListBox";
			this.DetailListBox.Size = new System.Drawing.Size(284, 238);
			this.DetailListBox.TabIndex = 0;
			// 
			// DetailMenuStrip
			// 
			this.DetailMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DetailEditMenu});
			this.DetailMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.DetailMenuStrip.Name = "DetailMenuStrip";
			this.DetailMenuStrip.Size = new System.Drawing.Size(284, 24);
			this.DetailMenuStrip.TabIndex = 1;
			this.DetailMenuStrip.Text = "Edit";
			// 
			// DetailEditMenu
			// 
			this.DetailEditMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DetailCopyMenuItem});
			this.DetailEditMenu.MergeAction = System.Windows.Forms.MergeAction.Replace;
			this.DetailEditMenu.MergeIndex = 1;
			this.DetailEditMenu.Name = "DetailEditMenu";
			this.DetailEditMenu.Size = new System.Drawing.Size(39, 20);
			this.DetailEditMenu.Text = "&Edit";
			// 
			// DetailCopyMenuItem
			// 
			this.DetailCopyMenuItem.Name = "DetailCopyMenuItem";
			this.DetailCopyMenuItem.Size = new System.Drawing.Size(102, 22);
			this.DetailCopyMenuItem.Text = "&Copy";
			this.DetailCopyMenuItem.ToolTipText = "Copy display contents to the clipboard.";
			this.DetailCopyMenuItem.Click += new System.EventHandler(this.DetailCopyMenuItem_Click);
			// 
			// Detail
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 264);
			this.Controls.Add(this.DetailListBox);
			this.Controls.Add(this.DetailMenuStrip);
			this.MainMenuStrip = this.DetailMenuStrip;
			this.Name = "Detail";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Detail";
			this.Deactivate += new System.EventHandler(this.Detail_Deactivate);
			this.Load += new System.EventHandler(this.Detail_Load);
			this.Shown += new System.EventHandler(this.Detail_Shown);
			this.Activated += new System.EventHandler(this.Detail_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Detail_FormClosing);
			this.DetailMenuStrip.ResumeLayout(false);
			this.DetailMenuStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// The try/finally makes sure base.Dispose runs even if disposing the component container
		/// throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
						components.Dispose();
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

		/// <summary>
		/// Index is the data directory number taken from the node's NodeHelper; any index without a
		/// case adds no lines, so the window stays empty.
		/// </summary>
		private void DisplayDataDirectoryDetail(int Index)
		{
			switch (Index)
			{
				case Constants.DataExportDirectory:
					DisplayExportDirectory();
					break;

				case Constants.DataImportDirectory:
					DisplayImportDirectory();
					break;

				case Constants.DataExceptionDirectory:
					DisplayExceptionDirectory();
					break;

				case Constants.DataBaseRelocDirectory:
					DisplayBaseRelocDirectory();
					break;

				case Constants.DataDebugDirectory:
					DisplayDebugDirectory();
					break;

				case Constants.DataTLSDirectory:
					DisplayTLSDirectory();
					break;

				case Constants.DataLoadConfigDirectory:
					DisplayLoadConfigDirectory();
					break;

				case Constants.DataBoundImportDirectory:
					DisplayBoundImportDirectory();
					break;

				case Constants.DataIATDirectory:
					DisplayIATDirectory();
					break;

				case Constants.DataDelayImportDirectory:
					DisplayDelayImportDirectory();
					break;

				case Constants.DataComDescriptorDirectory:
					DisplayComDescriptorDirectory();
					break;
			}
		}

		private void DotNETGenericParamDetails(uint Token)
		{
			DetailListBox.Items.Add("Not implemented yet.");
		}

		private void DotNETGenericParamConstraintDetails(uint Token)
		{
			DetailListBox.Items.Add("Not implemented yet.");
		}

		private void DotNETMethodSpecDetails(uint Token)
		{
			DetailListBox.Items.Add("Not implemented yet.");
		}

		private void DotNETNameDetails(uint Token)
		{
			DetailListBox.Items.Add("Not implemented yet.");
		}


		/// <summary>
		/// Each header field is listed in hex and decimal through AddField.
		/// </summary>
		private unsafe void DisplayDOSHeaderDetail()
		{
			_IMAGE_DOS_HEADER* pDOSHeader = Importer.mGetDOSHeader(pHelper);

			AddField("e_magic", pDOSHeader->e_magic);
			AddField("e_cblp", pDOSHeader->e_cblp);
			AddField("e_cp", pDOSHeader->e_cp);
			AddField("e_crlc", pDOSHeader->e_crlc);
			AddField("e_cparhdr", pDOSHeader->e_cparhdr);
			AddField("e_minalloc", pDOSHeader->e_minalloc);
			AddField("e_maxalloc", pDOSHeader->e_maxalloc);
			AddField("e_ss", pDOSHeader->e_ss);
			AddField("e_sp", pDOSHeader->e_sp);
			AddField("e_csum", pDOSHeader->e_csum);
			AddField("e_ip", pDOSHeader->e_ip);
			AddField("e_cs", pDOSHeader->e_cs);
			AddField("e_lfarlc", pDOSHeader->e_lfarlc);
			AddField("e_ovno", pDOSHeader->e_ovno);
			AddField("e_oemid", pDOSHeader->e_oemid);
			AddField("e_oeminfo", pDOSHeader->e_oeminfo);
			// e_lfanew is signed, so it is cast to fit AddField's uint; the hex shows its bit
			// pattern.
			AddField("e_lfanew", (uint)pDOSHeader->e_lfanew);
		}

		private unsafe void DisplayFileHeaderDetail()
		{
			_IMAGE_FILE_HEADER* pFileHeader = Importer.mGetFileHeader(pHelper);

			AddField("Machine", pFileHeader->Machine);
			AddField("NumberOfSections", pFileHeader->NumberOfSections);
			AddField("TimeDateStamp", pFileHeader->TimeDateStamp);
			// TimeDateStamp counts seconds from the Unix epoch in UTC; the "u" format prints it in
			// the universal sortable pattern yyyy-MM-dd HH:mm:ssZ.
			DetailListBox.Items.Add("    " + new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(pFileHeader->TimeDateStamp).ToString("u"));
			AddField("PointerToSymbolTable", pFileHeader->PointerToSymbolTable);
			AddField("NumberOfSymbols", pFileHeader->NumberOfSymbols);
			AddField("SizeOfOptionalHeader", pFileHeader->SizeOfOptionalHeader);
			AddField("Characteristics", pFileHeader->Characteristics);
		}

		private unsafe void DisplayOptionalHeaderDetail()
		{
			int i;
			// DirectoryNames is in data directory order, so entry i of DataDirectory is labelled
			// DirectoryNames[i].
			_IMAGE_OPTIONAL_HEADER64* pOptionalHeader = Importer.mGetOptionalHeader(pHelper);
			string[] DirectoryNames = { "Export", "Import", "Resource", "Exception", "Security", "Base Relocations", "Debug", "Architecture", "GlobalPtr", "TLS", "Load Config", "Bound Import", "IAT", "Delay Import", "CLR Header", "Reserved" };

			AddField("Magic", pOptionalHeader->Magic);
			AddField("MajorLinkerVersion", pOptionalHeader->MajorLinkerVersion);
			AddField("MinorLinkerVersion", pOptionalHeader->MinorLinkerVersion);
			AddField("SizeOfCode", pOptionalHeader->SizeOfCode);
			AddField("SizeOfInitializedData", pOptionalHeader->SizeOfInitializedData);
			AddField("SizeOfUninitializedData", pOptionalHeader->SizeOfUninitializedData);
			DetailListBox.Items.Add("AddressOfEntryPoint: " + FormatAddress(pOptionalHeader->AddressOfEntryPoint));
			DetailListBox.Items.Add("BaseOfCode: " + FormatAddress(pOptionalHeader->BaseOfCode));
			// ImageBase is already a full 64-bit address, so it is printed directly instead of
			// passing through FormatAddress.
			DetailListBox.Items.Add("ImageBase: 0x" + pOptionalHeader->ImageBase.ToString("X16"));
			AddField("SectionAlignment", pOptionalHeader->SectionAlignment);
			AddField("FileAlignment", pOptionalHeader->FileAlignment);
			AddField("MajorOperatingSystemVersion", pOptionalHeader->MajorOperatingSystemVersion);
			AddField("MinorOperatingSystemVersion", pOptionalHeader->MinorOperatingSystemVersion);
			AddField("MajorImageVersion", pOptionalHeader->MajorImageVersion);
			AddField("MinorImageVersion", pOptionalHeader->MinorImageVersion);
			AddField("MajorSubsystemVersion", pOptionalHeader->MajorSubsystemVersion);
			AddField("MinorSubsystemVersion", pOptionalHeader->MinorSubsystemVersion);
			AddField("Win32VersionValue", pOptionalHeader->Win32VersionValue);
			AddField("SizeOfImage", pOptionalHeader->SizeOfImage);
			AddField("SizeOfHeaders", pOptionalHeader->SizeOfHeaders);
			AddField("CheckSum", pOptionalHeader->CheckSum);
			AddField("Subsystem", pOptionalHeader->Subsystem);
			AddField("DllCharacteristics", pOptionalHeader->DllCharacteristics);
			// These four sizes are 64-bit in the PE32+ header, so they bypass AddField, which
			// takes a uint.
			DetailListBox.Items.Add("SizeOfStackReserve: 0x" + pOptionalHeader->SizeOfStackReserve.ToString("X"));
			DetailListBox.Items.Add("SizeOfStackCommit: 0x" + pOptionalHeader->SizeOfStackCommit.ToString("X"));
			DetailListBox.Items.Add("SizeOfHeapReserve: 0x" + pOptionalHeader->SizeOfHeapReserve.ToString("X"));
			DetailListBox.Items.Add("SizeOfHeapCommit: 0x" + pOptionalHeader->SizeOfHeapCommit.ToString("X"));
			AddField("LoaderFlags", pOptionalHeader->LoaderFlags);
			AddField("NumberOfRvaAndSizes", pOptionalHeader->NumberOfRvaAndSizes);

			// The security directory holds a file offset, the others an address in the image
			for (i = 0; i < 16 && i < pOptionalHeader->NumberOfRvaAndSizes; i++)
			{
				// DataDirectory is read as a flat uint array of (VirtualAddress, Size) pairs, so
				// entry i sits at 2i and 2i+1; for example, i = 1 reads elements 2 and 3. The loop
				// bound stops at 16 and at NumberOfRvaAndSizes, so neither DirectoryNames nor a
				// short header is read past its end.
				uint VirtualAddress = pOptionalHeader->DataDirectory[2 * i];
				uint Size = pOptionalHeader->DataDirectory[2 * i + 1];
				// A zero address is printed raw so that, in VA mode, an absent directory shows as
				// 0 rather than as ImageBase plus 0.
				if (VirtualAddress == 0 || i == Constants.DataSecurityDirectory)
				{
					DetailListBox.Items.Add(DirectoryNames[i] + " Directory: 0x" + VirtualAddress.ToString("X8") + ", Size: 0x" + Size.ToString("X"));
				}
				else
				{
					DetailListBox.Items.Add(DirectoryNames[i] + " Directory: " + FormatAddress(VirtualAddress) + ", Size: 0x" + Size.ToString("X"));
				}
			}
		}

		private unsafe void DisplaySectionHeaderDetail()
		{
			// For section nodes, NodeHelper holds the section's index, used for both the header
			// and its name.
			NodeData ndData = (NodeData)this.Node.Tag;
			_IMAGE_SECTION_HEADER* pSectionHeader = Importer.mGetSectionHeader(pHelper, (int)ndData.NodeHelper);

			DetailListBox.Items.Add("Name: " + new string(Importer.mSectionName(pHelper, (int)ndData.NodeHelper)));
			AddField("VirtualSize", pSectionHeader->VirtualSize);
			DetailListBox.Items.Add("VirtualAddress: " + FormatAddress(pSectionHeader->VirtualAddress));
			AddField("SizeOfRawData", pSectionHeader->SizeOfRawData);
			AddField("PointerToRawData", pSectionHeader->PointerToRawData);
			AddField("PointerToRelocations", pSectionHeader->PointerToRelocations);
			AddField("PointerToLinenumbers", pSectionHeader->PointerToLinenumbers);
			AddField("NumberOfRelocations", pSectionHeader->NumberOfRelocations);
			AddField("NumberOfLinenumbers", pSectionHeader->NumberOfLinenumbers);
			AddField("Characteristics", pSectionHeader->Characteristics);
		}

		/// <summary>
		/// Prints hex and then decimal; for example, a Value of 512 gives "Name: 0x200 (512)". Byte
		/// and ushort fields widen to uint implicitly.
		/// </summary>
		private void AddField(string Name, uint Value)
		{
			DetailListBox.Items.Add(Name + ": 0x" + Value.ToString("X") + " (" + Value.ToString() + ")");
		}

		// An address in the image, shown as an RVA or as a VA as the settings say
		private unsafe string FormatAddress(uint RVA)
		{
			// RVA mode prints 8 hex digits; otherwise the image base is added and 16 digits are
			// printed, so RVA 0x1000 with base 0x140000000 becomes 0x0000000140001000.
			if (pSettings.UseRVAs)
			{
				return "0x" + RVA.ToString("X8");
			}
			return "0x" + (Importer.mImageBase(pHelper) + RVA).ToString("X16");
		}

		private unsafe void DisplayExportDirectory()
		{
			uint i;
			uint Count = 0;
			_EXPORT_ITEM* pExports = null;
			// IMAGE_EXPORT_DIRECTORY
			uint* pDirectory = (uint*)DirectoryAt(Constants.DataExportDirectory);

			AddField("Characteristics", pDirectory[0]);
			AddField("TimeDateStamp", pDirectory[1]);
			// On little-endian x64 the low half of that uint is MajorVersion and the high half is
			// MinorVersion.
			AddField("MajorVersion", *(ushort*)&pDirectory[2]);
			AddField("MinorVersion", *((ushort*)&pDirectory[2] + 1));
			// The Name RVA is turned into a pointer into the mapped image and read as a
			// null-terminated 8-bit string.
			DetailListBox.Items.Add("Name: " + FormatAddress(pDirectory[3]) + " " + new string((sbyte*)Importer.mImageRvaToVa(pHelper, pDirectory[3])));
			AddField("Base", pDirectory[4]);
			AddField("NumberOfFunctions", pDirectory[5]);
			AddField("NumberOfNames", pDirectory[6]);
			DetailListBox.Items.Add("AddressOfFunctions: " + FormatAddress(pDirectory[7]));
			DetailListBox.Items.Add("AddressOfNames: " + FormatAddress(pDirectory[8]));
			DetailListBox.Items.Add("AddressOfNameOrdinals: " + FormatAddress(pDirectory[9]));
			DetailListBox.Items.Add("");
			DetailListBox.Items.Add("Ordinal  Address             Name");

			ulong ExportsCount = Importer.mExportsCount(pHelper);
			// The buffer is sized from the export count plus one byte, so a zero count still
			// requests a nonzero allocation. Count receives how many entries were actually filled,
			// and only that many are listed. The buffer must be released with Importer.delete,
			// pairing with Importer.@new.
			pExports = (_EXPORT_ITEM*)Importer.@new(ExportsCount * (ulong)sizeof(_EXPORT_ITEM) + 1);
			Importer.mGetExportsArray(pHelper, pExports, (uint)ExportsCount, &Count);
			for (i = 0; i < Count; i++)
			{
				// A null Name means the export has only an ordinal; a forwarded export has its
				// target appended after "->".
				string Name = pExports[i].Name != null ? new string(pExports[i].Name) : "";
				if (pExports[i].Forwarder != null)
				{
					Name = Name + " -> " + new string(pExports[i].Forwarder);
				}
				// The widths match the header line: the ordinal is right-aligned in 7 columns and
				// the address is padded to 18, which fits "0x" plus 16 digits.
				DetailListBox.Items.Add(pExports[i].Ordinal.ToString().PadLeft(7) + "  " + FormatAddress(pExports[i].AddressRVA).PadRight(18) + "  " + Name);
			}
			Importer.delete(pExports);
		}

		private unsafe void DisplayImportDirectory()
		{
			int i;
			// IMAGE_IMPORT_DESCRIPTOR: OriginalFirstThunk, TimeDateStamp, ForwarderChain, Name, FirstThunk
			uint* pDescriptor = (uint*)DirectoryAt(Constants.DataImportDirectory);
			ulong LibraryCount = Importer.mImportLibraryCount(pHelper);

			for (i = 0; i < (int)LibraryCount; i++, pDescriptor += 5)
			{
				DetailListBox.Items.Add(new string(Importer.mImportLibraryName(pHelper, i)));
				DetailListBox.Items.Add("    OriginalFirstThunk: " + FormatAddress(pDescriptor[0]));
				DetailListBox.Items.Add("    TimeDateStamp: 0x" + pDescriptor[1].ToString("X8"));
				DetailListBox.Items.Add("    ForwarderChain: 0x" + pDescriptor[2].ToString("X8"));
				DetailListBox.Items.Add("    Name: " + FormatAddress(pDescriptor[3]));
				DetailListBox.Items.Add("    FirstThunk: " + FormatAddress(pDescriptor[4]));
				// Lists that library's functions directly under its descriptor fields.
				AddImportedFunctions(i, false);
			}
		}

		// The functions a library imports: the slot in the import address table, the hint and
		// the name, or the ordinal
		private unsafe void AddImportedFunctions(int Index, bool DelayImport)
		{
			uint i;
			uint Count = 0;
			// A fixed buffer of 65536 items is allocated, and that same capacity is passed to the
			// fill call. For delay imports the buffer is handed over as _DELAYIMPORT_ITEM but read
			// back as _IMPORT_ITEM, so both layouts must agree on the fields used below.
			_IMPORT_ITEM* pImports = (_IMPORT_ITEM*)Importer.@new(65536 * (ulong)sizeof(_IMPORT_ITEM));

			if (DelayImport)
			{
				Importer.mGetDelayImportedFunctionArray(pHelper, (_DELAYIMPORT_ITEM*)pImports, 65536, Index, &Count);
			}
			else
			{
				Importer.mGetImportedFunctionArray(pHelper, pImports, 65536, Index, &Count);
			}
			for (i = 0; i < Count; i++)
			{
				// A null Name marks an import by ordinal, so the ordinal is shown in place of the
				// hint and name.
				if (pImports[i].Name != null)
				{
					DetailListBox.Items.Add("        " + FormatAddress(pImports[i].IATAddressRVA) + "  Hint: 0x" + pImports[i].Hint.ToString("X4") + "  " + new string(pImports[i].Name));
				}
				else
				{
					DetailListBox.Items.Add("        " + FormatAddress(pImports[i].IATAddressRVA) + "  Ordinal: " + pImports[i].Ordinal.ToString());
				}
			}
			Importer.delete(pImports);
		}

		private void DisplayExceptionDirectory()
		{
			// The entries come from the Symbols list, not from the raw directory.
			ulong ImageBase = pSymbols.ImageBase;

			// The run-time functions hold VAs; shown as the settings say
			DetailListBox.Items.Add("Start               End                 Version  Flags  Prologue  FrameRegister  FrameOffset");
			foreach (Symbols.RunTimeFunctionItem Item in pSymbols.RunTimeFunctionList)
			{
				// FunctionStart and FunctionEnd minus ImageBase give RVAs for FormatAddress, which
				// adds the base back in VA mode; for example, 0x140001000 with base 0x140000000
				// becomes 0x1000.
				DetailListBox.Items.Add(FormatAddress((uint)(Item.FunctionStart - ImageBase)).PadRight(18) + "  " + FormatAddress((uint)(Item.FunctionEnd - ImageBase)).PadRight(18) + "  " + Item.Version.ToString().PadLeft(7) + "  0x" + Item.Flags.ToString("X2") + "  " + Item.SizeOfPrologue.ToString().PadLeft(8) + "  " + Item.FrameRegister.ToString().PadLeft(13) + "  " + Item.FrameOffset.ToString().PadLeft(11));
			}
		}

		private unsafe void DisplayBaseRelocDirectory()
		{
			uint i;
			uint Count = 0;
			_BASE_RELOCATION_ITEM* pRelocations = null;
			// IMAGE_REL_BASED_* types by number
			string[] TypeNames = { "Absolute", "High", "Low", "HighLow", "HighAdj", "MIPS_JmpAddr", "Reserved", "Thumb_Mov32", "RISCV_Low12S", "MIPS_JmpAddr16", "Dir64" };

			ulong RelocationsCount = Importer.mBaseRelocationsCount(pHelper);
			// The count is shown truncated to uint; the allocation below uses one extra byte so
			// that zero relocations still gets a buffer.
			AddField("Relocations", (uint)RelocationsCount);
			pRelocations = (_BASE_RELOCATION_ITEM*)Importer.@new(RelocationsCount * (ulong)sizeof(_BASE_RELOCATION_ITEM) + 1);
			Importer.mGetBaseRelocationsArray(pHelper, pRelocations, (uint)RelocationsCount, &Count);
			for (i = 0; i < Count; i++)
			{
				DetailListBox.Items.Add(FormatAddress(pRelocations[i].RVA) + "  " + (pRelocations[i].Type < TypeNames.Length ? TypeNames[pRelocations[i].Type] : "Type " + pRelocations[i].Type.ToString()));
			}
			Importer.delete(pRelocations);
		}

		private unsafe void DisplayDebugDirectory()
		{
			uint i;
			_IMAGE_DEBUG_DIRECTORY* pDebugDirectory = null;

			// Entries are requested by index until mImageDebugDirectory returns null, so the entry
			// count never has to be known in advance.
			for (i = 0; (pDebugDirectory = Importer.mImageDebugDirectory(pHelper, i)) != null; i++)
			{
				DetailListBox.Items.Add("Entry " + i.ToString());
				AddDebugDirectoryFields(pDebugDirectory, "    ");
			}
		}

		/// <summary>
		/// Shared with the single-entry view, which passes an empty indent; the list view indents
		/// each entry's fields under "Entry n".
		/// </summary>
		private unsafe void AddDebugDirectoryFields(_IMAGE_DEBUG_DIRECTORY* pDebugDirectory, string Indent)
		{
			DetailListBox.Items.Add(Indent + "Characteristics: 0x" + pDebugDirectory->Characteristics.ToString("X8"));
			DetailListBox.Items.Add(Indent + "TimeDateStamp: 0x" + pDebugDirectory->TimeDateStamp.ToString("X8"));
			DetailListBox.Items.Add(Indent + "Version: " + pDebugDirectory->MajorVersion.ToString() + "." + pDebugDirectory->MinorVersion.ToString());
			DetailListBox.Items.Add(Indent + "Type: " + pDebugDirectory->Type.ToString());
			DetailListBox.Items.Add(Indent + "SizeOfData: 0x" + pDebugDirectory->SizeOfData.ToString("X"));
			DetailListBox.Items.Add(Indent + "AddressOfRawData: " + FormatAddress(pDebugDirectory->AddressOfRawData));
			DetailListBox.Items.Add(Indent + "PointerToRawData: 0x" + pDebugDirectory->PointerToRawData.ToString("X8"));
		}

		private unsafe void DisplayTLSDirectory()
		{
			// IMAGE_TLS_DIRECTORY64: addresses are VAs
			ulong* pDirectory = (ulong*)DirectoryAt(Constants.DataTLSDirectory);
			ulong ImageBase = Importer.mGetOptionalHeader(pHelper)->ImageBase;
			ulong* pCallBack = null;

			DetailListBox.Items.Add("StartAddressOfRawData: 0x" + pDirectory[0].ToString("X16"));
			DetailListBox.Items.Add("EndAddressOfRawData: 0x" + pDirectory[1].ToString("X16"));
			DetailListBox.Items.Add("AddressOfIndex: 0x" + pDirectory[2].ToString("X16"));
			DetailListBox.Items.Add("AddressOfCallBacks: 0x" + pDirectory[3].ToString("X16"));
			AddField("SizeOfZeroFill", *(uint*)&pDirectory[4]);
			AddField("Characteristics", *((uint*)&pDirectory[4] + 1));

			// The callbacks: VAs up to a zero one
			if (pDirectory[3] > ImageBase)
			{
				// AddressOfCallBacks is a VA, so it is turned into an RVA and then into a pointer
				// into the mapped image. If it is not above ImageBase (for example zero),
				// pCallBack stays null and no callbacks are listed.
				pCallBack = (ulong*)Importer.mImageRvaToVa(pHelper, (uint)(pDirectory[3] - ImageBase));
			}
			for (; pCallBack != null && *pCallBack != 0; pCallBack++)
			{
				// Each callback VA is converted back to an RVA so that FormatAddress can apply the
				// RVA/VA setting.
				DetailListBox.Items.Add("CallBack: " + FormatAddress((uint)(*pCallBack - ImageBase)));
			}
		}

		private unsafe void DisplayLoadConfigDirectory()
		{
			int i;
			int Offset = 0;
			byte* pDirectory = DirectoryAt(Constants.DataLoadConfigDirectory);
			// The directory's first uint is its own size in bytes; it decides how many of the
			// fields below are shown.
			uint Size = *(uint*)pDirectory;
			// IMAGE_LOAD_CONFIG_DIRECTORY64: each field's name and size, as far as Size reaches
			string[] Names = { "Size", "TimeDateStamp", "MajorVersion", "MinorVersion", "GlobalFlagsClear", "GlobalFlagsSet", "CriticalSectionDefaultTimeout", "DeCommitFreeBlockThreshold", "DeCommitTotalFreeThreshold", "LockPrefixTable", "MaximumAllocationSize", "VirtualMemoryThreshold", "ProcessAffinityMask", "ProcessHeapFlags", "CSDVersion", "DependentLoadFlags", "EditList", "SecurityCookie", "SEHandlerTable", "SEHandlerCount", "GuardCFCheckFunctionPointer", "GuardCFDispatchFunctionPointer", "GuardCFFunctionTable", "GuardCFFunctionCount", "GuardFlags" };
			// Names and Sizes are parallel arrays and must keep the same length and order. The
			// loop adds each size to Offset and stops before any field that would end past Size.
			// For example, with Size 64 the 8-byte fields start at offset 24,
			// VirtualMemoryThreshold at 56 fits, ProcessAffinityMask would need bytes 64 to 72,
			// and 12 fields are shown.
			int[] Sizes = { 4, 4, 2, 2, 4, 4, 4, 8, 8, 8, 8, 8, 8, 4, 2, 2, 8, 8, 8, 8, 8, 8, 8, 8, 4 };

			for (i = 0; i < Names.Length && Offset + Sizes[i] <= Size; Offset += Sizes[i], i++)
			{
				// The field width decides the read: 2 and 4 bytes go through AddField, and 8-byte
				// fields print as 16 hex digits.
				switch (Sizes[i])
				{
					case 2:
						AddField(Names[i], *(ushort*)(pDirectory + Offset));
						break;
					case 4:
						AddField(Names[i], *(uint*)(pDirectory + Offset));
						break;
					default:
						DetailListBox.Items.Add(Names[i] + ": 0x" + (*(ulong*)(pDirectory + Offset)).ToString("X16"));
						break;
				}
			}
		}

		private unsafe void DisplayBoundImportDirectory()
		{
			// IMAGE_BOUND_IMPORT_DESCRIPTOR: TimeDateStamp, OffsetModuleName, NumberOfModuleForwarderRefs,
			// each followed by its forwarder references; names count from the directory's start.
			// The directory stands in the headers, where its address is also its file offset.
			byte* pDirectory = (byte*)Importer.mMappedAddress(pHelper) + Importer.mDataDirectoryVirtualAddress(pHelper, Constants.DataBoundImportDirectory);
			byte* pDescriptor = pDirectory;

			// A descriptor whose TimeDateStamp is zero ends the list.
			while (*(uint*)pDescriptor != 0)
			{
				// Each entry is 8 bytes: the timestamp at offset 0, the name offset at 4 and the
				// forwarder count at 6. The forwarder references follow their descriptor directly,
				// so with 2 forwarders the next descriptor is 24 bytes further on.
				ushort Forwarders = *(ushort*)(pDescriptor + 6);
				DetailListBox.Items.Add(new string((sbyte*)(pDirectory + *(ushort*)(pDescriptor + 4))) + "  TimeDateStamp: 0x" + (*(uint*)pDescriptor).ToString("X8"));
				for (int i = 1; i <= Forwarders; i++)
				{
					byte* pForwarder = pDescriptor + 8 * i;
					DetailListBox.Items.Add("    " + new string((sbyte*)(pDirectory + *(ushort*)(pForwarder + 4))) + "  TimeDateStamp: 0x" + (*(uint*)pForwarder).ToString("X8"));
				}
				pDescriptor += 8 * (Forwarders + 1);
			}
		}

		private unsafe void DisplayIATDirectory()
		{
			uint i;
			uint RVA = Importer.mDataDirectoryVirtualAddress(pHelper, Constants.DataIATDirectory);
			// The IAT is read as 8-byte slots, so the slot count is the directory size divided by
			// 8, and RVA steps by 8 in step with i.
			ulong* pSlot = (ulong*)DirectoryAt(Constants.DataIATDirectory);
			ulong ImageBase = pSymbols.ImageBase;

			// Each slot with the function the loader puts there; zero slots end a library
			for (i = 0; i < Importer.mDataDirectorySize(pHelper, Constants.DataIATDirectory) / 8; i++, RVA += 8)
			{
				string Name = "";
				// Each slot's VA is searched in the whole imports list, so the cost grows with
				// slots times imports; a slot with no match, such as a zero slot, gets an empty
				// name.
				foreach (Symbols.ImportItem Item in pSymbols.ImportsList)
				{
					if (Item.ImportVA == ImageBase + RVA)
					{
						Name = Item.ImportLibraryName + "!" + Item.ImportLibraryAPI;
						break;
					}
				}
				// The slot's raw 64-bit contents as they stand in the mapped image.
				DetailListBox.Items.Add(FormatAddress(RVA) + "  0x" + pSlot[i].ToString("X16") + "  " + Name);
			}
		}

		private unsafe void DisplayDelayImportDirectory()
		{
			int i;
			// IMAGE_DELAYLOAD_DESCRIPTOR: Attributes, then the RVAs of the DLL name, its module handle,
			// import address table, import name table, bound and unload tables, and TimeDateStamp
			uint* pDescriptor = (uint*)DirectoryAt(Constants.DataDelayImportDirectory);
			string[] Names = { "Attributes", "DllNameRVA", "ModuleHandleRVA", "ImportAddressTableRVA", "ImportNameTableRVA", "BoundImportAddressTableRVA", "UnloadInformationTableRVA", "TimeDateStamp" };
			ulong LibraryCount = Importer.mDelayImportLibraryCount(pHelper);

			for (i = 0; i < (int)LibraryCount; i++, pDescriptor += 8)
			{
				DetailListBox.Items.Add(new string(Importer.mDelayImportLibraryName(pHelper, i)));
				for (int j = 0; j < Names.Length; j++)
				{
					DetailListBox.Items.Add("    " + Names[j] + ": 0x" + pDescriptor[j].ToString("X8"));
				}
				// The true flag makes AddImportedFunctions fill the list from the delay-import
				// table.
				AddImportedFunctions(i, true);
			}
		}

		private unsafe void DisplayComDescriptorDirectory()
		{
			int i;
			// IMAGE_COR20_HEADER: cb, the runtime version, the metadata, flags, the entry point token,
			// then the directories of resources, strong name, code manager, vtable fixups, export
			// address table jumps and managed native header
			byte* pHeader = DirectoryAt(Constants.DataComDescriptorDirectory);
			string[] Directories = { "Resources", "StrongNameSignature", "CodeManagerTable", "VTableFixups", "ExportAddressTableJumps", "ManagedNativeHeader" };
			uint EntryPointToken = *(uint*)(pHeader + 20);

			AddField("cb", *(uint*)pHeader);
			AddField("MajorRuntimeVersion", *(ushort*)(pHeader + 4));
			AddField("MinorRuntimeVersion", *(ushort*)(pHeader + 6));
			DetailListBox.Items.Add("MetaData: " + FormatAddress(*(uint*)(pHeader + 8)) + ", Size: 0x" + (*(uint*)(pHeader + 12)).ToString("X"));
			AddField("Flags", *(uint*)(pHeader + 16));
			DetailListBox.Items.Add("EntryPointToken: 0x" + EntryPointToken.ToString("X8") + " " + pDotNET.GetDotNETTokenName(pHelper, EntryPointToken));
			for (i = 0; i < Directories.Length; i++)
			{
				// Directory i has its address at 24 + 8i and its size at 28 + 8i; for example,
				// ManagedNativeHeader (i = 5) reads offsets 64 and 68.
				DetailListBox.Items.Add(Directories[i] + ": 0x" + (*(uint*)(pHeader + 24 + 8 * i)).ToString("X8") + ", Size: 0x" + (*(uint*)(pHeader + 28 + 8 * i)).ToString("X"));
			}
		}

		private unsafe void DisplayDebugDirectoryDetail()
		{
			NodeData ndData = (NodeData)this.Node.Tag;
			// NodeHelper holds the debug entry's index. PointerToRawData is a file offset, so it
			// is added to the mapped base and not translated as an RVA.
			_IMAGE_DEBUG_DIRECTORY* pDebugDirectory = Importer.mImageDebugDirectory(pHelper, (uint)ndData.NodeHelper);
			byte* pData = (byte*)Importer.mMappedAddress(pHelper) + pDebugDirectory->PointerToRawData;

			AddDebugDirectoryFields(pDebugDirectory, "");

			// A CodeView record: 'RSDS', the PDB's GUID and age, then its name
			if (pDebugDirectory->Type == 2 && pDebugDirectory->SizeOfData >= 24 && *(uint*)pData == 0x53445352)
			{
				// Reached only for type 2 entries of at least 24 bytes whose first uint matches.
				// Then the GUID is at bytes 4 to 19, the age at 20 and the null-terminated name
				// from 24. Format "B" prints the GUID in braces, and it is upper-cased.
				byte[] Signature = new byte[16];
				System.Runtime.InteropServices.Marshal.Copy((IntPtr)(pData + 4), Signature, 0, 16);
				DetailListBox.Items.Add("CodeView Signature: RSDS");
				DetailListBox.Items.Add("PDB Signature: " + new Guid(Signature).ToString("B").ToUpper());
				AddField("PDB Age", *(uint*)(pData + 20));
				DetailListBox.Items.Add("PDB File Name: " + new string((sbyte*)(pData + 24)));
			}
		}

		// The bytes a data directory points at
		private unsafe byte* DirectoryAt(int Index)
		{
			// Turns the directory's RVA into a pointer into the mapped image; most directory views
			// read their structure through this, while the bound import view adds the address to
			// the mapped base directly.
			return Importer.mImageRvaToVa(pHelper, Importer.mDataDirectoryVirtualAddress(pHelper, Index));
		}

		private unsafe void DisplayDotNETMetaData()
		{
			// The token's top byte is the metadata table number and the low 24 bits the row; for
			// example, 0x06000001 is table 6, giving mask 1 << 6 = 0x40.
			uint Token = (uint)((NodeData)this.Node.Tag).NodeHelper;
			uint Table = Token >> 24;
			ulong TableMask = 1uL << (int)Table;
			DotNET.MetaDataColumn[] Columns = null;

			// Tables 0x2A to 0x2C, and any table missing from MetaDataSchema, are handed to the
			// placeholder views before any column is read.
			switch (Table)
			{
				case 0x2A:
					DotNETGenericParamDetails(Token);
					return;
				case 0x2B:
					DotNETMethodSpecDetails(Token);
					return;
				case 0x2C:
					DotNETGenericParamConstraintDetails(Token);
					return;
			}
			if (!DotNET.MetaDataSchema.TryGetValue(Table, out Columns))
			{
				DotNETNameDetails(Token);
				return;
			}

			// Each column with its value: names from the string heap, tokens with their names
			DetailListBox.Items.Add("Token: 0x" + Token.ToString("X8") + " (" + DotNET.TableNames[Table] + ")");
			foreach (DotNET.MetaDataColumn Column in Columns)
			{
				// Each column is read by name. A nonzero ColumnToken means the value refers to a
				// row of another table, whose name is then looked up with that table's own mask;
				// string columns are resolved through the string heap.
				uint Value = pDotNET.GetColumn(pHelper, TableMask, Token, Column.Name);
				uint ColumnToken = pDotNET.GetColumnToken(Column, Value);
				string Line = Column.Name + ": 0x" + Value.ToString("X");

				if (Column.Kind == DotNET.ColumnKind.String)
				{
					Line = Line + " \"" + pDotNET.GetHeapString(pHelper, Value) + "\"";
				}
				else if (ColumnToken != 0)
				{
					Line = Line + " -> 0x" + ColumnToken.ToString("X8") + " " + pDotNET.GetDotNETTokenName(pHelper, 1uL << (int)(ColumnToken >> 24), ColumnToken);
				}
				DetailListBox.Items.Add(Line);
			}
		}

		private void Detail_Load(object sender, EventArgs e)
		{
			NodeData Node = null;

			// Clearing first means a repeated Load does not duplicate lines.
			if (DetailListBox.Items.Count > 0)
			{
				DetailListBox.Items.Clear();
			}

			DetailListBox.Font = new System.Drawing.Font(pSettings.DisplayFontName, pSettings.DisplayFontSize);
			Cursor.Current = Cursors.WaitCursor;
			// BeginUpdate and EndUpdate around the filling let the list box repaint once instead
			// of after every added line.
			DetailListBox.BeginUpdate();

			Node = (NodeData)this.Node.Tag;

			this.Text = "Detail for " + Node.NodeString;

			// A node type without a case leaves the list empty, though the title still names the
			// node.
			switch (Node.NodeType)
			{
				case NodeData.tNodeType.ntDOSHeader:
					DisplayDOSHeaderDetail();
					break;

				case NodeData.tNodeType.ntFileHeader:
					DisplayFileHeaderDetail();
					break;

				case NodeData.tNodeType.ntOptionalHeader:
					DisplayOptionalHeaderDetail();
					break;

				case NodeData.tNodeType.ntSectionHeader:
					DisplaySectionHeaderDetail();
					break;

				case NodeData.tNodeType.ntDataDirectories:
					DisplayDataDirectoryDetail((int)Node.NodeHelper);
					break;

				case NodeData.tNodeType.ntDebug:
					DisplayDebugDirectoryDetail();
					break;

				case NodeData.tNodeType.ntDotNET:
					DisplayDotNETMetaData();
					break;

			}
			DetailListBox.EndUpdate();
			Cursor.Current = Cursors.Default;

			DetailMenuStrip.AllowMerge = true;
			// The strip stays hidden because its Edit menu is shown by merging into the main menu
			// on activation.
			DetailMenuStrip.Visible = false;
		}

		private void Detail_Shown(object sender, EventArgs e)
		{
			// The size comes from the settings, which FormClosing updates, so each new detail
			// window opens at the size the last one was closed with.
			Size DetailFormSize = new Size(pSettings.DetailFormSizeWidth, pSettings.DetailFormSizeHeight);

			this.Size = DetailFormSize;
		}

		private void Detail_FormClosing(object sender, FormClosingEventArgs e)
		{
			pSettings.DetailFormSizeWidth = this.Size.Width;
			pSettings.DetailFormSizeHeight = this.Size.Height;
		}

		private void Detail_Activated(object sender, EventArgs e)
		{
			// Merges this Edit menu (set to MergeAction.Replace) into the strip named
			// "MainMenuStrip" while this window is active.
			ToolStripManager.Merge(this.DetailMenuStrip, "MainMenuStrip");
		}

		private void Detail_Deactivate(object sender, EventArgs e)
		{
			// Undoes the merge, so the main menu only holds the Copy command of the detail window
			// that is currently active.
			ToolStripManager.RevertMerge("MainMenuStrip");
		}

		private void DetailCopyMenuItem_Click(object sender, EventArgs e)
		{
			int Index;
			StringBuilder DetailStringBuilder = null;

			// An empty list copies nothing and leaves the clipboard unchanged.
			if (DetailListBox.Items.Count < 1)
				return;

			DetailStringBuilder = new StringBuilder();
			// The window title goes first, then every list line, each ending with a line break.
			DetailStringBuilder.AppendLine(this.Text);
			for(Index = 0; Index < DetailListBox.Items.Count; Index++)
			{
				DetailStringBuilder.AppendLine(DetailListBox.Items[Index].ToString());
			}
			Clipboard.SetDataObject(DetailStringBuilder.ToString());
		}
	}
} 
