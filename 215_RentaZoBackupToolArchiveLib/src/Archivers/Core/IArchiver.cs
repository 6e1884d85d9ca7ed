using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using System.IO.Abstractions;
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using ZipLib = ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core
{
    /// <summary>  
    /// Defines operations for creating and extracting archives using specified file systems and compression  
    /// settings.  
    /// </summary>  
    /// <remarks>  
    /// Implementations of this interface are responsible for handling archive operations, including  
    /// compression and decompression, based on the provided archive rules and compression settings.  
    /// </remarks>  
    internal interface IArchiver
    {
        /// <summary>
        /// Creates an archive using the provided archive details, output stream, compression settings, and rule
        /// resolver.  
        /// </summary>
        /// <param name="archive">The metadata and structure of the archive to be created.</param>
        /// <param name="zipOutputStream">The output stream where the archive data will be written.</param>
        /// <param name="compressionSettings">The compression level and parameters to apply when creating the archive.</param>
        /// <param name="ruleResolver">The resolver used to determine which files to include and how to handle archive  
        /// rules.</param>
        void Archive(
            Archive             archive,
            ZipLib.ZipOutputStream     zipOutputStream,
            CompressionSettings compressionSettings,
            IArchiveRuleResolver     ruleResolver);

        /// <summary>
        /// Extracts files from a ZIP archive using the provided ZIP input stream and rule resolver.
        /// </summary>
        /// <param name="zipInputStream">The input stream containing the ZIP archive to unarchive.</param>
        /// <param name="ruleResolver">The resolver used to determine extraction rules for files within the archive.</param>
        void Unarchive(
            ZipLib.ZipInputStream     zipInputStream,
            IUnarchiveRuleResolver     ruleResolver);
    }

    /// <summary>
    /// Defines a factory interface for creating instances of <see cref="IArchiver"/> based on the provided file system.
    /// </summary>
    internal interface IArchiverFactory
    {
        /// <summary>
        /// Creates an instance of an archiver based on the specified file system.
        /// </summary>
        /// <param name="fileSystem">
        /// The file system instance used by the archiver to create.
        /// </param>
        /// <returns>
        /// An instance of <see cref="IArchiver"/>.
        /// </returns>
        IArchiver Create(IFileSystem fileSystem);
    }
}
