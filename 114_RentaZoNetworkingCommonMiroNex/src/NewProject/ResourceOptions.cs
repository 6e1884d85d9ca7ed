/*
 * Pairs the offline-copies-at-checkout flag with the resource package settings.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class ResourceOptions
	{
		[DataMember]
		public bool CreateOfflineCopiesAtCheckout { get; set; }

		[DataMember]
		public ResourcePackageSettings PackageSettings { get; set; }

		public ResourceOptions(
			bool createOfflineCopiesAtCheckout,
			ResourcePackageSettings packageSettings)
		{
			CreateOfflineCopiesAtCheckout = createOfflineCopiesAtCheckout;
			// Stored by reference with no null check.
			PackageSettings = packageSettings;
		}
	}
}
