/*
 * Registers ApiClientConnection as the one shared IApiClientConnectionConfiguration, so settings
 * are read once, when the container first resolves it and supplies its IAppSettingsProvider
 * argument.
 */
using RentaZo.Common.WCFCommunication.Compatibility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace RentaZo.Common.WCFCommunication.Dependecies
{
	public static class ServiceCollectionExtensions
	{
		public static IServiceCollection AddDesktopApiConfigurable(this IServiceCollection serviceCollection)
		{
			serviceCollection.AddSingleton<IApiClientConnectionConfiguration, ApiClientConnection>();

			return serviceCollection;
		}

	}
}
