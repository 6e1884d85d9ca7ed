/*
 * Combines one switch for offline TMTB copies with the package settings for each resource kind;
 * both fields are readonly and only the constructor sets them.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
    [DataContract]
    public class ResourceOptions
    {
        [DataMember]
        public readonly bool CreateOfflineTMTBCopies;

        [DataMember]
        public readonly ResourcePackageSettings PackageSettings;

        public ResourceOptions(bool createOfflineTMTBCopies, ResourcePackageSettings packageSettings)
        {
            CreateOfflineTMTBCopies = createOfflineTMTBCopies;
            PackageSettings = packageSettings;
        }
    }
}
