using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    /// <summary>
    /// Represents the ReportComparedVersion values of plugin command resource
    /// </summary>
    [DataContract]
    public enum ChangeTrackedReportComparedVersion
    {
        /// <summary>
        /// Each value names the later version first and the version it is compared against second.
        /// </summary>
        [EnumMember]
        Reviewer1VsTranslator = 0,
        [EnumMember]
        Reviewer2VsTranslator = 1,
        [EnumMember]
        Reviewer2VsReviewer1 = 2
    }
}
