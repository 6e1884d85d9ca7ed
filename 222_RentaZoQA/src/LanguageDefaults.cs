/*
 * Builds one process-wide table of per-language defaults and hands them out by language code. The
 * private constructor fills two dictionaries keyed by each Language's LangCode. One holds
 * NumberFormatOptions built from a small group delimiter, a large group delimiter and a decimal
 * symbol. The other holds PunctuationOptions whose mark arrays grow by one mark per addPunctuation
 * call. GetNumberFormat and GetPunctuationOptions read those dictionaries through the Instance
 * singleton and fall back to a fresh default object when a code has no entry. Entries are added
 * only while the constructor runs, so the set of codes is fixed once the instance exists.
 */
using System.Collections.Generic;

namespace RentaZo.QA
{
	/// <summary>
	/// Every lookup matches the LangCode string exactly, and the class has no public member that
	/// adds or removes entries.
	/// </summary>
	public class LanguageDefaults
	{
		/// <summary>
		/// The field initializer creates the instance when the type is first used, so the whole
		/// constructor runs once before any lookup. An exception thrown inside it reaches callers
		/// as a TypeInitializationException, and the type stays unusable for the rest of the
		/// process.
		/// </summary>
		private static LanguageDefaults instance = new LanguageDefaults();
		/// <summary>
		/// Every call returns that single object, so all callers share its dictionaries and the
		/// option objects stored in them.
		/// </summary>
		public static LanguageDefaults Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Maps a LangCode to its number-format defaults. Keys are exactly the LangCode strings of
		/// the Language objects passed to addNumberFormat, with no normalisation of case or
		/// separators.
		/// </summary>
		private Dictionary<string, NumberFormatOptions> numberFormatDictionary = new Dictionary<string, NumberFormatOptions>();
		/// <summary>
		/// Maps a LangCode to its punctuation defaults. Entries for "hun" and "fre" are built mark
		/// by mark through addPunctuation, while the French regional entries are assigned directly
		/// at the end of the constructor.
		/// </summary>
		private Dictionary<string, PunctuationOptions> punctuationDictionary = new Dictionary<string, PunctuationOptions>();
		/// <summary>
		/// The number-format calls come first and the punctuation block last. Within the
		/// punctuation block the French regional entries must follow the "fre" marks, because they
		/// read that entry.
		/// </summary>
		private LanguageDefaults()
		{
			// The arguments after the language are the small group delimiter, the large group
			// delimiter and the decimal symbol, in that order: "afr" gets ',' ',' '.' while "alb"
			// just below gets '.' '.' ','.
			addNumberFormat(new Bridarix.Utils.Language("afr"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("alb"), '.', '.', ',');
			// arabic
			addNumberFormat(new Bridarix.Utils.Language("ara-DZ"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-BH"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-EG"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-IQ"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-JO"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-KW"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-LB"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-LY"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-MA"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-OM"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-QA"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-SA"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-SY"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-TN"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-AE"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("ara-YE"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("baq"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("bel"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("cat"), '.', '.', ',');
			// Chinese (Simplified) China
			addNumberFormat(new Bridarix.Utils.Language("zho-CN"), ',', ',', '.');
			// Chinese (Traditional) Hong Kong S.A.R.
			addNumberFormat(new Bridarix.Utils.Language("zho-HK"), ',', ',', '.');
			// Chinese (Traditional) Macau S.A.R.
			addNumberFormat(new Bridarix.Utils.Language("zho-MO"), ',', ',', '.');
			// Chinese (Simplified) Singapore
			addNumberFormat(new Bridarix.Utils.Language("zho-SG"), ',', ',', '.');
			// Chinese (Traditional) Taiwan
			addNumberFormat(new Bridarix.Utils.Language("zho-TW"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("hrv"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("cze"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("dan"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("dut"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("dut-BE"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("dut-NL"), '.', '.', ',');
			// English
			addNumberFormat(new Bridarix.Utils.Language("eng"), ',', ',', '.');
			// English Australia
			addNumberFormat(new Bridarix.Utils.Language("eng-AU"), ',', ',', '.');
			// English Belize
			addNumberFormat(new Bridarix.Utils.Language("eng-BZ"), ',', ',', '.');
			// English Canada
			addNumberFormat(new Bridarix.Utils.Language("eng-CA"), ',', ',', '.');
			// English Caribbean
			addNumberFormat(new Bridarix.Utils.Language("eng-CB"), ',', ',', '.');
			// English Ireland
			addNumberFormat(new Bridarix.Utils.Language("eng-IE"), ',', ',', '.');
			// English Jamaica
			addNumberFormat(new Bridarix.Utils.Language("eng-JM"), ',', ',', '.');
			// English New Zealand
			addNumberFormat(new Bridarix.Utils.Language("eng-NZ"), ',', ',', '.');
			// English Republic of the Philippines
			addNumberFormat(new Bridarix.Utils.Language("eng-PH"), ',', ',', '.');
			// English South Africa
			addNumberFormat(new Bridarix.Utils.Language("eng-ZA"), ',', ',', '.');
			// English Trinidad And Tobago
			addNumberFormat(new Bridarix.Utils.Language("eng-TT"), ',', ',', '.');
			// English United Kingdom
			addNumberFormat(new Bridarix.Utils.Language("eng-GB"), ',', ',', '.');
			// English US
			addNumberFormat(new Bridarix.Utils.Language("eng-US"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("epo"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("est"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("fin"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("fre"), ' ', ' ', ',');
			// French (Belgian)
			addNumberFormat(new Bridarix.Utils.Language("fre-BE"), '.', '.', ',');
			// French (Canadian)
			addNumberFormat(new Bridarix.Utils.Language("fre-CA"), ' ', ' ', ',');
			// French (Luxembourg)
			addNumberFormat(new Bridarix.Utils.Language("fre-LU"), ' ', ' ', ',');
			// French (Monaco)
			addNumberFormat(new Bridarix.Utils.Language("fre-MC"), ' ', ' ', ',');
			// French (Swiss)
			addNumberFormat(new Bridarix.Utils.Language("fre-CH"), '\'', '\'', '.');
			// Both "gle" calls land on the same key, so the second replaces the first; since the
			// values match, the stored entry is the same either way.
			addNumberFormat(new Bridarix.Utils.Language("gle"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("gle"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("glg"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("ger"), '.', '.', ',');
			// German (Austrian)
			addNumberFormat(new Bridarix.Utils.Language("ger-AT"), '.', '.', ',');
			// German (Germany)
			addNumberFormat(new Bridarix.Utils.Language("ger-DE"), '.', '.', ',');
			// German (Liechtenstein)
			addNumberFormat(new Bridarix.Utils.Language("ger-LI"), '\'', '\'', '.');
			// German (Luxembourg)
			addNumberFormat(new Bridarix.Utils.Language("ger-LU"), '.', '.', ',');
			// German (Swiss)
			addNumberFormat(new Bridarix.Utils.Language("ger-CH"), '\'', '\'', '.');
			addNumberFormat(new Bridarix.Utils.Language("gre"), '.', '.', ',');
			// Here and for "pol" the two group delimiters differ: the small one is passed as
			// (char)0 and the large one as a space. Every other entry passes the same character
			// for both, and how (char)0 is handled is decided inside NumberFormatOptions.
			addNumberFormat(new Bridarix.Utils.Language("hun"), (char)0, ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("ice"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("ita"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("jap"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("kor"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("lav"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("lit"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("ltz"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("mac"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("mlt"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("mol"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("msa"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("nor"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("nno"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("nnb"), ' ', ' ', ',');
			// Same split group delimiters as "hun" above.
			addNumberFormat(new Bridarix.Utils.Language("pol"), (char)0, ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("por"), '.', '.', ',');
			// Portuguese (Portugal)
			addNumberFormat(new Bridarix.Utils.Language("por-PT"), '.', '.', ',');
			// Portuguese (Brazil)
			addNumberFormat(new Bridarix.Utils.Language("por-BR"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("rum"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("rus"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("scc"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("scr"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("slo"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("slv"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("spa"), '.', '.', ',');
			// Spanish (Argentina)
			addNumberFormat(new Bridarix.Utils.Language("spa-AR"), '.', '.', ',');
			// Spanish (Bolivia)
			addNumberFormat(new Bridarix.Utils.Language("spa-BO"), '.', '.', ',');
			// Spanish (Chile)
			addNumberFormat(new Bridarix.Utils.Language("spa-CL"), '.', '.', ',');
			// Spanish (Columbia)
			addNumberFormat(new Bridarix.Utils.Language("spa-CO"), '.', '.', ',');
			// Spanish (Costa Rica)
			addNumberFormat(new Bridarix.Utils.Language("spa-CR"), '.', '.', ',');
			// Spanish (Dominican Republic)
			addNumberFormat(new Bridarix.Utils.Language("spa-DO"), ',', ',', '.');
			// Spanish (Ecuador)
			addNumberFormat(new Bridarix.Utils.Language("spa-EC"), '.', '.', ',');
			// Spanish (El Salvador)
			addNumberFormat(new Bridarix.Utils.Language("spa-SV"), ',', ',', '.');
			// Spanish (Guatemala)
			addNumberFormat(new Bridarix.Utils.Language("spa-GT"), ',', ',', '.');
			// Spanish (Honduras)
			addNumberFormat(new Bridarix.Utils.Language("spa-HN"), ',', ',', '.');
			// Spanish (Mexican)
			addNumberFormat(new Bridarix.Utils.Language("spa-MX"), ',', ',', '.');
			// Spanish (Nicaragua)
			addNumberFormat(new Bridarix.Utils.Language("spa-NI"), ',', ',', '.');
			// Spanish (Panama)
			addNumberFormat(new Bridarix.Utils.Language("spa-PA"), ',', ',', '.');
			// Spanish (Paraguay)
			addNumberFormat(new Bridarix.Utils.Language("spa-PY"), '.', '.', ',');
			// Spanish (Peru)
			addNumberFormat(new Bridarix.Utils.Language("spa-PE"), ',', ',', '.');
			// Spanish (Puerto Rico)
			addNumberFormat(new Bridarix.Utils.Language("spa-PR"), ',', ',', '.');
			// Spanish (Spain)
			addNumberFormat(new Bridarix.Utils.Language("spa-ES"), '.', '.', ',');
			// Spanish (Uruguay)
			addNumberFormat(new Bridarix.Utils.Language("spa-UY"), '.', '.', ',');
			// Spanish (Venezuela)
			addNumberFormat(new Bridarix.Utils.Language("spa-VE"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("swe"), ' ', ' ', ',');
			// Swedish (Finland)
			addNumberFormat(new Bridarix.Utils.Language("swe-FI"), ' ', ' ', ',');
			// Swedish (Sweden)
			addNumberFormat(new Bridarix.Utils.Language("swe-SE"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("tha"), ',', ',', '.');
			addNumberFormat(new Bridarix.Utils.Language("tur"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("ukr"), ' ', ' ', ',');
			addNumberFormat(new Bridarix.Utils.Language("vie"), '.', '.', ',');
			addNumberFormat(new Bridarix.Utils.Language("wel"), ',', ',', '.');


			// PUNCTUATION
			// Hungarian
			Bridarix.Utils.Language lang = new Bridarix.Utils.Language("hun");
			// Every mark for one language goes through addPunctuation with the same lang object,
			// so the marks collect in one array in call order; this Hungarian block leaves 19
			// marks under its LangCode. Each mark takes a character, a mark type and two
			// space-usage values.
			addPunctuation(lang, new PunctuationMark('.', PunctuationMark.MarkTypes.Normal, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark(',', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark(';', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark(':', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark('?', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('!', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('(', PunctuationMark.MarkTypes.OpenBracket, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('[', PunctuationMark.MarkTypes.OpenBracket, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceAllowed));
			addPunctuation(lang, new PunctuationMark(')', PunctuationMark.MarkTypes.CloseBracket, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark(']', PunctuationMark.MarkTypes.CloseBracket, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			// Hungarian registers „ and » as opening quotes and ” and « as closing quotes. The
			// French block below registers « as opening and » as closing, so a quote character's
			// type holds only within the language entry it was read from.
			addPunctuation(lang, new PunctuationMark('„', PunctuationMark.MarkTypes.OpenQuote, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('»', PunctuationMark.MarkTypes.OpenQuote, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('”', PunctuationMark.MarkTypes.CloseQuote, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('«', PunctuationMark.MarkTypes.CloseQuote, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('–', PunctuationMark.MarkTypes.BreakingContext, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			// The three BreakingIntraWord lines use three distinct characters that look alike: the
			// ASCII hyphen-minus, the Unicode hyphen and the non-breaking hyphen.
			addPunctuation(lang, new PunctuationMark('-', PunctuationMark.MarkTypes.BreakingIntraWord, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('‐', PunctuationMark.MarkTypes.BreakingIntraWord, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('‑', PunctuationMark.MarkTypes.BreakingIntraWord, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('…', PunctuationMark.MarkTypes.Ellipsis, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));

			// French
			lang = new Bridarix.Utils.Language("fre");
			// The French block holds 23 marks. It reuses the Hungarian characters for '.', ',',
			// ';', ':', '?', '!', the brackets, the dashes and '…', and its quote set is « “ ‘ ‹ »
			// ” ’ ›.
			addPunctuation(lang, new PunctuationMark('.', PunctuationMark.MarkTypes.Normal, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark(',', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			// From here to '!' French passes PreviousSpaceRequired where Hungarian passes
			// PreviousSpaceAllowed. For '?' and '!' it also passes FollowingSpaceNotAllowed where
			// Hungarian passes FollowingSpaceAllowed.
			addPunctuation(lang, new PunctuationMark(';', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceRequired, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark(':', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceRequired, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark('?', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceRequired, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark('!', PunctuationMark.MarkTypes.Prefix, PunctuationMark.SpaceUsage.PreviousSpaceRequired, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark('(', PunctuationMark.MarkTypes.OpenBracket, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('[', PunctuationMark.MarkTypes.OpenBracket, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceAllowed));
			addPunctuation(lang, new PunctuationMark(')', PunctuationMark.MarkTypes.CloseBracket, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark(']', PunctuationMark.MarkTypes.CloseBracket, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			// « and » are the only French quotes given PreviousSpaceRequired, « as its fourth
			// argument and » as its third; the other six quote marks keep Allowed values.
			addPunctuation(lang, new PunctuationMark('«', PunctuationMark.MarkTypes.OpenQuote, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceRequired));
			addPunctuation(lang, new PunctuationMark('“', PunctuationMark.MarkTypes.OpenQuote, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('‘', PunctuationMark.MarkTypes.OpenQuote, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('‹', PunctuationMark.MarkTypes.OpenQuote, PunctuationMark.SpaceUsage.FollowingSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('»', PunctuationMark.MarkTypes.CloseQuote, PunctuationMark.SpaceUsage.PreviousSpaceRequired, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('”', PunctuationMark.MarkTypes.CloseQuote, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('’', PunctuationMark.MarkTypes.CloseQuote, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('›', PunctuationMark.MarkTypes.CloseQuote, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));
			// For the en dash French passes FollowingSpaceNotAllowed twice, and for the three
			// hyphens it passes PreviousSpaceAllowed twice. Hungarian passes FollowingSpaceAllowed
			// twice for all four.
			addPunctuation(lang, new PunctuationMark('–', PunctuationMark.MarkTypes.BreakingContext, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed, PunctuationMark.SpaceUsage.FollowingSpaceNotAllowed));
			addPunctuation(lang, new PunctuationMark('-', PunctuationMark.MarkTypes.BreakingIntraWord, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('‐', PunctuationMark.MarkTypes.BreakingIntraWord, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('‑', PunctuationMark.MarkTypes.BreakingIntraWord, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.PreviousSpaceAllowed));
			addPunctuation(lang, new PunctuationMark('…', PunctuationMark.MarkTypes.Ellipsis, PunctuationMark.SpaceUsage.PreviousSpaceAllowed, PunctuationMark.SpaceUsage.FollowingSpaceAllowed));

			// all French variants: same as French
			punctuationDictionary["fre-CA"] = new PunctuationOptions { PunctuationMarks = punctuationDictionary["fre"].PunctuationMarks };
			// Each variant key is assigned a new PunctuationOptions that shares the marks stored
			// under "fre". The LangCode set here is set on that new object.
			punctuationDictionary["fre-CA"].LangCode = "fre-CA";
			// These regional entries use literal keys. Reading punctuationDictionary["fre"] throws
			// KeyNotFoundException unless the French block stored its marks under exactly "fre",
			// so these lines must stay after that block. They take the marks "fre" holds at this
			// point.
			punctuationDictionary["fre-BE"] = new PunctuationOptions { PunctuationMarks = punctuationDictionary["fre"].PunctuationMarks };
			punctuationDictionary["fre-BE"].LangCode = "fre-BE";
			punctuationDictionary["fre-LU"] = new PunctuationOptions { PunctuationMarks = punctuationDictionary["fre"].PunctuationMarks };
			punctuationDictionary["fre-LU"].LangCode = "fre-LU";
			punctuationDictionary["fre-MC"] = new PunctuationOptions { PunctuationMarks = punctuationDictionary["fre"].PunctuationMarks };
			punctuationDictionary["fre-MC"].LangCode = "fre-MC";
			punctuationDictionary["fre-CH"] = new PunctuationOptions { PunctuationMarks = punctuationDictionary["fre"].PunctuationMarks };
			punctuationDictionary["fre-CH"].LangCode = "fre-CH";
			// "fre-FR" gets a punctuation entry here but has no addNumberFormat call above.
			// GetNumberFormat therefore returns the default ',' ',' '.' for it rather than the
			// "fre" values ' ' ' ' ','.
			punctuationDictionary["fre-FR"] = new PunctuationOptions { PunctuationMarks = punctuationDictionary["fre"].PunctuationMarks };
			punctuationDictionary["fre-FR"].LangCode = "fre-FR";
		}

		/// <summary>
		/// Looks up by exact LangCode with no fallback to a base language. A code with no entry,
		/// such as "ger-BE", gets new options built from the passed lang with ',' ',' '.', even
		/// though "ger" is stored with '.' '.' ','. A null lang throws NullReferenceException, and
		/// a null LangCode makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public NumberFormatOptions GetNumberFormat(Bridarix.Utils.Language lang)
		{
			// A miss builds a new options object on every call, so results for unlisted codes are
			// never cached or added to the dictionary.
			if (numberFormatDictionary.ContainsKey(lang.LangCode))
				return numberFormatDictionary[lang.LangCode];
			else
				return new NumberFormatOptions(lang, ',', ',', '.');
		}
		/// <summary>
		/// Uses the same exact-match lookup as GetNumberFormat. A hit returns the stored
		/// PunctuationOptions instance, so changes a caller makes to it are seen by every later
		/// caller. A miss returns a new object from the parameterless constructor, with no LangCode
		/// or marks assigned here.
		/// </summary>
		public PunctuationOptions GetPunctuationOptions(Bridarix.Utils.Language lang)
		{
			if (punctuationDictionary.ContainsKey(lang.LangCode))
				return punctuationDictionary[lang.LangCode];
			else
				return new PunctuationOptions();
		}

		/// <summary>
		/// Assigning through the indexer adds or replaces, so two calls with the same LangCode keep
		/// only the last values and nothing is merged.
		/// </summary>
		private void addNumberFormat(Bridarix.Utils.Language lang, char groupDelimiterSmall, char groupDelimiterLarge, char decimalSymbol)
		{
			numberFormatDictionary[lang.LangCode] = new NumberFormatOptions(lang, groupDelimiterSmall, groupDelimiterLarge, decimalSymbol);
		}
		/// <summary>
		/// Appends one mark to the array stored for lang.LangCode and creates the entry on first
		/// use. The array is rebuilt on every call, so adding n marks one by one copies n(n-1)/2
		/// earlier elements in total, which is 253 for the 23 French marks. Marks are not checked
		/// for duplicates, so a second mark with the same character is appended as well.
		/// </summary>
		private void addPunctuation(Bridarix.Utils.Language lang, PunctuationMark mark)
		{
			List<PunctuationMark> punctuationList = new List<PunctuationMark>();
			// The new entry takes its LangCode from lang and starts with a one-element array.
			// LangCode is set only in this branch, so later calls for the same code leave it as
			// first set.
			if (!punctuationDictionary.ContainsKey(lang.LangCode)) // first punctuation mark
			{
				punctuationDictionary[lang.LangCode] = new PunctuationOptions();
				punctuationDictionary[lang.LangCode].LangCode = lang.LangCode;
				punctuationList.Add(mark);
				punctuationDictionary[lang.LangCode].PunctuationMarks = punctuationList.ToArray();
			}
			else  // not the first
			{
				// Copying into the fresh list keeps the earlier marks in insertion order and puts
				// the new mark last.
				foreach (PunctuationMark prev in punctuationDictionary[lang.LangCode].PunctuationMarks)
				{
					punctuationList.Add(prev);
				}
				punctuationList.Add(mark);

				// A new array replaces the old one on the same PunctuationOptions object, and the
				// old array itself is left untouched. Anything that took the old array keeps the
				// shorter list, so the French regional entries would not see marks added to "fre"
				// after they were assigned.
				punctuationDictionary[lang.LangCode].PunctuationMarks = punctuationList.ToArray();
			}
		}
	}
}
