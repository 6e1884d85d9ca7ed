using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.CommonControls
{
    /// <summary>
    /// Gives the source and target segments selected in the active document.
    /// </summary>
    public interface ISelectedSegmentsProvider
    {
        event EventHandler ActiveDocumentChanged;

        List<Segment> GetSourceSegments();

        List<Segment> GetTargetSegments();

        bool HasSelectedSourceSegments { get; }

        bool HasSelectedTargetSegments { get; }
    }
}
