/*
 * Holds one text together with its source segment and original index.
 */
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.DeepLV2MT
{
    internal record TranslateBatchUnit(string Text, Segment OriginalSegment, int OriginalIndex);
}
