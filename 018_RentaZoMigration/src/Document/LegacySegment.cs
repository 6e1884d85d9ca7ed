using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using LanguageData = RentaZo.Languages.LanguageData;

namespace RentaZo.Migration.Document
{
	#region Helper classes
	/// <summary>
	/// A segment of a legacy document: text, tags, character formatting and right-to-left runs.
	/// </summary>
	[Serializable]
	internal class LegacySegment
	{
		#region BUI character tokens
		public const char BoldStartChar = (char)30577;		// marks start of region to be formatted in bold
		public const char BoldEndChar = (char)30578;		// marks end of such a region
		public const char ItalicStartChar = (char)30579;	// ditto for italics
		public const char ItalicEndChar = (char)30580;
		public const char UnderlineStartChar = (char)30581;	// and for underline
		public const char UnderlineEndChar = (char)30582;
		#endregion

		/// <summary>
		/// True if the labels of this segment are not stored in order.
		/// </summary>
		[NonSerialized]
		public bool outOfOrderLabels = false;

		#region segmental entity table
		/// <summary>
		/// Words of the segment text.
		/// </summary>
		[NonSerialized]
		private LegacyWord [] words;

		/// <summary>
		/// Entity information about the words in this segment, one item per word.
		/// </summary>
		[NonSerialized]
		public List<uint> EntityWordInfos;	// nonserialized
		#endregion

		#region members
		public int sequenceNumber = -1;

		public const int CriticalITagCount = 512;
		public const int MaxAllowedSegmentLength = 8192;
		public const int MaxAllowedCombinedItagLength = 3 * 8192;

		/// <summary>
		/// Visible text (without formatting)
		/// </summary>
		string text = "";

		/// <summary>
		/// Character positions at which this segment was put together from other segments.
		/// </summary>
		public ArrayList SplitPosList;

		/// <summary>
		/// Labels and Placeables/ ITags in the TU.
		/// </summary>
		List<LegacyTag> tags = null;

		/// <summary>
		/// LegacyITags belonging to this segment. This is meant for quick access.
		/// The original data is in tags.
		/// </summary>
		[NonSerialized]
		LegacyITag[] itags = null;	// nonserialized

		/// <summary>
		/// Segment parts belonging to this segment. This is meant for quick access.
		/// The original data is in tags.
		/// </summary>
		[NonSerialized]
		LegacySegmentPart[] segParts = null;	// nonserialized

		/// <summary>
		/// Starting white space in the segment.
		/// </summary>
		[OptionalField]
		string startingws = "";

		/// <summary>
		/// Trailing white space in the segment.
		/// </summary>
		[OptionalField]
		string endingws = "";

		LegacyCharFormat[] charFormats = null;

		[System.Xml.Serialization.XmlIgnore]
		public int MaxLengthChars = -1;

		/// <summary>
		/// This is a list of segment lookup info structures.
		/// </summary>
		List<LegacySubSegmentLookupInfo> subSegmentLookupInfos = null;

		/// <summary>
		/// If this flag is true, don't consider an enter a segmental enter, but a chain of characters.
		/// </summary>
		private bool enterForcedEnd = false;

		[System.Xml.Serialization.XmlIgnore]
		public string Comment = null;
		
		[NonSerialized]
		LegacySegment previousSegment = null;

		[NonSerialized]
		LegacySegment nextSegment = null;

		/// <summary>
		/// The context of a segment.
		/// </summary>
		[OptionalField]
		public string Context = null;

		/// <summary>
		/// This is a reference copy of the segment when it was loaded from a file. It may be null,
		/// if we don't have to refer back to the segment being loaded.
		/// </summary>
		public LegacySegment original = null;

		byte noSplitJoinCounter = 0;

		/// <summary>
		/// Tells whether MQ should split or join segments containing this as one of their pair of source-target
		/// strings. It is considered only on translation documents.
		/// </summary>
		[Obsolete]
		public bool NoSplitJoin = false;

		Guid id;

		/// <summary>
		/// Whether all text in this segment is to be considered as text that appears in right-to-left orientation.
		/// </summary>
		RTLIndicationOptions rtlIndication = RTLIndicationOptions.None;

		
		/// <summary>
		/// This is a list of substrings in text that are in right-to-left orientation.
		/// </summary>
		[OptionalField]
		LegacyRightToLeftRun[] rightToLeftRuns;

		private int hash = 0;

		/// <summary>
		/// Hangul composition constants; a syllable is SBase + (L*VCount + V)*TCount + T. Example:
		/// L index 0 and V index 0 give 0xAC00, and T index 1 gives 0xAC01.
		/// </summary>
		private const int SBase = 0xAC00;
		private const int LBase = 0x1100;
		private const int VBase = 0x1161;
		private const int TBase = 0x11A7;
		private const int LCount = 19;
		private const int VCount = 21;
		private const int TCount = 28;
		/// <summary>
		/// NCount = 21*28 = 588 syllables per leading consonant; SCount = 19*588 = 11172 syllables
		/// in all.
		/// </summary>
		private const int NCount = VCount * TCount;
		private const int SCount = LCount * NCount;

		[NonSerialized]
		public LegacySegment TrackingBase = null;

		public uint LastSavedMinorVersion = uint.MaxValue;
		public uint MinorVersionStoreFilePos = uint.MaxValue;
		public uint PreviousMinorVersionStoreFilePos = uint.MaxValue;

		public enum RTLIndicationOptions
		{
			None,
			AllCharactersInText,
		}

		#endregion

		#region constructors

		public LegacySegment()
		{
			Init();
		}

		public LegacySegment(string segmentPartID)
		{
			Init();
			AddTag(new LegacySegmentPart(segmentPartID));
		}

		private void Init()
		{
			charFormats = new LegacyCharFormat[0];
			rightToLeftRuns = new LegacyRightToLeftRun[0];
			tags = new List<LegacyTag>();
			id = Guid.NewGuid();
			segParts = null;
			words = null;
		}

		#endregion

		#region Utility

		private static char[] postPunct = {'.', '?', '!', ':', ',', ';', '-', '"', '\'', '/', ')', '}', ']',
			'‐', // HYPHEN
			'‒', // FIGURE DASH
			'–', // EN DASH			
			'—', // EM DASH
			'―', // HORIZONTAL BAR
			'‘', // LEFT SINGLE QUOTATION MARK
			'’', // RIGHT SINGLE QUOTATION MARK
			'‚', // SINGLE LOW-9 QUOTATION MARK
			'“', // LEFT DOUBLE QUOTATION MARK
			'”', // RIGHT DOUBLE QUOTATION MARK
			'„', // DOUBLE LOW-9 QUOTATION MARK			
			'‟', // DOUBLE HIGH-REVERSED-9 QUOTATION MARK
			'…', // HORIZONTAL ELLIPSIS
			'′', // PRIME
			'″', // DOUBLE PRIME
			'‼', // DOUBLE EXCLAMATION MARK
			'‽', // INTERROBANG
			'⁇', // DOUBLE QUESTION MARK
			'⁈', // QUESTION EXCLAMATION MARK
			'⁉', // EXCLAMATION QUESTION MARK
			'«',  // LEFT-POINTING DOUBLE ANGLE QUOTATION MARK
			'»', // RIGHT-POINTING DOUBLE ANGLE QUOTATION MARK
			'。', // ideographic full stop
			'、', // ideographic comma
			'〉', // RIGHT ANGLE BRACKET
			'》',  // RIGHT DOUBLE ANGLE BRACKET
			'」',  // RIGHT CORNER BRACKET
			'』', // RIGHT WHITE CORNER BRACKET
			'】', // RIGHT BLACK LENTICULAR BRACKET
			'〕', // RIGHT TORTOISE SHELL BRACKET
			'〗', // RIGHT WHITE LENTICULAR BRACKET
			'〙', // RIGHT WHITE TORTOISE SHELL BRACKET
			'〛', // RIGHT WHITE SQUARE BRACKET
			'〝', // REVERSED DOUBLE PRIME QUOTATION MARK
			'〞', // DOUBLE PRIME QUOTATION MARK
			'〟', // LOW DOUBLE PRIME QUOTATION MARK
			'〃', // DITTO MARK
			'〰', // WAVY DASH
			'〜', // WAVE DASH
			'﹐', // SMALL COMMA
			'﹑', // SMALL IDEOGRAPHIC COMMA
			'﹒', // SMALL FULL STOP
			'﹔', // SMALL SEMICOLON
			'﹕', // SMALL COLON
			'﹖', // SMALL QUESTION MARK
			'﹗', // SMALL EXCLAMATION MARK
			'﹘', // SMALL EM DASH
			'﹚', // SMALL RIGHT PARENTHESIS
			'﹛', // SMALL LEFT CURLY BRACKET
			'﹝', // SMALL LEFT TORTOISE SHELL BRACKET
			'！', // FULLWIDTH EXCLAMATION MARK
			'＂', // FULLWIDTH QUOTATION MARK
			'＇', // FULLWIDTH APOSTROPHE
			'）', // FULLWIDTH RIGHT PARENTHESIS
			'，', // FULLWIDTH COMMA
			'．', // FULLWIDTH FULL STOP
			'？', // FULLWIDTH QUESTION MARK
			'］', // FULLWIDTH RIGHT SQUARE BRACKET
			'｝', // FULLWIDTH RIGHT CURLY BRACKET
			'｠', // FULLWIDTH RIGHT WHITE PARENTHESIS
			'｡', // HALFWIDTH IDEOGRAPHIC FULL STOP
			'｣', // HALFWIDTH RIGHT CORNER BRACKET
			'､', // HALFWIDTH IDEOGRAPHIC COMMA			
		};
		private static char[] prePunct = {'-', '"', '\'', '/', '(', '{', '[',
			'‐', // HYPHEN
			'‒', // FIGURE DASH
			'–', // EN DASH			
			'—', // EM DASH
			'―', // HORIZONTAL BAR
			'‘', // LEFT SINGLE QUOTATION MARK
			'’', // RIGHT SINGLE QUOTATION MARK
			'‚', // SINGLE LOW-9 QUOTATION MARK
			'“', // LEFT DOUBLE QUOTATION MARK
			'”', // RIGHT DOUBLE QUOTATION MARK
			'„', // DOUBLE LOW-9 QUOTATION MARK			
			'‟', // DOUBLE HIGH-REVERSED-9 QUOTATION MARK
			'‵', // REVERSED PRIME
			'‶', // REVERSED DOUBLE PRIME
			'¡', // INVERTED EXCLAMATION MARK
			'¿', // INVERTED QUESTION MARK
			'«',
			'»',
			'〈', // LEFT ANGLE BRACKET
			'《', // LEFT DOUBLE ANGLE BRACKET
			'「', // LEFT CORNER BRACKET
			'『', // LEFT WHITE CORNER BRACKET
			'【', // LEFT BLACK LENTICULAR BRACKET
			'〔', // LEFT TORTOISE SHELL BRACKET
			'〖', // LEFT WHITE LENTICULAR BRACKET
			'〘', // LEFT WHITE TORTOISE SHELL BRACKET
			'〚', // LEFT WHITE SQUARE BRACKET
			'〝', // REVERSED DOUBLE PRIME QUOTATION MARK
			'〞', // DOUBLE PRIME QUOTATION MARK
			'〟', // LOW DOUBLE PRIME QUOTATION MARK
			'〃', // DITTO MARK
			'〰', // WAVY DASH
			'〜', // WAVE DASH
			'﹙', // SMALL LEFT PARENTHESIS
			'﹜', // SMALL RIGHT CURLY BRACKET
			'﹞', // SMALL RIGHT TORTOISE SHELL BRACKET
			'＂', // FULLWIDTH QUOTATION MARK
			'＇', // FULLWIDTH APOSTROPHE
			'＇', // FULLWIDTH APOSTROPHE
			'［', // FULLWIDTH LEFT SQUARE BRACKET
			'｛', // FULLWIDTH LEFT CURLY BRACKET
			'｟', // FULLWIDTH LEFT WHITE PARENTHESIS
			'｢', // HALFWIDTH LEFT CORNER BRACKET			
		};

		private static char[] wordDelimiters = {
			'—', 
			'―' 
		};

		private static char[] whiteSpace = 
			{
				'\u000A',	// LINE FEED (LF)
				'\u000D',	// CARRIAGE RETURN (CR)
				'\u0009',	// HORIZONTAL TAB (HT)
				'\u0020',	// SPACE (blank)
				'\u00A0',	// NO-BREAK SPACE
				'\u1680',	// OGHAM SPACE MARK
				'\u2000',	// EN QUAD
				'\u2001',	// EM QUAD
				'\u2002',	// EN SPACE
				'\u2003',	// EM SPACE
				'\u2004',	// THREE-PER-EM SPACE (also called a THICK SPACE)
				'\u2005',	// FOUR-PER-EM SPACE (also called a MID SPACE)
				'\u2006',	// SIX-PER-EM SPACE
				'\u2007',	// FIGURE SPACE
				'\u2008',	// PUNCTUATION SPACE
				'\u2009',	// THIN SPACE
				'\u200A',	// HAIR SPACE
				'\u200B',	// ZERO WIDTH SPACE
				'\u2060',	// WORD JOINER
				'\u3000'	// IDEOGRAPHIC SPACE (the "double space" used in Japanese, Chinese, and Korean punctuation)
			};

		public static Regex reSimple1 = new Regex("^\\d{1}$");
		public static Regex reSimple2 = new Regex("^\\d{2}$");
		public static Regex reSimple3 = new Regex("^\\d{3}$");
		public static Regex reSimple4 = new Regex("^\\d{4}$");
		public static Regex reSimpleLong = new Regex("^\\d{5,}$");
		public static Regex reFractionDot = new Regex("^\\d+\\.\\d+$");
		public static Regex reFractionComma = new Regex("^\\d+,\\d+$");
		public static Regex reSimplePairColon = new Regex("^\\d+:\\d+$");
		public static Regex reSimplePairDash = new Regex("^\\d+[\\-–]\\d+$");
		public static Regex reSimplePairSlash = new Regex("^\\d+/\\d+$");
		public static Regex reThreeDash = new Regex("^(\\d+)[\\-–](\\d+)[\\-–](\\d+)$");
		public static Regex reThreeSlash = new Regex("^(\\d+)/(\\d+)/(\\d+)$");
		public static Regex reThreeDot = new Regex("^(\\d+)\\.(\\d+)\\.(\\d+)$");
		public static Regex reMinusSimple = new Regex("^-\\d+$");
		public static Regex reMinusFractionDot = new Regex("^-\\d+\\.\\d+$");
		public static Regex reMinusFractionComma = new Regex("^-\\d+,\\d+$");
		public static Regex rePlusSimple = new Regex("^\\+\\d+$");
		public static Regex rePlusFractionDot = new Regex("^\\+\\d+\\.\\d+$");
		public static Regex rePlusFractionComma = new Regex("^\\+\\d+,\\d+$");
		public static Regex reMultiDotChapter1 = new Regex("^\\d+[0-9a-zA-Z]?(\\.\\d+[0-9a-zA-Z]?){2,}$");
		public static Regex reMultiDotChapter2 = new Regex("^[A-Z](\\.\\d+[0-9a-zA-Z]?){2,}$");
		public static Regex reDigitsLetter = new Regex("^\\d+[a-zA-Z]$");
		public static Regex reULettersDigits = new Regex("^[\\p{Lu}][\\d\\p{Lu}]*\\d[\\d\\p{Lu}]*$");
		public static Regex reMonster1 = new Regex("(\\.\\.|…)");
		public static Regex reMonster2 = new Regex("^[^\\p{L}]+$");
		public static Regex reNumber4Parts = new Regex("\\d{1,3} \\d{3} \\d{3} \\d{3}");
		public static Regex reNumber3Parts = new Regex("\\d{1,3} \\d{3} \\d{3}");
		public static Regex reNumber2Parts = new Regex("\\d{1,3} \\d{3}");
		public static Regex reURL1 = new Regex("(https?://|ftp://|www\\.)[^ ]+");
		public static Regex reEmail = new Regex("([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)");
		public static Regex reNumberAffix = new Regex("^(\\d+|\\d+[\\.,]\\d+)(\\-\\p{L}+)$");
		public static Regex reLeftSymbol1 = new Regex("^[#§$€₤¥©№<>=±≤≥]\\d");
		public static Regex reLeftSymbol2 = new Regex("^(<=|>=)\\d");
		public static Regex reLeftAbbrev = new Regex("^([\\p{L}]{2,})\\.\\d");
		public static Regex reNumberRight = new Regex("^[+\\-]?(\\d+|\\d+[\\.,]\\d+)(\\$|%|˚|€|§|§§|′|″|‴|°|°C|°F|°K|µA|µH|µL|µm|µs|²|³|AC|Ah|bar|bit|cl|cm|dB|dBA|GB|Gbyte|ggr|gr|Hz|KHz|kHz|MHz|GHz|h|HA|HP|hPa|K|K²|kbps|KKV|kOhm|kPa|kg|kr|ks|kV|kVA|kVAr|kW|kΩ|m²|m³|m2|m3|mA|mAs|mbar|Mbit|mg|mH|min|Mio|mm|mm²|mm³|mmHg|mOhm|MP|MPa|ms|mTc|mV|MVA|MW|MWe|MWh|nF|ns|oC|ºC|Ohm|Onm|Pa|pcs|pF|ppm|PS|pt|px|rpm|sec|TB|ug|um|us|V|VA|VAC|Ω|°/s|°C/min|°C/sec|°C/W|°K/h|µg/l|µg/ml|µGy/s|µm/ft|µm/m|µS/cm|µS/h|µSv/h|B/s|C/h|ct/min|f/s|fr/s|g/dl|g/g|g/h|g/kg|g/l|g/m|g/m²|g/min|g/os|g/qm|Gb/s|Gbit/s|Gy/h|h/a|h/Tag|K/K|K/sec|kb/s|KB/sec|Kbit/s|kg/h|kg/m|kg/min|kg/t|km/h|kV/IT|KWh/m|l/h|l/min|l/s|LP/mm|M/L|m/min|m/s|m/sec|m²/g|mA/V|MB/s|Mbit/s|Mbit/Sek|mg/d|mg/dl|mg/kg|mg/l|mg/m³|mg/ml|mg/qm|mGy/h|mJ/mm²|ml/hod|ml/l|ml/min|ml/s|mm/hr|mm/m|mm/min|mmol/l|mol/L|mR/h|mT/m|mV/min|N/mm²|ng/L|ng/ml|Nl/h|Nl/min|pmol/L|t/h|U/min|ul/min|V/EN|V/m|V/max|W/m²)$");

		/// <summary>
		/// Returns true if this character is a post-punctuation character.
		/// </summary>
		/// <param name="ch"></param>
		/// <returns></returns>
		public static bool isPostPunctuation(char ch) 
		{
			return Array.IndexOf(postPunct, ch) >= 0;
		}

		/// <summary>
		/// Returns true if this character is a pre-punctuation character.
		/// </summary>
		/// <param name="ch"></param>
		/// <returns></returns>
		public static bool isPrePunctuation(char ch) 
		{
			return Array.IndexOf(prePunct, ch) >= 0;
		}

		/// <summary>
		/// Returns true if this character can confine English words.
		/// </summary>
		/// <param name="ch"></param>
		/// <returns></returns>
		public static bool isWordDelimiter(char ch)
		{
			return Array.IndexOf(wordDelimiters, ch) >= 0;
		}

		/// <summary>
		/// Returns true if this is a white-space character.
		/// </summary>
		/// <param name="ch"></param>
		/// <returns></returns>
		public static bool isWhiteSpace(char ch)
		{
			return Array.IndexOf(whiteSpace, ch) >= 0;
		}

		private static bool isAsianCharacter(char c)
		{
			int cval = (int)c;

			if (cval >= 0x1100 && cval <= 0x11FF) return true;
			if (cval >= 0x2E80 && cval <= 0x2EFF) return true;
			if (cval >= 0x2F00 && cval <= 0x2FDF) return true;
			if (cval >= 0x2FF0 && cval <= 0x2FFF) return true;
			if (cval >= 0x3040 && cval <= 0x309f) return true;
			if (cval >= 0x30a0 && cval <= 0x30ff) return true;
			if (cval >= 0x3130 && cval <= 0x318f) return true;
			if (cval >= 0x31c0 && cval <= 0x31ef) return true;
			if (cval >= 0x31f0 && cval <= 0x31ff) return true;
			if (cval >= 0x3200 && cval <= 0x32ff) return true;
			if (cval >= 0x3300 && cval <= 0x33ff) return true;
			if (cval >= 0x3400 && cval <= 0x4dbf) return true;
			if (cval >= 0x4dc0 && cval <= 0x4dff) return true;
			if (cval >= 0x4e00 && cval <= 0x9fff) return true;
			if (cval >= 0xa000 && cval <= 0xa48f) return true;
			if (cval >= 0xa490 && cval <= 0xa4cf) return true;
			if (cval >= 0xa700 && cval <= 0xa71f) return true;
			if (cval >= 0xac00 && cval <= 0xd7af) return true;
			if (cval >= 0xf900 && cval <= 0xfaff) return true;
			if (cval >= 0xff61 && cval <= 0xff64) return true;
			if (cval >= 0xff65 && cval <= 0xff9f) return true;
 			if (cval >= 0xffa0 && cval <= 0xffdc) return true;
			
			return false;
		}

		#endregion

		#region entity recognition section

		/// <summary>
		/// Recalculates all words (if they are not up-to-date).
		/// </summary>
		public void BuildWords()
		{
			if (words == null)
				buildWords();
		}

		/// <summary>
		/// Builds an array of segmental words for this segment.
		/// </summary>
		private void buildWords()
		{
			if (text == "" || text == null)
			{
				words = new LegacyWord[0];
				return;
			}

			// Words are first cut at white space, Asian characters and text-direction changes,
			// then punctuation is peeled off each non-Asian word.
			List<LegacyWord> cw = initialSplit();

			List<LegacyWord> fw = splitByPunct(cw);
			words = fw.ToArray();
		}


