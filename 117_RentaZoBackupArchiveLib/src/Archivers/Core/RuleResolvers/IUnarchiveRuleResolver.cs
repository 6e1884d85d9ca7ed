namespace RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers
{
    /// <summary>
    /// <para>Defines the representation of an <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>'s
    /// resolvers for <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.Unarchive"/>operation.</para>
    /// </summary>
    internal interface IUnarchiveRuleResolver
    {
        /// <summary>
        /// Decides whether the current entry should be unarchived.
        /// </summary>
        /// <param name="entryName"></param>
        /// <returns>The decision about the unarchivation of the entry.</returns>
        bool ShouldUnarchived(string entryName);

        /// <summary>
        /// <para>Generates the path where the unarchiver should extract the item.</para>
        /// <para>Defines mapping rules for the current operation.</para>
        /// </summary>
        /// <param name="entryName">The path of the item.</param>
        /// <returns>The output path where the item should be extracted.</returns>
        string CreateDestinationPath(string entryName);
    }
}
