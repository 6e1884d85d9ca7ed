/*
 * Settings for an automated TM export: a flag that limits the export to master TMs and the export
 * path rule, plus the scope handed to AutomatedActionSettingsBase. Both values are fixed at
 * construction.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class TMExportSettings : AutomatedActionSettingsBase
    {
        [DataMember]
        public bool ExportOnlyMasterTMs { get; private set; }
        [DataMember]
        public string ExportPathRule { get; private set; }

        public TMExportSettings(AutomatedActionScope scope, bool exportOnlyMasterTMs, string exportPathRule) : base(scope)
        {
            ExportOnlyMasterTMs = exportOnlyMasterTMs;
            ExportPathRule = exportPathRule;
        }
    }
}
