/*
 * Carries five free-text descriptive fields for a new project. They are stored exactly as passed
 * with no checks, so any of them may be null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
    [DataContract]
    public class ProjectMetadata
    {
        [DataMember]
        public string Project;

        [DataMember]
        public string Client;

        [DataMember]
        public string Domain;

        [DataMember]
        public string Subject;

        [DataMember]
        public string Description;

        /// <summary>
        /// The fields are public and writable, so they can change after construction.
        /// </summary>
        public ProjectMetadata(string project, string client, string domain, string subject, string description)
        {
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
        }
    }
}
