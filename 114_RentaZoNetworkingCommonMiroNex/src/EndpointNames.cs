/*
 * Fixed endpoint name strings; each value equals its constant's name.
 */
namespace RentaZo.Networking.Common.MiroNex
{
	public static class EndpointNames
	{
		public const string MiroNexServices = "MiroNexServices";

		public const string ServerJobManager = "ServerJobManager";
	}
}
