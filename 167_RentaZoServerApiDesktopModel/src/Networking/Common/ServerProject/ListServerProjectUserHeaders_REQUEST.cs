/*
 * Holds a server project GUID and an include-disabled flag; the parameterless constructor gives
 * Guid.Empty and false.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record ListServerProjectUserHeaders_REQUEST(Guid serverProjectGuid, bool includeDisabled)
    {
        public ListServerProjectUserHeaders_REQUEST() : this(default, false) { }
    }
}
