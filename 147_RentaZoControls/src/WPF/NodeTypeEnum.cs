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
        Node,
        // 064's import document list and 120's and 136's lists: a data row and a folder (group) row
        DataItem,
        Folder,
        // 120's translations lists name the row kinds without the suffix (a division is a slice of a document).
        Language = LanguageNode,
        Document = DocumentNode,
        Image = ImageNode,
        Package = PackageNode,
        Division = SliceNode
    }
}
