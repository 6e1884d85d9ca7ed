/*
 * Registers the factory wrapper as the one shared implementation of the factory interface in a
 * dependency-injection service collection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DocConverterFramework.Sdk.UI
{
	public static class DocConverterFrameworkSdkUiExtensions
	{
		public static IServiceCollection AddDocumentConverterControl(this IServiceCollection services)
		{
			return services.AddSingleton<IDocumentConverterControlFactory, DocumentConverterControlFactoryWrapper>();
		}
	}
}
