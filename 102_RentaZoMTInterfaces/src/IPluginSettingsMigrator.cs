/*
 * Reads a plug-in's PluginSettings from files in a given settings directory.
 */
namespace RentaZo.MTInterfaces
{
    public interface IPluginSettingsMigrator
    {
        PluginSettings ReadSettingsFromFile(string pluginSettingsDirectory);
    }
}
