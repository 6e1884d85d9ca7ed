/*
 * A concrete, non-abstract base that adds one ExportPathRule string to the Scope; its public
 * constructor lets it be created directly as well as extended.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class DocumentExportSettingsBase : AutomatedActionSettingsBase
    {
        [DataMember] public readonly string ExportPathRule;

        public DocumentExportSettingsBase(AutomatedActionScope scope, string exportPathRule)
            : base(scope)
        {
            ExportPathRule = exportPathRule;
        }
    }
}
