/*
 * Creates cell-based export jobs: CreateJob picks a provider and matching provider settings from
 * the requested format and passes both, with the parameters, to the job's Setup, while
 * CreateForPreview calls Setup without a provider or settings. The parameter classes carry the
 * format, an optional writer and the configuration; the derived one adds termbase info and the
 * export handler. Only CSV and XLSX are handled; any other format throws.
 */
using System;
using RentaZo.Common.Job;
using RentaZo.Termbase.CellBased.CSV;
using RentaZo.Termbase.CellBased.XLSX;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.Legacy
{
    public class CellBasedExporterFactoryParamsBase
    {
        public TBExportFormat ExportFormat
        {
            get;
            set;
        }

        public System.IO.StreamWriter WriterToUse
        {
            get;
            set;
        }

        public CSVExportConfiguration Configuration
        {
            get;
            set;
        }
    }

    public class CellBasedExporterFactoryParams : CellBasedExporterFactoryParamsBase
    {
        public TBGlobalInfo TBGlobalInfo
        {
            get;
            set;
        }

        public ITBExportHandler ExportHandler
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Cell-based wrapper for classes implementing the <see cref="ICellBasedExporter" /> interface.
    /// </summary>
    /// <typeparam name="T">A class type that inherits from <see cref="JobBase" /> and implements the <see cref="ICellBasedExporter" /> interface.</typeparam>
    public class CellBasedExporterFactory<T>
        where T : JobBase, ICellBasedExporter, new()
    {
        /// <summary>
        /// Throws on null parameters; each call creates a new T through its parameterless
        /// constructor.
        /// </summary>
        public static T CreateJob(CellBasedExporterFactoryParamsBase param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            T exporter = new T();

            ICellBasedTBExportProvider exportProvider = getExportProvider(param.ExportFormat);
            CellBasedTBProviderSettings settings = getProviderSettings(param);

            exporter.Setup(exportProvider, settings, param);

            return exporter;
        }

        /// <summary>
        /// Setup receives null provider and settings, so the job it returns is set up for preview
        /// without a provider.
        /// </summary>
        public static T CreateForPreview(CellBasedExporterFactoryParamsBase param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            T exporter = new T();

            exporter.Setup(null, null, param);

            return exporter;
        }

        private static ICellBasedTBExportProvider getExportProvider(TBExportFormat format)
        {
            switch (format)
            {
                case TBExportFormat.CSV:
                    return new CSVTBExportProvider();

                case TBExportFormat.XLSX:
                    return new XLSXTBExportProvider();

                default:
                    throw new Exception("Unsupported export format.");
            }
        }

        /// <summary>
        /// CSV settings also take the delimiter, so Configuration must be set for CSV exports; XLSX
        /// settings take only the writer, which is passed on even when null.
        /// </summary>
        private static CellBasedTBProviderSettings getProviderSettings(CellBasedExporterFactoryParamsBase factoryParams)
        {
            switch (factoryParams.ExportFormat)
            {
                case TBExportFormat.CSV:
                    return new CSVTBExportSettings(factoryParams.WriterToUse, factoryParams.Configuration.Delimiter);

                case TBExportFormat.XLSX:
                    return new CellBasedTBProviderSettings(factoryParams.WriterToUse);

                default:
                    throw new Exception("Unsupported export format.");
            }
        }
    }
}
