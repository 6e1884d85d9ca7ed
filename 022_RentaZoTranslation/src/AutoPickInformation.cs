using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// The kinds of auto-pick item (held by no part; written from its callers, APHitProcessor and AutoPickSource):
	/// a looked-up or recognized piece of the source segment, the tag runs around a tagged piece, or a warning.
	/// </summary>
	public enum APHitType
	{
		Warning = 0,
		TB,
		Terminology,
		Nontranslatable,
		Veldeviklatable,
		TagHit,
		URL,
		Acronym,
		Number,
		/// <summary>A piece with the tags that enclose it.</summary>
		MixedWithText,
		/// <summary>Only the tags before or after a piece.</summary>
		MixedTagsOnly,
		/// <summary>AutoPickSource's name of a term base hit.</summary>
		TBHit = TB
	}

	/// <summary>
	/// One auto-pick item (held by no part; written from its callers, APHitProcessor and AutoPickSource): the text it
	/// inserts, the source range it stands for, its kind, the family of tagged items it belongs to (the start of the
	/// family's tag run, -1 for none, and its place in it), where it was found in the target (-1: not there) and,
	/// for a term base hit, the hit's rank, match rate and how many of the project's metadata its entry shares.
	/// </summary>
	public class AutoPickInformation
	{
		public Segment HitSegmentTarget { get; private set; }
		public CharRange SourceRange { get; private set; }
		public APHitType HitType { get; private set; }
		public int TBRank { get; private set; }
		public int MatchRate { get; private set; }
		/// <summary>The number of the project's general metadata (project, client, subject, domain) the hit's entry has too.</summary>
		public int MetaValue { get; private set; }

		public CharIndex FamilyStart { get; set; } = CharIndex.Invalid;
		public int RankInFamily { get; set; } = -1;
		public int TargetStart { get; set; } = -1;
		public bool IsInserted { get; set; }

		public AutoPickInformation(Segment hitSegmentTarget, CharRange sourceRange, APHitType hitType)
		{
			HitSegmentTarget = hitSegmentTarget;
			SourceRange = sourceRange;
			HitType = hitType;
		}

		public AutoPickInformation(Segment hitSegmentTarget, CharRange sourceRange, APHitType hitType, int tbRank, int matchRate)
			: this(hitSegmentTarget, sourceRange, hitType)
		{
			TBRank = tbRank;
			MatchRate = matchRate;
		}

		/// <summary>An item of a tag family: the source range from start to end, in the family starting at familyStart.</summary>
		public AutoPickInformation(Segment hitSegmentTarget, CharIndex start, CharIndex end, CharIndex familyStart, int rankInFamily, APHitType hitType)
			: this(hitSegmentTarget, CharRange.CreateFromStartEnd(start, end), hitType)
		{
			FamilyStart = familyStart;
			RankInFamily = rankInFamily;
		}

		/// <summary>Counts the project's general metadata values that the hit's term base entry holds too.</summary>
		public void FillMetaValue(TBHit hit, GeneralMetaValues projectMetaValues)
		{
			MetaValue = 0;
			if (hit == null || hit.Entry == null || projectMetaValues == null)
				return;
			if (sameValue(hit.Entry.ProjectID, projectMetaValues.ProjectID))
				MetaValue++;
			if (sameValue(hit.Entry.ClientID, projectMetaValues.ClientID))
				MetaValue++;
			if (sameValue(hit.Entry.Subject, projectMetaValues.Subject))
				MetaValue++;
			if (sameValue(hit.Entry.Domain, projectMetaValues.Domain))
				MetaValue++;
		}

		private static bool sameValue(string entryValue, string projectValue)
		{
			return !string.IsNullOrEmpty(entryValue) && !string.IsNullOrEmpty(projectValue)
				&& string.Equals(entryValue.Trim(), projectValue.Trim(), System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
