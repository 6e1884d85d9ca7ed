/*
 * Converts an ExtendedDocumentInfo to its protobuf DTO and back by handing each part (static and
 * dynamic info, status counts, comments, document version) to that part's own converter extension.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.Converters;
using RentaZo.Networking.Common.Model.VersionInfo.Converters;
using RentaZo.Translation.Versioning.Models;

namespace RentaZo.Translation.Versioning.Converters
{
    public static class ExtendedDocumentInfoDtoConverterExtensions
    {
        public static ExtendedDocumentInfoDto ToDto(this ExtendedDocumentInfo model)
        {
            return new ExtendedDocumentInfoDto
            {
                StaticInfo = model.StaticInfo.ToDto(),
                DynamicInfo = model.DynamicInfo.ToDto(),
                StatusCounts = model.StatusCounts.ToDto(),
                Comments = model.Comments.ToDto(),
                DocVersion = model.DocVersion.ToDto()
            };
        }

        public static ExtendedDocumentInfo ToModel(this ExtendedDocumentInfoDto dto)
        {
            // The DocumentInfo is rebuilt with null image info and null analyzed size because the
            // DTO carries neither, so a round trip through the DTO loses both.
            return new ExtendedDocumentInfo(
                new DocumentInfo(
                    dto.StaticInfo.ToDocumentStaticInfo(),
                    dto.DynamicInfo.ToDocumentDynamicInfo(),
                    dto.StatusCounts.ToSegmentCounts(),
                    dto.Comments.ToDocumentComments(),
                    (ImageDocumentInfo)null,
                    (DocumentAnalyzedSize)null
                ),
                dto.DocVersion.ToModel()
            );
        }
    }
}
