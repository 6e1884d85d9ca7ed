/*
 * Pairs a termbase Guid with TBX export parameters, which are exposed under the property name
 * options.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginExportToTBX_REQUEST(Guid tbGuid, BeginExportToTBXParams options)
{
    public BeginExportToTBX_REQUEST() : this(default, null)
    {
    }
}
