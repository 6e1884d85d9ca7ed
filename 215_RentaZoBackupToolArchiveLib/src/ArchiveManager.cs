using System;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.ArchiveLib.Options;
using RentaZo.Backup.Tool.ArchiveLib.Options.Core.Extensions;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive;

namespace RentaZo.Backup.Tool.ArchiveLib
{
    /// <summary>
    /// Entry point for archiving: runs the archive pipeline on a request with the configured
    /// options. MaxDegreeOfParallelism is 1 unless the options set it.
    /// </summary>
    public class ArchiveManager
    {
        private readonly ArchiveManagerOptions options = new ArchiveManagerOptions { MaxDegreeOfParallelism = 1 };

        public ArchiveManager(Action<ArchiveManagerOptions> configure = null)
        {
            configure?.Invoke(options);
        }

        public void Archive(ArchiveRequest request, CancellationToken cancellationToken = default)
        {
            var services = new ServiceCollection().AddCoreOptions(options).AddArchiverOptions(options);
            services.AddTransient(_ => options.Preprocessor);
            services.AddTransient(_ => options.ArchiveTriggerEventHandler);
            using var serviceProvider = services.BuildServiceProvider();
            new ArchivePipeline().Execute(new ArchiveContext(serviceProvider, options.MaxDegreeOfParallelism, request, cancellationToken));
        }
    }
}
