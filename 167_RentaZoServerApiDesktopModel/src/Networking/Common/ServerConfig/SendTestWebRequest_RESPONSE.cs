/*
 * Response record with a boolean RETURN and a message; the empty constructor sets false and null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig
{
    public record SendTestWebRequest_RESPONSE(bool RETURN, string message)
    {
        public SendTestWebRequest_RESPONSE() : this(false, null) { }
    }

}
