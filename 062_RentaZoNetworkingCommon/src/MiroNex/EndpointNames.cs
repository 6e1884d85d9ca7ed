/*
 * String constants giving the two endpoint names, so callers share one spelling.
 */
namespace RentaZo.Networking.Common.MiroNex
{
    public static class EndpointNames
    {
        public const string MiroNexServices = "MiroNexServices";
        public const string ServerJobManager = "ServerJobManager";
    }

}
