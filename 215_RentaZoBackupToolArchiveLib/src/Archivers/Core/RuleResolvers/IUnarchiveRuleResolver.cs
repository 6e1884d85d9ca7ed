namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers
{
    /// <summary>
    /// Provides functionality to determine extraction rules and construct destination
    /// paths for entries in an archive.
    /// </summary>
    internal interface IUnarchiveRuleResolver
    {
        /// <summary>
        /// Determines whether a given archive entry should be extracted.
        /// </summary>
        /// <param name="entryName">The name of the archive entry to evaluate.</param>
        /// <returns>True if the entry should be extracted; otherwise false.</returns>
        bool ShouldUnarchive(string entryName);

        /// <summary>
        /// Creates the destination path to use when extracting a specified archive entry.
        /// </summary>
        /// <param name="entryName">The name of the archive entry whose destination path will be created.</param>
        /// <returns>The absolute or relative destination path for the given archive entry.</returns>
        string CreateDestinationPath(string entryName);
    }
}
