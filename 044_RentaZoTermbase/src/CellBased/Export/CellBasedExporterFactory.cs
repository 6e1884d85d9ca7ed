/*
 * Creates cell-based exporter jobs, choosing the writing provider and its settings from the
 * requested format (CSV or XLSX). CreateJob instantiates the job through its parameterless
 * constructor and passes provider, settings and parameters to Setup. CreateForPreview passes null
 * for both, so that job has nothing to write through. Unsupported formats throw.
 */
using System;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.CellBased.Export.Csv;
using RentaZo.Termbase.CellBased.Export.Xlsx;

namespace RentaZo.Termbase.CellBased.Export
{
    public class CellBasedExporterFactoryParamsBase
    {
        public TermbaseExportFormat ExportFormat { get; set; }
        /// <summary>
        /// Passed into the provider settings; the exporter base opens its own writer only when the
        /// settings carry none.
        /// </summary>
        public System.IO.StreamWriter WriterToUse { get; set; }
        public CSVExportConfiguration Configuration { get; set; }
    }

    public class CellBasedExporterFactoryParams : CellBasedExporterFactoryParamsBase
    {
        public TBGlobalInfo TBGlobalInfo { get; set; }
        public ITBExportHandler ExportHandler { get; set; }
    }

    public class CellBasedExporterFactory<T>
        where T : JobBase, ICellBasedExporter, new()
    {
        public static T CreateJob(CellBasedExporterFactoryParamsBase param)
        {
            if (param == null) throw new ArgumentNullException(@"param");

            T exporter = new T();

            var exportProvider = GetExportProvider(param.ExportFormat);
            var providerSettings = GetProviderSettings(param);

            exporter.Setup(exportProvider, providerSettings, param);

            return exporter;
        }

        /// <summary>
        /// Provider and settings are null here, so the job is set up only for its options and
        /// parameters.
        /// </summary>
        public static T CreateForPreview(CellBasedExporterFactoryParamsBase param)
        {
            if (param == null) throw new ArgumentNullException(@"param");

            T exporter = new T();
            exporter.Setup(null, null, param);

            return exporter;
        }

        private static ICellBasedTBExportProvider GetExportProvider(TermbaseExportFormat format)
        {
            ICellBasedTBExportProvider provider;
            switch (format)
            {
                case TermbaseExportFormat.CSV:
                    provider = new TermbaseCsvExportProvider();
                    break;
                case TermbaseExportFormat.XLSX:
                    provider = new TermbaseXlsxExportProvider();
                    break;
                default:
                    // Any format other than CSV or XLSX is rejected.
                    throw new ArgumentOutOfRangeException(@"format", format, null);
            }
            return provider;
        }

        private static CellBasedTBProviderSettings GetProviderSettings(CellBasedExporterFactoryParamsBase factoryParams)
        {
            CellBasedTBProviderSettings settings;
            switch (factoryParams.ExportFormat)
            {
                case TermbaseExportFormat.CSV:
                    // CSV settings read Configuration.Delimiter, so Configuration must be set for
                    // CSV exports.
                    settings = new TermbaseCsvExportSettings(factoryParams.WriterToUse, factoryParams.Configuration.Delimiter);
                    break;
                case TermbaseExportFormat.XLSX:
                    settings = new CellBasedTBProviderSettings(factoryParams.WriterToUse);
                    break;
                default:
                    throw new ArgumentException(string.Format(@"Unsupported export format: {0}.", factoryParams.ExportFormat));
            }
            return settings;
        }
    }
}
