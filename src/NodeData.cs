// MainForm names the node types without their class.
global using tNodeType = NodeData.tNodeType;

internal class NodeData
{
    // Views a node offers, combined in NodeViewSet
    public const uint vmNone = 0;
    public const uint vmMemory = 1;
    public const uint vmDetail = 2;
    public const uint vmDisassembly = 4;

    // ntDataDirectory and ntDataDirectories, ntSectionEntry and ntSectionHeader each name one node
    public enum tNodeType
    {
        ntNone,
        ntDOSHeader,
        ntFileHeader,
        ntOptionalHeader,
        ntDataDirectory,
        ntDataDirectories = ntDataDirectory,
        ntSectionEntry,
        ntSectionHeader = ntSectionEntry,
        ntDebug,
        ntDotNET,
        ntIL,
        ntNative,
        ntFileImage
    }

    public tNodeType NodeType;
    public uint NodeViewSet;
    public ulong NodeHelper;
    public ulong NodeSize;
    public string NodeString;

    /// <summary>
    /// NodeString is always null after this constructor; display text must be assigned separately.
    /// </summary>
    public NodeData(tNodeType NodeType, uint NodeViewSet, ulong NodeHelper, ulong NodeSize)
    {
        this.NodeType = NodeType;
        this.NodeViewSet = NodeViewSet;
        this.NodeHelper = NodeHelper;
        this.NodeSize = NodeSize;
        this.NodeString = null;
    }

    /// <summary>
    /// Leaves every field at its default: zero values and a null NodeString.
    /// </summary>
    public NodeData() { }
}
