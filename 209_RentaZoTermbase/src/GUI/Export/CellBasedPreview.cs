/*
 * Reuses the cell-based exporter base to compute a header row and the first entry rows for display
 * without writing a file. The settings control creates it through the factory for each preview and
 * disposes it after one Preview call. Setup casts its params to CellBasedPreviewFactoryParams, and
 * Preview opens a handler of its own only when none was supplied.
 */
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Controls.Job;
using RentaZo.Termbase.CellBased.Export.Csv;
using RentaZo.Termbase.CellBased.Export.Csv.FieldExporters;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.CellBased.Export;

namespace RentaZo.Termbase.GUI.Export
{
    public class CellBasedPreview : CellBasedExporterBase<IGuiContextProgressForm>, ICellBasedExporter
    {
        TBGlobalInfo tbGlobalInfo;

        /// <summary>
        /// The preview only builds the sample rows of the export settings grid (Preview); it is never run as a job.
        /// </summary>
        public override void DoJob()
        {
            throw new NotSupportedException("CellBasedPreview builds preview rows only; it is not run as a job.");
        }

        /// <summary>
        /// Takes termbase info, configuration and optional handler from the preview params; the
        /// provider and its settings are not used.
        /// </summary>
        public void Setup(ICellBasedTBExportProvider exportProvider, CellBasedTBProviderSettings providerSettings, CellBasedExporterFactoryParamsBase factoryParams)
        {
            var p = (CellBasedPreviewFactoryParams)factoryParams;
            this.tbGlobalInfo = p.TBGlobalInfo;
            this.exportSettings = p.Configuration;
            this.exportHandler = p.ExportHandler;
        }

        /// <summary>
        /// The outputs start empty. A handler opened here is closed in finally, while a supplied
        /// one stays open. The base's term counts are set from the handler's maximum counts,
        /// filtered to its languages, before the field exporters are built from entryOptions and
        /// the header is produced.
        /// </summary>
        public void Preview(CSVExportEntryOptions entryOptions, int itemCount, out CellContent[] header, out List<CellContent[]> rows)
        {
            header = new CellContent[0];
            rows = new List<CellContent[]>();

            bool exportHandlerShouldBeUninited = exportHandler == null;
            if (exportHandler == null) TBDirectAccessHelper.InitTBExportHandler(tbGlobalInfo, out this.exportHandler, false);

            try
            {
                // The local copy is read after the field may have been filled above, so it sees a
                // handler opened by this call.
                var exportHandler = base.exportHandler;

                this.termCounts = FilterTermCounts(exportHandler.MaximumTermCounts, exportHandler.Info.Languages.AsReadOnly());

                CsvFieldExporter[] fieldExporters = BuildFieldExporters(entryOptions);
                header = ExportHeaders(fieldExporters);

                rows = new List<CellContent[]>();
                // Requests indices 0 to min(itemCount, ItemCount) − 1: with 21 requested and 5
                // items, indices 0–4, and with no items no rows but still a header. Items without
                // an entry are skipped, so rows can be fewer than requested.
                int[] indices = Enumerable.Range(0, Math.Min(itemCount, exportHandler.ItemCount)).ToArray();
                var items = exportHandler.GetItems(indices);
                foreach (var item in items)
                {
                    var entry = item.Value.Entry;
                    if (entry != null)
                    {
                        rows.Add(ExportRow(entry, fieldExporters));
                    }
                }
            }
            finally
            {
                if (exportHandlerShouldBeUninited)
                    TBDirectAccessHelper.UnInitTBExportHandler(tbGlobalInfo, ref this.exportHandler);
            }
        }
    }
}
