/*
 * Apart from Module1, every type here is empty. Each struct has no fields, and its StructLayout
 * Size alone sets how many bytes it takes. In Module1, the module's exit list is a block of
 * function pointers tracked by two encoded pointers, iq at the start and ir one past the last
 * handler, plus a capacity, ip. _atexit_m appends to the list until ip handlers are held.
 * RunExitList calls the handlers from the end back to the start. ars frees the block through
 * Marshal.FreeHGlobal and clears both pointers.
 */
using System;
using System.Runtime.InteropServices;    // for [StructLayout...]

/// <summary>
/// Placeholders for the C++ runtime's types and state that Module1's start-up and exit code
/// names. A C# program never runs that code: these let it compile, and nothing wires it.
/// </summary>
internal class ThisModule
{
}

internal class Progress
{
    internal enum State
    {
        Uninitialized,
        Started,
        Completed
    }
}

/// <summary>
/// arp sets __native_startup_state to __initialized once its exit-list work is done.
/// </summary>
internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}

/// <summary>
/// These enums declare no named values, so only a cast can give them a value.
/// </summary>
internal enum enuSpecialCases { }
internal enum enuDataType { }
internal enum enuTargetType { }
internal enum enuPrefixType { }

/// <summary>
/// A struct with no fields but a given Size still takes that many bytes, so sizeof and pointer
/// steps over it move by the stated count.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct OpaqueBlock8 { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct LanguageSupport { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct _Aux_cont { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct CDiaSession { }
[StructLayout(LayoutKind.Sequential, Size=32)] internal struct r { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct exception { }
[StructLayout(LayoutKind.Sequential, Size=16)] internal struct _EXCEPTION_POINTERS { }
[StructLayout(LayoutKind.Sequential, Size=32)] internal struct _s__ThrowInfo { }
[StructLayout(LayoutKind.Sequential, Size=40)] internal struct _RTL_CRITICAL_SECTION { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct IUnknown { }
[StructLayout(LayoutKind.Sequential, Size=16)] internal struct _GUID { }
[StructLayout(LayoutKind.Sequential, Size=16)] internal struct localeinfo_struct { }
/// <summary>
/// Both context structs take 1232 bytes, so a pointer to either one spans the same block.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=1232)] internal struct _CONTEXT { }
[StructLayout(LayoutKind.Sequential, Size=1232)] internal struct _MYCONTEXT { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct _INSTRUCTION_ENTRY { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct _MOD_RM_BYTE_ENTRY { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct _SIB_BYTE_ENTRY { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct ComHolderA { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct ComHolderB { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct ComHolderC { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct ComHolderD { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaSymbolHolder { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaEnumTablesHolder { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaTableHolder { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaEnumSymbolsHolder { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaSymbolPointer { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaEnumTablesPointer { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaTablePointer { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct DiaEnumSymbolsPointer { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct IDiaSymbol { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct IDiaEnumTables { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct IDiaTable { }
[StructLayout(LayoutKind.Sequential, Size=8)] internal struct IDiaEnumSymbols { }
/// <summary>
/// A Size of 1 is the smallest size a struct can take, since C# gives a field-less struct one byte
/// anyway.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialHandleRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialLockRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialListRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialNodeRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialPairRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialRangeRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialTokenRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialValueRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialXferRecord { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct TrivialZoneRecord { }

// The containers: each begins with the pointer to its _Aux_cont block.
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fi { }
/// <summary>
/// Every container struct takes 24 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fk { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fm { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fo { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fq { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fs { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fu { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fw { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct fy { }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct ga { }

// The lists and their nodes
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gb { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
/// <summary>
/// Each list type nests its own _Node type, so gc._Node and gd._Node are distinct types of the same
/// 24 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gc { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gd { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct ge { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gf { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gg { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gh { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gi { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gj { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }
[StructLayout(LayoutKind.Sequential, Size=24)] internal struct gk { [StructLayout(LayoutKind.Sequential, Size=24)] internal struct _Node { } }

// The node allocators and the pointer allocators
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gl { }
/// <summary>
/// Each of these structs takes one byte and holds no state.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gm { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gn { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct go { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gp { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gq { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gr { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gs { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gt { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gu { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gv { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gw { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gx { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gy { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct gz { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct ha { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct hb { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct hc { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct hd { }
[StructLayout(LayoutKind.Sequential, Size=1)] internal struct he { }

// The namespaces of Module1's using lines
namespace ATL { internal class CAtlBaseModule { } }
namespace b { internal class CrtImplementationDetails { } }
namespace std { internal class _Container_base { } }

internal partial class Module1
{
	/// <summary>
	/// The C++ runtime's start-up and exit state, read and written by Module1's start-up code.
	/// </summary>
	internal static int id;

	/// <summary>
	/// arp sets hz to true as its last step.
	/// </summary>
	internal static bool hz;

	internal static bool ic;

	internal static bool ih;

	/// <summary>
	/// iq is the encoded start of the exit-list block. _atexit_m and _exit_callback decode it
	/// before use, and ars passes the decoded value to Marshal.FreeHGlobal, so the block must come
	/// from that heap.
	/// </summary>
	internal unsafe static delegate*<void>* iq;

	/// <summary>
	/// ir is the encoded slot just past the last handler, moved one slot forward by each successful
	/// _atexit_m. While ir equals iq, the list is empty.
	/// </summary>
	internal unsafe static delegate*<void>* ir;

	/// <summary>
	/// ip is the capacity in handlers, not in bytes. With ip at 32, the 33rd call to _atexit_m
	/// returns -1.
	/// </summary>
	internal static ulong ip;

	/// <summary>
	/// Both reasons start at uint.MaxValue rather than 0.
	/// </summary>
	internal static uint __native_dllmain_reason = uint.MaxValue;

	internal static uint __native_vcclrit_reason = uint.MaxValue;

	internal static __enative_startup_state __native_startup_state;

	/// <summary>
	/// Only ase sets lockObject, asf reads it, and asg clears it.
	/// </summary>
	private static object lockObject;

	/// <summary>
	/// asf returns whatever ase stored last, or null after asg or before any ase.
	/// </summary>
	internal static object asf()
	{
		return lockObject;
	}

	internal static void ase(object obj)
	{
		lockObject = obj;
	}

	internal static void asg()
	{
		lockObject = null;
	}

	/// <summary>
	/// The bool crosses to native callers as a single byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool aqy()
	{
		// aqy is true only in the process's default AppDomain, and aqz always gives the opposite.
		return AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool aqz()
	{
		return !AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	/// <summary>
	/// Appends a handler to the module's exit list that _initatexit_m set up; -1 when it is full.
	/// </summary>
	internal unsafe static int _atexit_m(delegate*<void> func)
	{
		// Both ends are kept encoded, so they are decoded before being compared or written
		// through.
		delegate*<void>* begin = (delegate*<void>*)_decode_pointer(iq);
		delegate*<void>* end = (delegate*<void>*)_decode_pointer(ir);
		// Pointer subtraction counts slots. For example, with begin at slot 0 and end at slot 32,
		// end - begin is 32, so ip of 32 refuses the call.
		if ((ulong)(end - begin) >= ip)
		{
			return -1;
		}
		*end = func;
		ir = (delegate*<void>*)_encode_pointer(end + 1);
		return 0;
	}

	internal unsafe static void _exit_callback()
	{
		// _exit_callback runs the module's list, and _app_exit_callback runs the app-domain list
		// with the same reverse order.
		RunExitList((delegate*<void>*)_decode_pointer(iq), (delegate*<void>*)_decode_pointer(ir));
	}

	internal unsafe static void _app_exit_callback()
	{
		RunExitList((delegate*<void>*)_decode_pointer(__onexitbegin_app_domain), (delegate*<void>*)_decode_pointer(__onexitend_app_domain));
	}

	// Handlers run last registered first.
	private unsafe static void RunExitList(delegate*<void>* begin, delegate*<void>* end)
	{
		// For handlers A, B and C registered in that order, C runs first and A last. When begin
		// equals end, nothing runs.
		while (end > begin)
		{
			end--;
			(*end)();
		}
	}

	internal static void arb()
	{
		// arb sets up only the app-domain list; arp sets up the module list.
		_initatexit_app_domain();
	}

	/// <summary>
	/// arp sets up the list before the two registrations, so _atexit_m has a block to write into;
	/// the state and hz are set only after both succeed.
	/// </summary>
	internal unsafe static void arp(LanguageSupport* pHelper)
	{
		_initatexit_m();
		RegisterExitHandlerA();
		RegisterExitHandlerB();
		__native_startup_state = __enative_startup_state.__initialized;
		hz = true;
	}

	internal unsafe static void ars()
	{
		// Both pointers are cleared after the free, so they no longer hold the freed block's
		// address.
		Marshal.FreeHGlobal((IntPtr)_decode_pointer(iq));
		iq = null;
		ir = null;
	}

	// The two handlers that RegisterExitHandlerA and B put on the exit list.
	internal static void asv()
	{
		// This handler resets the start-up state, then the done flag.
		ResetStartupState();
		ResetStartupDone();
	}

	internal static void asz()
	{
		// This handler resets the registration flag, then the guard.
		ResetExitRegistered();
		ResetExitGuard();
	}
}
