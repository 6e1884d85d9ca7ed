/*
 * Process-wide singleton holding one IServiceProvider. BuildContainer may run only once and builds
 * with validation on build and on scopes. ServiceProvider throws until that build has happened.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace RentaZo.DeepLV2MT
{
    internal class DependencyContainer
    {
        private static readonly DependencyContainer instance = new DependencyContainer();

        private IServiceProvider serviceProvider;

        public static DependencyContainer Instance => instance;

        public IServiceProvider BuildContainer(IServiceCollection serviceCollection)
        {
            // A second build throws instead of replacing the provider that clients have already
            // been resolved from.
            if (serviceProvider != null)
            {
                throw new InvalidOperationException("Container has been already built!");
            }

            serviceProvider = serviceCollection.BuildServiceProvider(new ServiceProviderOptions
            {
                ValidateOnBuild = true,
                ValidateScopes = true
            });
            return serviceProvider;
        }

        public IServiceProvider ServiceProvider
        {
            get
            {
                // Any resolve before the plugin's Initialize ends up here.
                if (serviceProvider == null)
                {
                    throw new InvalidOperationException("Container must be built first!");
                }
                return serviceProvider;
            }
        }
    }
}
