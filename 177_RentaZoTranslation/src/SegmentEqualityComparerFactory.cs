/*
 * Hands out segment equality comparers, each set up from a fixed option set for one purpose. Each
 * static property builds its SegmentEqualityComparer on first read and keeps it in a static field,
 * so later reads return the same instance. AutoPropagation is the exception and creates a new
 * comparer on every call, because its options carry a language code.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	public class SegmentEqualityComparerFactory
	{
		/// <summary>
		/// Caches that stay null until the matching property is first read and are never reset
		/// afterwards.
		/// </summary>
		private static IEqualityComparer<Segment> repetitionDetection;
		private static IEqualityComparer<Segment> fullCompare;
		private static IEqualityComparer<Segment> xTranslate;
		private static IEqualityComparer<Segment> majorVersionCompare;
		private static IEqualityComparer<Segment> autoPickSource;
		private static IEqualityComparer<Segment> bilingualImportSourceMustMatch;
		private static IEqualityComparer<Segment> ignoreTMNormalization;

		public static IEqualityComparer<Segment> RepetitionDetection
		{
			get
			{
				if (repetitionDetection == null)
				{
					repetitionDetection = createForRepetitionDetection();
				}

				return repetitionDetection;
			}
		}

		public static IEqualityComparer<Segment> FullCompare
		{
			get
			{
				if (fullCompare == null)
				{
					fullCompare = createForFullCompare();
				}

				return fullCompare;
			}
		}

		public static IEqualityComparer<Segment> IngnoreTMNormalization
		{
			get
			{
				if (ignoreTMNormalization == null)
				{
					ignoreTMNormalization = createForIngnoreTMNormalization();
				}

				return ignoreTMNormalization;
			}
		}

		public static IEqualityComparer<Segment> XTranslate
		{
			get
			{
				if (xTranslate == null)
				{
					xTranslate = createForXTranslate();
				}

				return xTranslate;
			}
		}

		public static IEqualityComparer<Segment> MajorVersionCompare
		{
			get
			{
				if (majorVersionCompare == null)
				{
					majorVersionCompare = createForMajorVersionComparator();
				}

				return majorVersionCompare;
			}
		}

		/// <summary>
		/// Not cached: every call builds a new AutoPropagateSegmentEqualityComparer for the given
		/// language code.
		/// </summary>
		public static IEqualityComparer<Segment> AutoPropagation(string langCode)
		{
			return new AutoPropagateSegmentEqualityComparer(langCode);
		}

		public static IEqualityComparer<Segment> AutoPickSource
		{
			get
			{
				if (autoPickSource == null)
				{
					autoPickSource = createForAutoPickSource();
				}

				return autoPickSource;
			}
		}

		public static IEqualityComparer<Segment> BilingualImportSourceMustMatch
		{
			get
			{
				if (bilingualImportSourceMustMatch == null)
				{
					bilingualImportSourceMustMatch = createForBilingualImportSourceMustMatch();
				}

				return bilingualImportSourceMustMatch;
			}
		}

		/// <summary>
		/// Compares the change-tracked view and treats change-track ranges as equal when their
		/// start and end positions match.
		/// </summary>
		private static IEqualityComparer<Segment> createForFullCompare()
		{
			var options = new SegmentEqualityComparerOptions()
			{
				CompareOnlyFinalView = false,
				IsCaseSensitive = true,
				WithFormatting = true,
				WithITags = true,
				AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.Content,
				ChangeTrackRangeEqualityMode = ChangeTrackRangeComparer.EqualityMode.SameStartEnd
			};

			return new SegmentEqualityComparer(options);
		}

		/// <summary>
		/// Differs from full compare only in its change-track mode, which is References rather than
		/// SameStartEnd.
		/// </summary>
		private static IEqualityComparer<Segment> createForRepetitionDetection()
		{
			var options = new SegmentEqualityComparerOptions()
			{
				CompareOnlyFinalView = false,
				IsCaseSensitive = true,
				WithFormatting = true,
				WithITags = true,
				AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.Content,
				ChangeTrackRangeEqualityMode = ChangeTrackRangeComparer.EqualityMode.References
			};

			return new SegmentEqualityComparer(options);
		}

		/// <summary>
		/// Same as repetition detection, except that inline tag attributes are compared only by tag
		/// signature.
		/// </summary>
		private static IEqualityComparer<Segment> createForXTranslate()
		{
			var options = new SegmentEqualityComparerOptions()
			{
				CompareOnlyFinalView = false,
				IsCaseSensitive = true,
				WithFormatting = true,
				WithITags = true,
				AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.TagSignature,
				ChangeTrackRangeEqualityMode = ChangeTrackRangeComparer.EqualityMode.References
			};

			return new SegmentEqualityComparer(options);
		}

		/// <summary>
		/// Compares the final view only, with inline tags compared by count; no language code or
		/// change-track mode is set.
		/// </summary>
		private static IEqualityComparer<Segment> createForMajorVersionComparator()
		{
			var options = new SegmentEqualityComparerOptions()
			{
				CompareOnlyFinalView = true,
				IsCaseSensitive = true,
				WithFormatting = true,
				WithITags = true,
				AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.TagCount
			};

			return new SegmentEqualityComparer(options);
		}

		/// <summary>
		/// Final view, case-insensitive and without formatting, so segments that differ only in
		/// case or formatting count as equal.
		/// </summary>
		private static IEqualityComparer<Segment> createForAutoPickSource()
		{
			var options = new SegmentEqualityComparerOptions()
			{
				CompareOnlyFinalView = true,
				IsCaseSensitive = false,
				WithFormatting = false,
				WithITags = true
			};

			return new SegmentEqualityComparer(options);
		}

		/// <summary>
		/// Same as the auto-pick options except that formatting differences make segments unequal.
		/// </summary>
		private static IEqualityComparer<Segment> createForBilingualImportSourceMustMatch()
		{
			var options = new SegmentEqualityComparerOptions()
			{
				CompareOnlyFinalView = true,
				IsCaseSensitive = false,
				WithFormatting = true,
				WithITags = true
			};

			return new SegmentEqualityComparer(options);
		}

		/// <summary>
		/// Full compare options plus SkipTagFormatting, so tag formatting is left out of the
		/// comparison.
		/// </summary>
		private static IEqualityComparer<Segment> createForIngnoreTMNormalization()
		{
			var options = new SegmentEqualityComparerOptions()
			{
				CompareOnlyFinalView = false,
				IsCaseSensitive = true,
				WithFormatting = true,
				WithITags = true,
				AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.Content,
				SkipTagFormatting = true,
				ChangeTrackRangeEqualityMode = ChangeTrackRangeComparer.EqualityMode.SameStartEnd
			};

			return new SegmentEqualityComparer(options);
		}
	}
}
