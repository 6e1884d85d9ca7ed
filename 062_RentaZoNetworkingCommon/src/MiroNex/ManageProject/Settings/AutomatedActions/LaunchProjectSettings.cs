/*
 * Carries one AttachDistributionFile flag besides the inherited Scope; the constructor passes
 * scope to the base and then stores the flag.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class LaunchProjectSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly bool AttachDistributionFile;
        public LaunchProjectSettings(AutomatedActionScope scope, bool attachDistributionFile)
            : base(scope)
        {
            AttachDistributionFile = attachDistributionFile;
        }
    }
}
