/*
 * Holds the complete settings of one translation memory as a readonly data contract. These cover
 * its GUID, name and author text, source and target language codes, document-name and full-path
 * flags, a context type, multiple-translation and reverse-lookup flags, a read-only flag, an
 * optimisation preference, free-text metadata, publication and server-project flags, and a
 * permission. The constructor copies its twenty arguments into the twenty fields in the same
 * order, with no validation.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    [DataContract]
    public class TranslationMemoryDetails
    {
        [DataMember]
        public readonly System.Guid Guid;
        [DataMember]
        public readonly string Name;
        [DataMember]
        public readonly string AuthorInfo;
        /// <summary>
        /// Source and target are two separate strings here, whereas TranslationMemoryHeader uses a
        /// single LanguagePair. Neither form is validated in these types.
        /// </summary>
        [DataMember]
        public readonly string SourceLangCode;
        [DataMember]
        public readonly string TargetLangCode;
        [DataMember]
        public readonly bool StoreDocumentName;
        /// <summary>
        /// This type keeps StoreFullPath independent of StoreDocumentName, so any combination of
        /// the two flags can be sent.
        /// </summary>
        [DataMember]
        public readonly bool StoreFullPath;
        [DataMember]
        public readonly TMContextType ContextType;
        [DataMember]
        public readonly bool AllowMultipleTranslations;
        [DataMember]
        public readonly bool AllowReverseLookup;
        [DataMember]
        public readonly bool IsReadOnly;
        [DataMember]
        public readonly TMOptimizationPreference OptimizationPreference;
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
        /// <summary>
        /// Named in the negative, unlike IsPublished on the termbase records, so code that moves a
        /// value between the two has to invert it.
        /// </summary>
        [DataMember]
        public readonly bool IsNotPublished;
        [DataMember]
        public readonly bool UsedInServerProject;
        [DataMember]
        public readonly TMPermission Permission;

        /// <summary>
        /// Every argument except perm shares its field's name; perm goes into Permission.
        /// </summary>
        public TranslationMemoryDetails(
            System.Guid guid,
            string name,
            string authorInfo,
            string sourceLangCode,
            string targetLangCode,
            bool storeDocumentName,
            bool storeFullPath,
            TMContextType contextType,
            bool allowMultipleTranslations,
            bool allowReverseLookup,
            bool isReadOnly,
            TMOptimizationPreference optimizationPreference,
            string project,
            string client,
            string domain,
            string subject,
            string description,
            bool isNotPublished,
            bool usedInServerProject,
            TMPermission perm
        )
        {
            this.Guid = guid;
            this.Name = name;
            this.AuthorInfo = authorInfo;
            this.SourceLangCode = sourceLangCode;
            this.TargetLangCode = targetLangCode;
            this.StoreDocumentName = storeDocumentName;
            this.StoreFullPath = storeFullPath;
            this.ContextType = contextType;
            this.AllowMultipleTranslations = allowMultipleTranslations;
            this.AllowReverseLookup = allowReverseLookup;
            this.IsReadOnly = isReadOnly;
            this.OptimizationPreference = optimizationPreference;
            this.Project = project;
            this.Client = client;
            this.Domain = domain;
            this.Subject = subject;
            this.Description = description;
            this.IsNotPublished = isNotPublished;
            this.UsedInServerProject = usedInServerProject;
            this.Permission = perm;
        }
    }
}
