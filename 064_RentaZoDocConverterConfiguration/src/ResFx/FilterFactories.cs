using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterConfiguration.ResFx
{
	/// <summary>
	/// The filter factories the configuration forms ask for. Written from its caller (FilterConfigEditForm); no part holds it.
	/// </summary>
	public static class FilterFactories
	{
		/// <summary>
		/// The settings-control factory registered with the program's container (as DocConverterConfigForm takes it).
		/// </summary>
		public static IDocumentConverterControlFactory CreateConverterControlFactory()
		{
			return MSDependencyContainer.Instance.ServiceProvider.GetService<IDocumentConverterControlFactory>();
		}
	}
}
