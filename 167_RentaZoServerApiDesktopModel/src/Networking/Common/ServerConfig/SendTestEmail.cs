/*
 * Request and response records for a test email: the request carries a recipient and an
 * ELMSettingsInfo, and the response a boolean RETURN and a message.
 */
using RentaZo.Networking.Common.ELMAdmin;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig
{
    public record SendTestEmail_REQUEST(string recipient, ELMSettingsInfo stgs)
    {
        public SendTestEmail_REQUEST() : this(null, null) { }
    }

    public record SendTestEmail_RESPONSE(bool RETURN, string message)
    {
        /// <summary>
        /// With no arguments, RETURN is false and message is null.
        /// </summary>
        public SendTestEmail_RESPONSE() : this(false, null) { }
    }

}
