using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Translation.Progress
{
	/// <summary>
	/// The extension methods related to the progress services.
	/// </summary>
	public static class ServiceCollectionExtensions
	{
		/// <summary>
		/// Registers the progress services as transient services.
		/// </summary>
		public static IServiceCollection AddProgressServices(this IServiceCollection serviceCollection)
		{
			// Transient registration is enough because both services are stateless and a new
			// instance per resolve costs nothing.
			serviceCollection.AddTransient<IDocumentProgressCountsService, DocumentProgressCountsService>();
			serviceCollection.AddTransient<IDocumentProgressCalculator, DocumentProgressCalculator>();

			return serviceCollection;
		}
	}
}
