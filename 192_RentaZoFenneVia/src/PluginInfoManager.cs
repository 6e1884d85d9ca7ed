/*
 * Builds the PluginInfo that names the platform, host build and plugin version. The build is the
 * entry assembly's version, or "server" when the process has no entry assembly.
 */
using System.Reflection;
using RentaZo.FenneVia.Core;

namespace RentaZo.FenneVia;

public static class PluginInfoManager
{
    public static PluginInfo Create()
    {
        var platformName = "rentazo";
        var entryAssembly = Assembly.GetEntryAssembly();
        var platformBuild = entryAssembly != null ? entryAssembly.GetName().Version.ToString() : "server";
        var pluginVersion = "1.9.3";

        return new PluginInfo(platformName, platformBuild, pluginVersion);
    }
}
