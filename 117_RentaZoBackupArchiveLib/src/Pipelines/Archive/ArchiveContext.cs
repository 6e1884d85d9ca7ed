/*
 * Carries one archive request through the archive pipeline, adding the request to the service
 * provider, parallelism limit and cancellation token that the base context holds.
 */
using System;
using System.Threading;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Contexts;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive;

internal class ArchiveContext : Context
{
    public ArchiveContext(IServiceProvider serviceServiceProvider, int maxDegreeOfParallelism, ArchiveRequest request, CancellationToken cancellationToken = default)
        : base(serviceServiceProvider, maxDegreeOfParallelism, cancellationToken)
    {
        Request = request;
    }

    public ArchiveRequest Request { get; set; }
}
