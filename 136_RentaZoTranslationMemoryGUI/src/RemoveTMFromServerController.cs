using System;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Common.ResFx;
using Res = RentaZo.Common.ResFx.ResourceUI;
using ResMgr = RentaZo.Common.RentaZoResourceManager;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common;
using RentaZo.Security.Model;
using Bridarix.Utils.Application;
using RentaZo.Security;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;


namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Operation controller associated with removing a TM from a rentaZo server.
	/// </summary>
	public class RemoveTMFromServerController : RemoveResourceFromServerControllerBase<TMGlobalInfo, IGuiContext>
	{
		#region Private fields

		#region Remote manager objects
		/// <summary>
		/// Remote reference to the manager object that is used to access the TM API on the server.
		/// <remarks>Use only the getter of this property so the remote object
		/// is not initialized unless it is needed.</remarks>
		/// </summary>
		private IServerTranslationMemoryManager __serverTMManager;
		private ISecurityManager __serverSecurityManager;

		/// <summary>
		/// Remote reference to the manager object that is used to access the TM API on the server.
		/// </summary>
		private IServerTranslationMemoryManager serverTMManager
		{
			get
			{
				if (__serverTMManager == null)
				{
					__serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Default);
				}
				return __serverTMManager;
			}
		}

		private ISecurityManager serverSecurityManager
		{
			get
			{
				if (__serverSecurityManager == null)
				{
					__serverSecurityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.Default);
				}
				return __serverSecurityManager;
			}
		}

		#endregion

		#endregion

		#region Constructor & init


		/// <summary>
		/// Instantiates a new <see cref="RemoveTMFromServerController"/> instance and sets the required member variables.
		/// </summary>
		/// <param name="remoteTMGlobalInfo">The info object of the TM to be removed from the server.</param>
		public RemoveTMFromServerController(TMGlobalInfo remoteTMGlobalInfo)
			: base(remoteTMGlobalInfo, remoteTMGlobalInfo.Url)
		{
			// The base constructor has already read remoteTMGlobalInfo.Url, so a null argument
			// fails there with a NullReferenceException before this check is reached.
			if (remoteTMGlobalInfo == null)
				throw new ArgumentNullException();

			JobInfo.Description = string.Format(ResMgr.Instance.GetString("JobManagement.JobDescription.RemoveTMFromServerController"), remoteTMGlobalInfo.Name, remoteTMGlobalInfo.Url);
			JobInfo.JobTypeId = JobTypeIds.ImportTM;
		}
		#endregion

		/// <summary>
		/// Calls the server to start the job for exporting the server tm to zip. Stores its ID in jobIdOnServer.
		/// </summary>
		protected override void beginRemoveFromServer()
		{
			// Updates the project registrations for the remote TM before the server work begins,
			// so they are in place before the TM is exported and possibly deleted.
			ProjectTMManager.Instance.UpdateRemoteRegistrations(new[] { remoteResourceInfo.Guid }, false, false);

			// The TM must be loaded on the server before it can be exported, so this load job is
			// awaited to completion before the export starts.
			Guid jobId = serverTMManager.BeginAssureTMLoaded(remoteResourceInfo.Guid);
			ClientJobManager.Instance.RegisterServerJob(remoteResourceInfo.Url, jobId, false);
			
			try
			{
				ClientJobManager.Instance.WaitForJobToFinish(jobId, false, true, null);
			}
			finally
			{
				// Ends the load job even if waiting throws, so it does not stay registered with
				// the client job manager.
				ClientJobManager.Instance.EndJob(jobId);
			}

			// Only the export job's ID is kept; the base class follows that job and downloads the
			// resulting zip.
			jobIdOnServer = serverTMManager.BeginExportToZip(remoteResourceInfo.Guid, new TMExportParams());
		}

		/// <summary>
		/// Instantiates the importer object implementing the actual importing process, stores it in <see cref="ImportOrReplRemoveControllerBase{I, J}.importer"/>. 
		/// </summary>
		protected override void createImporter()
		{
			// New properties, pick-list values and bad property types in the zip are ignored, so
			// the import into the local TM does not fail on them.
			importer = new TMImporterFromZip(localInfo, TMFunctions.GetTM(localInfo.Guid), this.localFilePath, this, new TMImportParams()
			{
				TMStorageBehavior = TMStorageBehavior.CreateImport(TMNewPropertyBehavior.Ignore, TMNewPickListValueBehavior.Ignore, TMBadPropertyTypeBehavior.Ignore),
			});
		}

		protected override void afterRemoveFinished(bool removeFinishedOk, bool keepRemoteCopy)
		{
			// The server TM is deleted only when the import succeeded and the user chose not to
			// keep the remote copy.
			if (removeFinishedOk && !keepRemoteCopy)
			{
				// Permissions are read and stored before the delete, because they cannot be read
				// from the server once the TM is gone; sharing can reapply them later under the
				// local GUID.
				PermissionsStore.Instance.Store(serverUrl, localInfo.Guid, serverSecurityManager.ListObjectPermissionsDetails(remoteResourceInfo.Guid, PCREnum.Permissions));
				// Deleting a TM on the server can take a while, so the long remoting timeout is
				// used.
				using (RemotingInvocationContext c = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
				{
					serverTMManager.DeleteTM(remoteResourceInfo.Guid);
				}
			}
		}

		protected override Guid LocalResourceGuid
		{
			get { return localInfo.Guid; }
		}

		protected override Guid RemoteResourceGuid
		{
			get { return remoteResourceInfo.Guid; }
		}

		public override void UpdateResourceLastUsedTime()
		{
			importer.UpdateResourceLastUsedTime();
		}

		protected override bool createLocalResource()
		{
			// A second call reuses the local TM that was already created instead of prompting
			// again.
			if (localInfo != null)
			{
				return true;
			}

			// The clone keeps the remote settings but gets a new GUID, no URL and a local type, so
			// it never collides with the server TM.
			localInfo = remoteResourceInfo.Clone();
			localInfo.Directory = null;
			localInfo.Guid = Guid.NewGuid();
			localInfo.Type = global::RentaZo.Common.ResFx.ResourceType.Local;
			localInfo.Url = "";

			// The scheme is read from the remote info before the local TM exists, and it is copied
			// only when it differs from the default.
			TMMetaScheme scheme = TMFunctions.GetMetaScheme(remoteResourceInfo);

			string name, directory;
			if(GetLocalTMNameAndDirectory(out name, out directory))
			{
				localInfo.Name = name;
				localInfo.Directory = directory;

				try
				{
					TMFunctions.CreateLocal(localInfo);
					if (scheme != null && !scheme.IsDefault())
					{
						TMFunctions.SetMetaScheme(localInfo, scheme);
					}
					return true;
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TranslationMemory.ErrorCreatingTM.Text", true);
				}
			}
			// Reached when the dialog is cancelled or creation throws; the error has already been
			// reported to the user.
			return false;
		}

		protected virtual bool GetLocalTMNameAndDirectory(out string name, out string directory)
		{
			using (RemoveFromServerForm dlg = new RemoveFromServerForm(localInfo.Name, AppPreferences.Instance.TMPath, checkCanCreateTM, true))
			{
				dlg.Text = Res.GetUIString("RemoveFromServerForm", "DialogTitle", "TM");
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// keepRemoteCopy is set only on OK and is later read by afterRemoveFinished.
					keepRemoteCopy = dlg.KeepRemoteCopy;
					name = dlg.NameOfResource;
					directory = dlg.DirectoryOfResource;
					return true;
				}
			}
			name = null;
			directory = null;
			return false;
		}

		private bool checkCanCreateTM(string name, string directory)
		{
			// A directory that already exists counts as an existing TM, and returning false keeps
			// the dialog open.
			if (System.IO.Directory.Exists(directory))
			{
				string msg = ResMgr.Instance.GetString("TranslationMemory.TMAlreadyExists.Text");
				string caption = ResMgr.Instance.GetString("TranslationMemory.TMAlreadyExists.Caption");
				MessageBoxEx.ShowFromUIThread(string.Format(msg, name), caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			return true;
		}
	}
}
