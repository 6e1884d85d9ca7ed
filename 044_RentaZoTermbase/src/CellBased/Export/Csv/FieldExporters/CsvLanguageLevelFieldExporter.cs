/*
 * Exports one field of an entry's language section. The language is either the one the exporter
 * was created with or the one passed for each row. ID, Definition and Language are built in; any
 * other name joins the custom metadata of that name.
 */
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.CellBased.Export.Csv.FieldExporters
{
	public class CsvLanguageLevelFieldExporter : CsvFieldExporter
	{
		protected delegate CellContent ExtractDelegate(TBItem item);

		private readonly ExtractDelegate fieldExtractor;
		private readonly string language;

		public static CsvLanguageLevelFieldExporter Create(CSVExportFieldOptions field, string language, ExportImage ImageExporter)
		{
			return new CsvLanguageLevelFieldExporter(field, language) { ImageExporter = ImageExporter };
		}

		protected CsvLanguageLevelFieldExporter(CSVExportFieldOptions field, string language)
			: base(field.ColumnHeader, field.FieldName)
		{
			this.language = language;
			// Each instance is bound to one language through Create, so each language's column
			// needs its own exporter.
			fieldExtractor = item => (new CellContent(GetFieldValue(item, field.FieldName)));
		}

		private string GetFieldValue(TBItem item, string fieldName)
		{
			switch (fieldName)
			{
				case "ID": return (item.ID.ToString());
				case "Definition": return (item.Definition);
				case "Language": return (item.Language);
				default: return (DefaultFieldExtractor(item.CustomMetas, fieldName));
			}
		}

		public override CellContent ExportField(TBEntry entry)
		{
			return (ExportMultirowField(entry, language, -1));
		}

		public override CellContent ExportMultirowField(TBEntry entry, string language, int termIndex)
		{
			// The language parameter hides the stored field here; an entry with no section for it
			// gives an empty cell, and termIndex is not used.
			if (entry.Languages.ContainsStrict(language))
				return (fieldExtractor(entry.Languages[language]));
			else
				return (new CellContent(""));
		}
	}
}
