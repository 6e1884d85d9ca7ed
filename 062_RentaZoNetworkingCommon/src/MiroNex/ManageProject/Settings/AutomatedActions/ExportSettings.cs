/*
 * Holds five export flags: DeliverToLT, three LT flags for the bilingual file, the exported
 * translation and the source document, and an ExportTranslationsStoredPath flag.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class ExportSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly bool DeliverToLT;
        [DataMember] public readonly bool LTBilingualFile;
        [DataMember] public readonly bool LTExportedTranslation;
        [DataMember] public readonly bool LTSourceDocument;
        [DataMember] public readonly bool ExportTranslationsStoredPath;

        /// <summary>
        /// The constructor does not tie the three LT flags to deliverToLT; they are stored as given
        /// even when deliverToLT is false.
        /// </summary>
        public ExportSettings(AutomatedActionScope scope, bool deliverToLT, 
            bool lTBilingualFile, bool lTExportedTranslation, 
            bool lTSourceDocument, bool exportTranslationsStoredPath)
            : base(scope)
        {
            DeliverToLT = deliverToLT;
            LTBilingualFile = lTBilingualFile;
            LTExportedTranslation = lTExportedTranslation;
            LTSourceDocument = lTSourceDocument;
            ExportTranslationsStoredPath = exportTranslationsStoredPath;
        }
    }
}
