using System;

namespace RentaZo.Networking.Common.CustomerPortal
{
    /// <summary>
    /// The customer portal settings the server keeps (ICustomerPortalConfigManager). Written from its callers:
    /// the settings page carries the two quote times over unchanged, so their unit is not known here.
    /// </summary>
    [Serializable]
    public class CustomerPortalConfig
    {
        public TimeSpan QuoteExpirationTime { get; set; }
        public TimeSpan ExpiredQuoteDeletionTime { get; set; }
        public string CustomerPortalWebAddress { get; set; }
        public CustomerPortalLanguageConfig LanguageConfig { get; set; }
        public CustomerPortalSignupConfig SignupConfig { get; set; }

        public CustomerPortalConfig() { }

        public CustomerPortalConfig(TimeSpan quoteExpirationTime, TimeSpan expiredQuoteDeletionTime, string customerPortalWebAddress,
            CustomerPortalLanguageConfig languageConfig, CustomerPortalSignupConfig signupConfig)
        {
            QuoteExpirationTime = quoteExpirationTime;
            ExpiredQuoteDeletionTime = expiredQuoteDeletionTime;
            CustomerPortalWebAddress = customerPortalWebAddress;
            LanguageConfig = languageConfig;
            SignupConfig = signupConfig;
        }
    }
}
