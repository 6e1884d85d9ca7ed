/*
 * Record carrying a session Guid, search text, start position and TBFindOptions; the parameterless
 * constructor leaves text and options null and the others zero.
 */
using System;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DEIssueNewSearch_REQUEST(Guid sessionId, string text, Int32 startPos, TBFindOptions options)
{
    public DEIssueNewSearch_REQUEST() : this(default, null, 0, null) { }
}
