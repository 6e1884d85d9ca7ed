/*
 * Holds a provider address and an auth ID as strings; the parameterless constructor sets both to
 * null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record ListContentSourceConnections_REQUEST(string providerAddress, string authId)
    {
        public ListContentSourceConnections_REQUEST() : this(null, null) { }
    }
}
