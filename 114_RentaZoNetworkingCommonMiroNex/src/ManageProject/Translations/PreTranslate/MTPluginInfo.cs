/*
 * Identifies one MT plugin by id and display name.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class MTPluginInfo {

		[DataMember]
		public string PluginId { get; set; }

		[DataMember]
		public string Name { get; set; }
	}
}
