/*
 * Gives one PackageIncludeOptions value to each resource kind (translation memories, termbases,
 * LiveDocs and QTerm), and the constructor sets each one separately.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
    [DataContract]
    public class ResourcePackageSettings
    {
        [DataMember]
        public readonly PackageIncludeOptions TranslationMemories;
        [DataMember]
        public readonly PackageIncludeOptions Termbases;
        [DataMember]
        public readonly PackageIncludeOptions LiveDocs;
        [DataMember]
        public readonly PackageIncludeOptions QTerm;

        /// <summary>
        /// All four parameters share one type, so swapping, say, termbases and liveDocs compiles
        /// without warning.
        /// </summary>
        public ResourcePackageSettings(PackageIncludeOptions translationMemories, PackageIncludeOptions termbases, PackageIncludeOptions liveDocs, PackageIncludeOptions qTerm)
        {
            TranslationMemories = translationMemories;
            Termbases = termbases;
            LiveDocs = liveDocs;
            QTerm = qTerm;
        }
    }
}
