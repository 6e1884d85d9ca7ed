using System;

namespace RentaZo.Networking.Common.CustomerPortal
{
    /// <summary>How customers sign up on the portal.</summary>
    [Serializable]
    public class CustomerPortalSignupConfig
    {
        public bool AutomaticSignupApproval { get; set; }
        public bool EnterpriseUseCase { get; set; }
        public bool CustomerRegistrationEnabled { get; set; }

        public CustomerPortalSignupConfig() { }

        public CustomerPortalSignupConfig(bool automaticSignupApproval, bool enterpriseUseCase, bool customerRegistrationEnabled)
        {
            AutomaticSignupApproval = automaticSignupApproval;
            EnterpriseUseCase = enterpriseUseCase;
            CustomerRegistrationEnabled = customerRegistrationEnabled;
        }
    }
}
