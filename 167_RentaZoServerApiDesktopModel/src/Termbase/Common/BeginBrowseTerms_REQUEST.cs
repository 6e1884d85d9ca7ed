/*
 * Has the same shape as the DbProps browse request: a termbase Guid plus search parameters.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginBrowseTerms_REQUEST(Guid tbGuid, SearchPatternInTBsParams param)
{
    /// <summary>
    /// Leaves tbGuid empty and param null.
    /// </summary>
    public BeginBrowseTerms_REQUEST() : this(default, null)
    {
    }
}
