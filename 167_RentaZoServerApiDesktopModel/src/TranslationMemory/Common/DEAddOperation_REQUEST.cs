/*
 * Immutable request record holding an edit session Guid and one operation as raw bytes.
 */
using System;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record DEAddOperation_REQUEST(Guid editSessionId, byte[] tmOperationBytes)
{
    /// <summary>
    /// tmOperationBytes is null and editSessionId at its default until an initializer sets them.
    /// </summary>
    public DEAddOperation_REQUEST() : this(default, null) { }
}
