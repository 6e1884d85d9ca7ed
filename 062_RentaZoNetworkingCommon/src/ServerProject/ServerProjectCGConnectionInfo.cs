using System;
using Bridarix.Utils;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The content-gateway connection a server project is linked to: the parts of a
    /// <see cref="CGConnectionInfo"/> the project keeps (no secrets).
    /// </summary>
    [Serializable]
    public class ServerProjectCGConnectionInfo
    {
        public Guid Id;
        public string Name;
        public string Description;
        public int ClientId;
        public string ClientClientId;
        public string ClientName;
        public LangCodePair[] LanguagePairs;
        public string RootUrl;

        public ServerProjectCGConnectionInfo()
        {
        }

        public ServerProjectCGConnectionInfo(CGConnectionInfo connection)
        {
            Id = connection.Id;
            Name = connection.Name;
            Description = connection.Description;
            ClientId = connection.ClientId;
            ClientClientId = connection.ClientClientId;
            ClientName = connection.ClientName;
            LanguagePairs = connection.LanguagePairs;
            RootUrl = connection.RootUrl;
        }
    }
}
