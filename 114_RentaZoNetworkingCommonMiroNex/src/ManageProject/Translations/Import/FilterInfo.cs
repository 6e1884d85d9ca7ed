/*
 * Describes one filter by its internal and localized names and maps config GUIDs to their
 * FilterConfigInfo entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {

	[DataContract]
	public class FilterInfo {

		[DataMember]
		public string LocalizedName { get; set; }

		[DataMember]
		public string FilterName { get; set; }

		[DataMember]
		public Dictionary<Guid, FilterConfigInfo> Configs { get; set; }
	}
}
