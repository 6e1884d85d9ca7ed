/*
 * Converts lookup DTOs received from the server into the client-side result types.
 * ToServerMuseLookupResult maps each nested group of hit DTOs through ToMuseHit and wraps each
 * exception entry in a MuseLookupException.
 */
namespace RentaZo.Muse.GUI.Converters
{
    using RentaZo.CoreStructures;
    using RentaZo.Muse.Common;
    using RentaZo.Muse.Common.Server;
    using RentaZo.Networking.Common.HeavyResources.Muse;
    using System.Linq;

    public static class MuseLookupDtoConverterExtensions
    {
        public static ServerMuseLookupResult ToServerMuseLookupResult(this ServerMuseLookupResultDto dto)
        {
            // Builds a jagged array with one inner array per group. A null Hits gives a null outer
            // array, and a group whose own Hits is null gives a null inner entry rather than an
            // empty one.
            var museHit = dto.Hits?.Select(x => x.Hits?.Select(y => y.ToMuseHit()).ToArray()).ToArray();
            var exceptions = dto.ExceptionInfos?
                .Select(e => new MuseLookupException(e.Message, e.GetType().ToString()))
                .ToArray();
            
            return new ServerMuseLookupResult(museHit, exceptions);
        }

        public static MuseHit ToMuseHit(this MuseHitDto dto)
        {
            // Only the start position is wrapped in a CharIndex; the length is passed on as a
            // plain value.
            return new MuseHit(
                dto.GeneratingText,
                dto.TranslationHint,
                dto.Score,
                dto.Support,
                new CharIndex(dto.StartPosInSegment),
                dto.LengthInSegment);
        }
    }
}
