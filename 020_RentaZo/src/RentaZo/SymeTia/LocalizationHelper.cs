// The plug-in's texts (in no part; written from its callers, as the other MT plug-ins' helpers): a text of the program's
// string tables for the plug-in, else the plug-in's own English text.
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.SymeTia
{
    class LocalizationHelper
    {
        private static readonly LocalizationHelper instance = new LocalizationHelper();
        private IEnvironment environment;
        private readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>
        {
            { "AuthenticationSectionLabelText", "Authentication" },
            { "CredentialLabelText", "API key" },
            { "UserNameLabelText", "User name" },
            { "CheckApiKeyLabelText", "Check API key" },
            { "AuthenticationSuccessfulLabelText", "Authentication successful" },
            { "AuthenticationFailedLabelText", "Authentication failed" },
            { "ApiKeyValidationLabelText", "Check the API key before saving the settings." },
            { "ResourcesSectionLabelText", "Resources" },
            { "ProjectIdLabelText", "Workspace ID" },
            { "WorkspaceIdHelpText", "Where do I find my workspace ID?" },
            { "TagsAndFormattingLabelText", "Tags and formatting" },
            { "SupportedLanguagesLabelText", "Supported languages" },
            { "OkButtonText", "OK" },
            { "CancelButtonText", "Cancel" },
            { "HelpButtonText", "Help" },
            { "NetworkError", "A network error occured ({0})." },
        };

        public static LocalizationHelper Instance => instance;

        public void SetEnvironment(IEnvironment environment) => this.environment = environment;

        public string GetResourceString(string key)
        {
            string text = environment?.GetResourceString(MiteRenPluginDirector.PluginId, key);
            return string.IsNullOrEmpty(text) && defaultTexts.TryGetValue(key, out string own) ? own : text ?? key;
        }
    }
}
