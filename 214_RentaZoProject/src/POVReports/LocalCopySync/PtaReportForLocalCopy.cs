/*
 * Packages the header, report settings and per-document post-translation analysis results of one
 * report so they can be written to and read from a ByteBuffer. Building it from objects throws
 * ArgumentNullException for a null header, settings or item sequence, and takes a snapshot of the
 * items as a read-only list. Saving and loading mirror each other: flags first, then ReportHeader,
 * ReportSettings and the item array. Adding a field therefore means adding it at the same position
 * in both CompactSave and the ByteBuffer constructor.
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
    /// Wrapper for a <see cref="PostTransAnalysisReport"/>. Contains all required information that was used for the creation of the report, and can be used
    /// to re-create/synchronize a report with a new analysis state.
    /// </summary>
    public class PTAReportForLocalCopy : ICompactSerializable
    {
        public readonly ReportHeader ReportHeader;
        public readonly ReportSettings ReportSettings;

        public readonly ReadOnlyCollection<PostTransAnalysisReportForDocument> ReportsForDocuments;

        public PTAReportForLocalCopy(ReportHeader header, ReportSettings reportSettings, IEnumerable<PostTransAnalysisReportForDocument> reportsForDocs)
        {
            if (header == null)
                throw new ArgumentNullException("header");
            if (reportsForDocs == null)
                throw new ArgumentNullException("reportsForDocs");
            if (reportSettings == null)
                throw new ArgumentNullException("reportSettings");

            ReportHeader = header;
            ReportSettings = reportSettings;
            ReportsForDocuments = reportsForDocs.ToList().AsReadOnly();
        }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            // No flags are set here, so SaveFlags writes a helper state with nothing marked. The
            // loading constructor reads it back before any other field.
            CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);

            flags.SaveFlags();

            ReportHeader.CompactSave(buf);
            ReportSettings.CompactSave(buf);

            buf.CompactSaveArray<PostTransAnalysisReportForDocument>((IList<PostTransAnalysisReportForDocument>)ReportsForDocuments, false);
        }

        public PTAReportForLocalCopy(ByteBuffer buf)
        {
            CompactSerializationHelper flags = new CompactSerializationHelper(buf);

            ReportHeader = new ReportHeader(buf);
            ReportSettings = new ReportSettings(buf);

            // Each element is rebuilt through its own ByteBuffer constructor, and the false flag
            // pairs with the one used in CompactSave.
            ReportsForDocuments = new ReadOnlyCollection<PostTransAnalysisReportForDocument>(buf.CreateAndCompactLoadArray<PostTransAnalysisReportForDocument>(false, (b) => new PostTransAnalysisReportForDocument(b)));

            if (flags.GetSkipBytes())
                flags.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
