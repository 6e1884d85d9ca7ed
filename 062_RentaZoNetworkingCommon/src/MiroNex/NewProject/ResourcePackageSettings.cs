/*
 * Holds one PackageIncludeOptions value for each of four resource kinds, set by the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
    [DataContract]
    public class ResourcePackageSettings
    {
        [DataMember]
        public PackageIncludeOptions TranslationMemories;

        [DataMember]
        public PackageIncludeOptions Termbases;

        [DataMember]
        public PackageIncludeOptions QTerm;

        [DataMember]
        public PackageIncludeOptions LiveDocs;

        public ResourcePackageSettings(
            PackageIncludeOptions TM,
            PackageIncludeOptions TB,
            PackageIncludeOptions QTerm,
            PackageIncludeOptions LiveDocs)
        {
            TranslationMemories = TM;
            Termbases = TB;
            // These parameters share their field names, so this. is required. Without it the
            // parameter would be assigned to itself and the field would keep its default.
            this.QTerm = QTerm;
            this.LiveDocs = LiveDocs;

        }
    }
}
