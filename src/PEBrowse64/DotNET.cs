/*
 * Parses the ECMA-335 metadata of a managed PE image and turns metadata tokens into readable
 * names. ReadDotNETMetadata follows the CLR header to the metadata root and records where the
 * tables stream and the string, user string and blob heaps sit. It then stores every table's row
 * count and the heap index widths, and walks each table's rows to learn where the table starts and
 * how wide its rows are. Column widths come from MetaDataSchema through ColumnSize, and many of
 * them depend on the row counts of other tables, so every count must be set before any table is
 * walked. GetRecord, GetColumn and the GetDotNETTokenName overloads then read records on demand
 * through the same pHelper image handle, following coded indexes and signatures back into other
 * tables.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.Security.Policy;
namespace PEBrowse64
{
	public partial class DotNET : IDisposable
	{
		private class MetaDataTableItem
		{
			/// <summary>
			/// A single bit, 1 shifted left by the table number; TableNumber turns it back, so
			/// 1&lt;&lt;39 stands for table 0x27.
			/// </summary>
			public ulong TableMask;

			/// <summary>
			/// Rows in the table, taken by position from the count array that follows the tables
			/// stream header.
			/// </summary>
			public uint RecordCount;

			/// <summary>
			/// Byte offset of row 1 from the tables stream header, not an RVA; GetRecord adds it to
			/// the stream's address. It stays 0 until ReadDotNETMetadata fills it, and
			/// GetTableOffsetAndCount treats 0 as not found.
			/// </summary>
			public uint FirstRecordOffset;

			/// <summary>
			/// Width of one row in bytes, the sum of ColumnSize over the table's schema columns as
			/// measured by FindNextTableOffset.
			/// </summary>
			public uint RecordSize;
		}

		/// <summary>
		/// Row counts, one per table, set by SetRecordCount while the tables stream header is read
		/// and zeroed by ResetTableCounts. They decide whether each RID column and coded index
		/// column is 2 or 4 bytes wide, so one stale count shifts every later column of the
		/// affected rows.
		/// </summary>
		private uint ModuleCount = 0u;

		private uint TypeRefCount = 0u;

		private uint TypeDefCount = 0u;

		private uint FieldPtrCount = 0u;

		private uint FieldCount = 0u;

		private uint MethodPtrCount = 0u;

		private uint MethodCount = 0u;

		private uint ParamPtrCount = 0u;

		private uint ParamCount = 0u;

		private uint InterfaceImplCount = 0u;

		private uint MemberRefCount = 0u;

		private uint ConstantCount = 0u;

		private uint CustomAttributeCount = 0u;

		private uint FieldMarshalCount = 0u;

		private uint DeclSecurityCount = 0u;

		private uint ClassLayoutCount = 0u;

		private uint FieldLayoutCount = 0u;

		private uint StandAloneSigCount = 0u;

		private uint EventMapCount = 0u;

		private uint EventPtrCount = 0u;

		private uint EventCount = 0u;

		private uint PropertyMapCount = 0u;

		private uint PropertyPtrCount = 0u;

		private uint PropertyCount = 0u;

		private uint MethodSemanticsCount = 0u;

		private uint MethodImplCount = 0u;

		private uint ModuleRefCount = 0u;

		private uint TypeSpecCount = 0u;

		private uint ImplMapCount = 0u;

		private uint FieldRVACount = 0u;

		private uint ENCMapCount = 0u;

		private uint ENCLogCount = 0u;

		private uint AssemblyCount = 0u;

		private uint AssemblyProcessorCount = 0u;

		private uint AssemblyOSCount = 0u;

		private uint AssemblyRefCount = 0u;

		private uint AssemblyRefProcessorCount = 0u;

		private uint AssemblyRefOSCount = 0u;

		private uint FileCount = 0u;

		private uint ExportedTypeCount = 0u;

		private uint ManifestResourceCount = 0u;

		private uint NestedClassCount = 0u;

		private uint GenericParamCount = 0u;

		private uint MethodSpecCount = 0u;

		private uint GenericParamConstraintCount = 0u;

		/// <summary>
		/// Set from HeapSizes flag 1: String columns hold 4-byte #Strings indexes instead of 2-byte
		/// ones.
		/// </summary>
		private bool bLargeStringOffset = false;

		/// <summary>
		/// HeapSizes flag 2: Guid columns are 4 bytes wide.
		/// </summary>
		private bool bLargeGUIDOffset = false;

		/// <summary>
		/// HeapSizes flag 4: Blob columns are 4 bytes wide.
		/// </summary>
		private bool bLargeBlobOffset = false;

		/// <summary>
		/// Holds the RVA of the #Strings stream, the metadata root's RVA plus the stream's offset;
		/// GetHeapString turns it into an address with mImageRvaToVa.
		/// </summary>
		private ulong DotNETStringHeapOffset = 0uL;

		/// <summary>
		/// RVA of the #Blob stream; naming a TypeSpec adds its Signature column value to this
		/// stream's address.
		/// </summary>
		private ulong DotNETBlobHeapOffset = 0uL;

		/// <summary>
		/// RVA of the tables stream, '#~' or '#-'; every FirstRecordOffset is relative to it, and
		/// ReadDotNETMetadata stops with false while it is still 0.
		/// </summary>
		private ulong DotNETMetadataHeapOffset = 0uL;

		/// <summary>
		/// RVA of the #US stream, read by GetUserString for tokens whose high byte marks a user
		/// string.
		/// </summary>
		private ulong DotNETUserStringHeapOffset = 0uL;

		/// <summary>
		/// MetaDataTableItem entries in ascending bit order, which is also the order the tables'
		/// rows follow in the stream; every lookup scans it linearly by TableMask.
		/// </summary>
		private ArrayList DotNETMetadataTablesList = new ArrayList();

		/// <summary>
		/// Has nothing to release; Dispose(true) calls it.
		/// </summary>
		private void Class_Terminate()
		{
		}

		/// <summary>
		/// Whether String columns are 4 bytes wide, as set by the last ReadDotNETMetadata.
		/// </summary>
		public bool LargeStringOffset()
		{
			return this.bLargeStringOffset;
		}

		public bool LargeGUIDOffset()
		{
			return this.bLargeGUIDOffset;
		}

		public bool LargeBlobOffset()
		{
			return this.bLargeBlobOffset;
		}

		/// <summary>
		/// Stores Count in the field for the table whose bit is Mask. Mask must be exactly one bit,
		/// from 1 up to 1&lt;&lt;44; any other value, including several bits at once, matches no
		/// case and is ignored.
		/// </summary>
		public void SetRecordCount(ulong Mask, uint Count)
		{
			switch (Mask)
			{
			case 1uL:
				this.ModuleCount = Count;
				break;
			case 2uL:
				this.TypeRefCount = Count;
				break;
			case 4uL:
				this.TypeDefCount = Count;
				break;
			case 8uL:
				this.FieldPtrCount = Count;
				break;
			case 16uL:
				this.FieldCount = Count;
				break;
			case 32uL:
				this.MethodPtrCount = Count;
				break;
			case 64uL:
				this.MethodCount = Count;
				break;
			case 128uL:
				this.ParamPtrCount = Count;
				break;
			case 256uL:
				this.ParamCount = Count;
				break;
			case 512uL:
				this.InterfaceImplCount = Count;
				break;
			case 1024uL:
				this.MemberRefCount = Count;
				break;
			case 2048uL:
				this.ConstantCount = Count;
				break;
			case 4096uL:
				this.CustomAttributeCount = Count;
				break;
			case 8192uL:
				this.FieldMarshalCount = Count;
				break;
			case 16384uL:
				this.DeclSecurityCount = Count;
				break;
			case 32768uL:
				this.ClassLayoutCount = Count;
				break;
			case 65536uL:
				this.FieldLayoutCount = Count;
				break;
			case 131072uL:
				this.StandAloneSigCount = Count;
				break;
			case 262144uL:
				this.EventMapCount = Count;
				break;
			case 524288uL:
				this.EventPtrCount = Count;
				break;
			case 1048576uL:
				this.EventCount = Count;
				break;
			case 2097152uL:
				this.PropertyMapCount = Count;
				break;
			case 4194304uL:
				this.PropertyPtrCount = Count;
				break;
			case 8388608uL:
				this.PropertyCount = Count;
				break;
			case 16777216uL:
				this.MethodSemanticsCount = Count;
				break;
			case 33554432uL:
				this.MethodImplCount = Count;
				break;
			case 67108864uL:
				this.ModuleRefCount = Count;
				break;
			case 134217728uL:
				this.TypeSpecCount = Count;
				break;
			case 268435456uL:
				this.ImplMapCount = Count;
				break;
			case 536870912uL:
				this.FieldRVACount = Count;
				break;
			case 1073741824uL:
				this.ENCMapCount = Count;
				break;
			case 2147483648uL:
				this.ENCLogCount = Count;
				break;
			case 4294967296uL:
				this.AssemblyCount = Count;
				break;
			case 8589934592uL:
				this.AssemblyProcessorCount = Count;
				break;
			case 17179869184uL:
				this.AssemblyOSCount = Count;
				break;
			case 34359738368uL:
				this.AssemblyRefCount = Count;
				break;
			case 68719476736uL:
				this.AssemblyRefProcessorCount = Count;
				break;
			case 137438953472uL:
				this.AssemblyRefOSCount = Count;
				break;
			case 274877906944uL:
				this.FileCount = Count;
				break;
			case 549755813888uL:
				this.ExportedTypeCount = Count;
				break;
			case 1099511627776uL:
				this.ManifestResourceCount = Count;
				break;
			case 2199023255552uL:
				this.NestedClassCount = Count;
				break;
			case 4398046511104uL:
				this.GenericParamCount = Count;
				break;
			case 8796093022208uL:
				this.MethodSpecCount = Count;
				break;
			case 17592186044416uL:
				this.GenericParamConstraintCount = Count;
				break;
			}
		}

		/// <summary>
		/// Finds the list item for TableMask and copies its first-row offset and row count. Both
		/// come back 0 when the table is absent, and the result is true only when both are nonzero,
		/// so an item whose offset was never filled still counts as missing.
		/// </summary>
		private bool GetTableOffsetAndCount(ulong TableMask, ref uint Offset, ref uint Count)
		{
			Offset = 0u;
			Count = 0u;
			foreach (DotNET.MetaDataTableItem metaDataTableItem in this.DotNETMetadataTablesList)
			{
				if (metaDataTableItem.TableMask == TableMask)
				{
					Offset = metaDataTableItem.FirstRecordOffset;
					Count = metaDataTableItem.RecordCount;
					break;
				}
			}
			return Offset > 0u && Count > 0u;
		}

		/// <summary>
		/// Reads back the count stored by SetRecordCount; an unknown or multi-bit mask gives 0,
		/// which AdvanceToToken and FindNextTableOffset treat as an empty table.
		/// </summary>
		public uint GetTableRecordCount(ulong Mask)
		{
			switch (Mask)
			{
			case 1uL:
				return this.ModuleCount;
			case 2uL:
				return this.TypeRefCount;
			case 4uL:
				return this.TypeDefCount;
			case 8uL:
				return this.FieldPtrCount;
			case 16uL:
				return this.FieldCount;
			case 32uL:
				return this.MethodPtrCount;
			case 64uL:
				return this.MethodCount;
			case 128uL:
				return this.ParamPtrCount;
			case 256uL:
				return this.ParamCount;
			case 512uL:
				return this.InterfaceImplCount;
			case 1024uL:
				return this.MemberRefCount;
			case 2048uL:
				return this.ConstantCount;
			case 4096uL:
				return this.CustomAttributeCount;
			case 8192uL:
				return this.FieldMarshalCount;
			case 16384uL:
				return this.DeclSecurityCount;
			case 32768uL:
				return this.ClassLayoutCount;
			case 65536uL:
				return this.FieldLayoutCount;
			case 131072uL:
				return this.StandAloneSigCount;
			case 262144uL:
				return this.EventMapCount;
			case 524288uL:
				return this.EventPtrCount;
			case 1048576uL:
				return this.EventCount;
			case 2097152uL:
				return this.PropertyMapCount;
			case 4194304uL:
				return this.PropertyPtrCount;
			case 8388608uL:
				return this.PropertyCount;
			case 16777216uL:
				return this.MethodSemanticsCount;
			case 33554432uL:
				return this.MethodImplCount;
			case 67108864uL:
				return this.ModuleRefCount;
			case 134217728uL:
				return this.TypeSpecCount;
			case 268435456uL:
				return this.ImplMapCount;
			case 536870912uL:
				return this.FieldRVACount;
			case 1073741824uL:
				return this.ENCMapCount;
			case 2147483648uL:
				return this.ENCLogCount;
			case 4294967296uL:
				return this.AssemblyCount;
			case 8589934592uL:
				return this.AssemblyProcessorCount;
			case 17179869184uL:
				return this.AssemblyOSCount;
			case 34359738368uL:
				return this.AssemblyRefCount;
			case 68719476736uL:
				return this.AssemblyRefProcessorCount;
			case 137438953472uL:
				return this.AssemblyRefOSCount;
			case 274877906944uL:
				return this.FileCount;
			case 549755813888uL:
				return this.ExportedTypeCount;
			case 1099511627776uL:
				return this.ManifestResourceCount;
			case 2199023255552uL:
				return this.NestedClassCount;
			case 4398046511104uL:
				return this.GenericParamCount;
			case 8796093022208uL:
				return this.MethodSpecCount;
			case 17592186044416uL:
				return this.GenericParamConstraintCount;
			default:
				return 0u;
			}
		}

		/// <summary>
		/// True when the table at Mask has more than 65535 rows, the point where a plain row index
		/// no longer fits in 2 bytes, so every RID column pointing into it becomes 4 bytes. Unknown
		/// masks give false, so 2 bytes.
		/// </summary>
		public bool LargeRID(ulong Mask)
		{
			switch (Mask)
			{
			case 1uL:
				return this.ModuleCount > 65535u;
			case 2uL:
				return this.TypeRefCount > 65535u;
			case 4uL:
				return this.TypeDefCount > 65535u;
			case 8uL:
				return this.FieldPtrCount > 65535u;
			case 16uL:
				return this.FieldCount > 65535u;
			case 32uL:
				return this.MethodPtrCount > 65535u;
			case 64uL:
				return this.MethodCount > 65535u;
			case 128uL:
				return this.ParamPtrCount > 65535u;
			case 256uL:
				return this.ParamCount > 65535u;
			case 512uL:
				return this.InterfaceImplCount > 65535u;
			case 1024uL:
				return this.MemberRefCount > 65535u;
			case 2048uL:
				return this.ConstantCount > 65535u;
			case 4096uL:
				return this.CustomAttributeCount > 65535u;
			case 8192uL:
				return this.FieldMarshalCount > 65535u;
			case 16384uL:
				return this.DeclSecurityCount > 65535u;
			case 32768uL:
				return this.ClassLayoutCount > 65535u;
			case 65536uL:
				return this.FieldLayoutCount > 65535u;
			case 131072uL:
				return this.StandAloneSigCount > 65535u;
			case 262144uL:
				return this.EventMapCount > 65535u;
			case 524288uL:
				return this.EventPtrCount > 65535u;
			case 1048576uL:
				return this.EventCount > 65535u;
			case 2097152uL:
				return this.PropertyMapCount > 65535u;
			case 4194304uL:
				return this.PropertyPtrCount > 65535u;
			case 8388608uL:
				return this.PropertyCount > 65535u;
			case 16777216uL:
				return this.MethodSemanticsCount > 65535u;
			case 33554432uL:
				return this.MethodImplCount > 65535u;
			case 67108864uL:
				return this.ModuleRefCount > 65535u;
			case 134217728uL:
				return this.TypeSpecCount > 65535u;
			case 268435456uL:
				return this.ImplMapCount > 65535u;
			case 536870912uL:
				return this.FieldRVACount > 65535u;
			case 1073741824uL:
				return this.ENCMapCount > 65535u;
			case 2147483648uL:
				return this.ENCLogCount > 65535u;
			case 4294967296uL:
				return this.AssemblyCount > 65535u;
			case 8589934592uL:
				return this.AssemblyProcessorCount > 65535u;
			case 17179869184uL:
				return this.AssemblyOSCount > 65535u;
			case 34359738368uL:
				return this.AssemblyRefCount > 65535u;
			case 68719476736uL:
				return this.AssemblyRefProcessorCount > 65535u;
			case 137438953472uL:
				return this.AssemblyRefOSCount > 65535u;
			case 274877906944uL:
				return this.FileCount > 65535u;
			case 549755813888uL:
				return this.ExportedTypeCount > 65535u;
			case 1099511627776uL:
				return this.ManifestResourceCount > 65535u;
			case 2199023255552uL:
				return this.NestedClassCount > 65535u;
			case 4398046511104uL:
				return this.GenericParamCount > 65535u;
			case 8796093022208uL:
				return this.MethodSpecCount > 65535u;
			case 17592186044416uL:
				return this.GenericParamConstraintCount > 65535u;
			default:
				return false;
			}
		}

		/// <summary>
		/// A TypeDefOrRef coded index spends 2 tag bits on TypeDef, TypeRef and TypeSpec, leaving
		/// 14 bits for the row, so it needs 4 bytes once any of those tables exceeds 16383 rows.
		/// Example: 20000 TypeRef rows make it true however few TypeDefs there are.
		/// </summary>
		public bool LargeTypeDefOrRefToken()
		{
			if (this.TypeDefCount <= 16383u)
			{
				if (this.TypeRefCount <= 16383u)
				{
					return this.TypeSpecCount > 16383u;
				}
			}
			return true;
		}

		/// <summary>
		/// HasConstant uses 2 tag bits over Field, Param and Property, so each of them may have up
		/// to 16383 rows before the index grows to 4 bytes.
		/// </summary>
		public bool LargeHasConstantToken()
		{
			if (this.FieldCount <= 16383u)
			{
				if (this.ParamCount <= 16383u)
				{
					return this.PropertyCount > 16383u;
				}
			}
			return true;
		}

		/// <summary>
		/// HasCustomAttribute tags 22 tables with 5 bits, leaving 11 bits for the row, so any of
		/// these tables above 2047 rows makes the index 4 bytes. The nesting only chains the
		/// checks, returning true at the first table over the limit.
		/// </summary>
		public bool LargeHasCustomAttributeToken()
		{
			if (this.MethodCount <= 2047u)
			{
				if (this.FieldCount <= 2047u)
				{
					if (this.TypeRefCount <= 2047u)
					{
						if (this.TypeDefCount <= 2047u)
						{
							if (this.ParamCount <= 2047u)
							{
								if (this.InterfaceImplCount <= 2047u)
								{
									if (this.MemberRefCount <= 2047u)
									{
										if (this.ModuleCount <= 2047u)
										{
											if (this.DeclSecurityCount <= 2047u)
											{
												if (this.PropertyCount <= 2047u)
												{
													if (this.EventCount <= 2047u)
													{
														if (this.StandAloneSigCount <= 2047u)
														{
															if (this.ModuleRefCount <= 2047u)
															{
																if (this.TypeSpecCount <= 2047u)
																{
																	if (this.AssemblyCount <= 2047u)
																	{
																		if (this.FileCount <= 2047u)
																		{
																			return (this.ExportedTypeCount > 2047u) || (this.AssemblyRefCount > 2047u) || (this.ManifestResourceCount > 2047u) || (this.GenericParamCount > 2047u) || (this.GenericParamConstraintCount > 2047u) || (this.MethodSpecCount > 2047u);
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// One tag bit over Field and Param leaves 15 bits, so the limit is 32767 rows.
		/// </summary>
		public bool LargeHasFieldMarshalToken()
		{
			if (this.FieldCount <= 32767u)
			{
				return this.ParamCount > 32767u;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Two tag bits over TypeDef, MethodDef and Assembly; the limit is 16383 rows in each.
		/// </summary>
		public bool LargeHasDeclSecurityToken()
		{
			if (this.TypeDefCount <= 16383u)
			{
				if (this.MethodCount <= 16383u)
				{
					return this.AssemblyCount > 16383u;
				}
			}
			return true;
		}

		/// <summary>
		/// One tag bit over TypeDef and MethodDef, used by the GenericParam Owner column; the limit
		/// is 32767 rows.
		/// </summary>
		public bool LargeTypeOrMethodToken()
		{
			if (this.TypeDefCount <= 32767u)
			{
				return this.MethodCount > 32767u;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Three tag bits over TypeDef, TypeRef, ModuleRef, MethodDef and TypeSpec leave 13 bits,
		/// so the limit is 8191 rows; GetMemberRefParentName decodes the same 3-bit layout.
		/// </summary>
		public bool LargeMemberRefParentToken()
		{
			if (this.TypeDefCount <= 8191u)
			{
				if (this.TypeRefCount <= 8191u)
				{
					if (this.ModuleRefCount <= 8191u)
					{
						if (this.MethodCount <= 8191u)
						{
							return this.TypeSpecCount > 8191u;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// One tag bit over Event and Property; the limit is 32767 rows.
		/// </summary>
		public bool LargeHasSemanticsToken()
		{
			if (this.EventCount <= 32767u)
			{
				return this.PropertyCount > 32767u;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// One tag bit over MethodDef and MemberRef, used by the MethodImpl and MethodSpec columns;
		/// the limit is 32767 rows.
		/// </summary>
		public bool LargeMethodDefOrRefToken()
		{
			if (this.MethodCount <= 32767u)
			{
				return this.MemberRefCount > 32767u;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// One tag bit over Field and MethodDef for the ImplMap MemberForwarded column; the limit
		/// is 32767 rows.
		/// </summary>
		public bool LargeMemberForwardedToken()
		{
			if (this.FieldCount <= 32767u)
			{
				return this.MethodCount > 32767u;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Two tag bits over File, AssemblyRef and ExportedType; the limit is 16383 rows.
		/// </summary>
		public bool LargeImplementationToken()
		{
			if (this.FileCount <= 16383u)
			{
				if (this.AssemblyRefCount <= 16383u)
				{
					return this.ExportedTypeCount > 16383u;
				}
			}
			return true;
		}

		/// <summary>
		/// CustomAttributeType has 3 tag bits, so 8191 is the limit; this checks the TypeRef,
		/// TypeDef, MethodDef and MemberRef counts.
		/// </summary>
		public bool LargeCustomAttributeTypeToken()
		{
			if (this.TypeRefCount <= 8191u)
			{
				if (this.TypeDefCount <= 8191u)
				{
					if (this.MethodCount <= 8191u)
					{
						return this.MemberRefCount > 8191u;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Two tag bits over Module, ModuleRef, AssemblyRef and TypeRef; the limit is 16383 rows.
		/// </summary>
		public bool LargeResolutionScopeToken()
		{
			if (this.ModuleCount <= 16383u)
			{
				if (this.ModuleRefCount <= 16383u)
				{
					if (this.AssemblyRefCount <= 16383u)
					{
						return this.TypeRefCount > 16383u;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns every count, width flag and heap RVA to its starting value and empties the table
		/// list. ReadDotNETMetadata calls it first because SetRecordCount only writes the tables
		/// present in the new image, and a count left from an earlier image would change column
		/// widths.
		/// </summary>
		public void ResetTableCounts()
		{
			this.ModuleCount = 0u;
			this.TypeRefCount = 0u;
			this.TypeDefCount = 0u;
			this.FieldPtrCount = 0u;
			this.FieldCount = 0u;
			this.MethodPtrCount = 0u;
			this.MethodCount = 0u;
			this.ParamPtrCount = 0u;
			this.ParamCount = 0u;
			this.InterfaceImplCount = 0u;
			this.MemberRefCount = 0u;
			this.ConstantCount = 0u;
			this.CustomAttributeCount = 0u;
			this.FieldMarshalCount = 0u;
			this.DeclSecurityCount = 0u;
			this.ClassLayoutCount = 0u;
			this.FieldLayoutCount = 0u;
			this.StandAloneSigCount = 0u;
			this.EventMapCount = 0u;
			this.EventPtrCount = 0u;
			this.EventCount = 0u;
			this.PropertyMapCount = 0u;
			this.PropertyPtrCount = 0u;
			this.PropertyCount = 0u;
			this.MethodSemanticsCount = 0u;
			this.MethodImplCount = 0u;
			this.ModuleRefCount = 0u;
			this.TypeSpecCount = 0u;
			this.ImplMapCount = 0u;
			this.FieldRVACount = 0u;
			this.ENCMapCount = 0u;
			this.ENCLogCount = 0u;
			this.AssemblyCount = 0u;
			this.AssemblyProcessorCount = 0u;
			this.AssemblyOSCount = 0u;
			this.AssemblyRefCount = 0u;
			this.AssemblyRefProcessorCount = 0u;
			this.AssemblyRefOSCount = 0u;
			this.FileCount = 0u;
			this.ExportedTypeCount = 0u;
			this.ManifestResourceCount = 0u;
			this.NestedClassCount = 0u;
			this.GenericParamCount = 0u;
			this.MethodSpecCount = 0u;
			this.GenericParamConstraintCount = 0u;
			this.bLargeStringOffset = false;
			this.bLargeGUIDOffset = false;
			this.bLargeBlobOffset = false;
			this.DotNETStringHeapOffset = 0uL;
			this.DotNETBlobHeapOffset = 0uL;
			this.DotNETUserStringHeapOffset = 0uL;
			this.DotNETMetadataHeapOffset = 0uL;
			if (this.DotNETMetadataTablesList.Count > 0)
			{
				this.DotNETMetadataTablesList.Clear();
			}
		}

		/// <summary>
		/// Moves pStartOfData back by one row of the table at TableMask by subtracting each
		/// column's width in turn, from widths listed case by case here rather than taken from
		/// MetaDataSchema. The widths depend on the current counts and heap flags, so the step is
		/// only meaningful after ReadDotNETMetadata has set them; an unknown mask leaves the
		/// pointer where it was.
		/// </summary>
		private unsafe void RetreatToPrevRecord(_METADATA_TABLE_STREAM_HEADER* pmtsh, ulong TableMask, ref byte* pStartOfData)
		{
			switch (TableMask)
			{
			case 1uL:
				// Module: Generation (2 bytes), a String column, then three Guid columns.
				pStartOfData -= 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeGUIDOffset ? 4 : 2;
				pStartOfData -= this.bLargeGUIDOffset ? 4 : 2;
				pStartOfData -= this.bLargeGUIDOffset ? 4 : 2;
				break;
			case 2uL:
				pStartOfData -= this.LargeResolutionScopeToken() ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				break;
			case 4uL:
				// TypeDef: Flags (4), two String columns, a TypeDefOrRef index, then RIDs sized by
				// the Field and MethodDef counts; with every flag and count small that is
				// 4+2+2+2+2+2 = 14 bytes.
				pStartOfData -= 4;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.LargeTypeDefOrRefToken() ? 4 : 2;
				pStartOfData -= this.LargeRID(16uL) ? 4 : 2;
				pStartOfData -= this.LargeRID(64uL) ? 4 : 2;
				break;
			case 8uL:
				pStartOfData -= this.LargeRID(16uL) ? 4 : 2;
				break;
			case 16uL:
				pStartOfData -= 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 32uL:
				pStartOfData -= this.LargeRID(64uL) ? 4 : 2;
				break;
			case 64uL:
				pStartOfData -= 4;
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				pStartOfData -= this.LargeRID(256uL) ? 4 : 2;
				break;
			case 128uL:
				pStartOfData -= this.LargeRID(256uL) ? 4 : 2;
				break;
			case 256uL:
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				break;
			case 512uL:
				pStartOfData -= this.LargeRID(4uL) ? 4 : 2;
				pStartOfData -= this.LargeTypeDefOrRefToken() ? 4 : 2;
				break;
			case 1024uL:
				pStartOfData -= this.LargeMemberRefParentToken() ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 2048uL:
				pStartOfData -= 2;
				pStartOfData -= this.LargeHasConstantToken() ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 4096uL:
				pStartOfData -= this.LargeHasCustomAttributeToken() ? 4 : 2;
				pStartOfData -= this.LargeCustomAttributeTypeToken() ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 8192uL:
				pStartOfData -= this.LargeHasFieldMarshalToken() ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 16384uL:
				pStartOfData -= 2;
				pStartOfData -= this.LargeHasDeclSecurityToken() ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 32768uL:
				pStartOfData -= 2;
				pStartOfData -= 4;
				pStartOfData -= this.LargeRID(4uL) ? 4 : 2;
				break;
			case 65536uL:
				pStartOfData -= 4;
				pStartOfData -= this.LargeRID(16uL) ? 4 : 2;
				break;
			case 131072uL:
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 262144uL:
				pStartOfData -= this.LargeRID(4uL) ? 4 : 2;
				pStartOfData -= this.LargeRID(1048576uL) ? 4 : 2;
				break;
			case 524288uL:
				pStartOfData -= this.LargeRID(1048576uL) ? 4 : 2;
				break;
			case 1048576uL:
				pStartOfData -= 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.LargeTypeDefOrRefToken() ? 4 : 2;
				break;
			case 2097152uL:
				pStartOfData -= this.LargeRID(4uL) ? 4 : 2;
				pStartOfData -= this.LargeRID(8388608uL) ? 4 : 2;
				break;
			case 4194304uL:
				pStartOfData -= this.LargeRID(8388608uL) ? 4 : 2;
				break;
			case 8388608uL:
				pStartOfData -= 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 16777216uL:
				pStartOfData -= 2;
				pStartOfData -= this.LargeRID(64uL) ? 4 : 2;
				pStartOfData -= this.LargeHasSemanticsToken() ? 4 : 2;
				break;
			case 33554432uL:
				pStartOfData -= this.LargeRID(4uL) ? 4 : 2;
				pStartOfData -= this.LargeMethodDefOrRefToken() ? 4 : 2;
				pStartOfData -= this.LargeMethodDefOrRefToken() ? 4 : 2;
				break;
			case 67108864uL:
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				break;
			case 134217728uL:
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 268435456uL:
				pStartOfData -= 2;
				pStartOfData -= this.LargeMemberForwardedToken() ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.LargeRID(67108864uL) ? 4 : 2;
				break;
			case 536870912uL:
				pStartOfData -= 4;
				pStartOfData -= this.LargeRID(16uL) ? 4 : 2;
				break;
			case 1073741824uL:
				pStartOfData -= 4;
				break;
			case 2147483648uL:
				pStartOfData -= 4;
				pStartOfData -= 4;
				break;
			case 4294967296uL:
				// Assembly: the fixed parts add up to 4+2+2+2+2+4 = 16 bytes before the heap
				// indexes; the order of subtraction does not matter because only the total moves
				// the pointer.
				pStartOfData -= 4;
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= 4;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				break;
			case 8589934592uL:
				pStartOfData -= 4;
				break;
			case 17179869184uL:
				pStartOfData -= 4;
				pStartOfData -= 4;
				pStartOfData -= 4;
				break;
			case 34359738368uL:
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= 4;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 68719476736uL:
				pStartOfData -= 4;
				pStartOfData -= this.LargeRID(34359738368uL) ? 4 : 2;
				break;
			case 137438953472uL:
				pStartOfData -= 4;
				pStartOfData -= 4;
				pStartOfData -= 4;
				pStartOfData -= this.LargeRID(34359738368uL) ? 4 : 2;
				break;
			case 274877906944uL:
				pStartOfData -= 4;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 549755813888uL:
				pStartOfData -= 4;
				pStartOfData -= 4;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.LargeImplementationToken() ? 4 : 2;
				break;
			case 1099511627776uL:
				pStartOfData -= 4;
				pStartOfData -= 4;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.LargeImplementationToken() ? 4 : 2;
				break;
			case 2199023255552uL:
				pStartOfData -= this.LargeRID(4uL) ? 4 : 2;
				pStartOfData -= this.LargeRID(4uL) ? 4 : 2;
				break;
			case 4398046511104uL:
				pStartOfData -= 2;
				pStartOfData -= 2;
				pStartOfData -= this.LargeTypeOrMethodToken() ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				break;
			case 8796093022208uL:
				pStartOfData -= this.LargeMethodDefOrRefToken() ? 4 : 2;
				pStartOfData -= this.bLargeBlobOffset ? 4 : 2;
				break;
			case 17592186044416uL:
				pStartOfData -= this.LargeRID(4398046511104uL) ? 4 : 2;
				pStartOfData -= this.LargeTypeDefOrRefToken() ? 4 : 2;
				break;
			}
		}

		private unsafe void AdvanceToToken(ulong TableMask, uint Token, ref byte* pStartOfData)
		{
			// Moves pStartOfData forward RID-1 rows, so a pointer at the table's first row ends on
			// the token's row; only the low 24 bits are the RID. A RID of 0 wraps to 4294967295
			// and a RID above the count fails the range check, and in both cases the pointer does
			// not move.
			uint recordIndex = (Token & 16777215u) - 1u;
			if (recordIndex < this.GetTableRecordCount(TableMask))
			{
				for (uint i = 0u; i < recordIndex; i++)
				{
					this.AdvanceToNextRecord(TableMask, ref pStartOfData);
				}
			}
		}

		private unsafe void FindNextTableOffset(_METADATA_TABLE_STREAM_HEADER* pmtsh, ulong TableMask, ref byte* pStartOfData, ref uint RecordSize)
		{
			// Steps pStartOfData over every row of the table, leaving it on the first byte of the
			// next table and RecordSize as one row's width. All rows of a table share one width,
			// so the last step's size is the row size; with 0 rows neither argument changes.
			uint tableRecordCount = this.GetTableRecordCount(TableMask);
			for (uint i = 0u; i < tableRecordCount; i++)
			{
				RecordSize = this.AdvanceToNextRecord(TableMask, ref pStartOfData);
			}
		}

		private void UpdateMetaDataTableFields(ulong TableMask, uint Offset, uint RecordSize)
		{
			// Stores the first-row offset and row width on the list item for TableMask; a mask
			// with no item changes nothing.
			foreach (DotNET.MetaDataTableItem metaDataTableItem in this.DotNETMetadataTablesList)
			{
				if (metaDataTableItem.TableMask == TableMask)
				{
					metaDataTableItem.FirstRecordOffset = Offset;
					metaDataTableItem.RecordSize = RecordSize;
					break;
				}
			}
		}

		private unsafe uint AdvanceToNextRecord(ulong TableMask, ref byte* p)
		{
			// Measures one row as the sum of ColumnSize over the table's schema columns and
			// advances p by that amount. A table number missing from MetaDataSchema gives 0, so p
			// does not move.
			uint RecordSize = 0u;
			MetaDataColumn[] Columns = null;

			if (MetaDataSchema.TryGetValue(TableNumber(TableMask), out Columns))
			{
				foreach (MetaDataColumn Column in Columns)
				{
					RecordSize += this.ColumnSize(Column);
				}
			}
			p += RecordSize;
			return RecordSize;
		}

		public unsafe string GetDotNETTokenName(void* pHelper, ulong TableMask, uint Token)
		{
			// Names the record Token points at in the table TableMask; only the low 24 bits choose
			// the row, and the table comes from TableMask, not from the token's high byte. Types
			// give Namespace.Name, a MemberRef gives Parent::Name, a TypeSpec its decoded
			// signature, an ImplMap its import name and other tables their Name column; a missing
			// row or a table without a Name column gives an empty string.
			byte* pRecord = null;

			// A string of the user string heap
			if ((Token & 4278190080u) == 1879048192u)
			{
				// The low 24 bits are the byte offset into #US, and the text comes back wrapped in
				// double quotes.
				return "\"" + this.GetUserString(pHelper, Token & 16777215u) + "\"";
			}

			// The RID range is checked before any column is read; without it GetColumn would
			// return 0 for every column and the name would come from heap offset 0.
			pRecord = this.GetRecord(pHelper, TableMask, Token);
			if (pRecord == null)
			{
				return "";
			}
			switch (TableMask)
			{
			case 2uL:
			case 4uL:
			case 549755813888uL:
				// Types by namespace and name
				string Namespace = this.GetHeapString(pHelper, this.GetColumn(pHelper, TableMask, Token, "TypeNamespace"));
				string Name = this.GetHeapString(pHelper, this.GetColumn(pHelper, TableMask, Token, "TypeName"));
				// A type in the global namespace has an empty namespace string and is shown by its
				// name alone.
				return Namespace.Length > 0 ? Namespace + "." + Name : Name;
			case 1024uL:
				// The Class column is a MemberRefParent coded index that GetMemberRefParentName
				// decodes; for a tag it does not handle it returns null, which concatenates as an
				// empty string and leaves just "::Name".
				return this.GetMemberRefParentName(pHelper, this.GetColumn(pHelper, TableMask, Token, "Class")) + "::" + this.GetHeapString(pHelper, this.GetColumn(pHelper, TableMask, Token, "Name"));
			case 134217728uL:
				// A TypeSpec is named by its signature blob: its length, then the type
				byte* pSignature = Importer.mImageRvaToVa(pHelper, (uint)this.DotNETBlobHeapOffset) + this.GetColumn(pHelper, TableMask, Token, "Signature");
				GetCompressedValue(ref pSignature);
				return this.GetSignatureTypeName(pHelper, ref pSignature);
			case 268435456uL:
				// An ImplMap row names its unmanaged entry point through ImportName, not a Name
				// column.
				return this.GetHeapString(pHelper, this.GetColumn(pHelper, TableMask, Token, "ImportName"));
			default:
				MetaDataColumn[] Columns = null;
				// Any other table with a schema entry is named by its Name column if it has one,
				// such as MethodDef, Field, Param or ModuleRef; tables like CustomAttribute have
				// none and give an empty string.
				if (MetaDataSchema.TryGetValue(TableNumber(TableMask), out Columns) && Array.Exists(Columns, Column => Column.Name == "Name"))
				{
					return this.GetHeapString(pHelper, this.GetColumn(pHelper, TableMask, Token, "Name"));
				}
				return "";
			}
		}

		//-------------------------------------------------------------------
		// Reading the image's own metadata (ECMA-335 Partition II)
		//-------------------------------------------------------------------

		// What a column of a metadata table holds, and so how wide it is
		public enum ColumnKind
		{
			/// <summary>
			/// Fixed2 and Fixed4 have constant widths; String, Guid and Blob follow the heap flags;
			/// RID follows one table's row count; each remaining kind is a coded index sized by its
			/// own Large...Token check in ColumnSize.
			/// </summary>
			Fixed2, Fixed4, String, Guid, Blob, RID,
			TypeDefOrRef, HasConstant, HasCustomAttribute, HasFieldMarshal, HasDeclSecurity, MemberRefParent,
			HasSemantics, MethodDefOrRef, MemberForwarded, Implementation, CustomAttributeType, ResolutionScope, TypeOrMethodDef
		}

		/// <summary>
		/// One column of a table schema: its name as GetColumn looks it up, its kind, and for RID
		/// columns the number of the table it points into.
		/// </summary>
		public class MetaDataColumn
		{
			public string Name;
			public ColumnKind Kind;
			// The table number a RID column points into
			public uint Table;

			public MetaDataColumn(string Name, ColumnKind Kind, uint Table)
			{
				this.Name = Name;
				this.Kind = Kind;
				this.Table = Table;
			}
		}

		/// <summary>
		/// Builds a column that is not a RID; Table stays 0 because only RID columns use it.
		/// </summary>
		private static MetaDataColumn C(string Name, ColumnKind Kind)
		{
			return new MetaDataColumn(Name, Kind, 0u);
		}

		/// <summary>
		/// Builds a RID column into table number Table; ColumnSize sizes it with LargeRID(1
		/// &lt;&lt; Table).
		/// </summary>
		private static MetaDataColumn R(string Name, uint Table)
		{
			return new MetaDataColumn(Name, ColumnKind.RID, Table);
		}

		// The tables' names and columns by table number
		public static readonly string[] TableNames = { "Module", "TypeRef", "TypeDef", "FieldPtr", "Field", "MethodPtr", "MethodDef", "ParamPtr", "Param", "InterfaceImpl", "MemberRef", "Constant", "CustomAttribute", "FieldMarshal", "DeclSecurity", "ClassLayout", "FieldLayout", "StandAloneSig", "EventMap", "EventPtr", "Event", "PropertyMap", "PropertyPtr", "Property", "MethodSemantics", "MethodImpl", "ModuleRef", "TypeSpec", "ImplMap", "FieldRVA", "ENCLog", "ENCMap", "Assembly", "AssemblyProcessor", "AssemblyOS", "AssemblyRef", "AssemblyRefProcessor", "AssemblyRefOS", "File", "ExportedType", "ManifestResource", "NestedClass", "GenericParam", "MethodSpec", "GenericParamConstraint" };

		/// <summary>
		/// Columns of each table in stored order, keyed by table number. The order matters because
		/// GetColumn and AdvanceToNextRecord find a column's position by adding the widths of every
		/// column before it, so reordering or dropping an entry misreads every later column.
		/// </summary>
		public static readonly System.Collections.Generic.Dictionary<uint, MetaDataColumn[]> MetaDataSchema = new System.Collections.Generic.Dictionary<uint, MetaDataColumn[]>
		{
			{ 0x00, new[] { C("Generation", ColumnKind.Fixed2), C("Name", ColumnKind.String), C("Mvid", ColumnKind.Guid), C("EncId", ColumnKind.Guid), C("EncBaseId", ColumnKind.Guid) } },
			{ 0x01, new[] { C("ResolutionScope", ColumnKind.ResolutionScope), C("TypeName", ColumnKind.String), C("TypeNamespace", ColumnKind.String) } },
			{ 0x02, new[] { C("Flags", ColumnKind.Fixed4), C("TypeName", ColumnKind.String), C("TypeNamespace", ColumnKind.String), C("Extends", ColumnKind.TypeDefOrRef), R("FieldList", 0x04), R("MethodList", 0x06) } },
			{ 0x03, new[] { R("Field", 0x04) } },
			{ 0x04, new[] { C("Flags", ColumnKind.Fixed2), C("Name", ColumnKind.String), C("Signature", ColumnKind.Blob) } },
			{ 0x05, new[] { R("Method", 0x06) } },
			{ 0x06, new[] { C("RVA", ColumnKind.Fixed4), C("ImplFlags", ColumnKind.Fixed2), C("Flags", ColumnKind.Fixed2), C("Name", ColumnKind.String), C("Signature", ColumnKind.Blob), R("ParamList", 0x08) } },
			{ 0x07, new[] { R("Param", 0x08) } },
			{ 0x08, new[] { C("Flags", ColumnKind.Fixed2), C("Sequence", ColumnKind.Fixed2), C("Name", ColumnKind.String) } },
			{ 0x09, new[] { R("Class", 0x02), C("Interface", ColumnKind.TypeDefOrRef) } },
			{ 0x0A, new[] { C("Class", ColumnKind.MemberRefParent), C("Name", ColumnKind.String), C("Signature", ColumnKind.Blob) } },
			{ 0x0B, new[] { C("Type", ColumnKind.Fixed2), C("Parent", ColumnKind.HasConstant), C("Value", ColumnKind.Blob) } },
			{ 0x0C, new[] { C("Parent", ColumnKind.HasCustomAttribute), C("Type", ColumnKind.CustomAttributeType), C("Value", ColumnKind.Blob) } },
			{ 0x0D, new[] { C("Parent", ColumnKind.HasFieldMarshal), C("NativeType", ColumnKind.Blob) } },
			{ 0x0E, new[] { C("Action", ColumnKind.Fixed2), C("Parent", ColumnKind.HasDeclSecurity), C("PermissionSet", ColumnKind.Blob) } },
			{ 0x0F, new[] { C("PackingSize", ColumnKind.Fixed2), C("ClassSize", ColumnKind.Fixed4), R("Parent", 0x02) } },
			{ 0x10, new[] { C("Offset", ColumnKind.Fixed4), R("Field", 0x04) } },
			{ 0x11, new[] { C("Signature", ColumnKind.Blob) } },
			{ 0x12, new[] { R("Parent", 0x02), R("EventList", 0x14) } },
			{ 0x13, new[] { R("Event", 0x14) } },
			{ 0x14, new[] { C("EventFlags", ColumnKind.Fixed2), C("Name", ColumnKind.String), C("EventType", ColumnKind.TypeDefOrRef) } },
			{ 0x15, new[] { R("Parent", 0x02), R("PropertyList", 0x17) } },
			{ 0x16, new[] { R("Property", 0x17) } },
			{ 0x17, new[] { C("Flags", ColumnKind.Fixed2), C("Name", ColumnKind.String), C("Type", ColumnKind.Blob) } },
			{ 0x18, new[] { C("Semantics", ColumnKind.Fixed2), R("Method", 0x06), C("Association", ColumnKind.HasSemantics) } },
			{ 0x19, new[] { R("Class", 0x02), C("MethodBody", ColumnKind.MethodDefOrRef), C("MethodDeclaration", ColumnKind.MethodDefOrRef) } },
			{ 0x1A, new[] { C("Name", ColumnKind.String) } },
			{ 0x1B, new[] { C("Signature", ColumnKind.Blob) } },
			{ 0x1C, new[] { C("MappingFlags", ColumnKind.Fixed2), C("MemberForwarded", ColumnKind.MemberForwarded), C("ImportName", ColumnKind.String), R("ImportScope", 0x1A) } },
			{ 0x1D, new[] { C("RVA", ColumnKind.Fixed4), R("Field", 0x04) } },
			{ 0x1E, new[] { C("Token", ColumnKind.Fixed4), C("FuncCode", ColumnKind.Fixed4) } },
			{ 0x1F, new[] { C("Token", ColumnKind.Fixed4) } },
			{ 0x20, new[] { C("HashAlgId", ColumnKind.Fixed4), C("MajorVersion", ColumnKind.Fixed2), C("MinorVersion", ColumnKind.Fixed2), C("BuildNumber", ColumnKind.Fixed2), C("RevisionNumber", ColumnKind.Fixed2), C("Flags", ColumnKind.Fixed4), C("PublicKey", ColumnKind.Blob), C("Name", ColumnKind.String), C("Culture", ColumnKind.String) } },
			{ 0x21, new[] { C("Processor", ColumnKind.Fixed4) } },
			{ 0x22, new[] { C("OSPlatformID", ColumnKind.Fixed4), C("OSMajorVersion", ColumnKind.Fixed4), C("OSMinorVersion", ColumnKind.Fixed4) } },
			{ 0x23, new[] { C("MajorVersion", ColumnKind.Fixed2), C("MinorVersion", ColumnKind.Fixed2), C("BuildNumber", ColumnKind.Fixed2), C("RevisionNumber", ColumnKind.Fixed2), C("Flags", ColumnKind.Fixed4), C("PublicKeyOrToken", ColumnKind.Blob), C("Name", ColumnKind.String), C("Culture", ColumnKind.String), C("HashValue", ColumnKind.Blob) } },
			{ 0x24, new[] { C("Processor", ColumnKind.Fixed4), R("AssemblyRef", 0x23) } },
			{ 0x25, new[] { C("OSPlatformId", ColumnKind.Fixed4), C("OSMajorVersion", ColumnKind.Fixed4), C("OSMinorVersion", ColumnKind.Fixed4), R("AssemblyRef", 0x23) } },
			{ 0x26, new[] { C("Flags", ColumnKind.Fixed4), C("Name", ColumnKind.String), C("HashValue", ColumnKind.Blob) } },
			{ 0x27, new[] { C("Flags", ColumnKind.Fixed4), C("TypeDefId", ColumnKind.Fixed4), C("TypeName", ColumnKind.String), C("TypeNamespace", ColumnKind.String), C("Implementation", ColumnKind.Implementation) } },
			{ 0x28, new[] { C("Offset", ColumnKind.Fixed4), C("Flags", ColumnKind.Fixed4), C("Name", ColumnKind.String), C("Implementation", ColumnKind.Implementation) } },
			{ 0x29, new[] { R("NestedClass", 0x02), R("EnclosingClass", 0x02) } },
			{ 0x2A, new[] { C("Number", ColumnKind.Fixed2), C("Flags", ColumnKind.Fixed2), C("Owner", ColumnKind.TypeOrMethodDef), C("Name", ColumnKind.String) } },
			{ 0x2B, new[] { C("Method", ColumnKind.MethodDefOrRef), C("Instantiation", ColumnKind.Blob) } },
			{ 0x2C, new[] { R("Owner", 0x2A), C("Constraint", ColumnKind.TypeDefOrRef) } },
		};

		// The tables a coded index can point into, by tag; -1 where a tag is unused
		private static readonly System.Collections.Generic.Dictionary<ColumnKind, int[]> CodedIndexTables = new System.Collections.Generic.Dictionary<ColumnKind, int[]>
		{
			{ ColumnKind.TypeDefOrRef, new[] { 0x02, 0x01, 0x1B } },
			{ ColumnKind.HasConstant, new[] { 0x04, 0x08, 0x17 } },
			{ ColumnKind.HasCustomAttribute, new[] { 0x06, 0x04, 0x01, 0x02, 0x08, 0x09, 0x0A, 0x00, 0x0E, 0x17, 0x14, 0x11, 0x1A, 0x1B, 0x20, 0x23, 0x26, 0x27, 0x28, 0x2A, 0x2C, 0x2B } },
			{ ColumnKind.HasFieldMarshal, new[] { 0x04, 0x08 } },
			{ ColumnKind.HasDeclSecurity, new[] { 0x02, 0x06, 0x20 } },
			{ ColumnKind.MemberRefParent, new[] { 0x02, 0x01, 0x1A, 0x06, 0x1B } },
			{ ColumnKind.HasSemantics, new[] { 0x14, 0x17 } },
			{ ColumnKind.MethodDefOrRef, new[] { 0x06, 0x0A } },
			{ ColumnKind.MemberForwarded, new[] { 0x04, 0x06 } },
			{ ColumnKind.Implementation, new[] { 0x26, 0x23, 0x27 } },
			{ ColumnKind.CustomAttributeType, new[] { -1, -1, 0x06, 0x0A, -1 } },
			{ ColumnKind.ResolutionScope, new[] { 0x00, 0x1A, 0x23, 0x01 } },
			{ ColumnKind.TypeOrMethodDef, new[] { 0x02, 0x06 } },
		};

		public static uint TableNumber(ulong TableMask)
		{
			// Turns a single-bit mask into its bit position, the table number: 4 shifts right
			// twice, giving 2, TypeDef. A mask with several bits gives the highest set bit, and
			// both 0 and 1 give 0.
			uint Number = 0u;
			while (TableMask > 1uL)
			{
				TableMask >>= 1;
				Number++;
			}
			return Number;
		}

		private uint ColumnSize(MetaDataColumn Column)
		{
			// Width in bytes of one column under the current heap flags and row counts; the
			// default branch covers TypeOrMethodDef, the only kind without its own case.
			switch (Column.Kind)
			{
			case ColumnKind.Fixed2:
				return 2u;
			case ColumnKind.Fixed4:
				return 4u;
			case ColumnKind.String:
				return this.bLargeStringOffset ? 4u : 2u;
			case ColumnKind.Guid:
				return this.bLargeGUIDOffset ? 4u : 2u;
			case ColumnKind.Blob:
				return this.bLargeBlobOffset ? 4u : 2u;
			case ColumnKind.RID:
				// The size depends on the target table: FieldList has Table 0x04, so this asks
				// LargeRID(16), which reads the Field count.
				return this.LargeRID(1uL << (int)Column.Table) ? 4u : 2u;
			case ColumnKind.TypeDefOrRef:
				return this.LargeTypeDefOrRefToken() ? 4u : 2u;
			case ColumnKind.HasConstant:
				return this.LargeHasConstantToken() ? 4u : 2u;
			case ColumnKind.HasCustomAttribute:
				return this.LargeHasCustomAttributeToken() ? 4u : 2u;
			case ColumnKind.HasFieldMarshal:
				return this.LargeHasFieldMarshalToken() ? 4u : 2u;
			case ColumnKind.HasDeclSecurity:
				return this.LargeHasDeclSecurityToken() ? 4u : 2u;
			case ColumnKind.MemberRefParent:
				return this.LargeMemberRefParentToken() ? 4u : 2u;
			case ColumnKind.HasSemantics:
				return this.LargeHasSemanticsToken() ? 4u : 2u;
			case ColumnKind.MethodDefOrRef:
				return this.LargeMethodDefOrRefToken() ? 4u : 2u;
			case ColumnKind.MemberForwarded:
				return this.LargeMemberForwardedToken() ? 4u : 2u;
			case ColumnKind.Implementation:
				return this.LargeImplementationToken() ? 4u : 2u;
			case ColumnKind.CustomAttributeType:
				return this.LargeCustomAttributeTypeToken() ? 4u : 2u;
			case ColumnKind.ResolutionScope:
				return this.LargeResolutionScopeToken() ? 4u : 2u;
			default:
				return this.LargeTypeOrMethodToken() ? 4u : 2u;
			}
		}

		/// <summary>
		/// Reads the CLR header, the metadata root and its streams, the tables' row counts and heap
		/// sizes, and where each table starts; false for an image without .NET metadata.
		/// </summary>
		public unsafe bool ReadDotNETMetadata(void* pHelper)
		{
			uint i;
			uint RecordSize = 0u;
			byte* pClrHeader = null;
			byte* pRoot = null;
			byte* pStream = null;
			byte* pData = null;
			uint* pCount = null;
			_METADATA_TABLE_STREAM_HEADER* pmtsh = null;

			// Every count is cleared first, because row widths depend on them and SetRecordCount
			// only writes the tables present.
			this.ResetTableCounts();
			// The COM descriptor data directory holds the CLR header's RVA.
			pClrHeader = Importer.mImageRvaToVa(pHelper, Importer.mDataDirectoryVirtualAddress(pHelper, Constants.DataComDescriptorDirectory));
			if (!Importer.mIsDotNET(pHelper) || pClrHeader == null)
			{
				return false;
			}

			// The metadata root: 'BSJB', versions, the version string, flags and the stream headers
			uint MetaDataRVA = *(uint*)(pClrHeader + 8);
			// The metadata root's RVA sits 8 bytes into the CLR header, after its size and runtime
			// version fields.
			pRoot = Importer.mImageRvaToVa(pHelper, MetaDataRVA);
			// The root must be mapped and start with the metadata signature, or there is nothing
			// this reader can walk.
			if (pRoot == null || *(uint*)pRoot != 1112167234u)
			{
				return false;
			}
			// The version string's length is at offset 12 and the string itself starts at 16, so
			// this lands on the flags word; the stream count is 2 bytes further on and the first
			// stream header 4 bytes further on.
			pStream = pRoot + 16 + *(uint*)(pRoot + 12);
			ushort Streams = *(ushort*)(pStream + 2);
			pStream += 4;
			// Each stream header holds the stream's offset from the metadata root, its size, and a
			// NUL-terminated name padded to 4 bytes.
			for (i = 0u; i < Streams; i++)
			{
				string Name = new string((sbyte*)(pStream + 8));
				// Stream offsets are relative to the metadata root, so adding MetaDataRVA gives
				// each stream's RVA.
				ulong HeapRVA = MetaDataRVA + *(uint*)pStream;
				switch (Name)
				{
				// '#~' is the compressed tables stream and '#-' the uncompressed one; both are
				// read here with the same column layout. Streams other than these four, such as
				// #GUID, are passed over.
				case "#~":
				case "#-":
					this.DotNETMetadataHeapOffset = HeapRVA;
					break;
				case "#Strings":
					this.DotNETStringHeapOffset = HeapRVA;
					break;
				case "#US":
					this.DotNETUserStringHeapOffset = HeapRVA;
					break;
				case "#Blob":
					this.DotNETBlobHeapOffset = HeapRVA;
					break;
				}
				// Skips the 8 bytes of offset and size plus the name and its NUL rounded up to 4:
				// '#~' takes 4 bytes, '#Strings' 12 and '#Blob' 8.
				pStream += 8 + ((Name.Length + 4) & ~3);
			}

			// The tables: heap sizes, the tables present and their row counts, then their records
			pmtsh = (_METADATA_TABLE_STREAM_HEADER*)Importer.mImageRvaToVa(pHelper, (uint)this.DotNETMetadataHeapOffset);
			// Without a tables stream there are no records to read, even when the root itself was
			// valid.
			if (this.DotNETMetadataHeapOffset == 0uL || pmtsh == null)
			{
				return false;
			}
			// The HeapSizes flags widen String, Guid and Blob columns from 2 to 4 bytes.
			this.bLargeStringOffset = (pmtsh->HeapSizes & 1) != 0;
			this.bLargeGUIDOffset = (pmtsh->HeapSizes & 2) != 0;
			this.bLargeBlobOffset = (pmtsh->HeapSizes & 4) != 0;
			// One 4-byte row count per present table follows the header directly.
			pCount = (uint*)(pmtsh + 1);
			// Bits are scanned from 0 upward and each set Valid bit takes the next count, so a bit
			// is matched to its count only by position; the list ends up in the same ascending
			// order.
			for (i = 0u; i < 64u; i++)
			{
				if ((pmtsh->Valid & (1uL << (int)i)) != 0uL)
				{
					DotNET.MetaDataTableItem Item = new DotNET.MetaDataTableItem();
					Item.TableMask = 1uL << (int)i;
					Item.RecordCount = *pCount++;
					// Counts are stored before any row width is computed, because coded index
					// widths depend on the counts of tables that come later in the stream.
					this.SetRecordCount(Item.TableMask, Item.RecordCount);
					this.DotNETMetadataTablesList.Add(Item);
				}
			}
			// pData now points past the last count, where the first present table's rows begin.
			pData = (byte*)pCount;
			if ((pmtsh->HeapSizes & 64) != 0)
			{
				// Extra data after the row counts
				pData += 4;
			}
			// Tables lie end to end in list order, so each walk leaves pData at the next table's
			// start. Example: a Module table of 1 row of 10 bytes starting at offset 0x48 puts the
			// TypeRef table at 0x52.
			foreach (DotNET.MetaDataTableItem Item in this.DotNETMetadataTablesList)
			{
				// Offsets are measured from the tables stream header, which GetRecord adds back.
				uint Offset = (uint)(pData - (byte*)pmtsh);
				this.FindNextTableOffset(pmtsh, Item.TableMask, ref pData, ref RecordSize);
				this.UpdateMetaDataTableFields(Item.TableMask, Offset, RecordSize);
			}
			return true;
		}

		// The table numbers present, in order
		public uint[] GetTableNumbers()
		{
			// Table numbers in stream order, such as {0, 1, 2, ...} for an image that starts with
			// Module, TypeRef and TypeDef.
			uint[] Numbers = new uint[this.DotNETMetadataTablesList.Count];
			int i = 0;
			foreach (DotNET.MetaDataTableItem Item in this.DotNETMetadataTablesList)
			{
				Numbers[i++] = TableNumber(Item.TableMask);
			}
			return Numbers;
		}

		// A token's record: its table's first record, then RecordSize for each RID before it
		private unsafe byte* GetRecord(void* pHelper, ulong TableMask, uint Token)
		{
			uint Offset = 0u;
			uint Count = 0u;
			uint RID = Token & 16777215u;

			// RIDs start at 1: RID 0 and any RID above the row count give null.
			if (!this.GetTableOffsetAndCount(TableMask, ref Offset, ref Count) || RID == 0u || RID > Count)
			{
				return null;
			}
			foreach (DotNET.MetaDataTableItem Item in this.DotNETMetadataTablesList)
			{
				if (Item.TableMask == TableMask)
				{
					// Example: RID 3 of a table at offset 0x60 with 14-byte rows lies at 0x60 +
					// 2*14 = 0x7C from the stream start.
					return Importer.mImageRvaToVa(pHelper, (uint)this.DotNETMetadataHeapOffset) + Offset + (RID - 1u) * Item.RecordSize;
				}
			}
			return null;
		}

		// A column of a token's record, by name
		public unsafe uint GetColumn(void* pHelper, ulong TableMask, uint Token, string ColumnName)
		{
			// Walks the schema, adding each column's width until the named column, and reads the
			// value there as 2 or 4 bytes by its current width. A null record or an unknown column
			// name gives 0, and a table number missing from MetaDataSchema makes the dictionary
			// indexer throw.
			byte* p = this.GetRecord(pHelper, TableMask, Token);

			foreach (MetaDataColumn Column in MetaDataSchema[TableNumber(TableMask)])
			{
				uint Size = this.ColumnSize(Column);
				if (Column.Name == ColumnName)
				{
					return p == null ? 0u : Size == 2u ? *(ushort*)p : *(uint*)p;
				}
				p += Size;
			}
			return 0u;
		}

		// The token a RID column or a coded index stands for; 0 for none
		public uint GetColumnToken(MetaDataColumn Column, uint Value)
		{
			int[] Tables = null;
			int TagBits = 0;

			// A RID column's value is the row itself, so the token is the target table in the high
			// byte with the row below it.
			if (Column.Kind == ColumnKind.RID)
			{
				return Value == 0u ? 0u : (Column.Table << 24) | Value;
			}
			if (!CodedIndexTables.TryGetValue(Column.Kind, out Tables))
			{
				return 0u;
			}
			// TagBits becomes the smallest count with 2^TagBits at least the number of tables: 3
			// tables give 2 bits, 5 give 3 and 22 give 5. Example for HasCustomAttribute: the
			// value 0x2E has tag 14, table 0x20, and RID 1, giving 0x20000001.
			while ((1 << TagBits) < Tables.Length)
			{
				TagBits++;
			}
			int Tag = (int)(Value & ((1u << TagBits) - 1u));
			uint RID = Value >> TagBits;
			// Tags past the table list, tags marked -1 and a zero row all mean there is no target.
			if (Tag >= Tables.Length || Tables[Tag] < 0 || RID == 0u)
			{
				return 0u;
			}
			return ((uint)Tables[Tag] << 24) | RID;
		}

		// A name of the string heap, in UTF-8
		public unsafe string GetHeapString(void* pHelper, uint Offset)
		{
			// Offset is a #Strings index from a String column; the name runs to the first zero
			// byte and is decoded as UTF-8.
			byte* p = Importer.mImageRvaToVa(pHelper, (uint)this.DotNETStringHeapOffset) + Offset;
			int Length = 0;

			while (p[Length] != 0)
			{
				Length++;
			}
			return new string((sbyte*)p, 0, Length, System.Text.Encoding.UTF8);
		}

		// A string of the user string heap: its compressed length in bytes, UTF-16, a final byte
		private unsafe string GetUserString(void* pHelper, uint Offset)
		{
			// The compressed length counts bytes, including the final byte, so halving it with
			// integer division drops that byte: "Hi" is stored with length 5 and reads back as 2
			// chars.
			byte* p = Importer.mImageRvaToVa(pHelper, (uint)this.DotNETUserStringHeapOffset) + Offset;
			uint Length = GetCompressedValue(ref p);

			return new string((char*)p, 0, (int)(Length / 2u));
		}

		// A compressed unsigned integer of one, two or four bytes (ECMA-335 II.23.2), and past it
		private static unsafe uint GetCompressedValue(ref byte* p)
		{
			uint Value;

			// The top bits of the first byte choose the width: 0 gives one byte of 7 bits, 10
			// gives two bytes of 14 bits, 11 gives four bytes of 29 bits. Examples: 0x03 reads 3,
			// 0x80 0x80 reads 128, 0xC0 0x00 0x40 0x00 reads 16384; p ends just past the value.
			if ((p[0] & 128) == 0)
			{
				Value = p[0];
				p += 1;
			}
			else if ((p[0] & 64) == 0)
			{
				Value = ((p[0] & 63u) << 8) | p[1];
				p += 2;
			}
			else
			{
				Value = ((p[0] & 31u) << 24) | ((uint)p[1] << 16) | ((uint)p[2] << 8) | p[3];
				p += 4;
			}
			return Value;
		}

		// The short names of the primitive element types, by element type
		private static readonly string[] ElementTypeNames = { "", "void", "bool", "char", "int8", "uint8", "int16", "uint16", "int32", "uint32", "int64", "uint64", "float32", "float64", "string", "", "", "", "", "", "", "", "typedref", "", "native int", "native uint", "", "", "object" };

		// The type a signature holds (ECMA-335 II.23.2.12): a primitive, a class or value type, a
		// generic instance with its arguments, a generic parameter or a single-dimensional array
		private unsafe string GetSignatureTypeName(void* pHelper, ref byte* p)
		{
			// Reads one element type byte and recurses for types built from others, leaving p
			// after everything consumed so the caller can read the next argument. Example: 0x15
			// 0x12 0x05 0x01 0x08 is a generic instance of the class at TypeRef RID 1 with one
			// int32 argument, giving Name<int32>.
			byte ElementType = *p++;

			switch (ElementType)
			{
			// CLASS and VALUETYPE are followed by a compressed TypeDefOrRef coded index; 0x05
			// holds tag 1, TypeRef, and RID 1, so it becomes token 0x01000001 and is named through
			// the table lookup.
			case 0x11:
			case 0x12:
				return this.GetDotNETTokenName(pHelper, this.GetColumnToken(C("Type", ColumnKind.TypeDefOrRef), GetCompressedValue(ref p)));
			case 0x13:
				// VAR and MVAR carry a generic parameter number, shown as !n for a type parameter
				// and !!n for a method parameter.
				return "!" + GetCompressedValue(ref p);
			case 0x1E:
				return "!!" + GetCompressedValue(ref p);
			case 0x1D:
				// SZARRAY: the element type follows directly.
				return this.GetSignatureTypeName(pHelper, ref p) + "[]";
			case 0x15:
				// The generic type as a class or value type, then its arguments
				string Name = this.GetSignatureTypeName(pHelper, ref p);
				uint Count = GetCompressedValue(ref p);
				string[] Arguments = new string[Count];
				for (uint i = 0u; i < Count; i++)
				{
					Arguments[i] = this.GetSignatureTypeName(pHelper, ref p);
				}
				return Name + "<" + string.Join(",", Arguments) + ">";
			default:
				// Other bytes index ElementTypeNames; its empty entries and any value past its end
				// give an empty string.
				return ElementType < ElementTypeNames.Length ? ElementTypeNames[ElementType] : "";
			}
		}

		private unsafe string GetMemberRefParentName(void* pHelper, uint ClassRef)
		{
			// Decodes a MemberRefParent coded index with 3 tag bits, in the order TypeDef,
			// TypeRef, ModuleRef, MethodDef, TypeSpec. Adding the RID to the table's token base
			// builds the token: 0x11 has tag 1 and RID 2, giving TypeRef token 0x01000002. Tags 5
			// to 7 give null.
			uint tag = ClassRef & 7u;
			uint rid = ClassRef >> 3;
			switch (tag)
			{
			case 0u:
				return this.GetDotNETTokenName(pHelper, 4uL, rid + 33554432u);
			case 1u:
				return this.GetDotNETTokenName(pHelper, 2uL, rid + 16777216u);
			case 2u:
				return this.GetDotNETTokenName(pHelper, 67108864uL, rid + 436207616u);
			case 3u:
				return this.GetDotNETTokenName(pHelper, 64uL, rid + 100663296u);
			case 4u:
				return this.GetDotNETTokenName(pHelper, 134217728uL, rid + 452984832u);
			default:
				return null;
			}
		}

		public unsafe string GetDotNETTokenName(void* pHelper, uint Token)
		{
			ulong mask = 0uL;
			// Derives the table mask from the token's high byte for the tables this can name, so
			// 0x06000001 gives mask 64, MethodDef, and then defers to the three-argument overload.
			// Any other high byte leaves mask 0, for which no table item exists, so the result is
			// empty; user string tokens still work because the other overload checks for them
			// first.
			switch (Token & 4278190080u)
			{
			case 0u:
				mask = 1uL;
				break;
			case 16777216u:
				mask = 2uL;
				break;
			case 33554432u:
				mask = 4uL;
				break;
			case 67108864u:
				mask = 16uL;
				break;
			case 100663296u:
				mask = 64uL;
				break;
			case 167772160u:
				mask = 1024uL;
				break;
			case 335544320u:
				mask = 1048576uL;
				break;
			case 385875968u:
				mask = 8388608uL;
				break;
			case 436207616u:
				mask = 67108864uL;
				break;
			case 452984832u:
				mask = 134217728uL;
				break;
			case 536870912u:
				mask = 4294967296uL;
				break;
			case 587202560u:
				mask = 34359738368uL;
				break;
			case 637534208u:
				mask = 274877906944uL;
				break;
			case 654311424u:
				mask = 549755813888uL;
				break;
			case 671088640u:
				mask = 1099511627776uL;
				break;
			case 704643072u:
				mask = 4398046511104uL;
				break;
			}
			return this.GetDotNETTokenName(pHelper, mask, Token);
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Dispose() passes true, which runs Class_Terminate; with false nothing happens.
			if (disposing)
			{
				this.Class_Terminate();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Once cleanup has run, finalization is suppressed for this object.
			GC.SuppressFinalize(this);
		}
	}
}
