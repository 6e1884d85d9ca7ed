/*
 * Serializable request that describes a new termbase: its name, language codes, two moderation
 * switches and free-text metadata. The constructor stores each argument unchanged. The Project,
 * Client, Domain, Subject and Description strings reappear in TermbaseLightDetailsInfo and
 * TermbaseLightUpdateMetaInfoParams.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Creates a new termbase
    /// </summary>
    [DataContract]
    public class TermbaseLightCreateParams
    {
        /// <summary>
        /// Name of termbase
        /// </summary>
        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// List of termbase language ISO codes
        /// </summary>
        [DataMember]
        public IEnumerable<string> Languages { get; private set; }
        [DataMember]
        public bool IsModerated { get; private set; }
        [DataMember]
        public bool ModLateDisclosure { get; private set; }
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
        /// The order differs from TermbaseLightDetailsInfo, which puts isReadonly and isPublished
        /// after the moderation flags. Callers copying arguments between the two should match them
        /// by name, not position.
        /// </summary>
        public TermbaseLightCreateParams(string name, IEnumerable<string> languages, bool isModerated, bool modLateDisclosure, string project,
                                 string client, string domain, string subject, string description)
        {
            Name = name;
            // Kept by reference. If the caller passes a deferred query, it is enumerated only when
            // it is serialized or read, and it may be null.
            Languages = languages;
            IsModerated = isModerated;
            ModLateDisclosure = modLateDisclosure;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
        }
    }
}
