using System.IO.Abstractions;
using Microsoft.Extensions.Logging;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;

namespace RentaZo.Backup.ArchiveLib.Options.Core
{
    /// <summary>
    /// Contractual definition that provides the necessary data for the <see cref="Archivers"/> operation.
    /// </summary>
    public interface IArchiverOptions
    {
        /// <summary>
        /// <para>Contains the logging object of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>.</para>
        /// <para>The default value is <see langword="null"/>, thus the methods of the
        /// <see cref="Microsoft.Extensions.Logging.ILogger"/> interface are not used.</para>
        /// </summary>
        ILogger Logger { get; set; }

        /// <summary>
        /// <para>Specifies which <see cref="IFileSystem"/> should the <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/> instance use.</para>
        /// </summary>
        IFileSystem FileSystem { get; set; }

        /// <summary>
        /// <para>Provides the basic <see cref="System.EventHandler"/> method definitions for
        /// <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>.</para>
        /// <para>The default value is <see langword="null"/>, thus none of the
        /// <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/> events are being in use.</para>
        /// </summary>
        /// <seealso cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.FileProcessingStarted"/>
        IArchiverEventHandler ArchiverEventHandler { get; set; }

        /// <summary>
        /// <para>Provides the basic <see cref="System.EventHandler"/> method definitions for
        /// <see cref="RentaZo.Backup.ArchiveLib.Archivers.Services.ArchiverService"/>.</para>
        /// <para>The default value is <see langword="null"/>, thus none of the
        /// <see cref="RentaZo.Backup.ArchiveLib.Archivers.Services.ArchiverService"/> events are being in use.</para>
        /// </summary>
        /// <seealso cref="RentaZo.Backup.ArchiveLib.Archivers.Services.ArchiverService.ArchiveProcessingStarted"/>
        IArchiverServiceEventHandler ArchiverServiceEventHandler { get; set; }

        /// <summary>
        /// <para>Specifies how many threads are being used to process the given operation.</para>
        /// <para>The default value is <b>1</b>, thus the <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/> doesn't work in parallel.</para>
        /// <br/>
        /// <para><inheritdoc cref="System.Threading.Tasks.Parallel.ForEach{TSource}(System.Collections.Generic.IEnumerable{TSource},System.Action{TSource})" path="/remarks"/></para>
        /// </summary>
        int MaxDegreeOfParallelism { get; set; }
    }
}
