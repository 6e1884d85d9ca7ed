/*
 * Describes one document offered in the reimport list. Its identifiers, names and target languages
 * are fixed at construction, while the filter configuration and import metadata are fetched on
 * every read from an optional provider. When a provider is passed, the constructor registers the
 * new object with it, so the provider can answer later lookups keyed by this instance.
 */
using System;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// List item for the reimport dialog
    /// </summary>
    public class DocumentMatchForReimport
    {
        public readonly Guid DocumentGuid;
        public string Name { get; set; }
        public string OriginalFilePath { get; set; }
        public readonly Guid LangIndependentGroupId;
        public readonly Guid MultiDocGroupId;
        public readonly string[] TargetLangs;
        public readonly bool ReimportNotPossible;

        private readonly IReimportConfigProvider reimportConfigProvider;

        /// <summary>
        /// Recomputed on every read rather than cached; null when no provider was given.
        /// </summary>
        public ImportMetaData ImportMetaData
        {
            get
            {
                if (reimportConfigProvider == null)
                {
                    return null;
                }
                return reimportConfigProvider.GetImportMetaData(this);
            }
        }

        public DocumentConverterConfigurationBase Config
        {
            get
            {
                if (reimportConfigProvider == null)
                {
                    return null;
                }
                return reimportConfigProvider.GetFilterConfig(this);
            }
        }

        public DocumentMatchForReimport(Guid guid, string name, string originalFilePath, Guid multiDocGroupId, Guid langIndependentGroupId,
            string[] targetLangs, bool reimportNotPossible, IReimportConfigProvider reimportConfigProvider = null)
        {
            DocumentGuid = guid;
            Name = name;
            OriginalFilePath = originalFilePath;
            LangIndependentGroupId = langIndependentGroupId;
            MultiDocGroupId = multiDocGroupId;
            TargetLangs = targetLangs;
            ReimportNotPossible = reimportNotPossible;
            this.reimportConfigProvider = reimportConfigProvider;
            // Registration comes last, after every field is set, so the provider receives a fully
            // filled object.
            if (this.reimportConfigProvider != null)
            {
                this.reimportConfigProvider.RegisterMe(this);
            }
        }

    }
}
