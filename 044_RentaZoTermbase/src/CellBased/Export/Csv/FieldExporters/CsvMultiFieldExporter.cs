/*
 * Merges several field exporters into one column. Each child is asked about the same entry, and
 * the non-empty results are joined with ';' in the order of InnerExporters.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common.CellBased;
using System.Text;
using RentaZo.Termbase.Common;
using System.Linq;

namespace RentaZo.Termbase.CellBased.Export.Csv.FieldExporters
{
	public class CsvMultiFieldExporter : CsvFieldExporter
	{
		private readonly List<CsvFieldExporter> innerExporters;
		private readonly char delimiter;

		public static CsvMultiFieldExporter Create(CSVExportMultiFieldOptions field)
		{
			return new CsvMultiFieldExporter(field);
		}

		protected CsvMultiFieldExporter(CSVExportMultiFieldOptions field)
			: base(field.ColumnHeader, field.FieldName)
		{
			// The list starts empty; callers fill it through InnerExporters before exporting.
			innerExporters = new List<CsvFieldExporter>();
			delimiter = ';';
		}

		public List<CsvFieldExporter> InnerExporters => (innerExporters);

		public override CellContent ExportField(TBEntry entry)
		{
			return (ExtractMethod(entry, (child, a) => child.ExportField(a)));
		}

		public override CellContent ExportMultirowField(TBEntry entry, string language, int termIndex)
		{
			// The lambda passes language and termIndex unchanged to every child.
			return (ExtractMethod(entry, (child, a) => child.ExportMultirowField(a, language, termIndex)));
		}

		private CellContent ExtractMethod(TBEntry entry, Func<CsvFieldExporter, TBEntry, CellContent> exportField)
		{
			StringBuilder builder = new StringBuilder();
			foreach (CsvFieldExporter child in InnerExporters)
			{
				CellContent exported = exportField(child, entry);
				// Example: children giving "a", "" and "b" produce "a;b"; the separator goes only
				// between kept parts, and all-empty children give an empty cell.
				if (exported.Content != "")
				{
					if (builder.Length > 0)
						builder.Append(delimiter);
					builder.Append(exported.Content);
				}
			}
			return (new CellContent(builder.ToString()));
		}
	}
}
