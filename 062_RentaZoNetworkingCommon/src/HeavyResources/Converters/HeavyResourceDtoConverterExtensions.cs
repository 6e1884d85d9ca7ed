/*
 * Extension methods convert core hit, range and segment types to their wire DTOs and back. Hit
 * conversion flattens the source range into Start and Length and rebuilds it through CharIndex.
 * Range conversion copies its two fields. Segment conversion hands off to SegmentDtoConverter and
 * builds fresh converters on every call.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.HeavyResources.LiveDocs.Models;
using RentaZo.Networking.Common.HeavyResources.Models;
using RentaZo.Networking.Common.Model.Segments.Converters;
using RentaZo.Networking.Common.Models.Segments;

namespace RentaZo.Networking.Common.HeavyResources.Converters
{
	public static class HeavyResourceDtoConverterExtensions
	{
		public static LscHitDto ToDto(this LSCHit hit)
		{
			// The source range is stored as its start value and length, which is what ToLscHit
			// needs to rebuild it.
			return new LscHitDto
			{
				HitCount = hit.HitCount,
				SourceTM = hit.SourceTM,
				Target = hit.Target,
				TargetConfidence = hit.TargetConfidence,
				Length = hit.RangeInSource.Length,
				Start = hit.RangeInSource.Start.Value
			};
		}

		public static LSCHit ToLscHit(this LscHitDto hit)
		{
            return new LSCHit(new CharIndex(hit.Start), hit.Length, hit.HitCount)
            {
                SourceTM = hit.SourceTM,
                Target = hit.Target,
                TargetConfidence = hit.TargetConfidence
            };
		}

		public static RangeInfoDto ToDto(this RangeInfo info)
		{
			return new RangeInfoDto
			{
				Length = info.Length,
				Start = info.Start
			};
		}

		public static RangeInfo ToRangeInfo(this RangeInfoDto info)
		{
			return new RangeInfo(info.Start, info.Length);
		}

		public static SegmentDto ToDto(this Segment segment)
		{
			// The same tag converter instance is passed to both SymbolConverter and
			// SegmentDtoConverter. ToSegment builds the identical chain, so both directions use
			// matching converters.
			var tagConverter = new TagConverter();
			var symbolConverter = new SymbolConverter(tagConverter);
			var segmentDtoConverter = new SegmentDtoConverter(tagConverter, symbolConverter);

			return segmentDtoConverter.ToDto(segment);	
		}

		public static Segment ToSegment(this SegmentDto segment)
		{
			var tagConverter = new TagConverter();
			var symbolConverter = new SymbolConverter(tagConverter);
			var segmentDtoConverter = new SegmentDtoConverter(tagConverter, symbolConverter);
			
			return segmentDtoConverter.FromDto(segment);
		}
    }
}
