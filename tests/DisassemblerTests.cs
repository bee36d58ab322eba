/*
 * Checks the native decoder one instruction at a time. Decode pins a byte array, runs
 * mDisassembler at a fixed load address and joins the mnemonic and operand buffers it fills. The
 * two theories compare the returned record against expected kinds, targets, sizes, text and
 * register bits.
 */
using System;
using Xunit;

namespace PEBrowse64.Tests
{
    /// <summary>
    /// The instruction kinds, targets and register masks that mDisassembler gives the views.
    /// </summary>
    public unsafe class DisassemblerTests
    {
        const ulong Address = 0x140001000;

        static _DISASSEMBLER_INFO Decode(byte[] code, out string text)
        {
            _DISASSEMBLER_INFO info;
            // The buffers are read back with new string(char*), which stops at the first null
            // character, so both strings must end within these 256 characters.
            char* mnemonic = stackalloc char[256];
            char* operands = stackalloc char[256];
            fixed (byte* pCode = code)
            {
                Module1.mDisassembler(pCode, Address, &info, mnemonic, operands);
            }
            // The space is always added, so an instruction with no operands gives a trailing
            // space, as in "ret ".
            text = new string(mnemonic) + " " + new string(operands);
            return info;
        }

        /// <summary>
        /// Each row is one whole instruction, and targets count from Address plus its length. The
        /// E8 call ends at 0x140001005, plus 0x10 gives 0x140001015. FF 15 is RIP-relative:
        /// 0x140001006 + 0xFFA = 0x140002000. EB FE lands on itself, 74 02 on Address + 4, and the
        /// LEA on 0x140001007 + 0x100. The byte 0x06 is not valid in 64-bit mode, so it comes back
        /// as a one-byte "db".
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0xC3 }, 9, 0ul, "ret ")]
        [InlineData(new byte[] { 0xE8, 0x10, 0x00, 0x00, 0x00 }, 10, Address + 0x15, "call 0x140001015")]
        [InlineData(new byte[] { 0xFF, 0x15, 0xFA, 0x0F, 0x00, 0x00 }, 20, Address + 0x1000, "call qword ptr [0x140002000]")]
        [InlineData(new byte[] { 0xEB, 0xFE }, 11, Address, "jmp 0x140001000")]
        [InlineData(new byte[] { 0x74, 0x02 }, 13, Address + 4, "je 0x140001004")]
        [InlineData(new byte[] { 0xFF, 0xE0 }, 21, 0ul, "jmp rax")]
        [InlineData(new byte[] { 0x06 }, -1, 0ul, "db 0x06")]
        [InlineData(new byte[] { 0x48, 0x8D, 0x05, 0x00, 0x01, 0x00, 0x00 }, 0, Address + 0x107, "lea rax, [0x140001107]")]
        public void KindsAndTargets(byte[] code, int type, ulong target, string text)
        {
            string decoded;
            _DISASSEMBLER_INFO info = Decode(code, out decoded);
            Assert.Equal(type, info.InstructionType);
            Assert.Equal(target, info.TargetAddress);
            Assert.Equal((uint)(type == -1 ? 1 : code.Length), info.InstructionSize);
            Assert.Equal(text, decoded);
        }

        /// <summary>
        /// ModRM's r/m operand is the target and its reg operand the source. So F7 makes RSI the
        /// source and RDI the target, and the 4D prefix lifts both fields to R9 and R8.
        /// </summary>
        [Theory]
        // mov rax, rcx: RAX and RCX in their 64-bit bits
        [InlineData(new byte[] { 0x48, 0x89, 0xC8 }, 1ul << 38, 1ul << 39)]
        // mov eax, ecx: in their 32-bit bits
        [InlineData(new byte[] { 0x89, 0xC8 }, 1ul << 0, 1ul << 2)]
        // mov r8, r9
        [InlineData(new byte[] { 0x4D, 0x89, 0xC8 }, 1ul << 8, 1ul << 9)]
        // mov rsp, rbp; mov rdi, rsi
        [InlineData(new byte[] { 0x48, 0x89, 0xEC }, 1ul << 42, 1ul << 43)]
        [InlineData(new byte[] { 0x48, 0x89, 0xF7 }, 1ul << 45, 1ul << 44)]
        // mov bl, dl
        [InlineData(new byte[] { 0x88, 0xD3 }, 1ul << 1, 1ul << 3)]
        public void RegisterMasks(byte[] code, ulong target, ulong source)
        {
            string decoded;
            _DISASSEMBLER_INFO info = Decode(code, out decoded);
            Assert.Equal(target, info.TargetRegister);
            Assert.Equal(source, info.SourceRegister);
            // RegistersUsed may hold other bits, but it must contain both operand bits.
            Assert.Equal(target | source, info.RegistersUsed & (target | source));
        }
    }
}
