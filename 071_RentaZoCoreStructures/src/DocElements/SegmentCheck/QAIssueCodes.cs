/*
 * Groups the numeric QA issue codes into nested static classes by check area. Each code is a
 * static readonly int rather than a const, so callers read it at run time and cannot use it as a
 * switch case label or attribute argument. The thousands digit of the 1xxx, 2xxx and 3xxx codes
 * equals the TagProviderID, XmlProviderID and QAProviderID values of ErrorWarningProviderID. That
 * matches the generator × 1000 + code value that SegmentCheckFingerprintProvider builds:
 * QAProviderID (3) with code 180 gives 3180. No number is used twice across the groups, but a
 * group's codes are not always one run of numbers.
 */
namespace RentaZo.CoreStructures.DocElements.SegmentCheck
{
	/// <summary>
	/// Contains all the overall QA issue codes used by the QA engine (server)
	/// and QA provider (begger workstation).
	/// </summary>
	internal static class QAIssueCodes
	{
		/// <summary>
		/// This group mixes ranges. 2005 and 2006 sit among the XML-structure codes of Tags
		/// (2001–2017, which skips them), while 3120 is in the QA range.
		/// </summary>
		internal static class CodePage
		{
			public static readonly int OffCodePageCharacter = 2005;
			public static readonly int MultipleEntitiesForCharacter = 2006;
			public static readonly int ForbiddenCharacter = 3120;
		}

		/// <summary>
		/// 3100 and 3101 are a pair that differ only by the direction in their names. 3151–3153
		/// form a separate consecutive block.
		/// </summary>
		internal static class Consistency
		{
			public static readonly int FirstLettersCapitalization = 3030;
			public static readonly int InconsistentTranslation_ForSourceSegment = 3100;
			public static readonly int InconsistentTranslation_OfSourceSegment = 3101;
			public static readonly int BestExactOrContextMatchIsDifferentFromTranslation = 3151;
			public static readonly int MostRecentExactOrContextMatchIsDifferentFromTranslation = 3152;
			public static readonly int ThereAreMultipleExactOrContextMatches = 3153;
		}

		/// <summary>
		/// The four bold/italic/underline codes are consecutive (3131–3134). 3067 numerically
		/// belongs to the Numbers run 3061–3069, which leaves that number out.
		/// </summary>
		internal static class Formatting
		{
			public static readonly int StrictFormatsNotMatching = 3067;   // overall: strict tags error after QA
			public static readonly int ExtraBoldOrItalicOrUnderline = 3131;
			public static readonly int MissingBoldOrItalicOrUnderline = 3132;
			public static readonly int BoldOrItalicOrUnderlineMismatch_SourceNotMatchedInTarget = 3133;
			public static readonly int BoldOrItalicOrUnderlineMismatch_TargetNotMatchingInSource = 3134;
		}

		/// <summary>
		/// There are two blocks. The first is 3061–3069 without 3067. The second is 3301–3309, made
		/// of three triples (added, removed, changed or not matching) for measurements, entities
		/// and dates, in that order.
		/// </summary>
		internal static class Numbers
		{
			public static readonly int NonStandardNumberFormatInTarget = 3061;
			public static readonly int NumbersDoNotMatch = 3062;
			public static readonly int NumberMissingFromTarget = 3063;
			public static readonly int ExtraNumberInTarget = 3064;
			public static readonly int FullWidthDigitInTarget = 3065;
			public static readonly int TooManyNumbers = 3066;
			public static readonly int DifferentNumberFormats = 3068;
			public static readonly int TargetNumberShouldBeGrouped = 3069;

			public static readonly int MeasurementAddedToTarget = 3301;
			public static readonly int MeasurementRemovedFromSource = 3302;
			public static readonly int MeasurementChanged = 3303;
			public static readonly int EntitiesAddedToTarget = 3304;
			public static readonly int EntitiesRemovedFromSource = 3305;
			public static readonly int EntitiesNotMatching = 3306;
			public static readonly int DatesAddedToTarget = 3307;
			public static readonly int DatesRemovedFromSource = 3308;
			public static readonly int DatesNotMatching = 3309;
		}

