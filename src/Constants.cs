//===================================================================
// Indexes of the optional header's data directories
//===================================================================
static class Constants
{
	/// <summary>
	/// Each value is an index into the optional header's DataDirectory array, whose entries hold an
	/// RVA and a size; for example, WalkBaseRelocations reads entry 5 and ResourceDirectoryAt reads
	/// entry 2 through these names.
	/// </summary>
	public const int DataExportDirectory = 0;
	public const int DataImportDirectory = 1;
	public const int DataResourceDirectory = 2;
	public const int DataExceptionDirectory = 3;
	public const int DataSecurityDirectory = 4;
	public const int DataBaseRelocDirectory = 5;
	public const int DataDebugDirectory = 6;
	public const int DataArchitectureDirectory = 7;
	public const int DataGlobalPtrDirectory = 8;
	public const int DataTLSDirectory = 9;
	public const int DataLoadConfigDirectory = 10;
	public const int DataBoundImportDirectory = 11;
	/// <summary>
	/// Entry 12 is the import address table itself, while ImportDescriptor walks the descriptors of
	/// entry 1 or entry 13.
	/// </summary>
	public const int DataIATDirectory = 12;
	public const int DataDelayImportDirectory = 13;
	public const int DataComDescriptorDirectory = 14;
}
