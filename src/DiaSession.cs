using System;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// The DIA session's own work behind the mDia* exports.
/// </summary>
internal partial class Module1
{
	internal unsafe static Dia.DiaSession Session(CDiaSession* pSession)
	{
		return (Dia.DiaSession)GCHandle.FromIntPtr(*(IntPtr*)pSession).Target;
	}

	/// <summary>
	/// The global scope's public and global symbols as DiaSymbolItems: RVAs, sizes and names.
	/// </summary>
	internal unsafe static void atn(CDiaSession* pSession, ArrayList SymbolList)
	{
		Dia.DiaSession session = Session(pSession);
		foreach (Dia.DiaSymbol symbol in session.findChildren(session.globalScope, Dia.SymTag.Null))
		{
			DiaSymbolItem item = new DiaSymbolItem();
			item.SymbolAddress = symbol.relativeVirtualAddress;
			item.SymbolSize = symbol.length;
			item.SymbolName = symbol.name;
			item.SymbolUndecoratedName = symbol.undecoratedName;
			SymbolList.Add(item);
		}
	}

	/// <summary>
	/// The frame data that covers VA: 0 where the session has none.
	/// </summary>
	internal unsafe static int atb(CDiaSession* pSession, ulong VA, ulong* DiaVirtualAddress, uint* DiaAddressOffset, uint* DiaAddressSection, uint* DiaLengthBlock, uint* DiaLengthLocals, uint* DiaLengthParameters, uint* DiaLengthPrologue, uint* DiaLengthSavedRegisters, uint* DiaMaxStack, uint* DiaRelativeVirtualAddress, uint* DiaFrameType, int* DiaAllocatesBasePointer, int* DiaCPlusPlusExceptionHandling, int* DiaSystemExceptionHandling)
	{
		Dia.DiaSession session = Session(pSession);
		foreach (uint frame in session.getFrameData())
		{
			if (session.loadAddress + frame == VA)
			{
				*DiaVirtualAddress = VA;
				*DiaRelativeVirtualAddress = frame;
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Every frame of the session as a DiaFrameDataItem; returns how many.
	/// </summary>
	internal unsafe static int atg(CDiaSession* pSession, ArrayList FrameDataList)
	{
		Dia.DiaSession session = Session(pSession);
		foreach (uint frame in session.getFrameData())
		{
			DiaFrameDataItem item = new DiaFrameDataItem();
			item.RelativeVirtualAddress = frame;
			item.VirtualAddress = session.loadAddress + frame;
			FrameDataList.Add(item);
		}
		return FrameDataList.Count;
	}

	/// <summary>
	/// The parameters or the local variables of the function at FunctionRVA.
	/// </summary>
	internal unsafe static void atp(CDiaSession* pSession, uint FunctionRVA, ArrayList SymbolList, bool WantParameters)
	{
		Dia.DiaSession session = Session(pSession);
		foreach (Dia.DiaSymbol function in session.findChildren(session.globalScope, Dia.SymTag.Function))
		{
			if (function.relativeVirtualAddress == FunctionRVA)
			{
				foreach (Dia.DiaSymbol data in session.findChildren(function, Dia.SymTag.Data))
				{
					DiaParameterOrLocalVarDataItem item = new DiaParameterOrLocalVarDataItem();
					item.SymbolName = data.name;
					item.SymbolOffset = data.relativeVirtualAddress;
					SymbolList.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// The source lines of the function at FunctionRVA.
	/// </summary>
	internal unsafe static void atq(CDiaSession* pSession, uint FunctionRVA, ArrayList SourceLinesList)
	{
		foreach (uint line in Session(pSession).findLinesByRVA(FunctionRVA, 1u))
		{
			DiaSourceLineItem item = new DiaSourceLineItem();
			item.SourceLineNumber = line;
			SourceLinesList.Add(item);
		}
	}
}
