using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>Helper class that collects the available hits by type for match patching.</summary>
    public class HitsForMatchPatch
    {
        public readonly Segment OriginalLookupSegment;
        public readonly IFuzzyHit MatchToPatch;

        /// <summary>
        /// Each list starts empty and is never null, so callers can add to it or count it without
        /// checks.
        /// </summary>
        public List<TBHit> TBHits = new List<TBHit>();
        public List<TMHit> TMHits = new List<TMHit>();
        public List<CorpusHit> CorpusHits = new List<CorpusHit>();
        public List<VeldeViklatableHit> VeldeVikHits = new List<VeldeViklatableHit>();
        public List<NonTranslatableHit> NonTransHits = new List<NonTranslatableHit>();
        public List<NumberHit> NumberHits = new List<NumberHit>();
        public List<URLHit> URLHits = new List<URLHit>();
        public List<AcronymHit> AcronymHits = new List<AcronymHit>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="originalLookupSegment">Source segment of the match requested for patching.</param>
        /// <param name="matchToPatch">The match requested for matchpatching.</param>
        public HitsForMatchPatch(Segment originalLookupSegment, IFuzzyHit matchToPatch)
        {
            this.OriginalLookupSegment = originalLookupSegment;
            this.MatchToPatch = matchToPatch;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="originaLookupSegment">Source segment of the match requested for patching.</param>
        /// <param name="tmHits">Hits for the match are derived from the tmHits.</param>
        /// <param name="corpusHits">Hits for the match are derived from the corpusHits.</param>
        /// <param name="tbHits">Hits for the match are derived from the tbHits.</param>
        /// <param name="veldeVikHits">Hits for the match are derived from the veldeVikHits.</param>
        /// <param name="nonTransHits">Hits for the match are derived from the nonTransHits.</param>
        /// <param name="numberHits">Hits for the match are derived from the numberHits.</param>
        /// <param name="urlHits">Hits for the match are derived from the urlHits.</param>
        /// <param name="acronymHits">Hits for the match are derived from the acronymHits.</param>
        /// <param name="matchToPatch">The match requested for matchpatching.</param>
        public HitsForMatchPatch(Segment originaLookupSegment,
            TMHit[] tmHits,
            CorpusHit[] corpusHits,
            List<TBHit> tbHits,
            List<VeldeViklatableHit> veldeVikHits,
            List<NonTranslatableHit> nonTransHits,
            List<NumberHit> numberHits,
            List<URLHit> urlHits,
            List<AcronymHit> acronymHits,
            IFuzzyHit matchToPatch = null)
        {
            // Null arrays and lists are skipped, leaving the matching list empty; the given lists
            // are copied, not kept.
            if (tmHits != null)
            {
                this.TMHits.AddRange(tmHits);
            }
            if (corpusHits != null)
            {
                this.CorpusHits.AddRange(corpusHits);
            }
            if (tbHits != null)
            {
                this.TBHits.AddRange(tbHits);
            }
            if (veldeVikHits != null)
            {
                this.VeldeVikHits.AddRange(veldeVikHits);
            }
            if (nonTransHits != null)
            {
                this.NonTransHits.AddRange(nonTransHits);
            }
            if (numberHits != null)
            {
                this.NumberHits.AddRange(numberHits);
            }
            if (urlHits != null)
            {
                this.URLHits.AddRange(urlHits);
            }
            if (acronymHits != null)
            {
                this.AcronymHits.AddRange(acronymHits);
            }
            OriginalLookupSegment = originaLookupSegment;
            this.MatchToPatch = matchToPatch;
        }

        /// <summary>
        /// Only TM and corpus hits count; the other hit lists alone never make a match patchable.
        /// </summary>
        public bool AnyHitsToPatch
        {
            get
            {
                return this.TMHits.Count > 0 || this.CorpusHits.Count > 0;
            }
        }
    }
}
