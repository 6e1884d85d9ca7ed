// Stand-in for Genuine Channels' SecuritySessionAttributes (not served by any registry): only the value
// the program's files use.
namespace Belikov.GenuineChannels.Security
{
	public enum SecuritySessionAttributes
	{
		None
	}
}
