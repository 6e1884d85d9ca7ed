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
        // 136's TM file import list: a file row (its model's type is TmxNode for every file kind) and a group row.
        TmxNode = DocumentNode, Leaf = DocumentNode, Item = DocumentNode, Group = Folder,
        // 120's translations lists: a document shown once for all its target languages, an embedded object
        // (image) row, and the kinds that stop a walk up the rows (a hidden root, an unknown row).
        GroupedDocument,
        EmbeddedObject,
        InvisibleRootFolder,
        UnknownType,
        // 120's server translations lists: a document embedded in another one, and the deleted documents' root.
        ChildDocument,
        DeletedDirectory,
        // 120's translations lists name the row kinds without the suffix (a division is a slice of a document).
        Language = LanguageNode,
        Document = DocumentNode,
        Image = ImageNode,
        Package = PackageNode,
        Division = SliceNode,
        // Other names 120's translations lists use for the same kinds.
        DocumentDivision = SliceNode,
        DocDivision = SliceNode,
        TargetLanguage = LanguageNode,
        PackageDocument = PackageNode,
        Doc = DocumentNode,
        DocGrouped = GroupedDocument,
        Root = InvisibleRootFolder,
        PackageRoot = PackageNode,
        FOLDER = Folder,
        DOC_INDIVIDUAL_FILE = DocumentNode,
        DOC_GROUPED_FILE = GroupedDocument,
        DOCGRIDROOT = InvisibleRootFolder,
        ONLINEDOCGRIDROOT = InvisibleRootFolder,
        // 160's archiving expression test list: a directory row and a file row.
        Directory = Folder,
        File = DocumentNode,
        // 120's finance lists (tasks and costs): a group row and a row under it.
        Parent = Folder,
        Child = DataItem,
        // 120's storage viewer: a directory and a file of a server project's online filesystem.
        DirectoryMetaData = Folder,
        TranslationDocument = DocumentNode
    }
}
