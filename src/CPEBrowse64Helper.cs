using Microsoft.VisualC;    // for [MiscellaneousBits]
using System.Runtime.CompilerServices;    // for [UnsafeValueType]
using System.Runtime.InteropServices;    // for [StructLayout...]

/// <summary>
/// Opaque managed view of the native class; only its 1136-byte size is declared, and the allocation
/// in mCPEBrowse64Helper depends on it.
/// </summary>
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=1136)]
[UnsafeValueType]
internal unsafe struct CPEBrowse64Helper
{
    // The module: an image loaded by the system, or a file mapped as it is on disk
    public byte* m_pModule;

    // The sections stand at their file offsets, not at their RVAs
    public bool m_bMemoryMapped;

    // The image base addresses are shown at; 0 keeps the one in the optional header
    public ulong m_PseudoImageBase;

    // The last section name asked for, with its terminator
    public fixed sbyte m_SectionName[9];

    // The last export and base relocation found by ExportGivenName and InBaseRelocations
    public _EXPORT_ITEM m_ExportItem;
    public _BASE_RELOCATION_ITEM m_BaseRelocationItem;

    // Where the resource walk puts what it finds: at most m_ResourceArraySize items, all counted
    public _RESOURCE_ITEM* m_pResourceArray;
    public uint m_ResourceArraySize;
    public uint m_ResourceCount;

    // GCHandle of the function analysis (Module1.HelperAnalysis)
    public System.IntPtr m_hAnalysis;
}
