using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// Services provided by RentaZo to the Plugin.
	/// </summary>
	public interface IEnvironment
	{
		/// <summary>
		/// Two letter code of current UI language of rentaZo.
		/// </summary>
		string UILang { get; }

		/// <summary>
		/// Parse a segment from a TMX string.
		/// </summary>
		Segment ParseTMXSeg(string str);

		/// <summary>
		/// Convert a segment into a TMX string.
		/// </summary>
		string WriteTMXSeg(Segment seg);

		/// <summary>
		/// The plugin calls this method when it changes its availability, typically because its login status
		/// has changed
		/// </summary>
		void PluginAvailabilityChanged();
		
		/// <summary>
		/// Returns a localized string defined in the plugin resources. Call this to retrieve translations of
		/// all strings displayed by the plugin.
		/// </summary>
		string GetResourceString(string pluginId, string key);
	}
}
