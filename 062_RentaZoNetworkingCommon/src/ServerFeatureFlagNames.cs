/*
 * Names server feature flags as string constants. Unlike the endpoint names, some values differ
 * from their identifiers: PackageDelivery_DisableTMUpdate holds "PackageDeliveryDoNotUpdateTM".
 * The string value, not the constant's name, is the flag's name.
 */
namespace RentaZo.Networking.Common
{
	public class ServerFeatureFlagNames
	{
		public const string PackageDelivery_DisableTMUpdate = "PackageDeliveryDoNotUpdateTM";
		public const string ResourcesApi_SwaggerUIEnabled = "ResourcesApiSwaggerUIEnabled";
		public const string PackageProject_IncludeProjectQTerm = "PackageProjectIncludeQTerm";
		public const string ResetConnectionIsolationLevel = "ResetConnectionIsolationLevel";
		public const string PeriodicLOHCompaction = "PeriodicLOHCompaction";
	}
}
