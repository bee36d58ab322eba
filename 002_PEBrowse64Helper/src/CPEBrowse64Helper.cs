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
internal struct CPEBrowse64Helper
{
}
