/*
 * Pairs the flag for offline copies at checkout with the package settings for resources. Both are
 * stored as given, and a null PackageSettings is accepted.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
    [DataContract]
    public class ResourceOptions
    {
        [DataMember]
        public bool CreateOfflineCopiesAtCheckout;

        [DataMember]
        public ResourcePackageSettings PackageSettings;

        public ResourceOptions(bool createOfflineCopiesAtCheckout, ResourcePackageSettings packageSettings)
        {
            CreateOfflineCopiesAtCheckout = createOfflineCopiesAtCheckout;
            PackageSettings = packageSettings;
        }
    }
}
