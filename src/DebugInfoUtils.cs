/*
 * Four plain data classes, each holding one kind of record read from debug information: a symbol,
 * a function frame, a parameter or local variable, and a source line. None has any behaviour
 * beyond an empty constructor. Code that fills them sets the public fields directly, and any field
 * it leaves alone keeps its default value: zero, null or false.
 */
using System;

//===================================================================
// Support structures for PDB file parsing routines.
//===================================================================
class DiaSymbolItem
{
	public UInt64 SymbolAddress;
	public UInt64 SymbolSize;
	public uint SymbolBaseType;
	public Int32 SymbolOffset;		// can be negative
	public UInt32 SymbolBitPos;
	/// <summary>
	/// The explicit false initializer gives the same value a bool field would have anyway, so a new
	/// item counts as unmanaged until code sets this field.
	/// </summary>
	public bool SymbolIsManaged = false;
	public string SymbolName;
	public string SymbolUndecoratedName;
	public string SymbolParentName;
	public string SymbolTypeName;

	public DiaSymbolItem()
	{
	}
}

//-------------------------------------------------------------------
// Function frame data
//-------------------------------------------------------------------
class DiaFrameDataItem
{
	public UInt64 VirtualAddress;
	public UInt32 AddressOffset;
	public UInt32 AddressSection;
	public UInt32 LengthBlock;
	public UInt32 LengthLocals;
	public UInt32 LengthParameters;
	public UInt32 LengthPrologue;
	public UInt32 LengthSavedRegisters;
	public UInt32 MaxStack;
	public UInt32 RelativeVirtualAddress;
	public UInt32 FrameType;
	public Int32 AllocatesBasePointer;
	public Int32 CPlusPlusExceptionHandling;
	public Int32 SystemExceptionHandling;

	public DiaFrameDataItem()
	{
	}
}

//-------------------------------------------------------------------
// Parameters and local variables
//-------------------------------------------------------------------
class DiaParameterOrLocalVarDataItem
{
	public UInt32 SymbolIndexId;
	public UInt32 SymbolOffset;
	public UInt32 SymbolType;
	public string SymbolName;
	public string SymbolTypeName;

	public DiaParameterOrLocalVarDataItem()
	{
	}
}

//-------------------------------------------------------------------
// Source lines
//-------------------------------------------------------------------
class DiaSourceLineItem
{
	public uint SourceLineOffset;
	public uint SourceLineNumber;
	public uint SourceLineLength;
	public string SourceFileName;

	public DiaSourceLineItem()
	{
	}
}
