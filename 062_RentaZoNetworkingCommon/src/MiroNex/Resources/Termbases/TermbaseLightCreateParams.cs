/*
 * Collects a termbase name, its languages, two moderation flags and free-text project, client,
 * domain, subject and description strings as a readonly data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightCreateParams
    {
        [DataMember]
        public readonly string Name;

        /// <summary>
        /// Declared as IEnumerable&lt;string&gt;, so the constructor may receive a lazy sequence.
        /// It is stored unevaluated and may be enumerated more than once, for example once by
        /// serialization and again by a reader.
        /// </summary>
        [DataMember]
        public readonly IEnumerable<string> Languages;

        [DataMember]
        public readonly bool IsModerated;

        /// <summary>
        /// This type keeps ModLateDisclosure independent of IsModerated, so nothing stops it being
        /// true while IsModerated is false.
        /// </summary>
        [DataMember]
        public readonly bool ModLateDisclosure;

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

        public TermbaseLightCreateParams(
            string name,
            IEnumerable<string> languages,
            bool isModerated,
            bool modLateDisclosure,
            string project,
            string client,
            string domain,
            string subject,
            string description)
        {
            Name = name;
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
