/*
 * Routes the client's termbase project and global operations between ordinary termbases and a TaaS
 * termbase, which is recognized only by its Guid matching TaasProjectLevelManager.TaasTbGuid.
 * Project-level reads ask TBAddinManager whether the TaaS plugin is enabled and configured, and
 * then whether TaaS is used in the project, before merging in or returning TaaS data. Everything
 * else goes to ProjectTBManager or TBFunctions. Offline unregister and synchronize find the
 * registry entry, run server authorization checks and drive a TBSynchronizer with a progress form.
 * One shared instance is created when the type initializes and is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Common.Job;

using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Job;

using RentaZo.Security;
using RentaZo.Controls.Security;

using RentaZo.Termbase.Common;
using RentaZo.Termbase.TBAddin;
using RentaZo.Termbase.GUI.TBAddin;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using SecurityHelper = RentaZo.Controls.Security.SecurityHelper;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Implements IGlobalManager for the client. The singleton instance handles termbase enumeration and termbase properties.
	/// </summary>
	internal class ClientTermbaseManager : IHeavyResourceProjectManager, IHeavyResourceGlobalManager
	{
		#region The singleton instance
		/// <summary>
		/// Created eagerly during type initialization. The constructor is protected, so apart from
		/// this field only derived classes can create instances.
		/// </summary>
		private static ClientTermbaseManager __instance = new ClientTermbaseManager();

		/// <summary>
		/// The singleton instance.
		/// </summary>
		public static ClientTermbaseManager Instance
		{
			get
			{
				return __instance;
			}
		}

		/// <summary>
		/// Class instances are allocated by the singleton implementation.
		/// </summary>
		protected ClientTermbaseManager()
		{
		}
		#endregion

		#region IHeavyResourceProjectManager Members

		/// <inheritdoc/>
		public ProjectInfoCollection GetProjectinfos()
		{
			// TaaS entries are appended to this same collection, so the caller gets local and TaaS
			// project infos mixed in one list.
			var localTbInfos = ProjectTBManager.Instance.GetProjectInfos();
			var isTaasEnabledAndConfigured = TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured();
			// The && short-circuits, so the TaaS project manager is never queried when the plugin
			// is off or unconfigured.
			var isTaasEnabledAndUsedInProject = isTaasEnabledAndConfigured && TaasProjectLevelManager.Instance.IsTaasInProject(null);

			if (isTaasEnabledAndUsedInProject)
			{
				var taasTbInfos = TaasProjectLevelManager.Instance.GetTBProjectInfos();
				foreach (var taasTbInfo in taasTbInfos)
				{
					localTbInfos.Add(taasTbInfo);
				}

				// Ranks are recomputed over the combined list only in this branch. Without TaaS,
				// the list keeps the ranks ProjectTBManager gave it.
				TBRankHelper.RecalculateRanks(localTbInfos);
			}

			return localTbInfos;
		}

		/// <inheritdoc/>
		public GlobalInfoCollection GetGlobalList()
		{
			TBGlobalInfoCollection gInfoCol = new TBGlobalInfoCollection();
			// Every registry entry is copied into a fresh collection. Unlike GetProjectinfos, the
			// TaaS entry is appended whenever the plugin is enabled and configured, whether or not
			// the project uses it.
			foreach (TBGlobalInfo gInfo in TBFunctions.Registry.GetAllInfos())
			{
				gInfoCol.Add( gInfo );
			}
			var isTaasEnabledAndConfigured = TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured();
			if (isTaasEnabledAndConfigured)
			{
				gInfoCol.Add(TaasProjectLevelManager.Instance.GetGlobalInfoWithFreshLanguages());
			}
			return gInfoCol;
		}

		/// <inheritdoc/>
		public ResourceProjectInfo GetPrimaryInfo( string lang )
		{
			var isTaasEnabledAndConfigured = TBAddinManager.Instance.IsTaasPluginEnabledAndConfigured();
			var isTaasEnabledAndUsedInProjectInLang = isTaasEnabledAndConfigured && TaasProjectLevelManager.Instance.IsTaasInProject(lang);
			var isTaasTheTargetForNewTerms = isTaasEnabledAndUsedInProjectInLang && TaasProjectLevelManager.Instance.IsTargetForNewTerms(lang);
			// Because isTaasTheTargetForNewTerms already includes the usage check, this equals
			// that flag. Example: plugin on and TaaS used for "de" but not the target for new
			// terms, so "de" falls through to ProjectTBManager's primary.
			var shouldReturnWithTaasInfo = isTaasEnabledAndUsedInProjectInLang && isTaasTheTargetForNewTerms;

			if (shouldReturnWithTaasInfo)
			{
				return TaasProjectLevelManager.Instance.GetTBProjectInfoForLang(lang);
			}
			else
			{
				return ProjectTBManager.Instance.GetPrimaryInfo(lang);
			}
		}

		/// <inheritdoc/>
		public ResourceProjectInfo GetMasterInfo( string lang )
		{
			// Returns null for every language; no master termbase is resolved on the client.
			return null;
		}

		/// <inheritdoc/>
		public void RemoveFromProject( GlobalInfo info, string langcode )
		{
			// Only a Guid match routes to the TaaS manager, which removes TaaS for the language as
			// a whole and ignores the info object.
			if (info.Guid == TaasProjectLevelManager.TaasTbGuid)
			{ 
				TaasProjectLevelManager.Instance.RemoveFromProject(langcode); 
			}
			else
			{
				//remove termbase from project
				ProjectTBManager.Instance.RemoveFromProject(info, langcode);
			}
		}

		/// <inheritdoc/>
		public void RemoveFromProject(IEnumerable<GlobalInfo> infos, string langcode, List<string> projectTargetLanguages = null )
		{
			var tmsToRemove = new List<GlobalInfo>();
			var taasToRemove = false;
			// Every info goes into tmsToRemove. The flag only decides whether the TaaS manager is
			// called as well.
			foreach (var tm in infos)
			{
				taasToRemove |= tm.Guid == TaasProjectLevelManager.TaasTbGuid;
				tmsToRemove.Add(tm);
			}
			if (taasToRemove)
			{
				TaasProjectLevelManager.Instance.RemoveFromProject(langcode);
			}
			// With an empty sequence, neither manager is called.
			if (tmsToRemove.Any())
			{
				//remove the termbases from the project
				ProjectTBManager.Instance.RemoveFromProject(tmsToRemove, langcode);
			}
		}

		/// <inheritdoc/>
		public void AddToProject( GlobalInfo info, string langcode )
		{
			// Add the termbase to the project
			ProjectTBManager.Instance.AddToProject(info, langcode);
		}

		/// <inheritdoc/>
		public void AddToProject(GlobalInfo info, string langcode, Guid filterGuid)
		{
			// filterGuid reaches only ProjectTBManager; the TaaS branch takes just the language
			// code.
			if (info.Guid == TaasProjectLevelManager.TaasTbGuid)
			{
				TaasProjectLevelManager.Instance.AddToProject(langcode); 
			}
			else
			{
				// Add the termbase to the project
				ProjectTBManager.Instance.AddToProject(info, langcode, filterGuid);
			}
		}

		/// <inheritdoc/>
		public void AddToProject( IEnumerable<GlobalInfo> infos, string langcode, List<string> projectTargetLangCodes = null )
		{
			var tmsToSetAsDefault = new List<GlobalInfo>();
			var taasToSetAsDefult = false;
			// Splits the input. Example: {A, TaaS, B} makes one TaaS AddToProject(langcode) call
			// and one ProjectTBManager call with [A, B].
			foreach (var tm in infos)
			{
				if (tm.Guid == TaasProjectLevelManager.TaasTbGuid)
				{
					taasToSetAsDefult = true;
				}
				else
				{
					tmsToSetAsDefault.Add(tm);
				}
			}
			if (taasToSetAsDefult)
			{
				TaasProjectLevelManager.Instance.AddToProject(langcode);
			}
			if (tmsToSetAsDefault.Any())
			{
				// Add the termbases to the project
				ProjectTBManager.Instance.AddToProject(tmsToSetAsDefault, langcode);
			}
		}
		/// <inheritdoc/>
		public void AddToProject(IEnumerable<AddTBToProjectParams> addTbParams)
		{
			// No TaaS routing here; every parameter set goes to ProjectTBManager.
			ProjectTBManager.Instance.AddToProject(addTbParams);
		}

		/// <inheritdoc/>
		public void SetPrimary(GlobalInfo globalInfo, string langCode)
		{
			// Choosing TaaS only sets its flag and leaves ProjectTBManager's destination
			// unchanged. GetPrimaryInfo returns TaaS as long as that flag holds.
			if (globalInfo.Guid == TaasProjectLevelManager.TaasTbGuid)
			{
				TaasProjectLevelManager.Instance.SetTargetForNewTerms(langCode, true);
			}
			else
			{
				ProjectTBManager.Instance.SetAsDestinationForNewTerms( globalInfo.Guid, langCode );
				// Clearing the TaaS flag for this language makes GetPrimaryInfo fall back to
				// ProjectTBManager, so the termbase chosen here is reported as primary.
				TaasProjectLevelManager.Instance.SetTargetForNewTerms(langCode, false);
			}
		}

		/// <inheritdoc/>
		public void SetMaster( GlobalInfo globalInfo, string langCode )
		{
		}
		#endregion


		#region IHeavyResourceGlobalManager Members

		/// <inheritdoc/>
		public void UnregisterLocal( Guid guid, bool deleteFiles)
		{
			TBFunctions.UnregisterAndDeleteLocal( guid, deleteFiles );
		}

		/// <inheritdoc/>
		public void UnregisterOffline( Form owner, Guid guid, bool deleteFiles ) 
		{
			TBGlobalInfo info = null;
			// Linear scan over all registry entries; only termbase-typed entries count, and if
			// several match the last one wins.
			foreach ( TBGlobalInfo tbInfo in TBFunctions.Registry.GetAllInfos() )
			{
				if ( tbInfo.Guid == guid && tbInfo.Type == ResourceType.TermBase )
					info = tbInfo;
			}

			// An unknown Guid or a non-termbase entry returns silently, and nothing is
			// unregistered.
			if ( info == null )
				return;

			if ( TBOperationsHelper.IsOffLineSynchNeeded( TBFunctions.GetTB( guid ) ) )
			{
				string text = RentaZoResourceManager.Instance.GetString( "Termbase.TBUnregisterOfflineUnsynchronized.Text");
				string caption = RentaZoResourceManager.Instance.GetString( "Termbase.TBUnregisterOfflineUnsynchronized.Caption");

				// Yes synchronizes and then unregisters. No skips synchronizing and unregisters.
				// Cancel or any other result aborts without unregistering.
				DialogResult dr = MessageBox.Show( owner, text, caption, 
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question );
				if ( dr == DialogResult.Yes )
				{
					// A moderated termbase needs the server check with code 4200 to return 1.
					// Otherwise the user is told and the method returns before synchronizing or
					// unregistering.
					if( info.IsModerated 
						&& AuthCodeHandler.GetServerAuthCode(4200, info.Url) != 1 )
					{
						caption = RentaZoResourceManager.Instance.GetString( "Termbase.NoModeratedTBLicence.Caption");
						text = RentaZoResourceManager.Instance.GetString( "Termbase.NoModeratedTBLicence.Text");

						MessageBox.Show( owner, text, caption, MessageBoxButtons.OK );
						return;
					}

					new TBSynchronizer( owner, info, false ).ExecuteWithProgressForm();
				}
				else if ( dr != DialogResult.No )
					return;
			}
			// Reached when no synchronization was needed, after a Yes and a completed synchronizer
			// run, or after No.
			TBFunctions.UnregisterAndDeleteLocal( guid, deleteFiles );
		}

		/// <inheritdoc/>
		public void UnregisterRemote( Guid guid ) 
		{
			TBFunctions.Registry.UnregisterResource( guid, true );
		}

		/// <inheritdoc/>
		public void UpdateIsIntactPropertiesOfLocalResources()
		{
			ProjectTBManager.Instance.UpdateIsIntactPropertiesOfLocalResources();
		}

		/// <inheritdoc/>
		public void SynchronizeOffline( Form owner, Guid guid ) 
		{
			TBGlobalInfo info = null;
			foreach ( TBGlobalInfo tbInfo in TBFunctions.Registry.GetAllInfos() )
			{
				if ( tbInfo.Guid == guid && tbInfo.Type == ResourceType.TermBase )
					info = tbInfo;
			}

			if ( info == null )
				return;

			// The first check applies to every termbase and the second only to moderated ones.
			// Each failure throws a TBIdentifiedException carrying the server URL and the Guid,
			// and no synchronizer runs.
			if( AuthCodeHandler.GetServerAuthCode(4400, info.Url) != 1 )
			{
				throw TBIdentifiedException.CreateFromAll( info.Url, "Guid: " + info.Guid.ToString(), RentaZoResourceManager.Instance.GetString( "Termbase.NotAvailableOffline" ), null );
			}

			if( info.IsModerated 
					&& AuthCodeHandler.GetServerAuthCode(4200, info.Url) != 1 )
			{
				throw TBIdentifiedException.CreateFromAll( info.Url, "Guid: " + info.Guid.ToString(), RentaZoResourceManager.Instance.GetString( "Termbase.NotAvailableModerated" ), null );
			}

			new TBSynchronizer( owner, info, true ).ExecuteWithProgressForm();
		}


		/// <inheritdoc/>
		public void SetGlobalList( GlobalInfoCollection infoList )
		{
			// Cast defers its checks: if any element is not a TBGlobalInfo, enumerating the
			// sequence throws InvalidCastException.
			TBFunctions.Registry.SetAllInfos( infoList.Cast<TBGlobalInfo>() );
		}

		/// <inheritdoc/>
		public GlobalInfo RefreshInfo( GlobalInfo info, out bool alreadyOpen, out bool usedByAnotherProcess, out bool removed, out bool published )
		{
			// The TaaS entry is never opened or refreshed through TBFunctions. It always reports
			// not open, not used elsewhere, not removed and published, along with fresh language
			// data.
			if (info.Guid == TaasProjectLevelManager.TaasTbGuid)
			{
				alreadyOpen = false;
				usedByAnotherProcess = false;
				removed = false;
				published = true;
				return TaasProjectLevelManager.Instance.GetGlobalInfoWithFreshLanguages();
			}
			else
			{
				// The as cast gives null for any info that is not a TBGlobalInfo, and that null is
				// what TBFunctions receives.
				return TBFunctions.RefreshInfo( info as TBGlobalInfo, out alreadyOpen, out usedByAnotherProcess, out removed, out published );
			}
		}

		/// <inheritdoc/>
		public GlobalInfoCollection RefreshInfos( IEnumerable<GlobalInfo> infos )
		{
			return TBFunctions.RefreshInfos( infos );
		}

		/// <inheritdoc/>
		public bool CanBecomePrimary( GlobalInfo gInfo ) 
		{
			// Only infos with a null or empty MasterServerUrl may become primary.
			return string.IsNullOrEmpty( gInfo.MasterServerUrl );
		}
		#endregion

		#region Used by InsertWizard

		/// <summary>
		/// Download termbase to local cache and register it.
		/// 
		/// Makes an offline copy of a TB.
		/// </summary>
		/// <param name="ownerForm">owner tis used for error messages.</param>
		/// <param name="info">TBGlobalInfo of the termbase to make offline. The info SHOULD be changed with Fresh state, just before to be used here</param>
		/// <param name="makeReadonlyAft">true if the TB copy must be set readonly after the dowload (while the dialog box is visible). False if you wish to make it offline only</param>
		/// <returns>New offline local copy.</returns>
		public static TBGlobalInfo RegisterOffline( Form ownerForm, TBGlobalInfo info, bool makeReadonlyAft )
		{
			// The controller runs to completion inside ExecuteWithProgressForm before
			// OfflineTBInfo is read, so the returned info reflects the finished download.
			var jobController = new DownloadTBFromServerController( ownerForm, info );
			jobController.SetReadonly = makeReadonlyAft;

			jobController.ExecuteWithProgressForm();
			return jobController.OfflineTBInfo;
		}

		#endregion

		/// <summary>
		/// Chooses the repair path from where the termbase lives. A remote repair is started as a
		/// server job that is registered with the client job manager and shown in the task tracker
		/// window. A local repair runs in-process. Any other kind throws NotImplementedException.
		/// </summary>
		internal void RepairTB(TBGlobalInfo tbGlobalInfo, IWin32Window owner, string serverURL)
		{
			if (tbGlobalInfo.IsRemote())
			{
				// The right is asserted on the server before any job is started there.
				SecurityHelper.AssertGlobalRightOrAdminRole(serverURL, tbGlobalInfo.Guid, TranslationMemoryPCR.Permissions.Manage);
				var serverJobGuid = RemotingObjectFactory.GetServerTermbaseManager(serverURL, RemotingGuiBehavior.SilentOnly).BeginRepairTB(tbGlobalInfo.Guid);
				ClientJobManager.Instance.RegisterServerJob(serverURL, serverJobGuid, true);
				// The tracker window is keyed by the server job Guid returned from BeginRepairTB.
				TaskTrackerManager.Instance.ShowTaskTrackerWindow(serverJobGuid);
			}
			else if (tbGlobalInfo.IsLocal())
			{
				TBRepairController.Repair(owner, tbGlobalInfo);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <inheritdoc/>
		public void RefreshThisGlobalInfoInAllProjectInfos( GlobalInfo ginfo )
		{
			ProjectTBManager.Instance.RefreshThisGlobalInfoInAllProjectInfos(ginfo);
		}

		/// <inheritdoc/>
		public HashSet<Guid> GetResourcesUsedInProjects()
		{
			// The set comes from the application-wide usage provider rather than from
			// ProjectTBManager.
			return MQApp.Instance.HeavyResourceUsageProvider.GetTBsUsedInProjects();
		}
	}
}
