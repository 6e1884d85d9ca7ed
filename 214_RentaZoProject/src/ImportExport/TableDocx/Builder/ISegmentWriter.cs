/*
 * Writes one segment, given per-tag source indices and a right-to-left flag.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal interface ISegmentWriter
{
    void Write(Segment segment, IReadOnlyList<int?> tagIndicesInSource, bool isRtlSegment);
}
