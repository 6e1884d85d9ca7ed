/*
 * Combines the fields of DEApproveItem2_REQUEST with the approval flags of DEApproveItem1_REQUEST.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using RentaZo.Termbase.Common;
using System;

public record DEApproveItem3_REQUEST(
    Guid sessionId,
    int itemPos,
    TBEntry entry,
    bool approveEntryLevel,
    string[] approveLanguages)
{
    /// <summary>
    /// Defaults are Guid.Empty, 0, a null entry, false and a null languages array.
    /// </summary>
    public DEApproveItem3_REQUEST() : this(default, 0, null, false, null)
    {
    }
}
