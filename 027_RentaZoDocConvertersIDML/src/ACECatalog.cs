/*
 * Maps between character names and four-digit hexadecimal code strings through one flat table of
 * name/code pairs. getkTextCharName brings a bare hex string into the table's form, a lowercase
 * "0x" followed by four uppercase digits, and returns the first name listed with that code.
 * getkTextCharCode works the other way: it takes the first code listed for a name and returns it
 * as a bare lowercase hex string without leading zeros. Both scan the table from the start, so
 * where a code or a name occurs more than once the earliest pair wins, and both return null when
 * nothing matches. For a name listed once, with a hex code that no other entry shares, passing the
 * result of getkTextCharCode to getkTextCharName gives the name back.
 */
namespace RentaZo.DocConverters.IDML
{
	internal static class ACECatalog
	{
		/// <summary>
		/// Pads code with leading zeros to four characters when it has one to three characters,
		/// uppercases it and prefixes "0x" to match the table. Input of four or more characters is
		/// used as it stands, so a five-digit code such as "1F600" finds no entry. For example,
		/// "a0" becomes "00a0" and then "0x00A0", which matches HardSpace. code must not be null,
		/// because its Length is read first.
		/// </summary>
		public static string getkTextCharName(string code)
		{
			int length = code.Length;
			if (length != 1)
			{
				if (length != 2)
				{
					if (length == 3)
					{
						code = "0" + code;
					}
				}
				else
				{
					code = "00" + code;
				}
			}
			else
			{
				code = "000" + code;
			}
			// Only the digits are uppercased and the prefix stays lowercase, as the table spells
			// it. For example, "e000" becomes "0xE000", which returns PrivateZoneStart rather than
			// Inline because that pair comes first.
			code = "0x" + code.ToUpperInvariant();
			// Codes sit at odd indices and each name at the even index before its code, so pair i
			// compares index 2i+1 and returns index 2i. The first match returns at once, so "2026"
			// yields Ellipse, not Ellipsis.
			for (int i = 0; i < ACECatalog.codes.Length / 2; i++)
			{
				if (ACECatalog.codes[2 * i + 1] == code)
				{
					return ACECatalog.codes[2 * i];
				}
			}
			// Reached when no code entry equals the normalized string; the null-forgiving operator
			// lets null pass through the non-nullable return type.
			return null!;
		}
		/// <summary>
		/// Returns the code of the first pair whose name equals name exactly, using case-sensitive
		/// ordinal string equality, with the "0x" prefix and leading zeros removed and the digits
		/// lowercased. It returns null when no name matches, and also for a null name, because no
		/// table entry is null.
		/// </summary>
		public static string? getkTextCharCode(string name)
		{
			for (int i = 0; i < ACECatalog.codes.Length / 2; i++)
			{
				// PageNumber, SectionName and NonRomanSpecialGlyph each appear twice, and the
				// earlier pair is used, so PageNumber gives "18" and never "e002".
				if (ACECatalog.codes[2 * i] == name)
				{
					string text = ACECatalog.codes[2 * i + 1];
					text = text.Substring(2);
					// Leading zeros are removed one at a time, but at least one character is
					// always kept: "0009" becomes "9", "0000" becomes "0", and "00A0" stops at
					// "A0" and is returned as "a0".
					while (text[0] == '0')
					{
						text = text.Remove(0, 1);
						if (text.Length == 1)
						{
							break;
						}
					}
					return text.ToLowerInvariant();
				}
			}
			return null;
		}
		/// <summary>
		/// Flat list of name/code pairs: each even index holds a name and the next odd index holds
		/// its code, normally "0x" plus four uppercase hex digits. Both lookups depend on this
		/// pairing, so entries must be added or removed two at a time. Some codes are shared by
		/// several names and some names appear twice, and the order of the pairs decides which one
		/// a lookup returns.
		/// </summary>
		private static string[] codes = new string[]
		{
			"Null", "0x0000", "BreakRunInStyle", "0x0003", "FootnoteMarker", "0x0004",
			"IndentToHere", "0x0007", "RightAlignedTab", "0x0008", "Tab", "0x0009",
			"LF", "0x000A", "SoftCR", "kTextChar_LF", "CR", "0x000D",
			"Table", "0x0016", "TableContinued", "0x0017", "PageNumber", "0x0018",
			"SectionName", "0x0019", "NonRomanSpecialGlyph", "0x001A", "Space", "0x0020",
			"ExclamationMark", "0x0021", "QuotationMark", "0x0022", "NumberSign", "0x0023",
			"DollarSign", "0x0024", "PercentSign", "0x0025", "Ampersand", "0x0026",
			"Apostrophe", "0x0027", "LeftParenthesis", "0x0028", "RightParenthesis", "0x0029",
			"Asterisk", "0x002A", "PlusSign", "0x002B", "Comma", "0x002C",
			"HyphenMinus", "0x002D", "Period", "0x002E", "Solidus", "0x002F",
			"Zero", "0x0030", "Colon", "0x003A", "Semicolon", "0x003B",
			"LessThanSign", "0x003C", "EqualsSign", "0x003D", "GreaterThanSign", "0x003E",
			"QuestionMark", "0x003F", "CommercialAt", "0x0040", "LeftSquareBracket", "0x005B",
			"ReverseSolidus", "0x005C", "RightSquareBracket", "0x005D", "CircumflexAccent", "0x005E",
			"Underscore", "0x005F", "GraveAccent", "0x0060", "LeftCurlyBracket", "0x007B",
			"RightCurlyBracket", "0x007D", "VerticalLine", "0x007C", "Tilde", "0x007E",
			"HardSpace", "0x00A0", "CentSign", "0x00A2", "PoundSign", "0x00A3",
			"CurrencySign", "0x00A4", "YenSign", "0x00A5", "BrokenBar", "0x00A6",
			"SectionSign", "0x00A7", "Diaeresis", "0x00A8", "CopyrightSign", "0x00A9",
			"LeftDblAngQuote", "0x00AB", "NotSign", "0x00AC", "DiscretionaryHyphen", "0x00AD",
			"RegisteredSign", "0x00AE", "Macron", "0x00AF", "DegreeSign", "0x00B0",
			"SuperscriptTwo", "0x00B2", "PilchrowSign", "0x00B6", "MiddleDot", "0x00B7",
			"SuperscriptOne", "0x00B9", "RightDblAngQuote", "0x00BB", "EssZed", "0x00DF",
			"LetterYWithDiaeresis", "0x00FF", "Caron", "0x02C7", "GreekOmega", "0x03A9",
			"GreekPi", "0x03C0", "FlushSpace", "0x2001", "EnSpace", "0x2002",
			"EmSpace", "0x2003", "ThirdSpace", "0x2004", "QuarterSpace", "0x2005",
			"SixthSpace", "0x2006", "FigureSpace", "0x2007", "PunctuationSpace", "0x2008",
			"ThinSpace", "0x2009", "HairSpace", "0x200A", "ZeroSpaceBreak", "0x200B",
			"UnicodeHyphen", "0x2010", "NoBreakHyphen", "0x2011", "FigureDash", "0x2012",
			"EnDash", "0x2013", "EmDash", "0x2014", "HorizontalBar", "0x2015",
			"LeftDoubleQuotationMark", "0x201C", "RightDoubleQuotationMark", "0x201D", "LeftSingleQuotationMark", "0x2018",
			"RightSingleQuotationMark", "0x2019", "DoubleLow9QuotationMark", "0x201E", "DoubleHighReversed9QuotationMark", "0x201F",
			"SingleLow9QuotationMark", "0x201A", "SingleHighReversed9QuotationMark", "0x201B", "Dagger", "0x2020",
			"DoubleDagger", "0x2021", "Bullet", "0x2022", "TwoDotLeader", "0x2025",
			"Ellipse", "0x2026", "Ellipsis", "0x2026", "Point", "0x2027",
			"PerMileSign", "0x2030", "Prime", "0x2032", "DoublePrime", "0x2033",
			"LeftSingleAngQuote", "0x2039", "RightSingleAngQuote", "0x203A", "WonSign", "0x20A9",
			"DegreeCelsius", "0x2103", "DegreeFahrenheit", "0x2109", "TrademarkSign", "0x2122",
			"OhmSymbol", "0x2126", "RightArrow", "0x2192", "DownArrow", "0x2193",
			"PartialDiff", "0x2202", "MathDelta", "0x2206", "Product", "0x220F",
			"Summation", "0x2211", "Radical", "0x221A", "Integral", "0x222B",
			"ApproxEqual", "0x2248", "NotEqual", "0x2260", "LessEqual", "0x2264",
			"GreaterEqual", "0x2265", "Infinity", "0x221E", "Diamond", "0x25CA",
			"WRPointedIndex", "0x261E", "WDPointedIndex", "0x261F", "MusicSharpSign", "0x266F",
			"CheckmarkSign", "0x2713", "IdeographicSpace", "0x3000", "CJKPostalMarkFace", "0x3020",
			"CJKCompatibilityEnd", "0x33FF", "CJKHalfFullStart", "0xFF01", "CJKHalfIdeographicFullStop", "0xFF61",
			"CJKHalfIdeographicComma", "0xFF64", "CJKHalfFullEnd", "0xFF9F", "IdeographicComma", "0x3001",
			"IdeographicFullStop", "0x3002", "IterationMark", "0x3005", "LeftAngleBracket", "0x3008",
			"RightAngleBracket", "0x3009", "LeftDoubleAngleBracket", "0x300A", "RightDoubleAngleBracket", "0x300B",
			"LeftCornerBracket", "0x300C", "RightCornerBracket", "0x300D", "LeftWhiteCornerBracket", "0x300E",
			"RightWhiteCornerBracket", "0x300F", "LeftBlackLenticularBracket", "0x3010", "RightBlackLenticularBracket", "0x3011",
			"PostalMark", "0x3012", "leftTortoiseShellBracket", "0x3014", "RightTortoiseShellBracket", "0x3015",
			"LeftWhiteLenticularBracket", "0x3016", "RightWhiteLenticularBracket", "0x3017", "leftWhiteTortoiseShellBracket", "0x3018",
			"RightWhiteTortoiseShellBracket", "0x3019", "LeftWhiteSquareBracket", "0x301A", "RightWhiteSquareBracket", "0x301B",
			"WaveDash", "0x301C", "HiraganaSmallA", "0x3041", "HiraganaSmallI", "0x3043",
			"HiraganaSmallU", "0x3045", "HiraganaSmallE", "0x3047", "HiraganaSmallO", "0x3049",
			"HiraganaSmallTsu", "0x3063", "HiraganaSmallYa", "0x3083", "HiraganaSmallYu", "0x3085",
			"HiraganaSmallYo", "0x3087", "HiraganaSmallWa", "0x308E", "KatakanaHiraganaVoicedSoundMark", "0x309B",
			"KatakanaHiraganaSemiVoicedSoundMark", "0x309C", "HiraganaIterationMark", "0x309D", "HiraganaVoicedIterationMark", "0x309E",
			"KatakanaSmallA", "0x30A1", "KatakanaSmallI", "0x30A3", "KatakanaSmallU", "0x30A5",
			"KatakanaSmallE", "0x30A7", "KatakanaSmallO", "0x30A9", "KatakanaGa", "0x30AC",
			"KatakanaGi", "0x30AE", "KatakanaGu", "0x30B0", "KatakanaGe", "0x30B2",
			"KatakanaGo", "0x30B4", "KatakanaSa", "0x30B5", "KatakanaZa", "0x30B6",
			"KatakanaZi", "0x30B8", "KatakanaZu", "0x30BA", "KatakanaZe", "0x30BC",
			"KatakanaZo", "0x30BE", "KatakanaTa", "0x30BF", "KatakanaDa", "0x30C0",
			"KatakanaTi", "0x30C1", "KatakanaDi", "0x30C2", "KatakanaTu", "0x30C4",
			"KatakanaDu", "0x30C5", "KatakanaTe", "0x30C6", "KatakanaDe", "0x30C7",
			"KatakanaTo", "0x30C8", "KatakanaDo", "0x30C9", "KatakanaSmallTsu", "0x30C3",
			"KatakanaHa", "0x30CF", "KatakanaBa", "0x30D0", "KatakanaPa", "0x30D1",
			"KatakanaHi", "0x30D2", "KatakanaBi", "0x30D3", "KatakanaPi", "0x30D4",
			"KatakanaHu", "0x30D5", "KatakanaBu", "0x30D6", "KatakanaPu", "0x30D7",
			"KatakanaHe", "0x30D8", "KatakanaBe", "0x30D9", "KatakanaPe", "0x30DA",
			"KatakanaHo", "0x30DB", "KatakanaBo", "0x30DC", "KatakanaPo", "0x30DD",
			"KatakanaSmallYa", "0x30E3", "KatakanaSmallYu", "0x30E5", "KatakanaSmallYo", "0x30E7",
			"KatakanaSmallWa", "0x30EE", "KatakanaWo", "0x30F2", "KatakanaVu", "0x30F4",
			"KatakanaVa", "0x30F7", "KatakanaVi", "0x30F8", "KatakanaVe", "0x30F9",
			"KatakanaVo", "0x30FA", "KatakanaMiddleDot", "0x30FB", "KatakanaSmallKa", "0x30F5",
			"KatakanaSmallKe", "0x30F6", "KatakanaHiraganaProlongedSoundMark", "0x30FC", "KatakanaIterationMark", "0x30FD",
			"KatakanaVoicedIterationMark", "0x30FE", "CJKIdeographExtensionAStart", "0x3400", "CJKIdeographExtensionAEnd", "0x4DB5",
			"CJKUnifiedIdeographsStart", "0x4E00", "CJKUnifiedIdeographsEnd", "0x9FA5", "HighSurrogateStart", "0xD800",
			"HighSurrogateEnd", "0xDBFF", "LowSurrogateStart", "0xDC00", "LowSurrogateEnd", "0xDFFF",
			"CJKCompatibilityIdeographsStart", "0xF900", "CJKCompatibilityIdeographsEnd", "0xFA6A", "CJKEnd", "0xFAFF",
			"SymbolPi", "0xF636", "ffLigature", "0xFB00", "fiLigature", "0xFB01",
			"flLigature", "0xFB02", "ffiLigature", "0xFB03", "fflLigature", "0xFB04",
			"VerticalTwoDotLeader", "0xFE30", "VerticalEmDash", "0xFE31", "VerticalEnDash", "0xFE32",
			"VerticalLowLine", "0xFE33", "VerticalWavyLowLine", "0xFE34", "VerticalLeftParenthesis", "0xFE35",
			"VerticalRIghtParenthesis", "0xFE36", "VerticalLeftCurlyBracket", "0xFE37", "VerticalRightCurlyBracket", "0xFE38",
			"VerticalLeftTortoiseShell", "0xFE39", "VerticalRightTortoiseShell", "0xFE3A", "VerticalLeftBlackLenticularBracket", "0xFE3B",
			"VerticalRightBlackLenticularBracket", "0xFE3C", "VerticalLeftDoubleAngleBracket", "0xFE3D", "VerticalRightDoubleAngleBracket", "0xFE3E",
			"VerticalLeftAngleBracket", "0xFE3F", "VerticalRightAngleBracket", "0xFE40", "VerticalLeftCornerBracket", "0xFE41",
			"VerticalRightCornerBracket", "0xFE42", "VerticalLeftWhiteCornerBracket", "0xFE43", "VerticalRightWhiteCornerBracket", "0xFE44",
			"ZeroSpaceNoBreak", "0xFEFF", "FullWidthExclamationMark", "0xFF01", "FullWidthDollarSign", "0xFF04",
			"FullWidthPercentSign", "0xFF05", "FullWidthLeftParenthesis", "0xFF08", "FullWidthRightParenthesis", "0xFF09",
			"FullWidthComma", "0xFF0C", "FullWidthStop", "0xFF0E", "FullWidthDigitZero", "0xFF10",
			"FullWidthDigitNine", "0xFF19", "FullWidthColon", "0xFF1A", "FullWidthSemiColon", "0xFF1B",
			"FullWidthQuestionMark", "0xFF1F", "FullWidthCommercialAt", "0xFF20", "FullWidthLeftSqaureBracket", "0xFF3B",
			"FullWidthRightSqaureBracket", "0xFF3D", "FullWidthLeftCurlyBracket", "0xFF5B", "FullWidthRightCurlyBracket", "0xFF5D",
			"FWAsciiEnd", "0xFF5F", "HWKatakanaWo", "0xFF66", "HalfWidthKatakanaU", "0xFF73",
			"HalfWidthKatakanaKa", "0xFF76", "HalfWidthKatakanaKi", "0xFF77", "HalfWidthKatakanaKu", "0xFF78",
			"HalfWidthKatakanaKe", "0xFF79", "HalfWidthKatakanaKo", "0xFF7A", "HalfWidthKatakanaSa", "0xFF7B",
			"HalfWidthKatakanaSi", "0xFF7C", "HalfWidthKatakanaSu", "0xFF7D", "HalfWidthKatakanaSe", "0xFF7E",
			"HalfWidthKatakanaSo", "0xFF7F", "HalfWidthKatakanaTa", "0xFF80", "HalfWidthKatakanaTi", "0xFF81",
			"HalfWidthKatakanaTu", "0xFF82", "HalfWidthKatakanaTe", "0xFF83", "HalfWidthKatakanaTo", "0xFF84",
			"HalfWidthKatakanaHa", "0xFF8A", "HalfWidthKatakanaHi", "0xFF8B", "HalfWidthKatakanaHu", "0xFF8C",
			"HalfWidthKatakanaHe", "0xFF8D", "HalfWidthKatakanaHo", "0xFF8E", "HalfWidthKatakanaEnd", "0xFF9D",
			"HalfWidthKatakanaVoicedMark", "0xFF9E", "HalfWidthKatakanaSemiVoicedMark", "0xFF9F", "FullWidthCentSign", "0xFFE0",
			"FullWidthYenSign", "0xFFE5", "HalfWidthKatakanaWa", "0xFF9C", "ObjectReplacementCharacter", "0xFFFC",
			"ReplacementCharacter", "0xFFFD", "ByteOrderingCharacter", "0xFFFE", "InvalidCharacter", "0xFFFF",
			"PrivateZoneStart", "0xE000", "Inline", "0xE000", "SpecialGlyph", "0xE001",
			"PageNumber", "0xE002", "SectionName", "0xE003", "NonRomanSpecialGlyph", "0xE004",
			"AnyCharacter", "0xE006", "AnyLetter", "0xE007", "AnyDigit", "0xE008",
			"WhiteSpace", "0xE009", "AnyKanji", "0xE00A"
		};
	}
}
