using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.Export;

namespace RentaZo.Termbase.CellBased
{
	public interface ICellBasedExporter
	{
		/// <summary>
		/// Binds an exporter to the provider that writes cells, its settings and the factory
		/// parameters.
		/// </summary>
		void Setup(ICellBasedTBExportProvider exportProvider, CellBasedTBProviderSettings providerSettings, CellBasedExporterFactoryParamsBase factoryParams);
	}
}
