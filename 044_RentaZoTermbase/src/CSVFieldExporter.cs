/*
 * Base for CSV column exporters, holding the column header, the field name, whether the field is
 * custom, and the delegate that turns images into cell text. Subclasses export either with their
 * own stored language and term index (ExportField) or with those given per row
 * (ExportMultirowField). The shared helpers gather every custom meta of a given name into one
 * semicolon-joined string, converting each typed value to text.
 */
using System;
using System.Linq;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;


namespace RentaZo.Termbase {
	public abstract class CSVFieldExporter {
		public delegate string ExportImage(TBSatelliteProxy<TBImage> Image);

		protected string headerName;
		/// <summary>
		/// Set by subclass constructors when the field name matches no built-in field.
		/// </summary>
		protected bool isCustom;
		/// <summary>
		/// Assigned by the subclasses' Create factories after construction; custom2string needs it
		/// for image metas.
		/// </summary>
		protected ExportImage ImageExporter;
	
		public string HeaderName { get { return headerName; } }
		public string FieldName { get; protected set; }
		public bool IsCustom { get { return isCustom; } }

		protected CSVFieldExporter(string headerName, string fieldName) {
			this.headerName = headerName;
			this.FieldName = fieldName;
		}

		public abstract CellContent ExportField(TBEntry entry);
		public abstract CellContent ExportMultirowField(TBEntry entry, string language, int termIndex);

		/// <summary>
		/// Matching is by exact, case-sensitive name; empty values are skipped and the rest joined
		/// in order, so values "a", "" and "b" give "a;b". No match gives an empty string.
		/// </summary>
		protected string DefaultFieldExtractor(TBMetaData customMetas, string fieldName) {
			string ret = string.Empty;
			foreach (TBMetaInfo mi in customMetas.MetaInfos.Where(mi => (mi.Name == fieldName))) {
				var miVal = mi == null ? "" : custom2string(mi.Value);
				if(!string.IsNullOrEmpty(miVal))
					ret = ret == ""? miVal: string.Format("{0};{1}", ret, miVal);
			}
			return ret;
		}

		/// <summary>
		/// Type tests run in order and the first match converts; unlike the entry-level date
		/// columns, the date pattern here gets no culture, so the current culture applies.
		/// </summary>
		protected string custom2string(TBPolymorphicValue val) {
			if (val is TBBooleanValue) return ((TBBooleanValue)val).Value.ToString();
			if (val is TBCaseSenseValue) return ((TBCaseSenseValue)val).Value.Value.ToString();
			if (val is TBDateTimeValue) return ((TBDateTimeValue)val).Value.Value.ToString("M/d/yyyy h:mm:ss tt");
			if (val is TBFloatingPointValue) return ((TBFloatingPointValue)val).Value.ToString();
			if (val is TBImageValue) return ImageExporter(((TBImageValue)val).Value);
			if (val is TBIntegerValue) return ((TBIntegerValue)val).Value.Value.ToString();
			if (val is TBIntegerVectorValue) {
				int[] vector = ((TBIntegerVectorValue)val).Value;
				string[] strValues = new string[vector.Length];
				for(int i = 0; i < vector.Length; i++) {
					strValues[i] = vector[i].ToString();
				}
				// Vector elements use the same ";" separator as multiple metas, so [1,2] looks the
				// same as two metas "1" and "2".
				return string.Join(";", strValues);
			}
			if (val is TBPartialMatchValue) return ((TBPartialMatchValue)val).Value.Value.ToString();
			if (val is TBStringValue) return ((TBStringValue)val).Value;
			// Any value type not tested above makes the export throw.
			throw new ArgumentException("Unknown meta type.", "metaInfo");
		}
	}
}
