/*
 * Export result shape filled and read by DocumentExportResultsDtoConverter: a download file id
 * plus the per-document entries.
 */
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
    public class DocumentExportResultsDto : WorkUnitResultDto
    {
        public System.Guid DownloadFileId { get; set; }
        public ServerDocumentExportResultDto[] ExportResults { get; set; }
    }
}
