/*
 * Identifies a document task that has been removed from a package, by document id, name, target
 * language and package document type. It is listed in PackageContent.DeletedTasks next to the
 * remaining tasks, and carries the name and language directly rather than through a
 * DocumentTaskInfo.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DeletedDocumentTaskInfo
    {
        [DataMember]
        public Guid DocumentId { get; private set; }
        [DataMember]
        public string DocumentName { get; private set; }
        [DataMember]
        public string TargetLanguage { get; private set; }
        [DataMember]
        public PackageDocumentType DocumentType { get; private set; }

        public DeletedDocumentTaskInfo(
            Guid documentId,
            string documentName,
            string targetLanguage,
            PackageDocumentType documentType
        )
        {
            DocumentId = documentId;
            DocumentName = documentName;
            TargetLanguage = targetLanguage;
            DocumentType = documentType;
        }
    }
}
