/*
 * Pairs a termbase Guid with search parameters, and being a record it compares by value across
 * both members.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginBrowseTermsWithDbProps_REQUEST(Guid tbGuid, SearchPatternInTBsParams param)
{
    /// <summary>
    /// Leaves tbGuid as Guid.Empty and param null.
    /// </summary>
    public BeginBrowseTermsWithDbProps_REQUEST() : this(default, null)
    {
    }
}
