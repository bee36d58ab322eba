/// <summary>
/// Plain record of one debug symbol's address, size, type and names.
/// </summary>
internal class DiaSymbolItem
{
    public ulong SymbolAddress;

    public ulong SymbolSize;

    public uint SymbolBaseType;

    public int SymbolOffset;

    public uint SymbolBitPos;

    public bool SymbolIsManaged;

    public string SymbolName;

    public string SymbolUndecoratedName;

    public string SymbolParentName;

    public string SymbolTypeName;
}
