/*
 * Asks to pretranslate the listed documents of one project into the listed target languages, using
 * the given options.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class PreTranslateRequest {

		[DataMember]
		public Guid ProjectGuid { get; set; }

		[DataMember]
		public Guid[] DocumentGuids { get; set; }

		[DataMember]
		public string[] TargetLangs { get; set; }

		[DataMember]
		public PreTranslateOptions Options { get; set; }
	}
}
