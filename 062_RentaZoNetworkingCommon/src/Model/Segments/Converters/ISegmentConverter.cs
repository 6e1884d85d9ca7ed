/*
 * Converts in both directions between the core Segment and its SegmentDto transfer form.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Models.Segments;

namespace RentaZo.Networking.Common.Model.Segments.Converters
{
    public interface ISegmentConverter
    {
        SegmentDto ToDto(Segment segment);
        Segment FromDto(SegmentDto dto);
    }
}
