namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// Supplies the WCF settings; a host replaces Instance with a provider that reads its own
	/// configuration. The default has no config file and no IP filter.
	/// </summary>
	public class WcfConfigProvider
	{
		public static WcfConfigProvider Instance { get; set; } = new WcfConfigProvider();

		public virtual WcfConfig GetWcfConfig()
		{
			return new WcfConfig();
		}
	}
}
