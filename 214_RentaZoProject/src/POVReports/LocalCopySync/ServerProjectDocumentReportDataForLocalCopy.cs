/*
 * Wraps the analysis reports and PTA reports of a server project document so they can be written
 * to and read from a compact binary buffer. CompactSave writes presence flags, then the analysis
 * array, then the PTA array inside a skip-bytes region. The ByteBuffer constructor reads the same
 * layout in the same order, so the two must be changed together. An absent or empty list is
 * written as a cleared flag only, and it is read back as an empty collection, never null.
 */
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.Project.POVReports.LocalCopySync
{
    public class ServerProjectDocumentReportDataForLocalCopy : ICompactSerializable
    {
        public const string BinaryExportIDString = "localcopyreports";

        public readonly ReadOnlyCollection<AnalysisReportForLocalCopy> AnalysisReports;
        public readonly ReadOnlyCollection<PTAReportForLocalCopy> PTAReports;

        /// <summary>
        /// ToList copies both sequences, so later changes to the caller's sources do not show
        /// through. Passing null for either argument throws from ToList.
        /// </summary>
        public ServerProjectDocumentReportDataForLocalCopy(
            IEnumerable<AnalysisReportForLocalCopy> analysisReports,
            IEnumerable<PTAReportForLocalCopy> ptaReports)
        {
            AnalysisReports = analysisReports.ToList().AsReadOnly();
            PTAReports = ptaReports.ToList().AsReadOnly();
        }

        /// <summary>
        /// Both collections are empty, so CompactSave writes only the flags and opens no skip-bytes
        /// region.
        /// </summary>
        public static ServerProjectDocumentReportDataForLocalCopy Empty()
        {
            return new ServerProjectDocumentReportDataForLocalCopy(Enumerable.Empty<AnalysisReportForLocalCopy>(),
                                                           Enumerable.Empty<PTAReportForLocalCopy>());
        }

        public void CompactSave(ByteBuffer buf)
        {
            // The skip-bytes region is opened only when there are PTA reports, because the PTA
            // array is the only content written inside it.
            bool skipBytes = false;

            if (PTAReports != null && PTAReports.Count > 0) skipBytes = true;

            CompactSerializationHelper srh = new CompactSerializationHelper(buf, skipBytes);

            // Flag 1 marks a non-empty analysis list and flag 2 a non-empty PTA list; the loader
            // tests the same flag numbers.
            if (AnalysisReports != null && AnalysisReports.Count > 0) srh.SetFlag(1);
            if (PTAReports != null && PTAReports.Count > 0) srh.SetFlag(2);

            srh.SaveFlags();

            // The analysis array comes before the region and outside it, so the loader must read
            // it before it looks at the region.
            if (AnalysisReports != null && AnalysisReports.Count > 0) buf.CompactSaveArray(AnalysisReports);

            if (skipBytes)
            {
                srh.StartSkipBytesRegion();

                if (PTAReports != null && PTAReports.Count > 0) buf.CompactSaveArray(PTAReports);

                srh.EndSkipBytesRegion();
            }
        }


        public ServerProjectDocumentReportDataForLocalCopy(ByteBuffer buf)
        {
            CompactSerializationHelper srh = new CompactSerializationHelper(buf);

            // A cleared flag yields an empty collection, so AnalysisReports is never null after
            // loading.
            if (srh.IsFlagSet(1)) AnalysisReports = new ReadOnlyCollection<AnalysisReportForLocalCopy>(buf.CreateAndCompactLoadArray(false, b => new AnalysisReportForLocalCopy(b)));
            else AnalysisReports = new ReadOnlyCollection<AnalysisReportForLocalCopy>(new AnalysisReportForLocalCopy[0]);

            // PTAReports defaults to empty for data written without a skip region, such as the
            // output of Empty().
            PTAReports = new ReadOnlyCollection<PTAReportForLocalCopy>(new PTAReportForLocalCopy[0]);

            if (srh.GetSkipBytes())
            {
                if (srh.IsFlagSet(2))
                    PTAReports = new ReadOnlyCollection<PTAReportForLocalCopy>(buf.CreateAndCompactLoadArray(false, b => new PTAReportForLocalCopy(b)));

                // After the PTA array is read, the loader jumps to the end of the region, so
                // anything else stored in the region is passed over.
                srh.SkipToEndOfSkipRegion();
            }
        }
    }
}
