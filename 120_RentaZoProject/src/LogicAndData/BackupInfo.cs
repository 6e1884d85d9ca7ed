using System.Collections.Generic;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.CoreStructures;
using System.Xml.Serialization;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// Information about the backup (stores the information in the xml file)
    /// </summary>
    public class BackupInfo
    {
        /// <summary>
        /// The rentazo version of the backup
        /// </summary>
        public RentaZoVersion clientVersion;
        /// <summary>
        /// The info block of the project
        /// </summary>
        public ProjectAdminInfoBlock paib;
        /// <summary>
        /// The translation document infos of the project
        /// </summary>
        [XmlIgnore]
        public ProjectTranslationDocumentInfoCollection translationInfos;
        /// <summary>
        /// The extended infos of the tms of the project
        /// </summary>
        public List<ExtendedTMInfo> extTMInfos;
        /// <summary>
        /// The extended tb infos of the project
        /// </summary>
        public List<ExtendedTBInfo> extTBInfos;
        /// <summary>
        /// Other resources
        /// </summary>
        public List<SimpleInfoOfOtherResources> otherResources;
        /// <summary>
        /// The simple export paths of the project
        /// </summary>
        public List<SimpleInfoOfExportPathResourceInfo> exportPaths;
        /// <summary>
        /// The corpuses of the project
        /// </summary>
        public List<ExtendedCorpusInfo> corporaInfos;
        /// <summary>
        /// Extended mozo infos
        /// </summary>
        [XmlIgnore]
        public List<ExtendedMuseInfo> ExtMuseInfos;
        /// <summary>
        /// The number of documents
        /// </summary>
        public int NumberOfDocuments;

        /// <summary>
        /// Instantiates a BackupInfo class
        /// </summary>
        public BackupInfo()
        {
            // XmlSerializer needs this parameterless constructor and then overwrites the fields
            // present in the file; translationInfos is XmlIgnore, so after reading it stays this
            // empty collection.
            this.translationInfos = new ProjectTranslationDocumentInfoCollection();
            this.extTMInfos = new List<ExtendedTMInfo>();
            this.extTBInfos = new List<ExtendedTBInfo>();
            // Also XmlIgnore; BackupHelper.ReadBackupInfos fills it from the ExtMuseInfos element
            // afterwards.
            this.ExtMuseInfos = new List<ExtendedMuseInfo>();
            this.otherResources = new List<SimpleInfoOfOtherResources>();
            this.exportPaths = new List<SimpleInfoOfExportPathResourceInfo>();
            // Set to the running version here, but replaced by the stored version when the file
            // holds one.
            this.clientVersion = ActivationHandler.GetMainProductVersion();
        }
        /// <summary>
        /// Instantiates a BackupInfo class with information (for restore)
        /// </summary>
        /// <param name="newPaib">The project admin info block</param>
        /// <param name="newExtTMInfos">The extended tm infos</param>
        /// <param name="newExtTBInfos">The extended tb infos</param>
        /// <param name="newMuseInfos">The extended mozo infos</param>
        /// <param name="newOtherresources">Other resources infos</param>
        /// <param name="newTranslationInfo">The translation document infos</param>
        /// <param name="newExportPaths">The simple export paths</param>
        /// <param name="newCorporaInfos">The corpora infos</param>
        public BackupInfo(ProjectAdminInfoBlock newPaib, List<ExtendedTMInfo> newExtTMInfos, List<ExtendedTBInfo> newExtTBInfos, List<ExtendedMuseInfo> newMuseInfos, List<SimpleInfoOfOtherResources> newOtherresources, ProjectTranslationDocumentInfoCollection newTranslationInfo, List<SimpleInfoOfExportPathResourceInfo> newExportPaths, List<ExtendedCorpusInfo> newCorporaInfos)
        {
            // Stores the given lists as they are, so later changes the caller makes to them show
            // up in this backup info.
            this.paib = newPaib;
            this.translationInfos = newTranslationInfo;
            this.extTMInfos = newExtTMInfos;
            this.extTBInfos = newExtTBInfos;
            this.ExtMuseInfos = newMuseInfos;
            this.otherResources = newOtherresources;
            this.exportPaths = newExportPaths;
            this.corporaInfos = newCorporaInfos;
            // Always the running product version, not one taken from the data passed in.
            this.clientVersion = ActivationHandler.GetMainProductVersion();
        }
    }
}
