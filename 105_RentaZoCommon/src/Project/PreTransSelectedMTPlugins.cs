/*
 * Records which machine-translation plugins, identified by string IDs, are selected for which
 * target language in pre-translation. The pairs are kept as a serializable array. Unlike the AIQE
 * selection, Plugins has a public setter.
 */
using System;

namespace RentaZo.Common.Project
{
	[Serializable]
	public class PreTransSelectedMTPlugins
	{
		public const string DBKey = "PreTransSelectedMTPlugins";

		public PreTransSelectedMTPlugins()
		{ }

		public PreTransSelectedMTPlugins(MTPluginLanguagePair[] plugins)
		{
			Plugins = plugins;
		}
		public MTPluginLanguagePair[] Plugins { get; set; }
	}

	[Serializable]
	public class MTPluginLanguagePair
	{
		public MTPluginLanguagePair()
		{
		}

		public MTPluginLanguagePair(string pluginId, string targetLangCode)
		{
			PluginId = pluginId;
			TargetLangCode = targetLangCode;
		}

		public string PluginId { get; set; }

		public string TargetLangCode { get; set; }
	}
}
