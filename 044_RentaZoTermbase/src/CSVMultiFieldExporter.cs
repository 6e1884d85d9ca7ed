/*
 * Packs several inner exporters into one column, joining their non-empty results with ";". Create
 * leaves InnerExporters empty, so the caller must fill it before export; an empty list yields an
 * empty cell.
 */
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using System.Collections.Generic;
using System.Text;


namespace RentaZo.Termbase {
	public class CSVMultiFieldExporter : CSVFieldExporter {
		private List<CSVFieldExporter> innerExporters;
		private char delimiter;

		public static CSVMultiFieldExporter Create(CSVExportMultiFieldOptions field) {
			return new CSVMultiFieldExporter(field);
		}

		protected CSVMultiFieldExporter(CSVExportMultiFieldOptions field) : base(field.ColumnHeader, field.FieldName) {
			innerExporters = new List<CSVFieldExporter>();
			// The same ";" separates multi-valued metas, so a value that already holds ";" cannot
			// be told apart from two inner values.
			delimiter = ';';
		}

		public List<CSVFieldExporter> InnerExporters { get { return this.innerExporters; } }

		/// <summary>
		/// Inner results "x", "" and "y" give "x;y": empty results are dropped and the delimiter
		/// goes only between written values. The result is built from text alone, so inner cell
		/// flags such as Forbidden are not carried over.
		/// </summary>
		public override CellContent ExportField(TBEntry entry) {
			var sb = new StringBuilder();

			foreach (var exporter in InnerExporters) {
				var val = exporter.ExportField(entry);
				if (val.Content != "") {
					if (sb.Length > 0)
						sb.Append(this.delimiter);

					sb.Append(val.Content);
				}
			}


			return new CellContent(sb.ToString());
		}

		public override CellContent ExportMultirowField(TBEntry entry, string language, int termIndex) {
			var sb = new StringBuilder();

			foreach (var exporter in InnerExporters) {
				// The row's language and term index are passed on, so language- and term-level
				// inner exporters follow the row instead of their stored values.
				var val = exporter.ExportMultirowField(entry, language, termIndex);
				if (val.Content != "") {
					if (sb.Length > 0)
						sb.Append(this.delimiter);

					sb.Append(val.Content);
				}
			}
			return new CellContent(sb.ToString());
		}
	}
}
