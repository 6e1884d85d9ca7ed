using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    /// <summary>
    /// Represents the ReportDocumentGrouping values of plugin command resource
    /// </summary>
    [DataContract]
    public enum ChangeTrackedReportDocumentGrouping
    {
        /// <summary>
        /// Member names are serialized as written, so renaming one breaks existing data.
        /// </summary>
        [EnumMember]
        SeparateFilesPerRewiver = 0,
        [EnumMember]
        SeparateFilesPerTranslator = 1,
        [EnumMember]
        OneFilePerLanguage = 2,
        [EnumMember]
        OneFileForAll = 3
    }
}
