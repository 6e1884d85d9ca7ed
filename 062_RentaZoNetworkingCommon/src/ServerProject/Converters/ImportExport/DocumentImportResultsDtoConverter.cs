/*
 * Converts document import results between the work-unit model and its DTO in both directions. The
 * outer ToDto and ToModel overrides map the result array item by item through the per-result
 * overloads below. Those overloads rebuild the nested import report and turn exceptions into
 * ExceptionInfo and back.
 */
using System.Linq;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common.ServerProject.Models.ImportExport;
using RentaZo.Networking.Common.ServerProject.Models.DocumentImport;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.Converters.ImportExport
{
    public class DocumentImportResultsDtoConverter : WorkUnitConverter<DocumentImportResults, DocumentImportResultsDto>
    {
        #region WorkUnitConverter<DocumentImportResults, DocumentImportResultsDto> interface
        /// <summary>
        /// Select(ToDto) binds to the per-result overload by its parameter type; a null
        /// ImportResults array makes Select throw ArgumentNullException.
        /// </summary>
        public override DocumentImportResultsDto ToDto(DocumentImportResults model)
        {
            return new DocumentImportResultsDto
            {
                ImportResults = model.ImportResults.Select(ToDto).ToArray()
            };
        }

        public override DocumentImportResults ToModel(DocumentImportResultsDto dto)
        {
            return new DocumentImportResults
            {
                ImportResults = dto.ImportResults.Select(ToModel).ToArray()
            };
        }
        #endregion

        /// <summary>
        /// A null Exception and a null ImportReport stay null; a non-null ImportReport is rebuilt
        /// as a new ImportReportDto with its Error converted. Action is cast by numeric value, so
        /// DocumentImportActionDto and DocumentImportParams.Action must keep the same underlying
        /// values, and a value with no match in the target enum passes through unchecked.
        /// </summary>
        public ServerDocumentImportResultDto ToDto(ServerDocumentImportResult model) =>
            new ServerDocumentImportResultDto
            {
                SourceFile = model.SourceFile,
                Action = (DocumentImportActionDto)model.Action,
                Success = model.Success,
                Exception = model.Exception == null ? null : new Exceptions.ExceptionInfo(model.Exception),
                ImportReport = model.ImportReport == null
                    ? null
                    : new ImportReportDto
                    {
                        SourceFile = model.ImportReport.SourceFile,
                        Error = model.ImportReport.Error == null ? null : new Exceptions.ExceptionInfo(model.ImportReport.Error),
                        WrongSourceLanguage = model.ImportReport.WrongSourceLanguage,
                    },
                LanguageIndependentGroupId = model.LanguageIndependentGroupId,
                MultiDocGroupId = model.MultiDocGroupId,
                TargetLangGuidMapping = model.TargetLangGuidMapping,
            };

        /// <summary>
        /// This mirrors the DTO mapping, with ExceptionInfo values turned back into exceptions
        /// through ToException. Any field added to one direction must also be added to the other.
        /// </summary>
        public ServerDocumentImportResult ToModel(ServerDocumentImportResultDto dto) =>
            new ServerDocumentImportResult
            {
                SourceFile = dto.SourceFile,
                Action = (DocumentImportParams.Action)dto.Action,
                Success = dto.Success,
                Exception = dto.Exception?.ToException(),
                ImportReport = dto.ImportReport == null
                    ? null
                    : new ImportReport
                    {
                        SourceFile = dto.ImportReport.SourceFile,
                        Error = dto.ImportReport.Error?.ToException(),
                        WrongSourceLanguage = dto.ImportReport.WrongSourceLanguage,
                    },
                LanguageIndependentGroupId = dto.LanguageIndependentGroupId,
                MultiDocGroupId = dto.MultiDocGroupId,
                TargetLangGuidMapping = dto.TargetLangGuidMapping,
            };
    }
}
