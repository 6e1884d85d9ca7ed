/*
 * Filters a list of plugin names down to those in an approved list and logs an informational
 * message when any name is left out.
 */
namespace RentaZo.Networking.Common.Plugins
{
	using System;
	using System.Collections.Generic;
	using RentaZo.Common.Framework.Modules;

    public class UnsignedPluginApprove : IUnsignedPluginsApprove
	{
		private List<string> loadableUnsignedPluginsNames;

		public UnsignedPluginApprove(List<string> loadableUnsignedPluginsNames)
		{
			this.loadableUnsignedPluginsNames = loadableUnsignedPluginsNames;
		}

		/// <summary>
		/// Returns the given names that appear in the approved list, in their input order. When the
		/// approved list is null or empty, the result is empty. For example, names {a, b} with
		/// approved {a} return {a}, and the message is logged because 2 differs from 1.
		/// </summary>
		public IEnumerable<string> GetAllowedUnsignedPlugins(string[] names)
		{
			var allowedUnsignedPlugins = new List<string>();
			if (this.loadableUnsignedPluginsNames != null && this.loadableUnsignedPluginsNames.Count > 0)
			{
				foreach (var name in names)
				{
					if (this.loadableUnsignedPluginsNames.Contains(name))
					{
						allowedUnsignedPlugins.Add(name);
					}
				}
			}

			if (names.Length != allowedUnsignedPlugins.Count)
			{
				Bridarix.Utils.Log.WriteInfo("rentaZo Server has detected one or more unsigned MT plugins. To allow running unsigned MT plugins, stop rentaZo server, add the name of the .dll plugin file (without the file extension) to UserApprovedUnsignedMTplugins.xml in the %programdata%\\RentaZo Server folder, and restart rentaZo server.");
			}

			return allowedUnsignedPlugins;
		}
	}
}
