/*
 * Converts export check counts between the model and the DTO; both directions copy the same four
 * counts field by field, with no checks on their values.
 */
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common.ServerProject.Models.ImportExport;

namespace RentaZo.Networking.Common.ServerProject.Converters.ImportExport
{    
    public class ExportDocumentCheckResultDtoConverter : WorkUnitConverter<ExportDocumentCheckResult, ExportDocumentCheckResultDto>
    {
        #region WorkUnitConverter<ExportDocumentCheckResult,ExportDocumentCheckResultDto> interface
        /// <summary>
        /// Any count added to ExportDocumentCheckResultDto must be added to both methods here, or
        /// it comes back as zero after a round trip.
        /// </summary>
        public override ExportDocumentCheckResultDto ToDto(ExportDocumentCheckResult model) =>
            new ExportDocumentCheckResultDto
            {
                Errors = model.Errors,
                Warnings = model.Warnings,
                Unconfirmed = model.Unconfirmed,
                Empty = model.Empty
            };

        public override ExportDocumentCheckResult ToModel(ExportDocumentCheckResultDto dto) =>
            new ExportDocumentCheckResult
            {
                Errors = dto.Errors,
                Warnings = dto.Warnings,
                Unconfirmed = dto.Unconfirmed,
                Empty = dto.Empty
            };
        #endregion
    }
}
