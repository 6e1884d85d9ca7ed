/*
 * Describes one document task inside a package: id, name, the user's role, target language,
 * deadline, whether analysis reports exist and the size. It is shared by PackageDocumentTaskInfo
 * and DeliveryDocumentTaskInfo, which add a document type or a delivery result around it.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DocumentTaskInfo
    {
        [DataMember]
        public Guid DocumentId { get; private set; }
        [DataMember]
        public string DocumentName { get; private set; }
        /// <summary>
        /// Nullable, unlike OnlineTask.UserRole, so a task may carry no role for the user.
        /// </summary>
        [DataMember]
        public AssignmentRole? RoleOfUser { get; private set; }
        [DataMember]
        public string TargetLanguage { get; private set; }
        /// <summary>
        /// A plain DateTime, so every task has a deadline value.
        /// </summary>
        [DataMember]
        public DateTime Deadline { get; private set; }
        [DataMember]
        public bool HasAnalysisReports { get; private set; }
        [DataMember]
        public SizeInfo Size { get; private set; }

        public DocumentTaskInfo(
            Guid documentId, 
            string documentName, 
            AssignmentRole? roleOfUser, 
            string targetLanguage, 
            DateTime deadline, 
            bool hasAnalysisReports,
            SizeInfo size
            )
        {
            DocumentId = documentId;
            DocumentName = documentName;
            RoleOfUser = roleOfUser;
            TargetLanguage = targetLanguage;
            Deadline = deadline;
            HasAnalysisReports = hasAnalysisReports;
            Size = size;
        }
    }
}
