/*
 * Client-side singleton that serves both the project and global heavy-resource manager interfaces
 * for translation memories. Repair takes one of two paths: remote TMs get a server repair job
 * after a permission check, and local TMs get a modal repair form. Offline copies are made by
 * downloading from a server, synchronized both ways after a server auth check, and unregistered
 * after an optional upload of pending history. Project membership calls go unchanged to
 * ProjectTMManager.Instance, while the global list is read from and written to
 * TMFunctions.Registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls.ResFx;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI
{
	internal class ClientTranslationMemoryManager : IHeavyResourceProjectManager, IHeavyResourceGlobalManager
	{
        /// <summary>
        /// The single instance is built when the type is initialized, and Instance returns that
        /// same object every time.
        /// </summary>
        static ClientTranslationMemoryManager __instance = new ClientTranslationMemoryManager();
        public static ClientTranslationMemoryManager Instance { get { return __instance; } }

        protected ClientTranslationMemoryManager()
            : base()
        {
        }

        /// <summary>
        /// ginfo must be a TMGlobalInfo, because the "as" cast leaves info null for any other
        /// GlobalInfo type.
        /// </summary>
        public void RepairTM( RentaZo.Common.ResFx.GlobalInfo ginfo, System.Windows.Forms.IWin32Window owner, string serverUrl )
		{
			TMGlobalInfo info = ginfo as TMGlobalInfo;

            if( info.IsRemote() )
            {
                repairServerTM( ginfo, serverUrl );
                return;
            }

            if( info.IsLocal() )
            {
                repairLocalTM( ginfo, owner );
                return;
            }

            // Reached only when info is neither remote nor local, so repair has no path for that
            // case.
            throw new InvalidOperationException( "Repair TM can only be called on local or remote TMs." );
		}

		void repairServerTM( RentaZo.Common.ResFx.GlobalInfo ginfo, string serverUrl )
		{
			// The write right is checked before the server manager is obtained and before any
			// repair job is started on the server.
			RentaZo.Controls.Security.SecurityHelper.AssertGlobalRightOrAdminRole(
				serverUrl, ginfo.Guid, RentaZo.Security.TranslationMemoryPCR.Permissions.PCRWrite );

			IServerTranslationMemoryManager serverManager =
				RentaZo.Controls.RemotingObjectFactory.GetServerTranslationMemoryManager( serverUrl,
					RentaZo.Common.Remoting.RemotingGuiBehavior.FailSilently );

            // The server returns a job id, which is then used both to run the job and to open the
            // tracker window for it.
            Guid jobId = serverManager.BeginServerTMRepair( ginfo.Guid );

            RentaZo.Controls.Job.ServerJobExecuter.ExecuteWithoutProgressForm( serverUrl, jobId );
            RentaZo.Controls.Job.TaskTrackerView.ShowTaskTrackerWindow( jobId );
        }

		void repairLocalTM( RentaZo.Common.ResFx.GlobalInfo ginfo, System.Windows.Forms.IWin32Window owner )
		{
			// These are declared outside the try so that the finally block can dispose of whatever
			// was created, even when a later step throws.
			TMRepairController repairController = null;
			TMGlobalInfo info = ginfo as TMGlobalInfo;
			RentaZo.TMEngineWrapper.TranslationMemory tm = null;
			try
			{
				tm = TMFunctions.GetTM( info.Guid, true );
				repairController = new TMRepairController( info.TMEngineType, info.Name, tm );
				using( TMRepairForm form = new TMRepairForm( repairController ) )
				{
					// With no owner, the dialog opens without a parent window, and ShowDialog
					// still blocks until the form is closed.
					if( owner == null )
						form.ShowDialog();
					else
						form.ShowDialog( owner );
				}
			}
			catch( Exception ex )
			{
				throw ex;
			}
			finally
			{
				// Both null checks are needed because GetTM or the controller constructor may fail
				// before either variable is assigned. The controller is disposed before the TM it
				// wraps.
				if( repairController != null )
					repairController.Dispose();
				if( tm != null )
					tm.TryDispose();
			}
		}

		/// <summary>
		/// Only non-local infos are accepted. The offline info returned is whatever the download
		/// controller holds after its progress-form run finishes.
		/// </summary>
		public static TMGlobalInfo RegisterOffline( 
			System.Windows.Forms.Form ownerForm, 
			TMGlobalInfo info,
			bool makeOfflineCopyReadonly )
		{ 
			if( info.IsLocal() )
			{
				string msg = "RegisterOffline does not work on local translation memories.";
				throw new RentaZo.Common.Application.RentazoAppException( msg );
			}

			DownloadTMFromServerController controller = new DownloadTMFromServerController( ownerForm, info );
			// The read-only choice must be set before ExecuteWithProgressForm, since the download
			// runs inside that call.
			controller.SetReadonlyAfterDownload = makeOfflineCopyReadonly;
			controller.ExecuteWithProgressForm();
			return controller.OfflineTMInfo;
		}

        /// <summary>
        /// The project-level members from here down to SetMaster only forward to
        /// ProjectTMManager.Instance.
        /// </summary>
        public RentaZo.Common.ResFx.ProjectInfoCollection GetProjectinfos()
        {
            return ProjectTMManager.Instance.GetProjectinfos();
        }

        public void RefreshThisGlobalInfoInAllProjectInfos( RentaZo.Common.ResFx.GlobalInfo ginfo)
        {
            ProjectTMManager.Instance.RefreshThisGlobalInfoInAllProjectInfos( ginfo );
        }

        public RentaZo.Common.ResFx.ResourceProjectInfo GetPrimaryInfo( string lang )
        {
            return ProjectTMManager.Instance.GetPrimaryInfo( lang );
        }

        public RentaZo.Common.ResFx.ResourceProjectInfo GetMasterInfo( string lang )
        {
            return ProjectTMManager.Instance.GetMasterInfo( lang );
        }

        public void RemoveFromProject(RentaZo.Common.ResFx.GlobalInfo info, string langcode)
        {
            ProjectTMManager.Instance.RemoveFromProject( info, langcode );
        }

        public void RemoveFromProject(IEnumerable<RentaZo.Common.ResFx.GlobalInfo> infos, string langcode, List<string> projectTargetLangCodes = null )
        {
            ProjectTMManager.Instance.RemoveFromProject( infos, langcode, projectTargetLangCodes );
        }

        public void AddToProject(RentaZo.Common.ResFx.GlobalInfo info, string langcode)
        {
            ProjectTMManager.Instance.AddToProject( info, langcode );
        }

        public void AddToProject(IEnumerable<RentaZo.Common.ResFx.GlobalInfo> infos, string langcode, List<string> projectTargetLangCodes = null )
        {
            ProjectTMManager.Instance.AddToProject( infos, langcode, projectTargetLangCodes );
        }

        public void SetPrimary( RentaZo.Common.ResFx.GlobalInfo globalInfo, string langCode )
        {
            ProjectTMManager.Instance.SetPrimary( globalInfo, langCode );
        }

        public void SetMaster( RentaZo.Common.ResFx.GlobalInfo globalInfo, string langCode )
        {
            ProjectTMManager.Instance.SetMaster( globalInfo, langCode );
        }

        public void UpdateIsIntactPropertiesOfLocalResources()
        {
            ProjectTMManager.Instance.UpdateIsIntactPropertiesOfLocalResources();
        }

        public void UnregisterLocal( Guid guid, bool deleteFiles = false )
        {
			// deleteFiles is passed through so the caller decides whether the TM's files are
			// removed as well as its registration.
			TMFunctions.UnregisterAndDeleteLocal( guid, deleteFiles, true );
        }

        public void UnregisterRemote( Guid guid )
        {
            TMFunctions.Registry.UnregisterResource( guid, true );
        }

        public void UnregisterOffline( System.Windows.Forms.Form owner, Guid guid, bool deleteFiles )	// Acts as both UnregisterLocal and UnregisterRemote
        {
			// Only entries registered as OfflineTM are handled, and an unknown guid returns
			// silently with nothing changed.
			TMGlobalInfo info = TMFunctions.Registry.GetInfo( guid, RentaZo.Common.ResFx.ResourceType.OfflineTM ) as TMGlobalInfo;
			if( info == null )
				return;

			// The history is loaded in a using block so it is disposed before DeleteHistory
			// removes it further down.
			using( var history = TMHistory.Load( new TMInfo( info ) ) )
			{
				if( history.HasChanges ) // Checking for changes without downloading remote changes.
				{
					string msgTitle = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "TM.UploadBeforeUnregister.Caption" );
					string msgText = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "TM.UploadBeforeUnregister.Text" );
					
					System.Windows.Forms.DialogResult result =
						System.Windows.Forms.MessageBox.Show( owner, msgText, msgTitle,
														System.Windows.Forms.MessageBoxButtons.YesNoCancel,
														System.Windows.Forms.MessageBoxIcon.Question );
					
					// Yes uploads the local changes without downloading, No goes on to unregister
					// and drops the changes, and Cancel or any other result returns and leaves the
					// offline TM registered.
					if( result == System.Windows.Forms.DialogResult.Yes )
					{
						new TMSynchronizerJob( owner, info )
							{
								UploadChanges = true,
								DownloadChanges = false,
							}.ExecuteWithProgressForm();
					}
					else if( result != System.Windows.Forms.DialogResult.No )
					{
						return; // Cancel.
					}
				}
			}

			// The history is deleted first, then the registration and, if asked, the files.
			TMHistory.DeleteHistory( new TMInfo( info ) );
			TMFunctions.UnregisterAndDeleteLocal( guid, deleteFiles, true );
        }

        public void SynchronizeOffline( System.Windows.Forms.Form owner, Guid newGuid )	// Both download and upload.
        {
			TMGlobalInfo info = TMFunctions.Registry.GetInfo( newGuid, RentaZo.Common.ResFx.ResourceType.OfflineTM ) as TMGlobalInfo;
			if( info == null )
				return;
			
			// A failed server authentication stops the sync by throwing an exception that carries
			// the server URL and the TM guid, so no job is started.
			if( RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode( 4400, info.Url ) !=
				RentaZo.Common.Application.AuthenticationResults.Success )
			{
				throw RentaZo.Common.Application.TMIdentifiedException.CreateFromAll( info.Url, newGuid, "Guid: " + info.Guid.ToString(),
					RentaZo.Common.RentaZoResourceManager.Instance.GetString( "TranslationMemory.NotAvailableOffline" ), null );
			}

			// Unlike the upload in UnregisterOffline, this job enables both directions.
			new TMSynchronizerJob( owner, info )
				{
					DownloadChanges = true,
					UploadChanges = true,
				}.ExecuteWithProgressForm();
        }

        public RentaZo.Common.ResFx.GlobalInfoCollection GetGlobalList()
        {
			// A new collection is built on every call, so callers can change it without touching
			// the registry.
			TMGlobalInfoCollection result = new TMGlobalInfoCollection();
			foreach( TMGlobalInfo info in TMFunctions.Registry.GetAllInfos().ToList() ) // Need to make a copy so that we don't keep locks in the registry while TMs are refreshed.
				result.Add( info );
			return result;
        }

        public void SetGlobalList( RentaZo.Common.ResFx.GlobalInfoCollection infoList )
        {
			// infoList must hold only TMGlobalInfo items, because Cast throws InvalidCastException
			// once it reaches any other element during enumeration.
			TMFunctions.Registry.SetAllInfos( infoList.Cast<TMGlobalInfo>() );
        }

        public RentaZo.Common.ResFx.GlobalInfo RefreshInfo( RentaZo.Common.ResFx.GlobalInfo info, out bool alreadyOpen,
            out bool usedByAnotherProcess, out bool removed, out bool published )
        {
            // The direct cast throws for non-TM infos. The four flags are filled by
            // TMFunctions.RefreshInfo.
            return TMFunctions.RefreshInfo( (TMGlobalInfo)info, out alreadyOpen, out usedByAnotherProcess, out removed, out published );
        }

        public RentaZo.Common.ResFx.GlobalInfoCollection RefreshInfos( IEnumerable<RentaZo.Common.ResFx.GlobalInfo> infos )
        {
            return TMFunctions.RefreshInfos( infos );
        }

        public bool CanBecomePrimary( RentaZo.Common.ResFx.GlobalInfo gInfo )
        {
            return ProjectTMManager.Instance.CanBecomePrimary( gInfo );
        }

        public HashSet<Guid> GetResourcesUsedInProjects()
        {
            // The set of TMs in use comes from the application's usage provider, not from the
            // registry or ProjectTMManager.
            return RentaZo.Common.MQApp.Instance.HeavyResourceUsageProvider.GetTMsUsedInProjects();
        }
    }
}
