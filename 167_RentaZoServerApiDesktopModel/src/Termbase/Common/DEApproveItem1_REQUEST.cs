/*
 * Carries a sessionId, an itemPos, an approveEntryLevel flag and an approveLanguages array.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using System;

public record DEApproveItem1_REQUEST(
    Guid sessionId, 
    int itemPos,
    bool approveEntryLevel,
    string[] approveLanguages)
{
    /// <summary>
    /// Defaults are Guid.Empty, position 0, false and a null array.
    /// </summary>
    public DEApproveItem1_REQUEST() : this(default, 0, false, null)
    {
    }
}
