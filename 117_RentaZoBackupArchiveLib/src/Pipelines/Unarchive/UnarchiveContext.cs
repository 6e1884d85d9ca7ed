using System;
using System.Threading;
using RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Contexts;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive;

/// <summary>
/// Holds the unarchive request so all steps share it.
/// </summary>
internal class UnarchiveContext : Context
{
    public UnarchiveContext(IServiceProvider serviceServiceProvider, int maxDegreeOfParallelism, UnarchiveRequest request, CancellationToken cancellationToken = default)
        : base(serviceServiceProvider, maxDegreeOfParallelism, cancellationToken)
    {
        Request = request;
    }

    public UnarchiveRequest Request { get; set; }
}
