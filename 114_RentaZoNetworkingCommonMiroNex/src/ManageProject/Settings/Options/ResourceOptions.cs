/*
 * Pairs the CreateOfflineTMTBCopies switch with a ResourcePackageSettings object in a data
 * contract; the constructor stores both, a null package setting included.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public class ResourceOptions
	{
		[DataMember]
		public bool CreateOfflineTMTBCopies { get; private set; }

		[DataMember]
		public ResourcePackageSettings PackageSettings { get; private set; }


		public ResourceOptions(bool createOfflineTMTBCopies, ResourcePackageSettings packageSettings)
		{
			CreateOfflineTMTBCopies = createOfflineTMTBCopies;
			PackageSettings = packageSettings;
		}
	}
}
