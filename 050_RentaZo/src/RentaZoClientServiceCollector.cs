/*
 * Extension method that adds the client's local services as singletons and returns the same
 * collection, so further registrations can chain onto it.
 */
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Security;
using System.Windows.Threading;
using RentaZo.Security.Client;
using RentaZo.Security.Client.WCF;

namespace RentaZo
{
    internal static class RentaZoClientServiceCollector
    {
        internal static IServiceCollection RegisterRentaZoClientLocalDeps(this IServiceCollection services)
        {
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so call this from the
            // thread whose dispatcher the app should use.
            return services.AddSingleton(Dispatcher.CurrentDispatcher)
                .AddSingleton<IRemotingObjectFactory, RemotingObjectFactory>()
                .AddSingleton<IServerKeyProvider, WcfServerKeyProvider>();
        }
    }
}
