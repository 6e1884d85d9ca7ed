/*
 * Adds a service-collection extension that registers the converter UI's document-object-model
 * viewer.
 */
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DocConverters.MSWord.UI;

public static class MsWordConverterUiExtensions
{
	public static IServiceCollection AddMsWordConverterUi( this IServiceCollection services )
	{
		// A single shared ShowDocumentObjectModel instance answers every IShowDocumentObjectModel
		// request.
		services.AddSingleton<IShowDocumentObjectModel, ShowDocumentObjectModel>();
		return services;
	}	// AddMsWordConverterUi()
}	// static class MsWordConverterUiExtensions
