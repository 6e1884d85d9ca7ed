/*
 * Pairs a server project GUID with a string project ID; the parameterless constructor gives
 * Guid.Empty and a null ID.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record LinkProjectToQuote_REQUEST(Guid serverProjectGuid, string projectId)
    {
        public LinkProjectToQuote_REQUEST() : this(default, null) { }
    }
}
