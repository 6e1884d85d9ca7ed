/*
 * Describes one file to import. It holds the uploaded file reference, the filter and its
 * configuration, the import action, the target language strings and the bilingual format.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
    [DataContract]
    public class ImportFileSettings
    {
        /// <summary>
        /// Stores each argument as given. Unlike most classes in this namespace, all properties
        /// have public setters, so callers can change any value after construction.
        /// </summary>
        public ImportFileSettings(UploadedFile uploadedFile, FilterAndConfig filterAndConfig, ImportActions importAction, string[] targetLangs, BilingualFormats bilingualType)
        {
            UploadedFile = uploadedFile;
            FilterAndConfig = filterAndConfig;
            FilterAndConfig = filterAndConfig;
            ImportAction = importAction;
            TargetLangs = targetLangs;
            BilingualType = bilingualType;
        }

        [DataMember]
        public UploadedFile UploadedFile { get; set; }
        [DataMember]
        public FilterAndConfig FilterAndConfig { get; set; }
        [DataMember]
        public ImportActions ImportAction { get; set; }
        [DataMember]
        public string[] TargetLangs { get; set; }
        [DataMember]
        public BilingualFormats BilingualType { get; set; }
    }

}
