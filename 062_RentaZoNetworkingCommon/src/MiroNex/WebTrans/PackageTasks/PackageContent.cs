/*
 * Lists what a package holds: its document tasks and, in a separate readonly array, the document
 * tasks that were deleted.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class PackageContent
	{
		[DataMember]
		public readonly PackageDocumentTaskInfo[] Tasks;

		[DataMember]
		public readonly DeletedDocumentTaskInfo[] DeletedTasks;

		public PackageContent(PackageDocumentTaskInfo[] tasks, DeletedDocumentTaskInfo[] deletedTasks)
		{
			Tasks = tasks;
			DeletedTasks = deletedTasks;
		}
	}
}
