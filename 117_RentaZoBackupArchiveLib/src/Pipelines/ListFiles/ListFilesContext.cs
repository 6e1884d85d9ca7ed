/*
 * Context for listing an archive's entries: it holds the archive path as input and the entry names
 * as output, with parallelism fixed at one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Contexts;

namespace RentaZo.Backup.ArchiveLib.Pipelines.ListFiles;

internal class ListFilesContext : Context
{
    public ListFilesContext(IServiceProvider serviceServiceProvider, string archivedFilePath, CancellationToken cancellationToken = default) : base(
        serviceServiceProvider, 1, cancellationToken)
    {
        ArchivedFilePath = archivedFilePath;
    }

    public string ArchivedFilePath { get; internal set; }
    /// <summary>
    /// Null until the trigger operation fills it.
    /// </summary>
    public List<string> Results { get; internal set; }
}
