/*
 * Holds one corpus search hit: match rate, freckle flags, corpus name and Guid, and the
 * CorpusResultRow whose segments back most properties. One constructor makes a full hit; the other
 * makes a fragment hit whose start and length come from its first range. Clone copies the row
 * through its own Clone and the ranges into a new list, and ExtractRangeToFullHit builds on Clone.
 * CompactSave and CompactLoad use one fixed field order and end with a skip region that loading
 * steps over.
 */
using Bridarix.Utils.Serialization;
namespace RentaZo.Common
{
	using System;
	using System.Collections.Generic;

	[Serializable]
	public class CorpusHit : IFuzzyHit, ITextPairProvider, ICompactSerializer
	{
		int matchRate = 0;
		int freckleFlags = 0;
		bool fragmentHit;
		List<RangeInfo> fragmentRanges;
		int fragmentStart, fragmentLength;
		string corpusName;
		Guid corpusGuid;

		CorpusResultRow corpusRow;

		/// <summary>
		/// Not written by CompactSave, skipped by [Serializable] formatting and not copied by
		/// Clone, so loaded or cloned hits hold null here until it is set.
		/// </summary>
		[NonSerialized]
		TextCompareData textCompareData;

		public int MatchRate
		{
			get { return matchRate; }
		}

		public NearExactFreckles NearExactFreckles
		{
			get
			{
				// Zero or negative flags give null; positive flags give a new object on every
				// read.
				if (freckleFlags <= 0) return null;
				return new NearExactFreckles(freckleFlags);
			}
		}

		public bool FragmentHit
		{
			get { return fragmentHit; }
		}

		public List<RangeInfo> FragmentRanges
		{
			get { return fragmentRanges; }
		}

		public int FragmentStart
		{
			get { return fragmentStart; }
		}

		public int FragmentLength
		{
			get { return fragmentLength; }
		}

		public string SourceResourceName
		{
			get { return corpusName; }
		}

		public Guid SourceResourceGuid
		{
			get { return corpusGuid; }
		}

		public CorpusResultRow CorpusRow
		{
			get { return corpusRow; }
		}

		public DateTime LastModified
		{
			get { return corpusRow.LastModified; }
		}

		public string UserName
		{
			get { return corpusRow.UserName; }
		}

		public Segment SourceSegment
		{
			get { return corpusRow.SourceSegment; }
		}

		public Segment TargetSegment
		{
			get { return corpusRow.TargetSegment; }
		}

		/// <summary>
		/// Fields stay at their defaults until CompactLoad fills them; until then corpusRow is
		/// null, so the row-backed properties throw NullReferenceException.
		/// </summary>
		public CorpusHit()
		{
		}

		/// <summary>
		/// Only exactly 101 is lowered, to 100; any other rate is kept, so repeated calls act like
		/// one.
		/// </summary>
		public void ReduceContextMatchRate()
		{
			if (matchRate == 101) matchRate = 100;
		}

		public CorpusHit(int matchRate, int freckleFlags, string corpusName, Guid corpusGuid, CorpusResultRow corpusRow)
		{
			this.freckleFlags = freckleFlags;
			this.matchRate = matchRate;
			this.fragmentHit = false;
			this.corpusName = corpusName;
			this.corpusGuid = corpusGuid;
			this.corpusRow = corpusRow;
		}

		public CorpusHit(int matchRate, int freckleFlags, List<RangeInfo> fragmentRanges, string corpusName, Guid corpusGuid, CorpusResultRow corpusRow)
		{
			this.matchRate = matchRate;
			this.freckleFlags = freckleFlags;
			this.fragmentHit = true;
			this.fragmentRanges = fragmentRanges;
			// The list must hold at least one range, since null or empty throws here; only the
			// first range feeds FragmentStart and FragmentLength.
			this.fragmentStart = fragmentRanges[0].Start;
			this.fragmentLength = fragmentRanges[0].Length;
			this.corpusName = corpusName;
			this.corpusGuid = corpusGuid;
			this.corpusRow = corpusRow;
		}

		/// <summary>
		/// Best first: a higher MatchRate sorts earlier, and equal rates put the newer LastModified
		/// first; for rates 95 and 100, 100.CompareTo(95) is 1, so the 95 hit goes after.
		/// </summary>
		public static int CmpCorpusHit(CorpusHit a, CorpusHit b)
		{
			int result = b.MatchRate.CompareTo(a.MatchRate);
			if (result != 0) return result;

			return b.LastModified.CompareTo(a.LastModified);
		}

