using System;
using System.Linq;
using RentaZo.Networking.Common.ServerProject.Models;

namespace RentaZo.Networking.Common.ServerProject.Converters
{
    /// <summary>
    /// Written from its callers (no part holds it): turns the document configurations for reimport
    /// read from the server's protobuf file back into the response the client works with.
    /// </summary>
    public static class GetDocumentConfigResponseDtoConverterExtensions
    {
        public static GetDocumentConfigResponse ToGetDocumentConfigResponse(this GetDocumentConfigResponseDto dto)
        {
            if (dto.Configs == null && dto.JobID.HasValue)
                return new GetDocumentConfigResponse(dto.JobID.Value);
            return new GetDocumentConfigResponse((dto.Configs ?? new DocumentConfigForReimportDto[0]).Select(ToDocumentConfigForReimport));
        }

        public static DocumentConfigForReimport ToDocumentConfigForReimport(this DocumentConfigForReimportDto dto)
        {
            if (!dto.HasImportMetadata)
                return DocumentConfigForReimport.CreateForNoMetadataAvailable(dto.DocumentGuid);
            return new DocumentConfigForReimport(dto.DocumentGuid, dto.ConfigName, (FilterConfigType)(int)dto.ConfigType.GetValueOrDefault(),
                dto.FilterConfigResouceGuid.GetValueOrDefault(), dto.FilterName, dto.DocConverterConfig);
        }
    }
}
