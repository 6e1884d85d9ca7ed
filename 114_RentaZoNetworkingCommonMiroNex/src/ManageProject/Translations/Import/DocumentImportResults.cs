/*
 * Wraps the per-document import results in one object; the array is kept by reference, not copied.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {
	[DataContract]
	public class DocumentImportResults {

		[DataMember]
		public ServerDocumentImportResult[] Results { get; private set; }

		public DocumentImportResults(ServerDocumentImportResult[] results) {
			this.Results = results;
		}
	}
}
