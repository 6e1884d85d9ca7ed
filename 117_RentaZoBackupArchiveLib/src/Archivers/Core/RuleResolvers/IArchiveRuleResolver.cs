namespace RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers
{
    /// <summary>
    /// <para>Defines the representation of an <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>'s
    /// resolvers for item paths.</para>
    /// </summary>
    internal interface IArchiveRuleResolver
    {
        /// <summary>
        /// Decides whether the current item should be archived.
        /// </summary>
        /// <param name="filePath">The path of the item.</param>
        /// <returns>The decision about the archivation of the file.</returns>
        bool ShouldArchive(string filePath);

        /// <summary>
        /// <para>Generates the path for an item that should be saved in the <i>.zip</i> archive.</para>
        /// <para>Declares mapping "rules" for the current operation.</para>.
        /// </summary>
        /// <param name="filePath">The item where the item path will be generated.</param>
        /// <returns>The path that should be saved in the <i>.zip</i> archive.</returns>
        string CreateEntryName(string filePath);
    }
}
