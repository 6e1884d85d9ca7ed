/*
 * Immutable request record naming a source Guid and carrying its parameters as raw bytes.
 */
using System;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record CloneTM_REQUEST(Guid tmToCloneGuid, byte[] cloneParamsBytes)
{
    /// <summary>
    /// cloneParamsBytes starts null here; record equality compares the array by reference, not by
    /// content.
    /// </summary>
    public CloneTM_REQUEST() : this(default, null) { }
}
