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
			public ulong TableMask;

			public uint RecordCount;

			public uint FirstRecordOffset;

			public uint RecordSize;
		}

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

		private bool bLargeStringOffset = false;

		private bool bLargeGUIDOffset = false;

		private bool bLargeBlobOffset = false;

		private ulong DotNETStringHeapOffset = 0uL;

		private ulong DotNETBlobHeapOffset = 0uL;

		private ulong DotNETMetadataHeapOffset = 0uL;

		private ulong DotNETUserStringHeapOffset = 0uL;

		private ArrayList DotNETMetadataTablesList = new ArrayList();

		private void Class_Terminate()
		{
		}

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

		public bool LargeTypeDefOrRefToken()
		{
			bool result;
			if (this.TypeDefCount <= 16383u)
			{
				if (this.TypeRefCount <= 16383u)
				{
					result = (this.TypeSpecCount > 16383u);
					return result;
				}
			}
			result = true;
			return result;
		}

		public bool LargeHasConstantToken()
		{
			bool result;
			if (this.FieldCount <= 16383u)
			{
				if (this.ParamCount <= 16383u)
				{
					result = (this.PropertyCount > 16383u);
					return result;
				}
			}
			result = true;
			return result;
		}

		public bool LargeHasCustomAttributeToken()
		{
			bool result;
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
																			result = (this.ExportedTypeCount > 2047u);
																			return result;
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
			result = true;
			return result;
		}

		public bool LargeHasFieldMarshalToken()
		{
			bool result;
			if (this.FieldCount <= 32767u)
			{
				result = (this.ParamCount > 32767u);
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool LargeHasDeclSecurityToken()
		{
			bool result;
			if (this.TypeDefCount <= 16383u)
			{
				if (this.MethodCount <= 16383u)
				{
					result = (this.AssemblyCount > 16383u);
					return result;
				}
			}
			result = true;
			return result;
		}

		public bool LargeTypeOrMethodToken()
		{
			bool result;
			if (this.TypeDefCount <= 16383u)
			{
				result = (this.MethodCount > 16383u);
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool LargeMemberRefParentToken()
		{
			bool result;
			if (this.TypeDefCount <= 8191u)
			{
				if (this.TypeRefCount <= 8191u)
				{
					if (this.ModuleRefCount <= 8191u)
					{
						if (this.MethodCount <= 8191u)
						{
							result = (this.TypeSpecCount > 8191u);
							return result;
						}
					}
				}
			}
			result = true;
			return result;
		}

		public bool LargeHasSemanticsToken()
		{
			bool result;
			if (this.EventCount <= 32767u)
			{
				result = (this.PropertyCount > 32767u);
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool LargeMethodDefOrRefToken()
		{
			bool result;
			if (this.MethodCount <= 32767u)
			{
				result = (this.MemberRefCount > 32767u);
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool LargeMemberForwardedToken()
		{
			bool result;
			if (this.FieldCount <= 32767u)
			{
				result = (this.MethodCount > 32767u);
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool LargeImplementationToken()
		{
			bool result;
			if (this.FileCount <= 16383u)
			{
				if (this.AssemblyRefCount <= 16383u)
				{
					result = (this.ExportedTypeCount > 16383u);
					return result;
				}
			}
			result = true;
			return result;
		}

		public bool LargeCustomAttributeTypeToken()
		{
			bool result;
			if (this.TypeRefCount <= 8191u)
			{
				if (this.TypeDefCount <= 8191u)
				{
					if (this.MethodCount <= 8191u)
					{
						result = (this.MemberRefCount > 8191u);
						return result;
					}
				}
			}
			result = true;
			return result;
		}

		public bool LargeResolutionScopeToken()
		{
			bool result;
			if (this.ModuleCount <= 16383u)
			{
				if (this.ModuleRefCount <= 16383u)
				{
					if (this.AssemblyRefCount <= 16383u)
					{
						result = (this.TypeRefCount > 16383u);
						return result;
					}
				}
			}
			result = true;
			return result;
		}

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

		private unsafe void RetreatToPrevRecord(_METADATA_TABLE_STREAM_HEADER* pmtsh, ulong TableMask, ref byte* pStartOfData)
		{
			switch (TableMask)
			{
			case 1uL:
				pStartOfData -= 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeGUIDOffset ? 4 : 2;
				pStartOfData -= this.bLargeGUIDOffset ? 4 : 2;
				pStartOfData -= this.bLargeGUIDOffset ? 4 : 2;
				break;
			case 2uL:
				pStartOfData -= this.LargeTypeDefOrRefToken() ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				pStartOfData -= this.bLargeStringOffset ? 4 : 2;
				break;
			case 4uL:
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
			uint recordIndex = (Token & 65535u) - 1u;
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
			uint tableRecordCount = this.GetTableRecordCount(TableMask);
			for (uint i = 0u; i < tableRecordCount; i++)
			{
				RecordSize = this.AdvanceToNextRecord(TableMask, ref pStartOfData);
			}
		}

		private void UpdateMetaDataTableFields(ulong TableMask, uint Offset, uint RecordSize)
		{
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
			throw new NotImplementedException();
		}

		public unsafe string GetDotNETTokenName(void* pHelper, ulong TableMask, uint Token)
		{
			throw new NotImplementedException();
		}

		private unsafe string GetMemberRefParentName(void* pHelper, uint ClassRef)
		{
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
			if (disposing)
			{
				this.Class_Terminate();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
