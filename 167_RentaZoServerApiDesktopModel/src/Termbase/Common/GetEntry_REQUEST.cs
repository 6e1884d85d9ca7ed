/*
 * Requests one entry through a termbase Guid and entry parameters; the empty constructor leaves
 * the parameters null.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record GetEntry_REQUEST(System.Guid tbGuid, RentaZo.Termbase.Common.Server.GetEntryParams param)
    {
        public GetEntry_REQUEST() : this(default(System.Guid), null)
        {
        }
    }
}
