/*
 * Maps IL opcode values to their mnemonics, their operand kinds and their listing types. A
 * one-byte opcode indexes IlOneByteOpCodes directly. An opcode led by 0xFE indexes
 * IlTwoByteOpCodes by its second byte, and IlOperands keys it as 0xFE00 plus that byte. IlOperands
 * holds only the opcodes that take an operand, so a missing key means no operand bytes follow.
 * IlInstructionType sorts the one-byte values into branches, calls and returns. The static
 * initializers build both tables once, when the class is first used.
 */
using System;

//===================================================================
// The IL opcodes of ECMA-335 Partition III, for IlDisassemble: each
// name with the kind of operand that follows it.
//===================================================================
internal unsafe partial class Module1
{
	// Operand kinds: none, int8, int32, int64, float32, float64, unsigned int8 and int16 indexes,
	// int8 and int32 branch offsets, a token, and switch's count and offsets
	internal enum IlOperand { None, Int8, Int32, Int64, Float32, Float64, Var8, Var16, Branch8, Branch32, Token, Switch }

	/// <summary>
	/// The index is the opcode byte, so index 0x2A is "ret" and index 0x2B is "br.s". A null entry
	/// is a byte value with no one-byte opcode, and the array ends at "conv.u" (0xE0), so larger
	/// bytes have no entry here.
	/// </summary>
	private static readonly string[] IlOneByteOpCodes = {
		"nop", "break", "ldarg.0", "ldarg.1", "ldarg.2", "ldarg.3", "ldloc.0", "ldloc.1", "ldloc.2", "ldloc.3", "stloc.0", "stloc.1", "stloc.2", "stloc.3", "ldarg.s", "ldarga.s",
		"starg.s", "ldloc.s", "ldloca.s", "stloc.s", "ldnull", "ldc.i4.m1", "ldc.i4.0", "ldc.i4.1", "ldc.i4.2", "ldc.i4.3", "ldc.i4.4", "ldc.i4.5", "ldc.i4.6", "ldc.i4.7", "ldc.i4.8", "ldc.i4.s",
		"ldc.i4", "ldc.i8", "ldc.r4", "ldc.r8", null, "dup", "pop", "jmp", "call", "calli", "ret", "br.s", "brfalse.s", "brtrue.s", "beq.s", "bge.s",
		"bgt.s", "ble.s", "blt.s", "bne.un.s", "bge.un.s", "bgt.un.s", "ble.un.s", "blt.un.s", "br", "brfalse", "brtrue", "beq", "bge", "bgt", "ble", "blt",
		"bne.un", "bge.un", "bgt.un", "ble.un", "blt.un", "switch", "ldind.i1", "ldind.u1", "ldind.i2", "ldind.u2", "ldind.i4", "ldind.u4", "ldind.i8", "ldind.i", "ldind.r4", "ldind.r8",
		"ldind.ref", "stind.ref", "stind.i1", "stind.i2", "stind.i4", "stind.i8", "stind.r4", "stind.r8", "add", "sub", "mul", "div", "div.un", "rem", "rem.un", "and",
		"or", "xor", "shl", "shr", "shr.un", "neg", "not", "conv.i1", "conv.i2", "conv.i4", "conv.i8", "conv.r4", "conv.r8", "conv.u4", "conv.u8", "callvirt",
		"cpobj", "ldobj", "ldstr", "newobj", "castclass", "isinst", "conv.r.un", null, null, "unbox", "throw", "ldfld", "ldflda", "stfld", "ldsfld", "ldsflda",
		"stsfld", "stobj", "conv.ovf.i1.un", "conv.ovf.i2.un", "conv.ovf.i4.un", "conv.ovf.i8.un", "conv.ovf.u1.un", "conv.ovf.u2.un", "conv.ovf.u4.un", "conv.ovf.u8.un", "conv.ovf.i.un", "conv.ovf.u.un", "box", "newarr", "ldlen", "ldelema",
		"ldelem.i1", "ldelem.u1", "ldelem.i2", "ldelem.u2", "ldelem.i4", "ldelem.u4", "ldelem.i8", "ldelem.i", "ldelem.r4", "ldelem.r8", "ldelem.ref", "stelem.i", "stelem.i1", "stelem.i2", "stelem.i4", "stelem.i8",
		"stelem.r4", "stelem.r8", "stelem.ref", "ldelem", "stelem", "unbox.any", null, null, null, null, null, null, null, null, null, null,
		null, null, null, "conv.ovf.i1", "conv.ovf.u1", "conv.ovf.i2", "conv.ovf.u2", "conv.ovf.i4", "conv.ovf.u4", "conv.ovf.i8", "conv.ovf.u8", null, null, null, null, null,
		null, null, "refanyval", "ckfinite", null, null, "mkrefany", null, null, null, null, null, null, null, null, null,
		"ldtoken", "conv.u2", "conv.u1", "conv.i", "conv.ovf.i", "conv.ovf.u", "add.ovf", "add.ovf.un", "mul.ovf", "mul.ovf.un", "sub.ovf", "sub.ovf.un", "endfinally", "leave", "leave.s", "stind.i",
		"conv.u" };

