/*
 * Background job that asks the server for its available plug-ins, stores the Plugin array in
 * Result and logs how many arrived.
 */
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.Plugins;

namespace RentaZo.TranslationEnvironment.MT.Plugins {
	public class PluginListingJob : JobBaseWithExecutionContext<IGuiContextProgressForm>{
		private readonly IServerMainConfigManager mainConfigManager;

		public PluginListingJob(IServerMainConfigManager mainConfigManager) {
			this.mainConfigManager = mainConfigManager;

			JobInfo.Description = RentaZoResourceManager.Instance.GetString("PluginListing.JobDescription");
			JobInfo.MaxGlobalProgress = 1;
		}

		public override void DoJob() {
			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PluginListing.DownloadingList"));
			
			Result = mainConfigManager.GetServerPlugins();
	
			// Result is cast back to Plugin[] so the count can be put into the localized message.
			JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("PluginListing.ListDownloaded"), ((Plugin[])Result).Length.ToString()));
			JobInfo.LogInfo(CommonProgressTexts.Done);
			JobInfo.CurrentGlobalProgress = 1;
		}
	}
}
