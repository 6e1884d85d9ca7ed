/*
 * Records who created a project, as a nested CreatorUser, and four free-text classification
 * strings: project, client, domain and subject. Every field is readonly and none is validated, so
 * empty or null values pass through.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class ProjectMetadata
    {
        [DataMember]
        public readonly CreatorUser CreatedBy;
        [DataMember]
        public readonly string Project;
        [DataMember]
        public readonly string Client;
        [DataMember]
        public readonly string Domain;
        [DataMember]
        public readonly string Subject;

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
