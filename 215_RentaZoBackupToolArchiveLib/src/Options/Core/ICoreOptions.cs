/*
 * Groups a logger with an IFileSystem abstraction, so file access can be substituted.
 */
using System.IO.Abstractions;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Options.Core
{
    public interface ICoreOptions
    {
        ILogger Logger { get; set; }
        IFileSystem FileSystem { get; set; }
    }
}
