using System;

/// <summary>
/// The helper's walks of the import, delay-import, base-relocation and resource directories that
/// its m* members share.
/// </summary>
internal partial class Module1
{
	internal unsafe static int CompareNames(sbyte* first, sbyte* second)
	{
		while (*first != 0 && *first == *second)
		{
			first++;
			second++;
		}
		return *(byte*)first - *(byte*)second;
	}

	/// <summary>
	/// The descriptor at index of the import (directory 1, five uints each) or delay-import
	/// (directory 13, eight uints each) directory, which holds count of them; null outside.
	/// </summary>
	internal unsafe static uint* ImportDescriptor(CPEBrowse64Helper* helper, int directory, int size, int index, ulong count)
	{
		uint* descriptor = (uint*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, directory), null);
		if (descriptor == null || index < 0 || (ulong)index >= count)
		{
			return null;
		}
		return descriptor + size * index;
	}

	/// <summary>
	/// Fills items from an import lookup table of 64-bit thunks, up to its zero entry: an ordinal
	/// where the high bit is set, else the RVA of a hint and a name. Returns how many it filled.
	/// </summary>
	internal unsafe static uint FillImportItems(CPEBrowse64Helper* helper, _IMPORT_ITEM* items, uint ArraySize, uint lookupRVA, uint iatRVA)
	{
		ulong* thunk = (ulong*)GetPointerFromRVA(helper, lookupRVA, null);
		uint used = 0;
		for (; thunk != null && *thunk != 0uL && used < ArraySize; thunk++, used++)
		{
			items[used].ThunkValue = *thunk;
			items[used].IATAddressRVA = iatRVA + 8 * used;
			if ((*thunk & 0x8000000000000000uL) != 0)
			{
				items[used].Name = null;
				items[used].Hint = 0;
				items[used].Ordinal = (uint)(*thunk & 0xFFFF);
			}
			else
			{
				byte* hintName = (byte*)GetPointerFromRVA(helper, (uint)*thunk, null);
				items[used].Ordinal = 0;
				items[used].Hint = hintName != null ? *(ushort*)hintName : (ushort)0;
				items[used].Name = hintName != null ? (sbyte*)(hintName + 2) : null;
			}
		}
		return used;
	}

	/// <summary>
	/// A delay-load descriptor holds RVAs when its first attribute bit is set, else addresses.
	/// </summary>
	internal unsafe static uint DelayImportRVA(CPEBrowse64Helper* helper, uint* descriptor, uint value)
	{
		if ((descriptor[0] & 1) != 0 || value == 0)
		{
			return value;
		}
		return (uint)(value - GetOptionalHeader(helper)->ImageBase);
	}

	/// <summary>
	/// Walks the base relocation blocks (VirtualAddress, SizeOfBlock, then 16-bit entries of type
	/// and offset), leaving out the padding entries; fills at most ArraySize items and returns how
	/// many there are.
	/// </summary>
	internal unsafe static ulong WalkBaseRelocations(CPEBrowse64Helper* helper, _BASE_RELOCATION_ITEM* items, uint ArraySize, uint* sizeUsed)
	{
		uint offset = 0;
		uint size = GetDataDirectorySize(helper, Constants.DataBaseRelocDirectory);
		uint start = GetDataDirectoryVirtualAddress(helper, Constants.DataBaseRelocDirectory);
		ulong count = 0uL;
		*sizeUsed = 0;
		while (offset + 8 <= size)
		{
			uint* block = (uint*)GetPointerFromRVA(helper, start + offset, null);
			if (block == null || block[1] < 8)
			{
				break;
			}
			ushort* entry = (ushort*)(block + 2);
			for (uint i = 0; i < (block[1] - 8) / 2; i++, entry++)
			{
				if ((*entry >> 12) == 0)
				{
					continue;
				}
				if (*sizeUsed < ArraySize)
				{
					items[*sizeUsed].RVA = block[0] + (uint)(*entry & 0x0FFF);
					items[*sizeUsed].Type = (ushort)(*entry >> 12);
					(*sizeUsed)++;
				}
				count++;
			}
			offset += block[1];
		}
		return count;
	}

	/// <summary>
	/// Offsets in the resource tree count from the start of the resource directory.
	/// </summary>
	internal unsafe static _IMAGE_RESOURCE_DIRECTORY* ResourceDirectoryAt(CPEBrowse64Helper* helper, uint offset)
	{
		byte* root = (byte*)GetPointerFromRVA(helper, GetDataDirectoryVirtualAddress(helper, Constants.DataResourceDirectory), null);
		return (_IMAGE_RESOURCE_DIRECTORY*)(root + (offset & 0x7FFFFFFFu));
	}

	/// <summary>
	/// A name field with the high bit set leads to a counted UTF-16 string, copied into name (at
	/// most 63 characters) with 0xFFFFFFFF returned; otherwise it is an id and name is left empty.
	/// </summary>
	internal unsafe static uint ResourceNameOrId(CPEBrowse64Helper* helper, uint value, char* name)
	{
		name[0] = '\0';
		if ((value & 0x80000000u) == 0)
		{
			return value;
		}
		ushort* text = (ushort*)ResourceDirectoryAt(helper, value);
		int length = Math.Min((int)text[0], 63);
		for (int i = 0; i < length; i++)
		{
			name[i] = (char)text[i + 1];
		}
		name[length] = '\0';
		return 0xFFFFFFFFu;
	}
}
