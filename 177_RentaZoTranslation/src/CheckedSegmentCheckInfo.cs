/*
 * Pairs a segment check result with whether its warning was ignored and the ignore details, so a
 * row decoration can later be told to mark that warning as ignored.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    public class CheckedSegmentCheckInfo
    {
        private SegmentCheckInfo segmentInfo;
        private bool ignored;
        private IgnoreInfo iInfo;
        public SegmentCheckInfo SegmentInfo
        { get { return segmentInfo; } set { segmentInfo = value; } }
        public bool Ignored
        { get { return ignored; } set { ignored = value; } }

        public IgnoreInfo IInfo
        { get { return iInfo; } set { iInfo = value; } }

        public CheckedSegmentCheckInfo(SegmentCheckInfo segment, bool ignore, IgnoreInfo iinfo)
        {
            segmentInfo = segment;
            ignored = ignore;
            iInfo = iinfo;
        }

        /// <summary>
        /// Does nothing unless the ignored flag is set; otherwise hands both the stored segment
        /// info and ignore info to the decoration.
        /// </summary>
        public void setSegmentCheckInfoIsIgnored(RowDecorationImpl decor)
        {
            if (ignored)
            {
                decor.SetWarningIgnored(segmentInfo, iInfo);
            }
        }
    }
}
