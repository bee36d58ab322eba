using System;
using System.Collections;

/// <summary>
/// The DIA session's own work behind the mDia* exports.
/// </summary>
internal partial class Module1
{
	internal unsafe static void atn(CDiaSession* pSession, ArrayList SymbolList)
	{
		throw new NotImplementedException();
	}

	internal unsafe static int atb(CDiaSession* pSession, ulong VA, ulong* DiaVirtualAddress, uint* DiaAddressOffset, uint* DiaAddressSection, uint* DiaLengthBlock, uint* DiaLengthLocals, uint* DiaLengthParameters, uint* DiaLengthPrologue, uint* DiaLengthSavedRegisters, uint* DiaMaxStack, uint* DiaRelativeVirtualAddress, uint* DiaFrameType, int* DiaAllocatesBasePointer, int* DiaCPlusPlusExceptionHandling, int* DiaSystemExceptionHandling)
	{
		throw new NotImplementedException();
	}

	internal unsafe static int atg(CDiaSession* pSession, ArrayList FrameDataList)
	{
		throw new NotImplementedException();
	}

	internal unsafe static void atp(CDiaSession* pSession, uint FunctionRVA, ArrayList SymbolList, bool WantParameters)
	{
		throw new NotImplementedException();
	}

	internal unsafe static void atq(CDiaSession* pSession, uint FunctionRVA, ArrayList SourceLinesList)
	{
		throw new NotImplementedException();
	}
}
