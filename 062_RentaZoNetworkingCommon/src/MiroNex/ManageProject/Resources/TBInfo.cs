/*
 * Termbase description, built from a TBGlobalInfo plus a published flag supplied by the caller. It
 * copies id, name, description, languages, project, client, default domain and subject, and the
 * moderated, read-only and QTerm flags.
 */
using RentaZo.Termbase.Common;
using System;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class TBInfo
    {
        [DataMember]
        public readonly System.Guid Id;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string Description;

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

        [DataMember]
        public readonly bool IsPublished;

        [DataMember]
        public readonly string[] Languages;

        [DataMember]
        public readonly bool IsReadOnly;

        [DataMember]
        public readonly bool IsQTerm;

        /// <summary>
        /// Every field except IsPublished comes straight from tBGlobalInfo. A null argument throws
        /// NullReferenceException on its first access.
        /// </summary>
        public TBInfo(TBGlobalInfo tBGlobalInfo, bool isPublished)
        {
            Id = tBGlobalInfo.Guid;
            Name = tBGlobalInfo.Name;
            Description = tBGlobalInfo.Description;
            Languages = tBGlobalInfo.LanguagesAsArray;
            Project = tBGlobalInfo.ProjectID;
            Client = tBGlobalInfo.ClientID;
            Domain = tBGlobalInfo.DefaultDomain;
            Subject = tBGlobalInfo.DefaultSubject;
            IsModerated = tBGlobalInfo.IsModerated;
            // Not part of TBGlobalInfo, so the caller must determine it.
            IsPublished = isPublished;
            IsReadOnly = tBGlobalInfo.ReadOnly;
            IsQTerm = tBGlobalInfo.IsQTerm;
        }
    }
}
