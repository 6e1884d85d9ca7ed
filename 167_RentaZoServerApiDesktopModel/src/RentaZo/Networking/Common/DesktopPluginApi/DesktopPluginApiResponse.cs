using RentaZo.Common;

namespace RentaZo.Networking.Common.DesktopPluginApi
{
	/// <summary>
	/// A response of the desktop plug-in API: the result of the call, which a client's Guard checks.
	/// </summary>
	public abstract class DesktopPluginApiResponse
	{
		public ResultInfo Result { get; set; }
	}

	/// <summary>
	/// A response carrying the operation's return value.
	/// </summary>
	public abstract class DesktopPluginApiResponse<T> : DesktopPluginApiResponse
	{
		public T ReturnValue { get; set; }
	}
}
