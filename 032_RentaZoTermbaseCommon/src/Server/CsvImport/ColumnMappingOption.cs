using System;

namespace RentaZo.Termbase.Common.Server.CsvImport
{
	/// <summary>
	/// What a CSV column is imported as: the mapping type, with the language of a term or language
	/// definition column, or the metadata field of a meta column.
	/// </summary>
	[Serializable]
	public class ColumnMappingOption
	{
		public ColumnMappingType MappingType { get; set; }

		public string LangCode { get; set; }

		public TBMeta Meta { get; set; }

		public ColumnMappingOption() { }

		public ColumnMappingOption(ColumnMappingType mappingType, string langCode, TBMeta meta)
		{
			MappingType = mappingType;
			LangCode = langCode;
			Meta = meta;
		}
	}
}
