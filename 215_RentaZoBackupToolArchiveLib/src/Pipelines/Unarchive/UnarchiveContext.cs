using System;
using System.Threading;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;
using RentaZo.Backup.Tool.Common.Contexts;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive;

/// <summary>
/// Holds the unarchive request so all steps share it.
/// </summary>
internal class UnarchiveContext : Context
{
    public UnarchiveContext(IServiceProvider serviceProvider, int maxDegreeOfParallelism, UnarchiveRequest request, CancellationToken cancellationToken = default)
        : base(serviceProvider, maxDegreeOfParallelism, cancellationToken)
    {
        Request = request;
    }

    public UnarchiveRequest Request { get; set; }
}
