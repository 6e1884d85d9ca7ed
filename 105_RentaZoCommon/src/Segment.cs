/*
 * Holds a segment's text plus data indexed by text position: an ordered tag list of inline tags
 * and segment parts that ends in a segment part at the text end, format ranges, right-to-left
 * runs, highlights, split positions and lookup ranges. InsertString, RemoveString, Split,
 * AddSegment and the other edits change the text, then shift, clip or drop each range, clear the
 * cached tag arrays and words, and often end with CheckSegmentHealth, which throws when positions
 * or order break. Leading and trailing whitespace sit in separate strings that carry formatting as
 * six inline marker characters. Word building cuts text at tags, whitespace, Asian characters,
 * punctuation and direction changes, and CompactSave and CompactLoad share one flag-driven binary
 * field order.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Collections;
using RentaZo.Activator.Common;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Common
{
	/// <summary>
	/// Content of a segment: the text and the tags and labels.
	/// </summary>
    [Serializable]
    public class Segment : ICompactSerializer, ICloneable
	{
        #region RTF formatting characters
        /// <summary>
        /// The six marker characters are written into StartingWS and EndingWS to record where bold,
        /// italic and underline begin and end inside whitespace kept outside Text.
        /// addFormatingIndicatorsToString inserts them, FillCharFormatsFromIndicatedText turns them
        /// back into CharFormat ranges, and isFormattingChar recognizes exactly these six and no
        /// others.
        /// </summary>
        public const char BoldStartChar = (char)30577;
        public const char BoldEndChar = (char)30578;
        public const char ItalicStartChar = (char)30579;
        public const char ItalicEndChar = (char)30580;
        public const char UnderlineStartChar = (char)30581;
        public const char UnderlineEndChar = (char)30582;
        #endregion
        #region Definitions for compact serialization
        /// <summary>
        /// Used only as bit 512 of the compact-serialization bitmap, the flag that tells
        /// CompactLoad a three-byte sequence number follows.
        /// </summary>
        public const int CriticalITagCount = 512;
        #endregion
        #region Constants for normalizing Jamo characters
        /// <summary>
        /// Hangul composition values: normalizeJamoCharacters builds a syllable as SBase + (LIndex
        /// * VCount + VIndex) * TCount and adds TIndex for a final consonant. NCount is VCount *
        /// TCount (21 * 28 = 588) and SCount is LCount * NCount (19 * 588 = 11172), the size of the
        /// syllable range that SIndex is checked against.
        /// </summary>
        private const int SBase = 0xAC00;
        private const int LBase = 0x1100;
        private const int VBase = 0x1161;
        private const int TBase = 0x11A7;
        private const int LCount = 19;
        private const int VCount = 21;
        private const int TCount = 28;
        private const int NCount = 588;
        private const int SCount = 11172;
        #endregion
        #region Word boundary recognition

        /// <summary>
        /// Characters that splitByPunct peels off the end of a whitespace-delimited token, scanning
        /// right to left, each becoming its own one-character punctuation Word; for example a token
        /// ending in a closing parenthesis and a full stop yields the word, the parenthesis and the
        /// stop.
        /// </summary>
        private static char[] postPunct = new char[]{
                                                        '.','?','!',':',',',';','-','"','\'','/',')','}',']',
                                                        '‐', '‒', '–', '—', '―', '‘', '’', '‚', '“', '”', '„', '‟',
                                                        '…', '′', '″', '‼', '‽', '⁇', '⁈', '⁉', '«', '»', '。',
                                                        '、',
                                                        '〉', '》', '」', '』', '】', '〕', '〗', '〙', '〛', '〝', '〞', '〟', '〃',
                                                        '〰',
                                                        '〜',
                                                        '﹐', '﹑', '﹒', '﹔', '﹕', '﹖', '﹗', '﹘', '﹚', '﹛', '﹝',
                                                        '！', '＂', '＇',
                                                        '）',
                                                        '，', '．', '？', '］',
                                                        '｝',
                                                        '｠', '｡', '｣', '､'
                                                    };

        /// <summary>
        /// Characters peeled off the start of a token, scanning left to right; a hyphen directly
        /// followed by a digit is left in place so negative numbers stay whole. Several characters,
        /// such as quotes and dashes, are in both this list and postPunct.
        /// </summary>
        private static char[] prePunct = new char[]{
                                                        '-','"','\'','/','(','{','[',
                                                        '‐', '‒', '–', '—', '―', '‘', '’', '‚', '“', '”', '„', '‟', '‵', '‶',
                                                        '¡', '¿', '«', '»', '〈', '《', '「', '『', '【',
                                                        '〔', '〖', '〘', '〚', '〝', '〞', '〟', '〃',
                                                        '〰',
                                                        '〜',
                                                        '﹙',
                                                        '﹜',
                                                        '﹞',
                                                        '＂', '＇', '＇', '［',
                                                        '｛', '｟', '｢'
                                                    };

        /// <summary>
        /// Dashes that split a token in the middle: the text on each side becomes a word and the
        /// dash itself becomes a one-character punctuation Word.
        /// </summary>
        private static char[] wordDelimiters = new char[]{
                                                             '—','―'
                                                         };

        /// <summary>
        /// Token separators for splitByWS; this fixed list, not char.IsWhiteSpace, decides where
        /// words break, so a character missing here stays inside a word.
        /// </summary>
        private static char[] whiteSpace = new char[]{
                                                          '\n',  // line feed
                                                          '\r',  // carriage return
                                                          '\t',  // tab
                                                          ' ',   // space
                                                          '\u00A0',   // non-breaking space
                                                          '\u1680',   // ogham space mark
                                                          '\u2000',   // en quad
                                                          '\u2001',   // em quad
                                                          '\u2002',   // en space
                                                          '\u2003',   // em space
                                                          '\u2004',   // three-per-em space
                                                          '\u2005',   // four-per-em space
                                                          '\u2006',   // six-per-em space
                                                          '\u2007',   // figure space
                                                          '\u2008',   // punctuation space
                                                          '\u2009',   // thin space
                                                          '\u200A',   // hair space
                                                          '\u200B',   // zero-width space
                                                          '\u2060',   // word joiner
                                                          '\u3000'   // ideographic space
                                                      };

        // Regexps for matching entities.

        public static Regex reSimple1 = new Regex(@"^\d{1}$");
        /// <summary>
        /// The anchored digit-count patterns are tried by doEntities from one digit upwards, so
        /// each token gets exactly one count class. In .NET, \d also matches other Unicode decimal
        /// digits such as full-width ones, which is why the four-digit case goes through halfDigit
        /// before int.Parse.
        /// </summary>
        public static Regex reSimple2 = new Regex(@"^\d{2}$");
        public static Regex reSimple3 = new Regex(@"^\d{3}$");
        public static Regex reSimple4 = new Regex(@"^\d{4}$");
        public static Regex reSimpleLong = new Regex(@"^\d{5,}$");

        /// <summary>
        /// A number with one decimal separator: "3.14" becomes FractionDot, "3,14" FractionComma.
        /// </summary>
        public static Regex reFractionDot = new Regex(@"^\d+\.\d+$");
        public static Regex reFractionComma = new Regex(@"^\d+,\d+$");

        /// <summary>
        /// Two numbers joined by one separator: "10:30" is a colon pair, "1-5" or "1–5" (hyphen or
        /// en dash) a dash pair, "3/4" a slash pair.
        /// </summary>
        public static Regex reSimplePairColon = new Regex(@"^\d+:\d+$");
        public static Regex reSimplePairDash = new Regex(@"^\d+[\-–]\d+$");
        public static Regex reSimplePairSlash = new Regex(@"^\d+/\d+$");

        /// <summary>
        /// Three numeric groups are captured so checkIfDate can test their lengths and values;
        /// "2021-03-15" gives groups "2021", "03" and "15".
        /// </summary>
        public static Regex reThreeDash = new Regex(@"^(\d+)[\-–](\d+)[\-–](\d+)$");
        public static Regex reThreeSlash = new Regex(@"^(\d+)/(\d+)/(\d+)$");
        public static Regex reThreeDot = new Regex(@"^(\d+)\.(\d+)\.(\d+)$");

        /// <summary>
        /// Signed forms are checked only after the unsigned chain left a word's type at None.
        /// </summary>
        public static Regex reMinusSimple = new Regex(@"^-\d+$");
        public static Regex reMinusFractionDot = new Regex(@"^-\d+\.\d+$");
        public static Regex reMinusFractionComma = new Regex(@"^-\d+,\d+$");
        public static Regex rePlusSimple = new Regex(@"^\+\d+$");
        public static Regex rePlusFractionDot = new Regex(@"^\+\d+\.\d+$");
        public static Regex rePlusFractionComma = new Regex(@"^\+\d+,\d+$");

        /// <summary>
        /// Chapter numbers need at least three dot-separated parts, each a number with at most one
        /// trailing letter or digit, such as "1.2.3" or "4a.2.1b"; reMultiDotChapter2 instead
        /// starts with one capital letter, such as "A.1.2".
        /// </summary>
        public static Regex reMultiDotChapter1 = new Regex(@"^\d+[0-9a-zA-Z]?(\.\d+[0-9a-zA-Z]?){2,}$");
        public static Regex reMultiDotChapter2 = new Regex(@"^[A-Z](\.\d+[0-9a-zA-Z]?){2,}$");
        /// <summary>
        /// reDigitsLetter matches a number with one trailing letter such as "12b"; reULettersDigits
        /// needs an upper-case first letter, then upper-case letters or digits with at least one
        /// digit, such as "A4".
        /// </summary>
        public static Regex reDigitsLetter = new Regex(@"^\d+[a-zA-Z]$");
        public static Regex reULettersDigits = new Regex(@"^[\p{Lu}][\d\p{Lu}]*\d[\d\p{Lu}]*$");

        /// <summary>
        /// Unanchored, so any token containing two dots in a row or an ellipsis character anywhere
        /// counts.
        /// </summary>
        public static Regex reMonster1 = new Regex(@"(\.\.|…)");

        /// <summary>
        /// Tokens made only of non-letters that no earlier pattern claimed.
        /// </summary>
        public static Regex reMonster2 = new Regex(@"^[^\p{L}]+$");

        /// <summary>
        /// Group 2 is the hyphen-plus-letters suffix; splitFromNumbers splits exactly that many
        /// characters off the end, so "3,5-es" becomes "3,5" and "-es".
        /// </summary>
        public static Regex reNumberAffix = new Regex(@"^(\d+|\d+[\.,]\d+)(\-\p{L}+)$");
        /// <summary>
        /// Only the start is anchored, so "$100" and "#5a" both match; splitFromNumbers then splits
        /// off just the first character.
        /// </summary>
        public static Regex reLeftSymbol1 = new Regex(@"^[#§$€₤¥©№<>=±≤≥]\d");
        /// <summary>
        /// Tried after reLeftSymbol1: "&lt;=5" fails that pattern because its second character is
        /// not a digit, so it lands here and two characters are split off.
        /// </summary>
        public static Regex reLeftSymbol2 = new Regex(@"^(<=|>=)\d");
        /// <summary>
        /// Two or more letters, a dot, then a digit; group 1 is the letter part, used as the length
        /// of the first piece.
        /// </summary>
        public static Regex reLeftAbbrev = new Regex(@"^([\p{L}]{2,})\.\d");
        /// <summary>
        /// Anchored at both ends, so the alternation backtracks to the unit that makes the whole
        /// token match: for "20°C" the single "°" leaves "C" unmatched before $, so "°C" is taken.
        /// Group 2 is the unit, whose length splitFromNumbers cuts off the end.
        /// </summary>
        public static Regex reNumberRight = new Regex(@"^[+\-]?(\d+|\d+[\.,]\d+)(\$|%|˚|€|§|§§|′|″|‴|°|°C|°F|°K|µA|µH|µL|µm|µs|²|³|AC|Ah|bar|bit|cl|cm|dB|dBA|GB|Gbyte|ggr|gr|Hz|KHz|kHz|MHz|GHz|h|HA|HP|hPa|K|K²|kbps|KKV|kOhm|kPa|kg|kr|ks|kV|kVA|kVAr|kW|kΩ|m²|m³|m2|m3|mA|mAs|mbar|Mbit|mg|mH|min|Mio|mm|mm²|mm³|mmHg|mOhm|MP|MPa|ms|mTc|mV|MVA|MW|MWe|MWh|nF|ns|oC|ºC|Ohm|Onm|Pa|pcs|pF|ppm|PS|pt|px|rpm|sec|TB|ug|um|us|V|VA|VAC|Ω|°/s|°C/min|°C/sec|°C/W|°K/h|µg/l|µg/ml|µGy/s|µm/ft|µm/m|µS/cm|µS/h|µSv/h|B/s|C/h|ct/min|f/s|fr/s|g/dl|g/g|g/h|g/kg|g/l|g/m|g/m²|g/min|g/os|g/qm|Gb/s|Gbit/s|Gy/h|h/a|h/Tag|K/K|K/sec|kb/s|KB/sec|Kbit/s|kg/h|kg/m|kg/min|kg/t|km/h|kV/IT|KWh/m|l/h|l/min|l/s|LP/mm|M/L|m/min|m/s|m/sec|m²/g|mA/V|MB/s|Mbit/s|Mbit/Sek|mg/d|mg/dl|mg/kg|mg/l|mg/m³|mg/ml|mg/qm|mGy/h|mJ/mm²|ml/hod|ml/l|ml/min|ml/s|mm/hr|mm/m|mm/min|mmol/l|mol/L|mR/h|mT/m|mV/min|N/mm²|ng/L|ng/ml|Nl/h|Nl/min|pmol/L|t/h|U/min|ul/min|V/EN|V/m|V/max|W/m²)$");

        #endregion
        #region Fields that may or may not be serialized
        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        public bool outOfOrderLabels;

        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        private Word[] words;

        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        public List<uint> EntityWordInfos;

        /// <summary>
        /// Ordered by pos (AddTag refuses a tag before the current last one) and holding only ITag
        /// and SegmentPart objects; CheckSegmentHealth also requires the last entry to be a
        /// SegmentPart at text.Length. itags and segParts are caches filtered from this list and
        /// must be cleared after any direct change.
        /// </summary>
        private List<Tag> tags;
        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        private ITag[] itags;
        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        private SegmentPart[] segParts;

        /// <summary>
        /// Ranges over Text; CheckSegmentHealth requires each to lie inside the text with non-zero
        /// length and the array to be ordered by Start.
        /// </summary>
        private CharFormat[] charFormats;

        /// <summary>
        /// Ranges by StartPos and Length; the editing methods drop entries that overlap the edit
        /// point and shift entries after it.
        /// </summary>
        private List<SubSegmentLookupInfo> subSegmentLookupInfos;

        /// <summary>
        /// Split moves this flag to the second half and clears it on the first.
        /// </summary>
        private bool enterForcedEnd;

        /// <summary>
        /// Carried over by Split, Clone and copyStaticProperties, and written in compact form
        /// (bitmap bit 16) whenever it is not null.
        /// </summary>
        [XmlIgnore]
        public string Comment;

        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        private Segment previousSegment;
        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        private Segment nextSegment;
        #endregion
        #region Fields that should be initialized to the same default in the regular and deserializing constructors
        /// <summary>
        /// Text without StartingWS and EndingWS; every tag pos, format, run, highlight and split
        /// position indexes into this string, and Word.Start is this index plus one.
        /// </summary>
        private string text = string.Empty;

        /// <summary>
        /// Holds only whitespace, bidirectional directive characters and the six format markers;
        /// the StartingWS setter enforces this, but code writing the field directly does not pass
        /// through that check.
        /// </summary>
        [OptionalField]
        private string startingws = string.Empty;

        [OptionalField]
        private string endingws = string.Empty;

        [OptionalField]
        public String Context;

        /// <summary>
        /// -1 means unset; CompactSave writes it, and sets bit 512, only when it is zero or more.
        /// </summary>
        public int sequenceNumber = -1;

        /// <summary>
        /// Boxed int text positions, one per join made by AddSegment; Split moves later ones to the
        /// second half and the whitespace-moving methods clamp them to the new text bounds.
        /// </summary>
        public System.Collections.ArrayList SplitPosList;

        /// <remarks>
        /// Helps determine if this is changeable by split/join
        /// operations or not.
        /// </remarks>
        private byte noSplitJoinCounter;

        /// <remarks>
        /// Obsoleted, use NoSplitJoinMQ.
        /// </remarks>
        [Obsolete]
        public bool NoSplitJoin;

        /// <summary>
        /// Set to a new Guid by Init; Clone copies it, so a clone has the same identity as its
        /// source.
        /// </summary>
        private Guid id;

        /// <summary>
        /// CompactSave maps None to no flag and AllCharactersInText to bit 8192, and throws for any
        /// other value, so a new member needs a serialization bit as well.
        /// </summary>
        public enum RTLIndicationOptions
        {
            /// <remarks>
            /// No right-to-left markers exist in the text at the moment.
            /// </remarks>
            None,

            /// <remarks>
            /// All the characters in the text are right-to-left.
            /// </remarks>
            AllCharactersInText
        }

        /// <summary>
        /// Written through RTLIndication, whose setter also drops the cached words.
        /// </summary>
        private RTLIndicationOptions rtlIndication;
        #endregion
        #region Fields that should not be assumed to be initialized
        
        /// <remarks>
        /// For compatibility, if this object comes from an older version (rentaZo 3.3.3 or older), this
        /// field may not exist. In that case, just check for null and create an empty array if you
        /// have to.
        /// </remarks>
        [OptionalField]
        private RightToLeftRun[] rightToLeftRuns;

        /// <summary>
        /// Split and AddSegment set this to null; CompactSave writes the whole original segment
        /// recursively when it is set (bit 1).
        /// </summary>
        public Segment original;

        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        private SpellingErrorInText[] spellingErrors;

        /// <remarks>Not serialized.</remarks>
        [NonSerialized]
        private HighLight[] highLights;

        /// <summary>
        /// Cached result of GetHashCode(true, true). Split, AddSegment, TransformITagAttValText and
        /// CompactLoad recompute it; InsertString, RemoveString and the other edits leave it stale
        /// until UpdateHash is called.
        /// </summary>
        private int hash;
        #endregion
        #region Text
        /// <remarks>
        /// This property should only be used for getting the text. To set the text, call <see cref="resetText"/>,
        /// which will reset the words and hash too.
        /// </remarks>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// Only the cached words are dropped; tag positions, formats and runs are not adjusted, so
        /// they must still fit the new text before word building or CheckSegmentHealth run.
        /// </summary>
        public void resetText(string text)
        {
            this.text = text;
            words = null;
        }

		/// <summary>
		/// Gets the words of the segment, with punctuation.
		/// </summary>
        public Word[] Words
        {
            get
            {
                // Lazy cache: every change to text, tags or runs sets words to null, and the next
                // read rebuilds it with the plain word pass, not the TM pass.
                if (this.words == null)
                {
                    BuildWords();
                }

                return words;
            }
        }


        /// <summary>
        /// Forces the next Words read to rebuild.
        /// </summary>
        public void ClearWords()
        {
            words = null;
        }


        /// <summary>
		/// Gets the words of the segment as strings.
		/// </summary>
        public string[] GetWordsAsStrings()
        {
            // Returns null when words have not been built yet instead of building them. Word.Start
            // is one-based, hence the minus one: Start 1, Length 3 reads Substring(0, 3).
            if (this.words != null)
            {
                string[] result = new string[this.words.Length];
                for (int i = 0; i < this.words.Length; i++)
                {
                    result[i] = this.text.Substring(words[i].Start - 1, words[i].Length);					
                }
                return result;
            }
            return null;
        }

        /// <remarks>
        /// Checks if the segment text is empty ("" or null) AND it contains no inline tags.
        /// </remarks>
        public bool IsTextEmpty()
        {
            // Segment parts do not count: true only when the text is null or empty and there is no
            // inline tag.
            if ((this.Text == null || this.Text == string.Empty))
            {
                if (this.ITags == null || this.ITags.Length == 0)
                    return true;
            }
            return false;
        }

		/// <summary>
		/// Whether the segment contains no text, just tags.
		/// </summary>
        public bool ContainsOnlyTags()
        {
			// Looks only at the text, so a segment with empty text and no tags at all also returns
			// true.
			if (string.IsNullOrEmpty(this.text))
                return true;
            return false;
        }

        /// <summary>
        /// A null value counts as valid; any character that is not whitespace, a format marker or a
        /// bidirectional directive makes the string invalid.
        /// </summary>
        private bool containsOnlyWSAndFormatingChars(string val)
        {
            if(val != null)
            {
                for(int idx = 0; idx < val.Length; idx++)
                {
                    if(!char.IsWhiteSpace(val[idx]) && !isFormattingChar(val[idx]) && !CharType.IsBidirectionalDirectiveChar(val[idx]) && val[idx] != '\n')
                        return false;
                }
            }
            return true;
        }

        /// <remarks>
        /// Starting/ending white spaces includes formatting,
        /// and if this method, in the setter property, finds
        /// an unexpected character, it will throw an <see cref="ArgumentException"/>.
        /// </remarks>
        public string StartingWS
        {
            get { return startingws; }
            set
            {
                // Throws instead of storing when the value holds a visible character, so
                // StartingWS can never hold text that belongs in Text.
                if(containsOnlyWSAndFormatingChars(value))
                    this.startingws = value;
                else
                    throw new ArgumentException("Attempting to set StartingWS to string that has non-WS characters");
            }
        }

        public string EndingWS
        {
            get { return endingws; }
            set
            {
                if(containsOnlyWSAndFormatingChars(value))
                    this.endingws = value;
                else
                    throw new ArgumentException("Attempting to set EndingWS to string that has non-WS characters");
            }
        }
        /// <summary>
        /// The whitespace with the six format markers removed, as it would appear in the output.
        /// </summary>
        public string StartingWSWithoutFormating
        {
            get { return removeFormattingChars(startingws); }
        }
        public string EndingWSWithoutFormating
        {
            get { return removeFormattingChars(endingws); }
        }

		/// <summary>
		/// Finds all white space at the beginning of the text of this segment,
		/// and moves them to the StartingWS field. Resets word, segpart and ITag cache.
		/// </summary>
        public void CreateStartingWSFromActualText()
        {
            // Leading whitespace moves out of text, so every position shifts and the cached words
            // would point at wrong offsets.
            words = null;

            //this one will not be returned if all the tags are start tags, but
            //they shoudn't be anyway
            int firstalpha = text.Length;

            //getting the position of the first letter
            for (int idx = 0; idx < tags.Count; idx++)
            {
                // Finds the first tag that bounds the leading whitespace: a visible segment part,
                // the last tag, or any ITag ends the search at its position. A leading invisible
                // segment part with only whitespace before it is deleted and the same index is
                // checked again.
                if ((object)tags[idx] is SegmentPart)
                {
                    if (((SegmentPart)(object)tags[idx]).HasFollowingObject || idx == tags.Count - 1)
                    {
                        firstalpha = tags[idx].pos;
                        break;
                    }
                    else
                    {
                        //an invisible segment (which is not the last in the line) at any position in the text shoud be removed
                        if (idx != tags.Count - 1)
                        {
                            // Text from the start up to this invisible part; if it is only
                            // whitespace, the part would end up inside the moved StartingWS, so it
                            // is removed.
                            string st = text.Substring(0, tags[idx].pos);
                            if (string.IsNullOrEmpty(st.Trim()))
                            {
                                tags.Remove(tags[idx]);
                                idx--;//because one segpart was deleted and the following ones ara moved one earlier. need to check this index again
                                continue;
                            }
                            else
                                firstalpha = tags[idx].pos;
                        }
                        else
                            firstalpha = tags[idx].pos;

                        break;
                    }
                }
                else if ((object)tags[idx] is ITag)
                {
                    firstalpha = tags[idx].pos;
                    break;
                }
                else
                {
                    // Tags are expected to be only SegmentPart or ITag; anything else stops the
                    // operation.
                    throw new InvalidOperationException("Assertion: Unknown tag type in CreateStartingWSFromActualText");
                }
            }

            // Counts leading whitespace and bidirectional directive characters, never past
            // firstalpha; for text "  Hi" with the first tag at 4, firstWSinText is 2.
            int firstWSinText = 0;
            while (firstWSinText < firstalpha)
            {
                if (CharType.IsBidirectionalDirectiveChar(text[firstWSinText]))
                    firstWSinText++;
                else if (char.IsWhiteSpace(text[firstWSinText]))
                    firstWSinText++;
                else
                    break;
            }

            // Replaces any earlier StartingWS rather than adding to it.
            startingws = text.Substring(0, firstWSinText);

            text = text.Substring(firstWSinText);
            if (tags != null)
            {
                for (int idx = 0; idx < tags.Count; idx++)
                {
                    // Every tag moves left by the number of characters removed; startingws has no
                    // markers yet at this point, so its length is exactly that count (a tag at 4
                    // moves to 2).
                    tags[idx].pos -= startingws.Length;
                }
            }

            if (charFormats != null)
            {
                for (int idx = 0; idx < charFormats.Length; idx++)
                {
                    // addFormatingIndicatorsToString writes this format's markers into startingws
                    // at offset 0. A result of 1 means the format continues past the whitespace
                    // into the text, so it is kept and shifted or clipped; any other result means
                    // it lay within the whitespace, and it is removed from the array.
                    CharFormat tempcf = charFormats[idx];
                    int addres = addFormatingIndicatorsToString(ref startingws, tempcf, 0);
                    if (addres == 1)
                    {
                        // Get the isStartingWhiteSpace length without formatting chars.
                        int strippedLength = GetLengthWithoutFormattingChars(startingws);

                        // With 2 whitespace characters, a format at Start 5, Length 3 becomes
                        // Start 3; one at Start 1, Length 4 loses the 1 character inside the
                        // whitespace and becomes Start 0, Length 3.
                        if (tempcf.Start > strippedLength)
                            tempcf.Start = tempcf.Start - strippedLength;
                        else
                        {
                            tempcf.Length = tempcf.Length - (strippedLength - tempcf.Start);
                            tempcf.Start = 0;
                        }
                        charFormats[idx] = tempcf;
                    }
                    else
                    {
                        // RemoveCharFormat shrinks the array, so idx steps back to visit the
                        // element that moved into this slot.
                        RemoveCharFormat(idx);
                        idx--;
                    }
                }
            }

            if (highLights != null)
            {
                for (int idx = 0; idx < highLights.Length; idx++)
                {
                    HighLight tempcf = highLights[idx];
                    // Highlights get no markers: those ending beyond the whitespace are shifted or
                    // clipped with the same arithmetic as formats, the rest are removed.
                    int strippedLength = GetLengthWithoutFormattingChars(startingws);
                    if (tempcf.Start + tempcf.Length > strippedLength)
                    {
                        if (tempcf.Start > strippedLength)
                            tempcf.Start = tempcf.Start - strippedLength;
                        else
                        {
                            tempcf.Length = tempcf.Length - (strippedLength - tempcf.Start);
                            tempcf.Start = 0;
                        }
                        highLights[idx] = tempcf;
                    }
                    else
                    {
                        removeHighlight(idx);
                        idx--;
                    }
                }
            }

            if (this.rightToLeftRuns != null)
            {
                for (int idx = 0; idx < rightToLeftRuns.Length; idx++)
                {
                    RightToLeftRun tempcf = rightToLeftRuns[idx];
                    // Right-to-left runs follow the highlight rule exactly.
                    int strippedLength = GetLengthWithoutFormattingChars(startingws);
                    if (tempcf.Start + tempcf.Length > strippedLength)
                    {
                        if (tempcf.Start > strippedLength)
                            tempcf.Start = tempcf.Start - strippedLength;
                        else
                        {
                            tempcf.Length = tempcf.Length - (strippedLength - tempcf.Start);
                            tempcf.Start = 0;
                        }
                        rightToLeftRuns[idx] = tempcf;
                    }
                    else
                    {
                        removeRightToLeft(idx);
                        idx--;
                    }
                }
            }

            if (this.SplitPosList != null)
            {
                for (int i = 0; i < this.SplitPosList.Count; i++)
                {
                    // Split positions inside or at the end of the moved whitespace collapse to one
                    // entry 0, inserted once where the first such position stood; later ones move
                    // left. With 2 whitespace characters, [1, 5] becomes [0, 3].
                    if ((int)this.SplitPosList[i] <= GetLengthWithoutFormattingChars(startingws))
                    {
                        this.SplitPosList.RemoveAt(i);
                        i--;
                        if (!this.SplitPosList.Contains(0))
                        {
                            i++;
                            this.SplitPosList.Insert(i, 0);
                        }
                    }
                    else
                        this.SplitPosList[i] = (int)this.SplitPosList[i] - GetLengthWithoutFormattingChars(startingws);
                }
            }

            // This may have changed the tag positions, so have to clear buffers:
            ClearTagBuffers();
        }
        /// <remarks>
        /// Resets the <see cref="words"/> field to null.
        /// </remarks>
        public void CreateEndingWSFromActualText()
        {
            // Mirror of CreateStartingWSFromActualText for trailing whitespace; cached words are
            // dropped because the text shrinks.
            words = null;

            int lastWordSubPart = 0;
            // Starts one before the last tag, which is the final segment part at the text end, and
            // walks back to the last tag that bounds the trailing whitespace; an invisible part
            // with only whitespace after it is deleted on the way.
            for (int idx = tags.Count - 2; idx >= 0; idx--)
            {
                if ((object)tags[idx] is SegmentPart)
                {
                    if (((SegmentPart)(object)tags[idx]).HasFollowingObject)
                    {
                        lastWordSubPart = tags[idx].pos;
                        break;
                    }
                    else
                    {
                        //an invisible segment (which is not the last in the line) at any position in the text shoud be removed
                        if (idx != tags.Count - 1)
                        {
                            // Text between this part and the next tag; if it is only whitespace,
                            // the part is removed, and walking backwards needs no index
                            // correction.
                            string st = text.Substring(tags[idx].pos, tags[idx + 1].pos - tags[idx].pos);
                            if (string.IsNullOrEmpty(st.Trim()))
                            {
                                tags.Remove(tags[idx]);
                                continue;
                            }

                        }
                        lastWordSubPart = tags[idx].pos;
                        break;
                    }
                }
                else if ((object)tags[idx] is ITag)
                {
                    lastWordSubPart = tags[idx].pos;
                    break;
                }
                else
                {
                    throw new InvalidOperationException("Assertion: Unknown tag type in CreateEndingWSFromActualText");
                }
            }

            // Counts trailing whitespace and bidirectional directive characters, never past
            // lastWordSubPart; for text "Hi  " with the last inner tag at 0, lastWSinText is 2.
            int lastWSinText = 0;
            while (text.Length - lastWSinText > lastWordSubPart)
            {
                if (CharType.IsBidirectionalDirectiveChar(text[text.Length - 1 - lastWSinText]))
                    lastWSinText++;
                else if (char.IsWhiteSpace(text[text.Length - 1 - lastWSinText]))
                    lastWSinText++;
                else
                    break;
            }

            // Replaces any earlier EndingWS rather than adding to it.
            endingws = text.Substring(text.Length - lastWSinText);
            text = text.Substring(0, text.Length - lastWSinText);
            // Every other tag lies at or before lastWordSubPart, which the whitespace scan never
            // passes, so only the final segment part moves to the new text end.
            tags[tags.Count - 1].pos -= endingws.Length;
            if (charFormats != null)
            {
                for (int idx = 0; idx < charFormats.Length; idx++)
                {
                    CharFormat tempcf = charFormats[idx];
                    // Markers are placed with prevtextlength set to the shortened text length; -1
                    // means the format starts inside the text, so it is kept and clipped to the
                    // text end, otherwise it is removed.
                    int addres = addFormatingIndicatorsToString(ref endingws, tempcf, text.Length);
                    if (addres == -1)
                    {
                        // With text length 5, a format at Start 3, Length 4 has diff 2 and keeps
                        // Length 2.
                        int diff = tempcf.Start + tempcf.Length - text.Length;
                        if (diff > 0)
                        {
                            tempcf.Length -= diff;
                        }
                        charFormats[idx] = tempcf;
                    }
                    else
                    {
                        RemoveCharFormat(idx);
                        idx--;
                    }
                }
            }

            if (highLights != null)
            {
                for (int idx = 0; idx < highLights.Length; idx++)
                {
                    HighLight tempcf = highLights[idx];
                    // Highlights and runs starting inside the remaining text are clipped to its
                    // end; those starting in the whitespace are removed.
                    if (tempcf.Start < text.Length)
                    {
                        int diff = tempcf.Start + tempcf.Length - text.Length;
                        if (diff > 0)
                        {
                            tempcf.Length -= diff;
                        }
                        highLights[idx] = tempcf;
                    }
                    else
                    {
                        removeHighlight(idx);
                        idx--;
                    }
                }
            }
            if (this.rightToLeftRuns != null)
            {
                for (int idx = 0; idx < rightToLeftRuns.Length; idx++)
                {
                    RightToLeftRun tempcf = rightToLeftRuns[idx];
                    if (tempcf.Start < text.Length)
                    {
                        int diff = tempcf.Start + tempcf.Length - text.Length;
                        if (diff > 0)
                        {
                            tempcf.Length -= diff;
                        }
                        rightToLeftRuns[idx] = tempcf;
                    }
                    else
                    {
                        removeRightToLeft(idx);
                        idx--;
                    }
                }
            }

            if (this.SplitPosList != null)
            {
                for (int i = 0; i < this.SplitPosList.Count; i++)
                {
                    // Positions beyond the new text end collapse to one entry equal to
                    // text.Length.
                    if ((int)this.SplitPosList[i] > text.Length)
                    {
                        this.SplitPosList.RemoveAt(i);
                        i--;
                        if (!this.SplitPosList.Contains(text.Length))
                        {
                            i++;
                            this.SplitPosList.Insert(i, text.Length);
                        }
                    }
                }
            }

            ClearTagBuffers();
        }
        #endregion
        #region Tags
        /// <remarks>
        /// If you set the tags explicitly, keep in mind that
        /// - You should eventually stop using this method and construct
        /// your segment well, using <see cref="AddTag"/>.
        /// 
        /// - This method assumes that the labels are in the proper order.
        /// 
        /// - It also resets the buffered value of <see cref="Words"/>,
        /// <see cref="SegmentParts"/> and <see cref="ITags"/>.
        /// </remarks>
        public List<Tag> Tags
        {
            // A null list is replaced by ResetTags, which leaves a single segment part at the text
            // end.
            get
            {
                if (tags == null)
                    ResetTags();
                return tags;
            }
            set
            {
                // No ordering check happens here, unlike AddTag; null becomes an empty list and
                // all three caches are cleared.
                tags = value;
                if (tags == null)
                    tags = new List<Tag>();
                itags = null;
                segParts = null;
                words = null;
            }
        }

		/// <summary>
		/// Adds a tag, resetting the words, segment part and ITag buffers.
		/// </summary>
		/// <param name="t"></param>
        public void AddTag(Tag t)
        {
            // Positions may repeat but must not decrease; with the last tag at 5, adding one at 5
            // works and adding one at 3 throws.
            if (tags == null) tags = new List<Tag>();

            int oldLast = -1;
            int c = tags.Count;
            if (c > 0)
            {
                oldLast = tags[c - 1].pos;
            }

            // The tag is added before the order check, so after the exception it is already in the
            // list.
            tags.Add(t);

            if (t.pos < oldLast)
                throw new IndexOutOfRangeException("SegHealth (01) [AddTag]: Tag ordering problem");

            words = null;
            ClearTagBuffers();
        }

        /// <remarks>Not serialized.</remarks>
        public ITag[] ITags
        {
            get
            {
                // Built once from tags by type and then shared; an index into this array is not an
                // index into tags.
                if (itags == null)
                {
                    List<ITag> li = new List<ITag>();
                    if (tags != null)
                    {
                        foreach (Tag t in tags) if (t is ITag) li.Add((ITag)t);
                    }
                    itags = li.ToArray();
                }
                return itags;
            }
        }
        /// <remarks>Not serialized.</remarks>
        public SegmentPart[] SegmentParts
        {
            get
            {
                // Same lazy filtering as ITags, keeping segment parts in tag order.
                if (segParts == null)
                {
                    List<SegmentPart> li = new List<SegmentPart>();
                    if (tags != null)
                    {
                        foreach (Tag t in tags) if (t is SegmentPart) li.Add((SegmentPart)t);
                    }
                    segParts = li.ToArray();
                }
                return segParts;
            }
        }

        /// <summary>
        /// Collects GetLabelIndex of each segment part in order, skipping negative results.
        /// </summary>
        public List<int> GetSegmentPartIdxList()
        {
            List<int> lstSpIdx = new List<int>();
            foreach (SegmentPart sp in this.SegmentParts)
            {
                int spIdx = sp.GetLabelIndex();
                if (spIdx >= 0)
                {
                    lstSpIdx.Add(spIdx);
                }
            }
            return lstSpIdx;
        }

        /// <summary>
        /// Must follow any direct change to tags; it does not clear the cached words.
        /// </summary>
        public void ClearTagBuffers()
        {
            itags = null;
            segParts = null;
        }

        /// <remarks>
        /// The number of visible segment parts in this
        /// segment. Not including the last, invisible
        /// segpart.
        /// </remarks>
        public int VisibleSegPartCount
        {
            get
            {
                int retVal = 0;
                // Stopping at Length - 1 leaves out the final segment part; for parts [visible,
                // invisible, final] the count is 1.
                for (int i = 0; i < this.SegmentParts.Length - 1; i++)
                {
                    if (this.SegmentParts[i].HasFollowingObject)
                        retVal++;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Counts tags at or before textPos, equal positions included; no tags gives 0.
        /// </summary>
        public int CountTagsToPos(int textPos)
        {
            int number = 0;
            if (this.tags == null)
                return number;
            for (int i = 0; i != this.tags.Count; i++)
            {
                if (this.tags[i].pos <= textPos)
                    number++;
            }
            return number;
        }

        /// <summary>
        /// Resets the tags if no SegmentPart exist in it.
        /// </summary>
        public void ResetTags()
        {
            if (tags == null)
                tags = new List<Tag>();

            //check if there is no segment in it 
            //(in case of locked segment workflow, it should not be added to the segment when trying to remove tags). 
            Tag segment = null;
            // Scans back only over tags at the text end and remembers a visible segment part found
            // there, so a visible final part survives the reset.
            for (int i = tags.Count - 1; i >= 0; i--)
            {
                if (tags[i].pos != Text.Length)
                    break;

                if (tags[i] is SegmentPart)
                {
                    SegmentPart sp = tags[i] as SegmentPart;
                    if (sp.HasFollowingObject)
                    {
                        //last tag is a segment
                        segment = sp;
                        break;
                    }
                }
            }

            // Every other tag, inline tags included, is discarded.
            tags.Clear();
            if (segment != null)
            {
                //last tag is segment, so it should be re-added
                segment.pos = Text.Length;
                tags.Add(segment);
            }
            else
            {
                SegmentPart sp = new SegmentPart("dummy");
                sp.pos = Text.Length;
                AddTag(sp);
            }

            words = null;
            ClearTagBuffers();
        }

        /// <summary>
        /// Compares the lists in the segment parts of two segments.
        /// </summary>
        public static bool ITagsEquals(Segment s1, Segment s2)
        {
            // Counts are compared first, then each ITag pair in order with Equals(..., true), so
            // the same tags in a different order differ.
            int count1 = s1.ITags == null ? 0 : s1.ITags.Length;
            int count2 = s2.ITags == null ? 0 : s2.ITags.Length;
            if (count1 == count2 && count1 == 0)
                return true;
            if (count1 != count2)
                return false;
            for (int i = 0; i < s1.ITags.Length; i++)
            {
                if (!s1.ITags[i].Equals(s2.ITags[i], true)) return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the number and lists of segment parts of two segments.
        /// </summary>
        public static bool SegmentPartsEquals(Segment s1, Segment s2)
        {
            // Compares only positions, not part IDs or visibility.
            if (s1.SegmentParts.Length == 0 && s2.SegmentParts.Length == 0) return true;
            if (s1.SegmentParts.Length != s2.SegmentParts.Length) return false;

            for (int i = 0; i != s1.SegmentParts.Length; i++)
            {
                if (s1.SegmentParts[i].pos != s2.SegmentParts[i].pos)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Counts elements less than or equal to element; the list need not be sorted.
        /// </summary>
        public int GetIndexInList(List<int> list, int element)
        {
            int index = 0;
            foreach (int item in list)
            {
                if (item <= element)
                    index++;
            }
            return index;
        }

        /// <summary>
        /// returns whether there is at least one ItagInatTextPosition in the referred position
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool HasItagsAtPosition(int pos)
        {
            // Linear scan for an ITag at exactly pos; tags must not be null.
            for (int i = 0; i < this.tags.Count; i++)
            {
                if (this.tags[i] is ITag)
                {
                    if (this.tags[i].pos == pos)
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Converts a plain-text range to one where each tag takes one position: the start moves by
        /// the tags at or before ins, the length grows by the tags strictly inside. With tags at 0
        /// and 3, (2, 4) becomes (3, 5).
        /// </summary>
        public void AdjustRangeForTags(int ins, int inl, out int outs, out int outl)
        {
            int movement = 0, lengthMovement = 0;
            foreach (Tag t in this.tags)
            {
                if (t.pos <= ins)
                    movement++;

                if (t.pos > ins && t.pos < ins + inl)
                    lengthMovement++;
            }

            outs = ins + movement;
            outl = inl + lengthMovement;
        }

        /// <summary>
        /// Gets the text with control chars denoting tags.
        /// </summary>
        public string TextWithTags
        {
            // Marker characters are inserted into a copy of the text; positions shift as markers
            // accumulate.
            get
            {
                const string tagStart = "▸";
                const string tagEnd = "◂";
                const string tagStartEnd = "◆";
                const string segPart = "◉";

                string utext = this.text;
                List<int> indices = new List<int>();
                for (int i = 0; i < tags.Count; i++)
                {
                    // The offset counts every earlier tag at or before this position, on the basis
                    // that each one added a marker; two tags at 2 land at 2 and 3.
                    int position = tags[i].pos + GetIndexInList(indices, tags[i].pos);
                    indices.Add(tags[i].pos);
                    // Exact type comparison, so only objects whose runtime type is exactly ITag or
                    // SegmentPart get a marker.
                    if (tags[i].GetType() == typeof(ITag))
                    {
                        switch (((ITag)tags[i]).Type)
                        {
                            case ITagType.Open:
                                utext = utext.Insert(position, tagStart);
                                break;
                            case ITagType.Close:
                                utext = utext.Insert(position, tagEnd);
                                break;
                            case ITagType.OpenClose:
                                utext = utext.Insert(position, tagStartEnd);
                                break;
                        }
                    }
                    else if (tags[i].GetType() == typeof(SegmentPart) && ((SegmentPart)tags[i]).PartID != "x")
                    {
                        utext = utext.Insert(position, segPart);
                    }
                }
                // Drops one trailing marker of any kind, usually the one for the final segment
                // part; a close tag at the very end loses its marker too.
                if (utext.Length > 0)
                {
                    if (utext[utext.Length - 1] == tagStart[0] || utext[utext.Length - 1] == tagEnd[0] || utext[utext.Length - 1] == tagStartEnd[0] || utext[utext.Length - 1] == segPart[0])
                        utext = utext.Substring(0, utext.Length - 1);
                }
                return utext;
            }
        }

        /// <summary>
        /// Returns whether the segment part lying last in the segment is a working object.
        /// </summary>
        public bool HasFollowingObject
        {
            // Reports the last segment part in tags, false when there is none.
            get
            {
                for (int i = tags.Count - 1; i >= 0; i--)
                {
                    if (tags[i] is SegmentPart)
                    {
                        SegmentPart sp = (SegmentPart)tags[i];
                        return sp.HasFollowingObject;
                    }
                }
                return false;
            }
            // Changes only the last segment part; earlier parts keep their flags.
            set
            {
                for (int i = tags.Count - 1; i >= 0; i--)
                {
                    if (tags[i] is SegmentPart)
                    {
                        SegmentPart sp = (SegmentPart)tags[i];
                        sp.HasFollowingObject = value;
                        break;
                    }
                }
            }
        }
        #endregion
        #region CharFormats

        /// <summary>
        /// Gets or sets the (not) bold/italic/underline character formats in this segment.
        /// </summary>
        public CharFormat[] CharFormats
        {
            get { return this.charFormats; }
            set { this.charFormats = value; }
        }

        /// <summary>
        /// Compares the char formats of two segments.
        /// </summary>
        public static bool CharFormatsEquals(Segment s1, Segment s2)
        {
            // Elementwise and order-sensitive; null and empty arrays count as equal.
            int count1 = s1.CharFormats == null ? 0 : s1.CharFormats.Length;
            int count2 = s2.CharFormats == null ? 0 : s2.CharFormats.Length;
            if (count1 == count2 && count1 == 0)
                return true;
            if (s1.CharFormats.Length != s2.CharFormats.Length)
                return false;

            for (int i = 0; i != count1; i++)
            {
                if (!s1.CharFormats[i].Equals(s2.CharFormats[i])) return false;
            }

            return true;
        }
        /// <summary>
        /// charFormats must not be null, since the loop reads it directly; Init and Clear leave an
        /// empty array.
        /// </summary>
        public void GetFormattingAtPos(int pos, out bool bold, out bool italic, out bool underline)
        {
            bool bold_tmp = false;
            bool italic_tmp = false;
            bool underline_tmp = false;

            foreach (CharFormat cf in this.charFormats)
            {
                // Ranges are half-open: Start 2, Length 3 covers positions 2, 3 and 4. Overlapping
                // formats simply add up.
                if (cf.Start <= pos && cf.Start + cf.Length > pos)
                {
                    switch (cf.FormatType)
                    {
                        case CharFormatType.Bold:
                            bold_tmp = true;
                            break;
                        case CharFormatType.Italics:
                            italic_tmp = true;
                            break;
                        case CharFormatType.Underline:
                            underline_tmp = true;
                            break;
                    }
                }
            }

            bold = bold_tmp;
            italic = italic_tmp;
            underline = underline_tmp;
            return;
        }


		/// <summary>
		/// Determines the formatting in a range of characters.
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="length"></param>
		/// <param name="isAllBold"></param>
		/// <param name="isAllUnderline"></param>
		/// <param name="isAllItalic"></param>
        public void GetFormattingAtRange(int pos, int length, out bool isAllBold, out bool isAllUnderline, out bool isAllItalic)
        {
            // All-of test: a flag stays true only if every position has the format, so a zero
            // length gives all three true. The out order here is bold, underline, italic, unlike
            // GetFormattingAtPos.
            isAllBold = true;
            isAllUnderline = true;
            isAllItalic = true;

            for (int i = pos; i < pos + length; i++)
            {
                bool b, it, u;
                GetFormattingAtPos(i, out b, out it, out u);
                isAllBold = (isAllBold && b);
                isAllItalic = (isAllItalic && it);
                isAllUnderline = (isAllUnderline && u);
            }
        }


		/// <summary>
		/// Removes a char format from the list of character formats.
		/// </summary>
		/// <param name="idx"></param>
		private void RemoveCharFormat(int idx)
		{
			// Copies every element except idx into an array one shorter.
			if (idx >= charFormats.Length)
				throw new ArgumentException("Index out of range in RemoveCharFormat");

			CharFormat[] ncf = new CharFormat[charFormats.Length - 1];
			for (int i = 0; i < idx; i++)
				ncf[i] = charFormats[i];

			for (int i = idx + 1; i < charFormats.Length; i++)
				ncf[i-1] = charFormats[i];

			charFormats = ncf;
		}

        /// <remarks>
        /// Whenever we make a change to a white-space string (starting or ending WS),
        /// we end up with this:
        /// 
        /// Proceed with tons of caution.
        /// </remarks>
        private int addFormatingIndicatorsToString(ref string val, CharFormat cf, int prevtextlength)
        {
            // possible return values are 1, 0, -1

            // to say, that according to the length of val, the start and/or
            // end char has to been added from the one side and/or removed
            // from the other side of the string

            int retValue = 0;
            // return value 0 means: the start and end char format-depending
            // chars has to been only added. e.g.: val = " " --> val = "*  *"

            int textValLength = GetLengthWithoutFormattingChars(val);

            // the formatting ends before val
            if (cf.Start + cf.Length <= prevtextlength)
                return -1;

            // Empty whitespace gets no markers; the result only tells whether the format starts at
            // or after it (1) or not (-1).
            if (textValLength == 0) // if val = " " or "*  *"
            {
                //prevtextlength is equal with the start of the actual formatting
                if (cf.Start >= prevtextlength + textValLength)
                    return 1; // return value 1 means, that only the char(s) has to been added in the right side of the string

                return -1; // -1 -> the fomatting has to been added only in the left side of val
            }

            bool firstchar = false;
            // A format that starts before val gets its start marker prepended and result -1; the
            // end step below may turn that into 1.
            if (cf.Start < prevtextlength)
            {
                val = getStartingCharForFormat(cf) + val;
                firstchar = true;
                retValue = -1;
                // -1 -> the fomatting has to been added only in the left side of val
            }
            else if (cf.Start < (prevtextlength + textValLength))
            {
                // The offset into val counts only visible characters, so earlier markers do not
                // shift the placement.
                addFormattingIndicationChar(ref val, getStartingCharForFormat(cf), cf.Start - prevtextlength);
                firstchar = true;
            }
            else
                return 1; // return value 1 means, that only the char(s) has to been added in the right side of the string

            if (firstchar)
            {
                // If the format reaches the end of val, its end marker is appended, and the result
                // becomes 1 only when it runs past that end. With val of 3 characters at 0, Start
                // 1, Length 2 ends exactly at 3 and the result stays 0: the format lies inside
                // val.
                if (cf.Start + cf.Length >= (prevtextlength + textValLength))
                {
                    val = val + getEndingCharForFormat(cf);
                    if (cf.Start + cf.Length != prevtextlength + textValLength)
                        retValue = 1;
                    // 1 -> only add the formatting to the right side

                }
                else
                {
                    // The end falls inside val and is placed by visible-character offset.
                    addFormattingIndicationChar(ref val, getEndingCharForFormat(cf), cf.Start + cf.Length - prevtextlength);
                }
            }
            // After insertion, each marker type must have as many starts as ends in val; an
            // unclosed bold start already present makes this throw.
            int b = 0;
            int i = 0;
            int u = 0;
            int bu = 0;
            int iu = 0;
            int uu = 0;
            for (int idx = 0; idx < val.Length; idx++)
            {
                switch (val[idx])
                {
                    case BoldStartChar:
                        {
                            b++;
                            break;
                        }
                    case BoldEndChar:
                        {
                            bu++;
                            break;
                        }
                    case ItalicStartChar:
                        {
                            i++;
                            break;
                        }
                    case ItalicEndChar:
                        {
                            iu++;
                            break;
                        }
                    case UnderlineStartChar:
                        {
                            u++;
                            break;
                        }
                    case UnderlineEndChar:
                        {
                            uu++;
                            break;
                        }
                }
            }
            if ((uu != u || bu != b || iu != i))
                throw new IndexOutOfRangeException("SegHealth (02) [addFormatingIndicatorsToString]: Formatting characters not properly paired");

            return retValue;
        }

        /// <summary>
        /// Returns if the c char is one of the 6 formatting chars.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool isFormattingChar(char c)
        {
            if (c == BoldStartChar)
                return true;
            if (c == BoldEndChar)
                return true;
            if (c == ItalicStartChar)
                return true;
            if (c == ItalicEndChar)
                return true;
            if (c == UnderlineStartChar)
                return true;
            if (c == UnderlineEndChar)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the lenght of val without the 6 formatting characters.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int GetLengthWithoutFormattingChars(string val)
        {
            // Counts characters other than the six markers; a marker, two spaces and a marker give
            // 2.
            int length = 0;
            for (int idx = 0; idx < val.Length; idx++)
            {
                if (!isFormattingChar(val[idx]))
                    length++;
            }
            return length;
        }

        /// <summary>
        /// Returns the string val without the 6 formatting characters.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string GetStringWithoutFormattingChars(string val)
        {
            // Same result as removeFormattingChars, built by string concatenation.
            string result = "";
            for (int idx = 0; idx < val.Length; idx++)
            {
                if (!isFormattingChar(val[idx]))
                    result += val[idx];
            }
            return result;
        }

        /// <summary>
        /// Returns the string with the 6 formatting characters removed.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string removeFormattingChars(string input)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            char curchar;
            foreach (char chr in input)
            {
                curchar = chr;
                if (!isFormattingChar(curchar))
                    sb.Append(curchar);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Adds the c character at the pos position, where
        /// pos is a counter, ignoring the 6 formatting chars
        /// (so if pos is 2, adding 'a' at it to 'mn' will result in 'a').
        /// </summary>
        /// <param name="val"></param>
        /// <param name="c"></param>
        /// <param name="pos"></param>
        private void addFormattingIndicationChar(ref string val, char c, int pos)
        {
            // Moves past pos visible characters and past any markers already there, so the new
            // marker goes after existing markers at that point. Callers pass pos below the visible
            // length; the end of val is handled by appending instead. For "ab" and pos 1 the
            // result is "a", marker, "b".
            int cur = 0;
            for (int i = 0; i < pos || isFormattingChar(val[cur]); cur++)
            {
                if (cur >= val.Length)
                    return;

                if (!isFormattingChar(val[cur]))
                    i++;
            }
            val = val.Insert(cur, c.ToString());
        }

        /// <summary>
        /// Returns the starting character to format the char
        /// according to the cf format.
        /// </summary>
        /// <param name="cf"></param>
        private char getStartingCharForFormat(CharFormat cf)
        {
            // Maps each format type to its start marker; any other type throws.
            switch (cf.FormatType)
            {
                case CharFormatType.Bold:
                    {
                        return BoldStartChar;
                    }
                case CharFormatType.Italics:
                    {
                        return ItalicStartChar;
                    }
                case CharFormatType.Underline:
                    {
                        return UnderlineStartChar;
                    }
            }
            throw new InvalidOperationException("Assertion: Unknown CharFormatType in getStartingCharForFormat");
        }

        /// <summary>
        /// Returns the ending character to format the char
        /// according to the cf format.
        /// </summary>
        /// <param name="cf"></param>
        private char getEndingCharForFormat(CharFormat cf)
        {
            switch (cf.FormatType)
            {
                case CharFormatType.Bold:
                    {
                        return BoldEndChar;
                    }
                case CharFormatType.Italics:
                    {
                        return ItalicEndChar;
                    }
                case CharFormatType.Underline:
                    {
                        return UnderlineEndChar;
                    }
            }
            throw new InvalidOperationException("Assertion: Unknown CharFormatType in getEndingCharForFormat");
        }

        /// <summary>
        /// Removes the non-rendered (ie. invisible) segment parts from the segment.
        /// </summary>
        public void RemoveInvisibleSegParts()
        {
            // Parts are collected first and removed afterwards, so removal cannot disturb the
            // index loop; the invisible part kept is the one that is last and at the text end.
            // Cached words are left as they are.
            if (tags == null || tags.Count == 0)
                return;

            List<SegmentPart> removableSegPartList = new List<SegmentPart>();

            for (int i = 0; i != tags.Count; i++)
            {
                SegmentPart sp = tags[i] as SegmentPart;

                if (sp != null && !sp.HasFollowingObject)
                {
                    // Don't remove the last seg part
                    if (i != tags.Count - 1 || sp.pos != this.Text.Length)
                        removableSegPartList.Add(sp);
                }
            }

            if (removableSegPartList.Count == 0)
                return;

            foreach (SegmentPart sp in removableSegPartList)
            {
                tags.Remove(sp);
                itags = null;
                segParts = null;
            }
        }

		/// <summary>
		/// Get rid of char formats which are beyond length of segment, and combine overlapping ones.
		/// </summary>
        public void NormalizeCharFormats()
        {
            // One flag array per type is filled position by position, then scanned for maximal
            // runs, so overlapping or touching formats of one type merge: Bold 0+3 and Bold 2+4
            // become Bold 0+6. Every format must already lie within Text, since the arrays are
            // indexed directly.
            bool[] bold = new bool[this.Text.Length];
            bool[] italics = new bool[this.Text.Length];
            bool[] underline = new bool[this.Text.Length];

            foreach (CharFormat cf in this.charFormats)
            {
                for (int i = cf.Start; i != cf.Start + cf.Length; i++)
                {
                    if (cf.FormatType == CharFormatType.Bold)
                        bold[i] = true;
                    else if (cf.FormatType == CharFormatType.Italics)
                        italics[i] = true;
                    else if (cf.FormatType == CharFormatType.Underline)
                        underline[i] = true;
                }
            }

            List<CharFormat> charFormats = new List<CharFormat>();
            int boldbegin = -1;
            int italicsbegin = -1;
            int underlinebegin = -1;
            int i2;
            for (i2 = 0; i2 != this.Text.Length; i2++)
            {

                if (bold[i2] && boldbegin == -1)
                    boldbegin = i2;
                if (italics[i2] && italicsbegin == -1)
                    italicsbegin = i2;
                if (underline[i2] && underlinebegin == -1)
                    underlinebegin = i2;
                if (!bold[i2] && boldbegin != -1)
                {
                    charFormats.Add(new CharFormat(CharFormatType.Bold, boldbegin, i2 - boldbegin));
                    boldbegin = -1;
                }
                if (!italics[i2] && italicsbegin != -1)
                {
                    charFormats.Add(new CharFormat(CharFormatType.Italics, italicsbegin, i2 - italicsbegin));
                    italicsbegin = -1;
                }
                if (!underline[i2] && underlinebegin != -1)
                {
                    charFormats.Add(new CharFormat(CharFormatType.Underline, underlinebegin, i2 - underlinebegin));
                    underlinebegin = -1;
                }
            }
            if (boldbegin != -1)
                charFormats.Add(new CharFormat(CharFormatType.Bold, boldbegin, this.Text.Length - boldbegin));

            if (italicsbegin != -1)
                charFormats.Add(new CharFormat(CharFormatType.Italics, italicsbegin, this.Text.Length - italicsbegin));

            if (underlinebegin != -1)
                charFormats.Add(new CharFormat(CharFormatType.Underline, underlinebegin, this.Text.Length - underlinebegin));

            // Ordered by CharFormat's own comparison before being stored.
            charFormats.Sort();
            this.charFormats = charFormats.ToArray();
        }
        #endregion

        #region Subsegment lookup info
        public List<SubSegmentLookupInfo> SubSegmentLookupInfos
        {
            get { return subSegmentLookupInfos; }
            set { subSegmentLookupInfos = value; }
        }
        #endregion
        #region Enter forced end stuff

        public bool EnterForcedEnd
        {
            get { return this.enterForcedEnd; }
            set { this.enterForcedEnd = value; }
        }
        #endregion
        #region Linking segments

        [XmlIgnore]
        public Segment PreviousSegment
        {
            get { return previousSegment; }
            set { previousSegment = value; }
        }
        [XmlIgnore]
        public Segment NextSegment
        {
            get { return nextSegment; }
            set { nextSegment = value; }
        }
        #endregion

        /// <summary>
        /// Copies the counter and brings the obsolete flag in line with it.
        /// </summary>
        public void SetNoSplitJoinCounterFrom(Segment s)
        {
            noSplitJoinCounter = s.noSplitJoinCounter;
            NoSplitJoin = noSplitJoinCounter > 0;
        }

        /// <summary>
        /// True while at least one reason is registered; the counter is a byte, so in the default
        /// unchecked context it wraps to 0 after 255 reasons.
        /// </summary>
        public bool NoSplitJoinMQ
        {
            get { return this.noSplitJoinCounter > 0; }
        }

        /// <remarks>
        /// Sets <see cref="NoSplitJoin"/> to true.
        /// </remarks>
        public void AddNoSplitJoinReason()
        {
            noSplitJoinCounter++;
            this.NoSplitJoin = true;
        }

        /// <remarks>
        /// Sets <see cref="NoSplitJoin"/> to false, but only
        /// when the reference count reaches zero.
        /// </remarks>
        /// <seealso cref="AddNoSplitJoinReason"/>
        public void RemoveNoSplitJoinReason()
        {
            // At zero it logs instead of going below zero.
            if (noSplitJoinCounter == 0)
            {
                Log.WriteError("Decreasing noSplitJoinCounter but it is already zero");
            }
            else
            {
                noSplitJoinCounter--;
            }
            this.NoSplitJoin = noSplitJoinCounter > 0;
        }

        /// <remarks>
        /// Sets noSplitJoinCounter to 0, but doesn't even check for
        /// non-negativity of the counter.
        /// </remarks>
        public void RemoveAllNoSplitJoinReasons()
        {
            // Each call lowers the counter by one, so the loop always ends at zero.
            while (noSplitJoinCounter > 0)
                this.RemoveNoSplitJoinReason();
        }


		/// <summary>
		/// Splits the segment at a given character index and tag index. Tags go with segment #1 if the split
		/// point is exactly between them.
		/// </summary>
		/// <param name="splitBeforeCharIdx">Split before this character. The string has been split between (splitBeforeCharIdx - 1) and splitBeforeCharIdx.</param>
		/// <param name="splitBeforeTagIdx">Split before this tag index.</param>
		/// <returns>The other half of the split.</returns>
        public Segment Split(int splitBeforeCharIdx, int splitBeforeTagIdx)
        {
            // Segments locked by a split/join reason cannot be split.
            if (NoSplitJoinMQ)
                throw new InvalidOperationException("Assertion: Attempting to split segment where NoSplitJoin is true");

            // The tag at splitBeforeTagIdx must not lie before the split character and the one
            // before it must not lie after; with tags at 2, 5 and 9 and split character 5, tag
            // index 1 or 2 is valid, so a tag exactly at the split can go either way.
            if (tags.Count > splitBeforeTagIdx)
            {
                if (tags[splitBeforeTagIdx].pos < splitBeforeCharIdx ||
                    (splitBeforeTagIdx > 0 && tags[splitBeforeTagIdx - 1].pos > splitBeforeCharIdx))
                    throw new ArgumentException("Inconsistent parameters (splitBeforeCharIdx and splitBeforeTagIdx) in Split");
            }

			// splitBeforeTagIdx may equal the tag count, which sends every tag to the first half.
			if( tags.Count < splitBeforeTagIdx )
				throw new ArgumentException("Fewer tags than splitBeforeTagIdx in Split" );

            original = null;

            // Sequence number, context and comment are copied; language properties are not.
            Segment secondHalf = new Segment();

            // ------------
            secondHalf.sequenceNumber = this.sequenceNumber;
            secondHalf.original = null; // there's never an original except within a filter import session
            secondHalf.Context = this.Context;
            secondHalf.Comment = this.Comment;


            // BIG DEAL:
            // This routine has become so complicated that now we take the long way in
            // filling up the split-off second half, even for tags. Note that we don't
            // copy over language properties!		
            // -----------



            // Collecting CharFormats
            ArrayList cfList = new ArrayList();
            ArrayList ncfList = new ArrayList();

            List<Tag> firstHalfTags = new List<Tag>();
            List<Tag> secondHalfTags = new List<Tag>();

            Tag prevTag = null;

            int counter = 0;
            // Tags are split by index, not position; second-half tags are moved, not copied, and
            // shifted left by splitBeforeCharIdx.
            foreach (Tag t in tags)
            {
                if (counter < splitBeforeTagIdx)
                {
                    firstHalfTags.Add(t);
                    prevTag = t;
                }
                else
                {
                    t.pos -= splitBeforeCharIdx;
                    secondHalfTags.Add(t);
                }
                counter++;
            }
            // If the first half does not already end in a segment part at the split point, an
            // invisible one is appended. It takes the first second-half segment part's ID plus
            // "A", and that part gets "B": ID "7" becomes "7A" and "7B". With no segment part in
            // the second half, nothing is appended.
            if (!(prevTag is SegmentPart) || prevTag.pos != splitBeforeCharIdx)
            {
                SegmentPart sp = new SegmentPart();
                //the segment parts should be different on the two sides of the split		

                foreach (Tag t in secondHalfTags)
                {
                    if (t is SegmentPart)
                    {
                        String uid = ((SegmentPart)t).PartID;
                        sp.PartID = uid + "A";
                        sp.HasFollowingObject = false;
                        sp.pos = splitBeforeCharIdx;
                        firstHalfTags.Add(sp);
                        ((SegmentPart)t).PartID = uid + "B";
                        break;
                    }
                }
            }
            // Both halves now own separate lists, and this half's caches are cleared.
            this.tags = firstHalfTags; // so no need to do tags[..].pos = ..... for first half
            this.segParts = null;
            this.itags = null;
            secondHalf.tags = secondHalfTags;


            // Split formattings
            if (this.CharFormats != null)
            {
                for (int i = 0; i < this.CharFormats.Length; i++)
                {
                    CharFormat cf = this.CharFormats[i];

                    // A format whose last character is before the split stays; one that spans it
                    // is cut in two; one starting after it moves to the second half, shifted. With
                    // split 5, Start 3, Length 4 becomes 3+2 here and 0+2 in the second half.
                    // Zero-length pieces are dropped, so a format starting exactly at the split
                    // goes wholly to the second half.
                    if (cf.Start + cf.Length - 1 < splitBeforeCharIdx)
                    {
                        cfList.Add(cf);
                    }
                    else if (cf.Start <= splitBeforeCharIdx && cf.Start + cf.Length - 1 >= splitBeforeCharIdx)
                    {
                        CharFormat spCF = new CharFormat(); // new one for second half
                        CharFormat fpCF = new CharFormat(); // new one for first half

                        spCF.FormatType = cf.FormatType;
                        fpCF.FormatType = cf.FormatType;

                        spCF.Start = cf.Start;
                        spCF.Length = splitBeforeCharIdx - cf.Start;

                        fpCF.Start = 0;
                        fpCF.Length = cf.Length - spCF.Length;

                        if (spCF.Length != 0)
                            cfList.Add(spCF);
                        if (fpCF.Length != 0)
                            ncfList.Add(fpCF);
                    }
                    else if (cf.Start > splitBeforeCharIdx)
                    {
                        cf.Start = cf.Start - splitBeforeCharIdx;
                        ncfList.Add(cf);
                    }
                }


                CharFormat[] tmpcfList = new CharFormat[cfList.Count];
                cfList.CopyTo(tmpcfList, 0);
                this.CharFormats = tmpcfList;

                tmpcfList = new CharFormat[ncfList.Count];
                ncfList.CopyTo(tmpcfList, 0);
                secondHalf.CharFormats = tmpcfList;
            }

            // Split highlights
            List<HighLight> temp1 = new List<HighLight>();
            List<HighLight> temp2 = new List<HighLight>();
            // Highlights use the same three cases; when this has none, the second half's
            // highlights stay null.
            if (this.HighLights != null)
            {
                for (int i = 0; i < this.HighLights.Length; i++)
                {
                    HighLight cf = this.HighLights[i];

                    // Highlights are split the same way as char formats.
                    if (cf.Start + cf.Length - 1 < splitBeforeCharIdx)
                    {
                        temp1.Add(cf);
                    }
                    else if (cf.Start <= splitBeforeCharIdx && cf.Start + cf.Length - 1 >= splitBeforeCharIdx)
                    {
                        HighLight spCF = new HighLight(); // new one for second half
                        HighLight fpCF = new HighLight(); // new one for first half

                        spCF.creator = cf.creator;
                        fpCF.creator = cf.creator;

                        spCF.Start = cf.Start;
                        spCF.Length = splitBeforeCharIdx - cf.Start;

                        fpCF.Start = 0;
                        fpCF.Length = cf.Length - spCF.Length;

                        if (spCF.Length != 0)
                            temp1.Add(spCF);
                        if (fpCF.Length != 0)
                            temp2.Add(fpCF);
                    }
                    else if (cf.Start > splitBeforeCharIdx)
                    {
                        cf.Start = cf.Start - splitBeforeCharIdx;
                        temp2.Add(cf);
                    }
                }
                this.highLights = new HighLight[temp1.Count];
                temp1.CopyTo(this.highLights);
                secondHalf.highLights = new HighLight[temp2.Count];
                temp2.CopyTo(secondHalf.highLights);
            }

            // Split right-to-lefts
            if (this.RightToLeftRuns != null)
            {
                // Right-to-left runs use the same three cases.
                List<RightToLeftRun> spor = new List<RightToLeftRun>();
                List<RightToLeftRun> fpor = new List<RightToLeftRun>();

                for (int i = 0; i < this.RightToLeftRuns.Length; i++)
                {
                    RightToLeftRun cf = this.RightToLeftRuns[i];

                    if (cf.Start + cf.Length - 1 < splitBeforeCharIdx)
                    {
                        spor.Add(cf);
                    }
                    else if (cf.Start <= splitBeforeCharIdx && cf.Start + cf.Length - 1 >= splitBeforeCharIdx)
                    {
                        RightToLeftRun spCF = new RightToLeftRun(); // new one for second half
                        RightToLeftRun fpCF = new RightToLeftRun(); // new one for first half

                        spCF.Start = cf.Start;
                        spCF.Length = splitBeforeCharIdx - cf.Start;

                        fpCF.Start = 0;
                        fpCF.Length = cf.Length - spCF.Length;

                        if (spCF.Length != 0)
                            spor.Add(spCF);
                        if (fpCF.Length != 0)
                            fpor.Add(fpCF);
                    }
                    else if (cf.Start > splitBeforeCharIdx)
                    {
                        cf.Start = cf.Start - splitBeforeCharIdx;
                        fpor.Add(cf);
                    }
                }

                // back to objects
                this.RightToLeftRuns = spor.ToArray();
                secondHalf.RightToLeftRuns = fpor.ToArray();
            }

            // The text is cut only after all ranges were computed from the uncut positions.
            secondHalf.text = this.text.Substring(splitBeforeCharIdx);
            this.text = this.text.Substring(0, splitBeforeCharIdx);

            #region SplitPosList

            if (this.SplitPosList != null)
            {
                secondHalf.SplitPosList = new ArrayList();
                for (int i = 0; i < this.SplitPosList.Count; i++)
                {
                    // Positions after the split move to the second half, shifted; one exactly at
                    // the split is dropped because it becomes the segment boundary; earlier ones
                    // stay.
                    if ((int)SplitPosList[i] > splitBeforeCharIdx)
                    {
                        secondHalf.SplitPosList.Add((int)this.SplitPosList[i] - splitBeforeCharIdx);
                        this.SplitPosList.RemoveAt(i);
                        i--;
                    }
                    else if ((int)SplitPosList[i] == splitBeforeCharIdx)
                    {
                        SplitPosList.RemoveAt(i);
                        i--;
                    }
                }

            }

            #endregion
            #region SubSegmentLookupInfo stuff

            if (this.subSegmentLookupInfos != null)
            {
                //Translating to the secondhalf
                for (int i = 0; i < this.subSegmentLookupInfos.Count; i++)
                {
                    // Lookup infos whose range touches the split point, its end included, are
                    // discarded because neither half holds them whole.
                    if ((this.subSegmentLookupInfos[i].StartPos <= splitBeforeCharIdx) && (this.subSegmentLookupInfos[i].StartPos + this.subSegmentLookupInfos[i].Length >= splitBeforeCharIdx))
                    {
                        this.subSegmentLookupInfos.RemoveAt(i);
                        i--;
                        continue;
                    }

                    if (this.subSegmentLookupInfos[i].StartPos > splitBeforeCharIdx)
                    {
                        SubSegmentLookupInfo info = new SubSegmentLookupInfo();
                        info = this.subSegmentLookupInfos[i];
                        this.subSegmentLookupInfos.RemoveAt(i);
                        i--;
                        // this.text has already been cut, so its length equals splitBeforeCharIdx
                        // here.
                        info.StartPos -= this.text.Length;
                        if (secondHalf.subSegmentLookupInfos == null)
                            secondHalf.subSegmentLookupInfos = new List<SubSegmentLookupInfo>();
                        secondHalf.subSegmentLookupInfos.Add(info);
                    }
                }
            }
            #endregion


            // Have to get rid of the 6 END ws formatting chars before the segment will be split (and these chars will
            // will be added to the beginning of the words in the other half).
            secondHalf.endingws = this.endingws;

            // The old EndingWS was handed to the second half first because this call overwrites it
            // with the whitespace before the split; the second half then moves its own leading
            // whitespace into StartingWS.
            this.CreateEndingWSFromActualText();
            secondHalf.CreateStartingWSFromActualText();

            // Reset seg part and ITag cache
            segParts = null;
            secondHalf.segParts = null;
            this.itags = null;
            secondHalf.itags = null;

            // Transfer force flag to split off second part
            secondHalf.EnterForcedEnd = this.EnterForcedEnd;
            // Only the second half keeps the forced end.
            this.EnterForcedEnd = false;


            // Words and hashes are rebuilt for both halves, and both are health-checked, which
            // throws if the split broke tag or range rules.
            this.BuildWords();
            secondHalf.BuildWords();
            this.UpdateHash();
            secondHalf.UpdateHash();

            this.CheckSegmentHealth(true);
            secondHalf.CheckSegmentHealth(true);

            return secondHalf;
        }

        /// <summary>
        /// Tests if split can be done. Checks tags before pos.
        /// </summary>
        public bool ValidateSplittingParameters(int splitBeforeCharIdx, int splitBeforeTagIdx)
        {
            // Uses the stricter rule, in which whitespace alone does not make a half non-empty.
            return this.ValidateSplittingParameters(splitBeforeCharIdx, splitBeforeTagIdx, false);
        }


        /// <summary>
        /// Tests if split can be done. Checks tags before pos.
        /// </summary>
        /// <param name="considerWSasAllowedCharacterInSegments"> is coming from project settings: adapt fragmented sentence optionality from xml</param>
        internal bool ValidateSplittingParameters(int splitBeforeCharIdx, int splitBeforeTagIdx, bool considerWSasAllowedCharacterInSegments)
        {
            // if in the 1st half of the segment there is only
            // space like characters or nothing

            // can not be split!

            bool isFirstHalfNonEmpty = false;

            // A half counts as non-empty if it holds an ITag, or a character that is not
            // whitespace; with the flag set, any character at all counts. "  Hello" split at 2
            // with no inline tags fails unless the flag is set.
            for (int i = 0; i < splitBeforeTagIdx; i++)
            {
                if (tags[i] is ITag)
                {
                    isFirstHalfNonEmpty = true;
                    break;
                }
            }

            if (!isFirstHalfNonEmpty)
            {
                for (int i = 0; i < splitBeforeCharIdx; i++)
                {
                    if ((!Char.IsWhiteSpace(this.text[i]) ||
                        (Char.IsWhiteSpace(this.text[i]) && considerWSasAllowedCharacterInSegments == true)))
                    {
                        isFirstHalfNonEmpty = true;
                        break;
                    }
                }
            }

            bool isSecondHalfNonEmpty = false;

            for (int i = splitBeforeTagIdx; i < this.tags.Count; i++)
            {
                if (tags[i] is ITag)
                {
                    isSecondHalfNonEmpty = true;
                    break;
                }
            }

            if (!isSecondHalfNonEmpty)
            {
                for (int i = splitBeforeCharIdx; i < this.text.Length; i++)
                {
                    if ((!Char.IsWhiteSpace(this.text[i]) ||
                        (Char.IsWhiteSpace(this.text[i]) && considerWSasAllowedCharacterInSegments == true)))
                    {
                        isSecondHalfNonEmpty = true;
                        break;
                    }
                }
            }

            // Both halves must be non-empty.
            if (isFirstHalfNonEmpty && isSecondHalfNonEmpty)
                return true;
            else
                return false;
        }
        #region RTL support

        /// <summary>
        /// The globally unique identifier of the segment (created together with the segment if there is none for it).
        /// </summary>
        /// <remarks>
        /// It gets automatically generated if not set, but this could be a problem for filter test helper
        /// tools, so set it manually. Changing the id invalidates the hash (should be recalculated because of this).
        /// </remarks>
        public System.Guid Id
        {
            // GetHashCode reads only text, formats and tags, none of which involve Id.
            get { return this.id; }
            set { this.id = value; }
        }

        public RTLIndicationOptions RTLIndication
        {
            get { return this.rtlIndication; }
            set
            {
                // Words can depend on direction, so the cache is dropped.
                this.rtlIndication = value;
                this.words = null;
            }
        }

        /// <summary>
        /// The array of right-to-left runs (RTL directions inside an otherwise LTR segment) in this segment.
        /// </summary>
        public RightToLeftRun[] RightToLeftRuns
        {
            get { return rightToLeftRuns; }
            // Word building splits words at direction changes, so new runs drop the cached words.
            set { rightToLeftRuns = value; words = null; }
        }
        /// <summary>
        /// Same removal as RemoveCharFormat, and also drops cached words because word splits depend
        /// on runs.
        /// </summary>
        private void removeRightToLeft(int idx)
        {
            if (idx >= rightToLeftRuns.Length)
                throw new ArgumentException("Index out of range in removeRightToLeft");

            RightToLeftRun[] ncf = new RightToLeftRun[rightToLeftRuns.Length - 1];
            for (int i = 0; i < idx; i++)
                ncf[i] = rightToLeftRuns[i];

            for (int i = idx + 1; i < rightToLeftRuns.Length; i++)
                ncf[i - 1] = rightToLeftRuns[i];

            rightToLeftRuns = ncf;
            words = null;
        }

        #endregion
        #region Spell check

        /// <summary>
        /// Changed:
        /// 
        /// Nowdays this is filled only in rentazo.exe's dockedsegmentcontrol, and used only there.
        /// </summary>
        /// <remarks>
        /// Not serialized.
        /// </remarks>
        public SpellingErrorInText[] SpellingErrors
        {
            get { return spellingErrors; }
            set { spellingErrors = value; }
        }

        /// <remarks>Not serialized.</remarks>
        public HighLight[] HighLights
        {
            get { return highLights; }
            set { highLights = value; }
        }
        /// <summary>
        /// Same removal pattern; cached words are left untouched.
        /// </summary>
        private void removeHighlight(int idx)
        {
            if (idx >= highLights.Length)
                throw new ArgumentException("Index out of range in RemoveHighlight");

            HighLight[] ncf = new HighLight[highLights.Length - 1];
            for (int i = 0; i < idx; i++)
                ncf[i] = highLights[i];

            for (int i = idx + 1; i < highLights.Length; i++)
                ncf[i - 1] = highLights[i];

            highLights = ncf;
        }
        #endregion

        /// <summary>
        /// Moves the surrounding whitespace into the final segment part's PartID as "-1", the
        /// leading whitespace, "|" and the trailing whitespace. Each inner whitespace run holding a
        /// line feed, carriage return or tab becomes a visible segment part whose PartID is the
        /// stretch from the first to the last such character, removed from the text. All earlier
        /// tags are replaced, and the segment is locked against split and join.
        /// </summary>
        public void TransformITagAttValText()
        {
            string rawText = this.text;

            string newSeg;

            SegmentPart sp = new SegmentPart("");

            List<Tag> newTag = new List<Tag>();

            // Leading and trailing whitespace are recorded before Trim removes them.
            string starttws = "";

            // These loops stop at the text ends, so an all-whitespace text goes wholly into the
            // starting part.
            for (int i = 0; i < this.text.Length && Char.IsWhiteSpace(this.text[i]); i++)
                starttws += rawText[i];

            string endtws = "";
            for (int i = rawText.Length - 1; i >= starttws.Length && Char.IsWhiteSpace(rawText[i]); i--)
                endtws = rawText[i] + endtws;

            newSeg = this.text.Trim();

            // newSeg is trimmed, so every whitespace run is followed by a visible character and
            // the inner scan cannot run past the end.
            for (int i = 0; i < newSeg.Length; i++)
            {
                if (Char.IsWhiteSpace(newSeg[i]))
                {

                    int firsttws = -1;
                    int lasttws = -1;
                    // Records the first and last line feed, carriage return or tab in the run;
                    // plain spaces around them stay in the text.
                    for (int j = i; Char.IsWhiteSpace(newSeg[j]); j++)
                    {
                        if (newSeg[j] == '\x0A' || newSeg[j] == '\r' || newSeg[j] == '\x9')
                        {
                            if (firsttws == -1)
                                firsttws = j;

                            lasttws = j;
                        }
                    }

                    // After Trim, position 0 cannot be whitespace, so this only excludes runs with
                    // no control character (firsttws -1). For "a \n\tb" the run at 1 gives a part
                    // "\n\t" at 2 and text "a b".
                    if (firsttws > 0)
                    {
                        sp = new SegmentPart(newSeg.Substring(firsttws, lasttws - firsttws + 1));
                        newSeg = newSeg.Remove(firsttws, lasttws - firsttws + 1);
                        // Scanning resumes at the character that now follows the removed stretch.
                        i = firsttws - 1; // to be loop correct
                        sp.pos = firsttws;
                        sp.HasFollowingObject = true;
                        newTag.Add(sp);
                    }
                }
            }

            // A fresh part for the end of text, its PartID extended with the recorded outer
            // whitespace.
            sp = new SegmentPart("");

            sp.PartID += "-1";
            sp.PartID += starttws;
            sp.PartID += "|";
            sp.PartID += endtws;

            sp.pos = newSeg.Length;
            newTag.Add(sp);

            // Inner parts were added in increasing position, so the new list keeps the tag order
            // rule; every earlier tag, inline tags included, is gone.
            this.tags = newTag;
            ClearTagBuffers();

            this.text = newSeg;
            this.words = null;
            // Jamo composition may shorten the text and shift tags, so words are built only after
            // it, and the hash last.
            this.NormalizeJamoCharacters();
            BuildWords();
            AddNoSplitJoinReason();
            
            UpdateHash();
        }
        #region Hash manipulation

        public int Hash
        {
            get { return this.hash; }
            set { this.hash = value; }
        }

        public int GetHashCode(bool caseSensitive, bool includeFormatting)
        {
            // Don't forget space in back to avoid microsoft mistakes
            StringBuilder hashWithFormatting;

            // Case-insensitive hashing lower-cases with the current culture.
            if (caseSensitive)
                hashWithFormatting = new System.Text.StringBuilder(text + " ");
            else
                hashWithFormatting = new System.Text.StringBuilder(text.ToLower() + " ");

            int vectorLength = 0;

            // Formatting, visible segment parts and inline tags are woven into the string as extra
            // characters, so equal text with different markup hashes differently.
            if (includeFormatting)
            {

                for (int i = 0; i < text.Length; i++)
                {
                    bool b, it, u;
                    GetFormattingAtPos(i, out b, out it, out u);

                    short formatVal = 0;

                    if (b)
                        formatVal++;
                    if (it)
                        formatVal += 10;
                    if (u)
                        formatVal += 100;


                    // Bold adds 1, italic 10 and underline 100; bold plus underline gives
                    // (char)101, inserted just after that character and shifted by the characters
                    // already inserted.
                    if (formatVal > 0)
                    {
                        if ((i + 1 + vectorLength) >= hashWithFormatting.Length)
                            hashWithFormatting.Append((char)formatVal);
                        else
                            hashWithFormatting.Insert(i + 1 + vectorLength, (char)formatVal);

                        vectorLength++;
                    }
                }


                // Reading SegmentParts fills the segParts cache that the loop then uses directly;
                // the final part adds nothing.
                if (this.SegmentParts != null)
                {
                    foreach (SegmentPart sp in segParts)
                    {
                        if ((sp != segParts[segParts.Length - 1] && sp.HasFollowingObject))
                        {
                            if ((sp.pos + 1 + vectorLength) >= hashWithFormatting.Length)
                                hashWithFormatting.Append('@');
                            else
                                hashWithFormatting.Insert(sp.pos + 1 + vectorLength, '@');

                            vectorLength++;
                        }
                    }
                }


                if (this.ITags != null)
                {
                    foreach (ITag itag in this.ITags)
                    {
                        // Needs every inline tag to have a non-empty Name.
                        char firstChar = itag.Name[0];

                        if ((itag.Position + 1 + vectorLength) >= hashWithFormatting.Length)
                            hashWithFormatting.Append(firstChar);
                        else
                            hashWithFormatting.Insert(itag.Position + 1 + vectorLength, firstChar);

                        vectorLength++;


                        // The tag type plus 10 for a placeholder; StringBuilder writes the decimal
                        // digits of this short.
                        short phVal = (short)itag.Type;

                        if (itag.PlaceHolder)
                            phVal += 10;

                        if ((itag.Position + 1 + vectorLength) >= hashWithFormatting.Length)
                            hashWithFormatting.Append(phVal);
                        else
                            hashWithFormatting.Insert(itag.Position + 1 + vectorLength, phVal);

                        vectorLength++;
                    }
                }
            }

            // The value comes from string.GetHashCode, so it is comparable only with values
            // computed by the same runtime.
            return hashWithFormatting.ToString().GetHashCode();
        }

        /// <summary>
        /// Case-sensitive and with formatting, the form stored in Hash and recomputed by
        /// CompactLoad.
        /// </summary>
        public void UpdateHash()
        {
            // case sensitive, and with formatting
            this.hash = this.GetHashCode(true, true);
        }
        #endregion

        #region Construction
        public Segment()
        {
            Init();
        }
        /// <summary>
        /// The given part becomes the only tag, satisfying the rule that tags end in a segment
        /// part.
        /// </summary>
        public Segment(string segmentPartID)
        {
            Init();
            AddTag(new SegmentPart(segmentPartID));
        }

        /// <summary>
        /// Formats and runs start as empty arrays rather than null so the editing and health-check
        /// loops can iterate them; highlights and SplitPosList stay null.
        /// </summary>
        private void Init()
        {
            charFormats = new CharFormat[0];
            rightToLeftRuns = new RightToLeftRun[0];
            tags = new List<Tag>();
            id = System.Guid.NewGuid();

            segParts = null;
            words = null;
        }

        /// <summary>
        /// Creates a segment that has the text s and fills in the tags with only those that are
        /// SegmentParts. This only works if the text doesn't have any ITags in it.
        /// </summary>
        /// <param name="s">The text of the segment.</param>
        public static Segment CreateSegmentWithText(string s)
        {
            // ResetTags gives the new text a single dummy segment part at its end, which is why
            // any inline tag in s is lost.
            Segment result = new Segment();
            result.text = s;
            result.ResetTags();
            return result;
        }

        /// <summary>
        /// Creates an empty segment that will inherit all the static properties
        /// from the source: context, segmentpart ID, etc.
        /// </summary>
        /// <param name="s">The source segment, can be null.</param>
        public static Segment CreateEmptySegment(Segment s)
        {
            // The result has empty text, a new Id and no tags at all; Clone relies on this and
            // adds a clone of every source tag.
            Segment result = new Segment();
            result.copyStaticProperties(s);
            return result;
        }

        /// <summary>
        /// Copies non-text properties of s1 to this segment.
        /// </summary>
        /// <param name="s1">The source. If null, nothing happens.</param>
        private void copyStaticProperties(Segment s1)
        {
            // Text, tags, formats, runs and lookup infos are not copied.
            if (s1 == null)
                return;

            this.sequenceNumber = s1.sequenceNumber;
            this.outOfOrderLabels = s1.outOfOrderLabels;
            this.Context = s1.Context;
            this.Comment = s1.Comment;
            startingws = s1.startingws;
            endingws = s1.endingws;
            noSplitJoinCounter = s1.noSplitJoinCounter;
            enterForcedEnd = s1.enterForcedEnd;
            // original and the neighbour links are shared references, not copies.
            original = s1.original;
            Context = s1.Context;
            this.previousSegment = s1.previousSegment;
            this.nextSegment = s1.nextSegment;
        }
        #endregion
        #region Cloning

        /// <summary>
        /// This model's segment of a current segment (071's, as the concordance items and TM
        /// entries hold them) for the older controls built on this one (147's ConcordanceGrid
        /// and ConcordanceRow): its plain text; its tags are not carried over.
        /// </summary>
        public static Segment FromFinalView(RentaZo.CoreStructures.SegmentFinalView segment)
        {
            // Null input gives empty text; the result has no tags, since resetText does not add
            // any.
            Segment result = new Segment();
            result.resetText(segment == null ? string.Empty : segment.PlainText);
            return result;
        }

        /// <summary>
        /// Starts from the copied static properties, then copies text, formats, runs, tags and
        /// lookup infos; highlights, spelling errors and SplitPosList are not copied.
        /// </summary>
        public Segment Clone()
        {
            Segment result = CreateEmptySegment(this);

            result.text = text;

            if (words != null)
                result.words = (Word[])words.Clone();
            if (this.charFormats != null)
                result.charFormats = (CharFormat[])this.charFormats.Clone();
            result.RTLIndication = this.RTLIndication;
            if (this.rightToLeftRuns != null)
                result.rightToLeftRuns = (RightToLeftRun[])this.rightToLeftRuns.Clone();
            if (tags != null)
            {
                // Each tag is cloned and added through AddTag, which checks order and clears
                // caches.
                foreach (Tag t in tags)
                    if (t is SegmentPart)
                        result.AddTag(((SegmentPart)t).Clone());
                    else
                        result.AddTag(((ITag)t).Clone());
            }
            // The hash is copied rather than recomputed, and the Id is the same as the source's.
            result.hash = this.hash;

            result.id = this.id;
            result.Comment = this.Comment;

            // Not really needed, it's newly built, except for saving as *.mqxliff, or querying
            // For segment grid, we currently don't use subSegmentLookupInfo
            if (this.subSegmentLookupInfos != null && this.subSegmentLookupInfos.Count > 0)
            {
                // Each lookup info is copied with its copy constructor, so later shifts in one
                // segment do not affect the other.
                result.subSegmentLookupInfos = new List<SubSegmentLookupInfo>(this.subSegmentLookupInfos.Count);
                foreach (SubSegmentLookupInfo ssinfo in this.subSegmentLookupInfos)
                    result.subSegmentLookupInfos.Add(new SubSegmentLookupInfo(ssinfo));
            }

            return result;
        }


        object System.ICloneable.Clone()
		{
            return Clone();
		}

        /// <summary>
        /// Copies only text, tags and words; the result has a new Id, no formats, no whitespace and
        /// hash 0.
        /// </summary>
        public Segment SpecialClone()
        {
            Segment result = new Segment();
            result.text = this.text;

            if (this.tags != null)
            {
                foreach (Tag t in this.tags)
                    if (t is SegmentPart)
                        result.AddTag(((SegmentPart)t).Clone());
                    else
                        result.AddTag(((ITag)t).Clone());
            }

            if (words != null)
            {
                result.words = (Word[])words.Clone();
            }

            return result;
        }

        /// <summary>
        /// Data that carries only the obsolete NoSplitJoin flag gets one registered reason, so
        /// NoSplitJoinMQ agrees with it.
        /// </summary>
        [OnDeserialized]
        private void setDefaultAfterDeserialized(StreamingContext sc)
        {
            if (NoSplitJoin && noSplitJoinCounter == 0)
                AddNoSplitJoinReason();
        }

        /// <summary>
        /// Produces a clone with StartingWS and EndingWS folded back into Text, their markers
        /// turned into ordinary CharFormat ranges, and all positions moved accordingly.
        /// </summary>
        public Segment GetFilterCompatibileForm()
        {
            // Deep clone:
            Segment result = this.Clone();

            // new Guid(bytes) yields a Guid equal to this.id.
            result.Id = new Guid(this.id.ToByteArray());

            // Filters are getting upset if the text starts or ends with a whitespace

            if (result.StartingWS != null)
            {
                ArrayList cfList = new ArrayList();
                string ws = result.StartingWS;
                // Strips the markers out of ws and returns formats relative to position 0; the
                // plain whitespace then goes in front of the text, every tag and format moves
                // right by its length, and the new formats come first.
                result.FillCharFormatsFromIndicatedText(cfList, ref ws, 0);
                result.StartingWS = ws;
                result.text = result.StartingWS + result.text;
                // Goes through the Tags property, which resets tags only when they are null.
                for (int i = 0; i < result.Tags.Count; i++)
                    result.Tags[i].pos += result.StartingWS.Length;
                for (int i = 0; i < result.CharFormats.Length; i++)
                    result.CharFormats[i].Start += result.StartingWS.Length;

                CharFormat[] cf2 = new CharFormat[cfList.Count + result.CharFormats.Length];
                for (int i = 0; i < cfList.Count; i++)
                    cf2[i] = (RentaZo.Common.CharFormat)cfList[i];
                for (int i = 0; i < result.CharFormats.Length; i++)
                    cf2[i + cfList.Count] = result.CharFormats[i];
                result.CharFormats = cf2;
            }

            if (result.EndingWS != null)
            {
                ArrayList cfList = new ArrayList();
                string ws = result.EndingWS;
                // Trailing whitespace is handled second, so result.Text.Length already includes
                // the leading whitespace; its formats are appended after the existing ones.
                result.FillCharFormatsFromIndicatedText(cfList, ref ws, result.Text.Length);
                result.EndingWS = ws;
                result.text = result.text + result.EndingWS;
                // Only the last tag, the final segment part, moves to the new text end.
                result.Tags[result.Tags.Count - 1].pos += result.EndingWS.Length;

                CharFormat[] cf2 = new CharFormat[cfList.Count + result.CharFormats.Length];
                for (int i = 0; i < result.CharFormats.Length; i++)
                    cf2[i] = result.CharFormats[i];
                for (int i = 0; i < cfList.Count; i++)
                    cf2[i + result.CharFormats.Length] = (RentaZo.Common.CharFormat)cfList[i];
                result.CharFormats = cf2;
            }

            // Set on the fields directly: the whitespace now lives in the text.
            result.endingws = "";
            result.startingws = "";
            result.ClearTagBuffers();

            result.Comment = this.Comment;
            result.Context = this.Context;

            // Not belonging to segment any longer
            result.words = null;

            return result;
        }
        #endregion

        /// <summary>
        /// Text is emptied first, so ResetTags can keep only a visible segment part that already
        /// sat at position 0. Comment, Context, whitespace and lookup infos are not touched.
        /// </summary>
        public void Clear()
        {
            text = string.Empty;
            this.charFormats = new CharFormat[0];
            this.rightToLeftRuns = new RightToLeftRun[0];
            this.ResetTags();
            this.SplitPosList = null;
            this.words = null;
            this.highLights = null;
        }

        /// <summary>
        /// Text is compared ordinally, with or without case; formats, inline tags and segment part
        /// positions are compared only when their flags ask for it.
        /// </summary>
        public static bool EqualWithOptions(Segment s1, Segment s2, bool caseSensitive, bool withBUI, bool withSegParts, bool withITags)
        {
            StringComparison sc;
            if (caseSensitive)
                sc = StringComparison.Ordinal;
            else
                sc = StringComparison.OrdinalIgnoreCase;

            if (String.Equals(s1.Text, s2.Text, sc))
            {
                if (!withBUI || CharFormatsEquals(s1, s2))
                    if (!withITags || ITagsEquals(s1, s2))
                        if (!withSegParts || SegmentPartsEquals(s1, s2))
                            return true;
            }
            return false;
        }

        /// <summary>
        /// Inserts a substring o=src[from], o[from+1], ..., src[from+len-1] of the text into the text.
        /// Tags and formatting are copied from the segment if there is any.
        /// </summary>
        /// <param name="insertionpoz">The insertion position in this segment.</param>
        /// <param name="source">The source segment.</param>
        /// <param name="from">The substring starts here in src.</param>
        /// <param name="len">The substring has this lenght. Can be zero.</param>
        /// <param name="includeSegpartOnBound">Whether to include tags on the boundary.
        /// Assumption: tags are successive (i.e. src.tags[i].pos&lt;=src.tags[i+1].pos).</param>
        public void InsertSegmentSubstringWithFormat(int insertionpoz, int aftertag, Segment source, int from, int len,
            bool includeSegpartOnBound)
        {
            // A null source does nothing; otherwise positions in the source range are mapped by
            // adding insertionpoz - from.
            if (source == null)
                return;
            this.text = this.text.Substring(0, insertionpoz) + source.text.Substring(from, len) + this.text.Substring(insertionpoz);

            #region Concat CharFormats
            // Formats are rebuilt in three passes: this segment's formats before the insertion
            // point, clipped there; source formats overlapping [from, from + len), clipped and
            // moved; then the tails of formats that spanned the insertion point plus formats after
            // it, moved by len. Inserting 3 characters at 4 into Bold 2+5 gives 2+2 and 7+3.
            List<CharFormat> tempList = new List<CharFormat>();
            foreach (CharFormat cf in this.CharFormats)
            {
                if (cf.Start < insertionpoz)
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > insertionpoz)
                        temp.Length = insertionpoz - temp.Start;

                    tempList.Add(temp);
                }
            }
            // we add here a little piece from source.charFormat



            foreach (CharFormat cf in source.CharFormats)
            {
                // Source Bold 0+10 with from 2, len 3 and insertionpoz 4 is clipped to 2+3 and
                // moved to 4+3.
                if (cf.Start < from + len && cf.Start + cf.Length > from)
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;

                    if (temp.Start < from)
                    {
                        temp.Length -= (from - temp.Start);
                        temp.Start = from;
                    }

                    if (temp.Start + temp.Length > from + len)
                    {
                        temp.Length = (from + len - temp.Start);
                    }

                    temp.Start = temp.Start + (insertionpoz - from);
                    tempList.Add(temp);
                }
            }

            // Tails of spanning formats start after the inserted text; formats starting at or
            // after the insertion point move by len.
            foreach (CharFormat cf in this.CharFormats)
            {
                // we add here the charFormats from the original segment (which is this (at second and third if))
                if (cf.Start < insertionpoz)
                {
                    if (cf.Start + cf.Length > insertionpoz)
                    {
                        CharFormat temp = new CharFormat(cf.FormatType);
                        temp.Start = insertionpoz + len;
                        temp.Length = cf.Start + cf.Length - insertionpoz;
                        tempList.Add(temp);
                    }
                }
                else
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start + len;
                    temp.Length = cf.Length;
                    tempList.Add(temp);
                }
            }
            this.CharFormats = tempList.ToArray();
            #endregion
            #region Concat RTLRuns
            // Right-to-left runs follow the same three passes.
            List<RightToLeftRun> tempRTL = new List<RightToLeftRun>();

            foreach (RightToLeftRun cf in this.RightToLeftRuns)
            {
                if (cf.Start < insertionpoz)
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > insertionpoz)
                        temp.Length = insertionpoz - temp.Start;

                    tempRTL.Add(temp);
                }
            }

            foreach (RightToLeftRun cf in source.RightToLeftRuns)
            {
                if (cf.Start < from + len && cf.Start + cf.Length > from)
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;

                    if (temp.Start < from)
                    {
                        temp.Length -= (from - temp.Start);
                        temp.Start = from;
                    }

                    if (temp.Start + temp.Length > from + len)
                    {
                        temp.Length = (from + len - temp.Start);
                    }

                    temp.Start = temp.Start + (insertionpoz - from);
                    tempRTL.Add(temp);
                }
            }

            foreach (RightToLeftRun cf in this.RightToLeftRuns)
            {
                if (cf.Start < insertionpoz)
                {
                    if (cf.Start + cf.Length > insertionpoz)
                    {
                        RightToLeftRun temp = new RightToLeftRun();
                        temp.Start = insertionpoz + len;
                        temp.Length = cf.Start + cf.Length - insertionpoz;
                        tempRTL.Add(temp);
                    }
                }
                else
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start + len;
                    temp.Length = cf.Length;
                    tempRTL.Add(temp);
                }
            }
            this.RightToLeftRuns = tempRTL.ToArray();
            #endregion

            List<Tag> newTags = new List<Tag>();

            int i;

            // Tags before the insertion point stay; tags exactly at it stay before the new text
            // only while their index is at or below aftertag. The loop stops at the first other
            // tag, and i marks where the remaining tags continue.
            for (i = 0; i < this.tags.Count; i++)
            {
                if (tags[i].pos > insertionpoz)
                    break;
                else if (tags[i].pos < insertionpoz)
                    newTags.Add(tags[i]);
                else if (i > aftertag)
                    break;
                else if (tags[i].pos == insertionpoz)
                    newTags.Add(tags[i]);
            }

            // Only inline tags and visible segment parts in (from, from + len] are copied, plus
            // those exactly at from when includeSegpartOnBound is set; invisible parts, including
            // the source's final part, never are. Each is cloned and placed at its relative
            // position.
            foreach (Tag sg_t in source.tags)
                if (!(sg_t is SegmentPart) || ((SegmentPart)sg_t).HasFollowingObject)
                    if (sg_t.pos <= from + len)
                        if (sg_t.pos > from || (sg_t.pos == from && includeSegpartOnBound))
                        {
                            Tag t = null;

                            if (sg_t is SegmentPart)
                            {
                                t = ((SegmentPart)sg_t).Clone();
                            }
                            else
                                t = ((ITag)sg_t).Clone();

                            t.pos = sg_t.pos - from + insertionpoz;
                            newTags.Add(t);
                        }

            // Here the same rule is applied like in addTag. Just moving the tags component only.
            for (; i < this.tags.Count; i++)
            {
                // The remaining tags keep their objects and move right by len.
                newTags.Add(tags[i]);
                tags[i].pos += len;
            }

            this.tags = newTags;
            this.segParts = null;
            this.itags = null;

            // translate the subsegmentlookupinfos, we have to take out those wich are inside the inserted segment, and inrease the pos of others after this
            if (this.subSegmentLookupInfos != null)
            {
                // Tested on the old positions: infos lying in [insertionpoz, insertionpoz + len]
                // are dropped and those starting after the insertion point move by len.
                for (int idx = 0; idx < this.subSegmentLookupInfos.Count; idx++)
                {
                    if ((this.subSegmentLookupInfos[idx].StartPos >= insertionpoz) && (subSegmentLookupInfos[idx].StartPos + subSegmentLookupInfos[idx].Length <= insertionpoz + len))
                    {
                        this.subSegmentLookupInfos.RemoveAt(idx);
                        idx--;
                        continue;
                    }

                    if (insertionpoz < this.subSegmentLookupInfos[idx].StartPos)
                    {
                        this.subSegmentLookupInfos[idx].StartPos += len;
                    }
                }
            }

            // Highlights are discarded rather than moved, and the health check throws if tag
            // positions or ranges ended up inconsistent.
            this.highLights = null;
            this.words = null; // don't forget reset the buffered words
            this.CheckSegmentHealth(true);
        }

        public void MatchCapitalisationAndTailPunctuation(Segment sourceseg)
        {
            // Nothing happens if either text is empty.
            if (this.Text.Length == 0 || sourceseg.Text.Length == 0)
                return;
            bool bold, underline, italic;
            int sp = sourceseg.Text.Length;
            // Walks back from the source end over punctuation; sp ends at the first character of
            // the trailing punctuation run. If the source ends in a non-punctuation character
            // nothing is added, and if it is all punctuation the loop ends at 0 without adding.
            do
            {
                sp--;
                if (!char.IsPunctuation(sourceseg.Text[sp]))
                {
                    if (++sp >= sourceseg.Text.Length)
                        break;
                    sourceseg.GetFormattingAtRange(sp, sourceseg.Text.Length - sp, out bold, out underline, out italic);
                    this.InsertString2(this.Text.Length, this.Tags.Count - 1, sourceseg.Text.Substring(sp), bold, italic, underline);
                    break;
                }
            } while (sp > 0);
            // Only upper-cases this text's first character when the source starts upper-case; it
            // never lower-cases.
            if (char.IsUpper(sourceseg.Text[0]))
                this.text = this.text[0].ToString().ToUpper() + this.text.Substring(1);
        } 
        /// <summary>
        /// Appends secondSegment to this: this EndingWS and the second StartingWS become text again
        /// with their markers turned into formats; texts join, the join offset goes into
        /// SplitPosList, the second segment's tags, formats and runs move by that offset, and
        /// EndingWS is taken from the second. secondSegment itself is changed on the way and its
        /// tag objects move into this segment.
        /// </summary>
        public void AddSegment(Segment secondSegment, bool removeInvisibleTags)
        {

            //Elso segmens endingjenek hozzaadasa
            #region Elso segmens endingjenek hozzaadasa
            if (this.endingws != null)
            {
                // Strips the markers out of endingws in place and returns formats offset by the
                // current text length, then the plain whitespace joins the text.
                ArrayList newcfList = new ArrayList();
                FillCharFormatsFromIndicatedText(newcfList, ref endingws, this.text.Length);
                this.text = this.text + this.endingws;
                CharFormat[] newcfListArray = new CharFormat[newcfList.Count + charFormats.Length];
                for (int i = 0; i < this.charFormats.Length; i++)
                {
                    newcfListArray[i] = charFormats[i];
                }
                for (int i = 0; i < newcfList.Count; i++)
                {
                    newcfListArray[i + this.charFormats.Length] = (RentaZo.Common.CharFormat)newcfList[i];
                }
                this.charFormats = newcfListArray;
                // The final segment part moves to the new end, which after the join is the join
                // point.
                this.tags[this.tags.Count - 1].pos += this.endingws.Length;
            }
            #endregion

            //masodik segmens startingjenek hozzadasa es originallosegment
            #region Masodik segmens startingelejenek hozzdadasa

            if (secondSegment.startingws != null)
            {
                System.Collections.ArrayList newSecondSegmentCharFormats = new ArrayList();
                // Same conversion with offset 0; every range of the second segment then moves
                // right by the whitespace length so it still points at the same characters.
                secondSegment.FillCharFormatsFromIndicatedText(newSecondSegmentCharFormats, ref secondSegment.startingws, 0);

                secondSegment.text = secondSegment.startingws + secondSegment.text;
                if (secondSegment.tags != null)
                {
                    for (int i = 0; i < secondSegment.tags.Count; i++)
                    {
                        // Shifts the second segment's own positions; its highlights are moved
                        // there but not merged into this segment.
                        secondSegment.tags[i].pos += secondSegment.startingws.Length;
                    }
                }
                secondSegment.itags = null;
                secondSegment.segParts = null;
                if (secondSegment.charFormats != null)
                {
                    for (int i = 0; i < secondSegment.charFormats.Length; i++)
                    {
                        secondSegment.charFormats[i].Start += secondSegment.startingws.Length;
                    }
                }
                if (secondSegment.highLights != null)
                {
                    for (int i = 0; i < secondSegment.highLights.Length; i++)
                    {
                        secondSegment.highLights[i].Start += secondSegment.startingws.Length;
                    }
                }
                if (secondSegment.rightToLeftRuns != null)
                {
                    for (int i = 0; i < secondSegment.rightToLeftRuns.Length; i++)
                    {
                        secondSegment.rightToLeftRuns[i].Start += secondSegment.startingws.Length;
                    }
                }

                if (secondSegment.SplitPosList != null)
                {
                    for (int i = 0; i < secondSegment.SplitPosList.Count; i++)
                    {
                        secondSegment.SplitPosList[i] = ((int)secondSegment.SplitPosList[i] + secondSegment.startingws.Length);
                    }
                }

                CharFormat[] newCharFormatArray = new CharFormat[newSecondSegmentCharFormats.Count + secondSegment.charFormats.Length];

                for (int i = 0; i < newSecondSegmentCharFormats.Count; i++)
                {
                    newCharFormatArray[i] = (RentaZo.Common.CharFormat)newSecondSegmentCharFormats[i];
                }

                for (int i = 0; i < secondSegment.charFormats.Length; i++)
                {
                    newCharFormatArray[i + newSecondSegmentCharFormats.Count] = secondSegment.charFormats[i];
                }

                secondSegment.charFormats = newCharFormatArray;
            }

            this.original = null;


            #endregion
            //Starting sement csatlakoztataas
            #region Starting segment csatlakoztatasa
            int splitPos = text.Length;
            // splitPos, taken just before, is the text length at the join point and the offset for
            // everything taken from the second segment.
            this.text = this.text + secondSegment.Text;

            if (this.SplitPosList == null)
                SplitPosList = new ArrayList();

            int onechar = splitPos;

            // The join point is recorded, then the second segment's positions offset by it: a
            // 10-character first text and a second split position 4 give entries 10 and 14.
            SplitPosList.Add((int)onechar);
            if (secondSegment.SplitPosList != null)
                foreach (int i in secondSegment.SplitPosList)
                    SplitPosList.Add(onechar + i);

            #endregion



            //Tagek hozzaadasa
            #region Tagek hozzaadasa
            int lenght = secondSegment.Text.Length;
            // Tags are moved, not cloned, and added through AddTag; a second-segment tag at 3
            // becomes 13, and one beyond the second text length throws.
            foreach (Tag t in secondSegment.tags)
            {
                if (t.pos > lenght)
                    throw new IndexOutOfRangeException("SegHealth (03) [AddSegment]: Tag position out of segment text");
                
                t.pos += splitPos;
                this.AddTag(t);
            }
            #endregion
            //stilus bemasolasa ha nem NULL
            #region Stilus bemasolasa
            if (this.CharFormats != null && secondSegment.CharFormats != null)
            {
                // Second-segment formats go after this segment's, offset by the join point.
                ArrayList cfList = new ArrayList();
                for (int i = 0; i < this.CharFormats.Length; i++)
                {
                    cfList.Add(this.CharFormats[i]);
                }

                for (int i = 0; i < secondSegment.CharFormats.Length; i++)
                {
                    CharFormat temp = secondSegment.CharFormats[i];
                    temp.Start += onechar;
                    cfList.Add(temp);
                }
                CharFormat[] temp2 = new CharFormat[cfList.Count];
                cfList.CopyTo(temp2, 0);
                this.CharFormats = temp2;
            }
            #endregion
            #region RTL addition

            if (this.RightToLeftRuns != null && secondSegment.RightToLeftRuns != null)
            {
                List<RightToLeftRun> rtlList = new List<RightToLeftRun>();
                rtlList.AddRange(this.RightToLeftRuns);
                for (int i = 0; i < secondSegment.RightToLeftRuns.Length; i++)
                {
                    RightToLeftRun temp = secondSegment.RightToLeftRuns[i];
                    temp.Start += onechar;
                    rtlList.Add(temp);
                }
                this.RightToLeftRuns = rtlList.ToArray();
            }
            #endregion
            #region REMOVE INVISIBLE ITAGS
            // The joined segment ends where the second one ended.
            this.endingws = secondSegment.endingws;
            //let's remove the not-needed INVISIBLE itags here: instead of Segment.RemoveInvisibleSegParts()
            if (removeInvisibleTags)
            {
                // Keeps inline tags, visible segment parts, and an invisible part only if it is
                // last and at the text end; the first segment's final part, now at the join point
                // inside the text, is dropped.
                Tag[] tmparr = tags.ToArray();
                List<Tag> newTags = new List<Tag>();
                for (int joining = 0; joining != tmparr.Length; joining++)
                {
                    if (tmparr[joining] is ITag)
                    {
                        newTags.Add(tmparr[joining]);
                    }
                    else if (tmparr[joining] is SegmentPart)
                    {
                        SegmentPart sp = tmparr[joining] as SegmentPart;
                        if (sp.HasFollowingObject)
                        {
                            newTags.Add(sp);
                        }
                        else if (sp.pos == Text.Length && joining == tmparr.Length - 1)
                        {
                            newTags.Add(sp);
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Unknown tag type");
                    }
                }
                // Goes through the Tags setter, which clears the caches and words.
                this.Tags = newTags;
            }
            words = null; // as this segment consisted of 2 segments, it is very likely called by filter import(so call ResetTags here!)
            #endregion
			UpdateHash();

			// The invisible-part check runs only when invisible parts were removed; otherwise the
			// first segment's final part still sits inside the text.
			this.CheckSegmentHealth(removeInvisibleTags);

            // translate the subsegmentlookupinfos to the firstpart if necessary
            List<SubSegmentLookupInfo> infos = new List<SubSegmentLookupInfo>();
            // Lookup info objects are shared with secondSegment, so adding splitPos to StartPos
            // changes them there too.
            if (this.subSegmentLookupInfos != null)
                infos.AddRange(this.subSegmentLookupInfos);

            if (secondSegment.subSegmentLookupInfos != null)
            {
                for (int i = 0; i < secondSegment.SubSegmentLookupInfos.Count; i++)
                {
                    SubSegmentLookupInfo ssinfo = secondSegment.subSegmentLookupInfos[i];
                    // The offset is the join point, where the second segment's text begins.
                    ssinfo.StartPos += splitPos;
                    infos.Add(ssinfo);
                }
            }
            this.subSegmentLookupInfos = infos;
        }

        /// <summary>
        /// Markers are removed from val as they are met, so a start marker records its index in the
        /// stripped string and the end marker closes the format: a space, bold start, "ab", bold
        /// end gives Bold Start 1, Length 2 and val " ab". A second start of one type before its
        /// end replaces the first.
        /// </summary>
        public void FillCharFormatsFromIndicatedText(ArrayList formats, ref String val, int prevtextlength)
        {
            CharFormat boldcf = new CharFormat(CharFormatType.Bold);
            CharFormat italicscf = new CharFormat(CharFormatType.Italics);
            CharFormat underlinecf = new CharFormat(CharFormatType.Underline);

            for (int idx = 0; idx < val.Length; idx++)
            {
                switch (val[idx])
                {
                    case BoldStartChar:
                        {
                            boldcf.Start = idx;
                            val = val.Remove(idx, 1);
                            idx--;
                            break;
                        }
                    case BoldEndChar:
                        {
                            boldcf.Length = (idx) - boldcf.Start;
                            val = val.Remove(idx, 1);
                            idx--;

                            formats.Add(boldcf);
                            boldcf = new CharFormat(CharFormatType.Bold);
                            break;
                        }
                    case ItalicStartChar:
                        {
                            italicscf.Start = idx;
                            val = val.Remove(idx, 1);
                            idx--;
                            break;
                        }
                    case ItalicEndChar:
                        {
                            italicscf.Length = idx - italicscf.Start;
                            val = val.Remove(idx, 1);
                            idx--;

                            formats.Add(italicscf);
                            italicscf = new CharFormat(CharFormatType.Italics);
                            break;
                        }
                    case UnderlineStartChar:
                        {
                            underlinecf.Start = idx;
                            val = val.Remove(idx, 1);
                            idx--;
                            break;
                        }
                    case UnderlineEndChar:
                        {
                            underlinecf.Length = idx - underlinecf.Start;
                            val = val.Remove(idx, 1);
                            idx--;

                            formats.Add(underlinecf);
                            underlinecf = new CharFormat(CharFormatType.Underline);
                            break;
                        }
				}
			}
			CharFormat tempCF;
			for (int idx = 0; idx < formats.Count; idx++)
			{
				tempCF = (CharFormat)formats[idx];

				// Every entry in formats is offset, including any already there, so callers pass
				// an empty list; after a 10-character text, Start 1 becomes 11.
				tempCF.Start += prevtextlength;
				formats[idx] = tempCF;
			}
		}

        /// <summary>
        /// Replaces the text between replaceFrom and replaceFrom+replaceLength.
        /// </summary>
        /// <param name="replacement"></param>
        /// <param name="replaceFrom"></param>
        /// <param name="replaceLength"></param>
        /// <param name="matchCase"></param>
        /// <param name="dontSpoilFormatting"></param>
        /// <param name="onlyDoIfSafe"></param>
        /// <param name="formattingSpoiled"></param>
        /// <returns></returns>
        public bool ReplaceInTextWithFormattingAndCasing(
            string replacement, int replaceFrom, int replaceLength, bool matchCase,
            bool dontSpoilFormatting, bool onlyDoIfSafe, out bool formattingSpoiled, bool globalRTL)
        {
            // --- For inserting the old tags at the beginning of the moved text
            List<Tag> toinsert = new List<Tag>();
            // Tags strictly inside the replaced range are remembered so they can be put at the end
            // of the replacement instead of being lost.
            foreach (Tag t in this.tags)
            {
                if (t.pos > replaceFrom && t.pos < replaceFrom + replaceLength)
                {
                    toinsert.Add(t);
                }
            }

            List<CharFormat> letters = new List<CharFormat>();
            foreach (CharFormat cf in this.charFormats)
            {
                // A format counts as lost when its start or last character lies strictly inside
                // the range, excluding the range's last character: replacing 5 characters at 10, a
                // format starting at 12 counts and one starting at 10 does not.
                if ((cf.Start > replaceFrom && cf.Start < replaceFrom + replaceLength - 1) ||
                    (cf.Start + cf.Length - 1 > replaceFrom && cf.Start + cf.Length - 1 < replaceFrom + replaceLength - 1))
                {
                    letters.Add(cf);
                }
            }
            // Any such format or inner tag means the replacement changes formatting.
            bool formattingLost = letters.Count > 0 || toinsert.Count > 0;

            // Only when the caller asks both not to spoil formatting and to act only if safe does
            // the method refuse, returning false with formattingSpoiled false.
            if (dontSpoilFormatting && onlyDoIfSafe && formattingLost)
            {
                formattingSpoiled = false;
                return false;
            }

            Boolean isStartingBold = true;
            Boolean isStartingItalic = true;
            Boolean isStartingUnderlined = true;

            Boolean isEndingBold = true;
            Boolean isEndingItalic = true;
            Boolean isEndingUnderlined = true;

            // Words are needed to find the word holding replaceFrom.
            BuildWords();

            int startOfWord = -1;
            int endOfWord = -1;

            for (int index = 0; index < words.Length; index++)
            {
                Word w = words[index];
                // Word.Start is one-based, so the found word's range is turned into zero-based
                // positions.
                if (w.Start - 1 <= replaceFrom && w.Start - 1 + w.Length - 1 >= replaceFrom)
                {
                    startOfWord = w.Start - 1;
                    endOfWord = w.Start - 1 + w.Length - 1;
                    break;
                }
            }

            // The starting flags stay true only if every replaced character has the format; the
            // ending flags look only at replaced characters inside the found word. The replacement
            // gets a format if either set keeps it, so a zero-length range leaves all flags true
            // and inserts the replacement bold, italic and underlined.
            for (int i = replaceFrom; i < replaceFrom + replaceLength; i++)
            {
                Boolean tmpBold, tmpItalics, tmpUnderline;
                this.GetFormattingAtPos(i, out tmpBold, out tmpItalics, out tmpUnderline);
                isStartingBold = tmpBold && isStartingBold;
                isStartingItalic = tmpItalics && isStartingItalic;
                isStartingUnderlined = tmpUnderline && isStartingUnderlined;

                if (i >= startOfWord && i <= endOfWord)
                {
                    isEndingBold = tmpBold && isEndingBold;
                    isEndingItalic = tmpItalics && isEndingItalic;
                    isEndingUnderlined = tmpUnderline && isEndingUnderlined;
                }
                else if (startOfWord == -1 && endOfWord == -1)
                {
                    // Without a word at replaceFrom, the ending flags cannot vote for any format.
                    isEndingUnderlined = isEndingItalic = isEndingBold = false;
                }
            }

            // replace news
            // CapitalizationHelper
            if (!matchCase)
            {
                // Unless case must match, the replacement takes the old range's capitalization
                // pattern when that pattern is not mixed and differs from the replacement's.
                CapitalizationHelper.Capitalization tmpCapOld =
                    CapitalizationHelper.GetCapitalization(this, replaceFrom, replaceLength);

                CapitalizationHelper.Capitalization newCap =
                    CapitalizationHelper.GetCapitalization(replacement);

                if (tmpCapOld != CapitalizationHelper.Capitalization.MiXEdCapS)
                    if (newCap != tmpCapOld)
                        replacement = CapitalizationHelper.Format(replacement, tmpCapOld);

            }

            // Tags are set aside so RemoveString and InsertString work on an empty list and
            // neither delete nor shift them; each is re-added below at its computed position.
            List<Tag> tempTags = new List<Tag>(this.tags);
            this.tags = new List<Tag>();
            // We delete and reinsert, and manage the tags like this:
            // The List toinsert holds the tags we want to have
            // RemoveString() deletes them
            // At reinserting, we set the tag pos to the begin of the inserted string

            this.RemoveString(replaceFrom, replaceLength);
            this.InsertString(replaceFrom, replacement,
                (isStartingBold || isEndingBold), (isStartingItalic || isEndingItalic),
                (isStartingUnderlined || isEndingUnderlined));

            // Insert removed tags here
            foreach (Tag t in tempTags)
            {
                // Tags outside the range keep their place, moving by the length difference if at
                // or after the range end; inner tags go to the end of the replacement. Replacing 3
                // characters at 5 with 5 moves tags at 6 and 8 to 10 and a tag at 12 to 14, so
                // order is kept.
                if (!toinsert.Contains(t))
                {
                    if (t.pos >= replaceFrom + replaceLength)
                        t.pos += (replacement.Length - replaceLength);
                    this.AddTag(t);
                }
                else
                {
                    t.pos = replaceFrom + replacement.Length;
                    this.AddTag(t);
                }
            }


            formattingSpoiled = formattingLost;
            words = null;

            // translate the subsegmentinformations:
            if (this.subSegmentLookupInfos != null)
            {
                for (int idx = 0; idx < this.subSegmentLookupInfos.Count; idx++)
                {
                    // Infos that touch replaceFrom are dropped; later ones move by the length
                    // difference.
                    if (this.subSegmentLookupInfos[idx].StartPos <= replaceFrom && this.subSegmentLookupInfos[idx].StartPos + this.subSegmentLookupInfos[idx].Length >= replaceFrom)
                    {
                        this.subSegmentLookupInfos.RemoveAt(idx);
                        idx--;
                        continue;
                    }

                    if (this.subSegmentLookupInfos[idx].StartPos > replaceFrom)
                        this.subSegmentLookupInfos[idx].StartPos += replacement.Length - replaceLength;
                }
            }

            // Runs are recomputed from the bidirectional algorithm rather than adjusted, then the
            // health check runs.
            this.rebuildRTLRuns(globalRTL);
            this.CheckSegmentHealth(true);

            return true;
        }

        private void rebuildRTLRuns(bool globalRTL)
        {
            // One embedding level per character; an odd level means right-to-left.
            byte[] levels = BiDi.BiDiLevels(globalRTL ? (byte)1 : (byte)0, this.Text);
            if (levels.Length > 0)
            {
                List<RightToLeftRun> rec = new List<RightToLeftRun>();
                int previdx = 0;

                // Each maximal run of one level ends where the level changes or at the text end;
                // odd-level runs are stored. Levels [0,1,1,2,0] give one run at 1 of length 2; the
                // level-2 run is left out. If BiDiLevels returns an empty array, the existing runs
                // are kept.
                for (int idx = 1; idx <= levels.Length; idx++)
                {
                    // if it is the last element, or there is a change, we have to finish the last run:
                    if (idx == levels.Length || levels[idx] != levels[idx - 1])
                    {
                        if ((levels[idx - 1] & 1) == 1)
                            rec.Add(new RightToLeftRun(previdx, idx - previdx));

                        previdx = idx;
                    }
                }

                this.rightToLeftRuns = rec.ToArray();
            }
        }

        /// <summary>
        /// Inserts left-to-right or right-to-left marks so the bidirectional algorithm yields the
        /// directions recorded in RightToLeftRuns, then recomputes the runs from the result.
        /// </summary>
        public void AdjustRTL(bool globalRTL)
        {
            // Expected direction per character from the current runs, padded with the global
            // direction at both ends; character k sits at index k + 1.
            List<bool> markers = new List<bool>();

            markers.Add(globalRTL);
            for (int idx = 0; idx < this.Text.Length; idx++)
                markers.Add(false);
            foreach (RightToLeftRun rr in this.RightToLeftRuns)
                for (int counter = 0; counter < rr.Length; counter++)
                    markers[rr.Start + counter + 1] = true;
            markers.Add(globalRTL);


            // The direction the algorithm gives each character, padded the same way.
            byte[] levels = BiDi.BiDiLevels((byte)(globalRTL ? 1 : 0), this.Text);
            bool anyrtl = globalRTL;
            List<bool> markersbyalgo = new List<bool>();
            markersbyalgo.Add(globalRTL);
            for (int idx = 0; idx < this.Text.Length; idx++)
            {
                bool isrtl = (levels[idx] % 2 == 1);
                markersbyalgo.Add(isrtl);
                anyrtl |= isrtl;
            }
            markersbyalgo.Add(globalRTL);

            // If neither the global direction nor the algorithm yields any right-to-left
            // character, no marks are needed.
            if (!anyrtl)
                return; // nothing to do, no RTL where we expected it (if there were RTL, we would expected it).


            // Insert RTL markers where needed:
            // We insert a RTL marker in each position where a run of markers with the same expected RTL directionality
            // has a border so that increasing the length does not help match the modeled segment.
            for (int idx = markers.Count - 1; idx > 0; idx--)
            {
                // Walks backwards so each inserted mark, at text position idx - 1, leaves the
                // positions still to be visited unchanged. A boundary lies between characters idx
                // - 2 and idx - 1, wherever expected or computed direction changes.
                if (markers[idx - 1] != markers[idx] || markersbyalgo[idx - 1] != markersbyalgo[idx])
                {
                    // The old side is the character before the boundary, the new side the one
                    // after; at either text end the global direction stands in for a strong
                    // character.
                    bool oldstrong = (idx - 1 == 0 || BiDi.Strong(this.Text[idx - 2]));
                    bool oldfirstisr = (idx - 1 == 0 ? globalRTL : BiDi.StrongR(this.Text[idx - 2]));
                    bool oldfirstisl = (idx - 1 == 0 ? !globalRTL : BiDi.StrongL(this.Text[idx - 2]));
                    bool newstrong = (idx - 1 == this.Text.Length || BiDi.Strong(this.Text[idx - 1]));
                    bool newfirstisr = (idx - 1 == this.Text.Length ? globalRTL : BiDi.StrongR(this.Text[idx - 1]));
                    bool newfirstisl = (idx - 1 == this.Text.Length ? !globalRTL : BiDi.StrongL(this.Text[idx - 1]));

                    // Expected direction stays the same but the computed one changes: a mark of
                    // the expected direction is added only when neither neighbour is strong.
                    if (markers[idx] == markers[idx - 1])
                    {
                        // In the middle of the current run we need to change the direction. If there is no strong character in neither
                        // the directionality we want to achieve is obvious, but if there are strong characters on either side, we need
                        // a character to force that direction and change the direction back.
                        if (!oldstrong && !newstrong)
                            InsertString(idx - 1, markers[idx] ? "\u200F" : "\u200E", false, false, false);
                    }
                    else if (markers[idx]) // new character should be in Hebrew or Arabic or whatever RTL language we use
                    {
                        // Entering right-to-left text: U+200F (right-to-left mark) is added unless
                        // the next character is strongly right-to-left, and U+200E (left-to-right
                        // mark) unless it is strongly left-to-right. Both go to idx - 1, so when
                        // both are added the U+200E ends up first.
                        if (!newfirstisr)
                            InsertString(idx - 1, "\u200F", false, false, false);
                        if (!newfirstisl)
                            InsertString(idx - 1, "\u200E", false, false, false);
                    }
                    else
                    {
                        // Leaving right-to-left text uses the same test on the character before
                        // the boundary.
                        if (!oldfirstisl)
                            InsertString(idx - 1, "\u200E", false, false, false);
                        if (!oldfirstisr)
                            InsertString(idx - 1, "\u200F", false, false, false);
                    }
                }
            }

            // Let's adapt to the new situation according to our own algorithm (which should be more precise)
            rebuildRTLRuns(globalRTL);
        }

        /// <summary>
        /// Conversion between RTF and non-RTF text indices. Attention: lastTagBefore must be declared outside,
        /// because it is being passed back in the lastTagBeforeIdx parameter. lastTagBefore will be the highest
        /// index in the tags member of this segment that has a position less than or equal to rtfpos (that's
        /// a bit overly cautious, see the use of i in the loop to see what's actually returned).
        /// </summary>
        public int RTFPosiotion2PlainTextPosition(int rtfpos, ref int lastTagBefore)
        {
            // The clipboard form lists letters and other items in display order; every non-letter
            // item before rtfpos lowers the position by one and is counted in changed.
            int changed = 0;
            ClipboardSegment ccs = ClipboardSegment.SegmentToClipboardSegment(this);

            // Positions past the item count are pulled back to the last item; a position equal to
            // the count is kept.
            if (rtfpos > ccs.Items.Count)
                rtfpos = ccs.Items.Count - 1;// -1 to be there

            // The bound i stays at the starting position while rtfpos goes down: items [letter,
            // tag, letter, letter] and rtfpos 3 give 2 with changed 1.
            for (int i = rtfpos, j = 0; j < i; j++)
            {
                if (!(ccs.Items[j] is ClipboardSegmentLetterItem))
                {
                    rtfpos--;
                    changed++;
                }
            }

            // Clamped in case the item list was empty.
            if (rtfpos < 0)
                rtfpos = 0;

            // Walks tags and stops at the first one beyond the plain position; otherwise each
            // inline tag or visible segment part uses up one counted item, and the walk stops when
            // none remain. lastTagBefore is one less than the index where it stopped.
            int idx = -1;
            foreach (Tag t in this.tags)
            {
                idx++;
                if (this.tags[idx].pos > rtfpos)
                    break;

                if (!(t is SegmentPart) || ((SegmentPart)t).HasFollowingObject)
                    if (changed == 0)
                        break;
                    else
                        changed--;
            }

            lastTagBefore = (idx - 1);
            return rtfpos;
        }

        /// <summary>
        /// Convenience overload for users who don't need returned lastTagBefore.
        /// So returns a text index instead of a RTF index.
        /// </summary>
        public int RTFPosiotion2PlainTextPosition(int rtfpos)
        {
            // Discards the tag index.
            int temp = 0;
            return RTFPosiotion2PlainTextPosition(rtfpos, ref temp);
        }

        /// <summary>
        /// Conversion between RTF and non-RTF text indices. Converse of RTFPosiotion2PlainTextPosition.
        /// </summary>
        /// <param name="ptpos">A plain text position.</param>
        /// <returns>The RTF position.</returns>
        public int PlainTextPosition2RTFPosition(int ptpos)
        {
            // Adds one for each visible segment part (the final part excluded) and each inline tag
            // at or before ptpos: an inline tag at 3 maps plain 3 to 4.
            int roffset = 0;
            for (int i2 = 0; i2 < SegmentParts.Length - 1; i2++)
            {
                SegmentPart sp = SegmentParts[i2];
                if (sp.HasFollowingObject && sp.pos <= ptpos)
                    roffset++;
            }
            if (ITags != null)
            {
                foreach (ITag itag in ITags)
                    if (itag.Position <= ptpos)
                        roffset++;
            }
            return ptpos + roffset;
        }

        /// <summary>
        /// Like PlainTextPosition2RTFPosition, but counts only the tags strictly before the position.
        /// </summary>
        public int PlainTextPosition2RTFPosition2(int ptpos)
        {
            // Strictly before: the same tag at 3 leaves plain 3 as 3.
            int roffset = 0;
            for (int i2 = 0; i2 < SegmentParts.Length - 1; i2++)
            {
                SegmentPart sp = SegmentParts[i2];
                if (sp.HasFollowingObject && sp.pos < ptpos)
                    roffset++;
            }
            if (ITags != null)
            {
                foreach (ITag itag in ITags)
                    if (itag.Position < ptpos)
                        roffset++;
            }
            return ptpos + roffset;
        }


        /// <summary>
        /// Finds the start of the word at the given RTF position.
        /// </summary>
        /// <param name="rtfstart">The position in RTF index.</param>
        public int GetWordStart(int rtfstart)
        {
            // The plain position plus one is in the one-based coordinates of Word.Start.
            this.BuildWords();
            int ptpos = this.RTFPosiotion2PlainTextPosition(rtfstart) + 1;
            int wordStart = 0;
            bool lastOne = false;
            foreach (Word w in this.Words)
            {
                // Takes the last word starting at or before the position; if the position lies
                // past that word's end, the next word's start is taken too. For "ab cd" and plain
                // 2, the space, the result is 3, the start of "cd".
                if (lastOne || w.Start <= ptpos)
                {
                    wordStart = w.Start;
                    if (wordStart + w.Length <= ptpos)
                        // will come back again if next one is 'inside' the word...
                        lastOne = true;
                    else
                        lastOne = false;
                }
            }

            // A position after the last word returns the text length; with no words the result is
            // -1.
            if (lastOne)
                return this.Text.Length;

            return wordStart - 1;
        }

        /// <summary>
        /// Finds the end of the word at the given RTF position.
        /// </summary>
        /// <param name="rtfstart">The position in RTF index.</param>
        public int GetWordEnd(int rtfstart)
        {
            // Finds the first word ending at or after the position; if that word starts at or
            // after it, the one-based position itself comes back. For "ab cd" and plain 1 the
            // result is 2, the end of "ab".
            this.BuildWords();
            int ptpos = this.RTFPosiotion2PlainTextPosition(rtfstart) + 1;
            int wordEnd = this.Text.Length + 1;
            foreach (Word w in this.Words)
            {
                if (w.Start + w.Length >= ptpos)
                {
                    if (w.Start >= ptpos)
                        return ptpos;
                    else
                    {
                        wordEnd = w.Start + w.Length;
                        break;
                    }
                }
            }

            return wordEnd - 1;
        }

        #region Debug dumping
        public string DumpSegment()
        {
            ClipboardSegment ccs = ClipboardSegment.SegmentToClipboardSegment(this);
            return ccs.ToString();
        }
        #endregion
        #region Migration between versions
        /// <summary>
        /// A null version counts as the oldest. Before 3.6, formats are normalized and the tags end
        /// in a segment part at the text end; before 4, invisible segment parts are removed and
        /// formats normalized again.
        /// </summary>
        public void MigrateSegment(RentaZoVersion docVersion)
        {
            if (docVersion == null || docVersion.Major < 3 || (docVersion.Major == 3 && docVersion.Minor < 6))
            {
                this.NormalizeCharFormats();
                if (this.tags == null)
                    this.tags = new List<Tag>();
                if (this.tags.Count == 0 || !(this.tags[this.tags.Count - 1] is SegmentPart))
                {
                    SegmentPart sp = new SegmentPart();
                    sp.pos = this.text.Length;
                    this.AddTag(sp);
                }
                this.tags[this.tags.Count - 1].pos = this.text.Length;
            }
            if (docVersion == null || docVersion.Major < 4)
            {
                this.RemoveInvisibleSegParts();
                this.NormalizeCharFormats();
            }

            this.words = null;
        }
        #endregion
        #region Health check
        /// <summary>
        /// Throws IndexOutOfRangeException with a numbered message for the first broken rule: tags
        /// inside the text and in order, the last tag a segment part at the text end, formats and
        /// runs inside the text, non-empty and ordered by Start.
        /// </summary>
        public void CheckSegmentHealth(bool checkInvisibleSegParts)
        {
            // Needs at least one tag; an empty list throws on this index before any numbered
            // message.
            Tag lastTag = tags[0];

            foreach (Tag t in tags)
            {
                if (t.pos < 0 || t.pos > text.Length)
                    throw new IndexOutOfRangeException("SegHealth (50): Tag outside segment text");
                if (t.pos < lastTag.pos)
                    throw new IndexOutOfRangeException("SegHealth (51): Tag ordering: tag before last seen tag");

                // When asked, an invisible segment part is allowed only as the last tag at the
                // text end.
                if (t is SegmentPart && !(t as SegmentPart).HasFollowingObject && checkInvisibleSegParts)
                    if (t.pos != text.Length || t != tags[tags.Count - 1])
                        throw new IndexOutOfRangeException("SegHealth (57): Invisible segpart only allowed as last tag in segment");

                lastTag = t;
            }

            if (!(lastTag is SegmentPart))
                throw new IndexOutOfRangeException("SegHealth (52): Last tag is not a SegmentPart");
            if (lastTag.pos != text.Length)
                throw new IndexOutOfRangeException("SegHealth (53): Final segment part is not at end of segment text");

            // charFormats and rightToLeftRuns must not be null here.
            if (charFormats.Length > 0)
            {
                CharFormat lastCF = charFormats[0];

                foreach (CharFormat cf in charFormats)
                {
                    if (cf.Start < 0 || cf.Start + cf.Length > text.Length || cf.Length == 0)
                        throw new IndexOutOfRangeException("SegHealth (54): CharFormat start or end outside segment text, or zero length");
                    if (cf.Start < lastCF.Start)
                        throw new IndexOutOfRangeException("SegHealth (55): CharFormat ordering: range starts before last seen range");

                    lastCF = cf;
                }
            }

            if (rightToLeftRuns.Length > 0)
            {
                RightToLeftRun lastRTL = rightToLeftRuns[0];

                foreach (RightToLeftRun rtl in rightToLeftRuns)
                {
                    if (rtl.Start < 0 || rtl.Start + rtl.Length > text.Length || rtl.Length == 0)
                        throw new IndexOutOfRangeException("SegHealth (56): RightToLeftRun start or end outside segment text, or zero length");
                    if (rtl.Start < lastRTL.Start)
                        throw new IndexOutOfRangeException("SegHealth (57): RightToLeftRun ordering: range starts before last seen range");

                    lastRTL = rtl;
                }
            }
        }
        #endregion
        #region Korean compatibility
        /// <summary>
        /// Normalize Jamo Characters. Changed: "text" usage.
        /// </summary>
        public void NormalizeJamoCharacters()
        {
            // Works range by range between consecutive tag positions, so syllables never merge
            // across a tag; RemoveString inside shifts later tags, and the next range reads their
            // updated positions.
            for (int idx = 0; idx < tags.Count; idx++)
            {
                normalizeJamoCharacters(idx > 0 ? tags[idx - 1].pos : 0, tags[idx].pos);
            }
            this.words = null;
        }

        private void normalizeJamoCharacters(int stpos, int endpos)
        {
            if (stpos == endpos)
                return;
            // LJamoCurrent is the character before idx, possibly already composed.
            char LJamoCurrent = text[stpos];
            for (int idx = stpos + 1; idx < endpos; idx++)
            {
                char jamoA = text[idx];
                // Check to see if two current characters are L and V
                int LIndex = LJamoCurrent - LBase;
                // A leading consonant followed by a vowel gives an LV syllable: U+1100 and U+1161
                // (indexes 0 and 0) give 0xAC00.
                if (0 <= LIndex && LIndex < LCount)
                {
                    int VIndex = jamoA - VBase;
                    if (0 <= VIndex && VIndex < VCount)
                    {
                        // make syllable of form LV
                        LJamoCurrent = (char)(SBase + (LIndex * VCount + VIndex) * TCount);
                        // The character at idx - 1 is replaced in place, which keeps the length,
                        // then RemoveString drops the absorbed character at idx and shifts
                        // formats, runs and tags; endpos and idx step back to match.
                        text = text.Remove(idx - 1, 1);
                        text = text.Insert(idx - 1, LJamoCurrent.ToString());
                        RemoveString(idx, 1);
                        endpos--;
                        idx--;
                        continue; // discard V
                    }
                }
                //check to see if two current characters are LV and T
                int SIndex = LJamoCurrent - SBase;
                // SIndex divisible by TCount means the syllable has no final consonant yet and can
                // take one.
                if (0 <= SIndex && SIndex < SCount && SIndex % TCount == 0)
                {
                    int TIndex = jamoA - TBase;
                    // TIndex 0 is excluded; 0xAC00 with U+11A8 (TIndex 1) becomes 0xAC01.
                    if (0 < TIndex && TIndex < TCount)
                    {
                        // make syllable of form LVT
                        LJamoCurrent = (char)(LJamoCurrent + TIndex);
                        text = text.Remove(idx - 1, 1);
                        text = text.Insert(idx - 1, LJamoCurrent.ToString());
                        RemoveString(idx, 1);
                        endpos--;
                        idx--;
                        continue; // discard T
                    }
                }
                // No composition: the scan moves on with this character as the new left side.
                LJamoCurrent = jamoA;
            }
            return;
        }
        #endregion

        /// <summary>
        /// Moves tagNumToPos past visible segment parts at splitPos, so a split by tag index keeps
        /// them in the first half; it stops at the first tag that is not such a part.
        /// </summary>
        public void AdjustSplitPos(int splitPos, ref int tagNumToPos)
        {
            if (this.Tags.Count > tagNumToPos)
            {
                while (tagNumToPos < this.Tags.Count && this.Tags[tagNumToPos] is SegmentPart)
                {
                    SegmentPart sp = this.Tags[tagNumToPos] as SegmentPart;
                    if (sp.pos != splitPos || !sp.HasFollowingObject)
                        break;
                    tagNumToPos++;
                }
            }
        }

        #region Compact serialization
        /// <summary>
        /// Field order must match CompactLoad exactly: signature, text, bitmap, then comment,
        /// original, both whitespace strings, tags, formats, context, Id, sequence number, a
        /// placeholder and a length-delimited extended region.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            // starting signature
            buf.WriteByte((byte)0xFF);
            buf.WriteByte((byte)0xFF);


            buf.WriteString(this.text);

            #region bitmap
            // Each set bit tells CompactLoad that the matching optional field follows.
            ushort bitmap = 0;

            if (this.original != null)
                bitmap += 1;
            if (this.enterForcedEnd)
                bitmap += 4;
            if (NoSplitJoinMQ)
                bitmap += 8;
            if (this.Comment != null)
                bitmap += 16;
            // Null whitespace is stored back as an empty string on this segment before being
            // tested.
            if (this.startingws == null)
                this.startingws = "";
            if (this.endingws == null)
                this.endingws = "";
            if (this.startingws != null && this.startingws.Length > 0)
                bitmap += 64;
            if (this.endingws != null && this.endingws.Length > 0)
                bitmap += 128;
            if (this.Context != null)
                bitmap += 256;
            if (this.sequenceNumber >= 0)
                bitmap += CriticalITagCount;
            // maxidlength is 0, so bit 1024 is always set and a zero value is always written after
            // the sequence number.
            int maxidlength = 0; // was maxId, useless
            if (maxidlength >= 0)
                bitmap += 1024;
            // Always set: tells the loader an extended region follows.
            bitmap += 2048;
            // Set when labels are in order; CompactLoad inverts it back into outOfOrderLabels.
            if (!this.outOfOrderLabels)
                bitmap += 4096;
            if (RTLIndication != RTLIndicationOptions.None)
            {
                // What to do with partial marking? We don't define this case, we have no levels:
                if (RTLIndication == RTLIndicationOptions.AllCharactersInText)
                    bitmap += 8192;
                else
                    throw new InvalidOperationException("Forgotten RTLIndicationOptions value");
            }
            if (this.subSegmentLookupInfos != null && this.subSegmentLookupInfos.Count > 0)
                bitmap += 16384;
            #endregion

            // Bits 2 and 32 are never set here, though CompactLoad still reads their data.
            buf.Write2ByteUint(bitmap);

            if (this.Comment != null)
                buf.WriteString(this.Comment);

            if (this.original != null)
                original.CompactSave(buf);

            if ((bitmap & 64) > 0) // startingws
                buf.WriteString(this.startingws);
            if ((bitmap & 128) > 0) // endingws
                buf.WriteString(this.endingws);

            // Each tag is a type byte, 0 for segment part and 1 for inline tag, then the tag's own
            // data.
            buf.Write2ByteUint(this.tags.Count);
            foreach (Tag tag in tags)
            {
                if (tag is SegmentPart)
                    buf.WriteByte(0);
                else if (tag is ITag)
                    buf.WriteByte(1);
                else if (tag is ITag)
                    buf.WriteByte(255);
                tag.CompactSave(buf);
            }

            buf.Write2ByteUint(this.charFormats.Length);
            foreach (CharFormat cf in this.charFormats)
                cf.CompactSave(buf);

            if (this.Context != null)
                buf.WriteString(this.Context);

            // The Id is always written; the sequence number only under bit 512.
            buf.WriteGUID(this.id); // Id (System.Guid)

            if (this.sequenceNumber >= 0)
                buf.Write3ByteUint(this.sequenceNumber);

            if (maxidlength >= 0)
                buf.Write3ByteUint(maxidlength);

            // Extended data: 16-bit length descriptor should separate data.

            int oldpos = buf.StartSkipBytesRegion();
            {
                // Extended data sits in a length-delimited region so a reader that knows fewer
                // fields can still skip to its end; the run count is written even when zero.
                int length = 0;
                if (rightToLeftRuns != null)
                    length = rightToLeftRuns.Length;

                buf.Write2ByteUint(length); // Always write it, otherwise we can't skip it in compact load
                if (rightToLeftRuns != null)
                {
                    foreach (RightToLeftRun rtl in rightToLeftRuns)
                        rtl.CompactSave(buf);
                }

                // The exact reason count is kept, not only the locked flag.
                buf.WriteByte(noSplitJoinCounter);
                if (this.subSegmentLookupInfos != null && this.subSegmentLookupInfos.Count > 0)
                {
                    buf.Write3ByteUint(this.subSegmentLookupInfos.Count);
                    foreach (SubSegmentLookupInfo ssi in this.subSegmentLookupInfos)
                        ssi.CompactSave(buf);
                }
            }
            buf.EndSkipBytesRegion(oldpos);
        }

        /// <summary>
        /// Reads fields in the order CompactSave writes them, accepting either of two header forms
        /// or none, and recomputes the hash at the end.
        /// </summary>
        public void CompactLoad(ByteBuffer buf)
        {
            // testing for the magic number
            if ((buf.PeekByte() == (byte)'M') && (buf.PeekByte(1) == (byte)'Q'))
                buf.ReadUint();
            else if ((buf.PeekByte() == (byte)0xFF) && (buf.PeekByte(1) == (byte)0xFF))
                buf.Read2ByteUint();

            this.text = buf.ReadString();
            // All optional fields are read in the fixed order, each only when its bit is set.
            ushort bitmap = (ushort)buf.Read2ByteUint();
            if ((bitmap & 16) > 0)
                this.Comment = buf.ReadString();
            if ((bitmap & 1) > 0)
            {
                this.original = new Segment();
                this.original.CompactLoad(buf);
            }
            Segment dumpTranslatedSegment;

            // Data under bits 2 and 32 is read and thrown away so the position stays in step with
            // writers that set them.
            if ((bitmap & 2) > 0)
            {
                dumpTranslatedSegment = new Segment();
                dumpTranslatedSegment.CompactLoad(buf);
            }
            this.enterForcedEnd = ((bitmap & 4) > 0);

            int count;

            if ((bitmap & 32) > 0)
            {
                List<Segment> segChainList = new List<Segment>();
                count = buf.Read2ByteUint();
                while (count > 0)
                {
                    count--;
                    Segment x = new Segment();
                    x.CompactLoad(buf);
                    segChainList.Add(x);
                }
            }
            if ((bitmap & 64) > 0)
                this.startingws = buf.ReadString();
            if ((bitmap & 128) > 0)
                this.endingws = buf.ReadString();
            // Tags go through AddTag, so out-of-order data throws; a type byte other than 0 or 1
            // gives no tag object.
            count = buf.Read2ByteUint();
            while (count > 0)
            {
                count--;
                Tag tag;
                byte tagType = buf.ReadByte();
                if (tagType == 0)
                    tag = new SegmentPart();
                else if (tagType == 1)
                    tag = new ITag();
                else
                    tag = null;
                tag.CompactLoad(buf);
                this.AddTag(tag);
            }


            count = buf.Read2ByteUint();
            // The array is allocated first, then each element loads its own data in place.
            this.charFormats = new CharFormat[count];
            int csIdx = 0;
            while (count > 0)
            {
                count--;
                this.charFormats[csIdx++].CompactLoad(buf);
            }
            if ((bitmap & 256) > 0)
                this.Context = buf.ReadString();

            this.id = buf.ReadGUID(); // Id (System.Guid)

            // Without bit 512 the sequence number is reset to unset (-1).
            if ((bitmap & CriticalITagCount) > 0)
                this.sequenceNumber = (int)buf.Read3ByteUint();
            else
                this.sequenceNumber = -1;

            // The placeholder value is read and ignored.
            if ((bitmap & 1024) > 0)
                buf.Read3ByteUint();

            // Stored inverted: bit 4096 set means labels are in order.
            this.outOfOrderLabels = ((bitmap & 4096) == 0);
            if ((bitmap & 8192) != 0)
                this.RTLIndication = RTLIndicationOptions.AllCharactersInText;
            else
                this.RTLIndication = RTLIndicationOptions.None;

            // Extended data

            int after = buf.Position;
            // Without bit 2048 'after' stays at the current position, so none of the extended
            // fields are read and runs are empty.
            if ((bitmap & 2048) > 0)
                after = buf.GetSkipRegionEndPosition();

            #region RTL

            // Fields in the region are read only while data is left before its end, which lets
            // shorter regions load.
            if (after > buf.Position)
            {
                count = buf.Read2ByteUint();
                this.rightToLeftRuns = new RightToLeftRun[count];
                csIdx = 0;
                while (count > 0)
                {
                    count--;
                    this.rightToLeftRuns[csIdx++].CompactLoad(buf);
                }
            }
            else
            {
                this.rightToLeftRuns = new RightToLeftRun[0];
            }
            #endregion
            #region No split/join

            // compatibility with old files
            if (after > buf.Position)
            {
                // The saved count wins; only when it is absent does the old locked flag (bit 8)
                // give one reason.
                noSplitJoinCounter = buf.ReadByte();
                NoSplitJoin = NoSplitJoinMQ;
            }

            else if ((bitmap & 8) > 0)
            {
                AddNoSplitJoinReason();
            }
            #endregion

            #region subsegmentlookupinfo
            // Lookup infos need both remaining region data and bit 16384.
            if (after > buf.Position && (bitmap & 16384) > 0)
            {
                count = (int)buf.Read3ByteUint();
                if (count > 0 && this.subSegmentLookupInfos == null)
                    this.subSegmentLookupInfos = new List<SubSegmentLookupInfo>();
                while (count > 0)
                {
                    SubSegmentLookupInfo ssi = new SubSegmentLookupInfo();
                    ssi.CompactLoad(buf);
                    this.subSegmentLookupInfos.Add(ssi);
                    count--;
                }
            }
            #endregion

            // Any later fields this reader does not know are skipped.
            buf.SkipToEndOfSkipRegion(after);
            // The hash is recomputed from the loaded content, never read from the data.
            this.hash = this.GetHashCode(true, true);
        }

        #endregion

        #region Analyzis
        /// <summary>
        /// Linear search of the fixed tables.
        /// </summary>
        public static bool isPostPunctuation(char ch)
        {
            return Array.IndexOf(postPunct, ch) >= 0;
        }

        public static bool isPrePunctuation(char ch)
        {
            return Array.IndexOf(prePunct, ch) >= 0;
        }

        public static bool isWordDelimiter(char ch)
        {
            return Array.IndexOf(wordDelimiters, ch) >= 0;
        }

        public static bool isWhiteSpace(char ch)
        {
            return Array.IndexOf(whiteSpace, ch) >= 0;
        }

        /// <summary>
        /// True for code points in the listed ranges, including the two ranges starting at LBase
        /// and SBase; initialSplit makes each such character a word of its own.
        /// </summary>
        private static bool isAsianCharacter(char c)
        {
            int code = (int)c;

            if (code >= LBase && code <= 0x11FF) return true;
            if (code >= 0x2E80 && code <= 0x2EFF) return true;
            if (code >= 0x2F00 && code <= 0x2FDF) return true;
            if (code >= 0x2FF0 && code <= 0x2FFF) return true;
            if (code >= 0x3040 && code <= 0x309F) return true;
            if (code >= 0x30A0 && code <= 0x30FF) return true;
            if (code >= 0x3130 && code <= 0x318F) return true;
            if (code >= 0x31C0 && code <= 0x31EF) return true;
            if (code >= 0x31F0 && code <= 0x31FF) return true;
            if (code >= 0x3200 && code <= 0x32FF) return true;
            if (code >= 0x3300 && code <= 0x33FF) return true;
            if (code >= 0x3400 && code <= 0x4DBF) return true;
            if (code >= 0x4DC0 && code <= 0x4DFF) return true;
            if (code >= 0x4E00 && code <= 0x9FFF) return true;
            if (code >= 0xA000 && code <= 0xA48F) return true;
            if (code >= 0xA490 && code <= 0xA4CF) return true;

            if (code >= 0xA700 && code <= 0xA71F) return true;

            if (code >= SBase && code <= 0xD7AF) return true;

            if (code >= 0xF900 && code <= 0xFAFF) return true;
            if (code >= 0xFF61 && code <= 0xFF64) return true;
            if (code >= 0xFF65 && code <= 0xFF9F) return true;
            if (code >= 0xFFA0 && code <= 0xFFDC) return true;

            return false;
        }

        /// <summary>
        /// Builds only when no cached words exist; the result lacks the number and entity passes.
        /// </summary>
        public void BuildWords()
        {
            if (words == null)
                buildWords();
        }

        /// <remarks>
        /// Called in many chained passes to find WDtype objects.
        /// </remarks>
        public void BuildWordsForTM()
        {
            // Order matters: number splitting changes word boundaries before multi-word matching
            // merges words; fillMWEntities then builds EntityWordInfos with one entry per final
            // word, which doEntities requires.
            this.words = null;
            buildWords();
            splitFromNumbers();
            List<RecognizedEntity> entities = doMultiWordEntities();
            this.fillMWEntities(entities);
            doEntities();
        }

        private void buildWords()
        {
            // Empty or null text gives an empty array.
            if (this.text == "" || this.text == null)
            {
                words = new Word[0];
                return;
            }

            // Whitespace, tag and Asian-character splitting first, then punctuation.
            List<Word> tmpResult1 = initialSplit();
            List<Word> tmpResult2 = splitByPunct(tmpResult1);

            words = tmpResult2.ToArray();
        }

        private List<Word> splitByPunct(List<Word> wordList)
        {
            List<Word> tmpResult = new List<Word>();

            for (int i = 0; i < wordList.Count; i++)
            {
                Word r = wordList[i];
                // Asian words are one character long and pass through unchanged.
                if (r.Asian)
                {
                    tmpResult.Add(r);
                    continue;
                }

                string s = text.Substring(r.Start - 1, r.Length);
                int ppcnt = 0;
                int tpcnt = 0;

                for (int j = 0; j < s.Length; j++)
                {
                    // Leading pre-punctuation characters each become a one-character punctuation
                    // Word; the scan stops at the first other character, or at a hyphen before a
                    // digit.
                    if (!isPrePunctuation(s[j]) ||
                        (s.Length > j + 1 && s[j] == '-' && s[j + 1] >= '0' && s[j + 1] <= '9'))// this is for negative numbers
                        break;
                    Word punctuation = new Word();
                    punctuation.Start = r.Start + j;
                    punctuation.Length = 1;
                    punctuation.Punctuation = true;
                    tmpResult.Add(punctuation);
                    ppcnt++;
                }

                List<Word> tpList = new List<Word>();

                // Trailing punctuation is gathered from the end, never into the leading
                // punctuation, and added later in reverse to restore text order.
                for (int j = s.Length - 1; j >= ppcnt; j--)
                {
                    if (!isPostPunctuation(s[j]))
                        break;
                    Word punctuation = new Word();
                    punctuation.Start = r.Start + j;
                    punctuation.Length = 1;
                    punctuation.Punctuation = true;
                    tpList.Add(punctuation);
                    tpcnt++;
                }

                // The token shrinks to its middle part; it may become empty when it was all
                // punctuation.
                r.Start += ppcnt;
                r.Length -= ppcnt;
                r.Length -= tpcnt;


                // general punctuation here

                if (r.Length > 0)
                {
                    // The middle is split again at word delimiters; "(well—yes)." gives "(",
                    // "well", "—", "yes", ")" and ".". Word is a struct, so each Add stores a copy
                    // and reusing temp afterwards is safe.
                    Word temp = new Word();
                    temp.Start = r.Start;
                    temp.Length = 0;
                    temp.Punctuation = false;

                    for (int j = r.Start; j < r.Start + r.Length; j++)
                    {
                        // Word positions are one-based, hence j - 1 into text.
                        if (!isWordDelimiter(text[j - 1]))
                        {
                            temp.Length++;
                        }
                        else
                        {
                            if (temp.Length != 0)
                                tmpResult.Add(temp);

                            temp.Start = j;
                            temp.Length = 1;
                            temp.Punctuation = true;
                            tmpResult.Add(temp);

                            temp.Start = j + 1;
                            temp.Length = 0;
                            temp.Punctuation = false;
                        }
                    }
                    if (temp.Length != 0)
                        tmpResult.Add(temp);
                }

                for (int j = tpList.Count - 1; j >= 0; j--)
                {
                    tmpResult.Add(tpList[j]);
                }
            }

            return tmpResult;
        }

        /// <remarks>
        /// Starting pos in <see cref="Word"/> objects is 1 based, so first character in this.Text
        /// has position 1.
        /// </remarks>
        private List<Word> initialSplit()
        {
            // Text is cut at each tag position, each piece split by whitespace, then every Asian
            // character becomes its own word; when tags exist, text after the last tag is never
            // split, which the final segment part at the text end covers.
            List<Word> tmpResult = new List<Word>();
            int prev = 0;
            if (tags != null && tags.Count > 0)
            {
                for (int i = 0; i <= tags.Count - 1; i++)
                {
                    int pos = tags[i].pos;
                    // Tags at the same position as the previous one, or beyond the text, add no
                    // new piece.
                    if (pos <= prev || pos > text.Length)
                        continue;

                    foreach (Word r in splitByWS(text.Substring(prev, pos - prev), prev))
                    {
                        Word temp = new Word();
                        temp.Start = r.Start;
                        temp.Length = 0;
                        temp.Punctuation = false;
                        temp.Asian = false;

                        // A word of a, b, an Asian character X and c yields "ab", "X" marked
                        // Asian, and "c".
                        for (int j = r.Start; j < r.Start + r.Length; j++)
                        {
                            if (!isAsianCharacter(text[j - 1]))
                                temp.Length++;
                            else
                            {
                                if (temp.Length != 0)
                                {
                                    temp.Asian = false;
                                    tmpResult.Add(temp);
                                }
                                temp.Start = j;
                                temp.Length = 1;
                                temp.Punctuation = false;
                                temp.Asian = true;
                                tmpResult.Add(temp);

                                temp.Start = j + 1;
                                temp.Length = 0;
                                temp.Punctuation = false;
                                temp.Asian = false;
                            }
                        }
                        tmpResult.Add(temp);
                    }

                    prev = pos;
                }
            }
            else
            {
                // Without tags the whole text is split by whitespace only.
                tmpResult = new List<Word>(splitByWS(text, 0));
            }

            // RTL calculation
            if (rightToLeftRuns != null && rightToLeftRuns.Length > 0)
            {
                // With right-to-left runs, words are further cut wherever the direction changes
                // between characters.
                bool tmpdirect;
                bool current;
                // Direction lookups take zero-based positions, while i below is one-based.
                getTextDirectionAtPos(0, out current);
                List<Word> result = new List<Word>(tmpResult);

                tmpResult = new List<Word>();
                Word word = new Word();
                word.Length = 0;
                foreach (Word plainword in result)
                {
                    int start = plainword.Start;

                    for (int i = plainword.Start; i < plainword.Start + plainword.Length; i++)
                    {
                        this.getTextDirectionAtPos(i - 1, out tmpdirect);
                        // Same direction extends the current piece; a change stores it and starts
                        // a new one at i.
                        if (tmpdirect == current)
                        {
                            word.Length++;
                        }
                        else
                        {
                            word.Asian = plainword.Asian;
                            word.Punctuation = plainword.Punctuation;
                            word.RightToLeft = current;
                            word.Start = start;
                            tmpResult.Add(word);
                            word = new Word();
                            word.Length = 1;
                            start = i;
                            current = tmpdirect;
                        }
                    }

                    if (word.Length > 0)
                    {
                        word.Asian = plainword.Asian;
                        word.Punctuation = plainword.Punctuation;
                        word.RightToLeft = current;
                        word.Start = start;
                        tmpResult.Add(word);
                        word = new Word();
                        word.Length = 0;
                    }
                }
            }
            return tmpResult;
        }

        private Word[] splitByWS(String subText, int prev)
        {
            List<Word> l = new List<Word>();
            int count = 0;
            Word temp = new Word();

            // Starts are one-based and offset by where the piece begins in the text.
            temp.Start = 1 + prev;
            bool isChar = true;

            // makes the first character istws, so it's not added
            if (subText.Length > 0)
            {
                char testChar = subText[0];

                // Only a tab or space at the very start switches to whitespace mode here.
                if (testChar == '\x09' || testChar == ' ')
                    isChar = false;
            }

            // Two-state scan: word mode counts characters until whitespace ends the word;
            // whitespace mode waits for the next character to start one.
            for (int i = 0; i < subText.Length; i++)
            {
                if (isChar)
                {
                    if (isWhiteSpace(subText[i]))
                    {
                        // Finish characters
                        temp.Length = count;
                        l.Add(temp);

                        temp = new Word();

                        temp.Punctuation = false;

                        count = 0;
                        isChar = false;
                    }
                    else
                    {
                        count++;
                    }
                }
                else
                {
                    // Whitespace
                    if (!isWhiteSpace(subText[i]))
                    {
                        count = 1;
                        temp.Start = i + 1 + prev;
                        isChar = true;
                    }
                }
            }

            // A word running to the end of the piece is added here.
            if (isChar)
            {
                temp.Length = count;
                l.Add(temp);
            }

            return l.ToArray();
        }

        /// <summary>
        /// Right-to-left if any run covers the zero-based position.
        /// </summary>
        private void getTextDirectionAtPos(int pos, out bool rtl)
        {
            rtl = false;
            foreach (RightToLeftRun cf in rightToLeftRuns)
            {
                if (cf.Start <= pos && cf.Start + cf.Length > pos)
                {
                    rtl = true;
                    break;
                }
            }
        }

        /// <summary>
        /// A tag-free stretch of text, trimmed; StartPos is where the trimmed text begins in Text.
        /// </summary>
        private class NoTagRange
        {
            public readonly int StartPos;
            public readonly string RangeText;

            public NoTagRange(int startPos, string rangeText)
            {
                this.StartPos = startPos;
                this.RangeText = rangeText;
            }
        }


        /// <summary>
        /// Start and Length are in the one-based Word coordinates of the merged word.
        /// </summary>
        private class RecognizedEntity
        {
            public readonly int Start;
            public readonly int Length;
            public readonly uint Type;

            public RecognizedEntity(int start, int length, uint wt)
            {
                this.Start = start;
                this.Length = length;
                this.Type = wt;
            }
        }

        /// <summary>
        /// A four-digit first group with two shorter ones is a date when the year is 1800–2100,
        /// both other parts are positive, and one is at most 31 while the other is at most 12:
        /// "2021/03/15" gives DateSlash422, "2021/13/13" ThreeSlashGeneral.
        /// </summary>
        private uint checkIfDate(string g1, string g2, string g3, bool dash)
        {
            if (g1.Length == 4 && g2.Length <= 2 && g3.Length <= 2)
            {
                int year = int.Parse(halfDigit(g1));
                int firstnum = int.Parse(halfDigit(g2));
                int secondnum = int.Parse(halfDigit(g3));
                // h-h-h
                if (year >= 1800 && year <= 2100 && firstnum > 0 && secondnum > 0)
                    // h-d-d or h-d-m
                    if ((firstnum <= 31 && secondnum <= 12) || (firstnum <= 12 && secondnum <= 31))
                        if (!dash)
                            return EntityWordTypes.DateSlash422 + EntityWordTypes.ClsStructuredNumeric;
                        else
                            return EntityWordTypes.DateDash422 + EntityWordTypes.ClsStructuredNumeric;

                if (!dash)
                    return EntityWordTypes.ThreeSlashGeneral + EntityWordTypes.ClsStructuredNumeric;
                else
                    return EntityWordTypes.ThreeDashGeneral + EntityWordTypes.ClsStructuredNumeric;
            }
            else if (g1.Length == 2 && g2.Length <= 2 && g3.Length <= 4)
            {
                // A two-digit first group and a year last: "15-03-2021" gives DateDash224. Other
                // shapes give ThreeDashGeneral.
                int firstnum = int.Parse(halfDigit(g1));
                int secondnum = int.Parse(halfDigit(g2));
                int year = int.Parse(halfDigit(g3));
                // d-d-h or m-d-h
                if (year >= 1800 && year <= 2100 && firstnum > 0 && secondnum > 0)
                    // h-d-d or h-d-m
                    if ((firstnum <= 31 && secondnum <= 12) || (firstnum <= 12 && secondnum <= 31))
                        if (!dash)
                            return EntityWordTypes.DateSlash224 + EntityWordTypes.ClsStructuredNumeric;
                        else
                            return EntityWordTypes.DateDash224 + EntityWordTypes.ClsStructuredNumeric;

                return EntityWordTypes.ThreeDashGeneral + EntityWordTypes.ClsStructuredNumeric;
            }
            else
                return EntityWordTypes.ThreeDashGeneral + EntityWordTypes.ClsStructuredNumeric;
        }

        private static string halfDigit(string str)
        {
            // Returns the input unchanged unless a decimal digit outside ASCII appears.
            bool hasWideDigit = false;
            foreach (char c in str)
            {
                int ic = c;
                if (char.IsDigit(c) && (ic < '0' || ic > '9'))
                {
                    hasWideDigit = true;
                    break;
                }
            }
            if (!hasWideDigit)
                return str;

            StringBuilder result = new StringBuilder(str);
            for (int i = 0; i != result.Length; i++)
            {
                int ic = result[i];
                if (char.IsDigit(result[i]) && (ic < '0' || ic > '9'))
                {
                    // Other decimal digits, such as full-width U+FF10..U+FF19, map to ASCII
                    // '0'..'9' (48..57); for example U+FF13 becomes 51, '3'. int.Parse then gets
                    // plain digits.
                    ic = (int)char.GetNumericValue(result[i]) + 48;
                    result[i] = (char)ic;
                }
            }
            return result.ToString();
        }

        /// <remarks>
        /// Fills <see cref="EntityWordInfos"/> object: we have to find "d-d-d" and company
        /// (designed for English, of course) here.
        /// </remarks>
        private void doEntities()
        {
            // Only words still at None are classified; EntityWordInfos must already have one entry
            // per word, as fillMWEntities leaves it.
            for (int i = 0; i != this.words.Length; i++)
            {
                if (this.EntityWordInfos[i] == EntityWordTypes.None)
                {
                    Word w = this.words[i];
                    // Punctuation and Asian words are never classified.
                    if (!w.Punctuation && !w.Asian)
                    {
                        string ws = text.Substring(w.Start - 1, w.Length);

                        if (reSimple1.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.Simple1 + EntityWordTypes.ClsRealNumeric;
                        else if (reSimple2.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.Simple2 + EntityWordTypes.ClsRealNumeric;
                        else if (reSimple3.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.Simple3 + EntityWordTypes.ClsRealNumeric;
                        else if (reSimple4.Match(ws).Length != 0)
                        {
                            // Four digits in 1800–2100 count as a year, others as Simple4: "1999"
                            // is Year, "4711" Simple4.
                            string halfNum = halfDigit(ws);
                            int yearNum = int.Parse(halfNum);
                            if (yearNum < 1800 || yearNum > 2100)
                                EntityWordInfos[i] = EntityWordTypes.Simple4 + EntityWordTypes.ClsRealNumeric;
                            else
                                EntityWordInfos[i] = EntityWordTypes.Year + EntityWordTypes.ClsRealNumeric;
                        }
                        else if (reSimpleLong.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.SimpleLong + EntityWordTypes.ClsRealNumeric;
                        else if (reFractionDot.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.FractionDot + EntityWordTypes.ClsRealNumeric;
                        else if (reFractionComma.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.FractionComma + EntityWordTypes.ClsRealNumeric;
                        else if (reSimplePairColon.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.SimplePairColon + EntityWordTypes.ClsStructuredNumeric;
                        else if (reSimplePairDash.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.SimplePairDash + EntityWordTypes.ClsStructuredNumeric;
                        else if (reSimplePairSlash.Match(ws).Length != 0)
                            EntityWordInfos[i] = EntityWordTypes.SimplePairSlash + EntityWordTypes.ClsStructuredNumeric;
                        else
                        {
                            Match m;
                            if ((m = reThreeDash.Match(ws)).Length != 0)
                            {
                                string g1 = m.Groups[1].Value;
                                string g2 = m.Groups[2].Value;
                                string g3 = m.Groups[3].Value;
                                EntityWordInfos[i] = checkIfDate(g1, g2, g3, true);
                            }
                            else if ((m = reThreeSlash.Match(ws)).Length != 0)
                            {
                                string g1 = m.Groups[1].Value;
                                string g2 = m.Groups[2].Value;
                                string g3 = m.Groups[3].Value;
                                EntityWordInfos[i] = checkIfDate(g1, g2, g3, false);
                            }
                            else if ((m = reThreeDot.Match(ws)).Length != 0)
                            {
                                string g1 = m.Groups[1].Value;
                                string g2 = m.Groups[2].Value;
                                string g3 = m.Groups[3].Value;
                                uint dateType = checkIfDate(g1, g2, g3, false);
                                // Three dot-separated groups become DateDot only when they form a
                                // date; otherwise the word stays None and later checks may take
                                // it, as reMultiDotChapter1 takes "1.2.3".
                                if (dateType == EntityWordTypes.DateSlash422 + EntityWordTypes.ClsStructuredNumeric)
                                    EntityWordInfos[i] = EntityWordTypes.DateDot422 + EntityWordTypes.ClsStructuredNumeric;
                                else if (dateType == EntityWordTypes.DateSlash224 + EntityWordTypes.ClsStructuredNumeric)
                                    EntityWordInfos[i] = EntityWordTypes.DateDot224 + EntityWordTypes.ClsStructuredNumeric;
                            }
                        }

                        // The second chain runs only when the first left the word unclassified.
                        if (EntityWordInfos[i] == EntityWordTypes.None)
                        {
                            if (reMinusSimple.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.MinusSimple + EntityWordTypes.ClsRealNumeric;
                            else if (reMinusFractionDot.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.MinusFractionDot + EntityWordTypes.ClsRealNumeric;
                            else if (reMinusFractionComma.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.MinusFractionComma + EntityWordTypes.ClsRealNumeric;
                            else if (rePlusSimple.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.PlusSimple + EntityWordTypes.ClsRealNumeric;
                            else if (rePlusFractionDot.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.PlusFractionDot + EntityWordTypes.ClsRealNumeric;
                            else if (rePlusFractionComma.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.PlusFractionComma + EntityWordTypes.ClsRealNumeric;
                            else if (reMultiDotChapter1.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.MultiDotChapter + EntityWordTypes.ClsNumericCode;
                            else if (reMultiDotChapter2.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.MultiDotChapter + EntityWordTypes.ClsNumericCode;
                            else if (reDigitsLetter.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.DigitsLetter + EntityWordTypes.ClsNumericCode;
                            else if (reULettersDigits.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.ULettersDigits + EntityWordTypes.ClsNumericCode;
                            else if (reMonster1.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.Monster1 + EntityWordTypes.ClsMonster;
                            else if (reMonster2.Match(ws).Length != 0)
                                EntityWordInfos[i] = EntityWordTypes.Monster2 + EntityWordTypes.ClsMonster;
                            else
                            {
                                // Last resort: four or more non-letters, or more non-letters than
                                // letters, marks the word Monster3; "a123" qualifies, "ab12" does
                                // not.
                                int numCount = 0;
                                int letCount = 0;
                                foreach (char c in ws)
                                {
                                    if (Char.IsLetter(c))
                                        letCount++;
                                    else
                                        numCount++;
                                }
                                if (numCount >= 4 || numCount > letCount)
                                    EntityWordInfos[i] = EntityWordTypes.Monster3 + EntityWordTypes.ClsMonster;
                            }
                        }
                    }
                }
            }
        }

        private void fillMWEntities(List<RecognizedEntity> rectities)
        {
            // One entry per word, None by default; a word equal in start and length to a
            // recognized entity takes its type and stops counting as punctuation.
            this.EntityWordInfos = new List<uint>(this.words.Length);

            for (int i = 0; i != this.words.Length; i++)
            {
                this.EntityWordInfos.Add(EntityWordTypes.None);
                foreach (RecognizedEntity re in rectities)
                {
                    if (re.Start == this.words[i].Start && re.Length == this.words[i].Length)
                    {
                        EntityWordInfos[i] = re.Type;
                        this.words[i].Punctuation = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Needs one word starting exactly at start and one ending exactly at start + length, else
        /// both results are -1; with words at 0–2 and 3–6, start 0 and length 6 give 0 and 1. The
        /// loop stops once a word lies beyond the position still missing.
        /// </summary>
        private void findWords(int start, int length, List<Word> wdList, out int wdPosFirst, out int wdPosLast)
        {
            bool fw = false;
            bool lw = false;
            wdPosFirst = wdPosLast = -1;
            int i;
            for (i = 0; i != wdList.Count; i++)
            {
                if (wdList[i].Start - 1 == start)
                {
                    wdPosFirst = i;
                    fw = true;
                }
                if (wdList[i].Start - 1 + wdList[i].Length == start + length)
                {
                    wdPosLast = i;
                    lw = true;
                }
                if ((!fw && wdList[i].Start - 1 > start && !fw) || (!lw && wdList[i].Start - 1 + wdList[i].Length > start + length))
                    break;
            }
            if (!fw || !lw)
                wdPosFirst = wdPosLast = -1;
        }

        /// <summary>
        /// Runs the pattern over the range text, maps each match into text positions, and merges
        /// the words it covers exactly into one word recorded as an entity.
        /// </summary>
        private void matchEntity(NoTagRange ntr, Regex re, uint ewt, List<Word> newWords, List<RecognizedEntity> rectities)
        {
            MatchCollection mc = re.Matches(ntr.RangeText);
            foreach (Match m in mc)
            {
                int first;
                int last;
                findWords(m.Index + ntr.StartPos, m.Length, newWords, out first, out last);

                if (first != -1)
                {
                    // Each pass reads the word just after first, because removing it moves the
                    // next one into that slot; "1", "234" and "567" merge into one word.
                    int totLen = newWords[first].Start + newWords[first].Length;
                    for (int loop = first + 1; loop <= last; loop++)
                    {
                        totLen = newWords[first + 1].Start + newWords[first + 1].Length;
                        newWords.RemoveAt(first + 1);
                    }
                    Word fw = newWords[first];
                    fw.Length = totLen - newWords[first].Start;
                    newWords[first] = fw;

                    rectities.Add(new RecognizedEntity(fw.Start, fw.Length, ewt));
                }
            }
        }

        /// <remarks>
        /// From the texts of the <see cref="Word"/> objects in the <see cref="text"/> object member, it finds
        /// "blah blah", with a single space between the words, e-mail addresses etc.
        /// The results are referenced in the returned list.
        /// </remarks>
        private List<RecognizedEntity> doMultiWordEntities()
        {
            // Entities are searched only inside tag-free stretches, so a match never spans a tag;
            // empty text gives no entities and leaves words as they are.
            List<RecognizedEntity> rectities = new List<RecognizedEntity>();
            if (text.Length == 0)
                return rectities;

            // Add the no tag ranges
            List<NoTagRange> ranges = new List<NoTagRange>();

            int startPos = 0;
            foreach (Tag t in tags)
            {
                if (t.pos > startPos)
                {
                    string rangeText = text.Substring(startPos, t.pos - startPos);
                    // Leading trimmed characters move the range's StartPos forward so match
                    // indexes still map to Text.
                    int trimOffset = rangeText.Length;
                    rangeText = rangeText.TrimStart();
                    trimOffset -= rangeText.Length;
                    rangeText = rangeText.TrimEnd();
                    if (!string.IsNullOrEmpty(rangeText))
                        ranges.Add(new NoTagRange(startPos + trimOffset, rangeText));

                    startPos = t.pos;
                }
            }

            // Text after the last tag forms the final stretch.
            if (startPos != text.Length)
            {
                String rangeText = text.Substring(startPos, text.Length - startPos);
                int trimOffset = rangeText.Length;
                rangeText = rangeText.TrimStart();
                trimOffset -= rangeText.Length;
                rangeText = rangeText.TrimEnd();
                if (!string.IsNullOrEmpty(rangeText))
                    ranges.Add(new NoTagRange(startPos + trimOffset, rangeText));
            }

            // Make the new word list
            List<Word> newWords = new List<Word>(this.words.Length);
            foreach (Word w in this.words)
                newWords.Add(w);

            // Match all single entity patterns in all the ranges
            foreach (NoTagRange ntr in ranges)
            {
                // URLs and e-mail addresses come first, then numbers from the most digit groups
                // down. Once a 4-part number is merged, a 3-part match inside it cannot align with
                // word ends, so findWords rejects it.
                matchEntity(ntr, reURL1, EntityWordTypes.URL + EntityWordTypes.ClsIdentifier, newWords, rectities);
                matchEntity(ntr, reEmail, EntityWordTypes.Email + EntityWordTypes.ClsIdentifier, newWords, rectities);
                matchEntity(ntr, reNumber4Parts, EntityWordTypes.LongSimple4Parts + EntityWordTypes.ClsRealNumeric, newWords, rectities);
                matchEntity(ntr, reNumber3Parts, EntityWordTypes.LongSimple3Parts + EntityWordTypes.ClsRealNumeric, newWords, rectities);
                matchEntity(ntr, reNumber2Parts, EntityWordTypes.LongSimple2Parts + EntityWordTypes.ClsRealNumeric, newWords, rectities);
            }

            this.words = newWords.ToArray();
            return rectities;
        }

        /// <summary>
        /// Splits w into its first Length - toSplitRight characters and the rest, both plain
        /// left-to-right words: "25kg" at Start 1 with 2 to split gives (1, 2) and (3, 2).
        /// </summary>
        private void splitNumberRight(Word w, int toSplitRight, List<Word> newWords)
        {
            Word r;

            r.Start = w.Start;
            r.RightToLeft = false;
            r.Punctuation = false;
            r.Asian = false;

            // What remains of the word
            r.Length = w.Length - toSplitRight;
            newWords.Add(r);

            // The rest
            r.Start += r.Length;
            r.Length = toSplitRight;
            newWords.Add(r);
        }

        /// <summary>
        /// Each non-punctuation, non-Asian word is tested against the patterns in order, and only
        /// the first match splits it.
        /// </summary>
        private void splitFromNumbers()
        {
            List<Word> newWords = new List<Word>();

            foreach (Word w in this.words)
            {
                if (w.Asian || w.Punctuation)
                {
                    newWords.Add(w);
                    continue;
                }

                Match m;
                string ws = this.text.Substring(w.Start - 1, w.Length);

                // 100$
                if ((m = reNumberRight.Match(ws)).Length != 0)
                {
                    // The unit in group 2 is split off the end.
                    splitNumberRight(w, (m.Groups[2]).Length, newWords);
                    continue;
                }
                // 2-edik
                if ((m = reNumberAffix.Match(ws)).Length != 0)
                {
                    this.splitNumberRight(w, m.Groups[2].Length, newWords);
                    continue;
                }
                // $1000
                if ((m = reLeftSymbol1.Match(ws)).Length != 0)
                {
                    // $ and anything is being considered.
                    splitNumberRight(w, w.Length - 1, newWords);
                    continue;
                }
                // <=50
                if ((m = reLeftSymbol2.Match(ws)).Length != 0)
                {
                    // Two-character operators are split off the front.
                    splitNumberRight(w, w.Length - 2, newWords);
                    continue;
                }
                // Tel.1234
                if ((m = reLeftAbbrev.Match(ws)).Length != 0)
                {
                    // "Tel.1234" becomes "Tel", "." marked punctuation, and "1234", of lengths 3,
                    // 1 and 4.
                    Word word;

                    word.RightToLeft = false;
                    word.Punctuation = false;
                    word.Asian = false;

                    word.Start = w.Start;
                    word.Length = (m.Groups[1]).Length;
                    newWords.Add(word);

                    word.Punctuation = true;
                    word.Start = w.Start + word.Length;
                    word.Length = 1;
                    newWords.Add(word);

                    word.Punctuation = false;
                    word.Start = word.Start + word.Length;
                    word.Length = w.Length - m.Groups[1].Length - 1;
                    newWords.Add(word);
                    continue;
                }

                newWords.Add(w);
            }

            this.words = newWords.ToArray();
        }
        #endregion
        #region Adding and removing text

        #region Regular expressions
        // Email (does not include .museum or .jectivex domains)
        public static Regex reEmail = new Regex(@"([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)");

        // URLs (http)
        public static Regex reURL1 = new Regex(@"(https?://|ftp://|www\.)[^ ]+");

        // Numbers with space-separated digit groups
        public static Regex reNumber4Parts = new Regex(@"\d{1,3} \d{3} \d{3} \d{3}");
        /// <summary>
        /// Unanchored and used with Matches over each tag-free range, so the digit groups must be
        /// separated by single spaces.
        /// </summary>
        public static Regex reNumber3Parts = new Regex(@"\d{1,3} \d{3} \d{3}");
        public static Regex reNumber2Parts = new Regex(@"\d{1,3} \d{3}");
        #endregion

		/// <summary>
		/// Inserts a string into the segment text.
		/// </summary>
		/// <param name="insertionpoz"></param>
		/// <param name="str"></param>
		/// <param name="bold"></param>
		/// <param name="italic"></param>
		/// <param name="underline"></param>
		/// <remarks>Doesn't handle lastTagsBeforeIdx parameter!</remarks>
        public void InsertString(int insertionpoz, string str, bool bold, bool italic, bool underline)
        {
            // The caller must pass a position within the text; no bounds check is made.
            this.text = this.text.Substring(0, insertionpoz) + str + this.text.Substring(insertionpoz);

            // First, let's work out character formats
            ArrayList newcfList = new ArrayList();

            // all the format types will be extended after the inserted string
            // but all the char formats starting before the insertion position and
            // finishing at the insertion position, or crossing that should be extended also
            foreach (CharFormat cf in this.CharFormats)
            {
                // Formats are rebuilt: heads before the insertion point clipped there, new formats
                // for the inserted text per flag, then tails after the inserted text and later
                // formats shifted. Inserted characters are not covered by a surrounding format
                // unless its flag is set: "xy" at 2 into Bold 0+5 without bold gives 0+2 and 4+3.
                if (cf.Start < insertionpoz)
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > insertionpoz)
                        temp.Length = insertionpoz - temp.Start;

                    newcfList.Add(temp);
                }
            }

            // Empty text adds no formats, but a format spanning the insertion point is still cut
            // in two: Bold 0+5 with "" at 2 becomes 0+2 and 2+3.
            if (str.Length > 0)
            {
                if (bold)
                {
                    CharFormat temp = new CharFormat(CharFormatType.Bold);
                    temp.Start = insertionpoz;
                    temp.Length = str.Length;
                    newcfList.Add(temp);
                }

                if (italic)
                {
                    CharFormat temp = new CharFormat(CharFormatType.Italics);
                    temp.Start = insertionpoz;
                    temp.Length = str.Length;
                    newcfList.Add(temp);
                }

                if (underline)
                {
                    CharFormat temp = new CharFormat(CharFormatType.Underline);
                    temp.Start = insertionpoz;
                    temp.Length = str.Length;
                    newcfList.Add(temp);
                }
            }


            foreach (CharFormat cf in this.CharFormats)
            {
                // we add here the charFormats from the original segment (which is this (at second and third if))
                if (cf.Start < insertionpoz)
                {
                    if (cf.Start + cf.Length > insertionpoz)
                    {
                        CharFormat temp = new CharFormat(cf.FormatType);
                        temp.Start = insertionpoz + str.Length;
                        temp.Length = cf.Start + cf.Length - insertionpoz;
                        newcfList.Add(temp);
                    }
                }
                else
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start + str.Length;
                    temp.Length = cf.Length;
                    newcfList.Add(temp);
                }
            }

            // Assigned without NormalizeCharFormats, so pieces are not merged again.
            CharFormats = (CharFormat[])newcfList.ToArray(typeof(CharFormat));

            // thge pre and post chararacters have been handled, now do the same for RTL runs
            List<RightToLeftRun> tempRTL = new List<RightToLeftRun>();
            // Runs are cut and shifted the same way, but the inserted text gets no run.
            foreach (RightToLeftRun cf in this.RightToLeftRuns)
            {
                if (cf.Start < insertionpoz)
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > insertionpoz)
                        temp.Length = insertionpoz - temp.Start;

                    tempRTL.Add(temp);
                }
            }

            foreach (RightToLeftRun cf in this.RightToLeftRuns)
            {
                if (cf.Start < insertionpoz)
                {
                    if (cf.Start + cf.Length > insertionpoz)
                    {
                        RightToLeftRun temp = new RightToLeftRun();
                        temp.Start = insertionpoz + str.Length;
                        temp.Length = cf.Start + cf.Length - insertionpoz;
                        tempRTL.Add(temp);
                    }
                }
                else
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start + str.Length;
                    temp.Length = cf.Length;
                    tempRTL.Add(temp);
                }
            }
            this.RightToLeftRuns = tempRTL.ToArray();



            // to make the new position for the tags objects we have to know how many chars
            // are inserted or removed
            if (this.Tags != null)
            {
                // Tags at or after the insertion point move past the new text and are clamped to
                // the text end; an inline tag at 2 with 3 characters inserted at 2 moves to 5.
                for (int i = 0; i < Tags.Count; i++)
                {
                    Tag t = Tags[i];
                    if (t.pos >= insertionpoz)
                    {
                        t.pos += str.Length;
                        if (t.pos > text.Length)
                            t.pos = text.Length;
                    }
                }
            }

            // translate the subsegmentinformations:
            if (this.subSegmentLookupInfos != null)
            {
                for (int idx = 0; idx < this.subSegmentLookupInfos.Count; idx++)
                {
                    // Infos starting after the insertion point move first, so only infos spanning
                    // the point are then dropped.
                    if (this.subSegmentLookupInfos[idx].StartPos > insertionpoz)
                        this.subSegmentLookupInfos[idx].StartPos += str.Length;
                    if (this.subSegmentLookupInfos[idx].StartPos <= insertionpoz && this.subSegmentLookupInfos[idx].StartPos + this.subSegmentLookupInfos[idx].Length >= insertionpoz)
                    {
                        this.subSegmentLookupInfos.RemoveAt(idx);
                        idx--;
                    }
                }
            }

            // Highlights are discarded; no health check runs, unlike InsertString2.
            this.highLights = null;
            this.words = null; // don't forget reset the buffered words
        }

        /// <summary>
        /// Inserts a string into the segment text.
        /// </summary>
        /// <param name="insertionpoz"></param>
        /// <param name="lastTagsBeforeIdx"></param>
        /// <param name="str"></param>
        /// <param name="bold"></param>
        /// <param name="italic"></param>
        /// <param name="underline"></param>
        public void InsertString2(int insertionpoz, int lastTagsBeforeIdx, string str, bool bold, bool italic, bool underline)
        {
            // Same as InsertString except for tags, which move by index instead of position, and a
            // closing health check.
            this.text = this.text.Substring(0, insertionpoz) + str + this.text.Substring(insertionpoz);

            // First, let's work out character formats
            ArrayList newcfList = new ArrayList();

            // all the format types will be extended after the inserted string
            // but all the char formats starting before the insertion position and
            // finishing at the insertion position, or crossing that should be extended also
            foreach (CharFormat cf in this.CharFormats)
            {
                if (cf.Start < insertionpoz)
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > insertionpoz)
                        temp.Length = insertionpoz - temp.Start;

                    newcfList.Add(temp);
                }
            }

            if (str.Length > 0)
            {
                if (bold)
                {
                    CharFormat temp = new CharFormat(CharFormatType.Bold);
                    temp.Start = insertionpoz;
                    temp.Length = str.Length;
                    newcfList.Add(temp);
                }

                if (italic)
                {
                    CharFormat temp = new CharFormat(CharFormatType.Italics);
                    temp.Start = insertionpoz;
                    temp.Length = str.Length;
                    newcfList.Add(temp);
                }

                if (underline)
                {
                    CharFormat temp = new CharFormat(CharFormatType.Underline);
                    temp.Start = insertionpoz;
                    temp.Length = str.Length;
                    newcfList.Add(temp);
                }
            }


            foreach (CharFormat cf in this.CharFormats)
            {
                // we add here the charFormats from the original segment (which is this (at second and third if))
                if (cf.Start < insertionpoz)
                {
                    if (cf.Start + cf.Length > insertionpoz)
                    {
                        CharFormat temp = new CharFormat(cf.FormatType);
                        temp.Start = insertionpoz + str.Length;
                        temp.Length = cf.Start + cf.Length - insertionpoz;
                        newcfList.Add(temp);
                    }
                }
                else
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start + str.Length;
                    temp.Length = cf.Length;
                    newcfList.Add(temp);
                }
            }

            CharFormats = (CharFormat[])newcfList.ToArray(typeof(CharFormat));

            // thge pre and post chararacters have been handled, now do the same for RTL runs
            List<RightToLeftRun> tempRTL = new List<RightToLeftRun>();
            foreach (RightToLeftRun cf in this.RightToLeftRuns)
            {
                if (cf.Start < insertionpoz)
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > insertionpoz)
                        temp.Length = insertionpoz - temp.Start;

                    tempRTL.Add(temp);
                }
            }

            foreach (RightToLeftRun cf in this.RightToLeftRuns)
            {
                if (cf.Start < insertionpoz)
                {
                    if (cf.Start + cf.Length > insertionpoz)
                    {
                        RightToLeftRun temp = new RightToLeftRun();
                        temp.Start = insertionpoz + str.Length;
                        temp.Length = cf.Start + cf.Length - insertionpoz;
                        tempRTL.Add(temp);
                    }
                }
                else
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start + str.Length;
                    temp.Length = cf.Length;
                    tempRTL.Add(temp);
                }
            }
            this.RightToLeftRuns = tempRTL.ToArray();



            // to make the new position for the tags objects we have to know how many chars
            // are inserted or removed
            if (this.Tags != null)
            {
                for (int i = 0; i < Tags.Count; i++)
                {
                    Tag t = Tags[i];
                    // Only tags with index above lastTagsBeforeIdx move; with two tags at 4 at
                    // indexes 1 and 2 and lastTagsBeforeIdx 1, the first stays before the inserted
                    // text and the second moves after it.
                    if (i > lastTagsBeforeIdx)
                    {
                        t.pos += str.Length;
                        if (t.pos > text.Length)
                            t.pos = text.Length;
                    }
                }
            }

            // translate the subsegmentinformations:
            if (this.subSegmentLookupInfos != null)
            {
                for (int idx = 0; idx < this.subSegmentLookupInfos.Count; idx++)
                {
                    if (this.subSegmentLookupInfos[idx].StartPos > insertionpoz)
                        this.subSegmentLookupInfos[idx].StartPos += str.Length;
                    if (this.subSegmentLookupInfos[idx].StartPos <= insertionpoz && this.subSegmentLookupInfos[idx].StartPos + this.subSegmentLookupInfos[idx].Length >= insertionpoz)
                    {
                        this.subSegmentLookupInfos.RemoveAt(idx);
                        idx--;
                    }
                }
            }

            this.highLights = null;
            this.words = null; // don't forget reset the buffered words
            // Throws if the tags the caller kept in place now break the position rules.
            this.CheckSegmentHealth(true);
        }

		/// <summary>
		/// Removes a part of the string, and tags contained in it.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="len"></param>
        public void RemoveString(int start, int len)
        {
            // Text goes first; formats, runs, tags and lookup infos are then adjusted for len
            // characters removed at start.
            this.text = this.text.Substring(0, start) + this.text.Substring(start + len);

            // First, let's work out character formats
            ArrayList newcfList = new ArrayList();
            // Removing 2 characters at 3: Bold 1+6, reaching past the removed part, shrinks to
            // 1+4; Italic 4+3, starting inside it, keeps its remainder as 3+2; formats after it
            // move left by 2.
            foreach (CharFormat cf in this.CharFormats)
            {
                if (cf.Start < start)
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > start)
                    {
                        if (temp.Start + temp.Length > start + len)
                            temp.Length -= len;
                        else
                            temp.Length = start - temp.Start;
                    }
                    newcfList.Add(temp);
                }
                else if (cf.Start < start + len)
                {
                    // A format starting inside the removed part survives only with the piece past
                    // it, moved to start.
                    if (cf.Start + cf.Length > start + len)
                    {
                        CharFormat temp = new CharFormat(cf.FormatType);
                        temp.Start = start;
                        temp.Length = cf.Start + cf.Length - len - start;
                        newcfList.Add(temp);
                    }
                }
                else
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start - len;
                    temp.Length = cf.Length;
                    newcfList.Add(temp);
                }
            }
            this.CharFormats = (CharFormat[])newcfList.ToArray(typeof(CharFormat));
            
            // Merges the pieces so touching or overlapping formats of one type become single
            // ranges.
            NormalizeCharFormats();

            // to compact the RightToLeftRuns arry...
            List<RightToLeftRun> tempRTL = new List<RightToLeftRun>();
            // Runs use the same cases as formats.
            foreach (RightToLeftRun cf in this.RightToLeftRuns)
            {
                if (cf.Start < start)
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > start)
                    {
                        if (temp.Start + temp.Length > start + len)
                            temp.Length -= len;
                        else
                            temp.Length = start - temp.Start;
                    }
                    tempRTL.Add(temp);
                }
                else if (cf.Start < start + len)
                {
                    if (cf.Start + cf.Length > start + len)
                    {
                        RightToLeftRun temp = new RightToLeftRun();
                        temp.Start = start;
                        temp.Length = cf.Start + cf.Length - len - start;
                        tempRTL.Add(temp);
                    }
                }
                else
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start - len;
                    temp.Length = cf.Length;
                    tempRTL.Add(temp);
                }
            }
            this.RightToLeftRuns = tempRTL.ToArray();



            // to make the new position for the tags objects we have to know how many chars
            // are inserted or removed

            if (this.Tags != null)
            {
                bool isRemoved = false;
                foreach (Tag t in Tags)
                {
                    // Tags strictly inside (start, start + len) are removed, one exactly at start
                    // stays, those at or after start + len move left: removing 2 at 3, tags at 3,
                    // 4 and 5 become 3, removed and 3.
                    if (t.pos > start)
                    {
                        if (t.pos < start + len)
                        {
                            t.pos = -1;
                            isRemoved = true;
                        }
                        else
                            t.pos -= len;
                    }

                }
                if (isRemoved)
                {
                    // Removed tags were marked -1 and are filtered out; caches are cleared only
                    // when something was removed.
                    List<Tag> temptag = new List<Tag>(tags.Count);
                    foreach (Tag t in Tags)
                    {
                        if (t.pos >= 0)
                            temptag.Add(t);
                    }
                    tags = temptag;

                    ClearTagBuffers();
                }
            }
            // translate the subsegmentinformations:
            if (this.subSegmentLookupInfos != null)
            {
                // Infos beginning after the removed part move left; infos then overlapping the
                // removed part are dropped.
                for (int idx = 0; idx < this.subSegmentLookupInfos.Count; idx++)
                {
                    if (this.subSegmentLookupInfos[idx].StartPos > start + len)
                        this.subSegmentLookupInfos[idx].StartPos -= len;
                    if (this.subSegmentLookupInfos[idx].StartPos < start + len && this.subSegmentLookupInfos[idx].StartPos + this.subSegmentLookupInfos[idx].Length >= start)
                    {
                        this.subSegmentLookupInfos.RemoveAt(idx);
                        idx--;
                    }
                }
            }

            // Highlights are discarded and no health check runs.
            this.highLights = null;
            this.words = null; // don't forget reset the buffered words
        }

        /// <summary>
        /// Removes a part of the string. If dontRemoveTags is set, a tag inside the removed range is an error.
        /// </summary>
        public void RemoveString(int start, int len, bool dontRemoveTags)
        {
            // With dontRemoveTags false this is the plain removal.
            if (!dontRemoveTags) { this.RemoveString(start, len); return; }

            // Text, formats and runs are changed before tags are checked, so when a tag inside the
            // range causes the exception the segment is already modified.
            this.text = this.text.Substring(0, start) + this.text.Substring(start + len);

            // First, let's work out character formats
            ArrayList newcfList = new ArrayList();
            foreach (CharFormat cf in this.CharFormats)
            {
                if (cf.Start < start)
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > start)
                    {
                        if (temp.Start + temp.Length > start + len)
                            temp.Length -= len;
                        else
                            temp.Length = start - temp.Start;
                    }
                    newcfList.Add(temp);
                }
                else if (cf.Start < start + len)
                {
                    if (cf.Start + cf.Length > start + len)
                    {
                        CharFormat temp = new CharFormat(cf.FormatType);
                        temp.Start = start;
                        temp.Length = cf.Start + cf.Length - len - start;
                        newcfList.Add(temp);
                    }
                }
                else
                {
                    CharFormat temp = new CharFormat(cf.FormatType);
                    temp.Start = cf.Start - len;
                    temp.Length = cf.Length;
                    newcfList.Add(temp);
                }
            }
            CharFormats = (CharFormat[])newcfList.ToArray(typeof(CharFormat));

            NormalizeCharFormats();

            // to compact the RightToLeftRuns arry...
            List<RightToLeftRun> tempRTL = new List<RightToLeftRun>();
            foreach (RightToLeftRun cf in this.rightToLeftRuns)
            {
                if (cf.Start < start)
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start;
                    temp.Length = cf.Length;
                    if (temp.Start + temp.Length > start)
                    {
                        if (temp.Start + temp.Length > start + len)
                            temp.Length -= len;
                        else
                            temp.Length = start - temp.Start;
                    }
                    tempRTL.Add(temp);
                }
                else if (cf.Start < start + len)
                {
                    if (cf.Start + cf.Length > start + len)
                    {
                        RightToLeftRun temp = new RightToLeftRun();
                        temp.Start = start;
                        temp.Length = cf.Start + cf.Length - len - start;
                        tempRTL.Add(temp);
                    }
                }
                else
                {
                    RightToLeftRun temp = new RightToLeftRun();
                    temp.Start = cf.Start - len;
                    temp.Length = cf.Length;
                    tempRTL.Add(temp);
                }
            }
            rightToLeftRuns = tempRTL.ToArray();



            // to make the new position for the tags objects we have to know how many chars
            // are inserted or removed
            if (tags != null)
            {
                bool isRemoved = false;
                foreach (Tag t in tags)
                {
                    if (t.pos > start)
                    {
                        if (t.pos < start + len)
                        {
                            t.pos = -1;
                            isRemoved = true;
                        }
                        else
                            t.pos -= len;
                    }

                }
                // Any tag strictly inside the removed range is treated as an error instead of
                // being deleted.
                if (isRemoved)
                    throw new ArgumentException("Tags need to be rebuilt for segment in RemoveString");
            }
            // translate the subsegmentinformations:
            if (subSegmentLookupInfos != null)
            {
                for (int idx = 0; idx < this.subSegmentLookupInfos.Count; idx++)
                {
                    if (this.subSegmentLookupInfos[idx].StartPos > start + len)
                        this.subSegmentLookupInfos[idx].StartPos -= len;
                    if (this.subSegmentLookupInfos[idx].StartPos < start + len && this.subSegmentLookupInfos[idx].StartPos + this.subSegmentLookupInfos[idx].Length >= start)
                    {
                        this.subSegmentLookupInfos.RemoveAt(idx);
                        idx--;
                    }
                }
            }

            this.highLights = null;
            this.words = null; // don't forget reset the buffered words

            // Unlike the plain overload, this one ends with a health check.
            CheckSegmentHealth(true);
        }
        #endregion
    }
}
