/*
 * Records one problem found while examining an import, with the language pair involved when it is
 * a language mismatch.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {

	[DataContract]
	public class ImportAnomaly {

		[DataMember]
		public ImportAnomalyType AnomalyType { get; set; }

		[DataMember]
		public LanguagePair LangMismatchDocLangPair { get; set; }
	}
}
