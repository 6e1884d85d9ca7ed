/*
 * Describes a login identity provider and how its button is shown, as plain strings with public
 * setters and no constructor checks.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
	[DataContract]
	public class IdentityProvider
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public string ButtonIconUrl { get; set; }

		[DataMember]
		public string ButtonBackgroundColor { get; set; }

		[DataMember]
		public string ButtonTextColor { get; set; }
	}
}
