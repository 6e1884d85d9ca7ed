using System;

namespace RentaZo.Networking.Common.TMRepository
{
    /// <summary>How the server reaches the TM repository: its API and website addresses, default account, login method.</summary>
    [Serializable]
    public class TMRepositoryIntegrationSettings
    {
        public string RepoAPIWebServiceUrl;
        public string RepoWebsiteUrl;
        public string DefaultUserName;
        public string DefaultPasswordHash;
        public Guid[] UserSids;
        public LoginMethod LoginMethod;
    }
}
