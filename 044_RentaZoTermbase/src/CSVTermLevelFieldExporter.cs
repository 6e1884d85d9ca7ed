/*
 * Exports term-level fields from the term at a given index within a language, giving an empty cell
 * when the language is missing or has too few terms. Text and WildText cells carry the Forbidden
 * flag of the term. For value-set options, the raw values of grammar fields, IsForbidden,
 * PartialMatch and CaseSense are replaced by mapped labels through LookupValue. Example and
 * grammar fields prefer non-empty custom metadata of the same name.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase {
	public class CSVTermLevelFieldExporter : CSVFieldExporter {
		protected delegate CellContent ExtractDelegate(TBTerm term);

		protected ExtractDelegate fieldExtractor;
		private string language;
		private int termIndex;
		/// <summary>
		/// Null unless the options are value-set options, in which case LookupValue returns values
		/// unchanged.
		/// </summary>
		private Dictionary<object, string> valueMappings;

		public static CSVTermLevelFieldExporter Create(CSVExportFieldOptions field, string language, int termIndex, ExportImage ImageExporter) {
			CSVTermLevelFieldExporter fieldExporter = new CSVTermLevelFieldExporter(field, language, termIndex);
			fieldExporter.ImageExporter = ImageExporter;
			return fieldExporter;
		}

		protected CSVTermLevelFieldExporter(CSVExportFieldOptions field, string language, int termIndex) : base(field.ColumnHeader, field.FieldName) {
			if ( field is CSVExportValueSetFieldOptions ) {
				valueMappings = new Dictionary<object, string>();
				foreach ( var kv in ((CSVExportValueSetFieldOptions)field).ValueMappings ) {
					// Add throws if two mappings share the same key value.
					valueMappings.Add( kv.Key.Value, kv.Value );
				}
			}
			this.language = language;
			this.termIndex = termIndex;
			switch (field.FieldName) {
				case "ID":
					fieldExtractor = term => { return new CellContent(term.ID.ToString()); };
					break;
				case "Text":
					fieldExtractor = term => {
						var cc = new CellContent(term.Text);
						// Text and WildText cells of forbidden terms are flagged with the
						// Forbidden flag (COMMAND_PREFIX in an older CellContent).
						cc.AddFlag(CellContent.CellContentFlags.Forbidden, term.IsForbidden);
						return cc;
					};
					break;

				case "WildText":
					// WildText cells are flagged exactly as Text cells are.
					fieldExtractor = term => {
						var cc = new CellContent(term.WildText);
						cc.AddFlag(CellContent.CellContentFlags.Forbidden, term.IsForbidden);
						return cc;
					};
					break;

				case "Example":
					fieldExtractor = term => {
						var customVal = DefaultFieldExtractor(term.CustomMetas, field.FieldName);
						// A non-empty custom "Example" meta wins over term.Example.
						var val = string.IsNullOrEmpty(customVal) ? term.Example : customVal;
						return new CellContent(val);
					};
					break;
				case "GrammarGender":
				case "GrammarNumber":
				case "GrammarPartOfSpeech":
					fieldExtractor = term => {
						var customVal = DefaultFieldExtractor(term.CustomMetas, field.FieldName);
						// Only the built-in grammar value goes through the value mapping; a custom
						// meta value is exported as it is.
						var val = string.IsNullOrEmpty(customVal) ? LookupValue(GetBuiltInGrammarFieldValue(term, field.FieldName)) : customVal;
						return new CellContent(val);
					};
					break;
				case "IsForbidden":
					// Boolean ToString gives "True" or "False", so a mapping only applies when its
					// key equals one of these strings.
					fieldExtractor = term => { return new CellContent(LookupValue(term.IsForbidden.ToString())); };
					break;
				case "PartialMatch":
					fieldExtractor = term => { return new CellContent(LookupValue(term.PartialMatch.ToString()));  };
					break;
				case "CaseSense":
					fieldExtractor = term => { return new CellContent(LookupValue(term.CaseSense.ToString())); };
					break;
				default:
					isCustom = true;
					fieldExtractor = term => { return new CellContent(DefaultFieldExtractor(term.CustomMetas, field.FieldName));  };
					break;
			}
		}

		private static string GetBuiltInGrammarFieldValue(TBTerm term, string fieldName) {
			switch (fieldName) {
				case "GrammarGender":
					return term.GrammarGender;
				case "GrammarNumber":
					return term.GrammarNumber;
				case "GrammarPartOfSpeech":
					return term.GrammarPartOfSpeech;
				default:
					throw new ArgumentException("Invalid grammar field name: " + fieldName);
			}
		}

		private string LookupValue(string value) {
			// Lookups pass strings, so a key matches only when it equals that string; a null value
			// or no mapping returns the input unchanged.
			if ( value != null && valueMappings != null && valueMappings.ContainsKey( value ) ) {
				return valueMappings[value];
			} else {
				return value;
			}
		}

		public override CellContent ExportField(TBEntry entry) {
				return ExportMultirowField(entry, language, termIndex);
		}

		public override CellContent ExportMultirowField(TBEntry entry, string language, int termIndex) {
			// With two terms, termIndex 2 fails the Count check and gives an empty cell.
			if (entry.Languages.ContainsStrict(language) && entry.Languages[language].Terms.Count > termIndex) {
				return fieldExtractor(entry.Languages[language].Terms[termIndex]);
			} else {
				return new CellContent("");
			}
		}
	}
}
