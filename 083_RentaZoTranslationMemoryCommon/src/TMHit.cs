/*
 * Represents one translation memory lookup result: a TMEntry with its match rate, freckle flags,
 * unambiguity state, optional fragment ranges and the TM it came from. When reverseLookup is set,
 * the entry's source and target are swapped by every source/target getter and by SetTargetSegment.
 * Hits are built by the constructors or CreateTMPluginHit. They are copied through the virtual
 * CloneHit, which TMHitClient overrides, and they sort by descending match rate. CompactSave and
 * the ByteBuffer constructor write and read them in one fixed field order, guarded by numbered bit
 * flags.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;
using System.Text;
using RentaZo.CoreStructures.RowDecorations;
using System.Collections.Generic;
using System;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// A hit found in a translation memory: the matching entry, its match rate, freckle flags and fragment information.
    /// </summary>
    public partial class TMHit : ITextPairProvider, IFuzzyHit, IComparable<TMHit>, ICompactSerializable, IHighlightSource
    {
        /// <summary>
        /// Guid.Empty is set only by the private constructor used by CreateTMPluginHit; the
        /// seven-argument public constructor rejects it.
        /// </summary>
        protected readonly Guid tmGuid;

        /// <summary>
        /// When true, the entry's target is shown as the source: the segment getters and
        /// SetTargetSegment swap the two sides of tmEntry.
        /// </summary>
        protected readonly bool reverseLookup;

        protected int matchRate;

        protected bool belowFuzzyThreshold;

        // If negative, only its absolute value is serialized, together with a sign flag.
        protected readonly int freckleFlags;

        protected readonly TMEntry tmEntry;

        // fragment hit means that this is part of a segment (this hit is from a longer segment's hit)
        protected bool fragmentHit;

        // start and length of the highlighted range
        protected int fragmentStart;
        protected int fragmentLength;

        /// <summary>
        /// Null, or the highlighted ranges; when it is non-empty, InitTMHitFields copies its first
        /// range into fragmentStart and fragmentLength.
        /// </summary>
        protected List<RangeInfo> fragmentRanges;

        protected bool isHitForOriginalSegementVersion;
        protected UnambiguityCheckResult unambiguity;

        public string SourceTMName;

        /// <summary>
        /// Goes through the private constructor, so the guid stays empty and no ranges are set,
        /// which leaves fragmentStart and fragmentLength at 0.
        /// </summary>
        public static TMHit CreateTMPluginHit(bool reverseLookup, string sourceTMName, TMEntry tmEntry, int matchRate, int freckleFlags,
            UnambiguityCheckResult unambiguity)
        {
            return new TMHit(reverseLookup, sourceTMName, tmEntry, matchRate, freckleFlags, unambiguity);
        }

        private TMHit(bool reverseLookup, string sourceTMName, TMEntry tmEntry, int matchRate, int freckleFlags,
            UnambiguityCheckResult unambiguity)
        {
            this.tmGuid = Guid.Empty;
            this.reverseLookup = reverseLookup;
            this.SourceTMName = sourceTMName;
            this.tmEntry = tmEntry;
            this.matchRate = matchRate;
            this.freckleFlags = freckleFlags;
            this.belowFuzzyThreshold = false;
            this.fragmentHit = false;
            this.isHitForOriginalSegementVersion = false;
            this.unambiguity = unambiguity;
        }

        /// <summary>
        /// The private constructor runs first; the guid is checked and stored only afterwards.
        /// </summary>
        public TMHit( Guid tmGuid, bool reverseLookup, string sourceTMName, TMEntry tmEntry, int matchRate, int freckleFlags,
            UnambiguityCheckResult unambiguity)
            : this(reverseLookup, sourceTMName, tmEntry, matchRate, freckleFlags, unambiguity)
        {
            if ( tmGuid == Guid.Empty )
            {
                throw new ArgumentException("tmGuid is an empty Guid");
            }

            this.tmGuid = tmGuid;
        }

        /// <summary>
        /// Unlike the seven-argument constructor, this one does not check the guid; the fragment
        /// state is derived from fragmentRanges by InitTMHitFields.
        /// </summary>
        public TMHit( Guid tmGuid, bool reverseLookup,  string sourceTMName, TMEntry tmEntry, int matchRate, bool belowFuzzyThreshold,
            int freckleFlags, UnambiguityCheckResult unambiguity, List<RangeInfo> fragmentRanges, bool hitForOriginalSegementVersion)
        {
            this.tmGuid = tmGuid;
            this.reverseLookup = reverseLookup;
            this.tmEntry = tmEntry;
            this.freckleFlags = freckleFlags;
            this.isHitForOriginalSegementVersion = hitForOriginalSegementVersion;
            this.unambiguity = unambiguity;
            InitTMHitFields(sourceTMName, matchRate, belowFuzzyThreshold, fragmentRanges);
        }

        /// <summary>
        /// Example: ranges [(5,3),(12,4)] give fragmentHit true, fragmentStart 5 and fragmentLength
        /// 3; null or an empty list gives fragmentHit false and leaves start and length unchanged.
        /// </summary>
        protected void InitTMHitFields(string sourceTMName, int matchRate, bool belowFuzzyThreshold, List<RangeInfo> fragmentRanges)
        {
            SourceTMName = sourceTMName;
            this.matchRate = matchRate;
            this.belowFuzzyThreshold = belowFuzzyThreshold;

            if ( fragmentRanges != null && fragmentRanges.Count > 0 )
            {
                fragmentHit = true;
                fragmentStart = fragmentRanges[0].Start;
                fragmentLength = fragmentRanges[0].Length;
            }
            else
            {
                fragmentHit = false;
            }
            // The list is stored as given, not copied; an empty list stays non-null, so
            // CompactSave still sets flag 4 for it.
            this.fragmentRanges = fragmentRanges;
        }

        #region ImplementationOfIFuzzyHit

        /// <summary>
        /// These explicit members throw unconditionally; the message points callers to TMHitClient.
        /// </summary>
        IFuzzyHit IFuzzyHit.Clone()
        {
            throw new Exception ("THis should never be called. TMHit should not appear directly as IFuzzyHit, conversion to TMHitClient is needed.");
        }

        TextCompareData IFuzzyHit.TextCompareData
        {
            get
            {
                throw new Exception ("THis should never be called. TMHit should not appear directly as IFuzzyHit, conversion to TMHitClient is needed.");
            }
            set
            {
                throw new Exception ("THis should never be called. TMHit should not appear directly as IFuzzyHit, conversion to TMHitClient is needed.");
            }
        }

        /// <summary>
        /// GetText1 and GetText2 return the same segments as SourceSegment and TargetSegment.
        /// </summary>
        public Segment GetText1
        {
            get
            {
                if (!reverseLookup)
                {
                    return tmEntry.SourceSegment;
                }
                else
                {
                    return tmEntry.TargetSegment;
                }
            }
        }

        public Segment GetText2
        {
            get
            {
                if (!reverseLookup)
                {
                    return tmEntry.TargetSegment;
                }
                else
                {
                    return tmEntry.SourceSegment;
                }
            }
        }
        public bool FragmentHit
        {
            get
            {
                return fragmentHit;
            }
        }

        public bool HitForOriginalSegementVersion
        {
            get
            {
                return isHitForOriginalSegementVersion;
            }
        }

        /// <summary>
        /// Besides setting the flag, this replaces matchRate with the given score.
        /// </summary>
        public void MarkAsHitForOriginalSegementVersion(int fuzzyMatchScore)
        {
            isHitForOriginalSegementVersion = true;
            matchRate = fuzzyMatchScore;
        }

        public int FragmentStart
        {
            get
            {
                return fragmentStart;
            }
        }

        public int FragmentLength
        {
            get
            {
                return fragmentLength;
            }
        }

        public List<RangeInfo> FragmentRanges
        {
            get
            {
                return fragmentRanges;
            }
        }

        /// <summary>
        /// Only the length changes; fragmentStart and the items in fragmentRanges stay as they
        /// were.
        /// </summary>
        public void ChangeFragmentLength(int newFragmentLength)
        {
            fragmentLength = newFragmentLength;
        }

        public int MatchRate
        {
            get
            {
                return matchRate;
            }
            set
            {
                matchRate = value;
            }
        }

        public Roles Role
        {
            get
            {
                return tmEntry.Role;
            }
        }

        public bool BelowFuzzyThreshold
        {
            get
            {
                return this.belowFuzzyThreshold;
            }
            set
            {
                this.belowFuzzyThreshold = value;
            }
        }

        /// <summary>
        /// Zero or negative flags give null; for example 6 builds NearExactFreckles(6), while -6
        /// gives null.
        /// </summary>
        public NearExactFreckles NearExactFreckles
        {
            get
            {
                if ( freckleFlags <= 0 )
                {
                    return null;
                }

                return new NearExactFreckles(freckleFlags);
            }
        }

        public TMEntry GetEntry()
        {
            return tmEntry;
        }

        public DateTime LastModified
        {
            get
            {
                return tmEntry.Modified;
            }
        }

        public string UserName
        {
            get
            {
                return tmEntry.UserName;
            }
        }

        public Segment SourceSegment
        {
            get
            {
                if (!reverseLookup)
                {
                    return tmEntry.SourceSegment;
                }
                else
                {
                    return tmEntry.TargetSegment;
                }
            }
        }

        public Segment TargetSegment
        {
            get
            {
                if (!reverseLookup)
                {
                    return tmEntry.TargetSegment;
                }
                else
                {
                    return tmEntry.SourceSegment;
                }
            }
        }

        // changing of target is allowed.
        public void SetTargetSegment( RentaZo.CoreStructures.Segment value)
        {
            // With reverseLookup, the visible target is the entry's SourceSegment, so that side is
            // replaced. The change goes into the TMEntry object itself, which other hits built
            // from the same entry also hold.
            if (reverseLookup)
            {
                tmEntry.SourceSegment = value;
            }
            else
            {
                tmEntry.TargetSegment = value;
            }
        }

        #region Display in UI

        /// <summary>
        /// The text is "Match rate: N", a CRLF, the entry's own text, then "Source TM: name" and a
        /// CRLF; Description returns this same string.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append ("Match rate: ");
            sb.Append (MatchRate);
            sb.Append ("\r\n");
            sb.Append (tmEntry.ToString());
            sb.Append ("Source TM: ");
            sb.Append (SourceTMName);
            sb.Append ("\r\n");

            return sb.ToString ();
        }

        public bool ReverseLookup
        {
            get
            {
                return reverseLookup;
            }
        }
        #endregion

        #endregion




        #region IHighlightSource

        public string Description
        {
            get
            {
                return ToString();
            }
        }

        // source = TM
        public Guid SourceResourceGuid
        {
            get
            {
                return tmGuid;
            }
        }

        public string SourceResourceName
        {
            get
            {
                return SourceTMName;
            }
        }
        #endregion



        #region Sorting

        /// <summary>
        /// The comparison is reversed so that higher rates come first: with this at 95 and other at
        /// 100, 100.CompareTo(95) is positive, so this hit sorts after.
        /// </summary>
        public int CompareTo(TMHit other)
        {
            return other.matchRate.CompareTo(matchRate);
        }
        #endregion

        public Int32 GetFreckleFlags()
        {
            return freckleFlags;
        }

        /// <summary>
        /// Returns the plain text of the target side, after the reverseLookup swap.
        /// </summary>
        public String GetTooltip()
        {
            return GetText2.FinalView.PlainText;
        }

        public ITextPairProvider GetCreatorObject()
        {
            return this;
        }

        public UnambiguityCheckResult Unambiguity
        {
            get
            {
                return unambiguity;
            }
        }

        public void SetAmbiguous()
        {
            unambiguity = UnambiguityCheckResult.Ambiguous;
        }

        /// <summary>
        /// The clone gets its own entry copy. Its range list is then dropped and its start and
        /// length are set to ri, while fragmentHit keeps the value copied from this hit.
        /// </summary>
        public TMHit ExtractRangeToFullHit(RangeInfo ri)
        {
            TMHit hit = CloneHit();

            hit.fragmentRanges = null;

            hit.fragmentStart = ri.Start;
            hit.fragmentLength = ri.Length;

            return hit;
        }

        /// <summary>
        /// fragmentHit is assigned after construction because InitTMHitFields derives it from the
        /// copied ranges; the assignment restores this hit's value.
        /// </summary>
        protected virtual TMHit CloneHit()
        {
            TMHit hit = new TMHit( tmGuid, reverseLookup, SourceTMName, tmEntry.Clone(),
                            matchRate, belowFuzzyThreshold, freckleFlags, unambiguity,
                            fragmentRanges == null ? null : RangeInfo.CreateCopyList(fragmentRanges), HitForOriginalSegementVersion);
            hit.fragmentHit = fragmentHit;
            return hit;
        }
        #region Compact serialization

        /// <summary>
        /// Flags 1 to 8 each record one bool or state, and the ByteBuffer constructor reads the
        /// same numbers. Changing a number or the write order below would break reading hits saved
        /// earlier.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            if (reverseLookup)
            {
                helper.SetFlag(1);
            }

            if (belowFuzzyThreshold)
            {
                helper.SetFlag(2);
            }

            if (fragmentHit)
            {
                helper.SetFlag(3);
            }

            if (fragmentRanges != null)
            {
                helper.SetFlag(4);
            }

            // Flag 5 carries the sign, because only the absolute value is written below.
            if (freckleFlags < 0)
            {
                helper.SetFlag(5);
            }

            if (isHitForOriginalSegementVersion)
            {
                helper.SetFlag(6);
            }

            // For Undefined, neither flag 7 nor flag 8 is set; the reader starts from Undefined.
            if ( this.unambiguity == UnambiguityCheckResult.Unambiguous )
            {
                helper.SetFlag( 7 );
            }

            if ( this.unambiguity == UnambiguityCheckResult.Ambiguous )
            {
                helper.SetFlag (8);
            }

            helper.SaveFlags();

            buf.WriteGUID(tmGuid);

            // always positive, negative match rates are not offered.
            if (matchRate < 0)
            {
                // The field itself is reset, so a hit with a negative rate keeps 0 after saving.
                matchRate = 0;
            }

            buf.WriteCompactNumber(matchRate);   

            if (freckleFlags < 0)
                buf.WriteCompactNumber(-freckleFlags);
            else
                buf.WriteCompactNumber(freckleFlags);

            tmEntry.CompactSave(buf);
            
            // Start and length are always written; the range array follows only when flag 4 is
            // set.
            buf.WriteCompactNumber(fragmentStart);
            buf.WriteCompactNumber(fragmentLength);

            if (fragmentRanges != null)
            {
                buf.CompactSaveArray< RangeInfo>(fragmentRanges, false);
            }

            buf.WriteString(SourceTMName);
        }

        /// <summary>
        /// Reads the fields in CompactSave's order. Flag 4 decides whether the range array is
        /// present, so a saved null stays null and a saved empty list comes back empty.
        /// </summary>
        public TMHit(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            reverseLookup = helper.IsFlagSet(1);
            belowFuzzyThreshold = helper.IsFlagSet(2);
            fragmentHit = helper.IsFlagSet(3);
            isHitForOriginalSegementVersion = helper.IsFlagSet(6);

            this.unambiguity = UnambiguityCheckResult.Undefined;

            if ( helper.IsFlagSet (7) )
            {
                this.unambiguity = UnambiguityCheckResult.Unambiguous;
            }
            // CompactSave never sets both flags, but if both were set, Ambiguous would win because
            // it is checked last.
            if ( helper.IsFlagSet (8) )
            {
                this.unambiguity = UnambiguityCheckResult.Ambiguous;
            }

            this.tmGuid = buf.ReadGUID();
            matchRate = buf.ReadCompactNumber();

            // Example: a freckleFlags value of -6 was saved as 6 with flag 5 set, and is read back
            // as -6.
            if (helper.IsFlagSet(5) )
                freckleFlags = -buf.ReadCompactNumber();
            else
                freckleFlags = buf.ReadCompactNumber();

            tmEntry = new TMEntry(buf);

            fragmentStart = buf.ReadCompactNumber();
            fragmentLength = buf.ReadCompactNumber();

            if (helper.IsFlagSet(4))
            {
                fragmentRanges = new List<RangeInfo>(
                    buf.CreateAndCompactLoadArray<RangeInfo>(false,
                    b => new RangeInfo(b)));
            }

            SourceTMName = buf.ReadString();
            // Passes over a skip region only if the flags announce one; CompactSave in this class
            // opens none.
            if (helper.GetSkipBytes())
            {
                helper.SkipToEndOfSkipRegion();
            }
        }
        #endregion
    }
}
