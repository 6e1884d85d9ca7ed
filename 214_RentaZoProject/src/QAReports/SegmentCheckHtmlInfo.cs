/*
 * Holds one QA check result together with what a report row needs: document name, segment text,
 * zero-based row index and an ignore flag. The constructor's bool is stored as a private two-value
 * enum, so IsError and IsWarning are always opposites.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.QAReports
{
    public class SegmentCheckHtmlInfo
    {
        public readonly SegmentCheckInfo SegmentCheckInfo;
        private string documentName;
        private SegmentType sType;
        public readonly string SegmentText;
        public readonly int rowNumber;

        private bool m_ignore;
        

        public SegmentCheckHtmlInfo(SegmentCheckInfo sci, string docName, bool IsError, string segmentText, int rowIndex, bool ignore)
        {
            this.SegmentCheckInfo = sci;
            this.documentName = docName;
            this.sType = IsError ? SegmentType.Error : SegmentType.Warning;
            this.SegmentText = segmentText;
            this.rowNumber = rowIndex;
            m_ignore = ignore;

        }

        public bool IsError { get { return this.sType == SegmentType.Error; } }
        public bool IsWarning { get { return this.sType == SegmentType.Warning; } }


        public string DocumentName { get { return this.documentName; } }

        /// <summary>
        /// Converts the stored zero-based index for display, so index 0 shows as row 1.
        /// </summary>
        public int DisplayedRowNumber { get { return this.rowNumber + 1; } }

        /// <summary>
        /// The displayed code comes from GeneratorAndCode, whereas the count table groups by the
        /// numeric Code.
        /// </summary>
        public string Code { get { return this.SegmentCheckInfo.GeneratorAndCode; } }

        /// <summary>
        /// The ignore flag is the only field that can change after construction.
        /// </summary>
        public bool Ignore { get { return this.m_ignore; } set { this.m_ignore = value; } }


        private enum SegmentType { Error, Warning }
    }
}
