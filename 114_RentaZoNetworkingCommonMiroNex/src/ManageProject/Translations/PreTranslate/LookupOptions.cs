/*
 * Lookup settings for pretranslation: accepted matches, filters per resource and language, and the
 * choice of MT plugins.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {
	[DataContract]
	public class LookupOptions {

		[DataMember]
		public PreTranslateAcceptance AcceptedMatches { get; set; }

		/// <summary>
		/// This property has no DataMember, so the data contract does not carry it, while
		/// XmlSerializer does.
		/// </summary>
		public bool OnlyUnambiguousMatches { get; set; }

		/// <summary>
		/// XmlIgnore here and on the next two members keeps them out of XmlSerializer output, while
		/// the data contract still carries them.
		/// </summary>
		[DataMember, XmlIgnore]
		public TMLanguageFilter[] TMFilter { get; set; }

		[DataMember, XmlIgnore]
		public LiveDocsFilter[] LiveDocsFilter { get; set; }

		[DataMember]
		public bool UseMT { get; set; }

		[DataMember, XmlIgnore]
		public Dictionary<string, string> SelectedMTPluginsByLanguage { get; set; }
	}
}
