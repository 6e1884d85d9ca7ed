/*
 * Pairs a sessionId with a TBEntry; the parameterless constructor sets Guid.Empty and a null
 * entry.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using RentaZo.Termbase.Common;
using System;

public record DEAddItem_REQUEST(
    Guid sessionId,
    TBEntry entry)
{
    public DEAddItem_REQUEST() : this(default, null)
    {
    }
}
