/*
 * Declares a contract reporting whether a plugin is configured, and reading or setting whether it
 * is enabled.
 */
namespace RentaZo.Addins.Common.Framework
{
	public interface IModuleEx
	{
		bool PluginConfigured { get; }
		bool PluginEnabled { get; set; }
	}
}
