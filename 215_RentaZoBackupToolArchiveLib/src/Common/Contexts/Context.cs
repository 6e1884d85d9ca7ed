using System;
using System.Threading;

namespace RentaZo.Backup.Tool.Common.Contexts;

/// <summary>
/// Base for the pipeline contexts; the service provider is the only source of the logger and the
/// file system.
/// </summary>
public abstract class Context
{
    protected Context(IServiceProvider serviceProvider, int maxDegreeOfParallelism, CancellationToken cancellationToken = default)
    {
        ServiceProvider = serviceProvider;
        MaxDegreeOfParallelism = maxDegreeOfParallelism;
        CancellationToken = cancellationToken;
    }

    public IServiceProvider ServiceProvider { get; }

    public int MaxDegreeOfParallelism { get; }

    public CancellationToken CancellationToken { get; }
}
