using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DocConverters.XML.UI
{
	// In no part: written from its caller (050's AddDesktop), like 036's AddMsWordConverterUi.
	public static class XmlConverterUiExtensions
	{
		/// <summary>The warning sink XMLConverter resolves (GetRequiredService&lt;ILogWarningInFileWithSaveFileDialog&gt;).</summary>
		public static IServiceCollection AddXmlConverterUi(this IServiceCollection services)
			=> services.AddSingleton<ILogWarningInFileWithSaveFileDialog, LogWarningInFileWithSaveFileDialog>();
	}
}