		public IFuzzyHit Clone()
		{
			CorpusHit newHit;
			// The fragment constructor indexes the first range, so it is used only for a non-empty
			// list; it resets start and length from that range, so a length set by
			// ChangeFragmentLength is not carried into such a clone.
			if (fragmentRanges != null && fragmentRanges.Count > 0)
			{
				List<RangeInfo> newFragRanges = new List<RangeInfo>(fragmentRanges);
				newHit = new CorpusHit(matchRate, freckleFlags, newFragRanges, corpusName, corpusGuid, (CorpusResultRow)corpusRow.Clone());
			}
			else
			{
				newHit = new CorpusHit(matchRate, freckleFlags, corpusName, corpusGuid, (CorpusResultRow)corpusRow.Clone());
				newHit.fragmentStart = this.fragmentStart;
				newHit.fragmentLength = this.fragmentLength;
			}
			// Copied last because each constructor forces its own value; a hit from
			// ExtractRangeToFullHit of a fragment hit has no ranges but keeps fragmentHit true.
			newHit.fragmentHit = this.fragmentHit;
			return newHit;
		}

		public void ChangeFragmentLength(int newFragmentLength)
		{
			fragmentLength = newFragmentLength;
		}

		public CorpusHit ExtractRangeToFullHit(RangeInfo ri)
		{
			CorpusHit result = (CorpusHit)Clone();
			result.fragmentRanges = null;
			result.fragmentStart = ri.Start;
			result.fragmentLength = ri.Length;
			return result;
		}

		public Segment GetText1
		{
			get { return corpusRow.SourceSegment; }
		}

		public Segment GetText2
		{
			get { return corpusRow.TargetSegment; }
		}

		public string Description
		{
			get { return string.Empty; }
		}

		public TextCompareData TextCompareData
		{
			get { return textCompareData; }
			set
			{
				textCompareData = value;
			}
		}

		#region ICompactSerializer Members

		public void CompactSave(ByteBuffer buff)
		{
			ushort flags = 0;
			// 1 --> fragment ranges follow

			if (this.fragmentRanges != null && this.fragmentRanges.Count > 0) flags++;
			buff.Write2ByteUint(flags);
			buff.WriteInt(matchRate);
			buff.WriteInt(this.freckleFlags);
			buff.WriteInt((int)fragmentStart);
			buff.WriteInt(fragmentLength);

			buff.WriteString(corpusName);
			buff.WriteGUID(corpusGuid);

			corpusRow.CompactSave(buff);

			if (this.fragmentRanges != null && this.fragmentRanges.Count > 0)
			{
				// Count, starts and lengths are stored as two-byte unsigned values, so they must
				// lie in 0..65535 to read back unchanged.
				buff.Write2ByteUint((ushort)this.fragmentRanges.Count);
				foreach (RangeInfo ri in this.fragmentRanges)
				{
					buff.Write2ByteUint((ushort)ri.Start);
					buff.Write2ByteUint((ushort)ri.Length);
				}
			}

			{
				// This should make automatic upgrading possible
				int backskipholder = buff.StartSkipBytesRegion();

				// Opened and closed with nothing inside; CompactLoad finds its end and skips
				// there, so bytes a later writer puts inside can be passed over.
				buff.EndSkipBytesRegion(backskipholder);
			}


		}

		public void CompactLoad(ByteBuffer buff)
		{
			ushort flags = (UInt16)buff.Read2ByteUint();

			fragmentHit = ((flags & 1) > 0);

			matchRate = buff.ReadInt();
			freckleFlags = buff.ReadInt();
			fragmentStart = buff.ReadInt();
			fragmentLength = buff.ReadInt();

			corpusName = buff.ReadString();
			corpusGuid = buff.ReadGUID();

			corpusRow = new CorpusResultRow();
			corpusRow.CompactLoad(buff);

			if ((flags & 1) > 0)
			{
				fragmentRanges = new List<RangeInfo>();
				int cnt = (int)buff.Read2ByteUint();
				for (int ixItem = 0; ixItem < cnt; ixItem++)
				{
					// C# evaluates arguments left to right, so the first read is the start and the
					// second the length, matching the save order.
					fragmentRanges.Add(new RangeInfo((int)buff.Read2ByteUint(), (int)buff.Read2ByteUint()));
				}
			}
			else
			{
				fragmentRanges = null;
			}

			// The fragment flag is rebuilt from the ranges; the saved start and length are kept.
			if (fragmentRanges == null || fragmentRanges.Count == 0)
			{
				fragmentHit = false;
			}
			else
			{
				fragmentHit = true;
			}

			// For future upgrades
			int skipEnd = buff.GetSkipRegionEndPosition();
			// Must be the last read, leaving the position past this hit's skip region.
			buff.SkipToEndOfSkipRegion(skipEnd);
		}

		#endregion
	}
}
