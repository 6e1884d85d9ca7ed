/*
 * Fetches the server's plug-in list and plug-in assemblies by running jobs under a delayed
 * progress form owned by the constructing thread's parent form. Downloaded bytes are cached per
 * plug-in id for the life of the loader.
 */
using System.Collections.Generic;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.Plugins;
using RentaZo.Networking.Common.ServerConfig;
using Bridarix.Utils;
using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.MT.Plugins {
	public class PluginLoader {
		private readonly IServerMainConfigManager mainConfigManager;
		private readonly IParentForm owner;

		private Dictionary<string, byte[]> pluginCache = new Dictionary<string, byte[]>();

		public PluginLoader(string serverAddress) {
			this.mainConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverAddress);
			this.owner = ThreadParentFormHelper.CurrentThreadsParentForm;
		}

		public Plugin[] ListPlugins() {
			PluginListingJob job = new PluginListingJob(mainConfigManager);
			ClientJobExecuter.ExecuteWithDelayedProgressForm(job, owner);
			// A cancelled listing yields an empty array, not null.
			if (job.JobInfo.IsCancelled)
				return new Plugin[0];
			return (Plugin[])job.Result;
		}

		public byte[] LoadPlugin(Plugin plugin) {
			byte[] result;
			if (pluginCache.TryGetValue(plugin.PluginId, out result)) return result;
			
			PluginDownloadingJob job = new PluginDownloadingJob(mainConfigManager, plugin);
			ClientJobExecuter.ExecuteWithDelayedProgressForm(job, owner);
			// A cancelled download returns null and is not cached, so the next call for that
			// plug-in downloads again.
			if (job.JobInfo.IsCancelled)
				return null;
			result = (byte[])job.Result;
			pluginCache.Add(plugin.PluginId, result);
			return result;
		}
	}
}
