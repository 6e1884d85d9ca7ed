using System;
using System.Threading.Tasks;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.DesktopPluginApi;

namespace RentaZo.DesktopApi.Client
{
	/// <summary>
	/// Transport of the desktop plug-in API clients (RentaZo.Client.Api's DesktopPluginApiClientBase): posts
	/// each request over HTTP with the given 186 API client (whose named HttpClient carries the API's base
	/// address and whose serializer gives the wire format) to the request's route, and reads the typed
	/// response. Written from the calls of HostServerManager, PersistentWorkUnitManager and
	/// RemoteResourceManager.
	/// </summary>
	public class DesktopPluginApiClient
	{
		private readonly IApiClient apiClient;

		public DesktopPluginApiClient(IApiClient apiClient, string userName)
		{
			if (apiClient == null) throw new ArgumentNullException(nameof(apiClient));
			this.apiClient = apiClient;
			UserName = userName;
		}

		/// <summary>
		/// The user of the plug-in client, sent where a request names who does it (e.g. a checkout).
		/// </summary>
		public string UserName { get; }

		public Task<TResponse> SendRequestAsync<TResponse>(DesktopPluginApiRequest request)
			where TResponse : DesktopPluginApiResponse
		{
			if (request == null) throw new ArgumentNullException(nameof(request));
			return apiClient.PostAsync<TResponse>(request.GetRoute(), request);
		}
	}
}
