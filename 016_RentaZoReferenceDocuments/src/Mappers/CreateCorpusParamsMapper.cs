/*
 * Converts corpus creation parameters to and from their DTO, with Mapperly supplying the method
 * bodies.
 */
using Riok.Mapperly.Abstractions;

namespace RentaZo.ReferenceDocuments.Mappers
{
    using RentaZo.ReferenceDocuments.Common;
    using RentaZo.Networking.Common.HeavyResources.LiveDocs.Models;

    [Mapper]
    [UseStaticMapper(typeof(CorpusInfoMapper))]
    [UseStaticMapper(typeof(RentaZo.Networking.Common.Security.Mappers.ObjectPermissionDetailsMapper))]
    public static partial class CreateCorpusParamsMapper
    {
        public static partial CreateCorpusParams ToModel(this CreateCorpusParamsDto dto);
        public static partial CreateCorpusParamsDto ToDto(this CreateCorpusParams model);
    }
}
