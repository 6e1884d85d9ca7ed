/*
 * Names MiroNex feature flags as string constants.
 */
namespace RentaZo.Networking.Common.MiroNex
{
	public class MiroNexFeatureFlagNames
	{
		public const string WebNextApi_SwaggerUIEnabled = "WebNextApiSwaggerUIEnabled";
	}
}
