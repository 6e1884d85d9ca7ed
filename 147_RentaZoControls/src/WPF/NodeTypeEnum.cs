namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Kinds of node that a hierarchical list can hold.
    /// </summary>
    public enum NodeTypeEnum : int
    {
        LanguageNode,
        FolderNode,
        DocumentNode,
        ImageNode,
        SliceNode,
        VendorNode,
        PackageNode,
        Node
    }
}
