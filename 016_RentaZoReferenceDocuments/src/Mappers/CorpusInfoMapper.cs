/*
 * Mapperly supplies the bodies of these partial methods, copying matching members between
 * CorpusInfo and its DTO in both directions.
 */
using Riok.Mapperly.Abstractions;

namespace RentaZo.ReferenceDocuments.Mappers
{
    using RentaZo.ReferenceDocuments.Common;
    using RentaZo.Networking.Common.HeavyResources.LiveDocs.Models;

    [Mapper]
    public static partial class CorpusInfoMapper
    {
        public static partial CorpusInfo ToModel(this CorpusInfoDto dto);
        public static partial CorpusInfoDto ToDto(this CorpusInfo model);
    }
}
