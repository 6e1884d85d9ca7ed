/*
 * Pairs a termbase Guid with ExportToMultitermOptions, and the parameterless constructor leaves
 * both at their defaults.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server.MultiTermExport;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginExportToMultiTerm_REQUEST(Guid tbGuid, ExportToMultitermOptions options)
{
    public BeginExportToMultiTerm_REQUEST() : this(default, null)
    {
    }
}
