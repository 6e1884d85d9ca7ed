/*
 * Automated action settings that hold a list of per-language-pair entries alongside the scope kept
 * by the base.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class SendToAOSettings : AutomatedActionSettingsBase
    {
        [DataMember]
        public List<SendToAOSettingsForLanguagePair> SettingsForLanguagePairs { get; private set; }

        /// <summary>
        /// The list is stored by reference without checks, so null, empty or duplicate pairs pass
        /// through unchanged.
        /// </summary>
        public SendToAOSettings(AutomatedActionScope scope, List<SendToAOSettingsForLanguagePair> settingsForLanguagePairs) : base(scope)
        {
            SettingsForLanguagePairs = settingsForLanguagePairs;
        }
    }
}
