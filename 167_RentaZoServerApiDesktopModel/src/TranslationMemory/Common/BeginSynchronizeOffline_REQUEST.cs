/*
 * Immutable request record pairing a Guid with BeginSynchronizeOfflineParams.
 */
using System;
using RentaZo.TranslationMemory.Common;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record BeginSynchronizeOffline_REQUEST(Guid tmGuid, BeginSynchronizeOfflineParams param)
{
    /// <summary>
    /// Leaves tmGuid at its default and param null; #nullable disable lets that null pass without
    /// warnings.
    /// </summary>
    public BeginSynchronizeOffline_REQUEST() : this(default, null) { }
}
