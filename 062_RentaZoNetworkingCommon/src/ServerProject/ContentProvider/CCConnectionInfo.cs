/*
 * Serializable pair of a provider address and an auth id, both plain settable properties.
 */
using System;
using System.ServiceModel;

namespace RentaZo.Networking.Common.ServerProject.ContentProvider
{
    [Serializable]
    public class CCConnectionInfo
    {
        public string ProviderAddress { get; set; }
        public string AuthId { get; set; }
    }
}
