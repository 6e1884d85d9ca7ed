/*
 * Process-wide registry of MT plug-ins whose single instance is created by the static constructor
 * and reached through Instance. It gives plug-ins an environment built for the current UI
 * language, and it exposes the base plug-in queries through the IMTRegistry interface.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.TranslationEnvironment.MT.Managers.Local {
	public class ClientMTRegistry : MTRegistryBase, IMTRegistry {

		#region Singleton functionality
		private static ClientMTRegistry theInstance;

		public static ClientMTRegistry Instance {
			get { return theInstance; }
		}
		
		private ClientMTRegistry() {}

		static ClientMTRegistry() {
			theInstance = new ClientMTRegistry();
		}
		#endregion

		public override RentaZo.MTInterfaces.IEnvironment GetMTEnvironment() {
			return new MTEnvironment(UserApplicationData.Instance.CurrentUILanguage);
		}

		IEnumerable<IMTPlugin> IMTRegistry.GetPlugins(Func<IMTPlugin, bool> predicate) { return base.GetPlugins(predicate); }
		System.Drawing.Image IMTRegistry.GetPluginIcon(string pluginId) { return base.GetPluginIcon(pluginId); }
	}
}
