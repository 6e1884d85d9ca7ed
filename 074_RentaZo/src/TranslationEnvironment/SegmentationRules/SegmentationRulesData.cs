/*
 * Holds a segmentation rule as two ListContainers, sentence match patterns and named regex
 * extension lists, together with an abbreviation case flag, a timestamp and a sample text.
 * CreateDefault builds a generic rule, and CreateLang builds richer rules for three language
 * codes. In every pattern "#!#" splits the expression into two sides, and names such as "#cap#"
 * and "#end#" match the names of the extension lists added alongside them. The object exposes
 * itself through IDataWithTimestamp.Data.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Common;
using System.Text.RegularExpressions;
using RentaZo.Languages;
using RentaZo.Common.Application;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    [Serializable]
    public class SegmentationRulesData : IDataWithTimestamp
    {
        /// <summary>
        /// Both containers are created only by the factory methods or assigned through the
        /// properties, so a plain new instance starts with both as null.
        /// </summary>
        private ListContainer sentenceMatchPatterns;
        private ListContainer segmentationRegexExtensionNames;
        
        /// <summary>
        /// OptionalField lets binary streams written without this flag still deserialize without
        /// error.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public bool CaseSensitiveAbbr = true;

        /// <summary>
        /// Creates a default segmentation rule.
        /// </summary>
        /// <returns>The default rule.</returns>
        public static SegmentationRulesData CreateDefault()
        {
            // A single variable is reused for each container. A fresh ListContainer is created
            // before each reuse, so the entries already added are never changed afterwards.
            ListContainer lc = new ListContainer();
            SegmentationRulesData srd = new SegmentationRulesData();
            srd.sentenceMatchPatterns = new ListContainer();
            // In the default rule each match container's Name is the pattern itself, and no items
            // are added to it, unlike the language-specific rules.
            lc.Name = "#end##!#[\\s]+#cap#";
            srd.sentenceMatchPatterns.Add(lc, lc.Name);
            lc = new ListContainer();
            lc.Name = "#end##!#[\\s]+[\\d]";
            srd.sentenceMatchPatterns.Add(lc, lc.Name);
            srd.segmentationRegexExtensionNames = new ListContainer();
            lc = new ListContainer();
            lc.Name = "#cap#";
            // The "#cap#" list holds one item, a |-separated alternation of the capital letters A
            // to Z. "#end#" likewise holds one alternation of end punctuation.
            lc.Add("A|B|C|D|E|F|G|H|I|J|K|L|M|N|O|P|Q|R|S|T|U|V|W|X|Y|Z");
            srd.segmentationRegexExtensionNames.Add(lc, lc.Name);
            lc = new ListContainer();
            lc.Name = "#end#";
            lc.Add(".|?|!|:");
            srd.segmentationRegexExtensionNames.Add(lc, lc.Name);
            return srd;
        }
        /// <summary>
        /// Creates a default language segmentation rule.
        /// </summary>
        /// <returns>The default language rule.</returns>
		public static SegmentationRulesData CreateLang(Language language)
		{
			// Only the codes "cze", "eng" and "hun" produce a rule. Any other code, including a
			// different case of these, returns null rather than the default rule, so callers must
			// check for null.
			string s = language.LangCode;
			ListContainer lc = new ListContainer();
			SegmentationRulesData srd = new SegmentationRulesData();
			srd.sentenceMatchPatterns = new ListContainer();
			// Each language branch has the same layout. Two match containers are named with the
			// general patterns also used by CreateDefault, and each holds abbreviation- or
			// number-specific variants with the same "#!#" split. They are followed by that
			// language's "#cap#" and "#end#" extension lists.
			if( s == "cze" )
			{
				// Match patterns ------------
				// 1st (MustBreak) paid attention to (e.g. Mgr., Ing.,...)
				lc.Name = "#end##!#[\\s]+#cap#";
				lc.Add("[\\s]�\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s]p\\.#!#[\\s]+#cap#");
				lc.Add("[\\s]r\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s]�\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s]sl\\.#!#[\\s]+#cap#");
				lc.Add("Dr\\.#!#[\\s]+#cap#");
				lc.Add("Ing\\.#!#[\\s]+#cap#");
				lc.Add("JUDr\\.#!#[\\s]+#cap#");
				lc.Add("kap\\.#!#[\\s]+[\\d]");
				lc.Add("Mgr\\.#!#[\\s]+#cap#");
				lc.Add("MUDr\\.#!#[\\s]+#cap#");
				lc.Add("nap�\\.#!#[\\s]+[\\d]");
				lc.Add("odst\\.#!#[\\s]+[\\d]");
				lc.Add("par\\.#!#[\\s]+[\\d]");
				lc.Add("Prof\\.#!#[\\s]+#cap#");
				srd.sentenceMatchPatterns.Add(lc, lc.Name);
				// 2nd and all other cases (e.g 6.)
				lc = new ListContainer();
				lc.Name = "#end##!#[\\s]+[\\d]";
				lc.Add("[\\s]�\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s]r\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s]�\\.#!#[\\s]+[\\d]");
				lc.Add("kap\\.#!#[\\s]+[\\d]");
				lc.Add("nap�\\.#!#[\\s]+[\\d]");
				lc.Add("odst\\.#!#[\\s]+[\\d]");
				lc.Add("par\\.#!#[\\s]+[\\d]");
				srd.sentenceMatchPatterns.Add(lc, lc.Name);

				// Transformation patterns ---
				srd.segmentationRegexExtensionNames = new ListContainer();
				// #cap#
				lc = new ListContainer();
				lc.Name = "#cap#";
				lc.Add("A|Á|B|C|�|D|�|E|F|G|H|I|�|J|K|L|M|N|�|O|P|Q|R|S|�|T|�|U|�|�|V|W|X|Y|Z|�");
				srd.segmentationRegexExtensionNames.Add(lc, lc.Name);
				// #end#
				lc = new ListContainer();
				lc.Name = "#end#";
				lc.Add(".|?|!|:");
				srd.segmentationRegexExtensionNames.Add(lc, lc.Name);

				return srd;
			}
			else if( s == "eng" )
			{
				// Match patterns ------------
				// 1st (MustBreak) paid attention to (e.g. 1.)
				lc.Name = "#end##!#[\\s]+#cap#";
				lc.Add("[cC]f\\.#!#[\\s]+#cap#");
				lc.Add("Sen\\.#!#[\\s]+#cap#");
				lc.Add("[\\s][aA]rt\\.#!#[\\s]+#cap#");
				lc.Add("[aA]sst\\.#!#[\\s]+#cap#");
				lc.Add("P\\.[\\s]*O\\.#!#[\\s]*B");
				lc.Add("Rev\\.#!#[\\s]+#cap#");
				srd.sentenceMatchPatterns.Add(lc, lc.Name);
				// 2nd and all other cases (e.g 6.)
				lc = new ListContainer();
				lc.Name = "#end##!#[\\s]+[\\d]";
				lc.Add("[\\d]\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s][aA]rt\\.#!#[\\s]+[\\d]");
				lc.Add("[iI]ncl\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s][nN]o\\.#!#[\\s]+[\\d]");
				lc.Add("[\\s]p\\.#!#[\\s]+[\\d]");
				lc.Add("[tT]el\\.[\\:]?#!#[\\s]+[\\d]");
				srd.sentenceMatchPatterns.Add(lc, lc.Name);

				// Transformation patterns ---
				srd.segmentationRegexExtensionNames = new ListContainer();
				// #cap#
				lc = new ListContainer();
				lc.Name = "#cap#";
				lc.Add("A|�|B|C|�|D|�|E|F|G|H|I|�|J|K|L|M|N|�|O|P|Q|R|S|�|T|�|U|�|�|V|W|X|Y|Z|�");
				srd.segmentationRegexExtensionNames.Add(lc, lc.Name);
				// #end#
				lc = new ListContainer();
				lc.Name = "#end#";
				lc.Add(".|?|!|:");
				srd.segmentationRegexExtensionNames.Add(lc, lc.Name);

				return srd;
			}
			else if( s == "hun" )
			{
				// Match patterns ------------
				// 1st (MustBreak) paid attention to (e.g. Dr., Pl.,...)
				lc.Name = "#end##!#[\\s]+#cap#";
				// The Hungarian items accept either letter case for the first letter through
				// bracket classes such as [dD], so "Dr." and "dr." are both covered.
				lc.Add("[dD]r\\.#!#[\\s]+#cap#");
				lc.Add("[kK]b\\.#!#[\\s]+#cap#");
				lc.Add("[pP]l\\.#!#[\\s]+#cap#");
				lc.Add("[pP]rof\\.#!#[\\s]+#cap#");
				lc.Add("[vV]�\\.#!#[\\s]+#cap#");
				srd.sentenceMatchPatterns.Add(lc, lc.Name);
				// 2nd and all other cases (e.g 6.)
				lc = new ListContainer();
				lc.Name = "#end##!#[\\s]+[\\d]";
				lc.Add("[\\d]\\.#!#[\\s]+[\\d]");
				lc.Add("[cC]a\\.#!#[\\s]+[\\d]");
				lc.Add("[kK]b\\.#!#[\\s]+[\\d]");
				lc.Add("[pP]l\\.#!#[\\s]+[\\d]");
				lc.Add("[dD]e\\.#!#[\\s]+[\\d]");
				lc.Add("[dD]u\\.#!#[\\s]+[\\d]");
				lc.Add("[jJ]an\\.#!#[\\s]+[\\d]");
				lc.Add("[fF]eb\\.#!#[\\s]+[\\d]");
				lc.Add("[mM]�rc\\.#!#[\\s]+[\\d]");
				lc.Add("[��]pr\\.#!#[\\s]+[\\d]");
				lc.Add("[mM]�j\\.#!#[\\s]+[\\d]");
				lc.Add("[jJ]�n\\.#!#[\\s]+[\\d]");
				lc.Add("[jJ]�l\\.#!#[\\s]+[\\d]");
				lc.Add("[aA]ug\\.#!#[\\s]+[\\d]");
				lc.Add("[sS]zept\\.#!#[\\s]+[\\d]");
				lc.Add("[oO]kt\\.#!#[\\s]+[\\d]");
				lc.Add("[nN]ov\\.#!#[\\s]+[\\d]");
				lc.Add("[dD]ec\\.#!#[\\s]+[\\d]");
				srd.sentenceMatchPatterns.Add(lc, lc.Name);

				// Transformation patterns ---
				srd.segmentationRegexExtensionNames = new ListContainer();
				// #cap#
				lc = new ListContainer();
				lc.Name = "#cap#";
				// The Hungarian "#cap#" alternation adds the accented capitals to A to Z.
				lc.Add("A|Á|B|C|D|E|É|F|G|H|I|Í|J|K|L|M|N|O|Ó|Ö|Ő|P|Q|R|S|T|U|Ú|Ü|Ű|V|W|X|Y|Z");
				srd.segmentationRegexExtensionNames.Add(lc, lc.Name);
				// #end#
				lc = new ListContainer();
				lc.Name = "#end#";
				lc.Add(".|?|!|:");
				srd.segmentationRegexExtensionNames.Add(lc, lc.Name);

				return srd;
			}
            else
				return null;
		}

        /// <summary>
        /// Container object for the sentence pattern matching expressions that are to be substituted.
        /// </summary>
        public ListContainer SentenceMatchPatterns
        {
            // Plain get and set. A null assigned here is stored as is.
            get { return this.sentenceMatchPatterns; }
            set { this.sentenceMatchPatterns = value; }
        }
        /// <summary>
        /// Container object for the pattern matching expressions that are to be substituted.
        /// </summary>
        public ListContainer RegexExtensionNames
        {
            get { return this.segmentationRegexExtensionNames; }
            set { this.segmentationRegexExtensionNames = value; }
        }

        #region IDataWithTimestamp Members

        /// <summary>
        /// An auto-property that nothing in this class sets, so it stays at its default unless a
        /// caller assigns it.
        /// </summary>
        public DateTime Timestamp
        {
            get;
            set;
        }

        public Object Data
        {
            // Returns the rules object itself, not a copy.
            get { return this; }
        }

        /// <summary>
        /// Sample text for testing the segmentation rule
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public string SampleText = "";

        #endregion
    }
}
