using System.IO.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core
{
    /// <summary>
    /// <para>Defines the representation of a factory, that generates
    /// <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.IArchiver"/> instance.</para>
    /// <para>Injected via <see cref="Microsoft.Extensions.DependencyInjection"/>.</para>
    /// </summary>
    internal interface IArchiverFactory
    {
        /// <summary>
        /// Generates a handler for <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>.
        /// </summary>
        /// <param name="fileSystem"></param>
        /// <returns>A generated handler.</returns>
        IArchiver Create(IFileSystem fileSystem);
    }
}
