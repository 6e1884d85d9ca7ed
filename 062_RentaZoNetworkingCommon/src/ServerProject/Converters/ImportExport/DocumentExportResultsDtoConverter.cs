/*
 * Converts document export results between the model and the DTO in both directions.
 * DownloadFileId is kept, and each per-document result is mapped through the overloads below.
 * Exceptions cross as ExceptionInfo, built from the exception on the way out and turned back with
 * ToException on the way in; null stays null.
 */
using System.Linq;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common.ServerProject.Models.ImportExport;

namespace RentaZo.Networking.Common.ServerProject.Converters.ImportExport
{
    public class DocumentExportResultsDtoConverter : WorkUnitConverter<DocumentExportResults, DocumentExportResultsDto>
    {
        #region WorkUnitConverter<DocumentExportResults,DocumentExportResultsDto> interface
        /// <summary>
        /// Select(ToDto) binds to the per-result overload by its parameter type; a null
        /// ExportResults array makes Select throw ArgumentNullException.
        /// </summary>
        public override DocumentExportResultsDto ToDto(DocumentExportResults model) =>
            new DocumentExportResultsDto
            {
                DownloadFileId = model.DownloadFileId,
                ExportResults = model.ExportResults.Select(ToDto).ToArray()
            };

        public override DocumentExportResults ToModel(DocumentExportResultsDto dto) =>
            new DocumentExportResults
            {
                DownloadFileId = dto.DownloadFileId,
                ExportResults = dto.ExportResults.Select(ToModel).ToArray()
            };
        #endregion

        public ServerDocumentExportResultDto ToDto(ServerDocumentExportResult model) =>
            new ServerDocumentExportResultDto
            {
                DocumentGuid = model.DocumentGuid,
                Success = model.Success,
                Exception = model.Exception == null ? null : new Exceptions.ExceptionInfo(model.Exception),
                ExportPath = model.ExportPath,
                Warnings = model.Warnings
            };

        /// <summary>
        /// The two per-result methods must list the same fields, or a missing field is lost on a
        /// round trip; ExportPath and Warnings are assigned as they are.
        /// </summary>
        public ServerDocumentExportResult ToModel(ServerDocumentExportResultDto dto) =>
            new ServerDocumentExportResult
            {
                DocumentGuid = dto.DocumentGuid,
                Success = dto.Success,
                Exception = dto.Exception?.ToException(),
                ExportPath = dto.ExportPath,
                Warnings = dto.Warnings
            };
    }
}
