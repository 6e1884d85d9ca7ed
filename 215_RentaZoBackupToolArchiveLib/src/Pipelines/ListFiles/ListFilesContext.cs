/*
 * Holds the path of the archive to list and, once the listing trigger runs, the file names found
 * in it.
 */
using RentaZo.Backup.Tool.Common.Contexts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.ListFiles;

internal class ListFilesContext : Context
{
    /// <summary>
    /// Parallelism is fixed at one for listing.
    /// </summary>
    public ListFilesContext(IServiceProvider serviceServiceProvider, string archivedFilePath, CancellationToken cancellationToken = default) : base(serviceServiceProvider, 1, cancellationToken)
    {
        ArchivedFilePath = archivedFilePath;
    }

    public string ArchivedFilePath { get; internal set; }

    /// <summary>
    /// Stays null until the listing trigger assigns it.
    /// </summary>
    public List<string>? Results { get; internal set; } = null;
}
