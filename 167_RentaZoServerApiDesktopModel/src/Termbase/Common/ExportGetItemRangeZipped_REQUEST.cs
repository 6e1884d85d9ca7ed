/*
 * Bundles a session id, a start position and a count into one immutable request value that records
 * compare by value.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record ExportGetItemRangeZipped_REQUEST(System.Guid sessionId, int startItemPos, int count)
    {
        public ExportGetItemRangeZipped_REQUEST() : this(default(System.Guid), 0, 0)
        {
        }
    }
}
