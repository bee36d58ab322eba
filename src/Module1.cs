/*
 * Reads a 64-bit PE image held in memory, either laid out by the system loader or mapped as raw
 * file bytes, through a helper block in native memory, and finds the functions in its code by
 * decoding x64 instructions with Iced. The m-prefixed methods cast an opaque pointer to that
 * helper and forward to the header, section, export, import, resource, relocation and function
 * accessors, which reach the image through the DOS header, the 64-bit NT headers and
 * GetPointerFromRVA. Function discovery keeps its state in a managed analysis object held by a
 * GCHandle inside the helper. So mCreateHelper or mCreateHelperEx must run first and
 * mDestroyHelper last, and each walk replaces what the previous walk left there. The rest carries
 * module startup and exit plumbing, GCHandle slots that hold load-failure messages, a counted lock
 * object, holders for DIA interface pointers, and small container helpers that pair @new with
 * delete.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using ATL;
using b;
using Microsoft.VisualC;
using std;
using Iced.Intel;
using System.Collections.Generic;
using enuInstructionType = PEBrowse64.Disassembly.enuInstructionType;

[assembly: AssemblyVersion("0.0.0.0")]

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these static value-type fields at one address for the
	/// life of the program, so native code can hold a pointer to it; ResetStartupState puts this
	/// one back to Uninitialized.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State startupState;

	[FixedAddressValueType]
	internal static bool startupDone;

	[FixedAddressValueType]
	internal static Progress.State loaderState;

	[FixedAddressValueType]
	internal static Progress.State domainState;

	/// <summary>
	/// Taken with Interlocked.Exchange in OnAppDomainUnload: the first call that swaps in 1 runs
	/// the exit work, and every later call sees 1 and does nothing; ResetExitGuard stores 0 so it
	/// can be taken again.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitGuard;

	/// <summary>
	/// Must be nonzero before OnAppDomainUnload does anything; ResetExitRegistered sets it to 0,
	/// which makes the unload handler return at once.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitRegistered;

	[FixedAddressValueType]
	internal static Progress.State threadState;

	/// <summary>
	/// Capacity of the app-domain exit list in pointer slots: _initatexit_app_domain allocates 256
	/// bytes and stores 32, because 256 / 8 = 32 eight-byte function pointers.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of that exit list, kept only in the form _encode_pointer returned, so it must go
	/// through _decode_pointer before anything dereferences it.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// End of the used part of the list; _initatexit_app_domain sets it equal to the start, which
	/// is how an empty list looks.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Counts EnsureLockObject calls not yet matched by DecrementLockDepth; when it falls back to
	/// 0, DecrementLockDepth calls asg.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockDepth;

	/// <summary>
	/// Raw GCHandle value read by GetManagedHandleValue, where null means no handle;
	/// EnsureLockObject sets it to null before it stores a new lock object.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* lockHandleSlot;

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void _amsg_exit(int code);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void __security_init_cookie();

	[DllImport("kernel32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Sleep")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void Sleep(uint milliseconds);

	[DllImport("msvcm90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void ThrowModuleLoadException(string message, Exception innerException);

	/// <summary>
	/// Same native entry point as the overload above, for callers that have no inner exception to
	/// attach.
	/// </summary>
	[DllImport("msvcm90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void ThrowModuleLoadException(string message);

	[DllImport("msvcm90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AbortModuleStartup")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void AbortModuleStartup();

	/// <summary>
	/// ReleaseOnFailure passes the original startup exception as outerException and the one raised
	/// while undoing startup as innerException.
	/// </summary>
	[DllImport("msvcm90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowNestedModuleLoadException")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void ThrowNestedModuleLoadException(Exception outerException, Exception innerException);

	/// <summary>
	/// FailUnloadEventRegistration hands OnAppDomainUnload to this so it runs when the module is
	/// torn down.
	/// </summary>
	[DllImport("msvcm90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RegisterModuleUninitializer")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void RegisterModuleUninitializer(EventHandler handler);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void _cexit();

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "terminate")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void terminate();

	/// <summary>
	/// _initatexit_m and _initatexit_app_domain store exit-list pointers only in the form this
	/// returns.
	/// </summary>
	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encode_pointer")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void* _encode_pointer(void* pointer);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_decode_pointer")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void* _decode_pointer(void* pointer);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void* _encoded_null();

	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ConstructString")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static r* ConstructString(r* target, r* source);

	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyString")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DestroyString(r* target);

	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetStringChars")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* GetStringChars(r* target);

	public unsafe static void* @new(ulong size)
	{
		// Native memory, so the helper object never moves while callers hold its address
		return Marshal.AllocHGlobal((IntPtr)(long)size).ToPointer();
	}

	public unsafe static void delete(void* pointer)
	{
		if (pointer != null)
		{
			Marshal.FreeHGlobal((IntPtr)pointer);
		}
	}

	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DeleteArray")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DeleteArray(void* pointer);

	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ConstructException")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static exception* ConstructException(exception* target, exception* source);

	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyException")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DestroyException(exception* target);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static int __CxxQueryExceptionSize();

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __CxxDetectRethrow(void* exceptionPointers);

	[DllImport("kernel32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DeleteCriticalSection")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

	[DllImport("oleaut32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SysFreeString")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void SysFreeString(char* value);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_CxxThrowException")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void __CxxUnregisterExceptionObject(void* storage, int rethrow);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildObject);

	[DllImport("ole32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CoInitialize")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int CoInitialize(void* pvReserved);

	[DllImport("kernel32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetProcessHeap")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void* GetProcessHeap();

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

	[DllImport("kernel32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "HeapFree")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int HeapFree(void* heap, uint flags, void* memory);

	[DllImport("ole32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CoUninitialize")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void CoUninitialize();

	[DllImport("ole32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CoCreateInstance")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int CoCreateInstance(_GUID* rclsid, IUnknown* pUnkOuter, uint clsContext, _GUID* riid, void** ppv);

	/// <summary>
	/// Its returned size is how far WalkFunction steps from one instruction to the next, and the
	/// info block it fills gives DisassembleInstruction the type and target it copies out.
	/// </summary>
	public unsafe static int Disassembler(byte* pBuffer, ulong address, _DISASSEMBLER_INFO* pDisassembly, sbyte* pResults, sbyte* pResultsHex)
	{
		// Decodes one x64 instruction: pResults gets its mnemonic, a tab and its operands,
		// pResultsHex its bytes in hex; returns its size
		InitializeResults(pDisassembly, pResults, pResultsHex);
		// Decoding in 64-bit mode with address as the instruction pointer makes relative branch
		// targets and RIP-relative operands come out as absolute addresses, not offsets into
		// pBuffer.
		Decoder decoder = Decoder.Create(64, new PointerCodeReader(pBuffer), address);
		decoder.Decode(out Instruction instruction);
		StringOutput output = new StringOutput();
		string hex = "";
		// Two hex digits per decoded byte, read straight from pBuffer: bytes 48 89 C8 give
		// "4889C8".
		for (int i = 0; i < instruction.Length; i++)
		{
			hex += pBuffer[i].ToString("X2");
		}

		// These fields are set before the validity test, so an undecodable byte still reports its
		// address and whatever type InstructionType assigns it.
		pDisassembly->Address = address;
		pDisassembly->InstructionSize = (uint)instruction.Length;
		pDisassembly->InstructionType = InstructionType(ref instruction);
		// An undecodable byte is shown as a one-byte data directive such as db, tab, 0x0F with hex
		// 0F, and its size is forced to 1, so a caller that steps by the returned size moves on
		// one byte.
		if (instruction.IsInvalid)
		{
			CopyText("db\t0x" + pBuffer[0].ToString("X2"), pResults, 256);
			CopyText(pBuffer[0].ToString("X2"), pResultsHex, 64);
			pDisassembly->InstructionSize = 1u;
			return 1;
		}

		// The branch target, else the address a RIP-relative operand names
		if (instruction.FlowControl == FlowControl.Call || instruction.FlowControl == FlowControl.UnconditionalBranch || instruction.FlowControl == FlowControl.ConditionalBranch)
		{
			// NearBranchTarget is the absolute destination of a direct call or jump; indirect
			// calls and jumps fall through to the next test or keep the 0 that InitializeResults
			// wrote.
			pDisassembly->TargetAddress = instruction.NearBranchTarget;
		}
		else if (instruction.IsIPRelativeMemoryOperand)
		{
			// For a RIP-relative operand this is the memory address it names, for example the
			// pointer slot that a call through [rip+disp] reads, not where that call ends up.
			pDisassembly->TargetAddress = instruction.IPRelativeMemoryAddress;
		}
		// Each register the instruction info lists is turned into a mask by RegisterMask and ORed
		// into RegistersUsed.
		foreach (UsedRegister used in new InstructionInfoFactory().GetInfo(instruction).GetUsedRegisters())
		{
			pDisassembly->RegistersUsed |= RegisterMask(used.Register);
		}
		// Only register operands count: operand 0 gives TargetRegister and operand 1
		// SourceRegister, so mov rax, rcx sets them from rax and rcx, while a memory or immediate
		// operand leaves the field at 0.
		if (instruction.OpCount > 0 && instruction.Op0Kind == OpKind.Register)
		{
			pDisassembly->TargetRegister = RegisterMask(instruction.Op0Register);
		}
		if (instruction.OpCount > 1 && instruction.Op1Kind == OpKind.Register)
		{
			pDisassembly->SourceRegister = RegisterMask(instruction.Op1Register);
		}
		// ORing them in again keeps the target and source registers inside RegistersUsed even when
		// the used-register list does not report them.
		pDisassembly->RegistersUsed |= pDisassembly->TargetRegister | pDisassembly->SourceRegister;
		// Every operand whose kind lies between Immediate8 and Immediate32to64 overwrites
		// ImmediateData, so with two immediates the later one is kept, and the uint cast keeps
		// only the low 32 bits of a 64-bit value.
		for (int i = 0; i < instruction.OpCount; i++)
		{
			OpKind kind = instruction.GetOpKind(i);
			if (kind >= OpKind.Immediate8 && kind <= OpKind.Immediate32to64)
			{
				pDisassembly->ImmediateData = (uint)instruction.GetImmediate(i);
			}
		}

		// CopyText is given 256 and 64, the sizes of the buffers DisassembleInstruction allocates
		// for the text and the hex.
		Formatter.FormatMnemonic(instruction, output);
		output.Write("\t", FormatterTextKind.Text);
		Formatter.FormatAllOperands(instruction, output);
		CopyText(output.ToStringAndReset(), pResults, 256);
		CopyText(hex, pResultsHex, 64);
		return instruction.Length;
	}

	/// <summary>
	/// Zeroes every field of the info block and empties both strings, so a field Disassembler does
	/// not set, such as TargetAddress for an instruction without one, reads as 0, and an early
	/// return still leaves valid empty text.
	/// </summary>
	public unsafe static void InitializeResults(_DISASSEMBLER_INFO* pDisassembly, sbyte* pResults, sbyte* pResultsHex)
	{
		*pDisassembly = default(_DISASSEMBLER_INFO);
		pResults[0] = 0;
		pResultsHex[0] = 0;
	}

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void ProcessEAXRegFlags(_DISASSEMBLER_INFO* pDisassembly, byte* pBuffer, uint* pCount, enuSpecialCases* pSpecialCase, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void Decode1ByteOpCode(_DISASSEMBLER_INFO* pDisassembly, byte* pBuffer, int Length, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe extern static bool DuplicatePrefixByteUse(byte PrefixByte, uint* pPrefix);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe extern static bool ValidPrefixByte(byte* pPrefixByte, uint* pPrefix);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DoGenReg32WithSegReg(byte* pBuffer, _DISASSEMBLER_INFO* pDisassembly, _INSTRUCTION_ENTRY* pTableEntry, ulong address, uint Prefixes, sbyte* pResults, sbyte* pResultsHex);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_vswprintf_c_l")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int _vswprintf_c_l(char* buffer, ulong bufferCount, char* format, localeinfo_struct* locale, sbyte* argList);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeGroup1OpCode(_DISASSEMBLER_INFO* pDisassembly, byte ModRMReg, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeGroup2OpCode(_DISASSEMBLER_INFO* pDisassembly, byte ModRMReg, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeGroup3OpCode(_DISASSEMBLER_INFO* pDisassembly, byte ModRMReg, int* pMnemonic, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeGroup5OpCode(_DISASSEMBLER_INFO* pDisassembly, byte ModRMReg, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeGroup6OpCode(_DISASSEMBLER_INFO* pDisassembly, byte ModRMReg, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeGroup7OpCode(_DISASSEMBLER_INFO* pDisassembly, byte* pBuffer, byte cModRMReg, sbyte* pResults, int* pInstructionType, int* pMnemonic, enuDataType* pDataType, uint* pPrefixes);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeGroup8OpCode(_DISASSEMBLER_INFO* pDisassembly, byte ModRMReg, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToRegMem(byte* pBuffer, _DISASSEMBLER_INFO* pDisassembly, _MOD_RM_BYTE_ENTRY* pMod, ulong address, byte RegValue, enuDataType DataType, uint Prefixes, int bShowPostByteData, int b32BitAddressing, int bDoTargetSize, int InstructionSize, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToRegPlusByte(byte* pBuffer, _DISASSEMBLER_INFO* pDisassembly, _MOD_RM_BYTE_ENTRY* pMod, ulong address, enuDataType DataType, uint Prefixes, int bShowByte2, int b32BitAddressing, int bDoTargetSize, int InstructionSize, int fShowSIB, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToRegPlusDWord(byte* pBuffer, _DISASSEMBLER_INFO* pDisassembly, _MOD_RM_BYTE_ENTRY* pMod, ulong address, enuDataType DataType, uint Prefixes, int bShowDWord, int b32BitAddressing, int bDoTargetSize, int InstructionSize, int fShowSIB, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToReg(byte* pBuffer, _DISASSEMBLER_INFO* pDisassembly, _MOD_RM_BYTE_ENTRY* pMod, enuDataType DataType, uint Prefixes, ulong address, int b32BitAddressing, int bDoTargetSize, int InstructionSize, int bSwap, int fShowSIB, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void AdjustInstructionSize(_DISASSEMBLER_INFO* pDisassembly, uint Index);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void AddMediaMemoryPointer(_DISASSEMBLER_INFO* pDisassembly, enuTargetType newTargetType, uint addressRegister, ulong targetAddress, void* pMediaData, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToStringSSE(_DISASSEMBLER_INFO* pDisassembly, ulong address, uint Prefixes, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void AddRegToStringSSE(byte* pBuffer, _DISASSEMBLER_INFO* pDisassembly, _INSTRUCTION_ENTRY* pTableEntry, _MOD_RM_BYTE_ENTRY* pMod, void* pReg, int nSize, uint Prefixes, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToRegMemSSEOperand(byte* pBuffer, _DISASSEMBLER_INFO* pDisassembly, _INSTRUCTION_ENTRY* pTableEntry, _MOD_RM_BYTE_ENTRY* pMod, ulong address, _SIB_BYTE_ENTRY* pSIB, uint Prefixes, uint* Pointer, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToRegPlusByteSSEOperand(_DISASSEMBLER_INFO* pDisassembly, _INSTRUCTION_ENTRY* pTableEntry, _MOD_RM_BYTE_ENTRY* pMod, _SIB_BYTE_ENTRY* pSIB, ulong address, uint Prefixes, byte* Pointer, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void RegToRegPlusDWordSSEOperand(_DISASSEMBLER_INFO* pDisassembly, _INSTRUCTION_ENTRY* pTableEntry, _MOD_RM_BYTE_ENTRY* pMod, _SIB_BYTE_ENTRY* pSIB, ulong address, uint Prefixes, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void HexByteToString(_DISASSEMBLER_INFO* pDisassembly, byte* pHex, uint len, int nFillWidth, int bSetCursor, int bFillToInstructionSize, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void WordToString(_DISASSEMBLER_INFO* pDisassembly, enuPrefixType prefix, int bSetCursor, int displacement, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DWordToString(_DISASSEMBLER_INFO* pDisassembly, enuPrefixType prefix, int bSetCursor, int displacement, uint d32, int bFillNullsWhenNoCursor, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void QWordToString(_DISASSEMBLER_INFO* pDisassembly, ulong d64, enuPrefixType prefix, enuDataType d_data_type, uint Prefixes, int b32BitAddressing, int bSetCursor, int displacement, ulong d64Extra, int bFillNullsWhenNoCursor, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void AddPrefix(_DISASSEMBLER_INFO* pDisassembly, uint Prefix, enuDataType DataType, sbyte* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* StrUpr(sbyte* value);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void StrCat(_DISASSEMBLER_INFO* pDisassembly, sbyte* pDest, sbyte* pSrc);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void DecodeImmediateData(byte* pBuffer, ulong Offset, enuDataType Type, uint Prefixes, int bImmediate2, int bDoTarget64, int bDoTarget32, int nOpcodeNumber, _DISASSEMBLER_INFO* pDisassembly, sbyte* pResults);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_strupr")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* _strupr(sbyte* value);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static char* AddToBuffer(char* pDest, char* pSrc);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong DecodeCorCallingConvention(byte* pv, char* pResults, uint cbSig);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static uint GetCorSigItemLength(byte* v);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong DecodeCorSigParameterToken(IMetaDataImport* pzMetaDataImport, byte* v, char* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong DecodeCorSigItem(IMetaDataImport* pzMetaDataImport, byte* v, char* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static void FormatGUID(_GUID* rGUID, char* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* TokenTypeName(uint TokenType);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong TokenName(void* pImport, uint TokenType, char* pResults);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int GetScopeProps(IMetaDataImport* zMetaDataImport, char* pResults, char* szResults);

	[DllImport("ole32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CoInitializeEx")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int CoInitializeEx(void* pvReserved, uint coInit);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_vswprintf")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int _vswprintf(char* buffer, char* format, sbyte* argList);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int DecodeFromIlDescriptorTable(uint* Index, uint* length, byte* v, char* pResults, uint* RVA, uint* Flags, uint* MaxStack, uint* ByteCodeAddr, uint* ehAddr);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int DecodeFromIlDescriptorTableFE(uint* Index, uint* length, byte* v, char* pResults, uint* RVA, uint* Flags, uint* MaxStack, uint* ByteCodeAddr);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int GetMyThreadContext(void* hThread, _MYCONTEXT* pMyContext);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int SetMyThreadContext(void* hThread, _MYCONTEXT* pMyContext, uint ContextFlags);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong GetPEBAddress(void* hProcess);

	[DllImport("kernel32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetModuleHandleW")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static HINSTANCE__* GetModuleHandleW(char* lpModuleName);

	[DllImport("kernel32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetThreadContext")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int SetThreadContext(void* hThread, _CONTEXT* lpContext);

	[DllImport("kernel32.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetThreadContext")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int GetThreadContext(void* hThread, _CONTEXT* lpContext);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe extern static bool SortInstructionItemsByAddress(_INSTRUCTION_ITEM** p1, _INSTRUCTION_ITEM** p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe extern static bool SortBaseRelocationItemsByAddress(_BASE_RELOCATION_ITEM** p1, _BASE_RELOCATION_ITEM** p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe extern static bool SameFunctionItem(_FUNCTION_ITEM** p1, _FUNCTION_ITEM** p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe extern static bool SortFunctionItemsByEntryPoint(_FUNCTION_ITEM** p1, _FUNCTION_ITEM** p2);

	/// <summary>
	/// The DOS magic and a positive e_lfanew are checked before e_lfanew is followed, so a buffer
	/// that fails them yields 0 rather than a value read from wherever e_lfanew points;
	/// mIsValidPEFile compares this result with 17744.
	/// </summary>
	public unsafe static uint GetSignature(CPEBrowse64Helper* helper)
	{
		// 0 where the DOS header does not lead to one
		if (GetDOSHeader(helper)->e_magic != 0x5A4D || GetDOSHeader(helper)->e_lfanew <= 0)
		{
			return 0u;
		}
		return GetNtHeaders(helper)->Signature;
	}

	/// <summary>
	/// e_lfanew is a byte offset from the start of the buffer to the NT headers, the same in file
	/// and loaded layout, so no RVA translation is needed here.
	/// </summary>
	public unsafe static _IMAGE_NT_HEADERS64* GetNtHeaders64(CPEBrowse64Helper* helper)
	{
		return (_IMAGE_NT_HEADERS64*)(helper->m_pModule + GetDOSHeader(helper)->e_lfanew);
	}

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static _IMAGE_NT_HEADERS* GetNtHeaders32(CPEBrowse64Helper* helper);

	/// <summary>
	/// Every header getter below goes through here and so reads the 64-bit layout; Is64Bit is how a
	/// caller tells whether that layout applies to the image.
	/// </summary>
	public unsafe static _IMAGE_NT_HEADERS64* GetNtHeaders(CPEBrowse64Helper* helper)
	{
		return GetNtHeaders64(helper);
	}

	public unsafe static _IMAGE_OPTIONAL_HEADER64* GetOptionalHeaderInternal(CPEBrowse64Helper* helper)
	{
		return &GetNtHeaders(helper)->OptionalHeader;
	}

	/// <summary>
	/// Null for a negative index, for one of 16 or more, or for one the header does not cover: with
	/// NumberOfRvaAndSizes 10, index 14 gives null, which GetDataDirectorySize and
	/// GetDataDirectoryVirtualAddress turn into 0.
	/// </summary>
	public unsafe static _IMAGE_DATA_DIRECTORY* GetDataDirectory(CPEBrowse64Helper* helper, int index)
	{
		_IMAGE_OPTIONAL_HEADER64* optionalHeader = GetOptionalHeader(helper);
		if (index < 0 || index >= 16 || (uint)index >= optionalHeader->NumberOfRvaAndSizes)
		{
			return null;
		}
		return (_IMAGE_DATA_DIRECTORY*)optionalHeader->DataDirectory + index;
	}

	/// <summary>
	/// The section table follows the optional header, whose length is taken from
	/// SizeOfOptionalHeader in the file header rather than from the struct size, so a header of any
	/// declared length is stepped over correctly.
	/// </summary>
	public unsafe static _IMAGE_SECTION_HEADER* GetFirstSectionHeader(CPEBrowse64Helper* helper)
	{
		return (_IMAGE_SECTION_HEADER*)((byte*)GetOptionalHeader(helper) + GetFileHeader(helper)->SizeOfOptionalHeader);
	}

	/// <summary>
	/// Bounded by NumberOfSections: with 4 sections, indexes 0 to 3 return a header and 4 returns
	/// null.
	/// </summary>
	public unsafe static _IMAGE_SECTION_HEADER* SectionHeaderAt(CPEBrowse64Helper* helper, int index)
	{
		// index counts from 0
		if (index < 0 || index >= GetNumberOfSections(helper))
		{
			return null;
		}
		return GetFirstSectionHeader(helper) + index;
	}

	/// <summary>
	/// Only an upper bound is needed because rva is unsigned; this is the test GetPointerFromRVA
	/// applies to an image in loaded layout.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool RvaInImage(CPEBrowse64Helper* helper, uint rva)
	{
		return rva < GetSizeOfImage(helper);
	}

	/// <summary>
	/// A linear scan of the section table in which the first section whose range holds rva wins.
	/// VirtualSize 0 falls back to SizeOfRawData: a section at 0x1000 with VirtualSize 0x200 holds
	/// 0x1000 to 0x11FF, so 0x1200 lies outside it.
	/// </summary>
	public unsafe static _IMAGE_SECTION_HEADER* GetEnclosingSectionHeader(CPEBrowse64Helper* helper, uint rva)
	{
		_IMAGE_SECTION_HEADER* section = GetFirstSectionHeader(helper);
		for (int i = 0; i < GetNumberOfSections(helper); i++, section++)
		{
			uint size = section->VirtualSize != 0 ? section->VirtualSize : section->SizeOfRawData;
			if (rva >= section->VirtualAddress && rva < section->VirtualAddress + size)
			{
				return section;
			}
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong LoadTable1(CPEBrowse64Helper* helper);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong LoadTable2(CPEBrowse64Helper* helper);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong LoadTable3(CPEBrowse64Helper* helper);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong LoadTable4(CPEBrowse64Helper* helper);

	/// <summary>
	/// Called by ProcessResourceDirectory for each root entry, with type set to the entry's Name
	/// field and level 0; a subdirectory continues at level 1, where the resource names are read.
	/// </summary>
	public unsafe static void ProcessResourceEntry(CPEBrowse64Helper* helper, _IMAGE_RESOURCE_DIRECTORY* directory, _IMAGE_RESOURCE_DIRECTORY_ENTRY* entry, uint type, int level)
	{
		// A type: its names below it, or straight away its data
		if ((entry->OffsetToData & 0x80000000u) != 0)
		{
			ProcessResourceDirectory(helper, ResourceDirectoryAt(helper, entry->OffsetToData), type, 0u, 0u, level + 1);
		}
		else
		{
			ProcessResourceDataEntry(helper, directory, entry, type, 0u, 0u, level);
		}
	}

	/// <summary>
	/// Fills the next free slot of the caller's array but counts every data entry: with room for 10
	/// and 12 resources found, 10 slots are filled and m_ResourceCount ends at 12. With a null
	/// array and size 0 nothing is written, which is how ResourcesCount counts.
	/// </summary>
	public unsafe static void ProcessResourceDataEntry(CPEBrowse64Helper* helper, _IMAGE_RESOURCE_DIRECTORY* directory, _IMAGE_RESOURCE_DIRECTORY_ENTRY* entry, uint type, uint name, uint language, int level)
	{
		// IMAGE_RESOURCE_DATA_ENTRY: OffsetToData (an RVA), Size, CodePage
		uint* dataEntry = (uint*)ResourceDirectoryAt(helper, entry->OffsetToData);
		if (helper->m_ResourceCount < helper->m_ResourceArraySize)
		{
			_RESOURCE_ITEM* item = helper->m_pResourceArray + helper->m_ResourceCount;
			item->Type = ResourceNameOrId(helper, type, item->TypeName);
			item->Name = ResourceNameOrId(helper, name, item->NameString);
			item->Language = language;
			item->DataRVA = dataEntry[0];
			item->DataSize = dataEntry[1];
			item->CodePage = dataEntry[2];
		}
		helper->m_ResourceCount++;
	}

	/// <summary>
	/// Levels are 0 for types, 1 for names and 2 for languages; the level &lt; 3 test stops the
	/// loop in any deeper directory, so entries are read from at most three levels.
	/// </summary>
	public unsafe static void ProcessResourceDirectory(CPEBrowse64Helper* helper, _IMAGE_RESOURCE_DIRECTORY* directory, uint type, uint name, uint language, int level)
	{
		// The entries follow the directory: the named ones, then those with ids
		_IMAGE_RESOURCE_DIRECTORY_ENTRY* entry = (_IMAGE_RESOURCE_DIRECTORY_ENTRY*)(directory + 1);
		int count = directory->NumberOfNamedEntries + directory->NumberOfIdEntries;
		for (int i = 0; i < count && level < 3; i++, entry++)
		{
			// At the root every entry is a type whatever its flag, and ProcessResourceEntry
			// decides between subdirectory and data entry.
			if (level == 0)
			{
				ProcessResourceEntry(helper, directory, entry, entry->Name, level);
			}
			else if ((entry->OffsetToData & 0x80000000u) != 0)
			{
				// At level 1 the entry's Name is the resource name and is passed down as name; at
				// level 2 the name that came in is kept.
				ProcessResourceDirectory(helper, ResourceDirectoryAt(helper, entry->OffsetToData), type, level == 1 ? entry->Name : name, language, level + 1);
			}
			else
			{
				// A data entry takes its name from itself at level 1 and its language from itself
				// at level 2; otherwise it keeps the values passed down, 0 when there are none.
				ProcessResourceDataEntry(helper, directory, entry, type, level == 1 ? entry->Name : name, level == 2 ? entry->Name : language, level);
			}
		}
	}

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static ulong DirectoryValue(CPEBrowse64Helper* helper, int index);

	/// <summary>
	/// Fills the analysis object's function map; FunctionsCount calls it only while
	/// FunctionsScanned is false, and it sets that flag at the end. Returns how many functions the
	/// map holds.
	/// </summary>
	public unsafe static ulong ScanFunctions(CPEBrowse64Helper* helper)
	{
		// The functions: the entry point, the exports that are code, the run-time functions of the
		// exception directory, and what they call, walked one after another
		HelperAnalysis analysis = Analysis(helper);
		ulong imageBase = GetImageBase(helper);
		uint count = (uint)ExportsCount(helper);
		uint used;
		// Sized by ExportsCount, which counts the same nonzero addresses GetExportsArray keeps, so
		// every export fits; the +1 keeps the request above zero bytes when there are none.
		_EXPORT_ITEM* exports = (_EXPORT_ITEM*)@new(count * (ulong)sizeof(_EXPORT_ITEM) + 1);
		uint* runTimeFunction = (uint*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataExceptionDirectory), null);

		// A zero entry point is skipped.
		if (GetAddressOfEntryPoint(helper) != 0)
		{
			TrackFunction(helper, imageBase + GetAddressOfEntryPoint(helper));
		}
		GetExportsArray(helper, exports, count, &used);
		for (uint i = 0; i < used; i++)
		{
			// Exports are tracked by VA, and TrackFunction keeps only those whose RVA lies in a
			// code section, which leaves out exports that point at data.
			TrackFunction(helper, imageBase + exports[i].AddressRVA);
		}
		// Freed straight away: TrackFunction copies the RVA into the map, so nothing keeps
		// pointing into this array.
		delete(exports);
		// Exception directory entries are 12 bytes, three uints, the first being the function's
		// start RVA; hence the divide by 12 and index 3 * i. A 36-byte directory holds three
		// entries, starting at uints 0, 3 and 6.
		for (uint i = 0; runTimeFunction != null && i < GetDataDirectorySize(helper, Constants.DataExceptionDirectory) / 12; i++)
		{
			TrackFunction(helper, imageBase + runTimeFunction[3 * i]);
		}

		// Walks run in rounds because each walk can add functions through the calls it meets, and
		// the keys are copied into toWalk first since the map cannot be enumerated while
		// TrackFunction adds to it. Each later round takes the keys not yet in walked, and the
		// loop ends when a round adds none.
		HashSet<ulong> walked = new HashSet<ulong>();
		List<ulong> toWalk = new List<ulong>(analysis.Functions.Keys);
		while (toWalk.Count > 0)
		{
			foreach (ulong rva in toWalk)
			{
				// Each function starts with an empty visited set and instruction list and a budget
				// of 100000 instructions, so addresses seen in one function do not cut short the
				// walk of another that shares code with it.
				analysis.TrackedAddresses.Clear();
				analysis.Instructions.Clear();
				analysis.InstructionLimit = 100000;
				WalkFunction(helper, imageBase + rva);
				walked.Add(rva);
				// _FUNCTION_ITEM is a struct, so this is a copy, written back below once
				// EndAddress is raised.
				_FUNCTION_ITEM function = analysis.Functions[rva];
				foreach (_INSTRUCTION_ITEM instruction in analysis.Instructions)
				{
					// EndAddress becomes the RVA of the last byte reached: with image base
					// 0x140000000, instructions at 0x140001000 (4 bytes) and 0x140001004 (1 byte)
					// give max(0x1003, 0x1004) = 0x1004.
					function.EndAddress = Math.Max(function.EndAddress, instruction.Address + instruction.Size - 1 - imageBase);
				}
				analysis.Functions[rva] = function;
			}
			toWalk = new List<ulong>();
			foreach (ulong rva in analysis.Functions.Keys)
			{
				if (!walked.Contains(rva))
				{
					toWalk.Add(rva);
				}
			}
		}
		// The walk state is cleared so the next walker starts empty; the function map and the flag
		// stay.
		analysis.TrackedAddresses.Clear();
		analysis.Instructions.Clear();
		analysis.FunctionsScanned = true;
		return (ulong)analysis.Functions.Count;
	}

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static _FUNCTION_ITEM* CopyFunctionItem(_FUNCTION_ITEM* function);

	/// <summary>
	/// The map is keyed by RVA, so the VA given is turned into an RVA with the current image base;
	/// setting a different pseudo image base changes which key is looked up.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IsTrackedFunction(CPEBrowse64Helper* helper, ulong address)
	{
		return Analysis(helper).Functions.ContainsKey(address - GetImageBase(helper));
	}

	/// <summary>
	/// Keyed by VA, unlike the function map; WalkFunction uses it so each address is decoded once
	/// per walk.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IsTrackedAddress(CPEBrowse64Helper* helper, ulong address)
	{
		return Analysis(helper).TrackedAddresses.Contains(address);
	}

	/// <summary>
	/// Adds an entry only for an untracked RVA below SizeOfImage that lies in a code section, with
	/// EndAddress equal to the start until ScanFunctions extends it. A target of 0 gives, for any
	/// nonzero image base, an RVA that wraps far past SizeOfImage, so it is dropped.
	/// </summary>
	public unsafe static void TrackFunction(CPEBrowse64Helper* helper, ulong address)
	{
		// address is a VA; functions are kept by RVA
		ulong rva = address - GetImageBase(helper);
		if (!IsTrackedFunction(helper, address) && rva < GetSizeOfImage(helper) && IsCodeRVA(helper, (uint)rva))
		{
			_FUNCTION_ITEM function;
			function.EntryPoint = rva;
			function.EndAddress = rva;
			Analysis(helper).Functions.Add(rva, function);
		}
	}

	public unsafe static void TrackAddress(CPEBrowse64Helper* helper, ulong address)
	{
		Analysis(helper).TrackedAddresses.Add(address);
	}

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static _FUNCTION_ITEM* FindFunction(CPEBrowse64Helper* helper, ulong address);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static _FUNCTION_ITEM* FindFunctionContaining(CPEBrowse64Helper* helper, ulong address);

	/// <summary>
	/// Returns 0 without decoding for addresses below the image base or outside a code section,
	/// which WalkFunction takes as a stop; otherwise the bytes come from GetPointerFromRVA in
	/// whichever layout the helper has, and the text Disassembler writes into the stack buffers is
	/// discarded.
	/// </summary>
	public unsafe static uint DisassembleInstruction(CPEBrowse64Helper* helper, _INSTRUCTION_ITEM* instruction)
	{
		// instruction->Address is a VA in the image; fills in its size, type and target
		_DISASSEMBLER_INFO info;
		sbyte* pResults = stackalloc sbyte[256];
		sbyte* pResultsHex = stackalloc sbyte[64];
		ulong imageBase = GetImageBase(helper);
		// Comparing with imageBase first keeps the subtraction from wrapping for addresses below
		// the image.
		byte* pBuffer = instruction->Address >= imageBase ? (byte*)GetPointerFromRVA(helper, (uint)(instruction->Address - imageBase), null) : null;
		if (pBuffer == null || !IsCodeRVA(helper, (uint)(instruction->Address - imageBase)))
		{
			return 0u;
		}
		instruction->Size = (uint)Disassembler(pBuffer, instruction->Address, &info, pResults, pResultsHex);
		instruction->Type = info.InstructionType;
		instruction->Target = info.TargetAddress;
		return instruction->Size;
	}

	public unsafe static ulong WalkFunction(CPEBrowse64Helper* helper, ulong address)
	{
		// Follows the code from address: through conditional branches both ways, along direct
		// jumps, up to returns, indirect jumps and invalid bytes; calls go on to the next
		// instruction and name their targets as functions. Returns how many instructions it found.
		HelperAnalysis analysis = Analysis(helper);
		// A stack makes the walk depth-first: for a conditional jump the fall-through is pushed
		// last and so followed first, and the branch target waits until that path ends.
		Stack<ulong> pending = new Stack<ulong>();
		pending.Push(address);
		// InstructionLimit bounds the walk: ScanFunctions sets 100000 and
		// GetInstructionsForFunction the caller's array size, so the list never outgrows that
		// array.
		while (pending.Count > 0 && analysis.Instructions.Count < analysis.InstructionLimit)
		{
			_INSTRUCTION_ITEM instruction = default(_INSTRUCTION_ITEM);
			instruction.Address = pending.Pop();
			// Visited addresses and those DisassembleInstruction rejects are dropped before being
			// recorded, which is what ends loops and paths that leave the code.
			if (IsTrackedAddress(helper, instruction.Address) || DisassembleInstruction(helper, &instruction) == 0)
			{
				continue;
			}
			TrackAddress(helper, instruction.Address);
			analysis.Instructions.Add(instruction);
			switch (instruction.Type)
			{
				case (int)enuInstructionType.itUnconditionalBranchInstruction:
				case (int)enuInstructionType.itIndirectJumpInstruction:
				case (int)enuInstructionType.itInvalidInstruction:
					break;
				// An unconditional jump continues only at its target; a target of 0 ends the path
				// at the next pop, since DisassembleInstruction returns 0 for it with any nonzero
				// image base.
				case (int)enuInstructionType.itUnconditionalJumpInstruction:
					pending.Push(instruction.Target);
					break;
				case (int)enuInstructionType.itJumpInstruction:
					pending.Push(instruction.Target);
					pending.Push(instruction.Address + instruction.Size);
					break;
				// The callee is recorded as a function for the next round of ScanFunctions rather
				// than walked here, and this walk continues after the call.
				case (int)enuInstructionType.itCallInstruction:
					TrackFunction(helper, instruction.Target);
					pending.Push(instruction.Address + instruction.Size);
					break;
				default:
					pending.Push(instruction.Address + instruction.Size);
					break;
			}
		}
		return (ulong)analysis.Instructions.Count;
	}

	public unsafe static CPEBrowse64Helper* Construct(CPEBrowse64Helper* helper, HINSTANCE__* hModule)
	{
		// A module handle is an image loaded by the system, its sections at their RVAs.
		return Construct(helper, hModule, false);
	}

	/// <summary>
	/// The helper does not copy the image: m_pModule points at the caller's bytes, which must stay
	/// valid until Destruct. memoryMapped true means file layout, as GetPointerFromRVA reads it.
	/// </summary>
	public unsafe static CPEBrowse64Helper* Construct(CPEBrowse64Helper* helper, HINSTANCE__* hModule, [MarshalAs(UnmanagedType.U1)] bool memoryMapped)
	{
		helper->m_pModule = (byte*)hModule;
		helper->m_bMemoryMapped = memoryMapped;
		helper->m_PseudoImageBase = 0uL;
		helper->m_SectionName[0] = 0;
		// The analysis object lives behind a GCHandle because the helper sits in native memory the
		// garbage collector does not scan; the handle keeps the object alive until Destruct frees
		// it.
		helper->m_hAnalysis = GCHandle.ToIntPtr(GCHandle.Alloc(new HelperAnalysis()));
		return helper;
	}

	/// <summary>
	/// Pairs with Construct: it frees the analysis handle and zeroes the field, so no freed handle
	/// value is kept in the helper.
	/// </summary>
	public unsafe static void Destruct(CPEBrowse64Helper* helper)
	{
		// The module belongs to the caller, who unmaps it.
		helper->m_pModule = null;
		GCHandle.FromIntPtr(helper->m_hAnalysis).Free();
		helper->m_hAnalysis = IntPtr.Zero;
	}

	public unsafe static void* GetMappedAddress(CPEBrowse64Helper* helper)
	{
		return helper->m_pModule;
	}

	public unsafe static _IMAGE_DOS_HEADER* GetDOSHeader(CPEBrowse64Helper* helper)
	{
		return (_IMAGE_DOS_HEADER*)helper->m_pModule;
	}

	public unsafe static _IMAGE_FILE_HEADER* GetFileHeader(CPEBrowse64Helper* helper)
	{
		return &GetNtHeaders(helper)->FileHeader;
	}

	public unsafe static ushort GetNumberOfSections(CPEBrowse64Helper* helper)
	{
		return GetFileHeader(helper)->NumberOfSections;
	}

	public unsafe static _IMAGE_OPTIONAL_HEADER64* GetOptionalHeader(CPEBrowse64Helper* helper)
	{
		return GetOptionalHeaderInternal(helper);
	}

	/// <summary>
	/// A nonzero pseudo image base overrides the header's ImageBase in every VA-to-RVA conversion
	/// here, and SetPseudoImageBase(0) returns to the header value. With a pseudo base of
	/// 0x7FF600000000, VA 0x7FF600001000 maps to RVA 0x1000.
	/// </summary>
	public unsafe static ulong GetImageBase(CPEBrowse64Helper* helper)
	{
		if (helper->m_PseudoImageBase != 0uL)
		{
			return helper->m_PseudoImageBase;
		}
		return GetOptionalHeader(helper)->ImageBase;
	}

	public unsafe static uint GetSizeOfImage(CPEBrowse64Helper* helper)
	{
		return GetOptionalHeader(helper)->SizeOfImage;
	}

	public unsafe static uint GetAddressOfEntryPoint(CPEBrowse64Helper* helper)
	{
		return GetOptionalHeader(helper)->AddressOfEntryPoint;
	}

	public unsafe static uint GetDataDirectorySize(CPEBrowse64Helper* helper, int index)
	{
		_IMAGE_DATA_DIRECTORY* directory = GetDataDirectory(helper, index);
		return directory != null ? directory->Size : 0u;
	}

	public unsafe static uint GetDataDirectoryVirtualAddress(CPEBrowse64Helper* helper, int index)
	{
		_IMAGE_DATA_DIRECTORY* directory = GetDataDirectory(helper, index);
		return directory != null ? directory->VirtualAddress : 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool Is64Bit(CPEBrowse64Helper* helper)
	{
		// IMAGE_NT_OPTIONAL_HDR64_MAGIC
		return GetOptionalHeader(helper)->Magic == 0x20B;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IsDotNET(CPEBrowse64Helper* helper)
	{
		// A CLR header in the COM descriptor directory
		return GetDataDirectoryVirtualAddress(helper, Constants.DataComDescriptorDirectory) != 0 && GetDataDirectorySize(helper, Constants.DataComDescriptorDirectory) != 0;
	}

	/// <summary>
	/// The header pointer is fetched before the IsDotNET test but only dereferenced after it, so an
	/// image without a CLR header yields 0.
	/// </summary>
	public unsafe static uint GetEntryPointToken(CPEBrowse64Helper* helper)
	{
		// IMAGE_COR20_HEADER: cb, the runtime version, MetaData and Flags come before EntryPointToken
		byte* clrHeader = (byte*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataComDescriptorDirectory), null);
		if (!IsDotNET(helper) || clrHeader == null)
		{
			return 0u;
		}
		return *(uint*)(clrHeader + 20);
	}

	/// <summary>
	/// Scans directories 0 to 15 in order and stops at the first that holds rva; directories the
	/// header does not cover read as size 0 and are skipped, and tableSize may be null when only
	/// the answer is wanted.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool RVAInKnownTable(CPEBrowse64Helper* helper, uint rva, uint* tableSize)
	{
		// Whether rva falls in one of the data directories, and that directory's size
		for (int i = 0; i < 16; i++)
		{
			uint start = GetDataDirectoryVirtualAddress(helper, i);
			uint size = GetDataDirectorySize(helper, i);
			// The security directory holds a file offset, not an RVA
			if (i != Constants.DataSecurityDirectory && size != 0 && rva >= start && rva < start + size)
			{
				if (tableSize != null)
				{
					*tableSize = size;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Index 1 gives the first section and 0 gives null, because SectionHeaderAt then receives -1.
	/// </summary>
	public unsafe static _IMAGE_SECTION_HEADER* GetSectionHeader(CPEBrowse64Helper* helper, int index)
	{
		// The browser counts sections from 1
		return SectionHeaderAt(helper, index - 1);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IsCodeRVA(CPEBrowse64Helper* helper, uint rva)
	{
		// IMAGE_SCN_CNT_CODE or IMAGE_SCN_MEM_EXECUTE
		_IMAGE_SECTION_HEADER* section = GetEnclosingSectionHeader(helper, rva);
		return section != null && (section->Characteristics & 0x20000020u) != 0;
	}

	/// <summary>
	/// An index out of range gives 0 here and in SectionVirtualAddress below.
	/// </summary>
	public unsafe static uint SectionVirtualSize(CPEBrowse64Helper* helper, int index)
	{
		_IMAGE_SECTION_HEADER* section = GetSectionHeader(helper, index);
		return section != null ? section->VirtualSize : 0u;
	}

	public unsafe static uint SectionVirtualAddress(CPEBrowse64Helper* helper, int index)
	{
		_IMAGE_SECTION_HEADER* section = GetSectionHeader(helper, index);
		return section != null ? section->VirtualAddress : 0u;
	}

	/// <summary>
	/// The result is the helper's own buffer, so the next call overwrites it, and the buffer must
	/// hold 8 characters plus a terminator. A missing section gives an empty string; a name like
	/// .text stops at its first zero byte, after 5 characters.
	/// </summary>
	public unsafe static sbyte* SectionName(CPEBrowse64Helper* helper, int index)
	{
		// The name field need not be terminated: it is copied with a terminator.
		_IMAGE_SECTION_HEADER* section = GetSectionHeader(helper, index);
		int i;
		for (i = 0; i < 8 && section != null && section->Name[i] != 0; i++)
		{
			helper->m_SectionName[i] = (sbyte)section->Name[i];
		}
		helper->m_SectionName[i] = 0;
		return helper->m_SectionName;
	}

	public unsafe static int SectionIndexGivenVA(CPEBrowse64Helper* helper, uint va)
	{
		// va is relative to the image; the index counts from 1, -1 outside every section
		_IMAGE_SECTION_HEADER* section = GetEnclosingSectionHeader(helper, va);
		if (section == null)
		{
			return -1;
		}
		// Pointer subtraction counts headers, not bytes: the third section gives 2, returned as 3.
		return (int)(section - GetFirstSectionHeader(helper)) + 1;
	}

	/// <summary>
	/// Fields are read as uints, [5] being NumberOfFunctions and [7] the RVA of the address table.
	/// Only nonzero addresses are counted, the rule GetExportsArray uses to skip slots, so both
	/// agree on the count.
	/// </summary>
	public unsafe static ulong ExportsCount(CPEBrowse64Helper* helper)
	{
		// IMAGE_EXPORT_DIRECTORY: the functions with an address
		uint* exportDirectory = (uint*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataExportDirectory), null);
		uint* functions;
		ulong count = 0uL;
		if (GetDataDirectorySize(helper, Constants.DataExportDirectory) == 0 || exportDirectory == null)
		{
			return 0uL;
		}
		functions = (uint*)GetPointerFromRVA(helper, exportDirectory[7], null);
		for (uint i = 0; functions != null && i < exportDirectory[5]; i++)
		{
			if (functions[i] != 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Fills at most ArraySize items and reports how many in sizeUsed, which is also returned;
	/// sizeUsed is set to 0 first, so it is valid on every early return.
	/// </summary>
	public unsafe static ulong GetExportsArray(CPEBrowse64Helper* helper, _EXPORT_ITEM* exportArray, uint ArraySize, uint* sizeUsed)
	{
		// IMAGE_EXPORT_DIRECTORY: Name, Base, NumberOfFunctions, NumberOfNames and the three tables
		// stand at its uint offsets 3 to 9
		uint* exportDirectory = (uint*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataExportDirectory), null);
		uint start = GetDataDirectoryVirtualAddress(helper, Constants.DataExportDirectory);
		uint end = start + GetDataDirectorySize(helper, Constants.DataExportDirectory);
		uint* functions;
		uint* names;
		ushort* ordinals;
		uint used = 0;
		*sizeUsed = 0;
		if (start == end || exportDirectory == null)
		{
			return 0uL;
		}
		functions = (uint*)GetPointerFromRVA(helper, exportDirectory[7], null);
		names = (uint*)GetPointerFromRVA(helper, exportDirectory[8], null);
		ordinals = (ushort*)GetPointerFromRVA(helper, exportDirectory[9], null);
		for (uint i = 0; functions != null && i < exportDirectory[5] && used < ArraySize; i++)
		{
			if (functions[i] == 0)
			{
				continue;
			}
			// The ordinal is the export base plus the slot index: with Base 1, slot 0 is ordinal 1
			// and slot 4 is ordinal 5.
			exportArray[used].Ordinal = exportDirectory[4] + i;
			exportArray[used].AddressRVA = functions[i];
			exportArray[used].Name = null;
			exportArray[used].Forwarder = null;
			// The name table and the ordinal table run in parallel, entry j naming slot
			// ordinals[j], so a slot's name is found by searching for its index; a slot no entry
			// points at keeps a null Name and is exported by ordinal only.
			for (uint j = 0; names != null && ordinals != null && j < exportDirectory[6]; j++)
			{
				if (ordinals[j] == i)
				{
					exportArray[used].Name = (sbyte*)GetPointerFromRVA(helper, names[j], null);
					break;
				}
			}
			// An address inside the export directory is the name of the function it forwards to
			if (functions[i] >= start && functions[i] < end)
			{
				exportArray[used].Forwarder = (sbyte*)GetPointerFromRVA(helper, functions[i], null);
			}
			used++;
		}
		*sizeUsed = used;
		return used;
	}

	/// <summary>
	/// The match is copied into helper-&gt;m_ExportItem before the temporary array is freed, so the
	/// returned pointer stays valid until the next lookup overwrites that copy; its Name and
	/// Forwarder still point into the image. Null when no export has the name.
	/// </summary>
	public unsafe static _EXPORT_ITEM* ExportGivenName(CPEBrowse64Helper* helper, sbyte* name)
	{
		ulong count = ExportsCount(helper);
		_EXPORT_ITEM* exports = (_EXPORT_ITEM*)@new(count * (ulong)sizeof(_EXPORT_ITEM) + 1);
		_EXPORT_ITEM* found = null;
		uint used;
		GetExportsArray(helper, exports, (uint)count, &used);
		for (uint i = 0; i < used && found == null; i++)
		{
			if (exports[i].Name != null && CompareNames(exports[i].Name, name) == 0)
			{
				helper->m_ExportItem = exports[i];
				found = &helper->m_ExportItem;
			}
		}
		delete(exports);
		return found;
	}

	public unsafe static ulong ImportLibraryCount(CPEBrowse64Helper* helper)
	{
		// IMAGE_IMPORT_DESCRIPTOR: 20 bytes each, up to one that is all zero
		uint* descriptor = (uint*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataImportDirectory), null);
		ulong count = 0uL;
		if (GetDataDirectorySize(helper, Constants.DataImportDirectory) == 0)
		{
			return 0uL;
		}
		// Uint 0 is OriginalFirstThunk, 3 the Name RVA and 4 FirstThunk; a descriptor with all
		// three 0 ends the list, and a directory that does not map gives a null pointer and a
		// count of 0.
		for (; descriptor != null && (descriptor[0] != 0 || descriptor[3] != 0 || descriptor[4] != 0); descriptor += 5)
		{
			count++;
		}
		return count;
	}

	public unsafe static sbyte* ImportLibraryName(CPEBrowse64Helper* helper, int index)
	{
		// index counts from 0; Name stands at the descriptor's uint offset 3
		uint* descriptor = ImportDescriptor(helper, Constants.DataImportDirectory, 5, index, ImportLibraryCount(helper));
		return descriptor != null ? (sbyte*)GetPointerFromRVA(helper, descriptor[3], null) : null;
	}

	public unsafe static ulong GetImportedFunctionArray(CPEBrowse64Helper* helper, _IMPORT_ITEM* importArray, uint ArraySize, int Index, uint* sizeUsed)
	{
		// The lookup table (OriginalFirstThunk, else FirstThunk) names each function; its slot in
		// the import address table (FirstThunk) is where the address goes
		uint* descriptor = ImportDescriptor(helper, Constants.DataImportDirectory, 5, Index, ImportLibraryCount(helper));
		*sizeUsed = 0;
		if (descriptor == null)
		{
			return 0uL;
		}
		*sizeUsed = FillImportItems(helper, importArray, ArraySize, descriptor[0] != 0 ? descriptor[0] : descriptor[4], descriptor[4]);
		return *sizeUsed;
	}

	/// <summary>
	/// The DLL name RVA is uint 1 of the descriptor and goes through DelayImportRVA before it is
	/// mapped.
	/// </summary>
	public unsafe static sbyte* DelayImportLibraryName(CPEBrowse64Helper* helper, int index)
	{
		uint* descriptor = ImportDescriptor(helper, Constants.DataDelayImportDirectory, 8, index, DelayImportLibraryCount(helper));
		return descriptor != null ? (sbyte*)GetPointerFromRVA(helper, DelayImportRVA(helper, descriptor, descriptor[1]), null) : null;
	}

	public unsafe static ulong GetDelayImportedFunctionArray(CPEBrowse64Helper* helper, _DELAYIMPORT_ITEM* delayImportArray, uint ArraySize, int Index, uint* sizeUsed)
	{
		// DllNameRVA, ModuleHandleRVA, ImportAddressTableRVA and ImportNameTableRVA follow the
		// Attributes
		uint* descriptor = ImportDescriptor(helper, Constants.DataDelayImportDirectory, 8, Index, DelayImportLibraryCount(helper));
		*sizeUsed = 0;
		if (descriptor == null)
		{
			return 0uL;
		}
		*sizeUsed = FillImportItems(helper, (_IMPORT_ITEM*)delayImportArray, ArraySize, DelayImportRVA(helper, descriptor, descriptor[4]), DelayImportRVA(helper, descriptor, descriptor[3]));
		return *sizeUsed;
	}

	public unsafe static ulong DelayImportLibraryCount(CPEBrowse64Helper* helper)
	{
		// IMAGE_DELAYLOAD_DESCRIPTOR: 32 bytes each, up to one without a DLL name
		uint* descriptor = (uint*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataDelayImportDirectory), null);
		ulong count = 0uL;
		if (GetDataDirectorySize(helper, Constants.DataDelayImportDirectory) == 0)
		{
			return 0uL;
		}
		for (; descriptor != null && descriptor[1] != 0; descriptor += 8)
		{
			count++;
		}
		return count;
	}

	/// <summary>
	/// Counts by walking with a null array and room for 0, returning what WalkBaseRelocations
	/// returns.
	/// </summary>
	public unsafe static ulong BaseRelocationsCount(CPEBrowse64Helper* helper)
	{
		uint used;
		return WalkBaseRelocations(helper, null, 0u, &used);
	}

	/// <summary>
	/// Same pattern as ExportGivenName: a temporary array sized by BaseRelocationsCount, a linear
	/// search comparing each RVA with address, and a copy into helper-&gt;m_BaseRelocationItem that
	/// lasts until the next call.
	/// </summary>
	public unsafe static _BASE_RELOCATION_ITEM* InBaseRelocations(CPEBrowse64Helper* helper, uint address)
	{
		ulong count = BaseRelocationsCount(helper);
		_BASE_RELOCATION_ITEM* relocations = (_BASE_RELOCATION_ITEM*)@new(count * (ulong)sizeof(_BASE_RELOCATION_ITEM) + 1);
		_BASE_RELOCATION_ITEM* found = null;
		uint used;
		WalkBaseRelocations(helper, relocations, (uint)count, &used);
		for (uint i = 0; i < used && found == null; i++)
		{
			if (relocations[i].RVA == address)
			{
				helper->m_BaseRelocationItem = relocations[i];
				found = &helper->m_BaseRelocationItem;
			}
		}
		delete(relocations);
		return found;
	}

	/// <summary>
	/// sizeUsed is zeroed before the walk, so it reads 0 if the walk stores nothing.
	/// </summary>
	public unsafe static ulong GetBaseRelocationsArray(CPEBrowse64Helper* helper, _BASE_RELOCATION_ITEM* relocationArray, uint ArraySize, uint* sizeUsed)
	{
		*sizeUsed = 0;
		WalkBaseRelocations(helper, relocationArray, ArraySize, sizeUsed);
		return *sizeUsed;
	}

	/// <summary>
	/// The array and its size are parked in the helper because ProcessResourceDataEntry reads them
	/// from there, and the pointer is cleared before returning so no later walk writes into this
	/// caller's array. sizeUsed is the smaller of the count and ArraySize: 12 resources and room
	/// for 10 give 10, while 12 is returned.
	/// </summary>
	public unsafe static ulong GetResourcesArray(CPEBrowse64Helper* helper, _RESOURCE_ITEM* resourceArray, uint ArraySize, uint* sizeUsed)
	{
		// Walks the resource tree (type, name, language); returns how many resources it holds
		_IMAGE_RESOURCE_DIRECTORY* root = (_IMAGE_RESOURCE_DIRECTORY*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataResourceDirectory), null);
		helper->m_pResourceArray = resourceArray;
		helper->m_ResourceArraySize = ArraySize;
		helper->m_ResourceCount = 0;
		if (GetDataDirectorySize(helper, Constants.DataResourceDirectory) != 0 && root != null)
		{
			ProcessResourceDirectory(helper, root, 0u, 0u, 0u, 0);
		}
		*sizeUsed = Math.Min(helper->m_ResourceCount, ArraySize);
		helper->m_pResourceArray = null;
		return helper->m_ResourceCount;
	}

	public unsafe static ulong ResourcesCount(CPEBrowse64Helper* helper)
	{
		uint used;
		return GetResourcesArray(helper, null, 0u, &used);
	}

	/// <summary>
	/// Scans on first use only; later calls return the size of the map that scan built.
	/// </summary>
	public unsafe static ulong FunctionsCount(CPEBrowse64Helper* helper)
	{
		if (!Analysis(helper).FunctionsScanned)
		{
			ScanFunctions(helper);
		}
		return (ulong)Analysis(helper).Functions.Count;
	}

	public unsafe static ulong GetFunctionsArray(CPEBrowse64Helper* helper, ulong* functionArray, uint ArraySize, uint* sizeUsed)
	{
		// The functions' RVAs, in order
		uint used = 0;
		// Called only so the scan has run before the keys are read.
		FunctionsCount(helper);
		foreach (ulong rva in Analysis(helper).Functions.Keys)
		{
			// Stops when the array is full, so with 50 functions and room for 20 only the first 20
			// keys are written.
			if (used == ArraySize)
			{
				break;
			}
			functionArray[used++] = rva;
		}
		*sizeUsed = used;
		return used;
	}

	public unsafe static ulong GetInstructionsForFunction(CPEBrowse64Helper* helper, ulong FunctionEntryPoint, _INSTRUCTION_ITEM* InstructionArray, uint ArraySize, uint* sizeUsed)
	{
		// The instructions reached from the entry point (a VA), in address order, at most ArraySize
		HelperAnalysis analysis = Analysis(helper);
		analysis.TrackedAddresses.Clear();
		analysis.Instructions.Clear();
		// The walk budget is the array size, so the copy below never writes more than ArraySize
		// items; with ArraySize 0 nothing is walked or written.
		analysis.InstructionLimit = (int)ArraySize;
		WalkFunction(helper, FunctionEntryPoint);
		// The walk records instructions in stack order, so the list is sorted by address before it
		// is copied out.
		analysis.Instructions.Sort((first, second) => first.Address.CompareTo(second.Address));
		for (int i = 0; i < analysis.Instructions.Count; i++)
		{
			InstructionArray[i] = analysis.Instructions[i];
		}
		*sizeUsed = (uint)analysis.Instructions.Count;
		return *sizeUsed;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool InInstructionListForFunction(CPEBrowse64Helper* helper, ulong FunctionEntryPoint, uint VA)
	{
		// Whether the function's walk reaches VA (its low 32 bits)
		HelperAnalysis analysis = Analysis(helper);
		// Clearing here discards whatever a previous walk on this helper left, including a list
		// GetInstructionsForFunction built.
		analysis.TrackedAddresses.Clear();
		analysis.Instructions.Clear();
		analysis.InstructionLimit = 100000;
		WalkFunction(helper, FunctionEntryPoint);
		foreach (_INSTRUCTION_ITEM instruction in analysis.Instructions)
		{
			// Both sides are cut to 32 bits, so a full VA passed through
			// mInInstructionListForFunction still matches its instruction.
			if ((uint)instruction.Address == VA)
			{
				return true;
			}
		}
		return false;
	}

	public unsafe static _IMAGE_DEBUG_DIRECTORY* ImageDebugDirectory(CPEBrowse64Helper* helper, uint type)
	{
		// type selects the entry by its position in the debug directory; null past the last
		_IMAGE_DEBUG_DIRECTORY* debugDirectory = (_IMAGE_DEBUG_DIRECTORY*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataDebugDirectory), null);
		// Entries are 28 bytes, so a 56-byte directory holds two: type 0 and 1 return entries and
		// type 2 returns null.
		if (debugDirectory == null || GetDataDirectorySize(helper, Constants.DataDebugDirectory) == 0 || type >= GetDataDirectorySize(helper, Constants.DataDebugDirectory) / (uint)sizeof(_IMAGE_DEBUG_DIRECTORY))
		{
			return null;
		}
		return debugDirectory + type;
	}

	/// <summary>
	/// Turns an RVA into a pointer into the helper's buffer, or null when those bytes are not
	/// there; the export, import, resource, debug and CLR readers and DisassembleInstruction go
	/// through it. sectionHeader, when not null, receives the enclosing section, or null, in every
	/// case.
	/// </summary>
	public unsafe static void* GetPointerFromRVA(CPEBrowse64Helper* helper, uint rva, _IMAGE_SECTION_HEADER** sectionHeader)
	{
		_IMAGE_SECTION_HEADER* section = GetEnclosingSectionHeader(helper, rva);
		if (sectionHeader != null)
		{
			*sectionHeader = section;
		}
		// Loaded layout: an RVA is a plain offset from the start, valid below SizeOfImage.
		if (!helper->m_bMemoryMapped)
		{
			return RvaInImage(helper, rva) ? helper->m_pModule + rva : null;
		}
		// Mapped as a file: the headers stand at the start, a section's bytes at its file offset
		if (section == null)
		{
			// Outside every section only the headers can hold the bytes, so RVA 0x40 maps to
			// offset 0x40 while an RVA at or past SizeOfHeaders gives null.
			return rva < GetOptionalHeader(helper)->SizeOfHeaders ? helper->m_pModule + rva : null;
		}
		// Bytes past SizeOfRawData exist only in memory, zero-filled at load, and have no file
		// offset; since rva is at least VirtualAddress here, the subtraction does not wrap.
		if (rva - section->VirtualAddress >= section->SizeOfRawData)
		{
			return null;
		}
		// For a section at RVA 0x2000 with PointerToRawData 0x600, RVA 0x2010 is read at file
		// offset 0x610.
		return helper->m_pModule + section->PointerToRawData + (rva - section->VirtualAddress);
	}

	public unsafe static void SetPseudoImageBase(CPEBrowse64Helper* helper, ulong newPseudoImageBase)
	{
		helper->m_PseudoImageBase = newPseudoImageBase;
	}

	/// <summary>
	/// Shares the ConstructString entry point with the r* overload; here the source is a char
	/// string.
	/// </summary>
	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ConstructString")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static r* ConstructString(r* target, sbyte* source);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_invalid_parameter_noinfo")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public extern static void _invalid_parameter_noinfo();

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "strncpy")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static sbyte* strncpy(sbyte* destination, sbyte* source, ulong count);

	[DllImport("msvcr90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "strncmp")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static int strncmp(sbyte* first, sbyte* second, ulong count);

	/// <summary>
	/// Single-argument form of the ConstructException import, on the same entry point.
	/// </summary>
	[DllImport("msvcp90.dll", ExactSpelling = false, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ConstructException")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe extern static exception* ConstructException(exception* target);

	/// <summary>
	/// True when __native_dllmain_reason is uint.MaxValue, when __native_vcclrit_reason is anything
	/// but uint.MaxValue, or when __native_dllmain_reason is neither 0 nor 1; only a dllmain reason
	/// of 0 or 1 together with a vcclrit reason of uint.MaxValue gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNativeStartupPending()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
	}

	internal unsafe static int KeepCookieAlive(void* cookie)
	{
		object value = int.MaxValue;
		GC.KeepAlive(value);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ShouldRunExitCallbacks()
	{
		// Exit callbacks run in two cases: the first condition pair holds, or the second pair
		// holds while the native startup state is uninitialized.
		return (aqy() && !hz) || (aqz() && !ic && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	/// <summary>
	/// Each Reset method puts one field back to its starting value: 0, false or
	/// Progress.State.Uninitialized.
	/// </summary>
	internal unsafe static void ResetExitRegistered()
	{
		exitRegistered = 0;
	}

	internal unsafe static void ResetExitGuard()
	{
		exitGuard = 0;
	}

	internal unsafe static void ResetStartupDone()
	{
		startupDone = false;
	}

	internal unsafe static void ResetStartupState()
	{
		startupState = Progress.State.Uninitialized;
	}

	internal unsafe static void ResetDomainState()
	{
		domainState = Progress.State.Uninitialized;
	}

	internal unsafe static void ResetThreadState()
	{
		threadState = Progress.State.Uninitialized;
	}

	internal unsafe static void ResetLoaderState()
	{
		loaderState = Progress.State.Uninitialized;
	}

	/// <summary>
	/// Stores this stage's text in the message slot before calling arb, so a load exception
	/// reported from here on through GetSlotMessage carries it.
	/// </summary>
	internal unsafe static void FailDefaultAppDomainInit(LanguageSupport* pHelper)
	{
		SetSlotMessage((OpaqueBlock8*)pHelper, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		arb();
	}

	/// <summary>
	/// Sets the slot message first, so a failure inside RegisterModuleUninitializer is reported
	/// with this text, then registers OnAppDomainUnload.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void FailUnloadEventRegistration(LanguageSupport* pHelper)
	{
		SetSlotMessage((OpaqueBlock8*)pHelper, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(OnAppDomainUnload);
	}

	internal unsafe static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback, then clears hz and ic; ih gates the _cexit call and is cleared together
	/// with it, which also sets the native startup state back to uninitialized. Returns 0 without
	/// reading the cookie.
	/// </summary>
	internal unsafe static int RunExitCallback(void* cookie)
	{
		_exit_callback();
		hz = false;
		if (ih)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			ih = false;
		}
		ic = false;
		return 0;
	}

	/// <summary>
	/// The Interlocked.Exchange swap lets only one call through even if the event fires more than
	/// once or on several threads. id is decremented before the app exit callback runs, and ars
	/// follows only when it reaches 0: from 2 it goes to 1 and ars is skipped, from 1 to 0 and ars
	/// runs.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal unsafe static void OnAppDomainUnload(object source, EventArgs arguments)
	{
		if (exitRegistered != 0 && Interlocked.Exchange(ref exitGuard, 1) == 0)
		{
			bool countReachedZero = Interlocked.Decrement(ref id) == 0;
			_app_exit_callback();
			if (countReachedZero)
			{
				ars();
			}
		}
	}

	/// <summary>
	/// Undoes RunGuardedStartup's increment of id and runs the app exit callback; an exception here
	/// is reported with the original failure as the outer exception, so neither is lost.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void ReleaseOnFailure(LanguageSupport* t, Exception innerException)
	{
		try
		{
			bool countReachedZero = Interlocked.Decrement(ref id) == 0;
			RunAppExitCallback();
			if (countReachedZero)
			{
				ars();
			}
		}
		catch (Exception ex)
		{
			ThrowNestedModuleLoadException(innerException, ex);
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void RunGuardedStartup(LanguageSupport* pHelper)
	{
		// incremented records whether the increment happened. The catch block must undo the
		// increment only in that case, or the count would drop below its true value.
		bool incremented = false;
		// PrepareConstrainedRegions marks the try as a constrained region, so the runtime prepares
		// the catch handler before the try is entered.
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetSlotMessage((OpaqueBlock8*)pHelper, "The C++ module failed to load.\n");
			// The increment sits in a finally block of an empty try, so a thread abort cannot fall
			// between the increment and setting incremented.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref id);
				incremented = true;
			}
			// Any exception from arp arrives in the catch below after the increment, so
			// incremented is true there.
			arp(pHelper);
		}
		catch (Exception ex)
		{
			if (incremented)
			{
				ReleaseOnFailure(pHelper, ex);
			}
			// The message is whatever the slot holds now: the generic text set at the start of the
			// try, or a stage message such as FailDefaultAppDomainInit's if one was stored since.
			ThrowModuleLoadException(GetSlotMessage((OpaqueBlock8*)pHelper), ex);
		}
	}

	/// <summary>
	/// Gives the block's first 8 bytes a fresh GCHandle, which ReleaseSlot frees.
	/// </summary>
	internal unsafe static LanguageSupport* AllocateSlot(LanguageSupport* t)
	{
		AllocateHandleSlot((OpaqueBlock8*)t);
		return t;
	}

	internal unsafe static void ReleaseSlot(LanguageSupport* pHelper)
	{
		FreeHandleSlot((OpaqueBlock8*)pHelper);
	}

	/// <summary>
	/// GCHandle.Alloc(null) makes a normal handle with no target yet; its value is stored as a
	/// 64-bit integer in the first 8 bytes of t, where SetSlotMessage and GetSlotMessage read it
	/// back.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static OpaqueBlock8* AllocateHandleSlot(OpaqueBlock8* t)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(long*)t = (long)handle.ToPointer();
		return t;
	}

	/// <summary>
	/// Zeroing after Free leaves no stale handle value behind for a later read of the slot.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void FreeHandleSlot(OpaqueBlock8* pObject)
	{
		IntPtr value = new IntPtr(*(long*)pObject);
		GCHandle handle = (GCHandle)value;
		handle.Free();
		*(long*)pObject = 0L;
	}

	/// <summary>
	/// Replaces the handle's target, so only the latest message is kept; the block must already
	/// hold a handle from AllocateHandleSlot.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static OpaqueBlock8* SetSlotMessage(OpaqueBlock8* pObject, string message)
	{
		IntPtr value = new IntPtr(*(long*)pObject);
		GCHandle handle = (GCHandle)value;
		handle.Target = message;
		return pObject;
	}

	/// <summary>
	/// Returns the string last stored by SetSlotMessage, or null if none has been.
	/// </summary>
	internal unsafe static string GetSlotMessage(OpaqueBlock8* pObject)
	{
		IntPtr value = new IntPtr(*(long*)pObject);
		GCHandle handle = (GCHandle)value;
		return (string)handle.Target;
	}

	/// <summary>
	/// Returns the handle in lockHandleSlot boxed as a GCHandle, or null when the slot holds no
	/// value.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static ValueType GetManagedHandleValue()
	{
		if (lockHandleSlot != null)
		{
			IntPtr value = new IntPtr(lockHandleSlot);
			return GCHandle.FromIntPtr(value);
		}
		return null;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		return asf() != null;
	}

	/// <summary>
	/// The first call creates the lock object, stores it through ase and restarts lockDepth at 0;
	/// every call then adds 1. Three calls leave lockDepth at 3, and only the third
	/// DecrementLockDepth brings it back to 0.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void EnsureLockObject()
	{
		if (!HasLockObject())
		{
			object newLock = new object();
			lockHandleSlot = null;
			ase(newLock);
			lockDepth = 0;
		}
		lockDepth++;
	}

	/// <summary>
	/// Enters the monitor of the object asf returns; returns false without entering anything when
	/// there is no such object.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		if (HasLockObject())
		{
			Monitor.Enter(asf());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Exits that object's monitor; it must follow a TryEnterLock that returned true on the same
	/// thread, since Monitor.Exit throws SynchronizationLockException otherwise.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		if (HasLockObject())
		{
			Monitor.Exit(asf());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Making sure the object exists also raises lockDepth by 1, so each true result needs a
	/// matching DecrementLockDepth.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureAndCheckLock()
	{
		EnsureLockObject();
		return HasLockObject();
	}

	/// <summary>
	/// Undoes one EnsureLockObject; asg runs when the depth comes back to 0.
	/// </summary>
	[DebuggerStepThrough]
	internal static void DecrementLockDepth()
	{
		lockDepth--;
		if (lockDepth == 0)
		{
			asg();
		}
	}

	/// <summary>
	/// With a lock object present, allocates a 256-byte list of 32 eight-byte slots, stores its
	/// encoded start in both iq and ir and 32 in ip, and returns 1; otherwise it returns 0 and
	/// allocates nothing.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (EnsureAndCheckLock())
		{
			IntPtr exitList = Marshal.AllocHGlobal(256);
			iq = (delegate*<void>*)_encode_pointer(exitList.ToPointer());
			ir = iq;
			ip = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same setup for the app-domain list fields, begin equal to end and capacity 32, but it
	/// returns 1 whether or not the lock object exists.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (EnsureAndCheckLock())
		{
			IntPtr exitList = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(exitList.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	/// <summary>
	/// Handle of the module that holds ThisModule, against which ResolveMethodPointer resolves
	/// tokens.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The pointer's value is taken as a metadata token: its low 32 bits are resolved in this
	/// module to a method, whose native entry point is returned as a function pointer.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	/// <summary>
	/// Each of the two Register methods passes one exit handler, asv or asz, to _atexit_m.
	/// </summary>
	internal unsafe static void RegisterExitHandlerA()
	{
		_atexit_m((delegate*<void>)(&asv));
	}

	internal unsafe static void RegisterExitHandlerB()
	{
		_atexit_m((delegate*<void>)(&asz));
	}

	internal unsafe static void mDestroyDiaSession(void* pSession)
	{
		if (pSession != null)
		{
			*(long*)pSession = 0L;
			delete(pSession);
		}
	}

	/// <summary>
	/// Returns the list's Count after atn has run on the session.
	/// </summary>
	internal unsafe static ulong mDiaSymbolsCount(void* pSession, ArrayList SymbolList)
	{
		atn((CDiaSession*)pSession, SymbolList);
		return (ulong)SymbolList.Count;
	}

	/// <summary>
	/// Casts the opaque session pointer and forwards every out pointer to atb, returning its result
	/// unchanged.
	/// </summary>
	internal unsafe static int mDiaFrameDataFromVA(void* pSession, ulong VA, ulong* DiaVirtualAddress, uint* DiaAddressOffset, uint* DiaAddressSection, uint* DiaLengthBlock, uint* DiaLengthLocals, uint* DiaLengthParameters, uint* DiaLengthPrologue, uint* DiaLengthSavedRegisters, uint* DiaMaxStack, uint* DiaRelativeVirtualAddress, uint* DiaFrameType, int* DiaAllocatesBasePointer, int* DiaCPlusPlusExceptionHandling, int* DiaSystemExceptionHandling)
	{
		return atb((CDiaSession*)pSession, VA, DiaVirtualAddress, DiaAddressOffset, DiaAddressSection, DiaLengthBlock, DiaLengthLocals, DiaLengthParameters, DiaLengthPrologue, DiaLengthSavedRegisters, DiaMaxStack, DiaRelativeVirtualAddress, DiaFrameType, DiaAllocatesBasePointer, DiaCPlusPlusExceptionHandling, DiaSystemExceptionHandling);
	}

	internal unsafe static int mDiaEnumerateFrameData(void* pSession, ArrayList FrameDataList)
	{
		return atg((CDiaSession*)pSession, FrameDataList);
	}

	/// <summary>
	/// WantParameters passes through to atp; the count is the list's size afterward.
	/// </summary>
	internal unsafe static ulong mDiaParameterOrLocalVarCount(void* pSession, uint FunctionRVA, ArrayList SymbolList, [MarshalAs(UnmanagedType.U1)] bool WantParameters)
	{
		atp((CDiaSession*)pSession, FunctionRVA, SymbolList, WantParameters);
		return (ulong)SymbolList.Count;
	}

	internal unsafe static ulong mDiaSourceLinesCount(void* pSession, uint FunctionRVA, ArrayList SourceLinesList)
	{
		atq((CDiaSession*)pSession, FunctionRVA, SourceLinesList);
		return (ulong)SourceLinesList.Count;
	}

	/// <summary>
	/// The holder's first 8 bytes hold the interface pointer: GetSymbol reads it, GetSymbolAddress
	/// returns the holder itself so a call can write a new pointer there, and GetSymbolPointer
	/// reads the same value under another type.
	/// </summary>
	internal unsafe static IDiaSymbol* GetSymbol(DiaSymbolHolder* holder)
	{
		return (IDiaSymbol*)*(long*)holder;
	}

	internal unsafe static IDiaSymbol** GetSymbolAddress(DiaSymbolHolder* holder)
	{
		return (IDiaSymbol**)holder;
	}

	internal unsafe static DiaSymbolPointer* GetSymbolPointer(DiaSymbolHolder* holder)
	{
		return (DiaSymbolPointer*)*(long*)holder;
	}

	/// <summary>
	/// Writes 0 over the holder's first 8 bytes and returns it; the other Clear methods below do
	/// the same for their holder types.
	/// </summary>
	internal unsafe static ComHolderA* ClearComHolderA(ComHolderA* holder)
	{
		*(long*)holder = 0L;
		return holder;
	}

	/// <summary>
	/// As with the symbol holder, one 8-byte slot serves both as the address to write into and as
	/// the value to read.
	/// </summary>
	internal unsafe static IDiaEnumTables** GetEnumTablesAddress(DiaEnumTablesHolder* holder)
	{
		return (IDiaEnumTables**)holder;
	}

	internal unsafe static DiaEnumTablesPointer* GetEnumTablesPointer(DiaEnumTablesHolder* holder)
	{
		return (DiaEnumTablesPointer*)*(long*)holder;
	}

	internal unsafe static ComHolderB* ClearComHolderB(ComHolderB* holder)
	{
		*(long*)holder = 0L;
		return holder;
	}

	internal unsafe static IDiaTable** GetTableAddress(DiaTableHolder* holder)
	{
		return (IDiaTable**)holder;
	}

	internal unsafe static DiaTablePointer* GetTablePointer(DiaTableHolder* holder)
	{
		return (DiaTablePointer*)*(long*)holder;
	}

	internal unsafe static ComHolderC* ClearComHolderC(ComHolderC* holder)
	{
		*(long*)holder = 0L;
		return holder;
	}

	internal unsafe static ComHolderD* ClearComHolderD(ComHolderD* holder)
	{
		*(long*)holder = 0L;
		return holder;
	}

	internal unsafe static IDiaEnumSymbols** GetEnumSymbolsAddress(DiaEnumSymbolsHolder* holder)
	{
		return (IDiaEnumSymbols**)holder;
	}

	internal unsafe static DiaEnumSymbolsPointer* GetEnumSymbolsPointer(DiaEnumSymbolsHolder* holder)
	{
		return (DiaEnumSymbolsPointer*)*(long*)holder;
	}

	/// <summary>
	/// These three forward to the extern GetMyThreadContext, SetMyThreadContext and GetPEBAddress
	/// declared above.
	/// </summary>
	internal unsafe static int mGetMyThreadContext(void* hThread, _MYCONTEXT* pMyContext)
	{
		return GetMyThreadContext(hThread, pMyContext);
	}

	internal unsafe static int mSetMyThreadContext(void* hThread, _MYCONTEXT* pMyContext, uint ContextFlags)
	{
		return SetMyThreadContext(hThread, pMyContext, ContextFlags);
	}

	internal unsafe static ulong mGetPEBAddress(void* hProcess)
	{
		return GetPEBAddress(hProcess);
	}

	internal unsafe static void delete(void* pointer, void* place)
	{
	}

	internal unsafe static void* mCreateHelper(HINSTANCE__* hModule)
	{
		CPEBrowse64Helper* memory = (CPEBrowse64Helper*)@new(1136uL);
		CPEBrowse64Helper* result;
		bool constructed = false;
		// constructed is set only after Construct returns. If Construct throws, the finally block
		// frees the raw memory, so a failed construction neither leaks nor hands back a half-built
		// object.
		try
		{
			if (memory != null)
			{
				result = Construct(memory, hModule);
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(memory);
			}
		}
		return result;
	}

	/// <summary>
	/// Like mCreateHelper, but MemoryMapped picks the layout: true when hModule points at file
	/// bytes mapped as they are, false for an image the loader laid out.
	/// </summary>
	internal unsafe static void* mCreateHelperEx(HINSTANCE__* hModule, [MarshalAs(UnmanagedType.U1)] bool MemoryMapped)
	{
		CPEBrowse64Helper* memory = (CPEBrowse64Helper*)@new(1136uL);
		CPEBrowse64Helper* result;
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				result = Construct(memory, hModule, MemoryMapped);
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(memory);
			}
		}
		return result;
	}

	/// <summary>
	/// Destruct runs first because it reads m_hAnalysis from the block that delete then frees; null
	/// is ignored.
	/// </summary>
	internal unsafe static void mDestroyHelper(void* pHelper)
	{
		if (pHelper != null)
		{
			Destruct((CPEBrowse64Helper*)pHelper);
			delete(pHelper);
		}
	}

	internal unsafe static void* mMappedAddress(void* pHelper)
	{
		return GetMappedAddress((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static _IMAGE_DOS_HEADER* mGetDOSHeader(void* pHelper)
	{
		return GetDOSHeader((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static _IMAGE_FILE_HEADER* mGetFileHeader(void* pHelper)
	{
		return GetFileHeader((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static ushort mNumberOfSections(void* pHelper)
	{
		return GetNumberOfSections((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static _IMAGE_OPTIONAL_HEADER64* mGetOptionalHeader(void* pHelper)
	{
		return GetOptionalHeader((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static ulong mImageBase(void* pHelper)
	{
		return GetImageBase((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static void mSetPseudoImageBase(void* pHelper, ulong NewPseudoImageBase)
	{
		SetPseudoImageBase((CPEBrowse64Helper*)pHelper, NewPseudoImageBase);
	}

	internal unsafe static uint mSizeOfImage(void* pHelper)
	{
		return GetSizeOfImage((CPEBrowse64Helper*)pHelper);
	}

	/// <summary>
	/// Widens the uint field to ulong; the value is still an RVA, not a VA.
	/// </summary>
	internal unsafe static ulong mAddressOfEntryPoint(void* pHelper)
	{
		return GetAddressOfEntryPoint((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static uint mDataDirectorySize(void* pHelper, int Index)
	{
		return GetDataDirectorySize((CPEBrowse64Helper*)pHelper, Index);
	}

	internal unsafe static uint mDataDirectoryVirtualAddress(void* pHelper, int Index)
	{
		return GetDataDirectoryVirtualAddress((CPEBrowse64Helper*)pHelper, Index);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool mRVAInKnownTable(void* pHelper, uint RVA, uint* TableSize)
	{
		return RVAInKnownTable((CPEBrowse64Helper*)pHelper, RVA, TableSize);
	}

	internal unsafe static _IMAGE_SECTION_HEADER* mGetSectionHeader(void* pHelper, int Index)
	{
		return GetSectionHeader((CPEBrowse64Helper*)pHelper, Index);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool mIsCodeRVA(void* pHelper, uint RVA)
	{
		return IsCodeRVA((CPEBrowse64Helper*)pHelper, RVA);
	}

	internal unsafe static uint mSectionVirtualSize(void* pHelper, int Index)
	{
		return SectionVirtualSize((CPEBrowse64Helper*)pHelper, Index);
	}

	internal unsafe static uint mSectionVirtualAddress(void* pHelper, int Index)
	{
		return SectionVirtualAddress((CPEBrowse64Helper*)pHelper, Index);
	}

	internal unsafe static sbyte* mSectionName(void* pHelper, int Index)
	{
		return SectionName((CPEBrowse64Helper*)pHelper, Index);
	}

	/// <summary>
	/// GetSignature returns 0 for a buffer that fails the DOS header checks, so such a buffer never
	/// compares equal here.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool mIsValidPEFile(void* pHelper)
	{
		return 17744 == GetSignature((CPEBrowse64Helper*)pHelper);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool mIs64Bit(void* pHelper)
	{
		return Is64Bit((CPEBrowse64Helper*)pHelper);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool mIsDotNET(void* pHelper)
	{
		return IsDotNET((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static uint mEntryPointToken(void* pHelper)
	{
		return GetEntryPointToken((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static int mSectionIndexGivenVA(void* pHelper, uint VA)
	{
		return SectionIndexGivenVA((CPEBrowse64Helper*)pHelper, VA);
	}

	internal unsafe static ulong mExportsCount(void* pHelper)
	{
		return ExportsCount((CPEBrowse64Helper*)pHelper);
	}

	/// <summary>
	/// The result points at the helper's copy, which the next lookup overwrites.
	/// </summary>
	internal unsafe static _EXPORT_ITEM* mExportGivenName(void* pHelper, sbyte* Name)
	{
		return ExportGivenName((CPEBrowse64Helper*)pHelper, Name);
	}

	internal unsafe static ulong mGetExportsArray(void* pHelper, _EXPORT_ITEM* pExportArray, uint ArraySize, uint* SizeUsed)
	{
		return GetExportsArray((CPEBrowse64Helper*)pHelper, pExportArray, ArraySize, SizeUsed);
	}

	internal unsafe static ulong mImportLibraryCount(void* pHelper)
	{
		return ImportLibraryCount((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static sbyte* mImportLibraryName(void* pHelper, int Index)
	{
		return ImportLibraryName((CPEBrowse64Helper*)pHelper, Index);
	}

	internal unsafe static ulong mGetImportedFunctionArray(void* pHelper, _IMPORT_ITEM* pImportedFunctionArray, uint ArraySize, int Index, uint* SizeUsed)
	{
		return GetImportedFunctionArray((CPEBrowse64Helper*)pHelper, pImportedFunctionArray, ArraySize, Index, SizeUsed);
	}

	internal unsafe static ulong mDelayImportLibraryCount(void* pHelper)
	{
		return DelayImportLibraryCount((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static sbyte* mDelayImportLibraryName(void* pHelper, int Index)
	{
		return DelayImportLibraryName((CPEBrowse64Helper*)pHelper, Index);
	}

	internal unsafe static ulong mGetDelayImportedFunctionArray(void* pHelper, _DELAYIMPORT_ITEM* pDelayImportedFunctionArray, uint ArraySize, int Index, uint* SizeUsed)
	{
		return GetDelayImportedFunctionArray((CPEBrowse64Helper*)pHelper, pDelayImportedFunctionArray, ArraySize, Index, SizeUsed);
	}

	internal unsafe static ulong mBaseRelocationsCount(void* pHelper)
	{
		return BaseRelocationsCount((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static _BASE_RELOCATION_ITEM* mInBaseRelocations(void* pHelper, uint Address)
	{
		return InBaseRelocations((CPEBrowse64Helper*)pHelper, Address);
	}

	internal unsafe static ulong mGetBaseRelocationsArray(void* pHelper, _BASE_RELOCATION_ITEM* pBaseRelocationArray, uint ArraySize, uint* SizeUsed)
	{
		return GetBaseRelocationsArray((CPEBrowse64Helper*)pHelper, pBaseRelocationArray, ArraySize, SizeUsed);
	}

	internal unsafe static ulong mResourcesCount(void* pHelper)
	{
		return ResourcesCount((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static ulong mGetResourcesArray(void* pHelper, _RESOURCE_ITEM* pResourceArray, uint ArraySize, uint* SizeUsed)
	{
		return GetResourcesArray((CPEBrowse64Helper*)pHelper, pResourceArray, ArraySize, SizeUsed);
	}

	internal unsafe static ulong mFunctionsCount(void* pHelper)
	{
		return FunctionsCount((CPEBrowse64Helper*)pHelper);
	}

	internal unsafe static ulong mGetFunctionsArray(void* pHelper, ulong* pFunctionArray, uint ArraySize, uint* SizeUsed)
	{
		return GetFunctionsArray((CPEBrowse64Helper*)pHelper, pFunctionArray, ArraySize, SizeUsed);
	}

	internal unsafe static ulong mGetInstructionsForFunction(void* pHelper, ulong FunctionEntryPoint, _INSTRUCTION_ITEM* pInstructionArray, uint ArraySize, uint* SizeUsed)
	{
		return GetInstructionsForFunction((CPEBrowse64Helper*)pHelper, FunctionEntryPoint, pInstructionArray, ArraySize, SizeUsed);
	}

	/// <summary>
	/// VA is cut to 32 bits here; InInstructionListForFunction cuts instruction addresses the same
	/// way before comparing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool mInInstructionListForFunction(void* pHelper, ulong FunctionEntryPoint, ulong VA)
	{
		return InInstructionListForFunction((CPEBrowse64Helper*)pHelper, FunctionEntryPoint, (uint)VA);
	}

	internal unsafe static _IMAGE_DEBUG_DIRECTORY* mImageDebugDirectory(void* pHelper, uint Type)
	{
		return ImageDebugDirectory((CPEBrowse64Helper*)pHelper, Type);
	}

	/// <summary>
	/// Each FreeAuxContainer frees through delete the block whose address sits in t's first 8
	/// bytes; a 0 there, as InitAuxContainer leaves when the allocation gave null, is ignored.
	/// </summary>
	internal unsafe static void FreeAuxContainer(fi* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fk* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fm* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fo* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fq* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fs* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fu* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fw* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(fy* t)
	{
		delete((void*)*(long*)t);
	}

	internal unsafe static void FreeAuxContainer(ga* t)
	{
		delete((void*)*(long*)t);
	}

	/// <summary>
	/// Allocates an 8-byte block, writes t's address into it, then writes the block's address into
	/// t's first 8 bytes, so each points at the other until FreeAuxContainer frees the block. _Al
	/// is not read.
	/// </summary>
	internal unsafe static fi* InitAuxContainer(fi* t, TrivialHandleRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	/// <summary>
	/// Frees the node with delete as one block, whatever count says; t is not read.
	/// </summary>
	internal unsafe static void DeallocateNode(gl* t, gb._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage as the fi overload, for an fk container.
	/// </summary>
	internal unsafe static fk* InitAuxContainer(fk* t, TrivialLockRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(gm* t, gc._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage again, for an fm container.
	/// </summary>
	internal unsafe static fm* InitAuxContainer(fm* t, TrivialListRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(gn* t, gd._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage, for an fo container.
	/// </summary>
	internal unsafe static fo* InitAuxContainer(fo* t, TrivialNodeRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(go* t, ge._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage, for an fq container.
	/// </summary>
	internal unsafe static fq* InitAuxContainer(fq* t, TrivialPairRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(gp* t, gf._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage, for an fs container.
	/// </summary>
	internal unsafe static fs* InitAuxContainer(fs* t, TrivialRangeRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(gq* t, gg._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage, for an fu container.
	/// </summary>
	internal unsafe static fu* InitAuxContainer(fu* t, TrivialTokenRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(gr* t, gh._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage, for an fw container.
	/// </summary>
	internal unsafe static fw* InitAuxContainer(fw* t, TrivialValueRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(gs* t, gi._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage, for an fy container.
	/// </summary>
	internal unsafe static fy* InitAuxContainer(fy* t, TrivialXferRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	internal unsafe static void DeallocateNode(gt* t, gj._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same linkage, for a ga container, the last of these overloads.
	/// </summary>
	internal unsafe static ga* InitAuxContainer(ga* t, TrivialZoneRecord* _Al)
	{
		void* block = @new(8uL);
		_Aux_cont* result;
		bool constructed = false;
		try
		{
			if (block != null)
			{
				*(long*)block = (long)t;
				result = (_Aux_cont*)block;
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(block, block);
			}
		}
		*(long*)t = (long)result;
		return t;
	}

	/// <summary>
	/// Like the other DeallocateNode overloads, it frees one block and ignores count.
	/// </summary>
	internal unsafe static void DeallocateNode(gu* t, gk._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Copies the 8-byte node pointer from _Val into the slot at _Ptr; a null _Ptr writes nothing,
	/// and only then is _Val left unread.
	/// </summary>
	internal unsafe static void ConstructNodePointer(gv* t, gb._Node** _Ptr, gb._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	/// <summary>
	/// Same 8-byte copy for gc nodes; each ConstructNodePointer overload below differs only in the
	/// node type.
	/// </summary>
	internal unsafe static void ConstructNodePointer(gw* t, gc._Node** _Ptr, gc._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	internal unsafe static void ConstructNodePointer(gx* t, gd._Node** _Ptr, gd._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	internal unsafe static void ConstructNodePointer(gy* t, ge._Node** _Ptr, ge._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	internal unsafe static void ConstructNodePointer(gz* t, gf._Node** _Ptr, gf._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	internal unsafe static void ConstructNodePointer(ha* t, gg._Node** _Ptr, gg._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	internal unsafe static void ConstructNodePointer(hb* t, gh._Node** _Ptr, gh._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	internal unsafe static void ConstructNodePointer(hc* t, gi._Node** _Ptr, gi._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	internal unsafe static void ConstructNodePointer(hd* t, gj._Node** _Ptr, gj._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}

	/// <summary>
	/// Last overload of the set, for gk nodes, with the same null test on _Ptr.
	/// </summary>
	internal unsafe static void ConstructNodePointer(he* t, gk._Node** _Ptr, gk._Node** _Val)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)_Val;
		}
	}
}
