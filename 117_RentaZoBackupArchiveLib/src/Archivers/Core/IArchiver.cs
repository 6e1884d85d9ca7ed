using Microsoft.Extensions.DependencyInjection;
using RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.ArchiveLib.Models;
using ICSharpCode.SharpZipLib.Zip;
using ArchiveRequest = RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core
{
    /// <summary>
    /// <para>Defines the representation of an archive handler with mode-specific functions.</para>
    /// </summary>
    internal interface IArchiver
    {
        /// <summary>
        /// Zips the files declared in the <paramref name="archive"/>.
        /// </summary>
        /// <param name="archive">Metadata of where files should read.</param>
        /// <param name="zipOutputStream">The stream where the files will be zipped.</param>
        /// <param name="compressionSettings">Data of how to compress,
        /// parameter of <see cref="ICSharpCode.SharpZipLib.Zip"/>'s method.</param>
        /// <param name="ruleResolver">Defines where the file operations should insert the files from and to.</param>
        void Archive(Archive archive, ZipOutputStream zipOutputStream,
            ArchiveRequest.CompressionSettings compressionSettings, IArchiveRuleResolver ruleResolver);

        /// <summary>
        /// Unzips the files that the <paramref name="ruleResolver"/> defines the source input.
        /// </summary>
        /// <param name="zipInputStream">The stream where the files will be unzipped.</param>
        /// <param name="ruleResolver">Defines where the file operations should insert the files from and to.</param>
        void Unarchive(ZipInputStream zipInputStream, IUnarchiveRuleResolver ruleResolver);
    }
}
