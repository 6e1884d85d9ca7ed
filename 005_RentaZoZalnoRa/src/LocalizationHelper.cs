// The plug-in's texts (in no part; written from the options form, as the other MT plug-ins' helpers): a text of the
// program's string tables for the plug-in, else the plug-in's own English text.
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.ZalnoRa
{
    class LocalizationHelper
    {
        private static readonly LocalizationHelper instance = new LocalizationHelper();
        private IEnvironment environment;
        private readonly Dictionary<string, string> defaultTexts = new Dictionary<string, string>
        {
            { "OptionsFormCaption", "ZalnoRa plugin settings" },
            { "GroupBoxAuthenticationText", "Authentication" },
            { "UserNameLabelText", "User name" },
            { "ApiKeyLabelText", "API key" },
            { "TestLoginLinkText", "Test login" },
            { "RegisterLabelText", "Register" },
            { "AdvancedSettingGroupBoxText", "Proxy settings" },
            { "ProxyIPLabelText", "Proxy ip" },
            { "ProxyPortLabelText", "Proxy port" },
            { "OKButtonText", "OK" },
            { "CancelButtonText", "Cancel" },
            { "HelpButtonText", "Help" },
            { "CommunicationErrorCaption", "Login error" },
            { "CommunicationErrorText", "There was an error during the communication with the service.\n\n{0}" },
            { "InvalidUserNameCaption", "Login error" },
            { "InvalidUserNameText", "Invalid user name or API key." },
            { "LoginSuccessCaption", "Login" },
            { "LoginSuccessText", "Login successful." },
            { "NetworkError", "A network error occured ({0})." },
        };

        public static LocalizationHelper Instance => instance;

        public void SetEnvironment(IEnvironment environment) => this.environment = environment;

        public string GetResourceString(string key)
        {
            string text = environment?.GetResourceString(ZalnoRaPluginDirector.PluginId, key);
            return string.IsNullOrEmpty(text) && defaultTexts.TryGetValue(key, out string own) ? own : text ?? key;
        }
    }
}
