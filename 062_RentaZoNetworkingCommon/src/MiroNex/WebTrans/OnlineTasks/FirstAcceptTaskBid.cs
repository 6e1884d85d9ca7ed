/*
 * Bid on a first-accept task, identified by project GUID, document GUID and user role, the same
 * three values each FirstAcceptTask inherits from OnlineTask, so a bid can be built straight from
 * a listed task.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Bid data on first accept tasks, sent by the WebTrans client.
    /// </summary>
    [DataContract]
    public class FirstAcceptTaskBid
    {
        [DataMember]
        public readonly Guid ProjectGuid;
        [DataMember]
        public readonly Guid DocumentGuid;
        [DataMember]
        public readonly AssignmentRole UserRole;
        [DataMember]
        public readonly bool Accept;

        public FirstAcceptTaskBid(Guid projectGuid, Guid documentGuid, AssignmentRole userRole, bool accept)
        {
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
            UserRole = userRole;
            Accept = accept;
        }
    }
}
