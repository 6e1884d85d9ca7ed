/*
 * Carries a request to set one deadline for one role across a set of documents or divisions in a
 * project.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class DeadlineChangeRequest
    {
        [DataMember]
        public readonly Guid ProjectId;

        [DataMember]
        public readonly DocumentOrDivisionId[] DocumentOrDivisionIds;

        [DataMember]
        public readonly AssignmentRole Role;

        [DataMember]
        public readonly DateTime Deadline;

        /// <summary>
        /// No argument is checked, so a null or empty id array is stored as given.
        /// </summary>
        public DeadlineChangeRequest(Guid projectId, DocumentOrDivisionId[] documentOrDivisionIds, AssignmentRole role, DateTime deadline)
        {
            ProjectId = projectId;
            DocumentOrDivisionIds = documentOrDivisionIds;
            Role = role;
            Deadline = deadline;
        }
    }
}
