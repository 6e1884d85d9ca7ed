/*
 * Copies option values into a dependency injection container. Core options supply the logger and
 * the file system, and archiver options supply the two event handlers, each through a factory that
 * returns the value held by the options object.
 */
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Options.Core;
using Microsoft.Extensions.DependencyInjection;
using System.IO.Abstractions;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Options.Core.Extensions
{
    internal static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddCoreOptions(this IServiceCollection serviceCollection, RentaZo.Backup.Tool.ArchiveLib.Options.Core.ICoreOptions coreOptions)
        {
            // The file system is a singleton, so every resolution shares one instance, and a real
            // FileSystem is created only when the options leave it null.
            serviceCollection
                .AddTransient((_) => coreOptions?.Logger)
                .AddSingleton((_) => coreOptions.FileSystem ?? new FileSystem());

            return serviceCollection;
        }

        public static IServiceCollection AddArchiverOptions(this IServiceCollection serviceCollection, RentaZo.Backup.Tool.ArchiveLib.Options.Core.IArchiverOptions archiverOptions)
        {
            serviceCollection
                .AddTransient((_) => archiverOptions?.ArchiverEventHandler)
                .AddTransient((_) => archiverOptions?.ArchiverServiceEventHandler);

            return serviceCollection;
        }
    }
}
