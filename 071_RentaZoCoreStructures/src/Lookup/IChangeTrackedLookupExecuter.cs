using System;
using System.Collections.Generic;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.CoreStructures.Lookup
{
    /// <summary>
    /// A class implementing this interface executes a lookup on a change tracked segment, transforming the results (positional info) from the original view to the final view, or the other way around.
    /// </summary>
    public interface IChangeTrackedLookupExecuter
    {
        /// <summary>
        /// Runs the lookup on the final view and moves hit positions to the original view when
        /// performOnOriginalView is set.
        /// </summary>
        HitType[] Lookup<HitType>(Segment lookupSegment, Func<Segment, ICollection<HitType>> lookupOnFinalView, bool performOnOriginalView) where HitType : IPositionTransformableHit;
        /// <summary>
        /// Also adds highlights for the hits to the list passed by ref.
        /// </summary>
        HitType[] LookupAndCreateHighlights<HitType>(Segment lookupSegment, Func<Segment, ICollection<HitType>> lookupOnFinalView, bool performOnOriginalView, ref List<Highlight> highlights) where HitType : IPositionTransformableHit, IHighlightSource;
    }
}
