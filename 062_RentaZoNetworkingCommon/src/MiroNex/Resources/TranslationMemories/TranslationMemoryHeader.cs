/*
 * Holds a shorter translation-memory record than TranslationMemoryDetails as a readonly data
 * contract. It uses one LanguagePair in place of the two language-code strings and omits the
 * author text, the two store flags, reverse lookup, the optimisation preference and the
 * description.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    [DataContract]
    public class TranslationMemoryHeader
    {
        [DataMember]
        public readonly System.Guid Guid;
        [DataMember]
        public readonly string Name;
        [DataMember]
        public readonly LanguagePair LanguagePair;
        /// <summary>
        /// ProjectID and ClientID receive the constructor's project and client arguments. They
        /// serialize under these names, which differ from Project and Client in
        /// TranslationMemoryDetails.
        /// </summary>
        [DataMember]
        public readonly string ProjectID;
        [DataMember]
        public readonly string ClientID;
        [DataMember]
        public readonly string Domain;
        [DataMember]
        public readonly string Subject;
        [DataMember]
        public readonly bool IsReadOnly;
        [DataMember]
        public readonly bool IsNotPublished;
        [DataMember]
        public readonly TMContextType ContextType;
        [DataMember]
        public readonly bool AllowMultipleTranslations;
        [DataMember]
        public readonly bool UsedInServerProject;
        [DataMember]
        public readonly TMPermission Permission;

        /// <summary>
        /// The thirteen arguments are stored in order without checks. The project and client
        /// parameters are the only ones whose names differ from their fields.
        /// </summary>
        public TranslationMemoryHeader(
            System.Guid guid,
            string name,
            LanguagePair languagePair,
            string project,
            string client,
            string domain,
            string subject,
            bool isReadOnly,
            bool isNotPublished,
            TMContextType contextType,
            bool allowMultipleTranslations,
            bool usedInServerProject,
            TMPermission perm
        )
        {
            this.Guid = guid;
            this.Name = name;
            this.LanguagePair = languagePair;
            this.ProjectID = project;
            this.ClientID = client;
            this.Domain = domain;
            this.Subject = subject;
            this.IsReadOnly = isReadOnly;
            this.IsNotPublished = isNotPublished;
            this.ContextType = contextType;
            this.AllowMultipleTranslations = allowMultipleTranslations;
            this.UsedInServerProject = usedInServerProject;
            this.Permission = perm;
        }
    }
}
