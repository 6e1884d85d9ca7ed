using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.ResFx;

namespace RentaZo.Networking.Common.DesktopPluginApi.RemoteResourceManager
{
	/// <summary>
	/// The requests and responses of RentaZo.Client.Api.RemoteResourceManager: the interfaces of the
	/// remote managers (their type names), and the resources matching a filter.
	/// </summary>
	public class GetRemoteManagerInterfacesRequest : DesktopPluginApiRequest
	{
	}

	public class GetRemoteManagerInterfacesResponse : DesktopPluginApiResponse<RemoteManagerInterfaceNet[]>
	{
	}

	public class GetAllResourcesRequest : DesktopPluginApiRequest
	{
		public BasicResourceFilterInfo filter;
	}

	public class GetAllResourcesResponse : DesktopPluginApiResponse<RemoteResourceNet>
	{
	}
}
