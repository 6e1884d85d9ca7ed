/*
 * Maps document info models to DTOs and back by switching on the runtime type. There is one arm
 * for a translation document info and one for a division for scope operations. A division is
 * converted by converting its document part and its division part separately, then pairing the
 * results. Any other type reaches the discard arm and throws ArgumentOutOfRangeException.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Networking.Common.ServerProject.Models.DocumentInfo;

namespace RentaZo.Networking.Common.ServerProject.Converters
{
    public static class DocumentInfoDtoConverterExtensions
    {
        public static Models.DocumentInfo.DocumentInfoBaseDto ToDto(this IDocumentInfo model)
        {
            // Type patterns do not match null, so a null model also falls to the discard arm and
            // throws rather than returning null.
            return model switch
            {
                ServerProjectTranslationDocInfo2 serverProjectTranslationDocInfo2 =>
                    serverProjectTranslationDocInfo2.ToDto(),
                DivisionForScopeOperations divisionForScopeOperations => divisionForScopeOperations.ToDto(),
                _ => throw new ArgumentOutOfRangeException(nameof(model))
            };
        }

        public static IDocumentInfo ToModel(this Models.DocumentInfo.DocumentInfoBaseDto dto)
        {
            return dto switch
            {
                ServerProjectTranslationDocInfoDto serverProjectTranslationDocInfoDto =>
                    serverProjectTranslationDocInfoDto.ToServerProjectTranslationDocInfo2(),
                DivisionForScopeOperationsDto divisionForScopeOperationsDto => divisionForScopeOperationsDto.ToModel(),
                _ => throw new ArgumentOutOfRangeException(nameof(dto))
            };
        }

        public static DivisionForScopeOperationsDto ToDto(this DivisionForScopeOperations model)
        {
            return new DivisionForScopeOperationsDto()
            {
                DocumentInfo = model.DocumentInfo.ToDto(),
                DivisionInfo = model.DivisionInfo.ToDto()
            };
        }

        public static DivisionForScopeOperations ToModel(this DivisionForScopeOperationsDto dto)
        {
            // The constructor takes the document info first and the division info second.
            return new DivisionForScopeOperations(dto.DocumentInfo.ToServerProjectTranslationDocInfo2(),
                dto.DivisionInfo.ToDocDivisionInfo2());
        }
    }
}
