// Stand-in for Genuine Channels' HostInformation (not served by any registry): only the member the
// program's files call.
namespace Belikov.GenuineChannels.TransportContext
{
	/// <summary>A host a channel has been asked to reach.</summary>
	public class HostInformation
	{
		internal HostInformation(string url)
		{
			Url = url;
		}

		/// <summary>The host URL ("gtcp://host:port").</summary>
		public string Url { get; private set; }
	}
}
