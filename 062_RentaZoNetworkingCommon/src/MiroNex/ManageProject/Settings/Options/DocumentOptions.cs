/*
 * Holds four document handling switches for split and join, skeleton inclusion in final export,
 * preview in local copies and recording version history.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
    [DataContract]
    public class DocumentOptions
    {
        [DataMember]
        public readonly bool SplitJoinEnabled;
        [DataMember]
        public readonly bool IncludeSkeletonforFinalExport;
        [DataMember]
        public readonly bool IncludePreviewInLocalCopy;
        [DataMember]
        public readonly bool RecordVersionHistory;

        /// <summary>
        /// All four parameters are bool in field order, so only the call site keeps arguments such
        /// as splitJoinEnabled and recordVersionHistory from being swapped.
        /// </summary>
        public DocumentOptions(bool splitJoinEnabled, bool includeSkeletonforFinalExport, bool includePreviewInLocalCopy, bool recordVersionHistory)
        {
            SplitJoinEnabled = splitJoinEnabled;
            IncludeSkeletonforFinalExport = includeSkeletonforFinalExport;
            IncludePreviewInLocalCopy = includePreviewInLocalCopy;
            RecordVersionHistory = recordVersionHistory;
        }
    }
}
