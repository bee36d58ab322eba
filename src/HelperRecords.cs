using System.Runtime.InteropServices;    // for [StructLayout...]

/// <summary>
/// Records that the helper fills into arrays its callers allocate; string pointers point into the
/// mapped image and are valid while it stays mapped.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct _EXPORT_ITEM
{
    public uint Ordinal;
    public uint AddressRVA;
    // Null for an export by ordinal only
    public sbyte* Name;
    // Not null for a forwarded export: "DLL.Function"
    public sbyte* Forwarder;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct _IMPORT_ITEM
{
    // Null for an import by ordinal
    public sbyte* Name;
    public uint Ordinal;
    public ushort Hint;
    // RVA of the function's slot in the import address table
    public uint IATAddressRVA;
    public ulong ThunkValue;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct _DELAYIMPORT_ITEM
{
    public sbyte* Name;
    public uint Ordinal;
    public ushort Hint;
    public uint IATAddressRVA;
    public ulong ThunkValue;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _BASE_RELOCATION_ITEM
{
    public uint RVA;
    public ushort Type;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct _RESOURCE_ITEM
{
    // Ids, or 0xFFFFFFFF where the level is named by the string beside it
    public uint Type;
    public uint Name;
    public uint Language;
    public fixed char TypeName[64];
    public fixed char NameString[64];
    public uint DataRVA;
    public uint DataSize;
    public uint CodePage;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _INSTRUCTION_ITEM
{
    public ulong Address;
    public ulong Target;
    public uint Size;
    public int Type;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _FUNCTION_ITEM
{
    public ulong EntryPoint;
    public ulong EndAddress;
}

/// <summary>
/// One decoded instruction; InstructionType takes the values of Disassembly.enuInstructionType
/// and the register fields the bit masks that the Disassembly view highlights.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct _DISASSEMBLER_INFO
{
    public ulong Address;
    public ulong TargetAddress;
    public ulong RegistersUsed;
    public ulong SourceRegister;
    public ulong TargetRegister;
    public uint InstructionSize;
    public uint ImmediateData;
    public int InstructionType;
}
