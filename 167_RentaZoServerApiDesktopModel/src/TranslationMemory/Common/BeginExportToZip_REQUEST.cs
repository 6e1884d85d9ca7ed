/*
 * Immutable request record pairing a Guid with the TMExportParams for an export.
 */
using RentaZo.TranslationMemory.Common;
using System;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record BeginExportToZip_REQUEST(Guid tmGuid, TMExportParams exportParams)
{
    /// <summary>
    /// Leaves tmGuid at its default and exportParams null until an object initializer sets them.
    /// </summary>
    public BeginExportToZip_REQUEST() : this(default, null) { }
}
