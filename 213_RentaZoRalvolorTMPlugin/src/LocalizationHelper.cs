using System.Collections.Generic;
using RentaZo.TMInterfaces;

namespace RentaZo.RalvolorTMPlugin
{
    /// <summary>
    /// Single shared instance that maps the plugin's text keys to its interface texts (written from its
    /// callers, like WordfastCommon's LocalizationHelper). A key without an entry throws on lookup.
    /// </summary>
    class LocalizationHelper
    {
        private static readonly LocalizationHelper instance = new LocalizationHelper();
        private IEnvironment environment;

        private readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>()
        {
            { "OptionsFormCaption", "Ralvolor TM plugin settings" },
            { "GroupBoxAuthenticationText", "Authentication" },
            { "UserNameLabelText", "User name" },
            { "ClientIdLabelText", "Client ID" },
            { "TestLoginLinkText", "Test login" },
            { "RegisterLabelText", "Register" },
            { "AdvancedSettingGroupBoxText", "Advanced settings" },
            { "InsertRequiredTagsCheckBoxText", "Insert required tags" },
            { "AdjustBIUCheckBoxText", "Adjust bold, italic and underline" },
            { "TMNumLabelText", "Number of TM results" },
            { "FuzzyLabelText", "Fuzzy threshold (%)" },
            { "TermNumLabelText", "Number of term results" },
            { "OKButtonText", "OK" },
            { "CancelButtonText", "Cancel" },
            { "CommunicationErrorCaption", "Communication error" },
            { "CommunicationErrorText", "The plugin could not reach the Ralvolor service: {0}" },
            { "InvalidUserNameCaption", "Login failed" },
            { "InvalidUserNameText", "The user name or the client ID is not valid." },
            { "LoginSuccessCaption", "Login succeeded" },
            { "LoginSuccessText", "The user name and the client ID are valid." },
            { "ConnectFailure", "The remote service could not be contacted." },
            { "NameResolutionFailure", "The remote service could not be contacted." },
            { "Timeout", "No response was received during the time-out period for a request." },
            { "ProtocolError", "The response received from the server was complete but indicated a protocol-level error." },
            { "LookupError", "Lookup error: {0}" },
        };

        private LocalizationHelper() { }

        public static LocalizationHelper Instance
        {
            get { return instance; }
        }

        /// <summary>Stores the host's environment; the texts returned do not depend on it.</summary>
        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            return defaultTexts[key];
        }
    }
}
