/*
 * Lays out the PE headers byte for byte, so code holding a pointer into a mapped image can cast it
 * to these structs and read fields where they lie. The DOS header's e_lfanew gives the NT headers'
 * offset. Their file header gives the section count and the optional header's size, and the
 * section table starts right after the optional header. The optional header comes in a PE32 and a
 * PE32+ layout, and both end with 16 address and size pairs of data directories.
 */
using System.Runtime.InteropServices;    // for [StructLayout...]

/// <summary>
/// The Windows image structures of the PE format, laid out as in the file so that a pointer into
/// the mapped image reads them in place.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=2)]
internal unsafe struct _IMAGE_DOS_HEADER
{
    public ushort e_magic;
    public ushort e_cblp;
    public ushort e_cp;
    public ushort e_crlc;
    public ushort e_cparhdr;
    public ushort e_minalloc;
    public ushort e_maxalloc;
    public ushort e_ss;
    public ushort e_sp;
    public ushort e_csum;
    public ushort e_ip;
    public ushort e_cs;
    public ushort e_lfarlc;
    public ushort e_ovno;
    public fixed ushort e_res[4];
    public ushort e_oemid;
    public ushort e_oeminfo;
    public fixed ushort e_res2[10];
    /// <summary>
    /// Sits at offset 0x3C: the 14 ushorts, the fixed arrays of 4 and 10 and the two ushorts
    /// between them take 60 bytes. CodeViewPdbName reads the NT headers' position from this same
    /// offset.
    /// </summary>
    public int e_lfanew;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal struct _IMAGE_FILE_HEADER
{
    public ushort Machine;
    public ushort NumberOfSections;
    public uint TimeDateStamp;
    public uint PointerToSymbolTable;
    public uint NumberOfSymbols;
    /// <summary>
    /// Sits 20 bytes into the NT headers, after the 4-byte Signature and the fields above; the
    /// section table begins this many bytes after the optional header's start at 24.
    /// </summary>
    public ushort SizeOfOptionalHeader;
    public ushort Characteristics;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal struct _IMAGE_DATA_DIRECTORY
{
    public uint VirtualAddress;
    public uint Size;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal unsafe struct _IMAGE_OPTIONAL_HEADER64
{
    public ushort Magic;
    public byte MajorLinkerVersion;
    public byte MinorLinkerVersion;
    public uint SizeOfCode;
    public uint SizeOfInitializedData;
    public uint SizeOfUninitializedData;
    public uint AddressOfEntryPoint;
    public uint BaseOfCode;
    /// <summary>
    /// ImageBase is 8 bytes here and there is no BaseOfData, so this layout parts from the 32-bit
    /// one at offset 24.
    /// </summary>
    public ulong ImageBase;
    public uint SectionAlignment;
    public uint FileAlignment;
    public ushort MajorOperatingSystemVersion;
    public ushort MinorOperatingSystemVersion;
    public ushort MajorImageVersion;
    public ushort MinorImageVersion;
    public ushort MajorSubsystemVersion;
    public ushort MinorSubsystemVersion;
    public uint Win32VersionValue;
    public uint SizeOfImage;
    public uint SizeOfHeaders;
    public uint CheckSum;
    public ushort Subsystem;
    public ushort DllCharacteristics;
    public ulong SizeOfStackReserve;
    public ulong SizeOfStackCommit;
    public ulong SizeOfHeapReserve;
    public ulong SizeOfHeapCommit;
    public uint LoaderFlags;
    /// <summary>
    /// The fields up to here take 112 bytes, the optionalHeader + 112 that CodeViewPdbName uses.
    /// Entry i's address is DataDirectory[2 * i] and its size DataDirectory[2 * i + 1], so the
    /// seventh entry, the debug directory, is at indexes 12 and 13, byte 160.
    /// </summary>
    public uint NumberOfRvaAndSizes;
    // IMAGE_NUMBEROF_DIRECTORY_ENTRIES pairs of VirtualAddress and Size
    public fixed uint DataDirectory[2 * 16];
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal unsafe struct _IMAGE_OPTIONAL_HEADER
{
    public ushort Magic;
    public byte MajorLinkerVersion;
    public byte MinorLinkerVersion;
    public uint SizeOfCode;
    public uint SizeOfInitializedData;
    public uint SizeOfUninitializedData;
    public uint AddressOfEntryPoint;
    public uint BaseOfCode;
    /// <summary>
    /// Only the 32-bit layout has BaseOfData; with ImageBase and the stack and heap sizes at 4
    /// bytes, its data directories start at 96 rather than 112.
    /// </summary>
    public uint BaseOfData;
    public uint ImageBase;
    public uint SectionAlignment;
    public uint FileAlignment;
    public ushort MajorOperatingSystemVersion;
    public ushort MinorOperatingSystemVersion;
    public ushort MajorImageVersion;
    public ushort MinorImageVersion;
    public ushort MajorSubsystemVersion;
    public ushort MinorSubsystemVersion;
    public uint Win32VersionValue;
    public uint SizeOfImage;
    public uint SizeOfHeaders;
    public uint CheckSum;
    public ushort Subsystem;
    public ushort DllCharacteristics;
    public uint SizeOfStackReserve;
    public uint SizeOfStackCommit;
    public uint SizeOfHeapReserve;
    public uint SizeOfHeapCommit;
    public uint LoaderFlags;
    public uint NumberOfRvaAndSizes;
    public fixed uint DataDirectory[2 * 16];
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal struct _IMAGE_NT_HEADERS64
{
    public uint Signature;
    public _IMAGE_FILE_HEADER FileHeader;
    /// <summary>
    /// Starts at offset 24, after the 4-byte Signature and the 20-byte file header; Magic opens
    /// both optional layouts there, so it can be read before one is chosen.
    /// </summary>
    public _IMAGE_OPTIONAL_HEADER64 OptionalHeader;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal struct _IMAGE_NT_HEADERS
{
    public uint Signature;
    public _IMAGE_FILE_HEADER FileHeader;
    public _IMAGE_OPTIONAL_HEADER OptionalHeader;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal unsafe struct _IMAGE_SECTION_HEADER
{
    public fixed byte Name[8];
    // Misc: PhysicalAddress or VirtualSize
    public uint VirtualSize;
    /// <summary>
    /// Each header is 40 bytes, with VirtualAddress, SizeOfRawData and PointerToRawData at 12, 16
    /// and 20, where FileOffset reads them. With VirtualAddress 0x1000 and PointerToRawData 0x400,
    /// RVA 0x1370 maps to file offset 0x770, provided it is below 0x1000 + SizeOfRawData.
    /// </summary>
    public uint VirtualAddress;
    public uint SizeOfRawData;
    public uint PointerToRawData;
    public uint PointerToRelocations;
    public uint PointerToLinenumbers;
    public ushort NumberOfRelocations;
    public ushort NumberOfLinenumbers;
    public uint Characteristics;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal struct _IMAGE_DEBUG_DIRECTORY
{
    public uint Characteristics;
    public uint TimeDateStamp;
    public ushort MajorVersion;
    public ushort MinorVersion;
    /// <summary>
    /// Type sits at offset 12 of a 28-byte entry; CodeViewPdbName takes the entry whose Type is 2
    /// and follows PointerToRawData at 24, not AddressOfRawData.
    /// </summary>
    public uint Type;
    public uint SizeOfData;
    public uint AddressOfRawData;
    public uint PointerToRawData;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal struct _IMAGE_RESOURCE_DIRECTORY
{
    public uint Characteristics;
    public uint TimeDateStamp;
    public ushort MajorVersion;
    public ushort MinorVersion;
    /// <summary>
    /// The entries follow this 16-byte header, named entries first, then those with an integer id.
    /// </summary>
    public ushort NumberOfNamedEntries;
    public ushort NumberOfIdEntries;
}

[StructLayout(LayoutKind.Sequential, Pack=4)]
internal struct _IMAGE_RESOURCE_DIRECTORY_ENTRY
{
    // The high bit set means a name string at the low 31 bits' offset, else an integer id.
    public uint Name;
    // The high bit set means a subdirectory at the low 31 bits' offset, else a data entry.
    public uint OffsetToData;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct _SECURITY_ATTRIBUTES
{
    /// <summary>
    /// nLength holds the struct's own size: 24 bytes in a 64-bit process, where padding follows
    /// nLength and bInheritHandle, and 12 bytes in a 32-bit one.
    /// </summary>
    public uint nLength;
    public void* lpSecurityDescriptor;
    public int bInheritHandle;
}
