/*
 * Target document export settings that add nothing to DocumentExportSettingsBase; the constructor
 * hands the scope and export path rule straight to it.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class TargetDocumentExportSettings : DocumentExportSettingsBase
    {
        public TargetDocumentExportSettings(AutomatedActionScope scope, string exportPathRule) : base(scope, exportPathRule)
        {
        }
    }
}
