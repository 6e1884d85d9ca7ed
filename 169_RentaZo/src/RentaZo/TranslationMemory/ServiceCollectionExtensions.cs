/*
 * Registers ServerNGTMCompatibilityChecker as a singleton IServerNGTMCompatibilityChecker, so
 * every consumer shares one instance, and returns the collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.TranslationMemory
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddServerNGTMCompatibilityChecker(this IServiceCollection services)
        {
            return services.AddSingleton<IServerNGTMCompatibilityChecker, ServerNGTMCompatibilityChecker>();
        }
    }
}
