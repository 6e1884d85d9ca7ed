/*
 * Groups QA issue codes into numbered categories and maps a check result to its category. Each
 * category constant from 1 to 10 keys a set of issue codes in a static dictionary built once, at
 * type initialization. GetCategory scans those sets only for providers whose codes belong to QA,
 * returns NonQA for the find-replace and document-sync providers, and otherwise falls back to
 * QAUncategorized. SegmentCheckInfo calls GetCategory, passing its GeneratorAndCodeInt, when it
 * loads saved data that carries no stored category.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures.DocElements.SegmentCheck;

namespace RentaZo.CoreStructures
{
	public static class SegmentCheckCategories
	{
		/// <summary>
		/// Marks results that are not QA checks and is kept apart from the 0 to 10 range.
		/// SegmentCheckInfo skips its position range checks for this category and refuses to save
		/// an instance that carries it.
		/// </summary>
		public const int NonQA = 536870911;
		/// <summary>
		/// Fallback result for codes not found in any set and for unknown providers; it has no
		/// entry in the dictionary below.
		/// </summary>
		public const int QAUncategorized = 0;
		/// <summary>
		/// Categories 1 to 10 each have exactly one set in the dictionary. Adding a category needs
		/// both a constant here and an entry there, or GetCategory can never return it.
		/// </summary>
		public const int QACodePage = 1;
		public const int QAConsistency = 2;
		public const int QAFormatting = 3;
		public const int QANumbers = 4;
		public const int QAPunctuationAndWhitespace = 5;
		public const int QASegmentLevelProblems = 6;
		public const int QASpellingAndGrammar = 7;
		public const int QATags = 8;
		public const int QATerminology = 9;
		public const int QANonTrans = 10;

		/// <summary>
		/// Built once, when the class is first used. A duplicate key in the initializer would make
		/// Add throw during type initialization, while a code repeated inside one set is simply
		/// dropped by the HashSet. A code listed under two categories is not rejected, and
		/// GetCategory then returns whichever of those sets the dictionary enumerates first.
		/// </summary>
		internal static readonly Dictionary<int, HashSet<int>> categories=new Dictionary<int, HashSet<int>>()
		{
			{QACodePage,new HashSet<int>()
				{
					QAIssueCodes.CodePage.OffCodePageCharacter,
					QAIssueCodes.CodePage.MultipleEntitiesForCharacter,
					QAIssueCodes.CodePage.ForbiddenCharacter,
				}
			},
			{QAConsistency,new HashSet<int>()
				{
					QAIssueCodes.Consistency.FirstLettersCapitalization,
					QAIssueCodes.Consistency.InconsistentTranslation_ForSourceSegment,
					QAIssueCodes.Consistency.InconsistentTranslation_OfSourceSegment,
					QAIssueCodes.Consistency.BestExactOrContextMatchIsDifferentFromTranslation,
					QAIssueCodes.Consistency.MostRecentExactOrContextMatchIsDifferentFromTranslation,
					QAIssueCodes.Consistency.ThereAreMultipleExactOrContextMatches,
				}
			},
			{QAFormatting,new HashSet<int>()
				{
					QAIssueCodes.Formatting.StrictFormatsNotMatching,
					QAIssueCodes.Formatting.ExtraBoldOrItalicOrUnderline,
					QAIssueCodes.Formatting.MissingBoldOrItalicOrUnderline,
					QAIssueCodes.Formatting.BoldOrItalicOrUnderlineMismatch_SourceNotMatchedInTarget,
					QAIssueCodes.Formatting.BoldOrItalicOrUnderlineMismatch_TargetNotMatchingInSource,
				}
			},
			{QANumbers,new HashSet<int>()
				{
					QAIssueCodes.Numbers.NonStandardNumberFormatInTarget,
					QAIssueCodes.Numbers.NumbersDoNotMatch,
					QAIssueCodes.Numbers.NumberMissingFromTarget,
					QAIssueCodes.Numbers.ExtraNumberInTarget,
					QAIssueCodes.Numbers.FullWidthDigitInTarget,
					QAIssueCodes.Numbers.TooManyNumbers,
					QAIssueCodes.Numbers.DifferentNumberFormats,
					QAIssueCodes.Numbers.TargetNumberShouldBeGrouped,
					QAIssueCodes.Numbers.MeasurementAddedToTarget,
					QAIssueCodes.Numbers.MeasurementRemovedFromSource,
					QAIssueCodes.Numbers.MeasurementChanged,
					QAIssueCodes.Numbers.EntitiesAddedToTarget,
					QAIssueCodes.Numbers.EntitiesRemovedFromSource,
					QAIssueCodes.Numbers.EntitiesNotMatching,
					QAIssueCodes.Numbers.DatesAddedToTarget,
					QAIssueCodes.Numbers.DatesRemovedFromSource,
					QAIssueCodes.Numbers.DatesNotMatching,
				}
			},
			{QAPunctuationAndWhitespace,new HashSet<int>()
				{
					QAIssueCodes.PunctuationAndWhitespace.EndingPunctuationDifferent,
					QAIssueCodes.PunctuationAndWhitespace.MultipleConsecutiveWhitespaces,
					QAIssueCodes.PunctuationAndWhitespace.SpaceMissingBeforeSign,
					QAIssueCodes.PunctuationAndWhitespace.ExtraSpaceBeforeSign,
					QAIssueCodes.PunctuationAndWhitespace.SpaceMissingAfterSign,
					QAIssueCodes.PunctuationAndWhitespace.ExtraSpaceAfterSign,
					QAIssueCodes.PunctuationAndWhitespace.NonBreakingSpaceMissingBeforeSign,
					QAIssueCodes.PunctuationAndWhitespace.NonBreakingSpaceMissingAfterSign,
					QAIssueCodes.PunctuationAndWhitespace.DifferentNumberOfQuotesOrBrackets,
					QAIssueCodes.PunctuationAndWhitespace.NonLanguageSpecificPunctuationMark,
					QAIssueCodes.PunctuationAndWhitespace.IncorrectSequenceOfPunctuationMarks,
					QAIssueCodes.PunctuationAndWhitespace.MissingLanguageSpecificPunctuationMarksForLanguage,
					QAIssueCodes.PunctuationAndWhitespace.ExtraQuoteOrBracket,
					QAIssueCodes.PunctuationAndWhitespace.MissingQuoteOrBracket,
					QAIssueCodes.PunctuationAndWhitespace.QuoteOrBracketWithoutAPair,
					QAIssueCodes.PunctuationAndWhitespace.SourceAndTargetQuotesOrBracketsDoNotMatch,
					QAIssueCodes.PunctuationAndWhitespace.SpaceAtEndOfSegment,
					QAIssueCodes.PunctuationAndWhitespace.MissingSpaceBeforeTag,
					QAIssueCodes.PunctuationAndWhitespace.MissingSpaceAfterTag,
					QAIssueCodes.PunctuationAndWhitespace.ExtraSpaceBeforeTag,
					QAIssueCodes.PunctuationAndWhitespace.ExtraSpaceAfterTag,
					QAIssueCodes.PunctuationAndWhitespace.SpaceBeforeTagShouldBeNonBreaking,
					QAIssueCodes.PunctuationAndWhitespace.SpaceAfterTagShouldBeNonBreaking,
					QAIssueCodes.PunctuationAndWhitespace.MissingNonBreakingSpaceBeforeTag,
					QAIssueCodes.PunctuationAndWhitespace.MissingNonBreakingSpaceAfterTag,
				}
			},
			{QASegmentLevelProblems,new HashSet<int>()
				{
					QAIssueCodes.SegmentLevelProblems.EmptyTargetSegment,
					QAIssueCodes.SegmentLevelProblems.TargetSegmentEqualsSource,
					QAIssueCodes.SegmentLevelProblems.TranslationTooShort,
					QAIssueCodes.SegmentLevelProblems.TranslationTooLong,
					QAIssueCodes.SegmentLevelProblems.TranslationLongerThanLimit_1,
					QAIssueCodes.SegmentLevelProblems.TranslationLongerThanConfigurationLimit,
					QAIssueCodes.SegmentLevelProblems.TranslationLongerThanLimit_2,
					QAIssueCodes.SegmentLevelProblems.NoRuleMatchesThePixelBasedLengthCheck,
					QAIssueCodes.SegmentLevelProblems.FailedToMeasureStringLength,
					QAIssueCodes.SegmentLevelProblems.ForbiddenRegexMatchInTargetForSource,
					QAIssueCodes.SegmentLevelProblems.MissingRegexMatchInTarget,
					QAIssueCodes.SegmentLevelProblems.CountsOfRegexMatchesDiffer,
					QAIssueCodes.SegmentLevelProblems.MissingRegexReplacementInTarget,
					QAIssueCodes.SegmentLevelProblems.ForbiddenRegexReplacementInTarget,
					QAIssueCodes.SegmentLevelProblems.CountsOfRegexMatchesReplacementsDiffer,
					QAIssueCodes.SegmentLevelProblems.ForbiddenRegexMatchInTarget,
					QAIssueCodes.SegmentLevelProblems.Code5003,
					QAIssueCodes.SegmentLevelProblems.Code5005,
				}
			},
			{QASpellingAndGrammar,new HashSet<int>()
				{
					QAIssueCodes.SpellingAndGrammar.DuplicateWords,
					QAIssueCodes.SpellingAndGrammar.SpellingError,
					QAIssueCodes.SpellingAndGrammar.GrammarError,
				}
			},
			{QATags,new HashSet<int>()
				{
					QAIssueCodes.Tags.RentaZoTagsDoNotMatch_TooMany,
					QAIssueCodes.Tags.RentaZoTagsDoNotMatch_TooFew,
					QAIssueCodes.Tags.MissingRequiredAttribute,
					QAIssueCodes.Tags.OverlappingTagPairs,
					QAIssueCodes.Tags.MissingRequiredTag,
					QAIssueCodes.Tags.UndefinedTag,
					QAIssueCodes.Tags.UndefinedAttribute,
					QAIssueCodes.Tags.IncorrectValueInTranslatableAttribute,
					QAIssueCodes.Tags.TranslatedXmlNotWellFormedAgainstSource,
					QAIssueCodes.Tags.MissingInlineTag,
					QAIssueCodes.Tags.NoTagInSourceForTagWithTranslatableAttribute,
					QAIssueCodes.Tags.TranslatableAttributePointsToWrongSegment,
					QAIssueCodes.Tags.MissingOrNotProperlyLocatedTranslatableAttribute,
					QAIssueCodes.Tags.ExtraInlineTag,
					QAIssueCodes.Tags.ChangedTagOrder,
					QAIssueCodes.Tags.NonTranslatableTagSequenceChanged,
					QAIssueCodes.Tags.Code5001,
					QAIssueCodes.Tags.Code5002
				
				}
			},
			{QATerminology,new HashSet<int>()
				{
					QAIssueCodes.Terminology.MissingTerm,
					QAIssueCodes.Terminology.ExtraTerm,
					QAIssueCodes.Terminology.ForbiddenTerm,
					QAIssueCodes.Terminology.ForbiddenTermWithoutASourceEquivalent,
					QAIssueCodes.Terminology.ForbiddenTermInTheSource,
					QAIssueCodes.Terminology.MissingVeldeViklatable
				}
			},
			{QANonTrans,new HashSet<int>()
				{
					QAIssueCodes.NonTrans.MissingNonTranslatable,
					QAIssueCodes.NonTrans.ExtraNonTranslatableInTarget,
					QAIssueCodes.NonTrans.MissingOrExtraNonTranslatable
				}
			},
		};

		/// <summary>
		/// The value is compared directly with the QAIssueCodes constants in the sets, so callers
		/// must pass it in the same form those constants use. SegmentCheckInfo passes the provider
		/// id times 1000 plus the code, so provider 3 with code 12 gives 3012.
		/// </summary>
		public static int GetCategory(ErrorWarningProviderID generatorId, int generatorAndCode)
		{
			// The provider is checked first, so the same code value can give different results
			// under different providers.
			switch (generatorId)
			{
				case ErrorWarningProviderID.TagProviderID:
				case ErrorWarningProviderID.XmlProviderID:
				case ErrorWarningProviderID.QAProviderID:
				case ErrorWarningProviderID.BilingUpdateWarningProviderID:
				case ErrorWarningProviderID.XliffDocProviderID:
					// This is a linear scan over the ten sets with a hash lookup in each, and the
					// first set holding the value decides the result.
					foreach (var categoryKv in categories)
					{
						if (categoryKv.Value.Contains(generatorAndCode))
							return categoryKv.Key;
					}
					// A QA provider code that appears in no set, such as an issue code not yet
					// listed, ends up here rather than causing a failure.
					return QAUncategorized;
				// These providers are not QA checks, so no lookup is done and the code value is
				// ignored.
				case ErrorWarningProviderID.FindReplaceWarningsSegmentInfoProviderID:
				case ErrorWarningProviderID.DocumentSyncWarningProviderID:
					return NonQA;
				// Any other provider id, including a value not named in the enum, is treated as
				// uncategorized QA rather than NonQA.
				default:
					return QAUncategorized;
			}
		}

	}
}
