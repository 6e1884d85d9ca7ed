/*
 * Request that names the project whose pretranslation data, with defaults and per-language
 * resources, is wanted.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class GetPreTranslateDataRequest {

		[DataMember]
		public Guid ProjectGuid { get; set; }

		public GetPreTranslateDataRequest(Guid projectGuid) {
			ProjectGuid = projectGuid;
		}
	}
}