		/// <summary>
		/// The codes here are not contiguous: 3020, 3050, 3071–3080, 3086–3089, 3110 and the
		/// tag-spacing block 3190–3197. The gap 3081–3085 is filled by SegmentLevelProblems and
		/// SpellingAndGrammar.
		/// </summary>
		internal static class PunctuationAndWhitespace
		{
			public static readonly int EndingPunctuationDifferent = 3020;
			public static readonly int MultipleConsecutiveWhitespaces = 3050;
			public static readonly int SpaceMissingBeforeSign = 3071;
			public static readonly int ExtraSpaceBeforeSign = 3072;
			public static readonly int SpaceMissingAfterSign = 3073;
			public static readonly int ExtraSpaceAfterSign = 3074;
			public static readonly int NonBreakingSpaceMissingBeforeSign = 3075;
			public static readonly int NonBreakingSpaceMissingAfterSign = 3076;
			public static readonly int DifferentNumberOfQuotesOrBrackets = 3077;
			public static readonly int NonLanguageSpecificPunctuationMark = 3078;
			public static readonly int IncorrectSequenceOfPunctuationMarks = 3079;
			public static readonly int MissingLanguageSpecificPunctuationMarksForLanguage = 3080;
			public static readonly int ExtraQuoteOrBracket = 3086;
			public static readonly int MissingQuoteOrBracket = 3087;
			public static readonly int QuoteOrBracketWithoutAPair = 3088;
			public static readonly int SourceAndTargetQuotesOrBracketsDoNotMatch = 3089;
			public static readonly int SpaceAtEndOfSegment = 3110;
			public static readonly int MissingSpaceBeforeTag = 3190;
			public static readonly int MissingSpaceAfterTag = 3191;
			public static readonly int ExtraSpaceBeforeTag = 3192;
			public static readonly int ExtraSpaceAfterTag = 3193;
			public static readonly int SpaceBeforeTagShouldBeNonBreaking = 3194;
			public static readonly int SpaceAfterTagShouldBeNonBreaking = 3195;
			public static readonly int MissingNonBreakingSpaceBeforeTag = 3196;
			public static readonly int MissingNonBreakingSpaceAfterTag = 3197;
		}

		/// <summary>
		/// TranslationLongerThanLimit_2 (3180) and the regex codes 3200–3206 are exactly the
		/// numbers SegmentCheckFingerprintProvider checks its generator × 1000 + code value
		/// against. For those, it XORs the short text's hash (3180) or the long text's hash
		/// (3200–3206) into the fingerprint. Renumbering them, or adding a regex code outside
		/// 3200–3206, changes which warnings get a text-based fingerprint rather than a
		/// position-only one.
		/// </summary>
		internal static class SegmentLevelProblems
		{
			public static readonly int EmptyTargetSegment = 3010;
			public static readonly int TargetSegmentEqualsSource = 3040;

			public static readonly int TranslationTooShort = 3081;      // overall: translation length legacy QA warning
			public static readonly int TranslationTooLong = 3082;       // overall: translation length legacy QA warning
			/// <summary>
			/// TranslationLongerThanLimit_1 (3083) is a separate code from
			/// TranslationLongerThanLimit_2 (3180). Only 3180 gets the text-hash fingerprint
			/// treatment.
			/// </summary>
			public static readonly int TranslationLongerThanLimit_1 = 3083;
			public static readonly int TranslationLongerThanConfigurationLimit = 3084;

			// overall: pixel based translation length QA warning
			public static readonly int TranslationLongerThanLimit_2 = 3180;
			public static readonly int NoRuleMatchesThePixelBasedLengthCheck = 3181; // Translation length check: No rule category matches.
			/// <summary>
			/// 3180–3182 are consecutive, and 3182 is not among the numbers the fingerprint
			/// provider special-cases.
			/// </summary>
			public static readonly int FailedToMeasureStringLength = 3182;

