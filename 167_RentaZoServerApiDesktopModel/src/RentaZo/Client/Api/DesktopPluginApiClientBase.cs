using System;
using RentaZo.DesktopApi.Client;
using RentaZo.Networking.Common.DesktopPluginApi;

namespace RentaZo.Client.Api
{
	/// <summary>
	/// Base of the desktop plug-in API's service clients (HostServerManager, PersistentWorkUnitManager,
	/// RemoteResourceManager): each sends its requests through <see cref="DesktopPluginApiClient"/> and, when
	/// a <see cref="Guard"/> is set, hands it every response before using the response. Written from those
	/// clients' calls.
	/// </summary>
	public abstract class DesktopPluginApiClientBase
	{
		private DesktopPluginApiClient desktopPluginApiClient;

		/// <summary>
		/// The transport the requests go through; set by whoever creates the client.
		/// </summary>
		public DesktopPluginApiClient DesktopPluginApiClient
		{
			get
			{
				if (desktopPluginApiClient == null)
					throw new InvalidOperationException(GetType().Name + " has no DesktopPluginApiClient to send its requests through.");
				return desktopPluginApiClient;
			}
			set { desktopPluginApiClient = value; }
		}

		/// <summary>
		/// Checks a response (e.g. throws when its result is not a success). With none set, responses are
		/// used unchecked.
		/// </summary>
		public Action<DesktopPluginApiResponse> Guard { get; set; }
	}
}
