/*
 * Identifies one resource by GUID, name and language code.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class ResourceInfo {

		[DataMember]
		public Guid Guid { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string LangCode { get; set; }
	}
}
