/*
 * Carries an ArchiveRequest through the archive pipeline, next to the service provider,
 * parallelism limit and cancellation token that the Context base holds.
 */
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.Common.Contexts;
using System;
using System.Threading;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive;

internal class ArchiveContext : Context
{
    public ArchiveContext(IServiceProvider serviceServiceProvider, int maxDegreeOfParallelism,
        ArchiveRequest request, CancellationToken cancellationToken = default) : base(serviceServiceProvider,
        maxDegreeOfParallelism, cancellationToken)
    {
        Request = request;
    }

    /// <summary>
    /// Has a public setter, so any step holding the context can replace the request.
    /// </summary>
    public ArchiveRequest Request { get; set; }
}
