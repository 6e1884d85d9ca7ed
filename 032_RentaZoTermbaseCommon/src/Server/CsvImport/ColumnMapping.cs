using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server.CsvImport
{
	/// <summary>
	/// The mapping of one CSV column: its header text, whether it is imported, what it is imported
	/// as, and for a language column the mapping of the language names found in it.
	/// </summary>
	[Serializable]
	public class ColumnMapping
	{
		public string HeaderText { get; set; }

		public ColumnMappingState MappingState { get; set; }

		public ColumnMappingOption SelectedMappingOption { get; set; }

		public List<LanguageMapping> LanguageMappings { get; set; } = new List<LanguageMapping>();

		public ColumnMapping() { }

		public ColumnMapping(string headerText, ColumnMappingState mappingState, ColumnMappingOption selectedMappingOption)
		{
			HeaderText = headerText;
			MappingState = mappingState;
			SelectedMappingOption = selectedMappingOption;
		}

		public static ColumnMapping CreateMappingForNotImported(string headerText) =>
			new ColumnMapping(headerText, ColumnMappingState.Skipped, null);

		public static ColumnMapping CreateMappingForEntryId(string headerText) => Imported(headerText, ColumnMappingType.EntryId, null, null);

		public static ColumnMapping CreateMappingForTermInfo(string headerText) => Imported(headerText, ColumnMappingType.TermInfo, null, null);

		public static ColumnMapping CreateMappingForLanguage(string headerText) => Imported(headerText, ColumnMappingType.Language, null, null);

		public static ColumnMapping CreateMappingForTerm(string headerText, string langCode) => Imported(headerText, ColumnMappingType.Term, langCode, null);

		public static ColumnMapping CreateMappingForLanguageDef(string headerText, string langCode) => Imported(headerText, ColumnMappingType.LanguageDef, langCode, null);

		public static ColumnMapping CreateMappingForMeta(string headerText, TBMeta meta) => Imported(headerText, ColumnMappingType.Meta, null, meta);

		private static ColumnMapping Imported(string headerText, ColumnMappingType type, string langCode, TBMeta meta) =>
			new ColumnMapping(headerText, ColumnMappingState.Imported, new ColumnMappingOption(type, langCode, meta));
	}
}
