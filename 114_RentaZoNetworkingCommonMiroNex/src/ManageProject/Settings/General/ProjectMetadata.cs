/*
 * Descriptive project fields: the CreatorUser in CreatedBy, plus free-text project, client, domain
 * and subject values. The constructor sets all five once and checks none of them, so any may be
 * null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class ProjectMetadata
    {
        [DataMember]
        public CreatorUser CreatedBy { get; private set; }

        [DataMember]
        public string Project { get; private set; }

        [DataMember]
        public string Client { get; private set; }

        [DataMember]
        public string Domain { get; private set; }

        [DataMember]
        public string Subject { get; private set; }

        public ProjectMetadata(CreatorUser createdBy, string project, string client, string domain, string subject)
        {
            CreatedBy = createdBy;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
        }
    }
}
