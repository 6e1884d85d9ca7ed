using System;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// A content-gateway connection as configured on the server: its client, language pairs,
    /// root URL and secrets, connection manager and connector.
    /// </summary>
    [Serializable]
    public class CGConnectionInfo
    {
        public Guid Id;
        public string Name;
        public string Description;
        public int ClientId;
        public string ClientClientId;
        public string ClientName;
        public string ClientEmail;
        public LangCodePair[] LanguagePairs;
        public string RootUrl;
        public string Secret;
        public Guid? ConnectionManagerGuid;
        public CGConnectorInfo Connector;
        public bool Registered;
        public bool ShouldSignCallback;
        public string CallbackSecret;

        public CGConnectionInfo()
        {
        }

        public CGConnectionInfo(Guid id, string name, string description, int clientId, string clientClientId, string clientName, string clientEmail,
            LangCodePair[] languagePairs, string rootUrl, string secret, Guid? connectionManagerGuid, CGConnectorInfo connector, bool isDefault,
            bool shouldSignCallback, string callbackSecret)
        {
            Id = id;
            Name = name;
            Description = description;
            ClientId = clientId;
            ClientClientId = clientClientId;
            ClientName = clientName;
            ClientEmail = clientEmail;
            LanguagePairs = languagePairs;
            RootUrl = rootUrl;
            Secret = secret;
            ConnectionManagerGuid = connectionManagerGuid;
            Connector = connector;
            Registered = isDefault;
            ShouldSignCallback = shouldSignCallback;
            CallbackSecret = callbackSecret;
        }
    }
}
