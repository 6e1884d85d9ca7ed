/*
 * Converts a document import result and its per-file reports between the model and DTO shapes, in
 * both directions. The result-level ToDto and ToModel call the report-level overloads of the same
 * name for each report; the argument type of the method group passed to Select picks which
 * overload runs. The GUID and attached-LQA-model flag are copied unchanged, and only the report
 * errors change form.
 */
using System.Linq;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.Models.DocumentImport;

namespace RentaZo.Networking.Common.ServerProject.Converters
{
    public class DocumentImportResultDtoConverter : WorkUnitConverter<DocumentImportResult, DocumentImportResultDto>
    {
        public override DocumentImportResultDto ToDto(DocumentImportResult model)
        {
            return new DocumentImportResultDto()
            {
                Reports = model.Reports?.Select(ToDto).ToArray(),
                DocumentsAttachedNewLqaModel = model.DocumentsAttachedNewLQAModel,
                ServerProjectGuid = model.ServerProjectGuid
            };
        }

        public override DocumentImportResult ToModel(DocumentImportResultDto dto)
        {
            return new DocumentImportResult()
            {
                Reports = dto.Reports?.Select(ToModel).ToArray(),
                DocumentsAttachedNewLQAModel = dto.DocumentsAttachedNewLqaModel,
                ServerProjectGuid = dto.ServerProjectGuid
            };
        }

        public ImportReportDto ToDto(RentaZo.Common.ImportReport model)
        {
            return new ImportReportDto()
            {
                SourceFile = model.SourceFile,
                Error = model.Error != null ? new ExceptionInfo(model.Error) : null,
                WrongSourceLanguage = model.WrongSourceLanguage
            };
        }

        public RentaZo.Common.ImportReport ToModel(ImportReportDto dto)
        {
            return new RentaZo.Common.ImportReport()
            {
                SourceFile = dto.SourceFile,
                Error = dto.Error != null ? new System.Exception(dto.Error.Message) : null,
                WrongSourceLanguage = dto.WrongSourceLanguage
            };
        }
    }
}
