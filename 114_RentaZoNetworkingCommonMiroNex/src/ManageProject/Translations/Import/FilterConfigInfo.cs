/*
 * Describes one filter configuration by name, id and metadata type, with NotSupported flagging a
 * configuration that cannot be used.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {

	[DataContract]
	public class FilterConfigInfo {

		[DataMember]
		public string ConfigName { get; set; }

		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public FilterConfigType MetadataType { get; set; }

		[DataMember]
		public bool NotSupported { get; set; }
  	}
}
