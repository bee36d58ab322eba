using Microsoft.VisualC;    // for [MiscellaneousBits]
using System.Runtime.CompilerServices;    // for [NativeCppClass]
using System.Runtime.InteropServices;    // for [StructLayout...]

/// <summary>
/// Opaque 4-byte handle type, only ever used through pointers such as the module handle.
/// </summary>
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=4)]
internal struct HINSTANCE__
{
}
