/*
 * Names an uploaded file and a target termbase by id, with options that govern the CSV import.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginCsvImport_REQUEST(Guid fileUploadId, Guid tbId, CsvImportOptions options)
{
    /// <summary>
    /// Both ids default to Guid.Empty and options to null.
    /// </summary>
    public BeginCsvImport_REQUEST() : this(default, default, null)
    {
    }
}
