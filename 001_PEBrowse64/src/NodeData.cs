internal class NodeData
{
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
