/*
 * Builds localized descriptions for termbase export jobs from the termbase name and the exporter's
 * file format.
 */
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase
{
    public static class TBJobInfoDescriptionHelper
    {
        public static string GetDescriptionForCellBasedExporters(ICellBasedTBExportProvider exportProvider, TBGlobalInfo tbGlobalInfo)
        {
            // Only the dialog keys CSV and XLSX select a format. Any other key leaves Unknown,
            // which GetDescription has no case for and rejects with an exception.
            var format = TBJobInfoDescriptionProvider.FileFormats.Unknown;
            if (exportProvider.DialogTextKey == "CSV")
            {
                format = TBJobInfoDescriptionProvider.FileFormats.CSV;
            }

            if (exportProvider.DialogTextKey == "XLSX")
            {
                format = TBJobInfoDescriptionProvider.FileFormats.XLSX;
            }

            return TBJobInfoDescriptionProvider.GetDescription(tbGlobalInfo.Name,
                TBJobInfoDescriptionProvider.Actions.Export, format);
        }

        /// <summary>
        /// MultiTerm exports always use the MultiTerm format.
        /// </summary>
        public static string GetDescriptionForMultiTermExporters(TBGlobalInfo tbGlobalInfo)
        {
            return TBJobInfoDescriptionProvider.GetDescription(tbGlobalInfo.Name, 
                TBJobInfoDescriptionProvider.Actions.Export, TBJobInfoDescriptionProvider.FileFormats.MultiTerm);
        }
    }
}
