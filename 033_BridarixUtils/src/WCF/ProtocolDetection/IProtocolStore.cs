namespace Bridarix.Utils.WCF.ProtocolDetection
{
	/// <summary>
	/// Remembers the protocol detected for each server URL; null when none is known.
	/// </summary>
	public interface IProtocolStore
	{
		ProtocolInfo GetProtocolInfo(string serverUrl);

		void SetProtocolInfo(string serverUrl, ProtocolInfo protocolInfo);
	}
}
