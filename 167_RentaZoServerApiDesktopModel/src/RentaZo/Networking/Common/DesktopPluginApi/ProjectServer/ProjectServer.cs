using System;
using RentaZo.DesktopApi.DataModel;

namespace RentaZo.Networking.Common.DesktopPluginApi.ProjectServer
{
	/// <summary>
	/// HostServerManager.CheckOutDocument's request: the document to check out and the user doing it.
	/// </summary>
	public class CheckOutDocumentRequest : DesktopPluginApiRequest
	{
		public Guid documentGuid;
		public string modifiedBy;
	}

	public class CheckOutDocumentResponse : DesktopPluginApiResponse<CheckedOutDocumentVersion>
	{
	}
}
