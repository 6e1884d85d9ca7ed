using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {

	/// <summary>
	/// One import action together with the target languages it applies to.
	/// </summary>
	[DataContract]
	public class ActionWithLanguages {

		[DataMember]
		public ImportActions ImportAction { get; set; }

		[DataMember]
		public string[] TargetLanguages { get; set; }

		// Only with actions importAsComplete and importAsNextUpdate: document GUID of document to update (if surely known)
		[DataMember]
		public string DocToUpdate { get; set; }
	}
}
