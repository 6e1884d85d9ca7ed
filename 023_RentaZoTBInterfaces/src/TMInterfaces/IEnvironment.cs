namespace RentaZo.TMInterfaces
{
	/// <summary>The host's services for a TM plug-in.</summary>
	public interface IEnvironment
	{
		string UILang { get; }

		/// <summary>Called when something may turn the plug-in's availability on or off.</summary>
		void PluginAvailabilityChanged();
	}
}
