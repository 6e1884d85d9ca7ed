/*
 * Keeps one process-wide service provider that must be built exactly once from a service
 * collection before anything reads it. Building a second time, or reading the provider before
 * building, throws InvalidOperationException.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.ApplicationFramework
{
    public class RentaZoClientDependencyContainer
    {
        private static RentaZoClientDependencyContainer instance = new RentaZoClientDependencyContainer();

        private IServiceProvider serviceProvider;

        public static RentaZoClientDependencyContainer Instance
        {
            get { return RentaZoClientDependencyContainer.instance; }
        }

        public void BuildContainer(IServiceCollection serviceCollection)
        {
            if (this.serviceProvider != null)
            {
                throw new InvalidOperationException("Container has been already built!");
            }

            // ValidateOnBuild makes unresolvable registrations fail here instead of at first use,
            // and ValidateScopes rejects scoped services resolved from the root provider.
            this.serviceProvider = serviceCollection.BuildServiceProvider(
                new ServiceProviderOptions {ValidateOnBuild = true, ValidateScopes = true});
        }

        public IServiceProvider ServiceProvider
        {
            get
            {
                if (serviceProvider == null)
                {
                    throw new InvalidOperationException("Container must be built first!");
                }

                return serviceProvider;
            }
        }
    }
}
