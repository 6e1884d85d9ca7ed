/*
 * Contract for building a target segment from a source segment and the hits found for it.
 * AssembleSegmentFromFragments combines TM, corpus, termbase, number and non-translatable hits
 * under fragment assembly settings and project meta values. It returns, through out parameters,
 * the hits it used, a coverage value and its type. AssembleSegmentFromNumbers works from number,
 * non-translatable and URL hits and takes two flags. OrderTBHitsPrimarilyByRank is a settable
 * switch for the order of termbase hits.
 */
using System.Collections.Generic;

using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment
{
    public interface IFragmentAssembler
    {
        bool OrderTBHitsPrimarilyByRank { get; set; }

        Segment AssembleSegmentFromFragments(Segment sourceseg, List<RentaZo.TranslationEnvironment.Common.VeldeViklatableHit> atHits, List<RentaZo.CoreStructures.IFuzzyHit> tmcorpusHits, List<TBHit> tbHits, List<NumberHit> numHits, List<NonTranslatableHit> ntHits,
            FragAssSettings fragAssSettings, GeneralMetaValues projectMetaValues,
            string sourceLangCode, string targetLangCode, out List<UnitedHit> FragInfos, out double coverage, out MatchCoverageType coverageType);

        Segment AssembleSegmentFromNumbers(Segment sourceSeg, List<NumberHit> numhits, List<VeldeViklatableHit> atHits, List<NonTranslatableHit> ntHits, List<URLHit> urlHits,
            GeneralMetaValues projectMetaValues, bool segmentsWithMultipleNumbers,
            bool segmentsWithNonAlfaExtra);
    }
}
