/*
 * Serializable term with text, an example, grammar fields, a forbidden flag, case sensitivity, a
 * partial-match mode, optional prefix boundaries and term-scoped custom metadata. New terms start
 * with ID -1, case Near, match Half and no boundaries. Setting PrefixBoundaries switches the match
 * mode to Custom, and clearing them sets it back to Half. WildText shows the boundaries as markers
 * inside the text and is also what ToString returns. Clone copies the boundary array and clones
 * the metadata, so the copy can be edited on its own.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;
using System.Runtime.Serialization;

namespace RentaZo.Termbase.Common
{
    [Serializable()]
    public class TBTermEx
    {
        private string text;

        private TBCaseSense caseSense;

        private readonly int id;

        private TBPartialMatch partialMatch;

        /// <summary>
        /// Character offsets into text. WildText inserts markers from the last offset backward, so
        /// it relies on ascending order. The field is optional, so older streams load with null.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private int[] prefixBoundaries;

        /// <summary>
        /// Marked VersionAdded 3. OnDeserialized supplies an empty term-scope tank when the field
        /// is absent.
        /// </summary>
        [OptionalField(VersionAdded = 3)]
        private TBMetaData customMetaData;

        private bool isForbidden;

        private string example;

        private string grammarPartOfSpeech;

        private string grammarNumber;

        private string grammarGender;

        #region Constructors

        /// <summary>
        /// Text starts as the empty string here, a value the Text setter itself would reject.
        /// </summary>
        public TBTermEx()
        {
            id = -1;
            text = "";
            example = "";
            grammarPartOfSpeech = "";
            grammarNumber = "";
            grammarGender = "";
            isForbidden = false;
            caseSense = TBCaseSense.Near;
            partialMatch = TBPartialMatch.Half;
            prefixBoundaries = null;
            customMetaData = new TBMetaData(TBMetaScope.Term);
        }
        
        public TBTermEx(string text)
        {
            id = -1;
            this.text = text;
            example = "";
            grammarPartOfSpeech = "";
            grammarNumber = "";
            grammarGender = "";
            isForbidden = false;
            caseSense = TBCaseSense.Near;
            partialMatch = TBPartialMatch.Half;
            prefixBoundaries = null;
            customMetaData = new TBMetaData(TBMetaScope.Term);
        }

        /// <summary>
        /// Copies the boundary array, so later edits to the caller's array do not reach the term.
        /// partialMatch is taken as given and is not derived from the boundaries. A null metadata
        /// list becomes an empty term-scope tank.
        /// </summary>
        public TBTermEx(int id,
                        string text,
                        string example,
                        string grammarPartOfSpeech,
                        string grammarNumber,
                        string grammarGender,
                        bool isForbidden,
                        TBCaseSense caseSense,
                        TBPartialMatch partialMatch,
                        int[] prefixBoundaries,
                        List<TBMetaInfo> customMetaInfos)
        {
            this.id = id;
            this.text = text;
            this.example = example;
            this.grammarPartOfSpeech = grammarPartOfSpeech;
            this.grammarNumber = grammarNumber;
            this.grammarGender = grammarGender;
            this.isForbidden = isForbidden;
            this.caseSense = caseSense;
            this.partialMatch = partialMatch;
            this.prefixBoundaries = (prefixBoundaries == null ? null : (int[])prefixBoundaries.Clone());

            if (customMetaInfos != null)
            { customMetaData = new TBMetaData(TBMetaScope.Term, customMetaInfos); }
            else
            { customMetaData = new TBMetaData(TBMetaScope.Term, new List<TBMetaInfo>()); }
        }

        /// <summary>
        /// Used by Clone. The array is stored as passed because Clone copies it beforehand, and a
        /// metadata tank of another scope throws ArgumentException.
        /// </summary>
        private TBTermEx(int id,
                                string text,
                                string example,
                                string grammarPartOfSpeech,
                                string grammarNumber,
                                string grammarGender,
                                bool isForbidden,
                                TBCaseSense caseSense,
                                TBPartialMatch partialMatch,
                                int[] prefixBoundaries,
                                TBMetaData customMetaData)
        {
            this.id = id;
            this.text = text;
            this.example = example;
            this.grammarPartOfSpeech = grammarPartOfSpeech;
            this.grammarNumber = grammarNumber;
            this.grammarGender = grammarGender;
            this.isForbidden = isForbidden;
            this.caseSense = caseSense;
            this.partialMatch = partialMatch;
            this.prefixBoundaries = prefixBoundaries;
            if (customMetaData == null)
            { this.customMetaData = new TBMetaData(TBMetaScope.Term); }
            else
            {
                if (customMetaData.MetaScope != TBMetaScope.Term)
                {
                    throw new ArgumentException("Custom meta tank must store metas for the term level.");
                }
                this.customMetaData = customMetaData;
            }
        }

        [OnDeserialized()]
        public void OnDeserialized(StreamingContext sc)
        {
            if (customMetaData == null)
            { customMetaData = new TBMetaData(TBMetaScope.Term); }
        }

        #endregion

        #region Public Properties
        
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // An empty string throws, and null fails too when Length is read.
                if (value.Length == 0) throw new Exception("Empty terms are not permitted");
                text = value;
            }
        }

        public TBCaseSense CaseSense
        {
            get
            {
                return caseSense;
            }
            set
            {
                caseSense = value;
            }
        }

        public int ID
        {
            get
            {
                return id;
            }
        }

        public string Example
        {
            get
            {
                return example;
            }
            set
            {
                example = value;
            }
        }

        public bool IsForbidden
        {
            get
            {
                return isForbidden;
            }
            set
            {
                isForbidden = value;
            }
        }

        public string GrammarGender
        {
            get
            {
                return grammarGender;
            }
            set
            {
                grammarGender = value;
            }
        }

        public string GrammarNumber
        {
            get
            {
                return grammarNumber;
            }
            set
            {
                grammarNumber = value;
            }
        }

        public string GrammarPartOfSpeech
        {
            get
            {
                return grammarPartOfSpeech;
            }
            set
            {
                grammarPartOfSpeech = value;
            }
        }

        public TBPartialMatch PartialMatch
        {
            get
            {
                return partialMatch;
            }
            set
            {
                partialMatch = value;
            }
        }

        public int[] PrefixBoundaries
        {
            get
            {
                return prefixBoundaries;
            }
            // Example: setting {3} on a Half term makes it Custom, and setting null or an empty
            // array afterwards returns it to Half. Setting null on a term that never had
            // boundaries leaves the mode alone, so Any stays Any.
            set
            {
                if (value != null && value.Length > 0)
                {
                    partialMatch = TBPartialMatch.Custom;
                }
                else if (prefixBoundaries != null && prefixBoundaries.Length > 0)
                {
                    partialMatch = TBPartialMatch.Half;
                }
                prefixBoundaries = value;
            }
        }

        /// <summary>
        /// A boundary at the end of the text or before whitespace gets '*', and any other boundary
        /// gets '|'. Example: text "data base" with boundaries {2, 4} gives "data* base" after
        /// offset 4 and then "da|ta* base". An offset beyond the text length throws.
        /// </summary>
        public string WildText
        {
            get
            {
                if (prefixBoundaries == null || prefixBoundaries.Length == 0) return text;
                StringBuilder result = new StringBuilder(text);
                for (int i = prefixBoundaries.Length - 1; i >= 0; i--)
                {
                    int prefixBoundary = prefixBoundaries[i];
                    bool ws = (prefixBoundary == text.Length || Char.IsWhiteSpace(text[prefixBoundary]));
                    result.Insert(prefixBoundary, ws ? '*' : '|');
                }
                return result.ToString();
            }
        }
        public TBMetaData CustomMetas
        {
            get { return customMetaData; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The ID is kept, the boundary array is copied, and the metadata goes through
        /// TBMetaData.Clone.
        /// </summary>
        public TBTermEx Clone()
        {
            return new TBTermEx(id,
                                text,
                                example,
                                grammarPartOfSpeech,
                                grammarNumber,
                                grammarGender,
                                isForbidden,
                                caseSense,
                                partialMatch,
                                (prefixBoundaries == null ? null : (int[])prefixBoundaries.Clone()),
                                customMetaData.Clone());
        }

        /// <summary>
        /// Returns the marked form, so prefix boundaries show up wherever the term is turned into a
        /// string.
        /// </summary>
        public override string ToString()
        {
            return WildText;
        }
        
        #endregion
    }
}
