/*
 * Wraps one DocumentTaskInfo with the PackageDocumentType under which it appears in a package;
 * DeletedDocumentTaskInfo carries the same type value for removed tasks.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class PackageDocumentTaskInfo
    {
        [DataMember]
        public DocumentTaskInfo DocumentTaskInfo { get; private set; }

        [DataMember]
        public PackageDocumentType DocumentType { get; private set; }

        public PackageDocumentTaskInfo(DocumentTaskInfo documentTaskInfo, PackageDocumentType documentType)
        {
            DocumentTaskInfo = documentTaskInfo;
            DocumentType = documentType;
        }
    }
}
