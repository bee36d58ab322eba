/// <summary>
/// Plain record mapping a code offset to a source file line.
/// </summary>
internal class DiaSourceLineItem
{
    public uint SourceLineOffset;

    public uint SourceLineNumber;

    public uint SourceLineLength;

    public string SourceFileName;
}
