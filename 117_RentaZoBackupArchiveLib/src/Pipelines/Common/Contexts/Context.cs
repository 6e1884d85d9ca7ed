/*
 * Base state shared by a pipeline run: the service provider from which the shown operations
 * resolve their logger and file system, a parallelism limit and a cancellation token.
 */
using System;
using System.Threading;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.Contexts;

public abstract class Context
{
    protected Context(IServiceProvider serviceServiceProvider, int maxDegreeOfParallelism, CancellationToken cancellationToken = default)
    {
        ServiceProvider = serviceServiceProvider;
        MaxDegreeOfParallelism = maxDegreeOfParallelism;
        CancellationToken = cancellationToken;
    }

    public IServiceProvider ServiceProvider { get; }

    public int MaxDegreeOfParallelism { get; }

    public CancellationToken CancellationToken { get; set; }
}
