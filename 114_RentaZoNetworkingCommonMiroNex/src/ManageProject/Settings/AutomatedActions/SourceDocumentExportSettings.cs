/*
 * Source document export settings that add nothing to DocumentExportSettingsBase; the scope and
 * export path rule are passed straight through to it.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class SourceDocumentExportSettings : DocumentExportSettingsBase
    {
        public SourceDocumentExportSettings(AutomatedActionScope scope, string exportPathRule) : base(scope, exportPathRule)
        {
        }
    }
}
