using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where all LTM properties can be defined:
    /// CreateTm
    /// </summary>
    [DataContract]
    public class TMCreateParams
    {
        /// <summary>
        /// Name of the target LTM.
        /// </summary>
        [DataMember]
        public readonly String Name;

        /// <summary>
        /// Author of the target LTM.
        /// </summary>
        [DataMember]
        public readonly String AuthorInfo;

        /// <summary>
        /// Source language of the target LTM.
        /// </summary>
        [DataMember]
        public readonly String SourceLangCode;

        /// <summary>
        /// Target language of the target LTM.
        /// </summary>
        [DataMember]
        public readonly String TargetLangCode;

        /// <summary>
        /// True if the server should store document names in LTM entries.
        /// </summary>
        [DataMember]
        public readonly bool StoreDocumentName;

        /// <summary>
        /// True if the server should store full paths in LTM entries.
        /// </summary>
        [DataMember]
        public readonly bool StoreFullPath;

        /// <summary>
        /// Type of context stored in the LTM entries.
        /// </summary>
        [DataMember]
        public readonly TMContextType ContextType;

        /// <summary>
        /// Should the server allow multiple translations for same source texts in the target LTM?
        /// </summary>
        [DataMember]
        public readonly bool AllowMultipleTranslations;

        /// <summary>
        /// Should the server allow reverse lookups in the target LTM?
        /// </summary>
        [DataMember]
        public readonly bool AllowReverseLookup;

        /// <summary>
        /// Is the prefix index or the postfix index smaller for the target LTM?
        /// </summary>
        [DataMember]
        public readonly TMOptimizationPreference OptimizationPreference;


        /// <summary>
        /// Default value for the "project" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Project;


        /// <summary>
        /// Default value for the "client" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Client;


        /// <summary>
        /// Default value for the "domain" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Domain;


        /// <summary>
        /// Default value for the "subject" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Subject;


        /// <summary>
        /// Default value for the "description" value of the target LTM.
        /// </summary>
        [DataMember]
        public readonly String Description;



        /// <summary>
        /// GUID of the existing server-side LTM to clone and use as a source for the new LTM
        /// </summary>
        [DataMember]
        [OptionalField(VersionAdded = 1)]
        public readonly Guid TmGuidToClone;



        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the target LTM.</param>
        /// <param name="authorInfo">The default author.</param>
        /// <param name="sourceLangCode">The new LTM's source language.</param>
        /// <param name="targetLangCode">The new LTM's target language.</param>
        /// <param name="storeDocumentName">Should the server store document names in LTM entries?</param>
        /// <param name="storeFullPath">Should the server store full paths in LTM entries?</param>
        /// <param name="contextType">Type of context stored in the LTM entries.</param>
        /// <param name="allowMultipleTranslations">Should the server allow multiple translations for same source texts in the target LTM?</param>
        /// <param name="allowReverseLookup">Should the server allow reverse lookups in the target LTM?</param>
        /// <param name="optimizationPreference">Is the prefix index or the postfix index smaller for the target LTM?</param>
        /// <param name="project">Default value for the "project" field of entries.</param>
        /// <param name="client">Default value for the "client" field of entries.</param>
        /// <param name="domain">Default value for the "domain" field of entries.</param>
        /// <param name="subject">Default value for the "subject" field of entries.</param>
        /// <param name="description">Default value for the "description" field of the target LTM.</param>
        /// <param name="tmGuidToClone">GUID of the existing server-side LTM to clone.</param>
        public TMCreateParams(String name, String authorInfo,
            String sourceLangCode, String targetLangCode,
            bool storeDocumentName, bool storeFullPath, TMContextType contextType,
            bool allowMultipleTranslations, bool allowReverseLookup, TMOptimizationPreference optimizationPreference,
            String project, String client, String domain, String subject, String description,
            Guid tmGuidToClone)
        {
            // All values are stored as given; string fields may be null. The serializer does not
            // call this constructor.
            Name = name;
            AuthorInfo = authorInfo;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            StoreDocumentName = storeDocumentName;
            StoreFullPath = storeFullPath;
            ContextType = contextType;
            AllowMultipleTranslations = allowMultipleTranslations;
            AllowReverseLookup = allowReverseLookup;
            // Chooses which index is kept smaller.
            OptimizationPreference = optimizationPreference;
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            Description = description;
            // Marked as an optional field for versioning. When a message from an older sender
            // lacks it, the field stays Guid.Empty.
            TmGuidToClone = tmGuidToClone;
        }
    }
}
