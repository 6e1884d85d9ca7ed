using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	/// <summary>
	/// Because the merged view does not contain the change tracking ranges, they need to be treated diferently.
	/// 
	/// If neither segment has Insertion or Deletion ranges, the segments are compared with plain equality.
	/// If both have Insertion or Deletion ranges, a change tracked comparison is done.
	/// If only the first one has Insertion or Deletion ranges, the final views are compared.
	/// If only the second one has them, the segments are not equal.
	/// </summary>
	public class AutoPropagateSegmentEqualityComparer : EqualityComparer<Segment>
	{
		private readonly SegmentEqualityComparer _finalViewComparer;
		private readonly SegmentEqualityComparer _changeTrackedViewComparer;

		public AutoPropagateSegmentEqualityComparer(string sourceLangCode)
		{
			var finalViewOptions = new SegmentEqualityComparerOptions
			{
				CompareOnlyFinalView = true,
				IsCaseSensitive = true,
				WithFormatting = true,
				WithITags = true,
				AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.Content,
				LanguageCode = sourceLangCode
			};
			_finalViewComparer = new SegmentEqualityComparer(finalViewOptions);

			var changeTrackedViewOptions = new SegmentEqualityComparerOptions
			{
				CompareOnlyFinalView = false,
				IsCaseSensitive = true,
				WithFormatting = true,
				WithITags = true,
				AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.Content,
				LanguageCode = sourceLangCode,
				ChangeTrackRangeEqualityMode = ChangeTrackRangeComparer.EqualityMode.References
			};
			_changeTrackedViewComparer = new SegmentEqualityComparer(changeTrackedViewOptions);
		}

		/// <summary>
		/// The hash code is computed from the final plain text, so change tracking ranges do not affect it.
		/// </summary>
		public override int GetHashCode(Segment segment)
		{
			// Only the final plain text is hashed, so segments that differ only in formatting,
			// tags or tracked ranges collide. That keeps the hash consistent with every branch of
			// Equals.
			return StringHasher.GetHash(segment.FinalPlainText);
		}

		/// <summary>
		/// The check is not symmetric. Equals(a, b) can be true while Equals(b, a) is false when
		/// only a has tracked changes.
		/// </summary>
		public override bool Equals(Segment fromSegSource, Segment toSegSource)
		{
			if (fromSegSource.HasInsertionsOrDeletions)
			{
				if(toSegSource.HasInsertionsOrDeletions)
					return _changeTrackedViewComparer.Equals(fromSegSource, toSegSource);
				else
					return _finalViewComparer.Equals(fromSegSource, toSegSource);
			}
			else
			{
				if (toSegSource.HasInsertionsOrDeletions)
					return false;
				else
					return fromSegSource.Equals(toSegSource);
			}

		}
	}
}
