/*
 * Carries a termbase GUID with project, client, domain, subject and description strings as a data
 * contract. The constructor stores all six arguments without checks.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightUpdateMetaInfoParams
    {
        /// <summary>
        /// This is the only member not marked readonly, so Guid can be reassigned after
        /// construction while the five strings cannot.
        /// </summary>
        [DataMember]
        public System.Guid Guid;

        [DataMember]
        public readonly string Project;

        [DataMember]
        public readonly string Client;

        [DataMember]
        public readonly string Domain;

        [DataMember]
        public readonly string Subject;

        [DataMember]
        public readonly string Description;

        public TermbaseLightUpdateMetaInfoParams(
            System.Guid guid,
            string project,
            string client,
            string domain,
            string subject,
            string description)
        {
            Guid = guid;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
        }
    }
}
