/*
 * Describes adding target languages to a project: the language set, a segmentation language
 * string, and switches for all documents, copying the target and project TBs. All five fields are
 * readonly and only the constructor sets them.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class AddTargetLanguages
    {
        /// <summary>
        /// Reuses ProjectLanguages, so a source language travels along with the targets being
        /// added.
        /// </summary>
        [DataMember]
        public readonly ProjectLanguages ProjectLanguageData;

        [DataMember]
        public readonly bool AddToAllDocuments;

        [DataMember]
        public readonly string SegmentationLanguage;

        [DataMember]
        public readonly bool CopyTarget;

        [DataMember]
        public readonly bool AddLanguagesToProjectTBs;

        public AddTargetLanguages(ProjectLanguages projectLanguageData, bool addToAllDocuments, string segmentationLanguage, bool copyTarget, bool addLanguagesToProjectTBs)
        {
            ProjectLanguageData = projectLanguageData;
            AddToAllDocuments = addToAllDocuments;
            SegmentationLanguage = segmentationLanguage;
            CopyTarget = copyTarget;
            AddLanguagesToProjectTBs = addLanguagesToProjectTBs;
        }
    }
}
