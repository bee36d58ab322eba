/// <summary>
/// Plain record of one stack-frame entry; the int fields hold native flag values as reported.
/// </summary>
internal class DiaFrameDataItem
{
    public ulong VirtualAddress;

    public uint AddressOffset;

    public uint AddressSection;

    public uint LengthBlock;

    public uint LengthLocals;

    public uint LengthParameters;

    public uint LengthPrologue;

    public uint LengthSavedRegisters;

    public uint MaxStack;

    public uint RelativeVirtualAddress;

    public uint FrameType;

    public int AllocatesBasePointer;

    public int CPlusPlusExceptionHandling;

    public int SystemExceptionHandling;
}
