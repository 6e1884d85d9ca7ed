/*
 * Pairs a termbase Guid with CSVExportOptions, the same options type that the CSV export request
 * uses.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginExportToXLSX_REQUEST(Guid tbGuid, CSVExportOptions options)
{
    /// <summary>
    /// Gives Guid.Empty and null options.
    /// </summary>
    public BeginExportToXLSX_REQUEST() : this(default, null)
    {
    }
}
