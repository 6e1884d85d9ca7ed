/*
 * Calls AddNumberRecognizerServices, then registers the shared
 * ChangeTrackedLookupExecuter.Instance as the singleton IChangeTrackedLookupExecuter, and returns
 * the same collection so calls can be chained.
 */
using RentaZo.CoreStructures.Lookup;
using RentaZo.TranslationEnvironment.Common.Numbers;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.TranslationEnvironment.Common
{
	public static class ServiceCollectionExtensions
	{
		public static IServiceCollection AddTranslationEnvironmentCommonServices(this IServiceCollection serviceCollection)
		{
			serviceCollection.AddNumberRecognizerServices();
			serviceCollection.AddSingleton<IChangeTrackedLookupExecuter>(ChangeTrackedLookupExecuter.Instance);
			return serviceCollection;
		}
	}
}
