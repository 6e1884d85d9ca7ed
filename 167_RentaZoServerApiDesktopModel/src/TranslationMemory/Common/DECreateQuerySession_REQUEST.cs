/*
 * Immutable request record holding an edit session Guid and one unsigned 64-bit value.
 */
using System;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record DECreateQuerySession_REQUEST(Guid editSessionId, ulong roleMaskNPenalties)
{
    /// <summary>
    /// roleMaskNPenalties starts at zero; the 0ul literal is already typed as ulong.
    /// </summary>
    public DECreateQuerySession_REQUEST() : this(default, 0ul) { }
}
