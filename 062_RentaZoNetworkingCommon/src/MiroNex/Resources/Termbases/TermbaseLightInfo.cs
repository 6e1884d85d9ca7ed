/*
 * Holds a shorter termbase record than TermbaseLightDetailsInfo as a readonly data contract. It
 * drops ModLateDisclosure and Description and adds IsQterm.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseLightInfo
    {
        [DataMember]
        public readonly System.Guid Guid;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly IEnumerable<string> Languages;

        [DataMember]
        public readonly bool IsQterm;

        [DataMember]
        public readonly string Project;

        [DataMember]
        public readonly string Client;

        [DataMember]
        public readonly string Domain;

        [DataMember]
        public readonly string Subject;

        [DataMember]
        public readonly bool IsModerated;

        /// <summary>
        /// Cased IsReadOnly, so its DataMember name differs from IsReadonly in
        /// TermbaseLightDetailsInfo and TermbaseLightUpdatePropertyParams.
        /// </summary>
        [DataMember]
        public readonly bool IsReadOnly;

        [DataMember]
        public readonly bool IsPublished;

        [DataMember]
        public readonly bool UsedInServerProject;

        [DataMember]
        public readonly TermbasePermission Permission;

        /// <summary>
        /// The parameter order differs from the details type: isModerated comes after subject here,
        /// so argument lists cannot be carried over between the two constructors by position.
        /// </summary>
        public TermbaseLightInfo(
            System.Guid guid,
            string name,
            IEnumerable<string> languages,
            bool isQterm,
            string project,
            string client,
            string domain,
            string subject,
            bool isModerated,
            bool isReadOnly,
            bool isPublished,
            bool usedInServerProject,
            TermbasePermission perm
        )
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
            Permission = perm;
        }
    }
}
