/*
 * Turns the entry-level fields of a termbase entry into CSV cell contents. The constructor picks
 * one extraction lambda per field name, and both export methods just run it on the entry, ignoring
 * language and term index. Dates are written in a fixed en-US pattern, and an unset date
 * (DateTime.MinValue) or a null image gives an empty cell. Note, ClientID and ProjectID prefer
 * custom metadata of the same name and fall back to the built-in property, while any other unknown
 * name is read only from custom metadata.
 */
using System;
using System.Globalization;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase {
	public class CSVEntryLevelFieldExporter : CSVFieldExporter {
		protected delegate CellContent ExtractDelegate(TBEntry entry);
		/// <summary>
		/// A fixed culture keeps the AM/PM designator and digits the same whatever culture the
		/// exporting machine uses.
		/// </summary>
		protected static CultureInfo cultureEnUs = new CultureInfo("en-US");

		const string ClientID = "ClientID";
		const string ProjectID = "ProjectID";

		private ExtractDelegate fieldExtractor;

		/// <summary>
		/// The image lambda reads ImageExporter when it runs, not when it is built, so assigning it
		/// here after the constructor is enough.
		/// </summary>
		public static CSVEntryLevelFieldExporter Create(CSVExportFieldOptions field, ExportImage ImageExporter) {
			CSVEntryLevelFieldExporter fieldExporter = new CSVEntryLevelFieldExporter(field);
			fieldExporter.ImageExporter = ImageExporter;
			return fieldExporter;
		}

		/// <summary>
		/// Month, day and hour have no leading zeros, with a 12-hour clock and AM/PM.
		/// </summary>
		private string FormateDateTime(DateTime datetime) {
			return datetime.ToString("M/d/yyyy h:mm:ss tt", cultureEnUs);
		}

		/// <summary>
		/// The field name is matched once here, so each exported row costs only a delegate call.
		/// </summary>
		protected CSVEntryLevelFieldExporter(CSVExportFieldOptions field) : base(field.ColumnHeader, field.FieldName) {
			switch (field.FieldName) {
				case "ID":
					fieldExtractor = entry => { return new CellContent(entry.ID.ToString()); };
					break;
				case "Created":
					// DateTime.MinValue stands for "never set" and is written as an empty cell
					// instead of a formatted date.
					fieldExtractor = entry => { return new CellContent(entry.Created == DateTime.MinValue ? "" : FormateDateTime(entry.Created)); };
					break;
				case "Creator":
					fieldExtractor = entry => { return new CellContent(entry.Creator); };
					break;
				case "Domain":
					fieldExtractor = entry => { return new CellContent(entry.Domain); };
					break;
				case "Image":
					// A null image skips the image exporter entirely and yields an empty cell.
					fieldExtractor = entry => { return new CellContent(entry.Image == null ? "" : ImageExporter(entry.Image)); };
					break;
				case "ImageCaption":
					fieldExtractor = entry => { return new CellContent(entry.ImageCaption); };
					break;
				case "LastModified":
					fieldExtractor = entry => { return new CellContent(entry.LastModified == DateTime.MinValue ? "" : FormateDateTime(entry.LastModified)); };
					break;
				case "Modifier":
					fieldExtractor = entry => { return new CellContent(entry.Modifier); };
					break;
				case "Subject":
					fieldExtractor = entry => { return new CellContent(entry.Subject); };
					break;

				// A non-empty custom meta wins over the built-in property: custom ClientID metas
				// "A" and "B" export as "A;B" and entry.ClientID is ignored, but with no such
				// metas entry.ClientID is used.
				case CSVEntryLevelFieldExporter.ClientID:
				case "Note":
				case CSVEntryLevelFieldExporter.ProjectID:
					fieldExtractor = entry => {
						var customVal = DefaultFieldExtractor(entry.CustomMetas, field.FieldName);
						var val = string.IsNullOrEmpty(customVal) ? CSVEntryLevelFieldExporter.GetBuiltInFieldValue(entry, field.FieldName) : customVal;
						return new CellContent(val);
					};
					break;
				default:
					// Marks the column as custom so callers can tell it apart through IsCustom.
					isCustom = true;
					fieldExtractor = entry => { return new CellContent(DefaultFieldExtractor(entry.CustomMetas, field.FieldName)); };
					break;
			}
		}

		/// <summary>
		/// Called only from the Note/ClientID/ProjectID branch, so the default throw is not reached
		/// from this class.
		/// </summary>
		private static string GetBuiltInFieldValue(TBEntry entry, string fieldName) {
			switch (fieldName) {
				case "Note":
					return entry.Note;
				case CSVEntryLevelFieldExporter.ClientID:
					return entry.ClientID;
				case CSVEntryLevelFieldExporter.ProjectID:
					return entry.ProjectID;
				default:
					throw new ArgumentException("Invalid built-in entry field name: " + fieldName);
			}
		}

		public override CellContent ExportField(TBEntry entry) {
			// Null language and -1 are passed only to fill the signature, since the extractor uses
			// neither.
			return ExportMultirowField(entry, null, -1);
		}

		public override CellContent ExportMultirowField(TBEntry entry, string language, int termIndex) {
			return fieldExtractor(entry);
		}
	}
}
