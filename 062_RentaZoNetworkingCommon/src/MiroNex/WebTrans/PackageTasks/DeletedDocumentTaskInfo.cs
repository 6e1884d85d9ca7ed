/*
 * Describes a document task that was removed, with its Guid, name, target language and package
 * document type. PackageContent lists these apart from the remaining tasks; the constructor only
 * copies its arguments.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DeletedDocumentTaskInfo
	{
		[DataMember]
		public readonly Guid DocumentId;

		[DataMember]
		public readonly string DocumentName;

		[DataMember]
		public readonly string TargetLanguage;

		[DataMember]
		public readonly PackageDocumentType DocumentType;

		public DeletedDocumentTaskInfo(Guid documentId, string documentName, string targetLanguage, PackageDocumentType documentType)
		{
			DocumentId = documentId;
			DocumentName = documentName;
			TargetLanguage = targetLanguage;
			DocumentType = documentType;
		}
	}
}
