/*
 * Holds one PackageIncludeOptions value for each of four resource kinds.
 */
using RentaZo.Networking.Common.MiroNex.NewProject.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class ResourcePackageSettings
	{
		[DataMember]
		public PackageIncludeOptions TranslationMemories { get; set; }

		[DataMember]
		public PackageIncludeOptions Termbases { get; set; }

		[DataMember]
		public PackageIncludeOptions QTerm { get; set; }

		[DataMember]
		public PackageIncludeOptions LiveDocs { get; set; }

		public ResourcePackageSettings(
			PackageIncludeOptions TM,
			PackageIncludeOptions TB,
			PackageIncludeOptions QTerm,
			PackageIncludeOptions LiveDocs)
		{
			TranslationMemories = TM;
			Termbases = TB;
			// The parameters QTerm and LiveDocs share their property names, so this. is required;
			// without it each parameter would be assigned to itself and the property left at its
			// default.
			this.QTerm = QTerm;
			this.LiveDocs = LiveDocs;
		}
	}
}
