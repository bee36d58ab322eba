// MainForm calls the helper's entry points through the name Importer.
global using Importer = global::Module1;

using System;

using System.Collections;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// C runtime conversion that parses a NUL-terminated UTF-16 number in the given radix and
	/// stores, through end, the address of the first character it did not consume. With radix 0 it
	/// reads a 0x or leading-0 prefix as base 16 or 8.
	/// </summary>
	[DllImport("msvcrt.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int wcstol(char* text, char** end, int radix);

	/// <summary>
	/// C runtime conversion of a NUL-terminated UTF-16 string to a double. Through end it reports
	/// where parsing stopped, so a caller can tell a full parse from a partial one.
	/// </summary>
	[DllImport("msvcrt.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static double wcstod(char* text, char** end);

	/// <summary>
	/// Unsigned form of wcstol, with the same end and radix rules.
	/// </summary>
	[DllImport("msvcrt.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint wcstoul(char* text, char** end, int radix);

	/// <summary>
	/// Turns an image-relative address into a pointer inside the loaded image. It casts the untyped
	/// helper to CPEBrowse64Helper* and passes null as the third argument of GetPointerFromRVA,
	/// whose result it returns unchanged as a byte pointer.
	/// </summary>
	public static byte* mImageRvaToVa(void* helper, uint rva)
	{
		return (byte*)GetPointerFromRVA((CPEBrowse64Helper*)helper, rva, null);
	}

	/// <summary>
	/// Takes no arguments and returns nothing. The metadata-reading entry points below work on
	/// state in PEBrowse64Helper.dll rather than on anything this class holds.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void UnloadDotNETMetadata();

	/// <summary>
	/// The name crosses as a raw char*, which is blittable, so no string marshaling happens. The
	/// caller must pass a NUL-terminated UTF-16 path that stays fixed for the call. The int result
	/// comes straight from the helper.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int LoadDotNETMetadata(char* fileName);

	/// <summary>
	/// The helper fills the two out-pointers with the address and length of the type-spec signature
	/// blob. The caller reads the blob in place rather than supplying a buffer for it.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetTypeSpecProperties(IMetaDataImport* metaDataImport, uint token, byte** signature, uint* signatureLength);

	/// <summary>
	/// Writes the scope token through resolutionScope and the name into a caller buffer. No length
	/// is passed with name, unlike the Decode* functions, which take bufferLength.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetTypeRefProperties(IMetaDataImport* metaDataImport, uint token, uint* resolutionScope, char* name);

	/// <summary>
	/// Each Decode* import takes one flags word and a caller-owned UTF-16 buffer together with its
	/// capacity in characters, and returns a UInt64. The Get*Properties calls supply the flags
	/// these functions take.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeTypeDefAttr(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Writes the name, the flags and, through extends, the base token for the type-def token
	/// passed in. Its flags value is what DecodeTypeDefAttr expects.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetTypeDefProperties(IMetaDataImport* metaDataImport, uint token, char* name, uint* flags, uint* extends);

	/// <summary>
	/// Shaped like GetTypeSpecProperties: it returns a pointer and a length for a stand-alone
	/// signature token instead of copying the blob.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetSignatureProperties(IMetaDataImport* metaDataImport, uint token, byte** signature, uint* signatureLength);

	/// <summary>
	/// Decodes the flags word that GetPropertyProperties writes.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodePropertyAttr(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Writes every property field through its own pointer. otherMethods is a caller array of
	/// maxOtherMethods slots, and the number actually found comes back through otherMethodCount.
	/// The default value goes into the caller's defaultValue block, with its type and length
	/// written separately.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetPropertyProperties(IMetaDataImport* metaDataImport, uint token, uint* typeDef, char* name, uint* flags, byte** signature, uint* signatureLength, uint* defaultValueType, void* defaultValue, uint* defaultValueLength, uint* setter, uint* getter, uint* otherMethods, uint maxOtherMethods, uint* otherMethodCount);

	/// <summary>
	/// Writes the security action and copies the permission blob into a caller block, with its byte
	/// count returned through permissionLength.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetPermissionSetProperties(IMetaDataImport* metaDataImport, uint token, uint* action, void* permission, uint* permissionLength);

	/// <summary>
	/// Decodes the flags from GetParameterProperties.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeParamAttr(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Writes the owning method, the sequence number, the name, the flags and any default value for
	/// a parameter token. The default value uses the same type, block and length triple as
	/// GetPropertyProperties.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetParameterProperties(IMetaDataImport* metaDataImport, uint token, uint* method, uint* sequence, char* name, uint* flags, uint* defaultValueType, void* defaultValue, uint* defaultValueLength);

	/// <summary>
	/// Writes only the module name into the caller buffer.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetModuleRefProperties(IMetaDataImport* metaDataImport, uint token, char* name);

	/// <summary>
	/// Decodes the implFlags word that GetMethodProperties and GetRVA write. It is separate from
	/// DecodeMethodAttr because a method carries two distinct flag words.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeMethodImplAttr(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Decodes the method's flags argument, as opposed to its implementation flags.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeMethodAttr(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Besides the owner, name, flags and signature pointer, this writes the body's RVA and
	/// implFlags. A caller can pass that RVA to mImageRvaToVa and the result to
	/// GetMethodHeaderInfo.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetMethodProperties(IMetaDataImport* metaDataImport, uint token, uint* typeDef, char* name, uint* flags, byte** signature, uint* signatureLength, uint* rva, uint* implFlags);

	/// <summary>
	/// Writes the parent token, the name and a pointer and length for the member-ref signature.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetMemberRefProperties(IMetaDataImport* metaDataImport, uint token, uint* parent, char* name, byte** signature, uint* signatureLength);

	/// <summary>
	/// Decodes the flags from GetManifestResourceProperties.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeManifestResourceFlags(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Takes the assembly import interface from GetMetaDataAssemblyImport, not the general one. It
	/// writes the name, the implementation token, the resource offset and the flags.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetManifestResourceProperties(IMetaDataAssemblyImport* assemblyImport, uint token, char* name, uint* implementation, uint* offset, uint* flags);

	/// <summary>
	/// Decodes the flags from GetFileProperties.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeFileFlags(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Assembly-import call that copies the file's hash into a caller block, with its length
	/// through hashLength.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetFileProperties(IMetaDataAssemblyImport* assemblyImport, uint token, char* name, void* hashValue, uint* hashLength, uint* flags);

	/// <summary>
	/// Decodes a type code, such as the valueType from GetFieldProperties or the default-value type
	/// from the property and parameter calls, rather than a flags word.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeDefType(uint type, char* buffer, uint bufferLength);

	/// <summary>
	/// Decodes the flags from GetFieldProperties.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeFieldAttr(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Writes the owner, name, flags and signature. A constant value is copied into value, with its
	/// type code and length written separately.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetFieldProperties(IMetaDataImport* metaDataImport, uint token, uint* typeDef, char* name, uint* flags, uint* valueType, byte** signature, uint* signatureLength, void* value, uint* valueLength);

	/// <summary>
	/// Assembly-import call that writes the exported type's name, its implementation token, the
	/// type-def hint and the flags.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetExportedTypeProperties(IMetaDataAssemblyImport* assemblyImport, uint token, char* name, uint* implementation, uint* typeDef, uint* flags);

	/// <summary>
	/// Decodes the flags from GetEventProperties.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeEventAttr(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Writes the event type and the add, remove and fire method tokens. Further methods go into
	/// the otherMethods array, with their number written through otherMethodCount.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetEventProperties(IMetaDataImport* metaDataImport, uint token, uint* typeDef, char* name, uint* flags, uint* eventType, uint* addOn, uint* removeOn, uint* fire, uint* otherMethods, uint* otherMethodCount);

	/// <summary>
	/// Writes the owner and constructor tokens and copies the attribute's blob into a caller block,
	/// with its length through blobLength.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetCustomAttributeProperties(IMetaDataImport* metaDataImport, uint token, uint* parent, uint* type, void* blob, uint* blobLength);

	/// <summary>
	/// Fills a caller ASSEMBLYMETADATA and copies the public key and hash into caller blocks, each
	/// with its own length out-pointer.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetAssemblyRefProperties(IMetaDataAssemblyImport* assemblyImport, uint token, void* publicKey, uint* publicKeyLength, char* name, ASSEMBLYMETADATA* metaData, void* hashValue, uint* hashLength, uint* flags);

	/// <summary>
	/// Decodes the flags from the assembly and assembly-ref property calls.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 DecodeAssemblyFlags(uint flags, char* buffer, uint bufferLength);

	/// <summary>
	/// Called with the token from GetAssemblyFromScope. Besides the key, name and metadata, it
	/// returns the hash algorithm identifier.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetAssemblyProperties(IMetaDataAssemblyImport* assemblyImport, uint token, void* publicKey, uint* publicKeyLength, uint* hashAlgorithm, char* name, ASSEMBLYMETADATA* metaData, uint* flags);

	/// <summary>
	/// Writes the user string for the token into text. No capacity is passed.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetUserStringProperties(IMetaDataImport* metaDataImport, uint token, char* text);

	/// <summary>
	/// Returns the raw interface pointer that the assembly-level calls take. It is an unmanaged
	/// pointer, so no runtime wrapper is created or released here.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static IMetaDataAssemblyImport* GetMetaDataAssemblyImport();

	/// <summary>
	/// Returns the raw interface pointer that most Get*Properties and Enum* calls take as their
	/// first argument.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static IMetaDataImport* GetMetaDataImport();

	/// <summary>
	/// Writes the implementing type and the interface token for one interface-impl token from
	/// EnumInterfaceImpls.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetInterfaceImplProperties(IMetaDataImport* metaDataImport, uint token, uint* typeDef, uint* interfaceToken);

	/// <summary>
	/// C runtime length of a NUL-terminated 8-bit string, not counting the terminator.
	/// </summary>
	[DllImport("msvcrt.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 strlen(sbyte* text);

	/// <summary>
	/// Wide-character form of strlen. It counts UTF-16 units up to the NUL.
	/// </summary>
	[DllImport("msvcrt.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 wcslen(char* text);

	/// <summary>
	/// Returns just the RVA and implFlags, without the name and signature that GetMethodProperties
	/// also fetches.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetRVA(IMetaDataImport* metaDataImport, uint token, uint* rva, uint* implFlags);

	/// <summary>
	/// Takes a method token and returns an int. Its result is not interpreted here.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int IsUnmanagedMethod(IMetaDataImport* metaDataImport, uint token);

	/// <summary>
	/// Runs the helper's Disassembler on one instruction at code, then splits its 8-bit text at the
	/// first tab into the mnemonic and operands buffers, widening each byte to a char. It returns
	/// Disassembler's result unchanged. The text has at most 255 characters before the NUL, so
	/// caller buffers of that size are enough.
	/// </summary>
	public static int mDisassembler(byte* code, UInt64 address, _DISASSEMBLER_INFO* info, char* mnemonic, char* operands)
	{
		// The helper writes the mnemonic, a tab and the operands
		sbyte* pResults = stackalloc sbyte[256];
		// Receives the hex-bytes text. It is never read, so only pResults reaches the caller.
		sbyte* pResultsHex = stackalloc sbyte[64];
		// address goes to the helper separately from code, which allows the decoded text to show
		// the address it names rather than where the bytes sit in memory.
		int Size = Disassembler(code, address, info, pResults, pResultsHex);
		int i = 0;

		// Copies up to the tab or the end. From "mov\trax, rbx" this writes "mov" into mnemonic.
		for (; pResults[i] != 0 && pResults[i] != '\t'; i++)
		{
			*mnemonic++ = (char)pResults[i];
		}
		*mnemonic = '\0';
		// Skips the single tab. Without a tab, i is already at the NUL and operands is left empty.
		if (pResults[i] == '\t')
		{
			i++;
		}
		// Copies the rest verbatim, so "mov\trax, rbx" gives operands "rax, rbx".
		for (; pResults[i] != 0; i++)
		{
			*operands++ = (char)pResults[i];
		}
		*operands = '\0';
		return Size;
	}

	/// <summary>
	/// Ends DIA use. After this, any CDiaSession block that mCreateDiaSession handed out holds a
	/// freed handle value and must not be turned back into a GCHandle.
	/// </summary>
	public static void mDiaUninitialize()
	{
		// The sessions' managed halves go with the data source
		foreach (GCHandle Session in DiaSessions)
		{
			// GCHandle is a struct wrapping the handle value, so Free on the loop copy releases
			// the same underlying handle that the list entry names.
			Session.Free();
		}
		// Clearing prevents a second call from freeing the same handles again.
		DiaSessions.Clear();
		// With the source gone, mCreateDiaSession returns null until mDiaInitialize runs again.
		DiaDataSource = null;
	}

	// The DIA data source between mDiaInitialize and mDiaUninitialize, and the sessions it opened
	private static Dia.DiaSource DiaDataSource;
	/// <summary>
	/// Every handle allocated by mCreateDiaSession is added here. It is the only record that lets
	/// mDiaUninitialize free them, since the native side holds just the raw value.
	/// </summary>
	private static System.Collections.Generic.List<GCHandle> DiaSessions = new System.Collections.Generic.List<GCHandle>();

	public static void* mCreateDiaSession(char* fileName, char* searchPath, UInt64 loadAddress)
	{
		// A session over the PDB the image names; null where none is found. The CDiaSession block
		// holds the GCHandle of the managed session in its first eight bytes.
		Dia.DiaSession Session = null;
		// Normal-type handle, so the session stays alive while only native memory refers to it.
		GCHandle Handle;
		CDiaSession* pSession = null;

		// Only IOException is caught. Any other exception from loading or opening the session
		// reaches the caller.
		try
		{
			// The null check comes first and short-circuits, so no load is tried without a source.
			// A null searchPath is passed on as a null string, and new string(char*) reads each
			// argument up to its NUL.
			if (DiaDataSource == null || !DiaDataSource.loadDataForExe(new string(fileName), searchPath != null ? new string(searchPath) : null))
			{
				return null;
			}
			// Opened only after a successful load, so the session covers that file's debug data.
			Session = DiaDataSource.openSession();
		}
		catch (System.IO.IOException)
		{
			return null;
		}
		// Set before the handle exists, so a caller never sees the session without its load
		// address.
		Session.loadAddress = loadAddress;
		// Pins nothing. It only roots the object, so the session may move in memory but will not
		// be collected.
		Handle = GCHandle.Alloc(Session);
		// Recorded at once, so mDiaUninitialize can free it even if the caller never hands the
		// block back.
		DiaSessions.Add(Handle);
		// Sized to CDiaSession, but only the handle in its first eight bytes is written here.
		pSession = (CDiaSession*)@new((ulong)sizeof(CDiaSession));
		*(IntPtr*)pSession = GCHandle.ToIntPtr(Handle);
		return pSession;
	}

	/// <summary>
	/// Replaces any earlier source without freeing the handles already in DiaSessions. Those
	/// handles are freed only by mDiaUninitialize. It always returns 0.
	/// </summary>
	public static int mDiaInitialize()
	{
		DiaDataSource = new Dia.DiaSource();
		return 0;
	}

	/// <summary>
	/// C runtime fill of count bytes with the low byte of value. It returns destination.
	/// </summary>
	[DllImport("msvcrt.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* memset(void* destination, int value, UInt64 count);

	/// <summary>
	/// Unsigned 64-bit form of wcstoul, with the same end and radix behaviour.
	/// </summary>
	[DllImport("msvcrt.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static UInt64 _wcstoui64(char* text, char** end, int radix);

	/// <summary>
	/// A caller walks a method body by calling this repeatedly with the same offset until it
	/// returns -1. text must hold the mnemonic, a space, the operand and a NUL; a switch with many
	/// cases makes that long.
	/// </summary>
	public static int IlDisassemble(uint* offset, uint* codeSize, byte* code, char* text, uint* opcode, uint* operand, uint* operandSize, uint* instructionSize, uint* flags)
	{
		// Decodes the instruction at offset and moves offset past it. text gets the mnemonic and
		// the operand (branches as IL_ offsets, tokens in hex); flags the operand's kind. Returns
		// the instruction type (1 branch, 2 call, 3 return, 0 any other), -1 past the code.
		byte* p = code + *offset;
		// Stays null when the opcode has no table entry, which selects the fallback name below.
		string Name = null;
		string Operand = "";
		// Its numeric value is also what ends up in flags, so the IlOperand values are visible to
		// callers.
		IlOperand Kind = IlOperand.None;
		// Kept because relative branch targets are measured from the instruction's start plus its
		// full length.
		uint Start = *offset;
		// Opcode length: 1, or 2 after the 0xFE prefix. Operand bytes are added at the end.
		uint Size = 1u;

		// Checked before any read, so a walk stops at codeSize. An instruction whose operand runs
		// past codeSize is not checked here.
		if (*offset >= *codeSize)
		{
			return -1;
		}
		*opcode = p[0];
		// Two-byte opcodes are folded into one value. FE 01 becomes 0xFE01, which is also the key
		// used in IlOperands and IlInstructionType.
		if (p[0] == 0xFE)
		{
			*opcode = 0xFE00u | p[1];
			Size = 2u;
			// The second byte indexes the two-byte table. Values beyond it give null rather than
			// an exception.
			Name = p[1] < IlTwoByteOpCodes.Length ? IlTwoByteOpCodes[p[1]] : null;
		}
		else if (p[0] < IlOneByteOpCodes.Length)
		{
			Name = IlOneByteOpCodes[p[0]];
		}
		// X2 is only a minimum width, so a two-byte code prints all four digits, as "unused
		// 0xFE30" for 0xFE30.
		if (Name == null)
		{
			Name = "unused 0x" + (*opcode).ToString("X2");
		}
		// An opcode missing from the map sets Kind to default(IlOperand), replacing the None set
		// above.
		IlOperands.TryGetValue(*opcode, out Kind);
		// p now points at the operand. Each case reads it with an unaligned pointer cast, which
		// x86 and x64 allow.
		p += Size;
		*operand = 0u;
		*operandSize = 0u;

		switch (Kind)
		{
			// Sign-extended. A byte 0xFF gives operand 0xFFFFFFFF and the text "-1".
			case IlOperand.Int8:
				*operand = (uint)(sbyte)p[0];
				Operand = ((sbyte)p[0]).ToString();
				*operandSize = 1u;
				break;
			// Unsigned, so 0xFF stays 255.
			case IlOperand.Var8:
				*operand = p[0];
				Operand = p[0].ToString();
				*operandSize = 1u;
				break;
			case IlOperand.Var16:
				*operand = *(ushort*)p;
				Operand = (*(ushort*)p).ToString();
				*operandSize = 2u;
				break;
			// operand keeps the raw bits, while the text is signed. Bytes FF FF FF FF give operand
			// 0xFFFFFFFF and the text "-1".
			case IlOperand.Int32:
				*operand = *(uint*)p;
				Operand = (*(int*)p).ToString();
				*operandSize = 4u;
				break;
			// operand is a uint and holds just the low 32 bits; the text shows the full 64-bit
			// value.
			case IlOperand.Int64:
				*operand = *(uint*)p;
				Operand = (*(long*)p).ToString();
				*operandSize = 8u;
				break;
			// operand stays 0 for floats. "R" with the invariant culture gives round-trip text
			// with a '.' separator in every locale.
			case IlOperand.Float32:
				Operand = (*(float*)p).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
				*operandSize = 4u;
				break;
			case IlOperand.Float64:
				Operand = (*(double*)p).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
				*operandSize = 8u;
				break;
			// Relative to the next instruction. A br.s at 0x10 with byte 0x05 targets 0x10 + 1 + 1
			// + 5 = 0x17, giving "IL_0017". Byte 0xFE (-2) targets itself.
			case IlOperand.Branch8:
				*operand = (uint)(Start + Size + 1 + (sbyte)p[0]);
				Operand = "IL_" + (*operand).ToString("x4");
				*operandSize = 1u;
				break;
			// A 4-byte offset at 0x20 of 0x100 gives 0x20 + 1 + 4 + 0x100 = 0x125, which is
			// "IL_0125".
			case IlOperand.Branch32:
				*operand = (uint)(Start + Size + 4 + *(int*)p);
				Operand = "IL_" + (*operand).ToString("x4");
				*operandSize = 4u;
				break;
			// Printed as eight uppercase digits, so 0x0A000012 appears as "0x0A000012".
			case IlOperand.Token:
				*operand = *(uint*)p;
				Operand = "0x" + (*operand).ToString("X8");
				*operandSize = 4u;
				break;
			case IlOperand.Switch:
				// The count, then an offset for each case from the end of the instruction
				uint Count = *(uint*)p;
				// A switch at 0x30 with Count 2 ends at 0x30 + 1 + 4 + 8 = 0x3D. Offsets 0 and 6
				// then give "(IL_003d, IL_0043)".
				uint Next = Start + Size + 4u + 4u * Count;
				// Count 0 gives an empty array, so the text is "()".
				string[] Targets = new string[Count];
				for (uint i = 0; i < Count; i++)
				{
					Targets[i] = "IL_" + ((uint)(Next + ((int*)(p + 4))[i])).ToString("x4");
				}
				*operand = Count;
				Operand = "(" + string.Join(", ", Targets) + ")";
				*operandSize = 4u + 4u * Count;
				break;
		}

		// Adds the operand length, so offset lands on the next opcode. Kinds with no case add
		// nothing.
		Size += *operandSize;
		*instructionSize = Size;
		*flags = (uint)Kind;
		*offset += Size;

		// No space is added when there is no operand, so a bare mnemonic is copied as it is.
		string Text = Operand.Length > 0 ? Name + " " + Operand : Name;
		// The copy stops only at Text.Length, so the caller's buffer size is not checked here.
		for (int i = 0; i < Text.Length; i++)
		{
			*text++ = Text[i];
		}
		*text = '\0';
		return (int)IlInstructionType(*opcode);
	}

	/// <summary>
	/// Reads header bytes in place with unaligned casts. The fat form needs 12 readable bytes at
	/// header.
	/// </summary>
	public static int GetMethodHeaderInfo(void* header, uint* flags, uint* headerSize, uint* maxStack, uint* codeSize, uint* localVarSignatureToken, uint* extraSections)
	{
		// ECMA-335 II.25.4: a tiny header is one byte (type 2, the code size in the upper six
		// bits); a fat one (type 3) holds 12 bits of flags and its size in dwords, then MaxStack,
		// CodeSize and LocalVarSigTok. Returns 1 for tiny, 2 for fat, 0 for neither.
		byte* p = (byte*)header;

		*localVarSignatureToken = 0u;
		*extraSections = 0u;
		// The low two bits select the format. Values 0 and 1 fall to default.
		switch (p[0] & 3)
		{
			// Tiny example: byte 0x1A has low bits 2 and a code size of 0x1A >> 2 = 6. MaxStack is
			// fixed at 8 and there are no locals.
			case 2:
				*flags = 2u;
				*headerSize = 1u;
				*maxStack = 8u;
				*codeSize = (uint)(p[0] >> 2);
				return 1;
			// Fat example: first ushort 0x3013 gives flags 0x013 and a header of 3 dwords, which
			// is 12 bytes. With 0x301B, extraSections becomes 8 rather than 1, so callers should
			// test it as nonzero.
			case 3:
				*flags = *(ushort*)p & 0x0FFFu;
				*headerSize = (uint)(*(ushort*)p >> 12) * 4u;
				*maxStack = *(ushort*)(p + 2);
				*codeSize = *(uint*)(p + 4);
				*localVarSignatureToken = *(uint*)(p + 8);
				// CorILMethod_MoreSects
				*extraSections = *flags & 8u;
				return 2;
			// Only the local token and extraSections have been set. The other out-values keep
			// whatever the caller put there.
			default:
				return 0;
		}
	}

	/// <summary>
	/// Win32 returns the low 32 bits of the file size and writes the high 32 through fileSizeHigh.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint GetFileSize(void* file, uint* fileSizeHigh);

	/// <summary>
	/// The Enum* imports each fill a caller tokens array whose capacity is maxTokens, and each
	/// returns a uint.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumExportedTypes(IMetaDataAssemblyImport* assemblyImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumManifestResources(IMetaDataAssemblyImport* assemblyImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumFiles(IMetaDataAssemblyImport* assemblyImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumUserStrings(IMetaDataImport* metaDataImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumTypeSpecs(IMetaDataImport* metaDataImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumSignatures(IMetaDataImport* metaDataImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumModuleRefs(IMetaDataImport* metaDataImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumAssemblyRefs(IMetaDataAssemblyImport* assemblyImport, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumTypeDefs(IMetaDataImport* metaDataImport, uint* tokens, uint maxTokens);

	/// <summary>
	/// Filtered by owning token and action.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumPermissionSets(IMetaDataImport* metaDataImport, uint token, uint action, uint* tokens, uint maxTokens);

	/// <summary>
	/// Writes the assembly token that GetAssemblyProperties takes.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int GetAssemblyFromScope(IMetaDataAssemblyImport* assemblyImport, uint* token);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumTypeRefs(IMetaDataImport* metaDataImport, uint* tokens, uint maxTokens);

	/// <summary>
	/// Scoped to one type. The returned tokens are what GetInterfaceImplProperties takes.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumInterfaceImpls(IMetaDataImport* metaDataImport, uint typeDef, uint* tokens, uint maxTokens);

	/// <summary>
	/// Fills two parallel arrays. bodies[i] and declarations[i] form one pair, and both arrays must
	/// hold maxTokens entries.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumMethodImpls(IMetaDataImport* metaDataImport, uint typeDef, uint* bodies, uint* declarations, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumEvents(IMetaDataImport* metaDataImport, uint typeDef, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumProperties(IMetaDataImport* metaDataImport, uint typeDef, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumMethods(IMetaDataImport* metaDataImport, uint typeDef, uint* tokens, uint maxTokens);

	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumFields(IMetaDataImport* metaDataImport, uint typeDef, uint* tokens, uint maxTokens);

	/// <summary>
	/// Scoped by the parent token.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumMemberRefs(IMetaDataImport* metaDataImport, uint parent, uint* tokens, uint maxTokens);

	/// <summary>
	/// The token and type arguments narrow which attributes are listed.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumCustomAttributes(IMetaDataImport* metaDataImport, uint token, uint type, uint* tokens, uint maxTokens);

	/// <summary>
	/// Lists the semantics for one method token.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumMethodSemantics(IMetaDataImport* metaDataImport, uint method, uint* tokens, uint maxTokens);

	/// <summary>
	/// Its tokens feed GetParameterProperties.
	/// </summary>
	[DllImport("PEBrowse64Helper.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint EnumParams(IMetaDataImport* metaDataImport, uint method, uint* tokens, uint maxTokens);

	/// <summary>
	/// Win32 thread-local error code from the most recent failing call.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint GetLastError();

	[DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int CloseHandle(void* handle);

	[DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int UnmapViewOfFile(void* baseAddress);

	/// <summary>
	/// Maps part of a mapping object. The 64-bit offset is split into high and low halves, and a
	/// byte count of 0 maps to the end.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* MapViewOfFile(void* fileMapping, uint desiredAccess, uint fileOffsetHigh, uint fileOffsetLow, UInt64 bytesToMap);

	/// <summary>
	/// With both maximum-size halves 0, the mapping takes the file's current size.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* CreateFileMappingW(void* file, _SECURITY_ATTRIBUTES* attributes, uint protect, uint maximumSizeHigh, uint maximumSizeLow, char* name);

	/// <summary>
	/// Opens or creates a file from a NUL-terminated UTF-16 path and returns a raw handle, which
	/// CloseHandle releases.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* CreateFileW(char* fileName, uint desiredAccess, uint shareMode, _SECURITY_ATTRIBUTES* securityAttributes, uint creationDisposition, uint flagsAndAttributes, void* templateFile);

	/// <summary>
	/// Windows Forms needs a single-threaded apartment for COM-based features such as the clipboard
	/// and common dialogs.
	/// </summary>
	[STAThread]
	internal static int Main(string[] args)
	{
		// Both settings must come before any window is created, so they precede Run.
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		// Blocks here until MainForm closes. The exit code is always 0.
		Application.Run(new PEBrowse64.MainForm());
		return 0;
	}
}
