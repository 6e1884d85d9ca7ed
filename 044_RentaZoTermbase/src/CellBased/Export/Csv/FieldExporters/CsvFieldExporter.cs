/*
 * Base for the CSV field exporters: each holds a column header and a field name and turns a
 * termbase entry into one cell, either for the whole entry or for a given language and term index.
 * The shared helper collects custom metadata values by name and converts each typed value to text.
 * Image values are handed to the ImageExporter delegate, which the derived classes set.
 */
using System.Linq;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.Export.Csv.FieldExporters
{
	public abstract class CsvFieldExporter
	{
		public delegate string ExportImage(TBSatelliteProxy<TBImage> Image);

		protected string headerName;

		/// <summary>
		/// Set by the derived Create methods; images in the entry's Image field or in custom
		/// metadata become text through it.
		/// </summary>
		protected ExportImage ImageExporter;

		public string HeaderName => headerName;

		public string FieldName
		{
			get;
			protected set;
		}

		protected CsvFieldExporter(string headerName, string fieldName)
		{
			this.headerName = headerName;
			FieldName = fieldName;
		}

		public abstract CellContent ExportField(TBEntry entry);

		public abstract CellContent ExportMultirowField(TBEntry entry, string language, int termIndex);

		/// <summary>
		/// Joins the text of every custom meta with this name, with ';' between them and null or
		/// empty results skipped; e.g. "red", "" and "blue" give "red;blue", and no match gives an
		/// empty string.
		/// </summary>
		protected string DefaultFieldExtractor(TBMetaData customMetas, string fieldName)
		{
			string text = string.Empty;
			foreach (TBMetaInfo mev in from mi in customMetas.MetaInfos
				where mi.Name == fieldName
				select mi)
			{
				string text2 = ((mev == null) ? "" : CustomToString(mev.Value));
				if (!string.IsNullOrEmpty(text2))
				{
					text = ((text == "") ? text2 : $"{text};{text2}");
				}
			}
			return text;
		}

		protected string CustomToString(TBPolymorphicValue val)
		{
			if (val is TBBooleanValue)
			{
				return (val as TBBooleanValue).Value.ToString();
			}
			if (val is TBCaseSenseValue)
			{
				TBCaseSense? value = (val as TBCaseSenseValue).Value;
				// An unset nullable value returns null, which DefaultFieldExtractor skips like an
				// empty value.
				if (!value.HasValue)
				{
					return null;
				}
				TBCaseSense valueOrDefault = value.GetValueOrDefault();
				return valueOrDefault.ToString();
			}
			if (val is TBDateTimeValue)
			{
				System.DateTime? value2 = (val as TBDateTimeValue).Value;
				if (!value2.HasValue)
				{
					return null;
				}
				System.DateTime valueOrDefault2 = value2.GetValueOrDefault();
				// No culture is passed here, so unlike the entry-level dates this uses the current
				// culture.
				return valueOrDefault2.ToString("M/d/yyyy h:mm:ss tt");
			}
			if (val is TBFloatingPointValue)
			{
				return (val as TBFloatingPointValue).Value.ToString();
			}
			if (val is TBImageValue)
			{
				return ImageExporter((val as TBImageValue).Value);
			}
			if (val is TBIntegerValue)
			{
				int? value3 = (val as TBIntegerValue).Value;
				if (!value3.HasValue)
				{
					return null;
				}
				int valueOrDefault3 = value3.GetValueOrDefault();
				return valueOrDefault3.ToString();
			}
			if (val is TBIntegerVectorValue)
			{
				int[] value4 = (val as TBIntegerVectorValue).Value;
				string[] array = new string[value4.Length];
				for (int i = 0; i < value4.Length; i++)
				{
					array[i] = value4[i].ToString();
				}
				// The integers are joined with ';', e.g. {1, 2, 3} gives "1;2;3".
				return string.Join(";", array);
			}
			if (val is TBPartialMatchValue)
			{
				TBPartialMatch? value5 = (val as TBPartialMatchValue).Value;
				if (!value5.HasValue)
				{
					return null;
				}
				TBPartialMatch valueOrDefault4 = value5.GetValueOrDefault();
				return valueOrDefault4.ToString();
			}
			if (val is TBStringValue)
			{
				return (val as TBStringValue).Value;
			}
			throw new System.ArgumentException("Unknown meta type.", "val");
		}
	}
}
