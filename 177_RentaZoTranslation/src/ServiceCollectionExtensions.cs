/*
 * Registers the translation module's services in a dependency-injection container by delegating to
 * the progress-service registration.
 */
using Microsoft.Extensions.DependencyInjection;

using RentaZo.Translation.Progress;

namespace RentaZo.Translation
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the progress services.
        /// </summary>
        /// <param name="serviceCollection"></param>
        public static IServiceCollection AddTranslationServices(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddProgressServices();
            // Returning the same collection lets callers chain further Add calls.
            return serviceCollection;
        }


    }
}
