/*
 * Bundles a report header, the analysis settings and the per-document analysis items into one
 * object that can be written to a ByteBuffer and rebuilt from it. The constructor that takes
 * objects rejects null arguments and copies the items into a read-only list. CompactSave writes
 * the flags, header, settings and items in that order. The ByteBuffer constructor must read them
 * back in exactly that order, because each part reads straight from the shared buffer position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;

namespace RentaZo.Project.POVReports.LocalCopySync
{
    /// <summary>
    /// Wrapper for a <see cref="AnalysisReport"/>. Contains all required information that was used for the creation of the report, and can be used
    /// to re-create/synchronize a report with a new analysis state.
    /// </summary>
    public class AnalysisReportForLocalCopy : ICompactSerializable
    {
        public readonly ReportHeader ReportHeader;
        public readonly AnalysisReportSettings ReportSettings;

        public readonly ReadOnlyCollection<AnalysisReportItem> ReportsForDocuments;

        public AnalysisReportForLocalCopy(ReportHeader header, AnalysisReportSettings reportSettings, IEnumerable<AnalysisReportItem> reportsForDocs)
        {
            if (header == null)
                throw new ArgumentNullException("header");
            if (reportsForDocs == null)
                throw new ArgumentNullException("reportsForDocs");
            if (reportSettings == null)
                throw new ArgumentNullException("reportSettings");

            ReportHeader = header;
            ReportSettings = reportSettings;
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // ReportsForDocuments.
            ReportsForDocuments = reportsForDocs.ToList().AsReadOnly();
        }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);

            flags.SaveFlags();

            ReportHeader.CompactSave(buf);
            ReportSettings.CompactSave(buf);

            // The cast holds because ReadOnlyCollection implements IList. The false argument must
            // match the one passed to CreateAndCompactLoadArray when loading.
            buf.CompactSaveArray<AnalysisReportItem>((IList<AnalysisReportItem>)ReportsForDocuments, false);
        }

        public AnalysisReportForLocalCopy(ByteBuffer buf)
        {
            CompactSerializationHelper flags = new CompactSerializationHelper(buf);

            ReportHeader = new ReportHeader(buf);
            ReportSettings = new AnalysisReportSettings(buf);

            ReportsForDocuments = new ReadOnlyCollection<AnalysisReportItem>(buf.CreateAndCompactLoadArray<AnalysisReportItem>(false, (b) => new AnalysisReportItem(b)));

            if (flags.GetSkipBytes())
                flags.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
