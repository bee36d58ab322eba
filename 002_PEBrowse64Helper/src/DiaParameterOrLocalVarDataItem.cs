/// <summary>
/// Plain record of one parameter or local variable symbol.
/// </summary>
internal class DiaParameterOrLocalVarDataItem
{
    public uint SymbolIndexId;

    public uint SymbolOffset;

    public uint SymbolType;

    public string SymbolName;

    public string SymbolTypeName;
}