		/// <summary>
		/// Splits words under punctuation.
		/// </summary>
		/// <param name="wordList"></param>
		/// <returns></returns>
		private List<LegacyWord> splitByPunct(List<LegacyWord> wordList)
		{
			List<LegacyWord> newWordList = new List<LegacyWord>();
			for (int i = 0; i < wordList.Count; i++)
			{
				LegacyWord wd = wordList[i];
				if (wd.Asian)
				{
					newWordList.Add(wd);
					continue;
				}

				// Word Start is 1-based, so text indexes use Start - 1 here and throughout.
				string wdt = text.Substring(wd.Start - 1, wd.Length);

				int pre = 0;
				int post = 0;

				// Leading punctuation is split off one character per word. A '-' right before a
				// digit stays, so "(-100)" gives "(", "-100", ")".
				for (int j = 0; j < wdt.Length; j++)
				{
					if (!isPrePunctuation(wdt[j]))
						break;
					if (wdt.Length > j + 1)
						// Break for possible negative numbers, like (-100)
						if (wdt[j] == '-' && wdt[j + 1] >= '0' && wdt[j + 1] <= '9')
							break;
					
					LegacyWord nw;
					nw = new LegacyWord();
					nw.Start = wd.Start + j;
					nw.Length = 1;
					nw.Punctuation = true;

					newWordList.Add(nw);

					pre++;
				}

				List<LegacyWord> postPunctReverse = new List<LegacyWord>();
				// Trailing punctuation is scanned from the end but not past the leading
				// punctuation already taken, so a word made only of punctuation is not counted
				// twice.
				for (int j = wdt.Length - 1; j >= pre; j--)
				{
					if (!isPostPunctuation(wdt[j])) break;

					LegacyWord nw;
					nw = new LegacyWord();
					nw.Start = wd.Start + j;
					nw.Length = 1;
					nw.Punctuation = true;

					postPunctReverse.Add(nw);

					post++;
				}

				// Example: "(abc)," with Start 1 gives pre = 1 and post = 2, so the core word
				// becomes Start 2, Length 3.
				wd.Start += pre;
				wd.Length -= pre;
				wd.Length -= post;

				if (wd.Length > 0)
				{
					LegacyWord w = new LegacyWord();
					w.Start = wd.Start;
					w.Length = 0;
					w.Punctuation = false;

					// Em dash and horizontal bar split the core word further and each becomes a
					// one-character punctuation word.
					for (int j = wd.Start; j < wd.Start + wd.Length; j++)
					{
						if (!isWordDelimiter(text[j - 1]))
						{
							w.Length++;
						}							
						else
						{
							if (w.Length != 0)
							{
								newWordList.Add(w);
							}
								
							w = new LegacyWord();
							w.Start = j;
							w.Length = 1;
							w.Punctuation = true;

							newWordList.Add(w);

							w = new LegacyWord();
							w.Start = j + 1;
							w.Length = 0;
							w.Punctuation = false;
						}
					}
					if (w.Length != 0)
					{
						newWordList.Add(w);
					}
				}

				// Trailing punctuation was gathered right to left and is added in reverse, so the
				// words stay in text order.
				for (int j = postPunctReverse.Count - 1; j >= 0; j--) 
				{
					newWordList.Add(postPunctReverse[j]);
				}

				
			}
			return newWordList;
		}
		

		/// <summary>
		/// Splits words according to WS, Asian characters and text direction.
		/// </summary>
		/// <returns></returns>
		private List<LegacyWord> initialSplit()
		{
			List<LegacyWord> iList = new List<LegacyWord>();
			int prev = 0;
			// With tags, only the text between tag positions is split, so no word spans a tag;
			// text after the last tag is not split.
			if ((tags != null) && (tags.Count > 0))
			{
				for (int en = 0; en <= tags.Count - 1; en++)
				{
					int pos = tags[en].pos;
					// Tags at the same position, or beyond the text, give no empty range.
					if (pos > prev && pos <= text.Length)
					{
						LegacyWord[] cw = splitByWS(text.Substring(prev, pos - prev), prev);
						foreach (LegacyWord w in cw)
						{

							LegacyWord w2 = new LegacyWord();
							w2.Start = w.Start;
							w2.Length = 0;
							w2.Punctuation = false;
							w2.Asian = false;

							// Each Asian character becomes a one-character word of its own; the
							// runs of other characters between them stay whole.
							for (int j = w.Start; j < w.Start + w.Length; j++)
							{
								if (!isAsianCharacter(text[j - 1]))
								{
									w2.Length++;
								}								
								else
								{
									if (w2.Length != 0) 
									{
										w2.Asian = false;
										iList.Add(w2);
									}
									
									w2 = new LegacyWord();
									w2.Start = j;
									w2.Length = 1;
									w2.Punctuation = false;
									w2.Asian = true;
									iList.Add(w2);

									w2 = new LegacyWord();
									w2.Start = j + 1;
									w2.Length = 0;
									w2.Punctuation = false;
									w2.Asian = false;
								}
							}
							// The remaining piece is added even when its length is 0, so
							// zero-length words can appear after a trailing Asian character.
							iList.Add(w2);
						}
						prev = pos;
					}
				}
			}
			else
			{
				iList = new List<LegacyWord>(splitByWS(text, 0));
			}

			if (rightToLeftRuns != null && rightToLeftRuns.Length > 0)
			{
				bool rdir2, rdir1;
				// rdir2 holds the direction of the current run, starting with that of the first
				// character of the text.
				getTextDirectionAtPos(0, out rdir2);

				List<LegacyWord> isave = new List<LegacyWord>(iList);
				iList = new List<LegacyWord>();
				
				LegacyWord w3;
				w3 = new LegacyWord();
				w3.Length = 0;
				
				int prev2;

				foreach (LegacyWord w2 in isave)
				{
					prev2 = w2.Start;
					// A word is cut wherever the direction changes from one character to the next,
					// so each resulting word has one direction.
					for (int j = w2.Start; j < w2.Start + w2.Length; j++)
					{
						getTextDirectionAtPos(j - 1, out rdir1);

						if (rdir1 == rdir2)
						{

							w3.Length++;
						}
						else
						{
							
							w3.Asian = w2.Asian;
							w3.Punctuation = w2.Punctuation;
							w3.RightToLeft = rdir2;
							w3.Start = prev2;
							iList.Add(w3);
							// A new piece gets length 1 because the character that changed the
							// direction already belongs to it.
							w3 = new LegacyWord();
							w3.Length = 1;
							prev2 = j;
							rdir2 = rdir1;
						}
						
					}
					if (w3.Length > 0)
					{
						
						w3.Asian = w2.Asian;
						w3.Punctuation = w2.Punctuation;
						w3.RightToLeft = rdir2;
						w3.Start = prev2;
						
						iList.Add(w3);
						w3 = new LegacyWord();
						w3.Length = 0;
					}
				}

			}
			return iList;
		}

		/// <summary>
		/// Splits words in an on-inline (clear) part of the segment, that is, in between the tags or segment endings.
		/// </summary>
		/// <param name="subText"></param>
		/// <param name="prev"></param>
		/// <returns></returns>
		LegacyWord[] splitByWS(string subText, int prev)
		{
			List<LegacyWord> iList = new List<LegacyWord>();

			int wdlen = 0;
			LegacyWord wd;
			wd = new LegacyWord();
			// Start is 1-based and offset by prev, the position of this range in the whole text.
			wd.Start = 1 + prev;

			bool inWD = true;

			if (subText.Length > 0)
			{
				// A range that starts with tab or space starts outside a word; other white space
				// still counts as word content at index 0.
				if ((subText[0] == '\t') || (subText[0] == ' '))
				{
					inWD = false;
				}
			}

			for (int i = 0; i < subText.Length; i++)
			{
				if (inWD)
				{
					// The full whiteSpace table ends a word; a word is added only once white space
					// or the range end is reached.
					if (isWhiteSpace(subText[i]))
					{
						wd.Length = wdlen;
						iList.Add(wd);

						wd = new LegacyWord();
						wd.Punctuation = false;

						wdlen = 0;
						inWD = false;
					}
					else
					{
						wdlen++;
					}
				}
				else
				{
					if (!isWhiteSpace(subText[i]))
					{
						// will have to be 1 if it was the next word that is starting after a delimiter char ('-')
						wdlen = 1;
						wd.Start = i + 1 + prev;
						inWD = true;
					}
				}
			}
			if (inWD)
			{
				wd.Length = wdlen;
				iList.Add(wd);
			}

			return iList.ToArray();
		}

		/// <summary>
		/// Position is 0-based; runs are half-open, Start inclusive and Start + Length exclusive.
		/// Without a run the answer is left-to-right, whatever RTLIndication says.
		/// </summary>
		private void getTextDirectionAtPos(int pos, out bool rtl)
		{
			for (int i = 0; i < rightToLeftRuns.Length; i++)
			{
				if (rightToLeftRuns[i].Start <= pos &&
					rightToLeftRuns[i].Start + rightToLeftRuns[i].Length > pos)
				{
					rtl = true;
					return;
				}
			}
			rtl = false;
		}

		/// <summary>
		/// Determines whether NNNN-NN-NN or NN-NN-NNNN pattern is a date.
		/// </summary>
		/// <param name="g1"></param>
		/// <param name="g2"></param>
		/// <param name="g3"></param>
		/// <param name="dash">Whether this is a dash date.</param>
		/// <returns></returns>
		private uint checkIfDate(string g1, string g2, string g3, bool dash)
		{
			// 4 digits -- NN -- NN
			if (g1.Length == 4 && g2.Length <= 2 && g3.Length <= 2) 
			{
				int n1 = int.Parse(normalizeDigitsToLatin(g1));
				int n2 = int.Parse(normalizeDigitsToLatin(g2));
				int n3 = int.Parse(normalizeDigitsToLatin(g3));

				if (n1 >= 1800 && n1 <= 2100 && n2 > 0 && n3 > 0) 
				{
					// yearNN-DD-MM
					if (n2 <= 31 && n3 <= 12) {
						if (!dash)
							return LegacyEntityWordTypes.DateSlash422 + LegacyEntityWordTypes.ClsStructuredNumeric;
						else
							return LegacyEntityWordTypes.DateDash422 + LegacyEntityWordTypes.ClsStructuredNumeric;

					}
					// yearNN-MM-DD
					if (n2 <= 12 && n3 <= 31) {
						if (!dash)
							return LegacyEntityWordTypes.DateSlash422 + LegacyEntityWordTypes.ClsStructuredNumeric;
						else
							return LegacyEntityWordTypes.DateDash422 + LegacyEntityWordTypes.ClsStructuredNumeric;
					}
				}
				
				if (!dash)
					return LegacyEntityWordTypes.ThreeSlashGeneral + LegacyEntityWordTypes.ClsStructuredNumeric;
				else
					return LegacyEntityWordTypes.ThreeDashGeneral + LegacyEntityWordTypes.ClsStructuredNumeric;
			}

			// NN -- NN -- 4 digits
			else if (g1.Length == 2 && g2.Length <= 2 && g3.Length <= 4) 
			{
				int n1 = int.Parse(normalizeDigitsToLatin(g1));
				int n2 = int.Parse(normalizeDigitsToLatin(g2));
				int n3 = int.Parse(normalizeDigitsToLatin(g3));
				
				if (n3 >= 1800 && n3 <= 2100 && n1 > 0 && n2 > 0) 
				{

					// DD-MM-yearNN, Europe et al.
					if (n1 <= 31 && n2 <= 12) {
						if (!dash)
							return LegacyEntityWordTypes.DateSlash224 + LegacyEntityWordTypes.ClsStructuredNumeric;
						else
							return LegacyEntityWordTypes.DateDash224 + LegacyEntityWordTypes.ClsStructuredNumeric;

					}
					
					// MM-DD-yearNN, USA
					if (n1 <= 12 && n2 <= 31) {
						if (!dash)
							return LegacyEntityWordTypes.DateSlash224 + LegacyEntityWordTypes.ClsStructuredNumeric;
						else
							return LegacyEntityWordTypes.DateDash224 + LegacyEntityWordTypes.ClsStructuredNumeric;
					}
				}

				// This branch returns ThreeDashGeneral even for a slash pattern, unlike the first
				// branch.
				return LegacyEntityWordTypes.ThreeDashGeneral + LegacyEntityWordTypes.ClsStructuredNumeric;
			}

			// Some other pattern that began with numbers.
			return LegacyEntityWordTypes.ThreeDashGeneral + LegacyEntityWordTypes.ClsStructuredNumeric;
		}

		/// <summary>
		/// Full-width, Devanagari, Arabic-Indic and extended Arabic-Indic digits are mapped to
		/// ASCII 0-9 so that int.Parse reads them; other characters are left as they are.
		/// </summary>
		private static string normalizeDigitsToLatin(string str)
		{
			bool mustConvert = false;
			foreach (char c in str)
			{
				int code = (int)c;
				
				if (code >= 0xFF10 && code <= 0xFF19) {
					mustConvert = true;
					break;
				}
				if (code >= 0x966 && code <= 0x96F) {
					mustConvert = true;
					break;
				}
				if (code >= 0x660 && code <= 0x669) {
					mustConvert = true;
					break;
				}
				if (code >= 0x6f0 &&  code <= 0x6f9) {
					mustConvert = true;
					break;
				}
			}
			if (!mustConvert) 
				return str;

			StringBuilder bld = new StringBuilder(str);
			for (int i = 0; i != bld.Length; ++i) {
				int code = bld[i];

				if (code >= 0xFF10 && code <= 0xFF19) {
					// Example: full-width digit 0xFF15 gives 0xFF15 - 0xFF10 + 0x30 = 0x35, which
					// is '5'.
					code = code - 0xFF10 + 0x30;
					bld[i] = (char)code;
				}
				else if (code >= 0x966 && code <= 0x96F) {
					code = code - 0x966 + 0x30;
					bld[i] = (char)code;
				}
				else if (code >= 0x660 && code <= 0x669) {
					code = code - 0x660 + 0x30;
					bld[i] = (char)code;
				}
				else if (code >= 0x6f0 &&  code <= 0x6f9) {
					code = code - 0x6f0 + 0x30;
					bld[i] = (char)code;
				}
			}

			return bld.ToString();
		}

