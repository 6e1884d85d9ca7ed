/*
 * Holds the details of one document task: Guid, name, target language, deadline, size and whether
 * analysis reports exist. PackageDocumentTaskInfo and DeliveryDocumentTaskInfo both embed it, so a
 * change here reaches both.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DocumentTaskInfo
	{
		[DataMember]
		public readonly Guid DocumentId;

		[DataMember]
		public readonly String DocumentName;

		/// <summary>
		/// Nullable, so a task can be described with no role set for the user.
		/// </summary>
		[DataMember]
		public readonly ManageProject.AssignmentRole? RoleOfUser;

		[DataMember]
		public readonly String TargetLanguage;

		[DataMember]
		public readonly DateTime Deadline;

		[DataMember]
		public readonly Boolean HasAnalysisReports;

		[DataMember]
		public readonly Common.SizeInfo Size;

		public DocumentTaskInfo(Guid documentId, String documentName, ManageProject.AssignmentRole? roleOfUser, String targetLanguage, DateTime deadline, Boolean hasAnalysisReports, Common.SizeInfo size)
		{
			this.DocumentId = documentId;
			this.DocumentName = documentName;
			this.RoleOfUser = roleOfUser;
			this.TargetLanguage = targetLanguage;
			this.Deadline = deadline;
			this.HasAnalysisReports = hasAnalysisReports;
			this.Size = size;
		}
	}
}
