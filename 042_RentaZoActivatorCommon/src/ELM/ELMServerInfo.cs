/*
 * Mutable holder of a server URL and a credential URL, built either from the persisted form or
 * from plain strings. Clone gives a separate instance, so setting a URL on one leaves the other
 * unchanged.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Activator.Common.ELM
{
    public class ElmServerInfo
    {
        public ElmServerInfo(PersistedElmServerInfo persistedData)
        {
            ServerUrl = persistedData.ServerUrl;
            CredentialUrl = persistedData.CredentialUrl;
        }

        public ElmServerInfo(string serverUrl, string credentialUrl)
        {
            ServerUrl = serverUrl;
            CredentialUrl = credentialUrl;
        }

        public string ServerUrl { get; set; }

        public string CredentialUrl { get; set; }

        public ElmServerInfo Clone()
        {
            return new ElmServerInfo(ServerUrl, CredentialUrl);
        }
    }
}
