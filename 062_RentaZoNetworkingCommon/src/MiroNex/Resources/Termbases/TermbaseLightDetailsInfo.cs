/*
 * Holds a full termbase record as a readonly data contract: identity, languages, moderation flags,
 * read-only and published flags, free-text metadata, server-project use and a permission. It holds
 * every member of TermbaseLightCreateParams plus Guid, IsReadonly, IsPublished,
 * UsedInServerProject and Permission.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightDetailsInfo
    {
        [DataMember]
        public readonly System.Guid Guid;

        [DataMember]
        public readonly string Name;

        /// <summary>
        /// Stored as passed, so a lazy sequence stays unevaluated until serialization or a reader
        /// enumerates it.
        /// </summary>
        [DataMember]
        public readonly IEnumerable<string> Languages;

        [DataMember]
        public readonly bool IsModerated;

        [DataMember]
        public readonly bool ModLateDisclosure;

        /// <summary>
        /// Spelled IsReadonly here but IsReadOnly in TermbaseLightInfo. DataMember names default to
        /// the field names, so the two serialized forms use different member names.
        /// </summary>
        [DataMember]
        public readonly bool IsReadonly;

        [DataMember]
        public readonly bool IsPublished;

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

        [DataMember]
        public readonly bool UsedInServerProject;

        [DataMember]
        public readonly TermbasePermission Permission;

        /// <summary>
        /// All fourteen arguments are stored in order without checks. The last parameter, perm,
        /// goes into Permission.
        /// </summary>
        public TermbaseLightDetailsInfo(
            System.Guid guid,
            string name,
            IEnumerable<string> languages,
            bool isModerated,
            bool modLateDisclosure,
            bool isReadonly,
            bool isPublished,
            string project,
            string client,
            string domain,
            string subject,
            string description,
            bool usedInServerProject,
            TermbasePermission perm)
        {
            Guid = guid;
            Name = name;
            Languages = languages;
            IsModerated = isModerated;
            ModLateDisclosure = modLateDisclosure;
            IsReadonly = isReadonly;
            IsPublished = isPublished;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
            UsedInServerProject = usedInServerProject;
            Permission = perm;
        }
    }

}
