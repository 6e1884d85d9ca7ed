namespace RentaZo.CP.Connectors.Git.GitClient
{
    /// <summary>
    /// Describes a file or a folder in a local repository.
    /// </summary>
    internal class TreeEntry
    {
        /// <summary>
        /// The file or folder name.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// The path to the file or folder.
        /// </summary>
        public string Path { get; set; }
        
        /// <summary>
        /// The hash of the file or folder.
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// The size of the file in bytes. This property is meaningful only for files and is 0 for folders.
        /// </summary>
        public long Size { get; set; }
    }
}
