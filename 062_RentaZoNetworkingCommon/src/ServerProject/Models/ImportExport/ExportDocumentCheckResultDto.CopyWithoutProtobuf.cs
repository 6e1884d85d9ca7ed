/*
 * Export check counts filled and read by ExportDocumentCheckResultDtoConverter; any count that is
 * never set stays zero.
 */
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
    public class ExportDocumentCheckResultDto : WorkUnitResultDto
    {
        public int Errors { get; set; }
        public int Warnings { get; set; }
        public int Unconfirmed { get; set; }
        public int Empty { get; set; }
    }
}