			/// <summary>
			/// Forbidden matches, ForbiddenRegexMatchInTargetForSource = ForbiddenRegexMatchInTarget + <see cref="FindMatchType.OnlyWholeWords"/> is checked
			/// </summary>
			public static readonly int ForbiddenRegexMatchInTargetForSource = 3200;
			/// <summary>
			/// Required match of regex
			/// </summary>
			public static readonly int MissingRegexMatchInTarget = 3201;
			/// <summary>
			/// Used only for Required matching (3201)- count required matches so Regex.match.Count == cound of source matches
			/// </summary>
			public static readonly int CountsOfRegexMatchesDiffer = 3202;
			/// <summary>
			/// Required regex replacement
			/// </summary>
			public static readonly int MissingRegexReplacementInTarget = 3203;
			/// <summary>
			/// Forbidden regex replacement from source, once per match individually, source.Regex.Count(i) => forbidenMatch in i, (RegexReplacement if specified patterns replaced)
			/// </summary>
			public static readonly int ForbiddenRegexReplacementInTarget = 3204;
			/// <summary>
			/// Used once per segment. expected sourceReplacementCount == target.RegexMatchCount
			/// </summary>
			public static readonly int CountsOfRegexMatchesReplacementsDiffer = 3205;
			/// <summary>
			/// Forbidden matches
			/// </summary>
			public static readonly int ForbiddenRegexMatchInTarget = 3206;

			public static readonly int Code5003 = 5003; //ID files kozotti kulonbseg
			public static readonly int Code5005 = 5005; //Em.Dash kulonbseg
		}

		/// <summary>
		/// DuplicateWords (3085) falls between the length codes 3081–3084 and the quote codes
		/// 3086–3089 of other groups.
		/// </summary>
		internal static class SpellingAndGrammar
		{
			public static readonly int DuplicateWords = 3085;
			public static readonly int SpellingError = 3161;
			public static readonly int GrammarError = 3162;
		}

		/// <summary>
		/// This is the only group with 1xxx codes. The structure codes run 2001–2017, skipping
		/// 2002, and 2005/2006, which live in CodePage.
		/// </summary>
		internal static class Tags
		{
			public static readonly int RentaZoTagsDoNotMatch_TooMany = 1001;
			public static readonly int RentaZoTagsDoNotMatch_TooFew = 1002;

			public static readonly int MissingRequiredAttribute = 2001;
			public static readonly int OverlappingTagPairs = 2003;
			public static readonly int MissingRequiredTag = 2004;
			public static readonly int UndefinedTag = 2007;
			public static readonly int UndefinedAttribute = 2008;
			public static readonly int IncorrectValueInTranslatableAttribute = 2009;
			public static readonly int TranslatedXmlNotWellFormedAgainstSource = 2010;
			public static readonly int MissingInlineTag = 2011;
			public static readonly int NoTagInSourceForTagWithTranslatableAttribute = 2012;
			public static readonly int TranslatableAttributePointsToWrongSegment = 2013;
			public static readonly int MissingOrNotProperlyLocatedTranslatableAttribute = 2014;
			public static readonly int ExtraInlineTag = 2015;
			public static readonly int ChangedTagOrder = 2016;
			public static readonly int NonTranslatableTagSequenceChanged = 2017;

			public static readonly int Code5001 = 5001; // DE - TVD statistics
			public static readonly int Code5002 = 5002;
		}

		/// <summary>
		/// 3091–3093 and 3097–3098 surround 3094–3096, which are kept in NonTrans rather than here.
		/// </summary>
		internal static class Terminology
		{
			public static readonly int MissingTerm = 3091;
			public static readonly int ExtraTerm = 3092;
			public static readonly int ForbiddenTerm = 3093;
			public static readonly int ForbiddenTermWithoutASourceEquivalent = 3097;
			public static readonly int ForbiddenTermInTheSource = 3098;
			public static readonly int MissingVeldeViklatable = 3140;
		}

		internal static class NonTrans
		{
			public static readonly int MissingNonTranslatable = 3094;
			public static readonly int ExtraNonTranslatableInTarget = 3095;
			public static readonly int MissingOrExtraNonTranslatable = 3096;
		}
	}
}
