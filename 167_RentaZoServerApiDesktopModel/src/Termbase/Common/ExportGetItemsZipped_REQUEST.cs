/*
 * Holds a session id and an array of item positions; record equality compares the array by
 * reference, not by its contents.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record ExportGetItemsZipped_REQUEST(System.Guid sessionId, int[] itemPos)
    {
        public ExportGetItemsZipped_REQUEST() : this(default(System.Guid), null)
        {
        }
    }
}
