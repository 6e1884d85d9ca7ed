namespace Bridarix.Utils.Net.Proxy
{
	/// <summary>
	/// Sends a test request through the given proxy; false with the error message when it fails.
	/// </summary>
	public delegate bool SendTestWebRequestDlgt(ProxySettings proxySettings, out string message);
}
