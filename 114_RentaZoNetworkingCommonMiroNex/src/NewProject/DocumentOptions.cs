/*
 * Bundles four per-project document flags into one serializable object.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class DocumentOptions
	{
		[DataMember]
		public bool RecordVersionHistory { get; set; }

		[DataMember]
		public bool SplitJoinEnabled { get; set; }

		[DataMember]
		public bool IncludeSkeletonForFinalExport { get; set; }

		[DataMember]
		public bool IncludePreviewInLocalCopy { get; set; }

		/// <summary>
		/// All four parameters are bool, so the compiler cannot catch two swapped arguments; they
		/// are assigned in the same order the properties are declared.
		/// </summary>
		public DocumentOptions(
			bool recordVersionHistory,
			bool splitJoinEnabled,
			bool includeSkeletonForFinalExport,
			bool includePreviewInLocalCopy)
		{
			RecordVersionHistory = recordVersionHistory;
			SplitJoinEnabled = splitJoinEnabled;
			IncludeSkeletonForFinalExport = includeSkeletonForFinalExport;
			IncludePreviewInLocalCopy = includePreviewInLocalCopy;
		}
	}
}
