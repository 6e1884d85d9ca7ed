/*
 * Bundles default pretranslation options with the translation memories, corpora and MT plugins
 * available, each grouped in a dictionary by string key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class PreTranslateData {

		[DataMember]
		public PreTranslateOptions DefaultOptions { get; set; }

		/// <summary>
		/// The initializers make each dictionary non-null after construction with new;
		/// DataContractSerializer runs no initializers, so after deserialization a dictionary
		/// missing from the data is null.
		/// </summary>
		[DataMember]
		public Dictionary<string, List<ResourceInfo>> TranslationMemoriesByLanguage { get; set; } = new Dictionary<string, List<ResourceInfo>>();

		[DataMember]
		public Dictionary<string, List<ResourceInfo>> CorporaByLanguage { get; set; } = new Dictionary<string, List<ResourceInfo>>();

		[DataMember]
		public Dictionary<string, List<MTPluginInfo>> MTPluginsByLanguage { get; set; } = new Dictionary<string, List<MTPluginInfo>>();
	}
}
