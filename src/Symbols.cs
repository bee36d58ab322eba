/*
 * Collects the symbol tables of a loaded image in untyped ArrayLists and maps virtual addresses
 * back to names. The tables are imports, exports, Dia debug symbols and function ranges from the
 * unwind table. Callers fill the import and export lists through the Add methods, append debug
 * symbols to the public list, and reorder any list with one of the nested IComparer classes. The
 * function-range list is built lazily from the image's exception directory through Importer and
 * kept sorted by start, so a range lookup can stop early. ImageBase is shared state: debug symbol
 * addresses are rebased with it during lookups, while import and export VAs are compared exactly
 * as stored.
 */
using System;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public unsafe partial class Symbols: IDisposable
{
	/// <summary>
	/// Backing field for ImageBase. The constructor sets it to 0, so until a caller assigns the
	/// real base, debug symbol addresses are compared to queries without any rebasing.
	/// </summary>
	private ulong	imageBase;
	public ArrayList	ImportsList; //	contains a list of ImportItem objects
	public ArrayList	ExportsList; //	contains a list of ExportItem objects
	public ArrayList	RunTimeFunctionList; //	contains a list of RunTimeFunctionItem objects
    public ArrayList    DiaDebugSymbolList; //  contains a list of DiaSymbolItem objects
	public string		FileName;
    public bool DotNET40SystemAssembly;

	public class	ImportItem
	{
		/// <summary>
		/// Compared directly against the queried address in SymbolNameAtAddress, with no ImageBase
		/// added.
		/// </summary>
		public ulong	ImportVA;
		public string	ImportLibraryName;
		public string	ImportLibraryAPI;
	}
	public class	ExportItem
	{
		/// <summary>
		/// Compared directly against the queried address in both name lookups, with no ImageBase
		/// added.
		/// </summary>
		public ulong	ExportVA;
		public string	ExportName;
	}
	public class	RunTimeFunctionItem
	{
		/// <summary>
		/// Holds the image base plus the entry's begin RVA, as filled in by
		/// BuildRunTimeFunctionList, so it can be matched against absolute addresses.
		/// </summary>
		public ulong	FunctionStart;
		public ulong	FunctionEnd;
		/// <summary>
		/// This field and the next four are unpacked from the unwind info. They stay 0 when the
		/// unwind-info RVA does not map to an address.
		/// </summary>
		public byte		Version;
		public byte		Flags;
		public byte		SizeOfPrologue;
		public byte		FrameRegister;
		public byte		FrameOffset;
	}
	public class		ImportSymbolsByVA : IComparer
	{
		/// <summary>
		/// Orders ascending by ImportVA. The branches compare explicitly because the difference of
		/// two ulong values could not be returned as an int without overflow.
		/// </summary>
		int  IComparer.Compare( Object Left, Object Right )
		{
			int	ReturnValue;
			ImportItem	LeftImportItem = null;
			ImportItem	RightImportItem = null;

			LeftImportItem = (Symbols.ImportItem)Left;
			RightImportItem = (Symbols.ImportItem)Right;
			if (LeftImportItem.ImportVA > RightImportItem.ImportVA)
				ReturnValue = 1;
			else if (LeftImportItem.ImportVA < RightImportItem.ImportVA)
				ReturnValue = -1;
			else
				ReturnValue = 0;
			return ReturnValue;
		}
	}
	public class		ExportSymbolsByVA : IComparer
	{
		/// <summary>
		/// Orders ascending by ExportVA. Equal VAs return 0, and ArrayList.Sort is not stable, so
		/// exports sharing a VA may end up in any relative order.
		/// </summary>
		int  IComparer.Compare( Object Left, Object Right )
		{
			int	ReturnValue;
			ExportItem	LeftExportItem = null;
			ExportItem	RightExportItem = null;

			LeftExportItem = (Symbols.ExportItem)Left;
			RightExportItem = (Symbols.ExportItem)Right;

            if (LeftExportItem.ExportVA > RightExportItem.ExportVA)
				ReturnValue = 1;
            else if (LeftExportItem.ExportVA < RightExportItem.ExportVA)
				ReturnValue = -1;
			else
				ReturnValue = 0;
			return ReturnValue;
		}
	}

    public class DiaSymbolsByRVA : IComparer
    {
        /// <summary>
        /// Orders by SymbolAddress and breaks ties with the undecorated name. String.Compare is
        /// culture-sensitive and places a null name before any string.
        /// </summary>
        int IComparer.Compare(Object Left, Object Right)
        {
            int ReturnValue;
            DiaSymbolItem LeftDiaSymbolItem = null;
            DiaSymbolItem RightDiaSymbolItem = null;

            LeftDiaSymbolItem = (DiaSymbolItem)Left;
            RightDiaSymbolItem = (DiaSymbolItem)Right;

            if ( LeftDiaSymbolItem.SymbolAddress > RightDiaSymbolItem.SymbolAddress)
                ReturnValue = 1;
            else if (LeftDiaSymbolItem.SymbolAddress < RightDiaSymbolItem.SymbolAddress)
                ReturnValue = -1;
            else
                ReturnValue = String.Compare( LeftDiaSymbolItem.SymbolUndecoratedName , RightDiaSymbolItem.SymbolUndecoratedName );
            return ReturnValue;
        }
    }

    public class DiaSymbolsByUndecoratedName: IComparer
    {
        /// <summary>
        /// Orders by undecorated name and falls back to SymbolAddress, so overloads or duplicates
        /// with the same name appear in address order.
        /// </summary>
        int IComparer.Compare(Object Left, Object Right)
        {
            int ReturnValue;
            DiaSymbolItem LeftDiaSymbolItem = null;
            DiaSymbolItem RightDiaSymbolItem = null;

            LeftDiaSymbolItem = (DiaSymbolItem)Left;
            RightDiaSymbolItem = (DiaSymbolItem)Right;
            int CompareNamesValue = String.Compare(LeftDiaSymbolItem.SymbolUndecoratedName, RightDiaSymbolItem.SymbolUndecoratedName);
            if (CompareNamesValue == 0)
            {
                if( LeftDiaSymbolItem.SymbolAddress > RightDiaSymbolItem.SymbolAddress)
                    ReturnValue = 1;
                else if (LeftDiaSymbolItem.SymbolAddress < RightDiaSymbolItem.SymbolAddress)
                    ReturnValue = -1;
                else
                    ReturnValue=0;
            }
            else
                ReturnValue = CompareNamesValue;
            return ReturnValue;
        }
    }

    public class DiaSymbolsByName : IComparer
    {
        /// <summary>
        /// Same shape as the undecorated-name comparer, but keyed on SymbolName, the decorated
        /// form.
        /// </summary>
        int IComparer.Compare(Object Left, Object Right)
        {
            int ReturnValue;
            DiaSymbolItem LeftDiaSymbolItem = null;
            DiaSymbolItem RightDiaSymbolItem = null;

            LeftDiaSymbolItem = (DiaSymbolItem)Left;
            RightDiaSymbolItem = (DiaSymbolItem)Right;

            int CompareNamesValue = String.Compare(LeftDiaSymbolItem.SymbolName, RightDiaSymbolItem.SymbolName);
            if (CompareNamesValue == 0)
            {
                if (LeftDiaSymbolItem.SymbolAddress > RightDiaSymbolItem.SymbolAddress)
                    ReturnValue = 1;
                else if (LeftDiaSymbolItem.SymbolAddress < RightDiaSymbolItem.SymbolAddress)
                    ReturnValue = -1;
                else
                   ReturnValue = 0;
            }
            else
                ReturnValue = CompareNamesValue;
            return ReturnValue;
        }
    }

    public class DiaSymbolsByClassName : IComparer
    {
        string GenerateClassName( DiaSymbolItem pItem)
        {
            string rString;
            string trailString = null;
            StringBuilder newString = null;
            rString = null;

            // Undecorated names get the prefix with no "::" separator, so "printf" becomes
            // "<global>printf". Decorated globals get "<global>::" instead.
            if (pItem.SymbolName.StartsWith("?") == false)
            {
                newString = new StringBuilder("<global>");
                newString.Append(pItem.SymbolName);
                rString = newString.ToString();
            }
            else
            {
                // Drops the leading '?'. A second '?' now at the front marks a special member
                // code; otherwise the text up to the first '@' is the member name.
                rString = pItem.SymbolName.Remove(0,1);


                if (rString.StartsWith("?") == true)
                {
                    // Codes "?_" plus one character take three characters off the front. They are
                    // tested before the two-character codes, and the tests are independent of each
                    // other because '_' is never one of those second characters.
                    if (rString.IndexOf("?_C") == 0)
                    {
                        trailString = "`string'";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_E") == 0)
                    {
                        trailString = "`vector deleting destructor'";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_G") == 0)
                    {
                        trailString = "`scalar deleting destructor'";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_U") == 0)
                    {
                        trailString = "new[]";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_V") == 0)
                    {
                        trailString = "delete[]";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_0") == 0)
                    {
                        trailString = "operator /=";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_1") == 0)
                    {
                        trailString = "operator %=";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_2") == 0)
                    {
                        trailString = "operator >>=";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_3") == 0)
                    {
                        trailString = "operator <<=";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_4") == 0)
                    {
                        trailString = "operator &=";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_5") == 0)
                    {
                        trailString = "operator |=";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_6") == 0)
                    {
                        trailString = "operator ^=";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_7") == 0)
                    {
                        trailString = "`vftable'";
                        rString = rString.Remove(0, 3);
                    }
                    else if (rString.IndexOf("?_9") == 0)
                    {
                        trailString = "`vcall'";
                        rString = rString.Remove(0, 3);
                    }

                    else if (rString.IndexOf("?0") == 0)
                    {
                        // Two-character codes remove two characters. For "?0Bar@@QAE@XZ" the trail
                        // becomes ".ctor" and rString becomes "Bar@@QAE@XZ", which the scope loop
                        // below turns into "Bar::".
                        trailString = ".ctor";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?1") == 0)
                    {
                        trailString = ".dtor";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?2") == 0)
                    {
                        trailString = "new";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?3") == 0)
                    {
                        trailString = "delete";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?4") == 0)
                    {
                        trailString = "operator =";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?5") == 0)
                    {
                        trailString = "operator >>";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?6") == 0)
                    {
                        trailString = "operator <<";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?7") == 0)
                    {
                        trailString = "operator !";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?8") == 0)
                    {
                        trailString = "operator ==";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?9") == 0)
                    {
                        trailString = "operator !=";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?A") == 0)
                    {
                        trailString = "operator []";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?B") == 0)
                    {
                        trailString = "operator TYPE()";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?C") == 0)
                    {
                        trailString = "operator ->";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?D") == 0)
                    {
                        trailString = "operator *";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?E") == 0)
                    {
                        trailString = "operator ++";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?F") == 0)
                    {
                        trailString = "operator --";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?G") == 0)
                    {
                        trailString = "operator -";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?H") == 0)
                    {
                        trailString = "operator +";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?I") == 0)
                    {
                        trailString = "operator &";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?J") == 0)
                    {
                        trailString = "operator ->*";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?K") == 0)
                    {
                        trailString = "operator /";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?L") == 0)
                    {
                        trailString = "operator %";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?M") == 0)
                    {
                        trailString = "operator <";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?N") == 0)
                    {
                        trailString = "operator <=";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?O") == 0)
                    {
                        trailString = "operator >";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?P") == 0)
                    {
                        trailString = "operator >=";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?Q") == 0)
                    {
                        trailString = "operator ,";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?R") == 0)
                    {
                        trailString = "operator ()";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?S") == 0)
                    {
                        trailString = "operator ~";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?T") == 0)
                    {
                        trailString = "operator ^";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?U") == 0)
                    {
                        trailString = "operator |";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?V") == 0)
                    {
                        trailString = "operator &&";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?W") == 0)
                    {
                        trailString = "operator ||";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?X") == 0)
                    {
                        trailString = "operator *=";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?Y") == 0)
                    {
                        trailString = "operator +=";
                        rString = rString.Remove(0, 2);
                    }
                    else if (rString.IndexOf("?Z") == 0)
                    {
                        trailString = "operator -=";
                        rString = rString.Remove(0, 2);
                    }
                    else
                    {
                        // Any other second character still consumes two characters, so the scope
                        // loop starts at the same offset as for known codes.
                        trailString = "operator <unknown>";
                        rString = rString.Remove(0, 2);
                    }
                }
                else if (rString.IndexOf('@') > 0)
                {
                    // Plain member: the text before the first '@' is the member name. For
                    // "Foo@Bar@@QAEXXZ", the trail is "Foo" and rString continues at
                    // "Bar@@QAEXXZ".
                    int position = rString.IndexOf('@');
                    trailString = rString.Substring(0,position );
                    rString = rString.Remove(0, position + 1);
                }
                else
                {
                    // Reached only when '@' is absent or sits at index 0. The scope loop below
                    // then cannot run, so the key is "<global>::<unknown>".
                    trailString = "<unknown>";
                    System.Diagnostics.Debug.Assert( true );
                }

                StringBuilder ClassDotNameString = new StringBuilder();
                // Peels one scope per '@' and inserts each at the front, reversing the order. For
                // "Inner@Outer@@..." it builds "Outer::Inner::". The loop stops at the '@' found
                // at index 0 in the "@@" terminator, or when no '@' remains.
                int location_at_sign = rString.IndexOf('@');
                while( location_at_sign > 0)
                {
                    ClassDotNameString.Insert(0, rString.Substring(0, location_at_sign) + "::");
                    rString = rString.Remove(0, location_at_sign + 1);
                    location_at_sign = rString.IndexOf('@');
                }

                newString = new StringBuilder();
                // A member with no scopes left before the terminator is filed under "<global>::",
                // so it sorts together with the other global members.
                if (ClassDotNameString.Length > 0)
                    newString.Append(ClassDotNameString.ToString());
                else
                    newString.Append("<global>::");
                newString.Append(trailString);
                rString = newString.ToString();
            }

            return rString;
        }

        /// <summary>
        /// Both keys are regenerated on every call, so a sort of n symbols rebuilds them on the
        /// order of n log n times.
        /// </summary>
        int CompareClassNames(DiaSymbolItem pLeft, DiaSymbolItem pRight)
        {
            string LeftClassName = null;
            string RightClassName = null;

            LeftClassName = GenerateClassName(pLeft);
            RightClassName = GenerateClassName(pRight);
            int returnValue= String.Compare(LeftClassName, RightClassName);
            return returnValue;
        }

        /// <summary>
        /// Orders by the generated "Scope::member" key and uses SymbolAddress as the tie-breaker,
        /// so all members of one class sort together.
        /// </summary>
        int IComparer.Compare(Object Left, Object Right)
        {
            int ReturnValue;
            DiaSymbolItem LeftDiaSymbolItem = null;
            DiaSymbolItem RightDiaSymbolItem = null;

            LeftDiaSymbolItem = (DiaSymbolItem)Left;
            RightDiaSymbolItem = (DiaSymbolItem)Right;
            int CompareNamesValue = CompareClassNames(LeftDiaSymbolItem, RightDiaSymbolItem);
            if (CompareNamesValue == 0)
            {
                if (LeftDiaSymbolItem.SymbolAddress > RightDiaSymbolItem.SymbolAddress)
                    ReturnValue = 1;
                else if (LeftDiaSymbolItem.SymbolAddress < RightDiaSymbolItem.SymbolAddress)
                    ReturnValue = -1;
                else
                    ReturnValue = 0;
            }
            else
                ReturnValue = CompareNamesValue;
            return ReturnValue;
        }
    }
    
    public class	RunTimeFunctionByFunctionStart : IComparer
    {
		/// <summary>
		/// Orders by FunctionStart and then FunctionEnd. VAInRunTimeFunctionList relies on this
		/// start order to stop scanning early.
		/// </summary>
		int  IComparer.Compare( Object Left, Object Right )
		{
			int	ReturnValue;
			RunTimeFunctionItem	LeftRunTimeFunctionItem = null;
			RunTimeFunctionItem	RightRunTimeFunctionItem = null;

			LeftRunTimeFunctionItem = (Symbols.RunTimeFunctionItem)Left;
			RightRunTimeFunctionItem = (Symbols.RunTimeFunctionItem)Right;
			if (LeftRunTimeFunctionItem.FunctionStart > RightRunTimeFunctionItem.FunctionStart)
				ReturnValue = 1;
			else if (LeftRunTimeFunctionItem.FunctionStart < RightRunTimeFunctionItem.FunctionStart)
				ReturnValue = -1;
			else if (LeftRunTimeFunctionItem.FunctionEnd > RightRunTimeFunctionItem.FunctionEnd)
				ReturnValue = 1;
			else if (LeftRunTimeFunctionItem.FunctionEnd < RightRunTimeFunctionItem.FunctionEnd)
				ReturnValue = -1;
			else
				ReturnValue = 0;
			return ReturnValue;
		}
    }
	/// <summary>
	/// Starts with empty lists and a zero image base. The function-range list is filled only on
	/// demand.
	/// </summary>
	public Symbols()
	{
		this.ImportsList = new ArrayList();
		this.ExportsList = new ArrayList();
        this.DiaDebugSymbolList = new ArrayList();
		this.RunTimeFunctionList = new ArrayList();
		this.ImageBase = 0x0;
        this.DotNET40SystemAssembly = false;
	}
	public ulong	ImageBase
	{
		get
		{
			return this.imageBase;
		}
		set
		{
			this.imageBase = value;
		}
	}

	/// <summary>
	/// Empties all four tables. A cleared function-range list is rebuilt from the image on the next
	/// VAInRunTimeFunctionList call.
	/// </summary>
	public void	ClearSymbolLists()
	{
		this.ImportsList.Clear();
		this.ExportsList.Clear();
		this.DiaDebugSymbolList.Clear();
		if( this.RunTimeFunctionList.Count > 0)
			this.RunTimeFunctionList.Clear();
	}
	/// <summary>
	/// Appends without sorting. The lookups scan linearly, so order only decides which entry wins
	/// when two share a VA.
	/// </summary>
	public void	AddImportSymbol(ulong ImportVA, string ImportLibraryName, string ImportLibraryAPI)
	{
		ImportItem	newImportItem = null;
		
		newImportItem = new Symbols.ImportItem();
		newImportItem.ImportVA = ImportVA;
		newImportItem.ImportLibraryName = ImportLibraryName;
		newImportItem.ImportLibraryAPI = ImportLibraryAPI;

		this.ImportsList.Add( newImportItem );
	}
	public void	SortImportSymbolsByVA()
	{
		ImportsList.Sort( new Symbols.ImportSymbolsByVA() );
	}

	/// <summary>
	/// Appends without sorting. Call SortExportSymbolsByVA afterwards if address order is needed.
	/// </summary>
	public void	AddExportSymbol( ulong ExportVA, string ExportName )
	{
		ExportItem	newExportItem = null;
		
		newExportItem = new Symbols.ExportItem();
		newExportItem.ExportVA = ExportVA;
		newExportItem.ExportName = ExportName;

		this.ExportsList.Add( newExportItem );
	}

	public void	SortExportSymbolsByVA()
	{
		ExportsList.Sort( new Symbols.ExportSymbolsByVA() );
	}

	/// <summary>
	/// Rebuilds the function-range list from the exception directory reached through pHelper and
	/// leaves it sorted by start. pHelper is only passed on to Importer and is never read here.
	/// </summary>
	public void	BuildRunTimeFunctionList( void* pHelper )
	{
		RunTimeFunctionItem	newRunTimeFunctionItem = null;
		uint*	pRunTimeFunction;
		byte*	pUnwindInfo;
		uint	Count;
		ulong	ImageBase;

		// The exception directory: RUNTIME_FUNCTION entries of BeginAddress, EndAddress and
		// UnwindInfoAddress, each an RVA
		this.RunTimeFunctionList.Clear();
		// A null result, for example when the directory does not map to an address, leaves the
		// list empty because it was cleared just above.
		pRunTimeFunction = (uint*)Importer.mImageRvaToVa( pHelper, Importer.mDataDirectoryVirtualAddress( pHelper, Constants.DataExceptionDirectory ) );
		if ( pRunTimeFunction == null )
			return;
		// Each entry is three uints, or 12 bytes, which matches the pointer stepping by 3 in the
		// loop. A directory size of 36 gives 3 entries; a trailing partial entry is dropped by the
		// integer division.
		Count = Importer.mDataDirectorySize( pHelper, Constants.DataExceptionDirectory ) / 12;
		// This local shadows the ImageBase property. Function ranges are rebased with the base
		// reported for the image, not with this.ImageBase.
		ImageBase = Importer.mImageBase( pHelper );

		for ( uint i = 0; i < Count; i++, pRunTimeFunction += 3 )
		{
			newRunTimeFunctionItem = new Symbols.RunTimeFunctionItem();
			// Turns the RVAs into absolute addresses. For example, base 0x140000000 plus begin RVA
			// 0x1000 gives 0x140001000.
			newRunTimeFunctionItem.FunctionStart = ImageBase + pRunTimeFunction[ 0 ];
			newRunTimeFunctionItem.FunctionEnd = ImageBase + pRunTimeFunction[ 1 ];

			// UNWIND_INFO: version and flags, prologue size, count of codes, frame register and offset
			pUnwindInfo = Importer.mImageRvaToVa( pHelper, pRunTimeFunction[ 2 ] );
			if ( pUnwindInfo != null )
			{
				// The low 3 bits of the first byte are the version and the upper 5 bits are the
				// flags. For example, 0x09 gives version 1 and flags 1.
				newRunTimeFunctionItem.Version = (byte)( pUnwindInfo[ 0 ] & 0x07 );
				newRunTimeFunctionItem.Flags = (byte)( pUnwindInfo[ 0 ] >> 3 );
				newRunTimeFunctionItem.SizeOfPrologue = pUnwindInfo[ 1 ];
				// The low nibble of the fourth byte is the frame register and the high nibble is
				// the offset. For example, 0x35 gives register 5 and offset 3. The third byte is
				// not stored.
				newRunTimeFunctionItem.FrameRegister = (byte)( pUnwindInfo[ 3 ] & 0x0F );
				newRunTimeFunctionItem.FrameOffset = (byte)( pUnwindInfo[ 3 ] >> 4 );
			}
			this.RunTimeFunctionList.Add( newRunTimeFunctionItem );
		}
		// Sorting here is what allows VAInRunTimeFunctionList to stop early.
		SortRunTimeFunctionsByFunctionStart();
	}

	/// <summary>
	/// Returns the first function range containing Address, or null. The list is built through
	/// pHelper if it is empty, so an image with no entries is re-read on every call.
	/// </summary>
	public RunTimeFunctionItem	VAInRunTimeFunctionList( void* pHelper, ulong Address)
	{
		RunTimeFunctionItem	ReturnValue;
		RunTimeFunctionItem	currentRunTimeFunctionItem;
		IEnumerator		containersEnumerator = null;
		
		ReturnValue = null;
		currentRunTimeFunctionItem = null;
		
		if (RunTimeFunctionList.Count < 1)
			BuildRunTimeFunctionList( pHelper );
		if( this.RunTimeFunctionList.Count > 0)
		{
			containersEnumerator = this.RunTimeFunctionList.GetEnumerator();
			while( containersEnumerator.MoveNext() )
			{
				currentRunTimeFunctionItem = (RunTimeFunctionItem)containersEnumerator.Current;
				// Both ends are inclusive, so an address equal to FunctionEnd also matches this
				// entry.
				if ((Address >= currentRunTimeFunctionItem.FunctionStart) && (Address <= currentRunTimeFunctionItem.FunctionEnd))
				{
					ReturnValue = currentRunTimeFunctionItem;
					break;
				}
				else if ((Address < currentRunTimeFunctionItem.FunctionStart) && (Address < currentRunTimeFunctionItem.FunctionEnd ))
					break;
			}
		}
		return ReturnValue;
	}
	public void	SortRunTimeFunctionsByFunctionStart()
	{
		RunTimeFunctionList.Sort( new Symbols.RunTimeFunctionByFunctionStart() );
	}

	/// <summary>
	/// Each of these sorts replaces the order of DiaDebugSymbolList in place. The name lookups
	/// return the first match in current order, so the last sort decides which symbol wins when
	/// several share an address.
	/// </summary>
	public void	SortDiaSymbolsByRVA()
	{
		DiaDebugSymbolList.Sort( new Symbols.DiaSymbolsByRVA());
    }
	public void	SortDiaSymbolsByUndecoratedName()
	{
		DiaDebugSymbolList.Sort( new Symbols.DiaSymbolsByUndecoratedName());
	}
    public void SortDiaSymbolsByName()
    {
        DiaDebugSymbolList.Sort(new Symbols.DiaSymbolsByName());
    }
    public void SortDiaSymbolsByClassName()
    {
        DiaDebugSymbolList.Sort(new Symbols.DiaSymbolsByClassName());
    }

    /// <summary>
    /// Looks the address up in the debug symbols first, then imports, then exports, returning the
    /// first match. It returns an empty string rather than null when nothing matches.
    /// </summary>
    public string	SymbolNameAtAddress(long VirtualAddress)
	{
		string	ReturnValue = null;
		IEnumerator	listEnumerator = null;
        DiaSymbolItem      diaCurrentsymObjItem = null;
		ImportItem	currentImportItem = null;
		ExportItem	currentExportItem = null;
		StringBuilder		newString = null;

		ReturnValue = "";
	
        listEnumerator = DiaDebugSymbolList.GetEnumerator();
        while (listEnumerator.MoveNext())
        {
            diaCurrentsymObjItem = (DiaSymbolItem)listEnumerator.Current;
            // Debug symbol addresses are stored relative to the image, so ImageBase is added
            // before comparing. For example, 0x1000 plus 0x140000000 matches 0x140001000.
            if ((long)(diaCurrentsymObjItem.SymbolAddress + this.ImageBase) == VirtualAddress)
            {
                ReturnValue = diaCurrentsymObjItem.SymbolUndecoratedName;
                return ReturnValue;
            }
        }

		listEnumerator = this.ImportsList.GetEnumerator();
		while( listEnumerator.MoveNext() )
		{
			currentImportItem = (Symbols.ImportItem)listEnumerator.Current;
			if( (long)currentImportItem.ImportVA == VirtualAddress )
			{
				// An import is reported as "Library:API", with the library name, a colon and the
				// API name.
				newString = new StringBuilder( currentImportItem.ImportLibraryName);
				newString.Append(":");
				newString.Append(currentImportItem.ImportLibraryAPI);
				ReturnValue = newString.ToString();
				return ReturnValue;
			}
		}


		listEnumerator = this.ExportsList.GetEnumerator();
		while( listEnumerator.MoveNext() )
		{
			currentExportItem = (Symbols.ExportItem)listEnumerator.Current;
			if((long)currentExportItem.ExportVA == VirtualAddress )
			{
				ReturnValue = currentExportItem.ExportName;
				return ReturnValue;
			}
		}
		return ReturnValue;
	}

	/// <summary>
	/// Searches exports only and returns null when nothing matches, unlike the empty string from
	/// SymbolNameAtAddress.
	/// </summary>
	public string	ExportNameAtAddress(long VirtualAddress)
	{
		IEnumerator	listEnumerator = null;
		ExportItem	currentExportItem = null;

		listEnumerator = this.ExportsList.GetEnumerator();
		while( listEnumerator.MoveNext() )
		{
			currentExportItem = (Symbols.ExportItem)listEnumerator.Current;
			if((long)currentExportItem.ExportVA == VirtualAddress )
				return currentExportItem.ExportName;
		}
		return null;
	}

	/// <summary>
	/// Searches the rebased debug symbols only, with no fallback to imports or exports, and returns
	/// null on a miss.
	/// </summary>
	public string	DebugSymbolNameAtAddress(long VirtualAddress)
	{
		DiaSymbolItem symObjDiaCurrentItem = null;
		IEnumerator	listEnumerator = null;
		
        listEnumerator = DiaDebugSymbolList.GetEnumerator();
        while (listEnumerator.MoveNext())
        {
            symObjDiaCurrentItem = (DiaSymbolItem)listEnumerator.Current;
            if ((long)(symObjDiaCurrentItem.SymbolAddress + this.ImageBase) == VirtualAddress)
            {
                return( symObjDiaCurrentItem.SymbolUndecoratedName );
            }
        }
        return( null );
	}

	/// <summary>
	/// Managed cleanup runs only when called with true from Dispose. There is no finalizer path
	/// that calls it with false.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
	{
		if (disposing)
			this.ReleaseManagedResources ();
	}
	private void ReleaseManagedResources() 
	{
	}

	/// <summary>
	/// Runs the managed cleanup and then tells the garbage collector not to finalize this object.
	/// </summary>
	public void Dispose() 
	{
		this.Dispose(true);
		System.GC.SuppressFinalize (this);
	}
}
