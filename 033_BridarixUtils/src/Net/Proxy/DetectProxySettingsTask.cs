using System;
using System.Threading;

namespace Bridarix.Utils.Net.Proxy
{
	/// <summary>
	/// Finds on a background thread the first proxy setting a test request gets through with: a
	/// direct connection, then the system proxy without and with Windows logon. DetectCompleted is
	/// raised on that thread.
	/// </summary>
	public class DetectProxySettingsTask
	{
		private readonly SendTestWebRequestDlgt sendTestWebRequest;

		public event EventHandler<DetectProxySettingsArgs> DetectCompleted;

		public DetectProxySettingsTask(SendTestWebRequestDlgt sendTestWebRequest)
		{
			this.sendTestWebRequest = sendTestWebRequest;
		}

		public void Start()
		{
			new Thread(detect) { IsBackground = true }.Start();
		}

		private void detect()
		{
			ProxySettings[] candidates =
			{
				ProxySettings.CreateNoPoxy(),
				ProxySettings.CreateSystemSettings(ProxyAuthenticationSettings.CreateNoAuth()),
				ProxySettings.CreateSystemSettings(ProxyAuthenticationSettings.CreateIntegratedAuth())
			};
			ProxySettings found = null;
			foreach (var candidate in candidates)
			{
				if (sendTestWebRequest(candidate, out string message))
				{
					found = candidate;
					break;
				}
			}
			DetectCompleted?.Invoke(this, new DetectProxySettingsArgs(found, false));
		}
	}
}
