using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Options.Core.Extensions
{
    /// <summary>
    /// Extension methods for the <see cref="IServiceCollection"/> interface.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds archiving services to the <see cref="IServiceCollection"/>.
        /// </summary>
        /// <param name="serviceCollection">Service collection.</param>
        /// <param name="archiverOptions">Archiving options.</param>
        /// <returns>Service collection.</returns>
        public static IServiceCollection AddArchiverOptions(this IServiceCollection serviceCollection, IArchiverOptions archiverOptions)
        {
            // Logger and handlers are registered transient and resolve to null when options or the
            // property are null.
            serviceCollection.AddTransient(_ => archiverOptions?.Logger);
            // The file system is a singleton; without one supplied, the real disk-backed
            // FileSystem is used.
            serviceCollection.AddSingleton(_ => archiverOptions?.FileSystem ?? new FileSystem());
            serviceCollection.AddTransient<IArchiverEventHandler>(_ => archiverOptions?.ArchiverEventHandler);
            serviceCollection.AddTransient<IArchiverServiceEventHandler>(_ => archiverOptions?.ArchiverServiceEventHandler);

            return serviceCollection;
        }
    }
}
