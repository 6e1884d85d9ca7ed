namespace RentaZo.Networking.Common.DesktopPluginApi
{
	/// <summary>
	/// A request of the desktop plug-in API, posted by RentaZo.DesktopApi.Client.DesktopPluginApiClient to
	/// its route: "{service}/{operation}", the service being the last part of the request's namespace
	/// (ProjectServer, PersistentWorkUnitManager, RemoteResourceManager) and the operation its type name
	/// without "Request".
	/// </summary>
	public abstract class DesktopPluginApiRequest
	{
		public virtual string GetRoute()
		{
			var type = GetType();
			string ns = type.Namespace ?? string.Empty;
			string service = ns.Substring(ns.LastIndexOf('.') + 1);
			string operation = type.Name.EndsWith("Request") ? type.Name.Substring(0, type.Name.Length - "Request".Length) : type.Name;
			return service + "/" + operation;
		}
	}
}
