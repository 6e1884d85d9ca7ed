/*
 * Serializable request to change a termbase's metadata text, with the termbase selected by Guid.
 * Guid has a public setter while the five strings have private setters, so after construction only
 * Guid can be reassigned from outside.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightUpdateMetaInfoParams
    {
        /// <summary>
        /// This tells which termbase do we need to modify
        /// </summary>
        [DataMember]
        public Guid Guid { get; set; }
        [DataMember]
        public string Project { get; private set; }
        [DataMember]
        public string Client { get; private set; }
        [DataMember]
        public string Domain { get; private set; }
        [DataMember]
        public string Subject { get; private set; }
        [DataMember]
        public string Description { get; private set; }

        /// <summary>
        /// Stores each string as passed. Nothing here distinguishes null from an empty string.
        /// </summary>
        public TermbaseLightUpdateMetaInfoParams(Guid guid, string project, string client, string domain, string subject, string description)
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
