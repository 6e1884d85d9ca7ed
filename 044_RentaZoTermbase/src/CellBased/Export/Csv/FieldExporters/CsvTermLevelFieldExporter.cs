/*
 * Turns one configured CSV column into the cell for a single term in one language of a termbase
 * entry. The constructor copies any value-set mappings into a dictionary and binds a delegate that
 * dispatches on the field name. ExportField and ExportMultirowField find the term by language and
 * position and hand it to that delegate. Built-in names map to term properties, with flags and
 * grammar values passed through LookupValue to be renamed, and any other name is read from the
 * term's custom metas. When the language or the term position is absent, the cell is empty.
 */
namespace RentaZo.Termbase.CellBased.Export.Csv.FieldExporters
{
    using RentaZo.Termbase.CellBased;
    using RentaZo.Termbase.Common;
    using RentaZo.Termbase.Common.CellBased;
    using System;
    using System.Collections.Generic;

    public class CsvTermLevelFieldExporter : CsvFieldExporter
    {
        protected delegate CellContent ExtractDelegate(TBTerm term);

        /// <summary>
        /// Built once in the constructor as a closure over the field options, so each export call
        /// only runs the name switch in GetFieldContent.
        /// </summary>
        private readonly ExtractDelegate fieldExtractor;
        private readonly string language;
        /// <summary>
        /// Zero-based position of the term within its language; ExportField uses it, while
        /// ExportMultirowField can be given another position.
        /// </summary>
        private readonly int termIndex;

        /// <summary>
        /// Null unless the field options are value-set options; while it is null, LookupValue
        /// returns every value unchanged.
        /// </summary>
        private readonly Dictionary<string, string> valueMappings;

        /// <summary>
        /// The constructor is protected, so this is the public way to build the exporter; it also
        /// sets ImageExporter, which the constructor leaves unset.
        /// </summary>
        public static CsvTermLevelFieldExporter Create(CSVExportFieldOptions field, string language, int termIndex, CsvFieldExporter.ExportImage ImageExporter)
        {
            return new CsvTermLevelFieldExporter(field, language, termIndex)
                   {
                       ImageExporter = ImageExporter
                   };
        }

        protected CsvTermLevelFieldExporter(CSVExportFieldOptions field, string language, int termIndex)
            : base(field.ColumnHeader, field.FieldName)
        {
            CSVExportValueSetFieldOptions csvValueSet = field as CSVExportValueSetFieldOptions;
            if (csvValueSet != null)
            {
                this.valueMappings = new Dictionary<string, string>();
                foreach (KeyValuePair<NamedString, string> item in csvValueSet.ValueMappings)
                {
                    // Dictionary.Add throws ArgumentException if two mapping keys carry the same
                    // Value string.
                    this.valueMappings.Add(item.Key.Value, item.Value);
                }
            }

            this.language = language;
            this.termIndex = termIndex;

            // The closure captures field, so the switch on its name runs again on every call
            // rather than being resolved once here.
            this.fieldExtractor = term => GetFieldContent(field, term);
        }

        private CellContent GetFieldContent(CSVExportFieldOptions field, TBTerm term)
        {
            switch (field.FieldName)
            {
                case FieldNames.Term.ID:
                    return new CellContent(term.ID.ToString());
                case FieldNames.Term.Text:
                case FieldNames.Term.WildText:
                    return GetTextFieldContent(term, field.FieldName);
                case FieldNames.Term.Example:
                    return GetExampleFieldContent(term, field.FieldName);
                case FieldNames.Term.GrammarGender:
                case FieldNames.Term.GrammarNumber:
                case FieldNames.Term.GrammarPartOfSpeech:
                    return GetGrammarFieldContent(term, field.FieldName);
                case FieldNames.Term.IsForbidden:
                    // The bool becomes its ToString text, "True" or "False", so a mapping key must
                    // match that exact text for the value to be renamed.
                    return new CellContent(this.LookupValue(term.IsForbidden.ToString()));
                case FieldNames.Term.PartialMatch:
                    return new CellContent(this.LookupValue(term.PartialMatch.ToString()));
                case FieldNames.Term.CaseSense:
                    return new CellContent(this.LookupValue(term.CaseSense.ToString()));
                default:
                    // Any field name without a built-in case is treated as the name of a custom
                    // meta.
                    return new CellContent(DefaultFieldExtractor(term.CustomMetas, field.FieldName));
            }
        }

        private static CellContent GetTextFieldContent(TBTerm term, string fieldName)
        {
            CellContent content = new CellContent(GetTextFieldValue(term, fieldName));
            // The cell is flagged forbidden whenever the term is, for Text and WildText alike.
            content.AddFlag(CellContent.CellContentFlags.Forbidden, term.IsForbidden);
            return content;
        }

        private static string GetTextFieldValue(TBTerm term, string fieldName)
        {
            switch (fieldName)
            {
                case FieldNames.Term.Text:
                    return term.Text;
                case FieldNames.Term.WildText:
                    return term.WildText;
                default:
                    // Reached only for a name other than Text or WildText; GetFieldContent never
                    // passes one.
                    throw new ArgumentException("Invalid text field name: " + fieldName);
            }
        }

        private CellContent GetExampleFieldContent(TBTerm term, string fieldName)
        {
            string customMetaValue = DefaultFieldExtractor(term.CustomMetas, fieldName);
            // A non-empty custom meta named Example wins over the built-in Example, and neither
            // value passes through LookupValue.
            string result = String.IsNullOrEmpty(customMetaValue) ? term.Example : customMetaValue;
            return new CellContent(result);
        }

        private CellContent GetGrammarFieldContent(TBTerm term, string fieldName)
        {
            string customMetaValue = DefaultFieldExtractor(term.CustomMetas, fieldName);
            // Example: with no GrammarGender custom meta, a term gender of "Masc" and a mapping
            // "Masc" to "masculine", the cell gets "masculine"; with no mapping it keeps "Masc". A
            // non-empty custom meta is used as it stands, without mapping.
            string result = String.IsNullOrEmpty(customMetaValue) ? this.LookupValue(GetBuiltInGrammarFieldValue(term, fieldName)) : customMetaValue;
            return new CellContent(result);
        }

        private static string GetBuiltInGrammarFieldValue(TBTerm term, string fieldName)
        {
            switch (fieldName)
            {
                case FieldNames.Term.GrammarGender:
                    return term.GrammarGender;
                case FieldNames.Term.GrammarNumber:
                    return term.GrammarNumber;
                case FieldNames.Term.GrammarPartOfSpeech:
                    return term.GrammarPartOfSpeech;
                default:
                    throw new ArgumentException("Invalid grammar field name: " + fieldName);
            }
        }

        private string LookupValue(string value)
        {
            // Null and unmapped values come back unchanged, so a missing mapping never fails the
            // export.
            if (this.valueMappings == null || value == null || !this.valueMappings.ContainsKey(value))
            {
                return value;
            }

            return this.valueMappings[value];
        }

        public override CellContent ExportField(TBEntry entry)
        {
            // Uses the language and term position fixed at construction.
            return ExportMultirowField(entry, language, termIndex);
        }

        public override CellContent ExportMultirowField(TBEntry entry, string language, int termIndex)
        {
            // Example: with termIndex 1 and a language holding one term, 1 > 1 is false, so an
            // empty cell is returned instead of indexing past the end.
            if (entry.Languages.ContainsStrict(language) && entry.Languages[language].Terms.Count > termIndex)
            {
                return this.fieldExtractor(entry.Languages[language].Terms[termIndex]);
            }

            return new CellContent("");
        }
    }
}
