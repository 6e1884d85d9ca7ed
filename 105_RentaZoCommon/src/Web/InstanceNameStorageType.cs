namespace RentaZo.Common.Web
{
	/// <summary>
	/// Where a web application's instance (tenant) name is stored.
	/// </summary>
	public enum InstanceNameStorageType
	{
		WebConfig,
		AppSettingsJson
	}
}
