using System;
using System.Runtime.InteropServices;

//===================================================================
// Metadata structures: the COM metadata interfaces are only ever
// held through pointers, the rest are laid out as in the image.
//===================================================================
[StructLayout(LayoutKind.Sequential, Size = 8)]
struct IMetaDataImport
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
struct IMetaDataAssemblyImport
{
}

[StructLayout(LayoutKind.Sequential)]
unsafe struct ASSEMBLYMETADATA
{
	public UInt16 usMajorVersion;
	public UInt16 usMinorVersion;
	public UInt16 usBuildNumber;
	public UInt16 usRevisionNumber;
	public char* szLocale;
	public UInt32 cbLocale;
	public UInt32* rProcessor;
	public UInt32 ulProcessor;
	public void* rOS;
	public UInt32 ulOS;
}

//-------------------------------------------------------------------
// Header of the #~ stream (ECMA-335 II.24.2.6); the row counts follow it
//-------------------------------------------------------------------
[StructLayout(LayoutKind.Sequential, Pack = 4)]
struct _METADATA_TABLE_STREAM_HEADER
{
	public UInt32 Reserved1;
	public Byte MajorVersion;
	public Byte MinorVersion;
	public Byte HeapSizes;
	public Byte Reserved2;
	public UInt64 Valid;
	public UInt64 Sorted;
}
