/*
 * Translates symbol strings into a value for one named field of a TBTerm. TryInterpretSymbol looks
 * the symbol up in the value map. When it finds a non-null value, the delegate built in the
 * constructor writes that value into the term field chosen by the field name, and the call returns
 * Symbol. Otherwise it returns NotSymbol and leaves the term unchanged.
 */
using RentaZo.Common;
using RentaZo.Termbase.Common;
using System.Collections.Generic;

namespace RentaZo.Termbase.CellBased.Import.Csv.RentaZo
{
    class TermInfoPartialImporter
    {
        internal enum SymbolInterpretResult
        {
            Symbol,
            NotSymbol
        }

        internal string FieldName { get; }

        protected delegate void ImporterDelegate(TBTerm term, object value);

        protected ImporterDelegate fieldImporter = null;

        /// <summary>
        /// Specifies what string should be replaced by what for this field.
        /// </summary>
        private readonly Dictionary<string, object> valueMappings;

        public static TermInfoPartialImporter Create(string fieldName, Dictionary<string, object> valueMappings)
        {
            return new TermInfoPartialImporter(fieldName, valueMappings);
        }

        protected TermInfoPartialImporter(string fieldName, Dictionary<string, object> valueMappings)
        {
            this.valueMappings = valueMappings;
            this.FieldName = fieldName;

            // The lambda captures fieldName, so the target field is fixed for this instance's
            // lifetime.
            fieldImporter = (term, value) =>
            {
                this.SetFieldValue(term, value, fieldName);
            };           
        }

        /// <summary>
        /// Each mapped value must have the runtime type of its field, for example a bool for
        /// IsForbidden or a TBPartialMatch for PartialMatch, or the cast throws
        /// InvalidCastException. An unknown field name is only rejected here, when the first symbol
        /// matches, not at construction.
        /// </summary>
        private void SetFieldValue(TBTerm term, object value, string fieldName)
        {
            switch (fieldName)
            {
                case "GrammarGender":
                    term.GrammarGender = (string)value;
                    break;
                case "GrammarNumber":
                    term.GrammarNumber = (string)value;
                    break;
                case "GrammarPartOfSpeech":
                    term.GrammarPartOfSpeech = (string)value;
                    break;
                case "IsForbidden":
                    term.IsForbidden = (bool)value;
                    break;
                case "PartialMatch":
                    term.PartialMatch = (TBPartialMatch)value;
                    break;
                case "CaseSense":
                    term.CaseSense = (TBCaseSense)value;
                    break;
                default:
                    throw new TBAppException("Don't know how to import term info into field: " + fieldName);
            }
        }

        /// <summary>
        /// A missing map, a missing key and a key mapped to null all come back as null, which the
        /// caller treats as not a symbol.
        /// </summary>
        private object LookupValue(string symbol)
        {
            if (valueMappings == null)
                return null;
            if (!valueMappings.ContainsKey(symbol))
                return null;
            return valueMappings[symbol];
        }

        public SymbolInterpretResult TryInterpretSymbol(TBTerm term, string symbol)
        {
            object value = LookupValue(symbol);
            if (value == null) // Not a symbol
                return SymbolInterpretResult.NotSymbol;

            fieldImporter.Invoke(term, value);

            return SymbolInterpretResult.Symbol;
        }
    }
}
