/*
 * Exports one entry-level field of a termbase entry as a single cell. The constructor builds a
 * delegate that looks the field name up among fixed entry properties and otherwise joins the
 * custom metadata values of that name. Both export methods run this delegate and ignore language
 * and term index. Note, ClientID and ProjectID prefer a custom value and fall back to the
 * property.
 */
using System;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.Common;
using System.Globalization;

namespace RentaZo.Termbase.CellBased.Export.Csv.FieldExporters
{
	public class CsvEntryLevelFieldExporter : CsvFieldExporter
	{
		protected delegate CellContent ExtractDelegate(global::RentaZo.Termbase.Common.TBEntry entry);
		private readonly ExtractDelegate fieldExtractor;
		private static readonly CultureInfo cultureEnUs = new CultureInfo("en-US");

		protected CsvEntryLevelFieldExporter(CSVExportFieldOptions field)
			: base(field.ColumnHeader, field.FieldName)
		{
			// The lambda captures the options object, so FieldName is read on each export; it runs
			// only on export, after Create has set ImageExporter.
			fieldExtractor = entry => (new CellContent(GetFieldValue(entry, field.FieldName)));
		}

		public static CsvEntryLevelFieldExporter Create(CSVExportFieldOptions field, ExportImage ImageExporter)
		{
			return new CsvEntryLevelFieldExporter(field) { ImageExporter = ImageExporter };
		}

		public override CellContent ExportField(global::RentaZo.Termbase.Common.TBEntry entry)
		{
			return (ExportMultirowField(entry, null, -1));
		}

		public override CellContent ExportMultirowField(global::RentaZo.Termbase.Common.TBEntry entry, string language, int termIndex)
		{
			return (fieldExtractor(entry));
		}

		private string GetFieldValue(global::RentaZo.Termbase.Common.TBEntry entry, string fieldName)
		{
			switch (fieldName)
			{
				case "ID":
					return (entry.ID.ToString());
				case "Created":
					return (DateToString(entry.Created));
				case "Creator":
					return (entry.Creator);
				case "Domain":
					return (entry.Domain);
				case "Image":
					// An entry without an image gives an empty cell, and the image exporter is not
					// called.
					return ((entry.Image == null) ? "" : ImageExporter(entry.Image));
				case "ImageCaption":
					return (entry.ImageCaption);
				case "Note":
					return (GetCustomOrBuiltInFieldValue(entry, fieldName));
				case "Subject":
					return (entry.Subject);
				case "LastModified":
					return (DateToString(entry.LastModified));
				case "Modifier":
					return (entry.Modifier);
				case "ClientID":
				case "ProjectID":
					return (GetCustomOrBuiltInFieldValue(entry, fieldName));
				default:
					return (DefaultFieldExtractor(entry.CustomMetas, fieldName));
			}
		}

		private string GetCustomOrBuiltInFieldValue(global::RentaZo.Termbase.Common.TBEntry entry, string fieldName)
		{
			// Example: a custom meta named "Note" with value "x" wins over entry.Note; if the
			// custom lookup is empty, entry.Note is used.
			string dflt = DefaultFieldExtractor(entry.CustomMetas, fieldName);
			if (!string.IsNullOrEmpty(dflt))
				return (dflt);
			return (GetBuiltInFieldValue(entry, fieldName));
		}

		private static string GetBuiltInFieldValue(global::RentaZo.Termbase.Common.TBEntry entry, string fieldName)
		{
			switch (fieldName)
			{
				case "Note":
					return (entry.Note);
				case "ClientID":
					return (entry.ClientID);
				case "ProjectID":
					return (entry.ProjectID);
				default:
					// GetFieldValue sends only Note, ClientID and ProjectID here, so this branch
					// is reached only through a different caller.
					throw new ArgumentException("Invalid built-in entry field name: " + fieldName);
			}
		}

		private string DateToString(DateTime datetime)
		{
			// DateTime.MinValue means no date and gives an empty cell; other dates use a fixed
			// en-US pattern with a 12-hour clock and AM/PM, whatever the machine culture.
			if (datetime != DateTime.MinValue)
				return (datetime.ToString("M/d/yyyy h:mm:ss tt", cultureEnUs));
			else
				return (string.Empty);
		}
	}
}
