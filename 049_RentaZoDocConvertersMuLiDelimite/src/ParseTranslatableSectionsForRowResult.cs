/*
 * Collects what parsing one row yields: sections keyed by string, locations of non-string cells
 * and a segmented length-limit collision flag, with both collections starting empty.
 */
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal class ParseTranslatableSectionsForRowResult
    {
        internal Dictionary<string, TranslatableSection> Sections { get; set; }
        internal List<string> NotStringCellLocations { get; set; }
        internal bool SegmentedLengthLimitCollision { get; set; }

        internal ParseTranslatableSectionsForRowResult()
        {
            Sections = new Dictionary<string, TranslatableSection>();
            NotStringCellLocations = new List<string>();
        }
    }

    
}
