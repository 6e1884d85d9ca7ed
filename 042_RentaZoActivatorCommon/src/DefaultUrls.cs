namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Each endpoint falls back to a built-in address when ActivatorServerUrl is empty. Otherwise
    /// it uses the configured base with trailing and leading slashes trimmed.
    /// </summary>
    public class DefaultUrls
    {
        public static string DefaultActivatorBaseUrl
        {
            get
            {
                if (string.IsNullOrEmpty(Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl))
                    return "https://licensing.example/activator";
                return Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl.Trim('/');
            }
        }
        public static string DefaultActivatorUrl
        {
            get
            {
                if (string.IsNullOrEmpty(Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl))
                    return "https://licensing.example/activator/activate";
                return Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl.Trim('/') + "/activate";
            }
        }
        public static string DefaultSerialReqUrl
        {
            get
            {
                if (string.IsNullOrEmpty(Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl))
                    return "https://licensing.example/activator/serial";
                return Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl.Trim('/') + "/serial";
            }
        }
        public static string DefaultCredentialUrl
        {
            get
            {
                if (string.IsNullOrEmpty(Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl))
                    return "https://licensing.example/activator/credential";
                return Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl.Trim('/') + "/credential";
            }
        }
        public static string DefaultUpgradeUrl
        {
            get
            {
                if (string.IsNullOrEmpty(Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl))
                    return "https://licensing.example/activator/checkupgrade";
                return Bridarix.Utils.ConfigBase<DevActivatorConfig>.Instance.ActivatorServerUrl.Trim('/') + "/checkupgrade";
            }
        }
    }
}
