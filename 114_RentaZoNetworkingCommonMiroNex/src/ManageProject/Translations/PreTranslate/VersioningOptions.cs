/*
 * Controls optional snapshots before and after pretranslation, each paired with a note string.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class VersioningOptions {
		[DataMember]
		public bool CreateSnapShotBeforePretranslate { get; set; }

		[DataMember]
		public string NoteToSnapShotBeforePretranslate { get; set; }

		[DataMember]
		public bool CreateSnapShotAfterPretranslate { get; set; }

		[DataMember]
		public string NoteToSnapShotAfterPretranslate { get; set; }
	}
}
