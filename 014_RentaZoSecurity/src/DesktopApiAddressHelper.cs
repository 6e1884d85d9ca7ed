using RentaZo.Common.WCFCommunication;
using System;
using System.Linq;

namespace RentaZo.Security
{
	/// <summary>Helpers related to the memoqdesktopapi path</summary>
	public static class DesktopApiAddressHelper
	{
		private const string apiPath = "memoqdesktopapi";

		private const int ControllerOffsetFromApiPath = 1;

		private const int ActionOffsetFromApiPath = 2;

		private const int RequiredSegmentsAfterApiPath = 2;

		/// <summary>
		/// Returns the controller name and the action name from the url as a two-part string separated with a slash.
		/// </summary>
		/// <returns>
		/// "ClientLogin/TryLogin"
		/// or string.Empty if the URL does not match the API pattern (memoqdesktopapi/xxx/yyy).
		/// </returns>
		public static string GetControllerAndAction(Uri serverUri)
		{
			if (serverUri == null)
				return string.Empty;

			var urlListAsString = serverUri.Segments
				.Select(s => s.Trim('/'))
				.Where(s => !string.IsNullOrEmpty(s))
				.ToList();

			var apiPathIndex = urlListAsString.FindIndex(s => string.Equals(s, apiPath, StringComparison.OrdinalIgnoreCase));

			if (apiPathIndex == -1 || ((apiPathIndex + RequiredSegmentsAfterApiPath) >= urlListAsString.Count))
			{
				return string.Empty;
			}

			var controllerName = urlListAsString[apiPathIndex + ControllerOffsetFromApiPath];
			var actionName = urlListAsString[apiPathIndex + ActionOffsetFromApiPath];

			return controllerName + "/" + actionName;
		}

		/// <summary>
		/// Returns the instance ID from a full URI: Host/InstanceId/memoqdesktopapi/Controller/Action => InstanceId
		/// </summary>
		/// <returns>The instance ID from a valid server memoqdesktopapi URL or string.Empty.</returns>
		public static string GetInstanceIdFromDesktopApiUri(Uri serverUri)
		{
			if (serverUri == null)
				return string.Empty;

			var urlListAsString = serverUri.Segments
				.Select(s => s.Trim('/'))
				.Where(s => !string.IsNullOrEmpty(s))
				.ToList();

			var apiPathIndex = urlListAsString.FindIndex(s => string.Equals(s, apiPath, StringComparison.OrdinalIgnoreCase));

			if (apiPathIndex <= 0)
			{
				// Either not found or the index is 0, there is no instance ID part.
				return string.Empty;
			}

			var partsInBetween = urlListAsString.Take(apiPathIndex);

			return string.Join("/", partsInBetween);
		}

		/// <summary>Build a ServerInfoKey from the server URI (useful as a key into the ServerInfoDictionary)</summary>
		/// <param name="serverUri"></param>
		/// <param name="host">Out</param>
		/// <param name="instanceId">Out</param>
		/// <returns>The full address we used for the key minus http(s) and minus :1234</returns>
		public static string GetHostAndInstanceIdWithoutPort(Uri serverUri, out string host, out string instanceId)
		{
			if (serverUri == null)
			{
				host = string.Empty;
				instanceId = string.Empty;
				return string.Empty;
			}

			host = serverUri.Host;

			instanceId = GetInstanceIdFromDesktopApiUri(serverUri);

			// remove port number -> this is our server info key

			if (!string.IsNullOrEmpty(instanceId))
			{
				int colonPos = instanceId.LastIndexOf(':');
				int portNum;
				if (colonPos > 0 && int.TryParse(instanceId.Substring(colonPos + 1), out portNum))
				{
					instanceId = instanceId.Substring(0, colonPos);
				}
			}

			var serverInfoKey = !string.IsNullOrEmpty(instanceId) ? (host + "/" + instanceId) : host;

			return serverInfoKey;
		}

		/// <summary>
		/// Split a URL into protocol prefix, host, instanceId and port.
		/// </summary>
		public static void GetServerInstanceUrlParts(string instanceUrl, out string host, out int port, out string instanceId, out string protocolPrefix)
		{
			ClientAddressHelper.GetServerInstanceUrlParts(instanceUrl, out host, out port, out instanceId, out protocolPrefix);
		}
	}
}
