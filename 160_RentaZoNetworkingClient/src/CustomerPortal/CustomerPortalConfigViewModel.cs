/*
 * Holds an editable view of a customer portal configuration. The constructor copies the three
 * signup flags into settable properties and wraps the language settings, while the server address
 * and default language lists are kept as given. ToDto rebuilds a CustomerPortalConfig from two
 * sources: the kept original supplies the quote timing and web address fields, and the current
 * property values supply the language and signup settings. Edits made through the properties are
 * therefore what gets sent back.
 */
using RentaZo.Networking.Common.CustomerPortal;
using System.Collections.Generic;

namespace RentaZo.Networking.Client.CustomerPortal
{
    public class CustomerPortalConfigViewModel
    {
        /// <summary>
        /// The original config is kept so ToDto can carry over the fields this view model does not
        /// expose for editing.
        /// </summary>
        readonly CustomerPortalConfig config;

        public readonly string ServerURL;
        public readonly List<string> DefaultSourceLanguages;
        public readonly List<string> DefaultTargetLanguages;

        public readonly CustomerPortalLanguageConfig LanguageConfig;

        public CustomerPortalLanguageSelectorType LanguageSelectorType { get; set; }
        public bool CustomerRegistrationEnabled { get; set; }
        public bool AutomaticSignupApproval { get; set; }
        public bool EnterpriseUseCase { get; set; }

        public CustomerPortalConfigViewModel(string serverURL, 
            List<string> defaultSourceLanguages,
            List<string> defaultTargetLanguages,
            CustomerPortalConfig config)
        {
            this.ServerURL = serverURL;
            this.DefaultSourceLanguages = defaultSourceLanguages;
            this.DefaultTargetLanguages = defaultTargetLanguages;
            this.config = config;
            this.LanguageConfig = new CustomerPortalLanguageConfig(config.LanguageConfig);

            this.CustomerRegistrationEnabled = config.SignupConfig.CustomerRegistrationEnabled;
            this.AutomaticSignupApproval = config.SignupConfig.AutomaticSignupApproval;
            this.EnterpriseUseCase = config.SignupConfig.EnterpriseUseCase;
        }

        public CustomerPortalConfig ToDto() => new CustomerPortalConfig(
                this.config.QuoteExpirationTime,
                this.config.ExpiredQuoteDeletionTime,
                this.config.CustomerPortalWebAddress,
                this.LanguageConfig.ToDto(),
                new CustomerPortalSignupConfig(
                    this.AutomaticSignupApproval,
                    this.EnterpriseUseCase,
                    this.CustomerRegistrationEnabled
                )
            );
    }
}
