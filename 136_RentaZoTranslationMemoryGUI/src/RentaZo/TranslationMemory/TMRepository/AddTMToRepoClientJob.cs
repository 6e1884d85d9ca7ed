using System;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.TMRepository;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.TMRepository
{
	/// <summary>
	/// A szerver-TM egy teljes exportját kérõ jobbMonitor. A szervernek az export sikerülte után vissza kell küldenie egy query-t a TM Repoba való feltöltéshez,
	/// amit ez a job nem csinál meg, mert nem a szerveren fut.
	/// </summary>
	public class AddTMToRepoClientJob : OldClientJobMonitoringServerJob
	{
		#region ctor
		/// <summary>
		/// Only server memories that do not already come from the repository are accepted; a local
		/// or repository memory fails here, before any server call.
		/// </summary>
		public AddTMToRepoClientJob(Form ownerForm, string serverUrl, TMGlobalInfo tmInfo) : base(ownerForm, serverUrl) {
			if (tmInfo == null) { throw new ArgumentNullException("tmInfo"); }
			if (tmInfo.IsLocal()) { throw new InvalidOperationException("This operation is valid for server TMs only."); }
			if (tmInfo.IsTMRepositoryTM) { throw new InvalidOperationException("This operation is not valid for server TMs from TM Repository only."); }

			// Cannot be resumed, which is why createJobState throws NotSupportedException.
			JobIsNotResumable = true;

			tmGuid = tmInfo.Guid;
			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("TM.RepoIntegration.AddTMToRepoClientJob.Description");
		}
		#endregion


		Guid tmGuid;
		/// <summary>
		/// Created on first use so the constructor makes no remote connection.
		/// </summary>
		private IServerTranslationMemoryManager _serverTMManager; //csak belsõ használatra; lustán inicializáljuk
		private IServerTranslationMemoryManager serverTMManager {//csak belsõ használatra
			get {
				if (_serverTMManager == null) {
					_serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Interactive);
				}
				return _serverTMManager;
			}
		}
		public override void DoJob() {
			base.DoJob();

			// Assumes the server job returns an AddTMToRepoJobResult; any other result type throws
			// InvalidCastException here.
			AddTMToRepoJobResult result = (AddTMToRepoJobResult) serverJobResult;
			IServerTMRepoManager repoManager = RemotingObjectFactory.GetServerTMRepoManager(serverUrl, RemotingGuiBehavior.Interactive);
			
			//website url lekérése
			string repositoryWebsiteUrl = repoManager.GetRepoWebsiteBaseAddress();
			if (!repositoryWebsiteUrl.EndsWith("/")) {
				repositoryWebsiteUrl += '/';
			}
			//és meghívja a weboldal adott oldalát
			Process.Start(string.Format("{0}Public/AuthAndRedir.aspx?pageid={1}&ssid={2}&ImportSessionId={3}&TemplateName={4}", 
				repositoryWebsiteUrl, "3", repoManager.GetRepositorySsid(), result.ImportSessionId, "rentaZo"));
		}
		protected override Guid startServerJob() {
			return serverTMManager.BeginExportTMAndAddToRepo(tmGuid);
		}
		protected override ResumableJobStateBaseOld createJobState() {
			throw new NotSupportedException();
		}
	}
}
