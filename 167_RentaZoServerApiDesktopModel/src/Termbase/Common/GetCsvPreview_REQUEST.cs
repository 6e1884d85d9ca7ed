/*
 * Couples an uploaded file's Guid with preview parameters in one immutable request value.
 */
using RentaZo.Termbase.Common.Server.CsvImport;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record GetCsvPreview_REQUEST(System.Guid fileUploadId, RentaZo.Termbase.Common.Server.CsvImport.PreviewParams param)
    {
        public GetCsvPreview_REQUEST() : this(default(System.Guid), null)
        {
        }
    }
}
