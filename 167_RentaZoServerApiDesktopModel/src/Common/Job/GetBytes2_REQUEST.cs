/*
 * Bundles an identifier, a byte count and an offset into one immutable record compared by value.
 */
#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Common.Job;

using RentaZo.Common.ResFx;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

#pragma warning disable 1591

public record GetBytes2_REQUEST(
    Guid id,
    int byteCount,
    long offset)
{
    /// <summary>
    /// Every value starts at its default: an empty Guid and two zeros.
    /// </summary>
    public GetBytes2_REQUEST()
        : this(default(Guid), 0, 0L)
    {
    }
}
#pragma warning restore 1591
