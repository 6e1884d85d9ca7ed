/*
 * Serializable list entry for one termbase, holding its GUID, name, language codes, QTerm flag,
 * four metadata strings, moderation, read-only and published flags, server-project usage and a
 * TermbasePermission. Compared with TermbaseLightDetailsInfo it has no Description or
 * ModLateDisclosure but adds IsQterm. The constructor assigns every argument unchanged.
 */
using RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// A termbase item in the list
    /// </summary>
    [DataContract]
    public class TermbaseLightInfo
    {
        /// <summary>
        /// Termbase guid
        /// </summary>
        [DataMember]
        public Guid Guid { get; private set; }
        /// <summary>
        /// Termbase name
        /// </summary>
        [DataMember]
        public string Name { get; private set; }
        /// <summary>
        /// List of termbase language ISO codes
        /// </summary>
        [DataMember]
        public IEnumerable<string> Languages { get; private set; }
        /// <summary>
        /// Is this a QTerm or MultiTerm termbase
        /// </summary>
        [DataMember]
        public bool IsQterm { get; private set; }
        /// <summary>
        /// The four metadata strings keep the same Project, Client, Domain, Subject order used by
        /// the create and update parameter classes.
        /// </summary>
        [DataMember]
        public string Project { get; private set; }
        [DataMember]
        public string Client { get; private set; }
        [DataMember]
        public string Domain { get; private set; }
        [DataMember]
        public string Subject { get; private set; }
        [DataMember]
        public bool IsModerated { get; private set; }
        /// <summary>
        /// Serializes as IsReadOnly, with a capital O, whereas TermbaseLightDetailsInfo serializes
        /// IsReadonly. Code that reads both must handle each name.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; private set; }
        [DataMember]
        public bool IsPublished { get; private set; }
        [DataMember]
        public bool UsedInServerProject { get; private set; }
        [DataMember]
        public TermbasePermission Permission { get; private set; }

        /// <summary>
        /// Takes thirteen parameters. isQterm comes before the metadata strings and the other bools
        /// come after them, so positional calls must follow this order exactly.
        /// </summary>
        public TermbaseLightInfo(Guid guid, string name, IEnumerable<string> languages, bool isQterm,
                                 string project, string client, string domain, string subject,
                                 bool isModerated, bool isReadOnly, bool isPublished, bool usedInServerProject, TermbasePermission perm)
        {
            Guid = guid;
            Name = name;
            Languages = languages;
            IsQterm = isQterm;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            IsModerated = isModerated;
            IsReadOnly = isReadOnly;
            IsPublished = isPublished;
            UsedInServerProject = usedInServerProject;
            // perm fills Permission, as in TermbaseLightDetailsInfo.
            Permission = perm;
        }
    }
}
