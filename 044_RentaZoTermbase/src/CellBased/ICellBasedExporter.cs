/*
 * Declares one setup call that hands an exporter its export provider, the provider settings and
 * the factory parameters.
 */
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.Legacy
{
	public interface ICellBasedExporter
	{
		void Setup(ICellBasedTBExportProvider exportProvider, CellBasedTBProviderSettings providerSettings, CellBasedExporterFactoryParamsBase factoryParams);
	}
}
