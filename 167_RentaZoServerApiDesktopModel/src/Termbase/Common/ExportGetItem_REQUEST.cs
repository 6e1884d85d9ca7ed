/*
 * Holds a session id and one item position; as a positional record, both become init-only
 * properties.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record ExportGetItem_REQUEST(System.Guid sessionId, int itemPos)
    {
        public ExportGetItem_REQUEST() : this(default(System.Guid), 0)
        {
        }
    }
}
