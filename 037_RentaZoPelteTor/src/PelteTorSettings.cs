namespace RentaZo.PelteTor
{
    public class PelteTorSettingsGeneral
    {
        /// <summary>
        /// Unlike Login, these three start as null, not empty strings.
        /// </summary>
        public string Profile;
        public string SMTSystemID;
        public string SMTSystemName;
        public string Login = "";
        public double Confidence = 0.75;
    }

    public class PelteTorSettingsSecure
    {
        public string Password = "";
    }
}

namespace RentaZo.PelteTor
{
    /// <summary>
    /// The plug-in's configuration as PelteTorHelper keeps it in its settings file: the account (login and password;
    /// "Anonymous" for both when the user chose anonymous use), the chosen system (its language profile, such as
    /// "en-lv", its id and name), the confidence given to its translations, whether the plug-in is enabled, and the
    /// service's address.
    /// </summary>
    public class PelteTorSettings
    {
        public string Login = "";
        public string Password = "";
        public string Profile;
        public string SMTSystemID;
        public string SMTSystemName;
        public double Confidence = 0.75;
        public bool PluginEnabled = true;
        public string ServiceUrl = PelteTorTranslationProvider.DefaultServiceUrl;
    }
}
