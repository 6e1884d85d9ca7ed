using System;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;
using RentaZo.Backup.ArchiveLib.Options;
using RentaZo.Backup.ArchiveLib.Options.Core.Extensions;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive;

namespace RentaZo.Backup.ArchiveLib
{
    /// <summary>
    /// Entry point for unarchiving: runs the unarchive pipeline on a request with the configured
    /// options. MaxDegreeOfParallelism is 1 unless the options set it.
    /// </summary>
    public class UnarchiveManager
    {
        private readonly UnarchiveManagerOptions options = new UnarchiveManagerOptions { MaxDegreeOfParallelism = 1 };

        public UnarchiveManager(Action<UnarchiveManagerOptions> configure = null)
        {
            configure?.Invoke(options);
        }

        public void Unarchive(UnarchiveRequest request, CancellationToken cancellationToken = default)
        {
            var services = new ServiceCollection().AddArchiverOptions(options);
            services.AddTransient(_ => options.UnarchiveTriggerEventHandler);
            using var serviceProvider = services.BuildServiceProvider();
            new UnarchivePipeline().Execute(new UnarchiveContext(serviceProvider, options.MaxDegreeOfParallelism, request, cancellationToken));
        }
    }
}
