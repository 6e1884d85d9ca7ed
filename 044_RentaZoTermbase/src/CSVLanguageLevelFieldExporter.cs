/*
 * Exports language-level fields from the entry's item for one language, giving an empty cell when
 * the entry lacks that language. The constructor picks a lambda for ID, Definition or Language,
 * and reads any other name from the item's custom metadata. ExportField uses the language fixed at
 * construction, and ExportMultirowField uses the language it is given and ignores the term index.
 */
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;


namespace RentaZo.Termbase {
	public class CSVLanguageLevelFieldExporter : CSVFieldExporter {
		protected delegate CellContent ExtractDelegate(TBItem item);

		private ExtractDelegate fieldExtractor;
		/// <summary>
		/// Used only by ExportField; ExportMultirowField takes its language from the argument.
		/// </summary>
		private string language;

		public static CSVLanguageLevelFieldExporter Create(CSVExportFieldOptions field ,string language, ExportImage ImageExporter) {
			CSVLanguageLevelFieldExporter fieldExporter = new CSVLanguageLevelFieldExporter(field, language);
			fieldExporter.ImageExporter = ImageExporter;
			return fieldExporter;
		}

		protected CSVLanguageLevelFieldExporter(CSVExportFieldOptions field, string language) : base (field.ColumnHeader, field.FieldName) {
			this.language = language;
			switch (field.FieldName) {
				case "ID":
					fieldExtractor = item => { return new CellContent(item.ID.ToString()); };
					break;
				case "Definition":
					fieldExtractor = item => { return new CellContent(item.Definition); };
					break;
				case "Language":
					fieldExtractor = item => { return new CellContent(item.Language); };
					break;
				default:
					isCustom = true;
					fieldExtractor = item => { return new CellContent(DefaultFieldExtractor(item.CustomMetas, field.FieldName)); };
					break;
			}
		}

		public override CellContent ExportField(TBEntry entry) {
			return ExportMultirowField(entry, language, -1);
		}

		public override CellContent ExportMultirowField(TBEntry entry, string language, int termIndex) {
			// The item is read only when ContainsStrict reports the language present; otherwise
			// the cell is empty.
			if (entry.Languages.ContainsStrict(language))
				return fieldExtractor(entry.Languages[language]);
			else
				return new CellContent("");
		}
	}
}
