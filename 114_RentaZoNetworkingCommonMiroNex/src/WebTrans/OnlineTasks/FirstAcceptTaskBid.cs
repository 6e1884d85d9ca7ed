using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Data to take part in the bidding of first-accept task.
    /// </summary>
    [DataContract]
    public class FirstAcceptTaskBid
    {
        /// <summary>
        /// The guid of the project.
        /// </summary>
        [DataMember]
        public Guid ProjectGuid { get; private set; }

        /// <summary>
        /// The guid of the document.
        /// </summary>
        [DataMember]
        public Guid DocumentGuid { get; private set; }

        /// <summary>
        /// The user role in the task.
        /// </summary>
        [DataMember]
        public AssignmentRole UserRole { get; private set; }

        /// <summary>
        /// True, if the lsp takes part in the bidding.
        /// </summary>
        [DataMember]
        public bool Accept { get; private set; }

        /// <summary>
        /// When Accept is false, the provider does not take part in the bidding for this role on
        /// the document.
        /// </summary>
        public FirstAcceptTaskBid(
            Guid projectGuid,
            Guid documentGuid,
            AssignmentRole userRole,
            bool accept)
        {
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
            UserRole = userRole;
            Accept = accept;
        }
    }
}
