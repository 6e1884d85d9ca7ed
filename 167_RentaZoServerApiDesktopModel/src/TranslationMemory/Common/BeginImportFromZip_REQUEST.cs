/*
 * Immutable request record carrying two Guids and the TMImportParams for an import.
 */
using System;
using RentaZo.TranslationMemory.Common;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record BeginImportFromZip_REQUEST(Guid tmGuid, Guid uploadedFileGuid, TMImportParams importSettings)
{
    /// <summary>
    /// Both Guids start at their default and importSettings is null until an initializer sets them.
    /// </summary>
    public BeginImportFromZip_REQUEST() : this(default, default, null) { }
}
