using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Runs a lookup on the final (or original) view of a change-tracked segment and moves the hits' positions
    /// to the change-tracked segment (registered as "ChangeTrackedLookupExecuter").
    /// </summary>
    public class ChangeTrackedLookupExecuter : IChangeTrackedLookupExecuter
    {
        public static readonly ChangeTrackedLookupExecuter Instance = new ChangeTrackedLookupExecuter();

        public HitType[] Lookup<HitType>(Segment lookupSegment, Func<Segment, ICollection<HitType>> lookupOnFinalView, bool performOnOriginalView) where HitType : IPositionTransformableHit
        {
            Segment view = performOnOriginalView ? lookupSegment.GetOriginalSegmentMarkup() : lookupSegment.GetFinalSegmentMarkup();
            HitType[] hits = lookupOnFinalView(view).ToArray();
            if (view == lookupSegment)
                return hits;
            foreach (HitType hit in hits)
            {
                IntRange range = IntRange.CreateFromStartLength(hit.StartPosInSegment.Value, hit.LengthInSegment);
                CharRange ctRange = hit.CreatedInPlainTextPosition
                    ? (performOnOriginalView ? lookupSegment.OriginalPlainTextRange2ChangeTrackedRange(range) : lookupSegment.FinalPlainTextRange2ChangeTrackedRange(range))
                    : (performOnOriginalView ? lookupSegment.OriginalRange2ChangeTrackedRange(range) : lookupSegment.FinalRange2ChangeTrackedRange(range));
                hit.CorrectPositionRelatedData(ctRange, lookupSegment.Subsegment(ctRange));
            }
            return hits;
        }

        public HitType[] LookupAndCreateHighlights<HitType>(Segment lookupSegment, Func<Segment, ICollection<HitType>> lookupOnFinalView, bool performOnOriginalView, ref List<Highlight> highlights) where HitType : IPositionTransformableHit, IHighlightSource
        {
            HitType[] hits = Lookup(lookupSegment, lookupOnFinalView, performOnOriginalView);
            foreach (HitType hit in hits)
                highlights.Add(new Highlight(hit, hit.StartPosInSegment, hit.LengthInSegment));
            return hits;
        }
    }
}
