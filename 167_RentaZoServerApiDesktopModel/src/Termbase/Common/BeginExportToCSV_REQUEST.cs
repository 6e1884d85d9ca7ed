/*
 * Holds the termbase Guid and the options for a CSV export.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginExportToCSV_REQUEST(Guid tbGuid, CSVExportOptions options)
{
    /// <summary>
    /// Gives Guid.Empty and null options.
    /// </summary>
    public BeginExportToCSV_REQUEST() : this(default, null)
    {
    }
}
