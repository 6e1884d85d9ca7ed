/*
 * Enumerates MT plugins, optionally filtered through a predicate, and supplies the MT environment
 * and a plugin's icon by id.
 */
using System.Collections.Generic;
using System.Drawing;

using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT.Common
{
	public interface IMTRegistry
	{
		IEnumerable<IMTPlugin> GetPlugins(System.Func<IMTPlugin, bool> predicate = null);
		IEnvironment GetMTEnvironment();
		Image GetPluginIcon(string pluginId);
	}
}
