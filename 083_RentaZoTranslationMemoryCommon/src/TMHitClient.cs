/*
 * Extends TMHit with project information and text comparison data that are used on the client
 * side. It is built either from the full field list or from an existing TMHit. Its CloneHit
 * override copies the base fields as TMHit does, then also clones the project info and carries
 * over the comparison data; the public Clone returns that copy.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.Common
{
    public class TMHitClient: TMHit
    {    
        TMProjectInfo tmProjectInfo;
        TextCompareData textCompareData;

        public TMHitClient ( Guid tmGuid, bool reverseLookup,  string sourceTMName, TMEntry tmEntry, int matchRate, bool belowFuzzyThreshold,
            int freckleFlags, UnambiguityCheckResult unambiguity, List<RangeInfo> fragmentRanges, bool hitForOriginalSegementVersion)
            : base (tmGuid, reverseLookup, sourceTMName, tmEntry, matchRate, belowFuzzyThreshold, freckleFlags, unambiguity, fragmentRanges, hitForOriginalSegementVersion)
        {
            
        }

        /// <summary>
        /// The entry object and the fragment range list of h are passed on directly, so this hit
        /// shares them with h. TextCompareData starts out null.
        /// </summary>
        public TMHitClient( TMHit h, TMProjectInfo projInfo ): base( h.SourceResourceGuid, h.ReverseLookup, h.SourceTMName, h.GetEntry(), 
            h.MatchRate, h.BelowFuzzyThreshold, h.GetFreckleFlags(), h.Unambiguity, h.FragmentRanges, h.HitForOriginalSegementVersion)
        {
            this.tmProjectInfo = projInfo;
        }

        public IFuzzyHit Clone()
        {
            return CloneHit();
        }

        /// <summary>
        /// The entry, the ranges and the project info are cloned, but TextCompareData is assigned
        /// as is.
        /// </summary>
        protected override TMHit CloneHit()
        {
            TMHitClient hit =  new TMHitClient(tmGuid, reverseLookup, SourceTMName, tmEntry.Clone(),
                            matchRate, belowFuzzyThreshold, freckleFlags, unambiguity, 
                            fragmentRanges == null? null : RangeInfo.CreateCopyList(fragmentRanges), HitForOriginalSegementVersion);
            hit.fragmentHit = fragmentHit;
            hit.tmProjectInfo = tmProjectInfo == null? null : tmProjectInfo.Clone();
            hit.TextCompareData = TextCompareData;
            return hit;
        }

        public TMProjectInfo ProjectInfo
        {
            get
            {
                return tmProjectInfo;
            }
            set
            {
                tmProjectInfo = value;
            }
        }

        public TextCompareData TextCompareData
        {
            get
            {
                return textCompareData;
            }
            set
            {
                textCompareData = value;
            }
        }
    }
}
