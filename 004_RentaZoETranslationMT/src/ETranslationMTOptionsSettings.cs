namespace RentaZo.ETranslationMT
{
    public class ETranslationMTGeneralSettings
    {
        /// <summary>
        /// New settings start on SPD until another domain is chosen.
        /// </summary>
        private ETranslationMTDomain _domain = new ETranslationMTDomain()
        {
            DomainCode = "SPD",
            DomainDescription = "EU Formal Language"
        };

        public ETranslationMTDomain Domain
        {
            get { return _domain;}
            set { _domain = value; }
        }

        /// <summary>
        /// The service's web page that the account's driver uses; new settings have the service's own.
        /// </summary>
        public string ServiceUrl = ETranslationWebDriver.DefaultServiceUrl;
    }

    /// <summary>
    /// Login data, kept in the secure part of the settings.
    /// </summary>
    public class ETranslationMTSecureSetting
    {
        public string UserName;

        public string Password;
    }
}
