/*
 * Configures an LQA error list export: whether all reports go into one file, an export mode and a
 * path rule, all set once by the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class LQAErrorListExportSettings : AutomatedActionSettingsBase
    {

        [DataMember]
        public readonly bool AllReportsToOneFile;
        [DataMember]
        public readonly LQAErrorListExportMode ExportMode;
        [DataMember]
        public readonly string ExportPathRule;

        /// <summary>
        /// No check ties allReportsToOneFile to exportMode; both are stored exactly as given, and
        /// exportPathRule may be null.
        /// </summary>
        public LQAErrorListExportSettings(AutomatedActionScope scope, bool allReportsToOneFile,
            LQAErrorListExportMode exportMode, string exportPathRule)
            : base(scope)
        {
            AllReportsToOneFile = allReportsToOneFile;
            ExportMode = exportMode;
            ExportPathRule = exportPathRule;
        }
    }
}
