/*
 * Import result shape filled and read by DocumentImportResultsDtoConverter; it holds only the
 * per-result entries.
 */
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
    public class DocumentImportResultsDto : WorkUnitResultDto
    {
        public ServerDocumentImportResultDto[] ImportResults { get; set; }
    }
}
