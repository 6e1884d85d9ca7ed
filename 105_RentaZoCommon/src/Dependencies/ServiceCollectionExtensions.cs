/*
 * Registers INGTMCustomConfig as transient, each resolution handing back
 * ConfigBase<CustomConfig>.Instance; returns the collection for chaining.
 */
using Bridarix.Utils;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Common.Dependencies
{
	public static class ServiceCollectionExtensions
	{
		public static IServiceCollection AddCommon(this IServiceCollection serviceCollection)
		{
			return serviceCollection.AddTransient<INGTMCustomConfig>(_ => ConfigBase<CustomConfig>.Instance);
		}
	}
}
