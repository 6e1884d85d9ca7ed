/*
 * Adds an ExportPathRule string to the inherited Scope, deriving from AutomatedActionSettingsBase
 * directly rather than from DocumentExportSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class LiveDocsExportSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly string ExportPathRule;

        public LiveDocsExportSettings(AutomatedActionScope scope, string exportPathRule)
            : base(scope)
        {
            ExportPathRule = exportPathRule;
        }
    }
}
