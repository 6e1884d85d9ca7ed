using System.Collections.Generic;

namespace RentaZo.VelroDex
{
    /// <summary>
    /// The plug-in's texts (in no part: written from its callers, the director and the options form, as the other MT
    /// plug-ins' helpers are): the host's text for the key, else the English text here.
    /// </summary>
    class LocalizationHelper
    {
        private static readonly LocalizationHelper instance = new LocalizationHelper();

        private RentaZo.MTInterfaces.IEnvironment environment;

        private readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>
        {
            { "OptionsFormCaption", "lorvalor machine translation settings" },
            { "OkButtonText", "OK" },
            { "CancelButtonText", "Cancel" },
            { "HelpButtonText", "Help" },
            { "CredentialsTabText", "Credentials and URL" },
            { "DomainsTabText", "Domains and languages" },
            { "OtherOptionsTabText", "Other options" },
            { "CredentialsLabelText", "Credentials" },
            { "UserNameLabelText", "User name" },
            { "PasswordLabelText", "Password" },
            { "UrlLabelText", "Server URL" },
            { "DomainLabelText", "Domain" },
            { "RefreshButtonText", "Refresh" },
            { "LanguagePairLabelText", "Language pair" },
            { "SourceLabelText", "Source:" },
            { "TargetLabelText", "Target:" },
            { "OtherOptionsLabelText", "Other options" },
            { "SendPlainTextOnlyCheckboxText", "Send plain text only" },
            { "RetrievingDomainsMessageText", "Retrieving domains..." },
            { "ValidationErrorCaption", "Settings" },
            { "ValidationErrorDomainMessage", "Select a domain." },
            { "MissingCredentialsMessage", "Enter the user name and the password." },
            { "MissingUrlMessage", "Enter the server URL." },
            { "NetworkErrorCaption", "Network error" },
            { "NetworkError", "A network error occurred ({0})" },
            { "GenericErrorCaption", "Error" },
            { "GenericError", "An error occurred ({0})" },
        };

        private LocalizationHelper()
        {
        }

        public static LocalizationHelper Instance => instance;

        public void SetEnvironment(RentaZo.MTInterfaces.IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            string s = environment?.GetResourceString(VelroDexPluginDirector.PluginId, key);
            return string.IsNullOrEmpty(s) ? defaultTexts[key] : s;
        }
    }
}
