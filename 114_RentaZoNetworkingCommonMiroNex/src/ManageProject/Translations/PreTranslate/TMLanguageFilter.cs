/*
 * Selects one resource by GUID for a given target language code.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class TMLanguageFilter {

		[DataMember]
		public Guid Guid { get; set; }

		[DataMember]
		public string TargetLanguageCode { get; set; }
	}
}
