/*
 * Carries a resource type name and a sequence of object names; the parameterless constructor sets
 * both to null, so either may be null.
 */
using System.Collections.Generic;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record ListDefaultServerResources_REQUEST(
        string resourceTypeName,
        IEnumerable<string> objectsNeedSettings)
    {
        public ListDefaultServerResources_REQUEST() : this(null, null) { }
    }
}
