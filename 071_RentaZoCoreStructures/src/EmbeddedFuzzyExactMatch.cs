/*
 * Carries a segment match with its match rate, penalty, state, modifier, modification time and the
 * source text before and after it, on top of the shared match data. The base block is written
 * first and this class's block follows it. That block is a flag block marking which optional
 * fields are present, then those fields in flag order. The buffer constructor runs the base reader
 * first and then reads the same fields in the same order, so save and load must change together.
 */
using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
	public class EmbeddedFuzzyExactMatch : EmbeddedSegmentMatch
	{
		public readonly float MatchRate;
		public readonly float PenaltyIncluded;
		public readonly string State;
		public readonly string ModifierUser;
		public readonly TimeStamp ModifiedAt;
		public readonly string PrecedingSource;
		public readonly string FollowingSource;

		/// <summary>
		/// Negative rates or penalties throw. Null strings become empty and a null timestamp
		/// becomes TimeStamp.MinValue, so no field is ever null afterwards.
		/// </summary>
		public EmbeddedFuzzyExactMatch(Segment source, Segment target, string origin, float matchRate, float penaltyIncluded,
			string state, string modifierUser, TimeStamp modifiedAt,
			string precedingSource, string followingSource,
			IEnumerable<KeyValuePair<string, string>> customAttributes = null)
			: base(source, target, origin, customAttributes)
		{
			if (matchRate < 0) throw new ArgumentOutOfRangeException("matchRate");
			if (penaltyIncluded < 0) throw new ArgumentOutOfRangeException("penaltyIncluded");
			MatchRate = matchRate;
			PenaltyIncluded = penaltyIncluded;
			State = state ?? "";
			ModifierUser = modifierUser ?? "";
			ModifiedAt = modifiedAt ?? TimeStamp.MinValue;
			PrecedingSource = precedingSource ?? "";
			FollowingSource = followingSource ?? "";
		}

		/// <summary>
		/// The base constructor copies the attributes into a new dictionary and re-runs its checks.
		/// Source and Target are passed as the same references.
		/// </summary>
		public EmbeddedFuzzyExactMatch Clone()
		{
			return new EmbeddedFuzzyExactMatch(Source, Target, Origin, MatchRate, PenaltyIncluded,
				State, ModifierUser, ModifiedAt, PrecedingSource, FollowingSource, Attributes);
		}

		/// <summary>
		/// Serializing to binary format.
		/// </summary>
		/// <param name="buf">The byte buffer receiving the serialized object.</param>
		public override void CompactSave(ByteBuffer buf)
		{
			base.CompactSave(buf);

			var h = new CompactSerializationHelper(buf, false, false);
			// Each flag marks a field holding a non-default value. A penalty of 0, an empty string
			// or the minimum timestamp is left out and restored to that same default on load.
			if (PenaltyIncluded > 0f) h.SetFlag(1);
			if (!string.IsNullOrEmpty(State)) h.SetFlag(2);
			if (!string.IsNullOrEmpty(ModifierUser)) h.SetFlag(3);
			if (!ModifiedAt.IsMinTimeStamp) h.SetFlag(4);
			if (!string.IsNullOrEmpty(PrecedingSource)) h.SetFlag(5);
			if (!string.IsNullOrEmpty(FollowingSource)) h.SetFlag(6);
			h.SaveFlags();

			// MatchRate has no flag and is always written, directly after the flag block.
			buf.WriteFloat(MatchRate);
			if (PenaltyIncluded > 0f) buf.WriteFloat(PenaltyIncluded);
			if (!string.IsNullOrEmpty(State)) buf.WriteString(State);
			if (!string.IsNullOrEmpty(ModifierUser)) buf.WriteString(ModifierUser);
			if (!ModifiedAt.IsMinTimeStamp) ModifiedAt.CompactSave(buf);
			if (!string.IsNullOrEmpty(PrecedingSource)) buf.WriteString(PrecedingSource);
			if (!string.IsNullOrEmpty(FollowingSource)) buf.WriteString(FollowingSource);
		}

		public EmbeddedFuzzyExactMatch(ByteBuffer buf) : base(buf)
		{
			var h = new CompactSerializationHelper(buf);
			MatchRate = buf.ReadFloat();
			if (h.IsFlagSet(1)) PenaltyIncluded = buf.ReadFloat(); else PenaltyIncluded = 0f;
			if (h.IsFlagSet(2)) State = buf.ReadString(); else State = "";
			if (h.IsFlagSet(3)) ModifierUser = buf.ReadString(); else ModifierUser = "";
			if (h.IsFlagSet(4)) ModifiedAt = new TimeStamp(buf); else ModifiedAt = TimeStamp.MinValue;
			if (h.IsFlagSet(5)) PrecedingSource = buf.ReadString(); else PrecedingSource = "";
			if (h.IsFlagSet(6)) FollowingSource = buf.ReadString(); else FollowingSource = "";

			if (h.GetSkipBytes()) h.SkipToEndOfSkipRegion();
		}
	}
}
