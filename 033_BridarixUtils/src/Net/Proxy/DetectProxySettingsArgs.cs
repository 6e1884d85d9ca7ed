using System;

namespace Bridarix.Utils.Net.Proxy
{
	/// <summary>
	/// Outcome of a proxy detection: the settings that worked, or null when none did.
	/// </summary>
	public class DetectProxySettingsArgs : EventArgs
	{
		public readonly ProxySettings ProxySettings;
		public readonly bool Cancelled;

		public DetectProxySettingsArgs(ProxySettings proxySettings, bool cancelled)
		{
			ProxySettings = proxySettings;
			Cancelled = cancelled;
		}
	}
}
