using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.DesktopPluginApi;
using RentaZo.Networking.Common.ResFx;

namespace RentaZo.DesktopApi.Client
{
	/// <summary>
	/// RemoteResourceManager.GetAllResourcesPage's request: the resources matching Filter, from the
	/// zero-based offset Page, at most PageSize of them.
	/// </summary>
	public class GetAllResourcesPageRequest : DesktopPluginApiRequest
	{
		public BasicResourceFilterInfo Filter { get; set; }

		public int Page { get; set; }

		public int PageSize { get; set; }

		public override string GetRoute()
		{
			return "RemoteResourceManager/GetAllResourcesPage";
		}
	}

	public class GetAllResourcesPageResponse : DesktopPluginApiResponse<RemoteResourceNet>
	{
	}
}
