/*
 * Bundles four document switches into a data contract, each assigned by the constructor and closed
 * to outside writes.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public class DocumentOptions
	{
		[DataMember]
		public bool SplitJoinEnabled { get; private set; }

		/// <summary>
		/// DataMember sets no Name, so the serialized name is the property name; renaming this
		/// property changes what every reader and writer must use.
		/// </summary>
		[DataMember]
		public bool IncludeSkeletonforFinalExport { get; private set; }

		[DataMember]
		public bool IncludePreviewInLocalCopy { get; private set; }

		[DataMember]
		public bool RecordVersionHistory { get; private set; }

		public DocumentOptions(bool splitJoinEnabled, bool includeSkeletonforFinalExport, bool includePreviewInLocalCopy, bool recordVersionHistory)
		{
			SplitJoinEnabled = splitJoinEnabled;
			IncludeSkeletonforFinalExport = includeSkeletonforFinalExport;
			IncludePreviewInLocalCopy = includePreviewInLocalCopy;
			RecordVersionHistory = recordVersionHistory;
		}
	}
}
