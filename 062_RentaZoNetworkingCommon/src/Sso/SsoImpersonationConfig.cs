using System;

namespace RentaZo.Networking.Common.Sso
{
    /// <summary>The Windows account the server impersonates for directory calls.</summary>
    [Serializable]
    public class SsoImpersonationConfig
    {
        public string Domain;
        public string UserName;
        public string Password;

        public SsoImpersonationConfig(string domain, string userName, string password)
        {
            Domain = domain;
            UserName = userName;
            Password = password;
        }
    }
}
