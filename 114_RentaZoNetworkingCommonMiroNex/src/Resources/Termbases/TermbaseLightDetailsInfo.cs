/*
 * Serializable detail view of one termbase: identity, languages, moderation flags, read-only and
 * published state, metadata text, whether a server project uses it, and a TermbasePermission. It
 * covers the fields of TermbaseLightCreateParams plus state flags. It has Description and
 * ModLateDisclosure, which TermbaseLightInfo lacks, but no IsQterm.
 */
using RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightDetailsInfo
    {
        [DataMember]
        public Guid Guid { get; private set; }
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public IEnumerable<string> Languages { get; private set; }
        [DataMember]
        public bool IsModerated { get; private set; }
        [DataMember]
        public bool ModLateDisclosure { get; private set; }
        /// <summary>
        /// Spelled IsReadonly here but IsReadOnly in TermbaseLightInfo. DataMember uses the
        /// property name by default, so the two serialize under different names.
        /// </summary>
        [DataMember]
        public bool IsReadonly { get; private set; }
        [DataMember]
        public bool IsPublished { get; private set; }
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
        [DataMember]
        public bool UsedInServerProject { get; private set; }
        /// <summary>
        /// Filled from the constructor parameter named perm.
        /// </summary>
        [DataMember]
        public TermbasePermission Permission { get; private set; }

        /// <summary>
        /// Takes fourteen parameters, ten of them bools or strings in a row from isModerated to
        /// usedInServerProject. Swapping two of the same type compiles without error.
        /// </summary>
        public TermbaseLightDetailsInfo(Guid guid, string name, IEnumerable<string> languages,
                                        bool isModerated, bool modLateDisclosure, bool isReadonly,
                                        bool isPublished, string project, string client, string domain, string subject, string description,
                                        bool usedInServerProject, TermbasePermission perm)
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
