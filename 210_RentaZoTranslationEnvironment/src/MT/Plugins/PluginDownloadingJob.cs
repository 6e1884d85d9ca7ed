/*
 * Background job that downloads one plug-in from the server into a byte array left in Result. It
 * reports two progress steps: the stream is obtained, and then it is fully copied.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.Plugins;
using System.IO;


namespace RentaZo.TranslationEnvironment.MT.Plugins {
	public class PluginDownloadingJob : JobBaseWithExecutionContext<IGuiContextProgressForm> {
		private readonly IServerMainConfigManager mainConfigManager;
		private readonly Plugin plugin;

		public PluginDownloadingJob(IServerMainConfigManager mainConfigManager, Plugin plugin) {
			this.mainConfigManager = mainConfigManager;
			this.plugin = plugin;

			JobInfo.Description = RentaZoResourceManager.Instance.GetString("PluginDownloading.JobDescription");
			// Two matches the progress values set after the stream is fetched and after the copy
			// finishes.
			JobInfo.MaxGlobalProgress = 2;
		}

		public override void DoJob() {
			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PluginDownloading.LoadingStream"));
			System.IO.Stream pluginStream = mainConfigManager.GetPluginStream(plugin);
			JobInfo.CurrentGlobalProgress = 1;

			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PluginDownloading.LoadingPlugin"));
			// Both the server stream and the memory buffer are disposed when the block ends,
			// including when CopyTo throws; ToArray copies the buffer before that happens.
			using (pluginStream)
			using (MemoryStream ms = new MemoryStream()) {
				pluginStream.CopyTo(ms);
				Result = ms.ToArray();
			}

			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PluginDownloading.PluginDownloaded"));
			JobInfo.LogInfo(CommonProgressTexts.Done);
			JobInfo.CurrentGlobalProgress = 2;
		}
	}
}