	/// <summary>
	/// The index is the byte after the 0xFE lead byte, from 0x00 ("arglist") to 0x1E ("readonly.").
	/// For example, 0xFE 0x19 gives index 0x19, "no.".
	/// </summary>
	private static readonly string[] IlTwoByteOpCodes = {
		"arglist", "ceq", "cgt", "cgt.un", "clt", "clt.un", "ldftn", "ldvirtftn", null, "ldarg", "ldarga", "starg", "ldloc", "ldloca", "stloc", "localloc",
		null, "endfilter", "unaligned.", "volatile.", "tail.", "initobj", "constrained.", "cpblk", "initblk", "no.", "rethrow", null, "sizeof", "refanytype", "readonly." };

	// The opcodes that take an operand, by opcode; 0xFE00 and up are the two-byte ones
	private static readonly System.Collections.Generic.Dictionary<uint, IlOperand> IlOperands = IlOperandKinds();

	/// <summary>
	/// Fills one entry per operand-taking opcode, so a lookup of 0x2B (br.s) gives Branch8 and a
	/// lookup of 0x38 (br) gives Branch32.
	/// </summary>
	private static System.Collections.Generic.Dictionary<uint, IlOperand> IlOperandKinds()
	{
		System.Collections.Generic.Dictionary<uint, IlOperand> Kinds = new System.Collections.Generic.Dictionary<uint, IlOperand>();
		uint i;

		// The opcodes ldarg.s through stloc.s take a one-byte unsigned argument or local index.
		foreach (uint OpCode in new uint[] { 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13 })
			Kinds[OpCode] = IlOperand.Var8;
		// These are their long forms, ldarg through stloc, with a 16-bit index. The next opcode,
		// 0xFE0F (localloc), takes no operand and is left out.
		foreach (uint OpCode in new uint[] { 0xFE09, 0xFE0A, 0xFE0B, 0xFE0C, 0xFE0D, 0xFE0E })
			Kinds[OpCode] = IlOperand.Var16;
		// ldc.i4.s takes a signed byte; unaligned. (0xFE12) and no. (0xFE19) also carry one byte.
		Kinds[0x1F] = IlOperand.Int8;
		Kinds[0xFE12] = IlOperand.Int8;
		Kinds[0xFE19] = IlOperand.Int8;
		Kinds[0x20] = IlOperand.Int32;
		Kinds[0x21] = IlOperand.Int64;
		Kinds[0x22] = IlOperand.Float32;
		Kinds[0x23] = IlOperand.Float64;
		// The short branches run from br.s (0x2B) to blt.un.s (0x37); each long form is 13 values
		// higher, from br (0x38) to blt.un (0x44).
		for (i = 0x2B; i <= 0x37; i++)
			Kinds[i] = IlOperand.Branch8;
		for (i = 0x38; i <= 0x44; i++)
			Kinds[i] = IlOperand.Branch32;
		// leave.s and leave sit apart from the other branches, so they are set one by one.
		Kinds[0xDE] = IlOperand.Branch8;
		Kinds[0xDD] = IlOperand.Branch32;
		// switch takes a 32-bit count, followed by that many 32-bit offsets.
		Kinds[0x45] = IlOperand.Switch;
		foreach (uint OpCode in new uint[] { 0x27, 0x28, 0x29, 0x6F, 0x70, 0x71, 0x72, 0x73, 0x74, 0x75, 0x79, 0x7B, 0x7C, 0x7D, 0x7E, 0x7F, 0x80, 0x81, 0x8C, 0x8D, 0x8F, 0xA3, 0xA4, 0xA5, 0xC2, 0xC6, 0xD0, 0xFE06, 0xFE07, 0xFE15, 0xFE16, 0xFE1C })
			Kinds[OpCode] = IlOperand.Token;
		return Kinds;
	}

	// 1 branches, 2 calls, 3 returns: the listing's instruction types
	private static uint IlInstructionType(uint OpCode)
	{
		// The range 0x2B to 0x45 takes in every branch plus switch; leave and leave.s also count
		// as branches. For example, 0x45 gives 1.
		if ((OpCode >= 0x2B && OpCode <= 0x45) || OpCode == 0xDD || OpCode == 0xDE)
			return 1u;
		// jmp, call, calli, callvirt and newobj give 2, so 0x6F (callvirt) is listed as a call.
		if (OpCode == 0x27 || OpCode == 0x28 || OpCode == 0x29 || OpCode == 0x6F || OpCode == 0x73)
			return 2u;
		// Only ret (0x2A) gives 3. Any two-byte opcode keyed as 0xFE00 or above falls through to
		// 0.
		if (OpCode == 0x2A)
			return 3u;
		return 0u;
	}
}
