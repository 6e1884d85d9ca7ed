/*
 * Holds one process-wide service provider. It must be built once with BuildContainer before
 * ServiceProvider is read. Building it a second time, or reading it before it is built, throws
 * InvalidOperationException.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace RentaZo.AGTPlugin.Logic
{
    class DependencyContainer
    {
        private static readonly DependencyContainer instance = new DependencyContainer();

        private IServiceProvider serviceProvider = null;

        public static DependencyContainer Instance => instance;

        public IServiceProvider BuildContainer(IServiceCollection serviceCollection)
        {
            if (this.serviceProvider != null)
            {
                throw new InvalidOperationException("Container has been already built!");
            }

            // ValidateOnBuild checks at build time that every registration can be constructed, and
            // ValidateScopes stops scoped services from being resolved from the root provider.
            this.serviceProvider = serviceCollection.BuildServiceProvider(new ServiceProviderOptions
            {
                ValidateOnBuild = true,
                ValidateScopes = true
            });

            return this.serviceProvider;
        }

        public IServiceProvider ServiceProvider
        {
            get
            {
                if (this.serviceProvider == null)
                {
                    throw new InvalidOperationException("Container must be built first!");
                }

                return this.serviceProvider;
            }
        }
    }
}
