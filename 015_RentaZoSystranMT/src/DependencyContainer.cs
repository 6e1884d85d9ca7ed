/*
 * Holds one shared service provider for the process. Callers build it once from a service
 * collection and then read it through ServiceProvider. Building a second time, or reading before
 * the first build, throws InvalidOperationException.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.SystranMT
{
	internal class DependencyContainer
	{
		public static DependencyContainer Instance { get => instance; }

        private static readonly DependencyContainer instance = new();

        private IServiceProvider? serviceProvider;

        public IServiceProvider BuildContainer(IServiceCollection serviceCollection)
        {
            if (serviceProvider is not null)
            {
                throw new InvalidOperationException("Container has been already built!");
            }

            // ValidateOnBuild reports registrations that cannot be resolved while the provider is
            // being built, not at first use. ValidateScopes rejects scoped services resolved from
            // the root provider.
            serviceProvider = serviceCollection.BuildServiceProvider(new ServiceProviderOptions()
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
                if (serviceProvider is null)
                {
                    throw new InvalidOperationException("Container must be built first!");
                }

                return serviceProvider;
            }
        }
    }
}
