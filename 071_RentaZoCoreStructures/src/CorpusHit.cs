/*
 * Represents one match found in a corpus, with a match rate, near-exact flags, the corpus name and
 * GUID, and the matched CorpusResultRow, whose segments, date and user it exposes. A hit is either
 * whole or a fragment hit, which carries text ranges whose first range also gives FragmentStart
 * and FragmentLength. Clone copies the range list and the row, and ExtractRangeToFullHit builds on
 * Clone to turn one range into a hit without a range list. CompactSave writes a flag word, the
 * fixed fields, the row, the ranges when the fragment flag is set, and an empty skip region; the
 * ByteBuffer constructor reads them in the same order.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// A hit from a corpus
	/// </summary>
	public class CorpusHit : ITextPairProvider, IFuzzyHit, ICompactSerializable
	{
		private int matchRate;
		public int MatchRate {
			get {
				return matchRate;
			}
		}

		public Roles Role {
			get {
				return Roles.None;
			}
		}

        private bool belowFuzzyThreshold;
        public bool BelowFuzzyThreshold
        {
            get { return belowFuzzyThreshold; }
        }

		private int freckleFlags;
		public NearExactFreckles NearExactFreckles {
			get {
				// A value of zero or below means no freckles; otherwise a new NearExactFreckles is
				// built on each call.
				if(freckleFlags <= 0)
					return null;
				return new NearExactFreckles(freckleFlags);
			}
		}

        private bool fragmentHit;

        public bool FragmentHit
        {
            get { return fragmentHit; }
        }
		
		private List<RangeInfo> fragmentRanges;
		public List<RangeInfo> FragmentRanges {
			get { return fragmentRanges; }
		}

        private int fragmentStart;
        public int FragmentStart
        {
            get { return fragmentStart; }
        }

        private int fragmentLength;

        public int FragmentLength
        {
            get { return fragmentLength; }
        }

		private string corpusName;
		public string SourceResourceName {
			get { return corpusName; }
		}

		private Guid corpusGuid;
		public Guid SourceResourceGuid {
			get { return corpusGuid; }
		}

		private CorpusResultRow corpusRow;
		public CorpusResultRow CorpusRow {
			get { return corpusRow; }
		}

        public DateTime LastModified => corpusRow.LastModified;

        public string UserName => corpusRow.UserName;


        public Segment SourceSegment => corpusRow.SourceSegment;

        public Segment TargetSegment => corpusRow.TargetSegment;

        public CorpusHit()
		{}

        public void ReduceContextMatchRate()
        {
            // Caps the rate at 100, so 105 becomes 100 while 100 or less is unchanged.
            if (matchRate > 100)
                matchRate = 100;
        }

        /// <summary>
        /// Makes a whole hit, with the fragment flag off, no range list, and fragment start and
        /// length left at 0.
        /// </summary>
        public CorpusHit(int matchRate, int freckleFlags, string corpusName, Guid corpusGuid, CorpusResultRow corpusRow)
        {
            this.freckleFlags = freckleFlags;
            this.matchRate = matchRate;
            this.belowFuzzyThreshold = false;
            this.fragmentHit = false;
            this.corpusName = corpusName;
            this.corpusGuid = corpusGuid;
            this.corpusRow = corpusRow;
        }

        /// <summary>
        /// Makes a fragment hit; the list is stored as passed, not copied, and must hold at least
        /// one range because its first range sets the start and length.
        /// </summary>
        public CorpusHit(int matchRate, bool belowFuzzyThreshold,int freckleFlags, List<RangeInfo> fragmentRanges, string corpusName, Guid corpusGuid, CorpusResultRow corpusRow)
		{
			this.matchRate = matchRate;
		    this.belowFuzzyThreshold = belowFuzzyThreshold;
			this.freckleFlags = freckleFlags;
		    this.fragmentHit = true;
			this.fragmentRanges = fragmentRanges;
			this.fragmentStart = fragmentRanges[0].Start;
			this.fragmentLength = fragmentRanges[0].Length;
			this.corpusName = corpusName;
			this.corpusGuid = corpusGuid;
			this.corpusRow = corpusRow;

		}

		/// <summary>
		/// Sorts higher match rates first and, on equal rates, the more recently modified row
		/// first; with rates 95 and 90, the 95 hit comes ahead.
		/// </summary>
		public static int CmpCorpusHit(CorpusHit a, CorpusHit b) {
			int r = b.MatchRate.CompareTo(a.MatchRate); if(r != 0) return r;
			return b.LastModified.CompareTo(a.LastModified);

		}

		public IFuzzyHit Clone()
		{
            // A hit without ranges, for example one made by the non-fragment constructor or
            // returned from ExtractRangeToFullHit, is copied field by field.
            if (this.fragmentRanges == null || this.fragmentRanges.Count == 0)
                return new CorpusHit(this.matchRate, this.freckleFlags, this.corpusName, this.corpusGuid, this.corpusRow.Clone())
                {
                    belowFuzzyThreshold = this.belowFuzzyThreshold, fragmentHit = this.fragmentHit,
                    fragmentStart = this.fragmentStart, fragmentLength = this.fragmentLength
                };
            // The range list is copied so that edits to the clone's list leave this hit alone;
            // because the fragment constructor sets fragmentHit to true, the initializer restores
            // this hit's value.
            List<RangeInfo> newFragmentRanges = new List<RangeInfo>(this.fragmentRanges);
			return new CorpusHit(this.matchRate, this.belowFuzzyThreshold, this.freckleFlags, newFragmentRanges,
                this.corpusName, this.corpusGuid, this.corpusRow.Clone()) {fragmentHit = this.fragmentHit};
		}
        
        public void ChangeFragmentLength(int newFragmentLength)
        {
           this.fragmentLength = newFragmentLength;
        }

        public CorpusHit ExtractRangeToFullHit(RangeInfo ri)
        {
            // The clone's row is a new CorpusResultRow, but it shares the segment objects of this
            // hit's row.
            CorpusHit ch = (CorpusHit)Clone();
            
            // Dropping the ranges leaves only the given range as start and length, while
            // fragmentHit keeps the cloned value.
            ch.fragmentRanges = null;
            ch.fragmentStart = ri.Start;
            ch.fragmentLength = ri.Length;

            return ch;
        }

		// ITextPairProvider interface members
		public Segment GetText1 {
			// GetText1 and GetText2 give the row's source and target, the same segments that
			// SourceSegment and TargetSegment return.
			get {return corpusRow.SourceSegment;}
		}

		public Segment GetText2 {
			get { return corpusRow.TargetSegment; }
		}

		public string Description {
			get { return String.Empty; }
		}

		[NonSerialized]
		private TextCompareData textCompareData;
		public TextCompareData TextCompareData {
			get {
				return textCompareData;
			}
			set {
				textCompareData = value;
			}
		}
	    public UnambiguityCheckResult Unambiguity => UnambiguityCheckResult.Undefined;

        public void CompactSave(ByteBuffer buff)
		{
			// Bit 0 marks a fragment hit and bit 1 a hit below the fuzzy threshold.
			ushort flags;
			flags = 0;
			if (this.fragmentHit)
				flags++;
			if (this.belowFuzzyThreshold)
				flags += 2;
			buff.WriteNByteUint(2, flags);

			// write match rate
			buff.WriteInt(matchRate);

			// write freckle flags
			buff.WriteInt(freckleFlags);

			// write fragment data
            buff.WriteInt(fragmentStart);
            buff.WriteInt(fragmentLength);

			// write corpus name
			buff.WriteString(corpusName);
			
			// write corpus GUID
			buff.WriteGUID(corpusGuid);
			
			// write CorpusResultRow
			corpusRow.CompactSave(buff);

		    // Range start and length are written as two-byte values, so values of 65536 or more
		    // are truncated. The reader reads this block only when bit 0 is set, so it is written
		    // whenever the fragment flag is set.
		    if (this.fragmentHit)
		    {
		        // A fragment hit with a null list writes a count of 0, which the reader turns into
		        // a non-fragment hit.
		        buff.WriteNByteUint(2, (uint)(this.fragmentRanges == null ? 0 : this.fragmentRanges.Count));
		        if (this.fragmentRanges != null)
		        foreach (RangeInfo ri in this.fragmentRanges)
		        {
		            buff.WriteNByteUint(2, (uint)ri.Start);
		            buff.WriteNByteUint(2, (uint)ri.Length);
		        }
		    }

		    // The empty skip region is still written because the reader always seeks the end of
		    // one.
		    int skipRegion = buff.StartSkipBytesRegion();
		    buff.EndSkipBytesRegion(skipRegion);
		}

		public CorpusHit(ByteBuffer buff)
		{
			ushort flags = (ushort)buff.ReadNByteUint(2);
			this.fragmentHit = (flags & 0x0001) > 0;
			this.belowFuzzyThreshold = (flags & 0x0002) > 0;

			// read match rate
			this.matchRate = buff.ReadInt();

			// read freckle flags
			this.freckleFlags = buff.ReadInt();

			// read fragment data
            this.fragmentStart = buff.ReadInt();
            this.fragmentLength = buff.ReadInt();

			// read corpus name
			this.corpusName = buff.ReadString();
			
			// read corpus GUID
			this.corpusGuid = buff.ReadGUID();
			
			// read the result row
			this.corpusRow = new CorpusResultRow(buff);

            // Ranges are read only when bit 0 was written, which matches the writer's condition.
            if ((flags & 1) <= 0)
		        this.fragmentRanges = null;
		    else
		    {
		        this.fragmentRanges = new List<RangeInfo>();
		        uint i, ranges = buff.ReadNByteUint(2);
		        for (i = 0; i < ranges; ++i)
                    this.fragmentRanges.Add(new RangeInfo((int)buff.ReadNByteUint(2),(int)buff.ReadNByteUint(2)));
		    }
		
            // The fragment flag is rebuilt from the ranges; having no ranges means the hit is
            // not a fragment hit.
            if(this.fragmentRanges == null || this.fragmentRanges.Count == 0)
            {
                this.fragmentHit = false;
            }
            else
            {
                fragmentHit = true;
            }

            // TextCompareData is not part of this data, so a hit that has been read back has it
            // null.
            int skipRegionEnd = buff.GetSkipRegionEndPosition();
            buff.SkipToEndOfSkipRegion(skipRegionEnd);
		}
	}
}
