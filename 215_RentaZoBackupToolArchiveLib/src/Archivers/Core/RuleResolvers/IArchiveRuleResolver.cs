namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers
{
    /// <summary>
    /// Defines the contract for resolving rules during the archiving process.
    /// Implementers should determine whether a specific file should be archived
    /// and provide the entry name to use when adding the file to the archive.
    /// </summary>
    internal interface IArchiveRuleResolver
    {
        /// <summary>
        /// Determines whether a specific file should be included in the archive.
        /// </summary>
        /// <param name="filePath">The full path to the file that is being evaluated.</param>
        /// <returns>
        /// <c>true</c> if the file should be archived; otherwise, <c>false</c>.
        /// </returns>
        bool ShouldArchive(string filePath);

        /// <summary>
        /// Creates the entry name to be used when adding a file to the archive.
        /// </summary>
        /// <param name="filePath">The full path to the source file.</param>
        /// <returns>
        /// The name to assign to the archive entry for the specified file.
        /// </returns>
        string CreateEntryName(string filePath);
    }
}
