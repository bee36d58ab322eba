using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Iced.Intel;
using enuInstructionType = PEBrowse64.Disassembly.enuInstructionType;

/// <summary>
/// The helper's x64 decoding (by the Iced decoder and its MASM formatter) and the state of its
/// function analysis.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// Gives the decoder the bytes at a pointer, as many as the instruction takes.
	/// </summary>
	internal unsafe class PointerCodeReader : CodeReader
	{
		private byte* pNext;

		public PointerCodeReader(byte* pBuffer)
		{
			pNext = pBuffer;
		}

		public override int ReadByte()
		{
			return *pNext++;
		}
	}

	/// <summary>
	/// What the analysis of one image keeps between calls: the addresses reached by the walk under
	/// way and its instructions, and the functions found.
	/// </summary>
	internal class HelperAnalysis
	{
		public HashSet<ulong> TrackedAddresses = new HashSet<ulong>();
		public List<_INSTRUCTION_ITEM> Instructions = new List<_INSTRUCTION_ITEM>();
		public SortedDictionary<ulong, _FUNCTION_ITEM> Functions = new SortedDictionary<ulong, _FUNCTION_ITEM>();
		public bool FunctionsScanned;
		public int InstructionLimit;
	}

	internal unsafe static HelperAnalysis Analysis(CPEBrowse64Helper* helper)
	{
		return (HelperAnalysis)GCHandle.FromIntPtr(helper->m_hAnalysis).Target;
	}

	private static readonly MasmFormatter Formatter = CreateFormatter();

	private static MasmFormatter CreateFormatter()
	{
		MasmFormatter formatter = new MasmFormatter();
		// Addresses as 0x and upper-case digits, so that the browser finds them to name them
		formatter.Options.HexPrefix = "0x";
		formatter.Options.HexSuffix = null;
		formatter.Options.UppercaseHex = true;
		formatter.Options.SpaceAfterOperandSeparator = true;
		formatter.Options.BranchLeadingZeros = false;
		formatter.Options.ShowBranchSize = false;
		return formatter;
	}

	/// <summary>
	/// The bits that the Disassembly view's register highlighting tests: RAX, RBX, RCX, RDX, RDI,
	/// RSI, RBP and RSP take bits 0 to 7 in their 8, 16 and 32-bit forms and bits 38, 41, 39, 40,
	/// 45, 44, 43 and 42 in their 64-bit ones; R8 to R15 bits 8 to 15 in every size.
	/// </summary>
	internal static ulong RegisterMask(Register register)
	{
		Register full = register.GetFullRegister();
		if (!full.IsGPR64())
		{
			return 0uL;
		}
		int number = full - Register.RAX;
		if (number >= 8)
		{
			return 1uL << number;
		}
		int[] lowBits = { 0, 2, 3, 1, 7, 6, 5, 4 };
		int[] highBits = { 38, 39, 40, 41, 42, 43, 44, 45 };
		return register.IsGPR64() ? 1uL << highBits[number] : 1uL << lowBits[number];
	}

	/// <summary>
	/// The Disassembly view's instruction types for the decoder's flow control.
	/// </summary>
	internal static int InstructionType(ref Instruction instruction)
	{
		if (instruction.IsInvalid)
		{
			return (int)enuInstructionType.itInvalidInstruction;
		}
		switch (instruction.FlowControl)
		{
			case FlowControl.Return:
				// The type that the view draws in the return colour
				return (int)enuInstructionType.itUnconditionalBranchInstruction;
			case FlowControl.Call:
				return (int)enuInstructionType.itCallInstruction;
			case FlowControl.UnconditionalBranch:
				return (int)enuInstructionType.itUnconditionalJumpInstruction;
			case FlowControl.ConditionalBranch:
				return (int)enuInstructionType.itJumpInstruction;
			case FlowControl.IndirectCall:
				return (int)enuInstructionType.itIndirectCallInstruction;
			case FlowControl.IndirectBranch:
				return (int)enuInstructionType.itIndirectJumpInstruction;
			default:
				return (int)enuInstructionType.itUnknownInstruction;
		}
	}

	internal unsafe static void CopyText(string text, sbyte* pResults, int size)
	{
		int i;
		for (i = 0; i < text.Length && i < size - 1; i++)
		{
			pResults[i] = (sbyte)text[i];
		}
		pResults[i] = 0;
	}
}
