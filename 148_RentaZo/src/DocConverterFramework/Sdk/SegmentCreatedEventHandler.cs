using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk{
    
     /// <summary>
     /// Method will be called to handle creation of a single segment during the document opening.
     /// </summary>
     /// <param name="segment">Newly created segment</param>
     /// <param name="isTranslatableAttribute">If the segment was created from an attribute marked as translatable</param>
     public delegate void SegmentCreatedEventHandler(ExSegment segment, bool isTranslatableAttribute = false);

     /// <summary>
     /// Method will be called to handle creation of a segment pair during the document opening.
     /// The first segment of the pair should always go to the source, and the second to the target.
     /// </summary>
     /// <param name="segment1">First segment</param>
     /// <param name="segment2">Second segment</param>
     public delegate void SegmentPairCreatedEventHandler(ExSegment segment1, ExSegment segment2);
}
