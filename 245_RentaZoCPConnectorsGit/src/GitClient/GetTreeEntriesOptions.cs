namespace RentaZo.CP.Connectors.Git.GitClient
{
    /// <summary>
    /// How file and folder lists are gathered.
    /// </summary>
    internal class GetTreeEntriesOptions
    {
        /// <summary>
        /// Fill in the hash and size of each entry.
        /// </summary>
        public bool GetDetails { get; set; }

        /// <summary>
        /// Walk the nested folders too.
        /// </summary>
        public bool Recursive { get; set; }
    }
}