		/// <summary>
		/// Needs words and EntityWordInfos of the same length; words already set by a multi-word
		/// entity keep their type.
		/// </summary>
		private void doEntities() {
			for (int i = 0; i != words.Length; ++i) {
				if (EntityWordInfos[i] == LegacyEntityWordTypes.None) {			// only recognize in untagged words.
					LegacyWord wrd = words[i];
					if (!wrd.Punctuation && !wrd.Asian) {
						// Inside this loop text is the word's own text and not the segment field.
						string text = Text.Substring(wrd.Start - 1, wrd.Length);

						// single digit
						if (reSimple1.Match(text).Length != 0) {
							EntityWordInfos[i] = LegacyEntityWordTypes.Simple1 + LegacyEntityWordTypes.ClsRealNumeric;
						}

						else if (reSimple2.Match(text).Length != 0) {	// 00
							EntityWordInfos[i] = LegacyEntityWordTypes.Simple2 + LegacyEntityWordTypes.ClsRealNumeric;
						}

						else if (reSimple3.Match(text).Length != 0) {	// 000
							EntityWordInfos[i] = LegacyEntityWordTypes.Simple3 + LegacyEntityWordTypes.ClsRealNumeric;
						}
						
						// 
						// 4 digits -- year with 1800-2100 restriction.
						//
						else if (reSimple4.Match(text).Length != 0) {
							string n1 = normalizeDigitsToLatin(text);
							int i1 = int.Parse(n1);
							if (i1 < 1800 || i1 > 2100) {
								EntityWordInfos[i] = LegacyEntityWordTypes.Simple4 + LegacyEntityWordTypes.ClsRealNumeric;
							}
							else {
								EntityWordInfos[i] = LegacyEntityWordTypes.Year + LegacyEntityWordTypes.ClsRealNumeric;
							}
						}
						
						// 
						// at least 5 digits
						else if (reSimpleLong.Match(text).Length != 0) {
							EntityWordInfos[i] = LegacyEntityWordTypes.SimpleLong + LegacyEntityWordTypes.ClsRealNumeric;
						}
						
						// 
						// dot fraction like 12.58 or 50.00
						else if (reFractionDot.Match(text).Length != 0) {
							EntityWordInfos[i] = LegacyEntityWordTypes.FractionDot + LegacyEntityWordTypes.ClsRealNumeric;
						}
						
						// 
						// comma fraction like 50,00
						else if (reFractionComma.Match(text).Length != 0) {
							EntityWordInfos[i] = LegacyEntityWordTypes.FractionComma + LegacyEntityWordTypes.ClsRealNumeric;
						}
						
						// 
						// dual sets of numbers, delimited by colon, usually for time.
						else if (reSimplePairColon.Match(text).Length != 0) {	// pair like in NN:NN 
							EntityWordInfos[i] = LegacyEntityWordTypes.SimplePairColon + LegacyEntityWordTypes.ClsStructuredNumeric;
						}
						
						// 
						// dual sets of numbers delimited by dash
						else if (reSimplePairDash.Match(text).Length != 0) {	// pair like in NN-NN
							EntityWordInfos[i] = LegacyEntityWordTypes.SimplePairDash + LegacyEntityWordTypes.ClsStructuredNumeric;
						}
						
						//
						// dual sets of numbers delimited by slash
						else if (reSimplePairSlash.Match(text).Length != 0) {	// pair like in NN/NN 
							EntityWordInfos[i] = LegacyEntityWordTypes.SimplePairSlash + LegacyEntityWordTypes.ClsStructuredNumeric;
						}
						
						// 
						// Many digits:
						// NNNN-NN-NN
						// NN-NN-NNNN
						else if (reThreeDash.Match(text).Length != 0) {
							Match m13 = reThreeDash.Match(text);
							string g1 = m13.Groups[1].Value;
							string g2 = m13.Groups[2].Value;
							string g3 = m13.Groups[3].Value;
							
							EntityWordInfos[i] = checkIfDate(g1, g2, g3, true);
						}

						// 
						// NNNN/NN/NN
						// NN/NN/NNNN
						else if (reThreeSlash.Match(text).Length != 0) {
							Match m13 = reThreeSlash.Match(text);
							string g1 = m13.Groups[1].Value;
							string g2 = m13.Groups[2].Value;
							string g3 = m13.Groups[3].Value;

							EntityWordInfos[i] = checkIfDate(g1, g2, g3, false);
						}

						// 
						// NNNN.NN.NN
						// NN.NN.NNNN
						else if (reThreeDot.Match(text).Length != 0) {
							Match m13 = reThreeDot.Match(text);
							string g1 = m13.Groups[1].Value;
							string g2 = m13.Groups[2].Value;
							string g3 = m13.Groups[3].Value;

							uint checkR = checkIfDate(g1, g2, g3, false);
							if (checkR == (LegacyEntityWordTypes.DateSlash422 + LegacyEntityWordTypes.ClsStructuredNumeric)) {
								EntityWordInfos[i] = LegacyEntityWordTypes.DateDot422 + LegacyEntityWordTypes.ClsStructuredNumeric;
							}
							else if (checkR == (LegacyEntityWordTypes.DateSlash224 + LegacyEntityWordTypes.ClsStructuredNumeric)) {
								EntityWordInfos[i] = LegacyEntityWordTypes.DateDot224 + LegacyEntityWordTypes.ClsStructuredNumeric;
							}
						}
						
						// The second chain runs only if the first typed nothing, so a plain number
						// is never typed twice.
						if (EntityWordInfos[i] == LegacyEntityWordTypes.None) {
							if (reMinusSimple.Match(text).Length != 0) {			// -[0-9]+
								EntityWordInfos[i] = LegacyEntityWordTypes.MinusSimple + LegacyEntityWordTypes.ClsRealNumeric;
							}
							
							//
							// -##.##
							else if (reMinusFractionDot.Match(text).Length != 0) {	// -[0-9]+.[0-9]+
								EntityWordInfos[i] = LegacyEntityWordTypes.MinusFractionDot + LegacyEntityWordTypes.ClsRealNumeric;
							}

							//
							// -##,##
							else if (reMinusFractionComma.Match(text).Length != 0) {	// -[0-9]+,[0-9]+
								EntityWordInfos[i] = LegacyEntityWordTypes.MinusFractionComma + LegacyEntityWordTypes.ClsRealNumeric;
							}
								
							//
							// +##
							else if (rePlusSimple.Match(text).Length != 0) {			// +[0-9]+
								EntityWordInfos[i] = LegacyEntityWordTypes.PlusSimple + LegacyEntityWordTypes.ClsRealNumeric;
							}
							
							//
							// +##.##
							else if (rePlusFractionDot.Match(text).Length != 0) {	// +[0-9]+.[0-9]+
								EntityWordInfos[i] = LegacyEntityWordTypes.PlusFractionDot + LegacyEntityWordTypes.ClsRealNumeric;
							}

							//
							// +##,##
							else if (rePlusFractionComma.Match(text).Length != 0) {	// +[0-9]+,[0-9]+
								EntityWordInfos[i] = LegacyEntityWordTypes.PlusFractionComma + LegacyEntityWordTypes.ClsRealNumeric;
							}
							
							// n.n.n
							// NN.NN.NNN.NN
							else if (reMultiDotChapter1.Match(text).Length != 0) {		// 2.34.78, 2.3.4 or 89.34.34.54
								EntityWordInfos[i] = LegacyEntityWordTypes.MultiDotChapter + LegacyEntityWordTypes.ClsNumericCode;
							}
							
							// A.55.44.87.54
							else if (reMultiDotChapter2.Match(text).Length != 0) {
								EntityWordInfos[i] = LegacyEntityWordTypes.MultiDotChapter + LegacyEntityWordTypes.ClsNumericCode;
							}
							
							// DIGITS-LETTER
							else if (reDigitsLetter.Match(text).Length != 0) {			// 20g, 60M
								EntityWordInfos[i] = LegacyEntityWordTypes.DigitsLetter + LegacyEntityWordTypes.ClsNumericCode;
							}
							
							// LC34321S
							// LCS08145A 
							else if (reULettersDigits.Match(text).Length != 0) {		// LC34321S 
								EntityWordInfos[i] = LegacyEntityWordTypes.ULettersDigits + LegacyEntityWordTypes.ClsNumericCode;
							}
							
							// Ellipsis
							else if (reMonster1.Match(text).Length != 0) {			// Ellipsis
								EntityWordInfos[i] = LegacyEntityWordTypes.Monster1 + LegacyEntityWordTypes.ClsMonster;
							}
							
							// 
							// no letters at all, like ##=###
							else if (reMonster2.Match(text).Length != 0) {
								EntityWordInfos[i] = LegacyEntityWordTypes.Monster2 + LegacyEntityWordTypes.ClsMonster;
							}
							
							else {
								// Fallback: a word with at least 4 non-letters, or more
								// non-letters than letters, is typed as Monster3. Devanagari,
								// Vedic, Bengali and Gujarati marks count as letters even where
								// Char.IsLetter says no.
								int digitCount = 0;
								int letterCount = 0;
								
								foreach (char ch in text)
								{
									if (Char.IsLetter(ch))
									{
										letterCount++;
									}
									else
									{
										int code = (int)ch;
										if (code >= 0x0900 && code <= 0x097F) 			// Devanagari
										{
											letterCount++;
										}
										else if (code >= 0xA8E0 && code <= 0xA8FB) 		// Devanagari extended
										{
											letterCount++;
										}
										else if (code >= 0x1CD0 && code <= 0x1CF2) 		// Vedic extensions
										{
											letterCount++;
										}
										else if (code >= 0x0980 && code <= 0x09FB) 		// Bengali
										{
											letterCount++;
										}
										else if (code >= 0x0a80 && code <= 0x0aff) 		// Gujarati
										{
											letterCount++;
										}
										else
										{
											digitCount++;
										}
									}
								}
								
								if (digitCount >= 4 || digitCount > letterCount) 
								{
									EntityWordInfos[i] = LegacyEntityWordTypes.Monster3 + LegacyEntityWordTypes.ClsMonster;			// many digits: 288880741
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts each word at None and takes the type of a recognised entity whose span matches
		/// the word exactly; such words are no longer punctuation.
		/// </summary>
		private void fillMWEntities(List<RecognizedEntity> rectities) 
		{
			// fill entitiy data block in the word array.
			EntityWordInfos = new List<uint>(words.Length);
			
			for (int i = 0; i != words.Length; ++i) {
				EntityWordInfos.Add(LegacyEntityWordTypes.None);
				
				foreach (RecognizedEntity re in rectities) {
					if (re.Start == words[i].Start && re.Length == words[i].Length) {
						EntityWordInfos[i] = re.Type;
						words[i].Punctuation = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Find a range of word indices that need replacement according to the start and length.
		/// The real results are positionFirst and positionLast; consume wisely.
		/// </summary>
		private void findWords(int start, int length, List<LegacyWord> wdList, out int wdPosFirst, out int wdPosLast)
		{
			bool foundFirst = false;
			bool foundLast = false;
			
			wdPosFirst = wdPosLast = -1;		// reset
							
			for (int i = 0; i != wdList.Count; ++i) {
				if (wdList[i].Start - 1 == start) {
					wdPosFirst = i;
					foundFirst = true;
				}
				if (wdList[i].Start - 1 + wdList[i].Length == start + length) {
					wdPosLast = i;
					foundLast = true;
				}
				 
				// The loop stops once a word starts after the wanted start without the first word
				// found, since words are in text order.
				if ((!foundFirst && (wdList[i].Start - 1 > start)) && foundFirst == false) {
					break;
				}
				
				if (!foundLast && (wdList[i].Start - 1 + wdList[i].Length) > (start + length)) {
					break;
				}
			}
			if (!(foundFirst && foundLast)) {
				wdPosFirst = wdPosLast = -1;
			}
		}

		/// <summary>
		/// Test whether the regexp matches any range in the word array, and collapse words into
		/// the newWords array. Words in the newWords index are special, these are not split
		/// even though they might contain punctuation characters or other dividers.
		/// </summary>
		/// <param name="ntr">The string, its starting position and the text.</param>
		/// <param name="re">The regular expression.</param>
		/// <param name="ewt">The entity word type, delimited by class constants.</param>
		/// <param name="newWords">The new words array, where words in recognized entities are unified.</param>
		/// <param name="rectities">The list to be augmented of recognized entities.</param>
		private void matchEntity(NoTagRange ntr, Regex re, uint ewt, List<LegacyWord> newWords, List<RecognizedEntity> rectities)
		{
			MatchCollection mc = re.Matches(ntr.RangeText);

			foreach (Match m in mc) {
				int wrdPosFirst, wrdPosLast;
				findWords(m.Index + ntr.StartPos, m.Length, newWords, out wrdPosFirst, out wrdPosLast);
				
				if (wrdPosFirst != -1) {
					// Only the end of the last merged word counts: each loop pass takes the next
					// word's end and removes that word, so the list shrinks under the fixed index
					// wrdPosFirst + 1.
					int totalLength = newWords[wrdPosFirst].Start + newWords[wrdPosFirst].Length;
					
					// merge into 1.
					for (int i = wrdPosFirst + 1; i <= wrdPosLast; ++i) {
						totalLength = newWords[wrdPosFirst + 1].Start + newWords[wrdPosFirst + 1].Length;
						newWords.RemoveAt(wrdPosFirst + 1);
					}
					LegacyWord wd = newWords[wrdPosFirst];
					// Example: words at Start 1 Length 3 and Start 5 Length 3 merge into Start 1,
					// Length 8 - 1 = 7, white space included.
					wd.Length = totalLength - newWords[wrdPosFirst].Start;
					newWords[wrdPosFirst] = wd;
					rectities.Add(new RecognizedEntity(wd.Start, wd.Length, ewt));
				}
			}
		}

		/// <summary>
		/// Parses segmental text for multi-word entities.
		/// First: extract blocks that can take regular expression analysis (not tagged text)
		/// Second: recognize entities and have the new word collection to store the matching words
		/// already tag-stripped.
		/// </summary>
		/// <returns>The recognized entities.</returns>
		private List<RecognizedEntity> doMultiWordEntities() {
			// 
			// nothing to do if no text at all
			List<RecognizedEntity> rectities = new List<RecognizedEntity>();

			if (text.Length == 0)
				return rectities;

			
			// 
			// List of text ranges (not tagged)
			List<NoTagRange> ranges = new List<NoTagRange>();

			int prev = 0;
			foreach (LegacyTag tag in tags)
			{
				// Tagged ranges are trimmed and their start moved by the trimmed length, so match
				// positions map straight back to text positions.
				if (tag.pos > prev)         // there is an on-inline area
				{
					string s = text.Substring(prev, tag.pos - prev);
					int lt = s.Length;

					s = s.TrimStart();      // need to update start position of the fragment
					lt -= s.Length;         // how many characters has been lost of the fragment
					s = s.TrimEnd();

					if (!string.IsNullOrEmpty(s))
					{
						// s has the trimmed on-inline segment fragment
						ranges.Add(new NoTagRange(prev + lt, s));
					}
					prev = tag.pos;
				}
			}

			// Text after the last tag is matched too; when the last tag is at the text end this
			// adds nothing.
			if (prev != text.Length) 
			{
				// last on-tag till the end.
				string s = text.Substring(prev, text.Length - prev);
				int lt = s.Length;

				s = s.TrimStart();      // need to update start position of the fragment
				lt -= s.Length;         // how many characters has been lost of the fragment
				s = s.TrimEnd();

				if (!string.IsNullOrEmpty(s))
				{
					ranges.Add(new NoTagRange(prev + lt, s));
				}
				
			}


			// 
			// shallow-copy of tagless-all-word	
			List<LegacyWord> newWords = new List<LegacyWord>(words.Length);

			foreach (LegacyWord w in words) 
				newWords.Add(w);
			
			foreach (NoTagRange ntr in ranges)
			{
				// 
				// URLs
				matchEntity(ntr, reURL1, LegacyEntityWordTypes.URL + LegacyEntityWordTypes.ClsIdentifier, newWords, rectities);

				// 
				// Emails
				matchEntity(ntr, reEmail, LegacyEntityWordTypes.Email + LegacyEntityWordTypes.ClsIdentifier, newWords, rectities);
				
				// 
				// Long numbers, Reference number1: four groups
				matchEntity(ntr, reNumber4Parts, LegacyEntityWordTypes.LongSimple4Parts + LegacyEntityWordTypes.ClsRealNumeric, newWords, rectities);
				
				// 
				// three groups
				matchEntity(ntr, reNumber3Parts, LegacyEntityWordTypes.LongSimple3Parts + LegacyEntityWordTypes.ClsRealNumeric, newWords, rectities);

				// 
				// two groups
				matchEntity(ntr, reNumber2Parts, LegacyEntityWordTypes.LongSimple2Parts + LegacyEntityWordTypes.ClsRealNumeric, newWords, rectities);
			}

			// 
			// set words to the eventually shorter array
			words = newWords.ToArray();

			return rectities;
		}



		/// <summary>
		/// Splits the LegacyWord in two; the right part is toSplitRight characters long.
		/// </summary>
		/// <param name="w"></param>
		/// <param name="toSplitRight"></param>
		/// <param name="newWords"></param>
		private void splitNumberRight(LegacyWord w, int toSplitRight, List<LegacyWord> newWords)
		{
			// Two pieces: the left one keeps Start; the right one is toSplitRight characters long
			// and follows right after it.
			LegacyWord wn;
			wn.Start = w.Start;
			wn.RightToLeft = false;
			wn.Punctuation = false;
			wn.Asian = false;
			wn.Length = w.Length - toSplitRight;
			newWords.Add(wn);

			wn.Start = wn.Start + wn.Length;
			wn.Length = toSplitRight;
			
			newWords.Add(wn);
		}

		/// <summary>
		/// Splits numbers from units and symbols:
		/// 
		/// 1000g => 1000 g
		/// </summary>
		private void splitFromNumbers()
		{
			List<LegacyWord> newWords = new List<LegacyWord>();
			Match m;
			foreach (LegacyWord wrd in words) {
				if (wrd.Asian || wrd.Punctuation) {
					newWords.Add(wrd);
					continue;
				}

				string text = Text.Substring(wrd.Start - 1, wrd.Length);

	            // ## +...
				m = reNumberRight.Match(text);
                // The unit group decides the split. Example: "1000kg" matches with group 2 "kg",
                // giving "1000" and "kg".
                if (m.Length != 0)
                {
                    splitNumberRight(wrd, m.Groups[2].Length, newWords);
                    continue;
                }


                // #-suffix
				m = reNumberAffix.Match(text);
				if (m.Length != 0) {
					splitNumberRight(wrd, m.Groups[2].Length, newWords);
					continue;
				}
                
                

				// <11.45dB
				m = reLeftSymbol1.Match(text);
				// One leading symbol is split off: "<11" gives "<" and "11".
				if (m.Length != 0) {
					splitNumberRight(wrd, wrd.Length - 1, newWords);
					continue;
				}
				
				// <=11.45dB
				m = reLeftSymbol2.Match(text);
				if (m.Length != 0) {
					splitNumberRight(wrd, wrd.Length - 2, newWords);
					continue;
				}
				
				
				// Doc.5.6mm
				// "Doc.5.6mm" => "Doc" "." "5.6mm"
				m = reLeftAbbrev.Match(text);
				// "Doc.5.6mm" gives "Doc", "." and "5.6mm"; the dot is a punctuation word.
				if (m.Length != 0) {
					int leftLetterCount = m.Groups[1].Length;			// Doc

					LegacyWord wn;
					wn.RightToLeft = false;
					wn.Punctuation = false;
					wn.Asian = false;
					wn.Start = wrd.Start;

					// "Doc"
					wn.Length = leftLetterCount;
					newWords.Add(wn);

					// "."
					wn.Punctuation = true;
					wn.Start = wrd.Start + wn.Length;
					wn.Length = 1;
					newWords.Add(wn);

					// "5.6mm"
					wn.Punctuation = false;
					wn.Start = wn.Start + wn.Length;
					wn.Length = wrd.Length - (leftLetterCount + 1);
					newWords.Add(wn);
					
					continue;
				}


				// not a number: at all
				newWords.Add(wrd);
			}

			words = newWords.ToArray();
		}

		#endregion

		#region copy and save, load, sgml

        /// <summary>
        /// Writes the segment into the buffer.
        /// </summary>
        /// <param name="buf"></param>
        public void CompactSave(LegacyByteBuffer buf)
        {
            // Two 0xFF bytes open every saved segment; CompactLoad skips them, or a four-byte
            // header that starts with 'M' 'Q', before it reads the text.
            buf.WriteByte(0xFF);
            buf.WriteByte(0xFF);
            buf.WriteString(text);
            
            // Flag bits: 1 original, 4 enterForcedEnd, 8 no-split-join, 16 comment, 64/128
            // starting/ending white space, 256 context, 512 sequence number, 1024 extra 3-byte
            // value, 2048 skip region, 4096 labels in order, 8192 all-RTL, 16384 subsegment infos,
            // 32768 minor-version data. Bits 2 and 32 are only read by CompactLoad, never written
            // here.
            ushort flags = 0;
			if (original != null) flags += 1;
            if (enterForcedEnd) flags += 4;
            if (NoSplitJoinMQ) flags += 8;
            if (Comment != null) flags += 16;

            // Null white space is turned into "" so that the length tests below and later writes
            // never see null.
            if (startingws == null)
                startingws = "";
            if (endingws == null)
                endingws = "";

            if ((startingws != null) && (startingws.Length > 0)) flags += 64;
            if ((endingws != null) && (endingws.Length > 0)) flags += 128;

            if (Context != null) flags += 256;
			
            if (this.sequenceNumber >= 0) flags += 512;

			// mqa is always 0 here, so bit 1024 is always set and three bytes of zero are always
			// written after the sequence number.
			int mqa;
			mqa = 0;
			if ((mqa >= 0))
				flags += 1024;
			
			// Bit 2048 tells the reader that a skip region follows; without it CompactLoad reads
			// nothing after the fixed part.
			flags |= 1 << 11;
			// Bit 4096 is set when labels are in order; the reader sets outOfOrderLabels when the
			// bit is absent.
			if (!outOfOrderLabels)
				flags |= 1 << 12;
			
			
			if (rtlIndication != RTLIndicationOptions.None) {
				// Only None and AllCharactersInText fit into the single flag bit; any other value
				// would be lost on load, so it throws.
				if (rtlIndication != RTLIndicationOptions.AllCharactersInText) {
					throw new System.InvalidOperationException("Forgotten RTLIndicationOptions value");
				}
				else {
					flags += 8192;
				}
			}
			
			if (subSegmentLookupInfos != null && subSegmentLookupInfos.Count > 0)
				flags += 16384;

			if (LastSavedMinorVersion != uint.MaxValue)
				flags += 32768;

            // Flags must be written before any optional field, because the reader decides from
            // them which fields follow.
            buf.Write2ByteUint(flags);

            if (Comment != null)
                buf.WriteString(Comment);

            // The original segment is written as a whole nested segment, with its own header and
            // flags, right after the comment.
            if (original != null)
            {
                original.CompactSave(buf);
            }
			
            if ((flags & 64) > 0) buf.WriteString(startingws);
            if ((flags & 128) > 0) buf.WriteString(endingws);

            // Each tag is preceded by a type byte, 0 for a segment part and 1 for an ITag, which
            // CompactLoad maps back to the class.
            buf.Write2ByteUint(tags.Count);
            foreach (LegacyTag tag in tags)
            {
                if (tag is LegacySegmentPart) buf.WriteByte(0);
                else if (tag is LegacyITag) buf.WriteByte(1);
                tag.CompactSave(buf);
            }
            buf.Write2ByteUint(charFormats.Length);
            foreach (LegacyCharFormat cf in charFormats)
            {
                cf.CompactSave(buf);
            }

            if (Context != null) buf.WriteString(Context);
            buf.WriteGUID(id);

            if (sequenceNumber >= 0)
            {
                buf.Write3ByteUint(sequenceNumber);
            }
			
			if (mqa >= 0)
                buf.Write3ByteUint(mqa);
            
            // Everything between here and EndSkipBytesRegion can be skipped as a block, so readers
            // that know fewer trailing fields still land on the next segment.
            int skipRegionPos = buf.StartSkipBytesRegion();

            int count = 0;
			if (rightToLeftRuns != null)
				count = rightToLeftRuns.Length;

			buf.Write2ByteUint(count);

			if (rightToLeftRuns != null)
			{
				foreach (LegacyRightToLeftRun r in rightToLeftRuns)
				{
					r.CompactSave(buf);
				}
			}
            
            // The counter itself is stored, not only the boolean bit 8, so nested no-split-join
            // reasons survive a save and load.
            buf.WriteByte(noSplitJoinCounter);

            if (subSegmentLookupInfos != null && subSegmentLookupInfos.Count > 0)
            {
            	buf.Write3ByteUint(subSegmentLookupInfos.Count);
            	foreach (LegacySubSegmentLookupInfo subInfo in subSegmentLookupInfos) {
            		subInfo.CompactSave(buf);
            	}
            }

            if (LastSavedMinorVersion != uint.MaxValue)
            {
                buf.Write3ByteUint((int)LastSavedMinorVersion);
                buf.Write4ByteUint(MinorVersionStoreFilePos);
                buf.Write4ByteUint(PreviousMinorVersionStoreFilePos);
            }

            buf.EndSkipBytesRegion(skipRegionPos);
        }

        /// <summary>
        /// Reads the segment from the buffer.
        /// </summary>
        /// <param name="buf"></param>
        public void CompactLoad(LegacyByteBuffer buf)
        {
            // CompactLoad recurses for original and nested segments; this throws before a deeply
            // nested buffer overflows the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();

            // Either header form is accepted; if neither is present, the text is read from the
            // current position.
            if (buf.PeekByte() == 'M' && buf.PeekByte(1) == 'Q')
            {
                buf.ReadUint();
            }
            else if (buf.PeekByte() == 0xff && buf.PeekByte(1) == 0xff)
            {
                buf.Read2ByteUint();
            }
            text = buf.ReadString();

            ushort flags = (ushort) buf.Read2ByteUint();
            if ((flags & 16) > 0) Comment = buf.ReadString();

            if ((flags & 1) > 0)
            {
                original = new LegacySegment();
                original.CompactLoad(buf);
            }

            // Bit 2 and bit 32 carry segments that are read only to move past them in the buffer;
            // the results are dropped.
            if ((flags & 2) > 0)
            {
                LegacySegment sc = new LegacySegment();
                sc.CompactLoad(buf);
            }

            enterForcedEnd = (flags & 4) > 0;

            if ((flags & 32) > 0)
            {
                List<LegacySegment> list = new List<LegacySegment>();
                int cnt = (int)buf.Read2ByteUint();
                while (cnt > 0)
                {
                    cnt--;
                    LegacySegment co = new LegacySegment();
                    co.CompactLoad(buf);
                    list.Add(co);
                }
            }

            if ((flags & 64) > 0) startingws = buf.ReadString();
            if ((flags & 128) > 0) endingws = buf.ReadString();
            
            {
                int cnt = (int)buf.Read2ByteUint();
                while (cnt > 0)
                {
                    cnt--;
                    byte tagType = buf.ReadByte();
                    LegacyTag tag;
                    if (tagType == 0) tag = new LegacySegmentPart();
                    else if (tagType == 1) tag = new LegacyITag();
					else throw new InvalidOperationException("Unknown tag type in CompactLoad");
                    tag.CompactLoad(buf);
                    // AddTag throws if a tag position is lower than the previous one, so an
                    // out-of-order tag list in the buffer stops the load.
                    AddTag(tag);
                }
            }
            
            {
                int cnt = (int)buf.Read2ByteUint();
                charFormats = new LegacyCharFormat[cnt];
                int i = 0;
                while (cnt > 0)
                {
                    cnt--;
                    // charFormats holds value types; CompactLoad is called on the array element
                    // itself so that the loaded data stays in the array.
                    charFormats[i++].CompactLoad(buf);
                }
            }

            if ((flags & 256) > 0) Context = buf.ReadString();
            id = buf.ReadGUID();
            
            if ((flags & 512) > 0)
            {
                this.sequenceNumber = buf.Read3ByteUint();
            }
            else this.sequenceNumber = -1;
			
            int mqa;
			
			if ((flags & 1024) > 0) {
				mqa = buf.Read3ByteUint();
			}
			else mqa = -1;
			
			// A missing bit 4096 means out-of-order labels, so older data written without the bit
			// loads with outOfOrderLabels true.
			outOfOrderLabels = (flags & (1 << 12)) == 0;
			
			if ((flags & 8192) != 0) {
				RTLIndication = RTLIndicationOptions.AllCharactersInText;
			}
			else {
				RTLIndication = RTLIndicationOptions.None;
			}
			
			int ixStart = buf.Position;

			int skipRegionEnd = ixStart;

            // Without bit 2048, skipRegionEnd stays at the current position and every field of the
            // skip region below is treated as absent.
            if ((flags & 2048) > 0)
            {
                skipRegionEnd = buf.GetSkipRegionEndPosition();
            }
           
            // Each trailing field is read only while the skip region still has bytes, in the same
            // order as CompactSave writes them.
            if ((skipRegionEnd > buf.Position))
            {
                int cnt = (int)buf.Read2ByteUint();
                rightToLeftRuns = new LegacyRightToLeftRun[cnt];
                int i = 0;
                while (cnt > 0)
                {
                    cnt--;
                    rightToLeftRuns[i++].CompactLoad(buf);
                }
            }
            else
            {
                rightToLeftRuns = new LegacyRightToLeftRun[0];
            }
			
			// When the counter byte is there, it wins; otherwise the single legacy bit 8 becomes
			// one no-split-join reason.
			if (skipRegionEnd > buf.Position) {
				noSplitJoinCounter = buf.ReadByte();
				NoSplitJoin = NoSplitJoinMQ;
			}
			else if ((flags & 8) > 0) {
				// legacy noSplitJoin flag
				AddNoSplitJoinReason();
			}

			if (skipRegionEnd > buf.Position && (flags & 16384) > 0) {
				int subInfoCnt = buf.Read3ByteUint();
				if (subInfoCnt > 0 && subSegmentLookupInfos == null)
					subSegmentLookupInfos = new List<LegacySubSegmentLookupInfo>();

				while (subInfoCnt > 0) {
					LegacySubSegmentLookupInfo subInfo = new LegacySubSegmentLookupInfo();
					subInfo.CompactLoad(buf);
					subSegmentLookupInfos.Add(subInfo);
					subInfoCnt--;
				}
			}

			if (skipRegionEnd > buf.Position && (flags & 32768) != 0) {
				this.LastSavedMinorVersion = (uint)buf.Read3ByteUint();
				this.MinorVersionStoreFilePos = buf.Read4ByteUint();
				this.PreviousMinorVersionStoreFilePos = buf.Read4ByteUint();
			}

			// Skip whatever is left of the skip region.
            buf.SkipToEndOfSkipRegion(skipRegionEnd);

			// The hash is computed from the loaded text, formatting and tags, and not read from
			// the buffer.
			this.hash = GetHashCode(true, true);
        }

        #endregion

        #region Text and tag management

        /// <summary>
        /// Gets the segment plain text (without any style information).
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
        }

        /// <summary>
        /// Sets the text without moving tags, formats or runs; callers must keep them within the
        /// new length.
        /// </summary>
        public void resetText(string text)
        {
            this.text = text;
            words = null;
        }

        /// <summary>
        /// Gets all the words. Build if necessary.
        /// </summary>
        public LegacyWord[] Words
        {
            get
            {
                if (words == null)
                    BuildWords();

                return words;
            }
        }

        /// <summary>
        /// Clears the words; they are rebuilt on next access.
        /// </summary>
        public void ClearWords() 
		{
			this.words = null;
		}

        /// <summary>
        /// Gets (possibly null) array of words in string format.
        /// </summary>
        /// <returns></returns>
        public string[] GetWordsAsStrings()
        {
            if (words != null)
            {
                string[] newWord = new string[words.Length];
                for (int i = 0; i < words.Length; i++)
                {
                    newWord[i] = text.Substring(words[i].Start - 1, words[i].Length);
                }
                return newWord;
            }
            else return null;
        }

        /// <summary>
        /// Returns true if there is no text, tags etc in this segment.
        /// </summary>
        public bool IsTextEmpty()
        {
            // Empty text counts as empty only when there are no ITags; segment parts alone do not
            // count.
            if (Text == null || Text == string.Empty)
                if (ITags == null || ITags.Length == 0)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns true if the segment has no text.
        /// </summary>
        /// <returns></returns>
        public bool ContainsOnlyTags()
        {
            if (string.IsNullOrEmpty(text))
                return true;
            return false;
        }

        /// <summary>
        /// Null counts as allowed, so StartingWS and EndingWS accept null.
        /// </summary>
        private bool containsOnlyWSAndFormatingChars(string val)
        {
            if (val != null)
                for (int i = 0; i < val.Length; i++)
                    if (!Char.IsWhiteSpace(val[i]) && !isFormattingChar(val[i]) && !CharType.IsBidirectionalDirectiveChar(val[i]) && val[i] != '\n')
                        return false;

            return true;
        }

        /// <summary>
        /// Gets/sets the starting WS at the begining of the segment.
        /// </summary>
        public string StartingWS
        {
            get
            {
                return this.startingws;
            }
            set
            {
                if (this.containsOnlyWSAndFormatingChars(value))
                    this.startingws = value;
                else throw new ArgumentException("Attempting to set StartingWS to string that has non-WS characters");
            }
        }
        /// <summary>
        /// Gets/sets the ending WS at the end of the segment.
        /// </summary>
        public string EndingWS
        {
            get
            {
                return this.endingws;
            }
            set
            {
                if (this.containsOnlyWSAndFormatingChars(value))
                    this.endingws = value;
                else throw new ArgumentException("Attempting to set EndingWS to string that has non-WS characters");
            }
        }

        /// <summary>
        /// Gets the starting ws with formatting chars removed.
        /// </summary>
        public string StartingWSWithoutFormating
        {
            get
            {
                return removeFormattingChars(startingws);
            }
        }
        /// <summary>
        /// Gets the ending ws with formatting chars removed.
        /// </summary>
        public string EndingWSWithoutFormating
        {
            get
            {
                return removeFormattingChars(endingws);
            }
        }

        /// <summary>
        /// Used on import, to determine whether there is some actual text that is preceeded by white space,
        /// or the white space is the last thing in the paragraph.
        /// </summary>
        public void CreateStartingWSFromActualText()
        {
            this.words = null;
            
            // With no tag found, the white space search covers the whole text.
            int endOfWhiteSpace = text.Length;
            
            for (int i = 0; i < tags.Count; i++)
            {
                if (tags[i] is LegacySegmentPart)
                {
                    // A visible segment part, or the last tag, ends the search; a label with only
                    // white space before it is removed first.
                    if (((LegacySegmentPart)tags[i]).HasFollowingObject || i == tags.Count -1)
                    {
                        endOfWhiteSpace = (tags[i]).pos;
                        break;
                    }
                    //Remove the label if only white space precedes it.
                    if (i != tags.Count - 1 && string.IsNullOrEmpty(text.Substring(0,tags[i].pos).Trim()))
                    {
                        tags.Remove((tags[i]));
                        i--;
                        continue;
                    }
                    endOfWhiteSpace = (tags[i]).pos;
                    break;
                }
                if (tags[i] is LegacyITag)
                {
                    endOfWhiteSpace = (tags[i]).pos;
                    break;
                }
                // Only the first tag's type is decisive; any tag class other than these two
                // throws.
                throw new InvalidOperationException("Assertion: Unknown tag type in CreateStartingWSFromActualText");
            }

            int firstNonWhiteSpaceCharInSegment = 0;
            // Bidirectional control characters are treated as white space, so they go into
            // startingws.
            while (firstNonWhiteSpaceCharInSegment < endOfWhiteSpace)
            {
                if (CharType.IsBidirectionalDirectiveChar(text[firstNonWhiteSpaceCharInSegment]))
                {
                    firstNonWhiteSpaceCharInSegment++;
                    continue;
                }

                if (!Char.IsWhiteSpace(text[firstNonWhiteSpaceCharInSegment]))
                {
                    break;
                }
                firstNonWhiteSpaceCharInSegment++;
            }

            this.startingws = text.Substring(0, firstNonWhiteSpaceCharInSegment);
            this.text = text.Substring(firstNonWhiteSpaceCharInSegment);

            if (tags != null)
            {
                for (int i = 0; i < tags.Count; i++)
                {
                    // Every tag moves left by the cut length. A tag inside the cut white space
                    // would get a negative position, which CheckSegmentHealth later reports.
                    tags[i].pos -= startingws.Length;
                }
            }

            if (charFormats != null)
            {
                for (int i = 0; i < charFormats.Length; i++)
                {
                    LegacyCharFormat cf = (LegacyCharFormat)charFormats[i];

                    // Bold/italic/underline marks are written into startingws; a format that
                    // reaches past the cut keeps the rest, shifted to the new text start.
                    if (addFormatingIndicatorsToString(ref startingws, cf, 0) == 1)
                    {
                        // since the indicators are removed, the lenght of the string has to be subtracted from the start and lenght

                        int withoutInd = GetLengthWithoutFormattingChars(startingws);
                        if (cf.Start > withoutInd)
                            cf.Start -= withoutInd;
                        else
                        {
                            cf.Length -= (withoutInd - cf.Start);
                            cf.Start = 0;
                        }
                        charFormats[i] = cf;
                    }
                    else
                    {
                        this.RemoveCharFormat(i);
                        i--;
                    }
                }
            }

            if (rightToLeftRuns != null) {
            	for (int i = 0; i < rightToLeftRuns.Length; ++i) {
            		LegacyRightToLeftRun w = rightToLeftRuns[i];
            		// A run that ends inside the cut white space is removed; one that crosses it
            		// is shortened and starts at 0.
            		int withoutInd = GetLengthWithoutFormattingChars(startingws);
                    if (w.Start + w.Length > withoutInd) 
                    {
                        if (w.Start > withoutInd)
                            w.Start -= withoutInd;
                        else
                        {
                            w.Length -= (withoutInd - w.Start);
                            w.Start = 0;
                        }
						rightToLeftRuns[i] = w;
                    }
                    else
                    {
                        removeRightToLeft(i);
                        i--;
                    }
            	}
            }


            if (SplitPosList != null)
            {
                for (int i = 0; i < SplitPosList.Count; i++)
                {
                    // Split positions inside the cut white space collapse into one position 0.
                    if ((int)SplitPosList[i] <= GetLengthWithoutFormattingChars(startingws))
                    {
                        SplitPosList.RemoveAt(i);
                        i--;
                        if (!SplitPosList.Contains(0))
                        {
                            i++;
                            SplitPosList.Insert(i, 0);
                        }
                    }
                    else
                        SplitPosList[i] = (int)SplitPosList[i] - GetLengthWithoutFormattingChars(startingws);
                }
            }

            // Tags are really deleted at this point
            this.ClearTagBuffers();
        }
        /// <summary>
        /// Used on import, to determine whether there is some actual text that is followed by white space,
        /// or the white space is the last thing in the paragraph.
        /// </summary>
        public void CreateEndingWSFromActualText()
        {
            this.words = null;

            int startOfEndingWs = 0;            
            // The search starts before the last tag, since the last tag sits at the text end.
            for (int i = tags.Count - 2; i >= 0; i--)
            {
                if (tags[i] is LegacySegmentPart)
                {
                    if (((LegacySegmentPart)tags[i]).HasFollowingObject)
                    {
                        startOfEndingWs = (tags[i]).pos;
                        break;
                    }
                    //Remove the label if only white space follows it.
                    if (i != tags.Count - 1 && string.IsNullOrEmpty(text.Substring(tags[i].pos, tags[i + 1].pos - tags[i].pos).Trim()))
                    {
                        tags.Remove((tags[i]));
                        continue;
                    }
                    startOfEndingWs = (tags[i]).pos;
                    break;
                }
                if (tags[i] is LegacyITag)
                {
                    startOfEndingWs = (tags[i]).pos;
                    break;
                }
                throw new InvalidOperationException("Assertion: Unknown tag type in CreateEndingWSFromActualText");
            }

            int lastNonWhitespaceChar = 0;
            // Chars are cut from the end only back to the last visible tag, so no tag falls inside
            // endingws.
            while ((text.Length - lastNonWhitespaceChar) > startOfEndingWs)
            {
                if (CharType.IsBidirectionalDirectiveChar(text[text.Length - 1 - lastNonWhitespaceChar])) {
                    lastNonWhitespaceChar++;
                    continue;
                }
                
                if (!Char.IsWhiteSpace(text[text.Length - 1 - lastNonWhitespaceChar]))
                {                    
                    break;
                }
                lastNonWhitespaceChar++;
            }

            endingws = text.Substring(text.Length - lastNonWhitespaceChar);
            text = text.Substring(0, text.Length - lastNonWhitespaceChar);

            // Only the last tag is moved onto the new text end; the others stay where they were.
            tags[tags.Count - 1].pos -= endingws.Length;

            if (charFormats != null)
            {

                for (int i = 0; i < charFormats.Length; i++)
                {
                    LegacyCharFormat cf = (LegacyCharFormat)charFormats[i];

                    // A format that stays within the text is cut at the text end; one that starts
                    // in the cut white space is removed from charFormats and kept only as marks in
                    // endingws.
                    if (addFormatingIndicatorsToString(ref endingws, cf, this.text.Length) == -1)
                    {
                        //need to cut the pars that intrude to ws
                        int intrude = cf.Start + cf.Length - this.text.Length;

                        if (intrude > 0)
                            cf.Length -= intrude;

                        charFormats[i] = cf;
                    }
                    else
                    {
                        this.RemoveCharFormat(i);
                        i--;
                    }
                }
            }

            if (rightToLeftRuns != null) {
            	for (int i = 0; i < rightToLeftRuns.Length; ++i) {
            		LegacyRightToLeftRun r = rightToLeftRuns[i];
					if (r.Start < text.Length) {
                        int intrude = r.Start + r.Length - text.Length;

                        if (intrude > 0)
                            r.Length -= intrude;
                        rightToLeftRuns[i] = r;
                    }
                    else 
                    {
						removeRightToLeft(i);
						i--;
					}
            	}
            }

            if (SplitPosList != null)
            {
                for (int i = 0; i < SplitPosList.Count; i++)
                {
                    // Split positions past the new end collapse into one position at the text end.
                    if ((int)SplitPosList[i] > this.text.Length)
                    {
                        SplitPosList.RemoveAt(i);
                        i--;
                        if (!SplitPosList.Contains(this.text.Length))
                        {
                            i++;
                            SplitPosList.Insert(i, this.text.Length);
                        }
                    }
                }
            }

            // Tags are really deleted at this point
            this.ClearTagBuffers();
        }
        #endregion

        #region Tag and Tag buffer management
        /// <summary>
        /// Gets or sets the tags of this segment.
        /// Getting will _NEVER_ return null, this lazily creates a tag table for the segment.
        /// </summary>
        public List<LegacyTag> Tags
        {
            get
            {
                // The getter never returns null; it creates a single final label at the text end.
                if (tags == null)
                {
                    ResetTags();
                }
                return tags;
            }

            // Setting a new list drops the cached itags, segParts and words, which are built from
            // it.
            set
            {
                tags = value;
                if (tags == null)
                {
                    tags = new List<LegacyTag>();
                }
                itags = null;
                segParts = null;
                words = null;
            }
        }

        /// <summary>
        /// Adds a tag.
        /// </summary>
        /// <param name="t"></param>
        public void AddTag(LegacyTag t)
        {
            if (tags == null) 
            {
                tags = new List<LegacyTag>();
            }

            // Tags must be added in position order; equal positions are allowed, lower ones throw
            // after the tag is already in the list.
            int gotPos = -1;

            int arrayTags = tags.Count;
            if (arrayTags > 0)
            {
                gotPos = tags[arrayTags-1].pos;
            }

            if (t is LegacyITag) 
			{
				// An ITag with an empty name is refused before it gets into the list.
				if (((LegacyITag)t).Name == "") 
				{
					throw new InvalidOperationException("SegHealth (04) [AddTag]: the name field in ITags must be filled in");					
				}
			}

            this.tags.Add(t);
            if (t.pos < gotPos)
                throw new IndexOutOfRangeException("SegHealth (01) [AddTag]: Tag ordering problem");

            words = null;
            ClearTagBuffers();
        }

        /// <summary>
        /// Gets all non-segmentPart tags.
        /// </summary>
        public LegacyITag[] ITags
        {
            get
            {
                if (itags == null)
                {
                    List<LegacyITag> lst = new List<LegacyITag>();
                    if (tags != null)
                    {
                        foreach (LegacyTag t in tags)
                        {
                            if (t is LegacyITag)
                            {
                                lst.Add((LegacyITag)t);
                            }
                        }
                    }
                    itags = lst.ToArray();
                }

                return itags;
            }
        }

        /// <summary>
        /// Gets all segmentPart tags.
        /// </summary>
        public LegacySegmentPart[] SegmentParts
        {
            get
            {
                if (segParts == null)
                {
                    List<LegacySegmentPart> lst = new List<LegacySegmentPart>();
                    if (tags != null)
                    {
                        foreach (LegacyTag t in tags)
                        {
                            if (t is LegacySegmentPart)
                            {
                                lst.Add((LegacySegmentPart)t);
                            }
                        }
                    }
                   
                    segParts = lst.ToArray();
                }

                return segParts;
            }
        }

        /// <summary>
        /// Returns a list of the segment part ids of the segment
        /// </summary>
        /// <returns></returns>
        public List<string> GetSegmentPartIdxList()
        {
            List<string> combinedSegPartID = new List<string>();
            foreach (LegacySegmentPart sp in this.SegmentParts)
            {
                string idx = sp.GetLabelIndex();
                if (idx != null)
                {
                    combinedSegPartID.Add(idx);
                }
            }
            return combinedSegPartID;
        }

        /// <summary>
        /// Deletes calculated tags and itags. If the tags are built from the segmeng tag lists elsewhere
        /// in the application, you have to call this to mark the segment non-dirty.
        /// </summary>
        public void ClearTagBuffers()
        {
            itags = null;
            segParts = null;
        }

        /// <summary>
        /// Count of visible but not last segment parts in this segment.
        /// </summary>
        public int VisibleSegPartCount
        {
            get
            {
                int cnt = 0;
                // The last segment part is left out; only the others count when they have a
                // following object.
                for (int i = 0; i < this.SegmentParts.Length - 1; i++)
                {
                    if (SegmentParts[i].HasFollowingObject) cnt++;
                }
                return cnt;

            }
        }

        /// <summary>
        /// Returns true if the segment has a segment part with the given label.
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public bool ContainsSegmentPart(string label)
        {
            foreach (LegacySegmentPart lsp in this.SegmentParts)
            {
                if (lsp.GetLabelIndex() == label)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the tags at or before the given text position.
        /// </summary>
        /// <param name="textPos"></param>
        public int CountTagsToPos(int textPos)
        {
            int ret = 0;
            if (tags == null)
                return ret;
            for (int i = 0; i != tags.Count; ++i)
            {
                if (tags[i].pos <= textPos) ret++;
            }
            return ret;
        }

        /// <summary>
        /// Resets the tags. 
        /// </summary>
        public void ResetTags()
        {
            if (tags == null)
                tags = new List<LegacyTag>();

            LegacyTag lastFinalLabel = null;
            // Keeps a visible label that already sits at the text end; anything else is dropped
            // and an invisible "dummy" label at the end is added instead.
            for (int i = tags.Count -1; i >= 0; i--)
            {
                if (tags[i].pos != Text.Length)
                    break; // nothing good left
                
                if (tags[i] is LegacySegmentPart)
                {
                    LegacySegmentPart part = tags[i] as LegacySegmentPart;
                    if (part.HasFollowingObject)
                    {
                        lastFinalLabel = part;
                        break;
                    }
                    else continue; // look further
                }
            }
                
            tags.Clear();
            if (lastFinalLabel != null)
            {
                lastFinalLabel.pos = this.Text.Length;
                tags.Add(lastFinalLabel);
            }
            else
            {
                LegacySegmentPart lbl = new LegacySegmentPart("dummy");
                lbl.pos = Text.Length;
                AddTag(lbl);
            }

            words = null;
            ClearTagBuffers();
        }

        /// <summary>
        /// Returns true if the ITags are identical in the same order between two segments.
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        public static bool ITagsEquals(LegacySegment s1, LegacySegment s2)
        {
            int cntOne = s1.ITags == null ? 0 : s1.ITags.Length;
            int cntAnother = s2.ITags == null ? 0 : s2.ITags.Length;
            if (cntOne == cntAnother && cntOne == 0)
                return true;
            if (cntOne != cntAnother)
                return false;

            for (int i = 0; i < s1.ITags.Length; i++)
            {
                if (!s1.ITags[i].Equals(s2.ITags[i], true))
                    return false;
            }

            return true;
        }


        public static bool SegmentPartsEquals(LegacySegment s1, LegacySegment s2)
        {
            if (s1.SegmentParts.Length == 0 && s2.SegmentParts.Length == 0)
                return true;
            if (s1.SegmentParts.Length != s2.SegmentParts.Length)
                return false;
            for (int i = 0; i != s1.SegmentParts.Length; ++i)
            {
                if (s1.SegmentParts[i].pos != s2.SegmentParts[i].pos)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns how many list values are less than or equal to element.
        /// </summary>
        public int GetIndexInList(List<int> list, int element)
        {
            int ix = 0;
            foreach (int i in list)
            {
                if (i <= element)
                    ix++;
            }
            return ix;
        }

        /// <summary>
        /// returns false if there is no ITag at the position of the tag
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool HasItagsAtPosition(int pos)
        {

            for (int i = 0; i < tags.Count; i++)
            {
                if (tags[i] is LegacyITag)
                {
                    if (tags[i].pos == pos)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void RemoveLastChainedLabelPart()
        {
            for (int i = 0; i < tags.Count; i++)
            {
                LegacySegmentPart sp = tags[i] as LegacySegmentPart;
                if (sp != null)
                {
                    // Cuts the PartID at its last '#': "a#1#2" becomes "a#1".
                    if (sp.PartID.Contains("#"))
                        sp.PartID = sp.PartID.Substring(0, sp.PartID.LastIndexOf("#"));
                }
            }
        }

        /// <summary>
        /// Turns a plain range into one that counts tags: tags at or before ins move the start,
        /// tags strictly inside the range lengthen it.
        /// </summary>
        public void AdjustRangeForTags(int ins, int inl, out int outs, out int outl)
        {
            int cnt1 = 0;
            int cnt2 = 0;

            foreach (LegacyTag tag in tags)
            {
                if (tag.pos <= ins)
                    cnt1 ++;
                if (tag.pos > ins && tag.pos < ins + inl)
                    cnt2 ++;
            }

            outs = ins + cnt1;
            outl = inl + cnt2;
        }


        /// <summary>
        /// Introduce special characters into this segment string in its position.
        /// This is used for preview only.
        /// </summary>
        public string TextWithTags
        {
            get
            {
                string txt = text;
                List<int> placedTagPoss = new List<int>();

                for (int i = 0; i < tags.Count; i++)
                {
                    // Each marker shifts the next one right by one; markers are added in list
                    // order.
                    int tagpos = tags[i].pos + GetIndexInList(placedTagPoss, tags[i].pos);
                    placedTagPoss.Add(tags[i].pos);
                    if (tags[i].GetType() == typeof(LegacyITag))
                    {
                        switch (((LegacyITag)tags[i]).Type)
                        {
                            case LegacyITagType.Open: txt = txt.Insert(tagpos, '▸'.ToString()); break;
                            case LegacyITagType.Close: txt = txt.Insert(tagpos, '◂'.ToString()); break;
                            case LegacyITagType.OpenClose: txt = txt.Insert(tagpos, '◆'.ToString()); break;
                        }

                        continue;
                    }

                    if (tags[i].GetType() == typeof(LegacySegmentPart))
                    {
                        // Segment parts with PartID "x" get no marker.
                        if (((LegacySegmentPart)tags[i]).PartID != "x")
                            txt = txt.Insert(tagpos, '◉'.ToString());
                    }   
                }
                
                if (txt.Length > 0)
                {
                    // Only one marker at the end is removed, normally the final label.
                    if ((txt[txt.Length - 1] == '▸') || (txt[txt.Length - 1] == '◂') || (txt[txt.Length - 1] == '◆') || (txt[txt.Length - 1] == '◉'))
                    {
                        txt = txt.Substring(0, txt.Length - 1);
                    }
                }

                return txt;
            }
        }

        /// <summary>
        /// Gets/sets whether the last segment part has a _visible_ following part.
        /// </summary>
        public bool HasFollowingObject
        {
            get
            {
                for (int i = tags.Count - 1; i >= 0; i--)
                {
                    if (tags[i] is LegacySegmentPart)
                    {
                        return ((LegacySegmentPart)tags[i]).HasFollowingObject;
                    }
                }
                return false;
            }
            set
            {
                for (int i = tags.Count - 1; i >= 0; i--)
                {
                    if (tags[i] is LegacySegmentPart)
                    {
                        ((LegacySegmentPart)tags[i]).HasFollowingObject = value;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Character formats.
        /// </summary>
        public LegacyCharFormat[] CharFormats
        {
            set 
            { this.charFormats = value; }
            
            get 
            { return this.charFormats; }            
        }

        /// <summary>
        /// Returns true if the formats are identical (maybe position fails in reality).
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        public static bool CharFormatsEquals(LegacySegment s1, LegacySegment s2)
        {
        	int c1 = s1.CharFormats == null ? 0 : s1.CharFormats.Length;
            int c2 = s2.CharFormats == null ? 0 : s2.CharFormats.Length;
            if (c1 == c2 && c1 == 0)
                return true;            
            // Only one side being null counts as empty above; when the other side has formats,
            // this line throws NullReferenceException.
            if (s1.CharFormats.Length != s2.CharFormats.Length)
                return false;
            for (int i = 0; i != c1; ++i)
            {
                if (!s1.CharFormats[i].Equals(s2.CharFormats[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the formattings at the given position.
        /// </summary>
        /// <param name="pos">The position of character in the segment.</param>
        /// <param name="bold">True if bold, else false.</param>
        /// <param name="italic">True if italic, else false.</param>
        /// <param name="underline">True if underline, else false.</param>
        public void GetFormattingAtPos(int pos, out bool bold, out bool italic, out bool underline)
        {
            bool b = false;
            bool i = false;
            bool u = false;

            foreach (LegacyCharFormat fmt in this.charFormats)
            {
                // Format ranges are half-open: Start inclusive, Start + Length exclusive.
                if (fmt.Start <= pos && fmt.Start + fmt.Length > pos)
                {
                    switch (fmt.FormatType)
                    {
                        case LegacyCharFormatType.Bold:
                            b = true;
                            break;
                        case LegacyCharFormatType.Italics:
                            i = true;
                            break;
                        case LegacyCharFormatType.Underline:
                            u = true;
                            break;
                    }
                }
            }

            bold = b;
            italic = i;
            underline = u;
        }

        /// <summary>
        /// Gets the formattings at the given range.
        /// </summary>
        /// <param name="pos">The position of the first character in the segment.</param>
        /// <param name="length">The length of the range, on the base of characters.</param>
        /// <param name="isAllBold">True if all characters are bold in range.</param>
        /// <param name="isAllUnderline">True if all characters are underline in range.</param>
        /// <param name="isAllItalic">True if all characters are italic in range.</param>
        public void GetFormattingAtRange(int pos, int length, out bool isAllBold, out bool isAllUnderline, out bool isAllItalic)
        {
            // An empty range reports all three as true.
            isAllBold = true;
            isAllUnderline = true;
            isAllItalic = true;
            for (int i = pos; i < pos + length; i++)
            {
                bool b, isit, u;
                GetFormattingAtPos(i, out b, out isit, out u);
                isAllBold &= b;
                isAllItalic &= isit;
                isAllUnderline &= u;
            }
        }

        /// <summary>
        /// Removes the indexed charFormat.
        /// </summary>
        /// <param name="idx"></param>
        private void RemoveCharFormat(int idx)
        {
            if (idx >= this.charFormats.Length)
                throw new ArgumentException("Index out of range in RemoveCharFormat");
            LegacyCharFormat[] newFmts = new LegacyCharFormat[charFormats.Length-1];
            for (int i = 0; i < idx; i++)
            {
                newFmts[i] = charFormats[i];
            }
            for (int i = idx+1; i < charFormats.Length; i++)
            {
                newFmts[i-1] = charFormats[i];
            }
            this.charFormats = newFmts;
        }

        /// <summary>
        /// Used on import.
        /// Adds the indications (control characters to a string) according to the parameter
        /// </summary>
        /// <param name="val"></param>
        /// <param name="cf"></param>
        /// <param name="prevtextlength"></param>
        /// <returns></returns>
        private int addFormatingIndicatorsToString(ref string val, LegacyCharFormat cf, int prevtextlength)
        {
            // Returns -1 when the format overlaps the text before val, 1 when it runs past val,
            // and 0 when it lies fully inside val.
            int ret = 0;

            //Do not calculate without the formatting symbols
            int valLength = GetLengthWithoutFormattingChars(val);
            if (cf.Start + cf.Length <= prevtextlength)
                return -1;
            // For empty white space, only the start position decides the return value.
            if (valLength == 0)             //To help the ws indication building process
            {
                if (cf.Start < prevtextlength)
                    return -1;
                else if (cf.Start >= prevtextlength)
                    return 1;
            }

            if (cf.Start < prevtextlength)
            {
                val = getStartingCharForFormat(cf).ToString() + val;
                ret = -1;
            }
            else if (cf.Start < prevtextlength + valLength)
                addFormattingIndicationChar(ref val, getStartingCharForFormat(cf), cf.Start - prevtextlength);
            else return 1;

            if (cf.Start + cf.Length >= prevtextlength + valLength)
            {
                val += getEndingCharForFormat(cf).ToString();
                if (cf.Start + cf.Length != prevtextlength + valLength)
                    ret = 1;
            }
            else
                addFormattingIndicationChar(ref val, getEndingCharForFormat(cf), (cf.Start + cf.Length) - prevtextlength);

            int CSIdx = 0;
            int CSOIdx = 0;
            int ISIdx = 0;
            int ISOIdx = 0;
            int USIdx = 0;
            int USOIdx = 0;
            // Start and end marks of each kind must pair up in val, or it throws.
            for (int i = 0; i < val.Length; i++)
            {
                switch (val[i])
                {
                    case BoldStartChar:
                        // Counters are named crosswise to the marks they count; only equal start
                        // and end counts per kind matter here.
                        ISIdx++;
                        break;
                    case BoldEndChar:
                        ISOIdx++;
                        break;
                    case ItalicStartChar:
                        CSIdx++;
                        break;
                    case ItalicEndChar:
                        CSOIdx++;
                        break;
                    case UnderlineStartChar:
                        USIdx++;
                        break;
                    case UnderlineEndChar:
                        USOIdx++;
                        break;
                }
            }

            if ((USIdx != USOIdx) || (ISOIdx != ISIdx) || (CSOIdx != CSIdx))
                throw new IndexOutOfRangeException("SegHealth (02) [addFormatingIndicatorsToString]: Formatting characters not properly paired");

            return ret;
        }
        /// <summary>
        /// Returns true, if c is bld, italic or underl formatting character.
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
        /// Used on import, filling in the formatting information
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int GetLengthWithoutFormattingChars(string val)
        {
            int ret = 0;
            for (int i = 0; i < val.Length; i++)
            {
                if (!isFormattingChar(val[i]))
                    ret++;
            }
            return ret;
        }
        /// <summary>
        /// Used on import, filling in the formatting information
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string GetStringWithoutFormattingChars(string val)
        {
            string ret = "";
            for (int i = 0; i < val.Length; i++)
            {
                if (!isFormattingChar(val[i]))
                    ret += val[i];
            }
            return ret;
        }
        private static string removeFormattingChars(string input)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in input)
            {
                if (!isFormattingChar(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Used by addFormatingIndicatorsToString
        /// </summary>
        /// <param name="val"></param>
        /// <param name="c"></param>
        /// <param name="pos"></param>
        private void addFormattingIndicationChar(ref string val, char c, int pos)
        {
            int index = 0;
            // Moves index past pos visible characters and past any marks that follow, so the new
            // mark goes after existing marks at that place. If index runs past val's end, no mark
            // is inserted.
            for (int i = 0; i < pos || isFormattingChar(val[index]); index++)
            {
                if (index >= val.Length)
                    return;
                if (!isFormattingChar(val[index]))
                    i++;
            }
            
            val = val.Insert(index, c.ToString());
        }
        /// <summary>
        /// Used by addFormatingIndicatorsToString
        /// </summary>
        /// <param name="cf"></param>
        /// <returns></returns>
        private char getStartingCharForFormat(LegacyCharFormat cf)
        {
            switch (cf.FormatType)
            {
                case LegacyCharFormatType.Bold:
                    return BoldStartChar;
                case LegacyCharFormatType.Italics:
                    return ItalicStartChar;
                case LegacyCharFormatType.Underline:
                    return UnderlineStartChar;
                default:
                    throw new InvalidOperationException("Assertion: Unknown CharFormatType in getStartingCharForFormat");
            }
        }
        /// <summary>
        /// Used by addFormatingIndicatorsToString
        /// </summary>
        /// <param name="cf"></param>
        /// <returns></returns>
        private char getEndingCharForFormat(LegacyCharFormat cf)
        {
            switch (cf.FormatType)
            {
                case LegacyCharFormatType.Bold:
                    return BoldEndChar;
                case LegacyCharFormatType.Italics:
                    return ItalicEndChar;
                case LegacyCharFormatType.Underline:
                    return UnderlineEndChar;
                default:
                    throw new InvalidOperationException("Assertion: Unknown CharFormatType in getEndingCharForFormat");
            }
        }
        /// <summary>
        /// Removes Segment Parts that are not followed by an Object
        /// </summary>
        public void RemoveInvisibleSegParts()
        {
            if (tags == null || tags.Count == 0)
                return;

            List<LegacySegmentPart> todel = new List<LegacySegmentPart>();
            for (int i = 0; i != tags.Count; ++i)
            {
                LegacySegmentPart sp = tags[i] as LegacySegmentPart;
                if (sp != null && sp.HasFollowingObject == false)
                {
					// check whether this is the last segpart at the end of the segment. 
					// it needs to be kept so that we have the list of segment ids that are used when saving the
					// segment into the mqdocument
					if (i != tags.Count-1 || sp.pos != Text.Length) {
						todel.Add(sp);
					}
                }
            }

			// check whether there are segpart to remove to avoid resetting the segment buffers.
			if (todel.Count == 0) {
				return;
			}

            foreach (LegacySegmentPart sp in todel)
            {
                tags.Remove(sp);
                ClearTagBuffers();
            }
        }

        /// <summary>
        /// Normalizes character formats: overlapping ranges of the same format type are joined.
        /// </summary>
        public void NormalizeCharFormats()
        {
            // Formats are laid out on per-character flags and rebuilt as runs, so overlapping or
            // touching ranges of one kind merge into one. A format outside the text throws
            // IndexOutOfRange; one of zero length makes the loop run past the array.
            bool[] b = new bool[Text.Length];
            bool[] i = new bool[Text.Length];
            bool[] u = new bool[Text.Length];

            // collect characters that have formatting on them
            foreach (LegacyCharFormat fmt in charFormats)
                for (int c = fmt.Start; c != fmt.Start + fmt.Length; ++c)
                {
                    if (fmt.FormatType == LegacyCharFormatType.Bold) b[c] = true;
                    else if (fmt.FormatType == LegacyCharFormatType.Italics) i[c] = true;
                    else if (fmt.FormatType == LegacyCharFormatType.Underline) u[c] = true;
                }

            // restore char formatting from these arrays
            List<LegacyCharFormat> targetFormats = new List<LegacyCharFormat>();

            int startb = -1;
            int starti = -1;
            int startu = -1;
            for (int c = 0; c != Text.Length; ++c)
            { 
                if (b[c] && startb == -1) startb = c;
                if (i[c] && starti == -1) starti = c;
                if (u[c] && startu == -1) startu = c;
                
                if (!b[c] && startb != -1) 
                {
                    targetFormats.Add(new LegacyCharFormat(LegacyCharFormatType.Bold, startb, c - startb));
                    startb = -1;
                }
                if (!i[c] && starti != -1)
                {
                    targetFormats.Add(new LegacyCharFormat(LegacyCharFormatType.Italics, starti, c - starti));
                    starti = -1;
                }
                if (!u[c] && startu != -1)
                {
                    targetFormats.Add(new LegacyCharFormat(LegacyCharFormatType.Underline, startu, c - startu));
                    startu = -1;
                }               
            }

            if (startb != -1)
                targetFormats.Add(new LegacyCharFormat(LegacyCharFormatType.Bold, startb, Text.Length  - startb));
            if (starti != -1)
                targetFormats.Add(new LegacyCharFormat(LegacyCharFormatType.Italics, starti, Text.Length - starti));
            if (startu != -1)
                targetFormats.Add(new LegacyCharFormat(LegacyCharFormatType.Underline, startu, Text.Length - startu));

			// Sort order comes from LegacyCharFormat; CheckSegmentHealth needs ascending starts.
			targetFormats.Sort();
            charFormats = targetFormats.ToArray();
        }
        #endregion

		#region subsegment lookup info
		
		/// <summary>
		/// Subsegment lookup info structures of this segment.
		/// </summary>
		public List<LegacySubSegmentLookupInfo> SubSegmentLookupInfos {
			get {
				return subSegmentLookupInfos;
			}
			set {
				subSegmentLookupInfos = value;
			}
		}

		#endregion

		/// <summary>
		/// If the EnterForcedEnd flag is true, don't consider an enter a segmental enter, but a chain of characters.
		/// </summary>
		public bool EnterForcedEnd
		{
			get	{
				return enterForcedEnd;
			}

			set	{
				enterForcedEnd = value;
			}
		}

        #region NextPrev segments


        /// <summary>
        /// Neighbour links are not part of any saved form: they are XmlIgnore here and their fields
        /// are NonSerialized.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public LegacySegment PreviousSegment
        {
            get
            {
                return previousSegment;
            }
            set
            {
                previousSegment = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public LegacySegment NextSegment
        {
            get
            {
                return nextSegment;
            }
            set
            {
                nextSegment = value;
            }
        }

        #endregion

		#region no-split-join management

		/// <summary>
		/// Copies the reason count so the flag and the counter stay in step.
		/// </summary>
		public void SetNoSplitJoinCounterFrom(LegacySegment s) {
			this.noSplitJoinCounter = s.noSplitJoinCounter;
			this.NoSplitJoin = noSplitJoinCounter > 0;
		}

		public bool NoSplitJoinMQ {
			get { return noSplitJoinCounter > 0; }
		}

		public void AddNoSplitJoinReason()
		{
			// The counter counts reasons, so each Add must meet a matching Remove before splitting
			// and joining are allowed again.
			noSplitJoinCounter++;
			NoSplitJoin = true;
		}

		public void RemoveNoSplitJoinReason()
		{
			// Removing with the counter at zero only logs an error; the counter never goes below
			// zero.
			if (noSplitJoinCounter == 0) 
				Log.WriteError("Decreasing noSplitJoinCounter but it is already zero");			
			else
				noSplitJoinCounter--;			
			NoSplitJoin = noSplitJoinCounter > 0;
		}

		public void RemoveAllNoSplitJoinReasons()
		{
		    while (noSplitJoinCounter > 0)
		    {
                RemoveNoSplitJoinReason();
            }
		}

		#endregion

		/// <summary>
		/// Splits the segment before the input character, and before the input tag. 
		/// 
		/// This means that the input character should be the first character in the new Segment and the input tag is the first tag in the new segment.
		/// 
		/// </summary>
		/// <param name="splitBeforeCharIdx">Split the segment before this character. If this is zero, the first TL is empty.</param>
		/// <param name="splitBeforeTagIdx">Split the segment before this tag. If this is zero, the first TL has no tags. If this is
		/// greater than the count of tags, it is an error.</param>
		/// <returns>The other half of the segment.</returns>
		public LegacySegment Split(int splitBeforeCharIdx, int splitBeforeTagIdx)
		{
			// Segments with any no-split-join reason are never split.
			if (NoSplitJoinMQ)
				throw new InvalidOperationException("Assertion: Attempting to split segment where NoSplitJoin is true");

			if (tags.Count > splitBeforeTagIdx)
			{				
				// The tag index must fit the character index: the tag before it must not lie after
				// the split point, and the tag itself not before it.
				if (tags[splitBeforeTagIdx].pos < splitBeforeCharIdx || 
					(splitBeforeTagIdx > 0 && tags[splitBeforeTagIdx-1].pos > splitBeforeCharIdx))
				{
					throw new ArgumentException("Inconsistent parameters (splitBeforeCharIdx and splitBeforeTagIdx) in Split");
				}
			}

			if (tags.Count < splitBeforeTagIdx)
			{
				throw new ArgumentException("Fewer tags than splitBeforeTagIdx in Split");
			}

			this.original = null;

			LegacySegment screat = new LegacySegment();

			screat.sequenceNumber = this.sequenceNumber;
			screat.original = null;
			screat.Context = Context;
			screat.Comment = Comment;
			screat.MaxLengthChars = MaxLengthChars;

			ArrayList tfor1 = new ArrayList();
			ArrayList tfor2 = new ArrayList();

			List<LegacyTag> t1;
			List<LegacyTag> t3;
			t1 = new List<LegacyTag>();
			t3 = new List<LegacyTag>();

			LegacyTag prevTag = null;

			int tgN = 0;
            foreach (LegacyTag st in tags)
            {
                if (tgN < splitBeforeTagIdx)
                {
                    t1.Add(st);
                    prevTag = st;
                }
                else
                {
                    // Tags of the second half are moved so their positions start from 0 in the new
                    // text.
                    st.pos -= splitBeforeCharIdx;
                    t3.Add(st);
                }
                ++tgN;
            }

            // If the first half does not end with a label at the split point, it gets an invisible
            // label named after the next label with "A", and that label gets "B". Example: "12"
            // gives "12A" and "12B".
            if (!(prevTag is LegacySegmentPart && prevTag.pos == splitBeforeCharIdx))
            {
                LegacySegmentPart prevLabel = new LegacySegmentPart();
                foreach (LegacyTag t in t3)
                {

                    if (t is LegacySegmentPart)
                    {
                        string lbl = ((LegacySegmentPart)t).PartID;
                        prevLabel.PartID = lbl + "A";
                        prevLabel.HasFollowingObject = false;
                        prevLabel.pos = splitBeforeCharIdx;
                        t1.Add(prevLabel);

                        ((LegacySegmentPart)t).PartID = lbl + "B";
                        break;
                    }
                }
            }

			this.tags = t1;
			this.segParts = null;
			this.itags = null;

			screat.tags = t3;
			
			if (this.CharFormats != null)
			{
				for (int i = 0; i < this.CharFormats.Length; i++)
				{
					LegacyCharFormat cf = (LegacyCharFormat)charFormats[i];
					// A format ending before the split stays; one that spans it is cut into two,
					// the second starting at 0.
					if (cf.Start + cf.Length - 1 < splitBeforeCharIdx)
					{
						tfor1.Add(cf);
					}
					else if ((cf.Start <= splitBeforeCharIdx && cf.Start + cf.Length - 1 >= splitBeforeCharIdx))
					{
						LegacyCharFormat cf1, cf2;
						cf1 = new LegacyCharFormat();
						cf2 = new LegacyCharFormat();

						cf1.FormatType = cf.FormatType;
						cf2.FormatType = cf.FormatType;

						cf1.Start = cf.Start;
						cf1.Length = splitBeforeCharIdx - cf.Start;
						cf2.Start = 0;
						cf2.Length = cf.Length - cf1.Length;

						if (cf1.Length != 0)
							tfor1.Add(cf1);
						if (cf2.Length != 0)
							tfor2.Add(cf2);
					}
					else if (cf.Start > splitBeforeCharIdx)
					{
						cf.Start -= splitBeforeCharIdx;
						tfor2.Add(cf);
					}
				}
				
				LegacyCharFormat[] tcf = new LegacyCharFormat[tfor1.Count];
				tfor1.CopyTo(tcf, 0);
				this.CharFormats = tcf;
				tcf = new LegacyCharFormat[tfor2.Count];
				tfor2.CopyTo(tcf, 0);
				screat.CharFormats = tcf;
			}
			
			if (this.RightToLeftRuns != null) {
				List<LegacyRightToLeftRun> r1 = new List<LegacyRightToLeftRun>();
				List<LegacyRightToLeftRun> r2 = new List<LegacyRightToLeftRun>();
				
				for (int i = 0; i < this.rightToLeftRuns.Length; ++i) {
					LegacyRightToLeftRun r = rightToLeftRuns[i];
                    if (r.Start + r.Length - 1 < splitBeforeCharIdx) {
						r1.Add(r);
					}
					else if ((r.Start <= splitBeforeCharIdx && r.Start + r.Length - 1 >= splitBeforeCharIdx)) {
						LegacyRightToLeftRun r1m, r2m;
						r1m = new LegacyRightToLeftRun();
						r2m = new LegacyRightToLeftRun();
						r1m.Start = r.Start;
						r1m.Length = splitBeforeCharIdx - r.Start;
						r2m.Start = 0;
						r2m.Length = r.Length - r1m.Length;

						if (r1m.Length != 0)
							r1.Add(r1m);
						if (r2m.Length != 0)
							r2.Add(r2m);

					}
					else if (r.Start > splitBeforeCharIdx) {
						r.Start -= splitBeforeCharIdx;
						r2.Add(r);
					}	
				}
				rightToLeftRuns = r1.ToArray();
				screat.RightToLeftRuns = r2.ToArray();
			}
			

			screat.text = text.Substring(splitBeforeCharIdx);
			text = text.Substring(0, splitBeforeCharIdx);

			if (this.SplitPosList != null)
            {
                screat.SplitPosList = new ArrayList();				
				for (int i = 0; i < SplitPosList.Count; i++)
				{
					// Split positions after the split point move into the new segment; one exactly
					// at the point is dropped.
					if ((int)SplitPosList[i ] > splitBeforeCharIdx)
					{
						screat.SplitPosList.Add((int)SplitPosList[i] - splitBeforeCharIdx);
						this.SplitPosList.RemoveAt(i);
                        i--;
					}
					else if ((int)SplitPosList[i] == splitBeforeCharIdx)
                    {
                        this.SplitPosList.RemoveAt(i);
                        i--;
                    }
				}
            }
			
			if (subSegmentLookupInfos != null) {
				for (int i = 0; i < subSegmentLookupInfos.Count; i++) {
					// Subsegment infos touching the split point are dropped, since they would
					// belong to neither half.
					if (subSegmentLookupInfos[i].StartPos <= splitBeforeCharIdx &&
						subSegmentLookupInfos[i].StartPos + subSegmentLookupInfos[i].Length >= splitBeforeCharIdx)
					{
						subSegmentLookupInfos.RemoveAt(i);
						i--;
						continue;
					}
					if (subSegmentLookupInfos[i].StartPos > splitBeforeCharIdx)
					{
						LegacySubSegmentLookupInfo si = new LegacySubSegmentLookupInfo();
						si = subSegmentLookupInfos[i];
						subSegmentLookupInfos.RemoveAt(i);
						i--;
						// text is already the first half here, so this subtracts the split
						// position.
						si.StartPos -= text.Length;
						if (screat.subSegmentLookupInfos == null)
							screat.subSegmentLookupInfos = new List<LegacySubSegmentLookupInfo>();
						screat.subSegmentLookupInfos.Add(si);
					}
				}
			}

			// The new half takes over the old ending white space before each half moves its own
			// edge white space out of the text.
			screat.endingws = this.endingws;
			this.CreateEndingWSFromActualText();
			screat.CreateStartingWSFromActualText();

			this.segParts = null;
			screat.segParts = null;
			this.itags = null;
			screat.itags = null;

			screat.EnterForcedEnd = this.EnterForcedEnd;
			// Only the second half keeps EnterForcedEnd, since it now holds the original segment
			// end.
			this.EnterForcedEnd = false;

			this.BuildWords();
			screat.BuildWords();

			this.UpdateHash();
			screat.UpdateHash();

			this.CheckSegmentHealth(true);
			screat.CheckSegmentHealth(true);
			
            return screat;
		}

		/// <summary>
		/// Validates split params. If the split should happen, you can use the input parameters in Split().
		/// If not, you should reset the input parameters at the caller in order not to split.
		/// </summary>
		/// <param name="splitBeforeCharIdx"></param>
		/// <param name="splitBeforeTagIdx"></param>
		/// <returns></returns>
		public bool ValidateSplittingParameters(int splitBeforeCharIdx, int splitBeforeTagIdx) 
		{
			return ValidateSplittingParameters(splitBeforeCharIdx, splitBeforeTagIdx, false);
		}
		
		/// <summary>
		/// Validates split params. If the split should happen, you can use the input parameters in Split().
		/// If not, you should reset the input parameters at the caller in order not to split.
		/// </summary>
		internal bool ValidateSplittingParameters(int splitBeforeCharIdx, 
			int splitBeforeTagIdx, 
			bool considerWSasAllowedCharacterInSegments) 
		{
			bool topPart = false;

			// top part of segment must have at least one non-WS characters for usefulness
			for (int i = 0; i < splitBeforeTagIdx; ++i) {
				if (tags[i] is LegacyITag) { 
					topPart = true; 
					break; 
				}
			}

			if (!topPart) {
				for (int i = 0; i < splitBeforeCharIdx; ++i) {
					// With considerWSasAllowedCharacterInSegments, any character counts, so only
					// an empty half fails.
					if (!Char.IsWhiteSpace(text[i]) || (Char.IsWhiteSpace(text[i]) && considerWSasAllowedCharacterInSegments))
					{
						topPart = true;
						break;
					}
				}
			}

			// bottom part of segment must have at least one non-WS characters for usefulness
			bool bottomPart = false;

			for (int i = splitBeforeTagIdx; i < tags.Count; ++i) {
				if (tags[i] is LegacyITag) { 
					bottomPart = true; 
					break; 
				}
			}

			if (!bottomPart) {
				for (int i = splitBeforeCharIdx; i < text.Length; ++i) {
					if (!Char.IsWhiteSpace(text[i]) || (Char.IsWhiteSpace(text[i]) && considerWSasAllowedCharacterInSegments))
					{
						bottomPart = true;
						break;
					}
				}
			}
			
			// Both halves must hold an ITag or a non-white-space character for the split to be
			// valid.
			return topPart && bottomPart;
		}

		
		#region ID

		/// <summary>
		/// Gets/sets the Guid identifier of this segment.
		/// </summary>
		public Guid Id
		{
			get {
				return id;
			}

			set {
				id = value;
			}
		}

		#endregion

		#region RightToLeft (isVisualOrder) handling
		
		/// <summary>
		/// Gets/sets the right-to-left indication mode of this segment text. If it is none, rightToLeftRuns can be used.
		/// </summary>
		public RTLIndicationOptions RTLIndication
		{
			get {
				return rtlIndication;
			}

			set	{
				rtlIndication = value;
				words = null;
			}
		}
		
		/// <summary>
		/// Gets/sets substrings that are in right-to-left orientation.
		/// </summary>
		public LegacyRightToLeftRun[] RightToLeftRuns
		{
			get {
				return rightToLeftRuns;
			}

			set	{
				rightToLeftRuns = value;
				words = null;
			}
		}

		/// <summary>
		/// Removes a right to left run. Used to refine the char runs.
		/// </summary>
		/// <param name="idx"></param>
		private void removeRightToLeft(int idx) {
			if (idx >= this.rightToLeftRuns.Length)
                throw new ArgumentException("Index out of range in removeRightToLeft");
            LegacyRightToLeftRun[] newRuns = new LegacyRightToLeftRun[rightToLeftRuns.Length-1];
            for (int i = 0; i < idx; i++)
            {
                newRuns[i] = rightToLeftRuns[i];
            }
            for (int i = idx+1; i < rightToLeftRuns.Length; i++)
            {
                newRuns[i-1] = rightToLeftRuns[i];
            }
            this.rightToLeftRuns = newRuns;
            words = null;
		}
		
		#endregion

		public void TransformITagAttValText() 
		{
			string s = text;
			string newText;
			LegacySegmentPart nextLabel = new LegacySegmentPart("");

			List<LegacyTag> newTags = new List<LegacyTag>();
			System.Text.StringBuilder startws = new System.Text.StringBuilder();
			System.Text.StringBuilder endws = new System.Text.StringBuilder();
			// Starts and ends at the first and last non-white-space characters; text made only of
			// white space, or empty, runs past the string ends.
			for (int i = 0; Char.IsWhiteSpace(this.text[i]); i++)
			{
				startws.Append(s[i]);
			}
			for (int i = s.Length - 1; Char.IsWhiteSpace(s[i]); i--)
			{
				endws.Insert(0, s[i]);
			}
			newText = s.Trim();

			for (int i = 0; i < newText.Length; i++)
			{
				// Inner runs of white space with line breaks or tabs are cut from the text and
				// kept as the PartID of a visible label at their position.
				if (Char.IsWhiteSpace(newText[i]))
				{
					int wsStart = -1;
					int wsEnd = -1;
					for (int j = i; Char.IsWhiteSpace(newText[j]); j++)
					{
						if (newText[j] == '\n' || newText[j] == '\r' || newText[j] == '\t')
						{
							if (wsStart == -1)
								wsStart = j;
							wsEnd = j;
						}
					}
					// wsStart > 0 also means a break at index 0 would be skipped; after Trim that
					// cannot occur.
					if (wsStart > 0)
					{
						nextLabel = new LegacySegmentPart(newText.Substring(wsStart, wsEnd - wsStart + 1));
						newText = newText.Remove(wsStart, wsEnd - wsStart + 1);
						i = wsStart - 1;
						nextLabel.pos = wsStart;
						nextLabel.HasFollowingObject = true;
						newTags.Add(nextLabel);
					}
				}
			}
			// The final label carries the edge white space in its PartID as "-1" + start + "|" +
			// end.
			nextLabel = new LegacySegmentPart("");
			nextLabel.PartID += "-1";
			nextLabel.PartID += startws.ToString();
			nextLabel.PartID += "|";
			nextLabel.PartID += endws.ToString();
			nextLabel.pos = newText.Length;
			newTags.Add(nextLabel);

			tags = newTags;
			ClearTagBuffers();
			this.text = newText;
			words = null;
			NormalizeJamoCharacters();
			BuildWords();
			// After this change the segment is marked as not to be split or joined.
			AddNoSplitJoinReason();
			UpdateHash();
		}

		#region hash
        /// <summary>
        /// Hash is now settable.
        /// </summary>
        public int Hash
        {
            get { return hash; }
            set { this.hash = value; }
        }
        /// <summary>
		/// Introduce special characters into this segment string in its position.
		/// This is used for hashing only.
		/// </summary>
		public int GetHashCode(bool caseSensitive, bool includeFormatting)
		{
			// A space is appended so there is always an index after the last character to insert
			// at.
			System.Text.StringBuilder txt;
			if (caseSensitive)
				txt = new System.Text.StringBuilder(text + " "); 
			else
				txt = new System.Text.StringBuilder(text.ToLower() + " "); 

			int adjustment = 0;

			if (includeFormatting) 
			{
				for (int i = 0; i < text.Length; i++) 
				{
					bool b, c, u;
					GetFormattingAtPos(i, out b, out c, out u);
					short cDif = 0;

					// Each formatted character gets a code after it: 1 bold, 10 italic, 100
					// underline, summed. Example: bold italic gives 11.
					if (b)
					{
						cDif = (short) (cDif+1);
					}

					if (c)
					{
						cDif = (short) (cDif+10);
					}

					if (u)
					{
						cDif = (short) (cDif+100);
					}


					if (cDif > 0) 
					{
						if (i+1 + adjustment >= txt.Length)
						{
							txt.Append((char)cDif);
						}
						else
						{
							txt.Insert(i+1 + adjustment, (char)cDif);
						}
						adjustment++;
					}
				}
	
				// Visible segment parts other than the last add '@'; ITags add their name's first
				// letter and a type code, plus 10 for placeholders.
				if (SegmentParts != null)
				{				
					foreach (LegacySegmentPart sp in segParts)
					{
						if (sp != segParts[segParts.Length-1]) 
						{
							if (sp.HasFollowingObject) 
							{
								if (sp.pos + 1 + adjustment >= txt.Length)
								{
									txt.Append('@');
								}
								else
								{
									txt.Insert(sp.pos + 1 + adjustment, '@');
								}
								
								adjustment++;
							}
						}
					}
				}

				if (ITags != null)
				{
					foreach (LegacyITag it in ITags)
					{
						char initial = it.Name[0];
						if (it.Position + 1 + adjustment >= txt.Length)
						{
							txt.Append(initial);
						}
						else
						{
							txt.Insert(it.Position + 1 + adjustment, initial);
						}
						
						adjustment++;

						short itDif = (short) it.Type;
						if (it.PlaceHolder == true)
						{
							itDif = (short) (itDif+10);
						}

						if (it.Position + 1 + adjustment >= txt.Length)
						{
							// StringBuilder.Append(short) writes the number as digits, while
							// Insert of a short does the same, so codes above 9 take more than one
							// character while adjustment grows by one.
							txt.Append(itDif);
						}
						else
						{
							txt.Insert(it.Position + 1 + adjustment, itDif);
						}

						adjustment++;
					}
				}
			}

			return txt.ToString().GetHashCode();
		}

		/// <summary>
		/// Updates the hash with the current hash code
		/// </summary>
		public void UpdateHash()
		{
			hash = GetHashCode(true, true);
		}
		#endregion

		#region Paranoid class members

		/// <summary>
		/// Does some basic checks in a segment.
		/// </summary>
        public void CheckSegmentHealth(bool checkInvisibleSegParts) {
			// tags[0] must exist; an empty tag list throws here.
			LegacyTag previousTag = tags[0];			// this is a SegmentPart

			foreach (LegacyTag tag in tags)
			{
				// 
				// ordering check
				if (tag.pos < 0 || tag.pos > text.Length)
					throw new IndexOutOfRangeException("SegHealth (50): Tag outside segment text");
				
				if (tag.pos < previousTag.pos)
					throw new IndexOutOfRangeException("SegHealth (51): Tag ordering: tag before last seen tag");

                if (tag is LegacySegmentPart)
                {
                    if (((LegacySegmentPart)tag).PartID.ToLower() == "none")
                        throw new ArgumentException("SegHealth (60): A SegmentPart cannot have its initial ID \"none\" in a segment.");
                    if (!(((LegacySegmentPart)tag).HasFollowingObject))
                    {
                        if (checkInvisibleSegParts)
                        {
                            // With checkInvisibleSegParts, only the last tag, at the text end, may
                            // be an invisible segment part.
                            if (!(tag.pos == Text.Length && tag == tags[tags.Count - 1]))
                                throw new IndexOutOfRangeException("SegHealth (57): Invisible segpart only allowed as last tag in segment");
                        }
                    }
                } 
				
				previousTag = tag;
			}

			// 
			// ending segment part, ordering and existence
			if (!(previousTag is LegacySegmentPart))
				throw new IndexOutOfRangeException("SegHealth (52): Last tag is not a SegmentPart");
			// The final tag must be a segment part at the very end of the text.
			if (previousTag.pos != Text.Length)
				throw new IndexOutOfRangeException("SegHealth (53): Final segment part is not at end of segment text");

			if (charFormats.Length != 0)
			{
				LegacyCharFormat prevFormat = charFormats[0];	
				foreach (LegacyCharFormat fmt in charFormats)
				{
					// Formats and runs must lie inside the text, have nonzero length and be sorted
					// by Start.
					if (fmt.Start < 0 || fmt.Start + fmt.Length > text.Length || fmt.Length == 0)
						throw new IndexOutOfRangeException("SegHealth (54): CharFormat start or end outside segment text, or zero length");
					if (fmt.Start < prevFormat.Start)
						throw new IndexOutOfRangeException("SegHealth (55): CharFormat ordering: range starts before last seen range");

					prevFormat = fmt;
				}
			}

			if (rightToLeftRuns.Length != 0) 
			{
				LegacyRightToLeftRun prevRun = rightToLeftRuns[0];
				foreach (LegacyRightToLeftRun fmt in rightToLeftRuns) {
					if (fmt.Start < 0 || fmt.Start + fmt.Length > text.Length || fmt.Length == 0)
						throw new IndexOutOfRangeException("SegHealth (56): RightToLeftRun start or end outside segment text, or zero length");
                    if (fmt.Start < prevRun.Start)
                        throw new IndexOutOfRangeException("SegHealth (57): RightToLeftRun ordering: range starts before last seen range");
					
					prevRun = fmt;
				}
			}
		}

		/// <summary>
		/// Composes Hangul jamo sequences into syllables.
		/// </summary>
		public void NormalizeJamoCharacters() {
			// Each range runs from the previous tag's position to this tag's, so text after the
			// last tag is not processed; the last tag stands at text end when the health rules
			// hold.
			for (int i = 0; i < tags.Count; i++)
            {
                normalizeJamoCharacters((i > 0) ? tags[i - 1].pos : 0, tags[i].pos);
            }
			words = null;
		}

		/// <summary>
		/// Composes jamo only between stpos and endpos, so a tag boundary is never crossed by a
		/// composed syllable.
		/// </summary>
		private void normalizeJamoCharacters(int stpos, int endpos)
		{
			if (stpos == endpos)
				return;

			char currChar = text[stpos];

			for (int i = stpos + 1; i < endpos; i++)
			{
				char nextChar = text[i];

				// Leading consonant plus vowel becomes one LV syllable; the syllable replaces the
				// consonant, and the vowel is removed with RemoveString so that formats, runs and
				// tags shift by one.
				int tmp1 = currChar - LBase;
				if (0 <= tmp1 && tmp1 < LCount)
				{
					int tmp2 = nextChar - VBase;
					if (0 <= tmp2 && tmp2 < VCount)
					{
						currChar = (char)(SBase + ((tmp1 * VCount + tmp2) * TCount));
						text = text.Remove(i - 1, 1);
						text = text.Insert(i - 1, currChar.ToString());
						RemoveString(i, 1);
						// endpos shrinks and i steps back because the text got one character
						// shorter, so the next character now sits at index i.
						endpos--;
						i--;
						continue;
					}
				}

				int si = currChar - SBase;
				// A trailing consonant is added only to an LV syllable that has no trailing
				// consonant yet (si % TCount == 0); txi must be above 0 since TBase itself is not
				// a trailing consonant.
				if (0 <= si && si < SCount && si % TCount == 0)
				{
					int txi = nextChar - TBase;
					if (0 < txi && txi < TCount)
					{
						currChar = (char)(currChar + txi);
						text = text.Remove(i - 1, 1);
						text = text.Insert(i - 1, currChar.ToString());
						RemoveString(i, 1);
						endpos--;
						i--;
						continue;
					}
				}

				currChar = nextChar;
			}
		}

        /// <summary>
        /// Call this before split for all break positions
        /// </summary>
        public void AdjustSplitPos(int splitPos, ref int tagNumToPos)
        {
            if (this.Tags.Count > tagNumToPos)
            {
                // Moves the tag index past visible labels sitting exactly at the split position,
                // so they go to the second segment.
                while (tagNumToPos < this.Tags.Count && this.Tags[tagNumToPos] is LegacySegmentPart)
                {
                    LegacySegmentPart lbl = this.Tags[tagNumToPos] as LegacySegmentPart;
                    if (lbl.pos != splitPos || !lbl.HasFollowingObject)
                        break;
                    tagNumToPos++;
                }
            }
        }

		#endregion

		#region inner class members

        /// <summary>
        /// A regular-text area with start, length and text.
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

	#endregion

		#region miscellaneous
		/// <summary>
		/// Creates a new segment with the given text.
		/// </summary>
		/// <returns></returns>
		public static LegacySegment CreateSegmentWithText(string s)
		{
			LegacySegment r = new LegacySegment();
			r.text = s;
			r.ResetTags();
			return r;
		}

		/// <summary>
		/// Initializes an empty segment, copying only static properties such as
		/// context or comment.
		/// </summary>
		/// <param name="s">The source of the static properties to copy. If null, no properties copied.</param>
		/// <returns>The new segment.</returns>
		public static LegacySegment CreateEmptySegment(LegacySegment s) {
			LegacySegment r = new LegacySegment();
			r.copyStaticProperties(s);
			return r;
		}

		/// <summary>
		/// original, previousSegment and nextSegment are shared references, not copies.
		/// </summary>
		private void copyStaticProperties(LegacySegment s) {
			if (s == null)
				return;
			
			this.sequenceNumber = s.sequenceNumber;
			this.outOfOrderLabels = s.outOfOrderLabels;
			this.Context = s.Context;
			this.Comment = s.Comment;
			this.MaxLengthChars = s.MaxLengthChars;
			this.startingws = s.startingws;
			this.endingws = s.endingws;
			this.noSplitJoinCounter = s.noSplitJoinCounter;
			this.enterForcedEnd = s.enterForcedEnd;
			this.original = s.original;
			this.Context = s.Context;
			this.previousSegment = s.previousSegment;
			this.nextSegment = s.nextSegment;
		}
		
		/// <summary>
		/// Clones this segment.
		/// </summary>
		/// <returns></returns>
		public LegacySegment Clone()
		{
			LegacySegment r = LegacySegment.CreateEmptySegment(this);
			r.text = this.text;
			
			// Clone shares the words only when they were already built; tags are deep-cloned
			// through AddTag.
			if (words != null)
				r.words = (LegacyWord[])words.Clone();

            if (charFormats != null)
                r.charFormats = (LegacyCharFormat[])charFormats.Clone();

			// Set before rightToLeftRuns: the property setter clears words, which the earlier copy
			// just set.
			r.RTLIndication = this.RTLIndication;

			if (rightToLeftRuns != null)
				r.rightToLeftRuns = (LegacyRightToLeftRun[])rightToLeftRuns.Clone();

			if (tags != null)
			{
				foreach (LegacyTag t in tags)
				{
					if (t is LegacySegmentPart)
						r.AddTag(((LegacySegmentPart)t).Clone());
					else
						r.AddTag(((LegacyITag)t).Clone());
				}
			}
			
			r.hash = hash;
			r.id = id;
			r.Comment = Comment;
			r.MaxLengthChars = MaxLengthChars;
			
			if (subSegmentLookupInfos != null && subSegmentLookupInfos.Count > 0) {
				r.subSegmentLookupInfos = new List<LegacySubSegmentLookupInfo>(subSegmentLookupInfos.Count);
				foreach (LegacySubSegmentLookupInfo si in subSegmentLookupInfos) {
					r.subSegmentLookupInfos.Add(new LegacySubSegmentLookupInfo(si));
				}
			}
			
			r.TrackingBase = TrackingBase;

            r.LastSavedMinorVersion = this.LastSavedMinorVersion;
            r.MinorVersionStoreFilePos = this.MinorVersionStoreFilePos;
            r.PreviousMinorVersionStoreFilePos = this.PreviousMinorVersionStoreFilePos;
			
			return r;
		}

		/// <summary>
		/// Clones the text, tags and words of this segment.
		/// </summary>
		/// <returns></returns>
		public LegacySegment SpecialClone()
		{
			LegacySegment r = new LegacySegment();
			r.text = this.text;
		    if (tags != null)
			{
				foreach (LegacyTag t in tags)
				{
					if (t is LegacySegmentPart)
						r.AddTag(((LegacySegmentPart)t).Clone());
					else
						r.AddTag(((LegacyITag)t).Clone());
				}
			}

			if (this.words != null)
				r.words = (LegacyWord[])words.Clone();

			return r;
		}

		[OnDeserialized]
		void setDefaultAfterDeserialized(StreamingContext sc) {
			// Older data has only the boolean; it becomes one reason in the counter.
			if (this.NoSplitJoin && noSplitJoinCounter == 0)
				AddNoSplitJoinReason();
		}

		/// <summary>
		/// Returns a segment that has its starting and ending ws merged into the text.
		/// </summary>
		/// <returns></returns>
		public LegacySegment GetFilterCompatibileForm(bool isFinaelExport)
		{
			LegacySegment result = this.Clone();
			// The result's id is a fresh Guid holding the same bytes, so it compares equal to this
			// id.
			result.Id = new Guid(id.ToByteArray());

			if (result.StartingWS != null)
			{
				ArrayList formats = new ArrayList();
				string s = result.StartingWS;
				// Format marks in the white space become real formats shifted by its length, and
				// the white space goes back into the text.
				result.FillCharFormatsFromIndicatedText(formats, ref s, 0);
				result.StartingWS = s;

				result.text = result.StartingWS + result.text;

                for (int i = 0; i < result.Tags.Count; i++)
				    result.Tags[i].pos += result.StartingWS.Length;

				// Existing formats move by the starting white space length so they keep covering
				// the same characters.
				for (int i = 0; i < result.CharFormats.Length; i++)
					result.CharFormats[i].Start += result.StartingWS.Length;

				LegacyCharFormat[] cfr = new LegacyCharFormat[formats.Count + result.CharFormats.Length];

				for (int i = 0; i < formats.Count; i++)
					cfr[i] = (LegacyCharFormat)formats[i];
				for (int i = 0; i < result.CharFormats.Length; i++)
					cfr[i + formats.Count] = result.CharFormats[i];

				result.CharFormats = cfr;
			}

			if (result.EndingWS != null)
			{
				ArrayList formats = new ArrayList();
				string s = result.EndingWS;
				result.FillCharFormatsFromIndicatedText(formats, ref s, result.Text.Length);
				result.EndingWS = s;

				result.text = result.text + result.EndingWS;
				// Only the final tag moves to the new end; ending white space lies after all tags.
				result.Tags[result.Tags.Count - 1].pos += result.EndingWS.Length;

				LegacyCharFormat[] cfr = new LegacyCharFormat[formats.Count + result.CharFormats.Length];

				for (int i = 0; i < result.CharFormats.Length; i++)
					cfr[i] = result.CharFormats[i];
				for (int i = 0; i < formats.Count; i++)
					cfr[i + result.CharFormats.Length] = (LegacyCharFormat)formats[i];

				result.CharFormats = cfr;
			}

			result.endingws = "";
			result.startingws = "";

			if (isFinaelExport)
			{
				result.SubstituteRxtTagsWithOriginalText();
				result.RemoveGapTags();
			}

			result.ClearTagBuffers();
			result.Comment = Comment;
			result.Context = Context;
			result.MaxLengthChars = MaxLengthChars;
			result.words = null;

            return result;
        }

		private void RemoveGapTags()
		{
			for (int i = tags.Count - 1; i >= 0; i--)
				if ((tags[i] is LegacyITag) && ((tags[i] as LegacyITag).Name == "mq:gap"))
					tags.RemoveAt(i);
		}

		private void SubstituteRxtTagsWithOriginalText()
		{
			// Runs from the last tag down, so removing tag i does not change the index of tags
			// still to be handled.
			for (int i = tags.Count - 1; i >= 0; i--)
			{
				if (tags[i] is LegacyITag)
				{
					LegacyITag it = tags[i] as LegacyITag;
					if (it.Name == "mq:rxt" || it.Name == "mq:rxt-req")
					{
						// Get the formatting of the character we're going to remove.
						bool b = false, i2 = false, u = false;
						int pos = it.pos;
						// A tag at the text end takes the formatting of the character before it;
						// in empty text no formatting is taken.
						if (pos >= this.text.Length) pos--;
						if (pos >= 0) GetFormattingAtPos(pos, out b, out i2, out u);

						string replacementString = "";
						foreach (LegacyAttr a in it.Attributes)
						{
							if (a.Name == "val")
							{
								replacementString = a.Value;
								break;
							}
						}

						tags.RemoveAt(i);
						ClearTagBuffers();
						// The replacement text goes at the tag position; tags after index i - 1
						// are moved behind it.
						InsertString2(it.pos, i - 1, replacementString, b, i2, u);
					}
				}
			}
		}

		/// <summary>
		/// Clears all text and tags.
		/// </summary>
		public void Clear()
		{
			text = string.Empty;
			charFormats = new LegacyCharFormat[0];
			rightToLeftRuns = new LegacyRightToLeftRun[0];
			ResetTags();
			SplitPosList = null;
			words = null;
		}
		
		/// <summary>
		/// Checks whether two segments are identical, in terms of the given options.
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <param name="caseSensitive"></param>
		/// <param name="withBUI"></param>
		/// <param name="withSegParts"></param>
		/// <param name="withITags"></param>
		/// <param name="language">The language of s1 and s2.</param>
		/// <returns></returns>
		public static bool EqualWithOptions(LegacySegment s1, LegacySegment s2, bool caseSensitive, bool withBUI, bool withSegParts, bool withITags, string language)
		{
			if (language != null)
			{
				// With a language code, the culture of that language decides the comparison;
				// without one, the current culture does.
				string langName = LanguageData.GetLocaleCodeFromIsoCode3Letter(language);
				if (String.Compare(s1.Text, s2.Text, !caseSensitive, CultureInfo.GetCultureInfo(langName)) != 0)
					return false;
			}
			else
			{
				if (String.Compare(s1.Text, s2.Text, !caseSensitive) != 0) 
					return false;
			}
			
			if (withBUI && !CharFormatsEquals(s1, s2)) 
				return false;

			if (withITags && !ITagsEquals(s1, s2)) 
				return false;

			if (withSegParts && !SegmentPartsEquals(s1, s2)) 
				return false;

			return true;
		}
		
		/// <summary>
		/// Inserts a segment substring in this segment, inheriting formatting.
		/// </summary>
		/// <param name="insertionpoz">Insertion point in this segment.</param>
		/// <param name="aftertag">The index of the last tag that will remain untouched (before insertion point).</param>
		/// <param name="source">The source segment.</param>
		/// <param name="from">The 0-based start position in the source segment of characters to be inserted.</param>
		/// <param name="len">The length of the stretch that will be inserted.</param>
		/// <param name="includeSegpartOnBound">If this is set to false, segmentParts that are directly before or
		/// after the location of insertion won't be inherited.</param>
		public void InsertSegmentSubstringWithFormat(int insertionpoz, int aftertag, LegacySegment source, int from, int len, bool includeSegpartOnBound)
		{
			if (source == null)
				return;
			
			// insert text
			this.text = this.text.Substring(0, insertionpoz) + source.text.Substring(from, len) + this.text.Substring(insertionpoz);

			// handle character formatting
			List<LegacyCharFormat> targetFormats = new List<LegacyCharFormat>();
			
			// "previous" area of own formats
			foreach (LegacyCharFormat fmt in this.CharFormats)
			{
				// Formats before the point are cut at it; the part after it is added again shifted
				// by len in the third pass.
				if (fmt.Start < insertionpoz)
				{
					LegacyCharFormat segment = new LegacyCharFormat(fmt.FormatType);
					segment.Start = fmt.Start;
					segment.Length = fmt.Length;
					if (segment.Start + segment.Length > insertionpoz)
						segment.Length = insertionpoz - segment.Start;

					targetFormats.Add(segment);
				}
			}
            
            // middle part, from other formats.
            foreach (LegacyCharFormat fmt in source.CharFormats)
            {
                // Source formats are clipped to [from, from + len) and moved to the insertion
                // point.
                if (fmt.Start < from + len && fmt.Start + fmt.Length > from)
                {
                    LegacyCharFormat segment = new LegacyCharFormat(fmt.FormatType);
                    segment.Start = fmt.Start;
                    segment.Length = fmt.Length;

                    if (segment.Start < from)
                    {
                        segment.Length -= from - segment.Start;
                        segment.Start = from;
                    }

                    if (segment.Start + segment.Length > from + len)
                        segment.Length = from + len - segment.Start;

                    segment.Start += insertionpoz - from;
                    targetFormats.Add(segment);
                }
            }
			
			// next part
			foreach (LegacyCharFormat fmt in this.CharFormats)
			{
				if (fmt.Start < insertionpoz)
				{
					if (fmt.Start + fmt.Length > insertionpoz)
					{
						LegacyCharFormat segment = new LegacyCharFormat(fmt.FormatType);
						segment.Start = insertionpoz + len;
						// The tail keeps its full length from the insertion point on, shifted by
						// len.
						segment.Length = fmt.Start + fmt.Length - insertionpoz;
						targetFormats.Add(segment);
					}
				}
				else
				{
					LegacyCharFormat segment = new LegacyCharFormat(fmt.FormatType);
					segment.Start = fmt.Start + len;
					segment.Length = fmt.Length;
					targetFormats.Add(segment);
				}
			}

			CharFormats = targetFormats.ToArray();
			
			// rtl stuff: do exactly the same
			List<LegacyRightToLeftRun> targetRuns = new List<LegacyRightToLeftRun>();
            foreach (LegacyRightToLeftRun r in this.RightToLeftRuns)
            {
            	if (r.Start < insertionpoz)
				{
					LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
					segment.Start = r.Start;
					segment.Length = r.Length;
					
					if (segment.Start + segment.Length > insertionpoz) {
						segment.Length = insertionpoz - segment.Start;
					}

					targetRuns.Add(segment);
				}
            }
            
            // middle part, from other formats.
            foreach (LegacyRightToLeftRun r in source.RightToLeftRuns)
            {
                if (r.Start < from + len && r.Start + r.Length > from)
                {
                	LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
                    segment.Start = r.Start;
                    segment.Length = r.Length;

                    if (segment.Start < from)
                    {
                        segment.Length -= from - segment.Start;
                        segment.Start = from;
                    }

                    if (segment.Start + segment.Length > from + len)
                        segment.Length = from + len - segment.Start;

                    segment.Start += insertionpoz - from;
                    targetRuns.Add(segment);
                }
            }

			foreach (LegacyRightToLeftRun r in this.RightToLeftRuns)
			{
				if (r.Start < insertionpoz)
				{
					if (r.Start + r.Length > insertionpoz) {
						LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
						segment.Start = insertionpoz + len;
						segment.Length = r.Start + r.Length - insertionpoz;
						targetRuns.Add(segment);
					}
				}
				else {
					LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
					segment.Start = r.Start + len;
					segment.Length = r.Length;
					targetRuns.Add(segment);
				}
			}

			RightToLeftRuns = targetRuns.ToArray();
			
			// insert tags: use tag-index before and tag-index after to know where what goes.
			List<LegacyTag> tgs = new List<LegacyTag>();
			int i = 0;
			for (; i < tags.Count; i++)
			{
				// Tags at the insertion point stay before the new text only up to index aftertag;
				// later ones follow the inserted text.
				if (tags[i].pos > insertionpoz) 
					break;

				if (tags[i].pos < insertionpoz)
				{
					tgs.Add(tags[i]);
				}
				else
				{
					// this has the same position in insertion point: if after, don't inherit
					if (i > aftertag)
						break;

					tgs.Add(tags[i]);
				}
			}
			
			foreach (LegacyTag tt in source.tags)
			{
				// Invisible segment parts are never copied from the source; a tag exactly at from
				// is copied only with includeSegpartOnBound.
				if ((!(tt is LegacySegmentPart) || ((LegacySegmentPart)tt).HasFollowingObject)) {
					if (tt.pos <= from + len) {
						if (tt.pos > from || (tt.pos == from && includeSegpartOnBound)) {
							LegacyTag tag = null;
							if (tt is LegacySegmentPart)
								tag = ((LegacySegmentPart)tt).Clone();
							else
								tag = ((LegacyITag)tt).Clone();

							tag.pos = tt.pos - from + insertionpoz;
							tgs.Add(tag);
						}
					}
				}
			}

			for (; i < tags.Count; i++)				
			{
				tgs.Add(tags[i]);
				// Tags after the insertion point are moved by len while being appended.
				tags[i].pos += len; 
			}

			this.tags = tgs;
			this.segParts = null;
			this.itags = null;
            
            if (subSegmentLookupInfos != null)
			{
				for (int j = 0; j < subSegmentLookupInfos.Count; j++)
				{
					// Subsegment infos lying wholly in the inserted range are dropped; later ones
					// move by len.
					if (subSegmentLookupInfos[j].StartPos >= insertionpoz && subSegmentLookupInfos[j].StartPos + subSegmentLookupInfos[j].Length <= insertionpoz + len)
					{
						subSegmentLookupInfos.RemoveAt(j);
						j--;
						continue;
					}
					if (insertionpoz < subSegmentLookupInfos[j].StartPos)
                    {
                        subSegmentLookupInfos[j].StartPos += len;
                    }

				}
			}

			this.words = null;
			CheckSegmentHealth(true);
		}
		
		/// <summary>
		/// Inserts a string in the paragraph from the given point. Tags after lastTagsBeforeIdx are moved behind the string.
		/// </summary>
		/// <param name="insertionpoz"></param>
		/// <param name="lastTagsBeforeIdx"></param>
		/// <param name="str"></param>
		/// <param name="bold"></param>
		/// <param name="italic"></param>
		/// <param name="underline"></param>
		public void InsertString2(int insertionpoz, int lastTagsBeforeIdx, string str, bool bold, bool italic, bool underline)
		{
			// get the new text
			this.text = this.text.Substring(0, insertionpoz) + str + this.text.Substring(insertionpoz);

			List<LegacyCharFormat> targetFormats = new List<LegacyCharFormat>();
			
			// "previous" area of own formats
			foreach (LegacyCharFormat fmt in this.CharFormats) 
			{
				if (fmt.Start < insertionpoz) 
				{
					LegacyCharFormat segment = new LegacyCharFormat(fmt.FormatType);
					segment.Start = fmt.Start;
					segment.Length = fmt.Length;
					if (segment.Start + segment.Length > insertionpoz)
						segment.Length = insertionpoz - segment.Start;

					targetFormats.Add(segment);
				}
			}
			
			// new area, "middle"
			if (str.Length > 0) 
			{
				if (bold) 
				{
					LegacyCharFormat segment = new LegacyCharFormat(LegacyCharFormatType.Bold);
					segment.Start = insertionpoz;
					segment.Length = str.Length;
					targetFormats.Add(segment);
				}

				if (italic)
				{
					LegacyCharFormat segment = new LegacyCharFormat(LegacyCharFormatType.Italics);
					segment.Start = insertionpoz;
					segment.Length = str.Length;
					targetFormats.Add(segment);
				}

				if (underline) 
				{
					LegacyCharFormat segment = new LegacyCharFormat(LegacyCharFormatType.Underline);
					segment.Start = insertionpoz;
					segment.Length = str.Length;
					targetFormats.Add(segment);
				}
			}
			
			// next part
			foreach (LegacyCharFormat fmt in this.CharFormats) 
			{
				if (fmt.Start < insertionpoz) 
				{
					if (fmt.Start + fmt.Length > insertionpoz) 
					{
						LegacyCharFormat segment = new LegacyCharFormat(fmt.FormatType);
						segment.Start = insertionpoz + str.Length;
						segment.Length = fmt.Start + fmt.Length - insertionpoz;
						targetFormats.Add(segment);
					}
				}
				else 
				{
					LegacyCharFormat segment = new LegacyCharFormat(fmt.FormatType);
					segment.Start = fmt.Start + str.Length;
					segment.Length = fmt.Length;
					targetFormats.Add(segment);
				}
			}

			CharFormats = targetFormats.ToArray();

			List<LegacyRightToLeftRun> targetRuns = new List<LegacyRightToLeftRun>();
			// "previous" area
			foreach (LegacyRightToLeftRun r in this.RightToLeftRuns) 
			{
				if (r.Start < insertionpoz) 
				{
					LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
					segment.Start = r.Start;
					segment.Length = r.Length;
					if (segment.Start + segment.Length > insertionpoz)
						segment.Length = insertionpoz - segment.Start;

					targetRuns.Add(segment);
				}
			}
			
			// next part
			foreach (LegacyRightToLeftRun r in this.RightToLeftRuns) {
				if (r.Start < insertionpoz) 
				{
					if (r.Start + r.Length > insertionpoz) 
					{
						LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
						segment.Start = insertionpoz + str.Length;
						segment.Length = r.Start + r.Length - insertionpoz;
						targetRuns.Add(segment);
					}
				}
				else 
				{
					LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
					segment.Start = r.Start + str.Length;
					segment.Length = r.Length;
					targetRuns.Add(segment);
				}
			}
			
			RightToLeftRuns = targetRuns.ToArray();

			// Tags are moved by index, not position: all tags after lastTagsBeforeIdx are shifted
			// and clamped to the text end.
			for (int i = 0; i < tags.Count; i++) 
			{
				LegacyTag cur = tags[i];
				if (i > lastTagsBeforeIdx) 
				{
					cur.pos += str.Length;
					if (cur.pos > text.Length)
						cur.pos = text.Length;
				}
			}

			if (subSegmentLookupInfos != null)
			{
				for (int i = 0; i < subSegmentLookupInfos.Count; i++)
				{
					if (subSegmentLookupInfos[i].StartPos > insertionpoz)
					{
						subSegmentLookupInfos[i].StartPos += str.Length;
					}
					// After a removal the loop does not step back, so the next info is skipped.
					if (subSegmentLookupInfos[i].StartPos <= insertionpoz && subSegmentLookupInfos[i].StartPos + subSegmentLookupInfos[i].Length >= insertionpoz)
					{
						subSegmentLookupInfos.RemoveAt(i);
					}
				}
			}

			words = null;
			CheckSegmentHealth(true);
		}

		/// <summary>
		/// Insert a string in this segment with the given formatting. Tags at or after the insertion point are moved.
		/// </summary>
		/// <param name="insertionpoz"></param>
		/// <param name="str"></param>
		/// <param name="bold"></param>
		/// <param name="italic"></param>
		/// <param name="underline"></param>
		public void InsertString(int insertionpoz, string str, bool bold, bool italic, bool underline)
		{
			text = text.Substring(0, insertionpoz) + str + text.Substring(insertionpoz);

			ArrayList targetFormats = new ArrayList();

			// "previous" area of own formats
			foreach (LegacyCharFormat cf in this.charFormats)
			{
				if (cf.Start < insertionpoz)
				{
					LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
					d.Start = cf.Start;
					d.Length = cf.Length;
					if (d.Start + d.Length > insertionpoz)
						d.Length = insertionpoz - d.Start;

					targetFormats.Add(d);
				}
			}

			// new area, "middle"
			if (str.Length > 0)
			{
				if (bold) 
				{
					LegacyCharFormat d = new LegacyCharFormat(LegacyCharFormatType.Bold);
					d.Start = insertionpoz;
					d.Length = str.Length; 
					targetFormats.Add(d);
				}

				if (italic) 
				{
					LegacyCharFormat d = new LegacyCharFormat(LegacyCharFormatType.Italics);
					d.Start = insertionpoz;
					d.Length = str.Length; 
					targetFormats.Add(d);
				}

				if (underline) 
				{
					LegacyCharFormat d = new LegacyCharFormat(LegacyCharFormatType.Underline);
					d.Start = insertionpoz;
					d.Length = str.Length; 
					targetFormats.Add(d);
				}
			}

			// next part
			foreach (LegacyCharFormat cf in this.CharFormats)
			{
				if (cf.Start < insertionpoz) 
				{
					if (cf.Start + cf.Length > insertionpoz) 
					{
						LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
						d.Start = insertionpoz + str.Length;
						d.Length = cf.Start + cf.Length - insertionpoz;
						targetFormats.Add(d);
					}
				}
				else
				{
					LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
					d.Start = cf.Start + str.Length;
					d.Length = cf.Length;
					targetFormats.Add(d);
				}
			}

			CharFormats = (LegacyCharFormat[])targetFormats.ToArray(typeof(LegacyCharFormat));

			List<LegacyRightToLeftRun> targetRuns = new List<LegacyRightToLeftRun>();
			// "previous" area
			foreach (LegacyRightToLeftRun r in this.RightToLeftRuns) 
			{
				if (r.Start < insertionpoz) 
				{
					LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
					segment.Start = r.Start;
					segment.Length = r.Length;
					if (segment.Start + segment.Length > insertionpoz)
						segment.Length = insertionpoz - segment.Start;

					targetRuns.Add(segment);
				}
			}
			
			// next part
			foreach (LegacyRightToLeftRun r in this.RightToLeftRuns) {
				if (r.Start < insertionpoz) 
				{
					if (r.Start + r.Length > insertionpoz) 
					{
						LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
						segment.Start = insertionpoz + str.Length;
						segment.Length = r.Start + r.Length - insertionpoz;
						targetRuns.Add(segment);
					}
				}
				else 
				{
					LegacyRightToLeftRun segment = new LegacyRightToLeftRun();
					segment.Start = r.Start + str.Length;
					segment.Length = r.Length;
					targetRuns.Add(segment);
				}
			}
			
			RightToLeftRuns = targetRuns.ToArray();

			for (int i = 0; i < tags.Count; i++)
			{
				LegacyTag cur = this.Tags[i];
				// Unlike InsertString2, every tag at or after the insertion point moves behind the
				// new text.
				if (cur.pos >= insertionpoz)
				{					
					cur.pos += str.Length;
					if (cur.pos > text.Length)
						cur.pos = text.Length;
				}
			}

			if (subSegmentLookupInfos != null)
			{
				for (int i = 0; i < subSegmentLookupInfos.Count; i++)
				{
					if (subSegmentLookupInfos[i].StartPos > insertionpoz)
					{
						subSegmentLookupInfos[i].StartPos += str.Length;
					}
					if (subSegmentLookupInfos[i].StartPos <= insertionpoz && subSegmentLookupInfos[i].StartPos + subSegmentLookupInfos[i].Length >= insertionpoz)
					{
						subSegmentLookupInfos.RemoveAt(i);
					}
				}
			}

			words = null;
		}		
		
		/// <summary>
		/// Removes a string in this segment. Tags inside the range are removed, formattings are adjusted.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="len"></param>
		public void RemoveString(int start, int len)
		{
			// Formats, runs and tags are cut out of the removed range and anything after it moves
			// left by len.
			text = text.Substring(0, start) + text.Substring(start + len);

			ArrayList f = new ArrayList();
			foreach (LegacyCharFormat cf in this.CharFormats)
			{
				if (cf.Start < start)
				{
					LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
					d.Start = cf.Start;
					d.Length = cf.Length;
				
					// A format crossing the start loses len characters if it runs past the end,
					// otherwise it is cut at start.
					if (d.Start + d.Length > start)
						if (d.Start + d.Length > start + len)
							d.Length -= len;
						else
							d.Length = start - d.Start;

					f.Add(d);
				}
				else if (cf.Start < start + len)
				{
					if (cf.Start + cf.Length > start + len)
					{
						LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
						d.Start = start;
						d.Length = cf.Start + cf.Length - len - start;
						f.Add(d);
					}
				}
				else
				{
					LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
					d.Start = cf.Start - len;
					d.Length = cf.Length;
					f.Add(d);
				}
			}
			
			CharFormats = (LegacyCharFormat[])f.ToArray(typeof(LegacyCharFormat));
			// Merges pieces that now touch after the cut.
			NormalizeCharFormats();

			List<LegacyRightToLeftRun> g = new List<LegacyRightToLeftRun>();
			foreach (LegacyRightToLeftRun r in this.RightToLeftRuns)
			{
				if (r.Start < start)
				{
					LegacyRightToLeftRun d = new LegacyRightToLeftRun();
					d.Start = r.Start;
					d.Length = r.Length;
				
					if (d.Start + d.Length > start)
						if (d.Start + d.Length > start + len)
							d.Length -= len;
						else
							d.Length = start - d.Start;

					g.Add(d);
				}
				else if (r.Start < start + len)
				{
					if (r.Start + r.Length > start + len)
					{
						LegacyRightToLeftRun d = new LegacyRightToLeftRun();
						d.Start = start;
						d.Length = r.Start + r.Length - len - start;
						g.Add(d);
					}
				}
				else
				{
					LegacyRightToLeftRun d = new LegacyRightToLeftRun();
					d.Start = r.Start - len;
					d.Length = r.Length;
					g.Add(d);
				}
			}
			
			RightToLeftRuns = g.ToArray();

			bool needPurge = false;
			foreach (LegacyTag tg in this.tags)
			{
				// Tags strictly inside the removed range are dropped; a tag exactly at start
				// stays, one at start + len moves to start.
				if (tg.pos > start)
				{
					if (tg.pos < start + len)
					{
						tg.pos = -1;
						needPurge = true;
					}
					else
						tg.pos -= len;
				}
			}

			if (needPurge)
			{
				List<LegacyTag> newTags = new List<LegacyTag>(tags.Count);
				foreach (LegacyTag tg in this.tags)
				{
					if (tg.pos >= 0)
						newTags.Add(tg);
				}
				tags = newTags;
				ClearTagBuffers();
			}

			if (subSegmentLookupInfos != null)
			{
				for (int i = 0; i < subSegmentLookupInfos.Count; i++)
				{
					if (subSegmentLookupInfos[i].StartPos > start + len)
					{
						subSegmentLookupInfos[i].StartPos -= len;
					}
					// An info whose range touches the removed range is dropped; the loop does not
					// step back after a removal.
					if (subSegmentLookupInfos[i].StartPos < start + len && subSegmentLookupInfos[i].StartPos + subSegmentLookupInfos[i].Length >= start)
					{
						subSegmentLookupInfos.RemoveAt(i);
					}
				}
			}

			words = null;
		}

		/// <summary>
		/// Remove a string in this segment without eliminating tags.
		/// Formatting is adjusted.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="len"></param>
		/// <param name="dontRemoveTags"></param>
		public void RemoveString(int start, int len, bool dontRemoveTags)
		{
			// With dontRemoveTags false this is the plain RemoveString.
			if (!dontRemoveTags)
			{
				RemoveString(start, len);
				return;
			}

			text = text.Substring(0, start) + text.Substring(start + len);

			ArrayList f = new ArrayList();
			foreach (LegacyCharFormat cf in this.CharFormats)
			{
				if (cf.Start < start)
				{
					LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
					d.Start = cf.Start;
					d.Length = cf.Length;
				
					if (d.Start + d.Length > start)
						if (d.Start + d.Length > start + len)
							d.Length -= len;
						else
							d.Length = start - d.Start;

					f.Add(d);
				}
				else if (cf.Start < start + len)
				{
					if (cf.Start + cf.Length > start + len)
					{
						LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
						d.Start = start;
						d.Length = cf.Start + cf.Length - len - start;
						f.Add(d);
					}
				}
				else
				{
					LegacyCharFormat d = new LegacyCharFormat(cf.FormatType);
					d.Start = cf.Start - len;
					d.Length = cf.Length;
					f.Add(d);
				}
			}
			
			CharFormats = (LegacyCharFormat[])f.ToArray(typeof(LegacyCharFormat));
			NormalizeCharFormats();

			List<LegacyRightToLeftRun> g = new List<LegacyRightToLeftRun>();
			foreach (LegacyRightToLeftRun r in this.rightToLeftRuns)
			{
				if (r.Start < start)
				{
					LegacyRightToLeftRun d = new LegacyRightToLeftRun();
					d.Start = r.Start;
					d.Length = r.Length;
				
					if (d.Start + d.Length > start)
						if (d.Start + d.Length > start + len) {
							d.Length -= len;
						}
						else {
							d.Length = start - d.Start;
						}

					g.Add(d);
				}
				else if (r.Start < start + len)
				{
					if (r.Start + r.Length > start + len)
					{
						LegacyRightToLeftRun d = new LegacyRightToLeftRun();
						d.Start = start;
						d.Length = r.Start + r.Length - len - start;
						g.Add(d);
					}
				}
				else
				{
					LegacyRightToLeftRun d = new LegacyRightToLeftRun();
					d.Start = r.Start - len;
					d.Length = r.Length;
					g.Add(d);
				}
			}
			
			rightToLeftRuns = g.ToArray();

			bool needPurge = false;
			foreach (LegacyTag tg in this.tags)
			{
				if (tg.pos > start)
				{
					if (tg.pos < start + len)
					{
						tg.pos = -1;
						needPurge = true;
					}
					else
						tg.pos -= len;
				}
			}

			// In this mode a tag inside the range throws, after text and formats have already
			// changed.
			if (needPurge)
			{	
				throw new ArgumentException("Tags need to be rebuilt for segment in RemoveString");
			}

			if (subSegmentLookupInfos != null)
			{
				for (int i = 0; i < subSegmentLookupInfos.Count; i++)
				{
					if (subSegmentLookupInfos[i].StartPos > start + len)
					{
						subSegmentLookupInfos[i].StartPos -= len;
					}
					if (subSegmentLookupInfos[i].StartPos < start + len && subSegmentLookupInfos[i].StartPos + subSegmentLookupInfos[i].Length >= start)
					{
						subSegmentLookupInfos.RemoveAt(i);
					}
				}
			}

			words = null;
			CheckSegmentHealth(true);
		}

		/// <summary>
		/// Makes the capitalization and tail punctuation of this segment match
		/// those of the source segment.
		/// </summary>
		public void MatchCapitalisationAndTailPunctuation(LegacySegment sourceseg)
		{
			if (this.Text.Length == 0)
				return;
				
			// FIRST PART: tail punctuation
			int length = sourceseg.Text.Length;

			// Finds where the source's trailing punctuation starts and appends that tail with the
			// source's formatting. Empty source text makes the first index -1 and throws.
			do
			{
				length--;
				if (!Char.IsPunctuation(sourceseg.Text[length]))
				{
					length++;
					if (length >= sourceseg.Text.Length)
						break;
					bool b, i, u;
					sourceseg.GetFormattingAtRange(length, sourceseg.Text.Length - length, out b, out i, out u);
					// Arguments are passed as bold, underline, italic, while the parameters expect
					// bold, italic, underline.
					InsertString2(Text.Length, Tags.Count - 1, sourceseg.Text.Substring(length), b, u, i);
					break;
				}
			}
			while (length > 0);
			
			// SECOND PART: capitalization
			// only look at source seg as source of an eventual letter
			if (Char.IsUpper(sourceseg.Text[0]))
				text = text[0].ToString().ToUpper() + text.Substring(1);
		}

		/// <summary>
		/// Appends the second segment to this one, merging white space, tags, formats and runs.
		/// </summary>
		/// <returns>The number of invisible segment parts removed from this segment's original tags.</returns>
		public int AddSegment(LegacySegment secondSegment, bool removeInvisibleTags)
		{
			int originalTagCount = Tags.Count;

			// Both edge white spaces are turned back into text first, so the join point keeps the
			// spacing of the two segments.
			if (endingws != null)
			{
				ArrayList formats = new ArrayList();
				FillCharFormatsFromIndicatedText(formats, ref endingws, text.Length);
				text += endingws;

				LegacyCharFormat[] cfr = new LegacyCharFormat[formats.Count + charFormats.Length];
				for (int i = 0; i < charFormats.Length; i++)
					cfr[i] = charFormats[i];
				for (int i = 0; i < formats.Count; i++)
					cfr[i + charFormats.Length] = (LegacyCharFormat)formats[i];
				charFormats = cfr;

				// Only the final tag moves to the new text end.
				tags[tags.Count - 1].pos += endingws.Length;
			}

			if (secondSegment.startingws != null)
			{
				ArrayList formats = new ArrayList();
				FillCharFormatsFromIndicatedText(formats, ref secondSegment.startingws, 0);
				secondSegment.text = secondSegment.startingws + secondSegment.text;

				if (secondSegment.tags != null)
				{
					for (int i = 0; i < secondSegment.tags.Count; i++)
						secondSegment.tags[i].pos += secondSegment.startingws.Length;
				}
				secondSegment.itags = null;
				secondSegment.segParts = null;

				if (secondSegment.charFormats != null)
				{
					for (int i = 0; i < secondSegment.charFormats.Length; i++)
						secondSegment.charFormats[i].Start += secondSegment.startingws.Length;
				}

				if (secondSegment.SplitPosList != null)
				{
					for (int i = 0; i < secondSegment.SplitPosList.Count; i++)
						secondSegment.SplitPosList[i] = (int)secondSegment.SplitPosList[i] + secondSegment.startingws.Length;
				}

				LegacyCharFormat[] cfr = new LegacyCharFormat[formats.Count + secondSegment.charFormats.Length];
				for (int i = 0; i < formats.Count; i++)
					cfr[i] = (LegacyCharFormat)formats[i];
				for (int i = 0; i < secondSegment.charFormats.Length; i++)
					cfr[i + formats.Count] = secondSegment.charFormats[i];
				secondSegment.charFormats = cfr;
			}

			original = null;
			int offset = Text.Length;
			text += secondSegment.Text;

			if (SplitPosList == null)
				SplitPosList = new ArrayList();
			// The join offset is recorded so a later split can find the seam; the second segment's
			// split positions move by the offset.
			SplitPosList.Add(offset);
			if (secondSegment.SplitPosList != null)
			{
				foreach (int sp in secondSegment.SplitPosList)
					SplitPosList.Add(offset + sp);
			}

			int secondLength = secondSegment.Text.Length;
			foreach (LegacyTag tag in secondSegment.tags)
			{
				// Tags of the second segment must lie inside its text; they are moved by the
				// offset and added in order.
				if (tag.pos > secondLength)
					throw new IndexOutOfRangeException("SegHealth (03) [AddSegment]: Tag position out of segment text");
				tag.pos += offset;
				AddTag(tag);
			}

			if (CharFormats != null && secondSegment.CharFormats != null)
			{
				ArrayList merged = new ArrayList();
				for (int i = 0; i < CharFormats.Length; i++)
					merged.Add(CharFormats[i]);
				for (int i = 0; i < secondSegment.CharFormats.Length; i++)
				{
					LegacyCharFormat cf = secondSegment.CharFormats[i];
					cf.Start += offset;
					merged.Add(cf);
				}
				LegacyCharFormat[] tcf = new LegacyCharFormat[merged.Count];
				merged.CopyTo(tcf, 0);
				CharFormats = tcf;
			}

			if (RightToLeftRuns != null && secondSegment.RightToLeftRuns != null)
			{
				List<LegacyRightToLeftRun> runs = new List<LegacyRightToLeftRun>();
				runs.AddRange(RightToLeftRuns);
				for (int i = 0; i < secondSegment.RightToLeftRuns.Length; i++)
				{
					LegacyRightToLeftRun r = secondSegment.RightToLeftRuns[i];
					r.Start += offset;
					runs.Add(r);
				}
				RightToLeftRuns = runs.ToArray();
			}

			// The joined segment ends with the second segment's ending white space; its starting
			// white space is kept only inside the text.
			endingws = secondSegment.endingws;

			int removedCount = 0;
			if (removeInvisibleTags)
			{
				LegacyTag[] allTags = tags.ToArray();
				List<LegacyTag> kept = new List<LegacyTag>();
				for (int i = 0; i != allTags.Length; ++i)
				{
					if (allTags[i] is LegacyITag)
					{
						kept.Add(allTags[i]);
					}
					else if (allTags[i] is LegacySegmentPart)
					{
						LegacySegmentPart sp = allTags[i] as LegacySegmentPart;
						// Invisible labels are dropped except the final one at the text end; only
						// those from this segment's own tags are counted.
						if (sp.HasFollowingObject)
							kept.Add(sp);
						else if (sp.pos == Text.Length && i == allTags.Length - 1)
							kept.Add(sp);
						else if (i < originalTagCount)
							removedCount++;
					}
					else
					{
						throw new InvalidOperationException("Unknown tag type");
					}
				}
				Tags = kept;
			}

			words = null;
			UpdateHash();
			CheckSegmentHealth(removeInvisibleTags);

			List<LegacySubSegmentLookupInfo> infos = new List<LegacySubSegmentLookupInfo>();
			if (subSegmentLookupInfos != null)
				infos.AddRange(subSegmentLookupInfos);
			if (secondSegment.subSegmentLookupInfos != null)
			{
				for (int i = 0; i < secondSegment.SubSegmentLookupInfos.Count; i++)
				{
					LegacySubSegmentLookupInfo si = secondSegment.subSegmentLookupInfos[i];
					si.StartPos += offset;
					infos.Add(si);
				}
			}
			subSegmentLookupInfos = infos;

			return removedCount;
		}

		/// <summary>
		/// Removes the formatting indicator characters from val and collects the formats they describe.
		/// </summary>
		/// <param name="formats">Receives the formats.</param>
		/// <param name="val">The indicated text; the indicators are removed.</param>
		/// <param name="prevtextlength">Added to the start of every format.</param>
		public void FillCharFormatsFromIndicatedText(ArrayList formats, ref string val, int prevtextlength)
		{
			LegacyCharFormat bold = new LegacyCharFormat(LegacyCharFormatType.Bold);
			LegacyCharFormat italic = new LegacyCharFormat(LegacyCharFormatType.Italics);
			LegacyCharFormat underline = new LegacyCharFormat(LegacyCharFormatType.Underline);

			for (int i = 0; i < val.Length; i++)
			{
				switch (val[i])
				{
					case BoldStartChar:
						bold.Start = i;
						val = val.Remove(i, 1);
						i--;
						break;
					case BoldEndChar:
						bold.Length = i - bold.Start;
						val = val.Remove(i, 1);
						i--;
						formats.Add(bold);
						bold = new LegacyCharFormat(LegacyCharFormatType.Bold);
						break;
					case ItalicStartChar:
						italic.Start = i;
						val = val.Remove(i, 1);
						i--;
						break;
					case ItalicEndChar:
						italic.Length = i - italic.Start;
						val = val.Remove(i, 1);
						i--;
						formats.Add(italic);
						italic = new LegacyCharFormat(LegacyCharFormatType.Italics);
						break;
					case UnderlineStartChar:
						underline.Start = i;
						val = val.Remove(i, 1);
						i--;
						break;
					case UnderlineEndChar:
						underline.Length = i - underline.Start;
						val = val.Remove(i, 1);
						i--;
						formats.Add(underline);
						underline = new LegacyCharFormat(LegacyCharFormatType.Underline);
						break;
				}
			}

			for (int i = 0; i < formats.Count; i++)
			{
				LegacyCharFormat cf = (LegacyCharFormat)formats[i];
				// prevtextlength turns positions inside val into positions of the whole text.
				cf.Start += prevtextlength;
				formats[i] = cf;
			}
		}

		/// <summary>
		/// Rebuilds the right-to-left runs from the bidirectional levels of the text.
		/// </summary>
		public void RebuildRTLRuns(bool globalRTL)
		{
			byte[] levels = BiDi.BiDiLevels((byte)(globalRTL ? 1 : 0), Text);
			// Empty text keeps the existing runs.
			if (levels.Length != 0)
			{
				List<LegacyRightToLeftRun> runs = new List<LegacyRightToLeftRun>();
				int runStart = 0;
				// Runs cover stretches of equal level; odd levels are right-to-left. Example:
				// levels 0,1,1,0 give one run at 1 of length 2.
				for (int i = 1; i <= levels.Length; i++)
				{
					if (i == levels.Length || levels[i] != levels[i - 1])
					{
						if ((levels[i - 1] & 1) == 1)
							runs.Add(new LegacyRightToLeftRun(runStart, i - runStart));
						runStart = i;
					}
				}
				rightToLeftRuns = runs.ToArray();
			}
		}

		/// <summary>
		/// Converts a plain text position into a position that counts visible segment parts and tags at or before it.
		/// </summary>
		public int PlainTextPosition2RTFPosition(int ptpos)
		{
			int cnt = 0;
			// The last segment part is left out; visible parts and ITags at or before the position
			// each add one.
			for (int i = 0; i < SegmentParts.Length - 1; i++)
			{
				LegacySegmentPart sp = SegmentParts[i];
				if (sp.HasFollowingObject && sp.pos <= ptpos)
					cnt++;
			}
			if (ITags != null)
			{
				foreach (LegacyITag it in ITags)
				{
					if (it.Position <= ptpos)
						cnt++;
				}
			}
			return ptpos + cnt;
		}

		/// <summary>
		/// Converts a plain text position into a position that counts visible segment parts and tags before it.
		/// </summary>
		public int PlainTextPosition2RTFPosition2(int ptpos)
		{
			int cnt = 0;
			// Same as PlainTextPosition2RTFPosition, but only tags strictly before the position
			// count.
			for (int i = 0; i < SegmentParts.Length - 1; i++)
			{
				LegacySegmentPart sp = SegmentParts[i];
				if (sp.HasFollowingObject && sp.pos < ptpos)
					cnt++;
			}
			if (ITags != null)
			{
				foreach (LegacyITag it in ITags)
				{
					if (it.Position < ptpos)
						cnt++;
				}
			}
			return ptpos + cnt;
		}

		public string DumpSegment()
		{
			return "";
		}

		/// <summary>
		/// Brings a segment loaded from an older document version up to date.
		/// </summary>
		public void MigrateSegment(RentaZoVersion docVersion)
		{
			// Documents before 3.6, or of unknown version, get normalized formats and a final
			// segment part at the text end.
			if (object.ReferenceEquals(docVersion, null) || docVersion.Major < 3 || (docVersion.Major == 3 && docVersion.Minor < 6))
			{
				NormalizeCharFormats();
				if (tags == null)
					tags = new List<LegacyTag>();
				if (tags.Count == 0 || !(tags[tags.Count - 1] is LegacySegmentPart))
				{
					LegacySegmentPart sp = new LegacySegmentPart();
					sp.pos = text.Length;
					AddTag(sp);
				}
				tags[tags.Count - 1].pos = text.Length;
			}

			// Documents before 4 lose their invisible segment parts except the final one.
			if (object.ReferenceEquals(docVersion, null) || docVersion.Major < 4)
			{
				RemoveInvisibleSegParts();
				NormalizeCharFormats();
			}

			words = null;
		}
		#endregion
    }

    #endregion
}
