/*
 * Pairs a document task's details with its package document type, forming one entry of
 * PackageContent.Tasks.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class PackageDocumentTaskInfo
	{
		[DataMember]
		public readonly DocumentTaskInfo DocumentTaskInfo;

		[DataMember]
		public readonly PackageDocumentType DocumentType;

		public PackageDocumentTaskInfo(DocumentTaskInfo documentTaskInfo, PackageDocumentType documentType)
		{
			this.DocumentTaskInfo = documentTaskInfo;
			DocumentType = documentType;
		}
	}
}
