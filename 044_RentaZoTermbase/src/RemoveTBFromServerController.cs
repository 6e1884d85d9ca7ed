using System;
using System.Text;
using RentaZo.Termbase.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Common.ResFx;
using RentaZo.Common.Remoting;
using RentaZo.Common.Job;
using RentaZo.Common.Application;
using RentaZo.Security;
using RentaZo.Common;
using System.Windows.Forms;
using System.IO;
using RentaZo.Controls.ResFx;
using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Moves a server termbase to the local machine. The server exports it to a zip, the client
	/// downloads and imports it into a new local termbase, and the server copy is deleted unless
	/// the user chose to keep it.
	/// </summary>
	// On the current (not resumable) remove base, as 136's RemoveTMFromServerController and 016's RemoveCorpusFromServerController: the
	// zip importer it runs, TBImporterFromZip, is a plain job with no resumable state, so the older job state is kept out (#if below).
	public class RemoveTBFromServerController : RemoveResourceFromServerControllerBase<TBGlobalInfo, IGuiContext>
	{
		public RemoveTBFromServerController(TBGlobalInfo remoteTBGlobalInfo)
			: base(remoteTBGlobalInfo, remoteTBGlobalInfo.Url)
		{
			// This check comes after the base constructor has already dereferenced
			// remoteTBGlobalInfo.Url.
			if (remoteTBGlobalInfo == null)
			{
				throw new ArgumentNullException();
			}

			JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.RemoveTBFromServerController"), remoteTBGlobalInfo.Name, remoteTBGlobalInfo.Url);
		}

		IServerTermbaseManager __serverTBManager;
		/// <summary>
		/// The server proxy is created lazily on first use and then reused.
		/// </summary>
		IServerTermbaseManager serverTBManager
		{
			get
			{
				if (__serverTBManager == null)
				{
					__serverTBManager = (IServerTermbaseManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), serverUrl, "ServerTermbaseManager");
				}

				return __serverTBManager;
			}
		}

		ISecurityManager __serverSecurityManager;
		ISecurityManager serverSecurityManager
		{
			get
			{
				if (__serverSecurityManager == null)
				{
					__serverSecurityManager = new RentaZo.Networking.Common.Security.LocalizedSecurityManagerWrapper(
						(ISecurityManager)RemotingClientHelper.Instance.GetObject(typeof(ISecurityManager), serverUrl, "SecurityManager"));
				}
				return __serverSecurityManager;
			}
		}

		protected override void beginRemoveFromServer()
		{
			// Servers below the minimum supported version are rejected before anything is
			// registered or started on the server.
			if (!ClientSessionManager.Instance.IsServerVersionMinimum(ResourceManager.ResFXServerSupportedVersion, this.serverUrl))
				throw new System.ApplicationException("Server does not support this operation.");

			TermbaseManager.Instance.UpdateRemoteRegistrations(new Guid[] { remoteResourceInfo.Guid }, false, false);

			this.jobIdOnServer = this.serverTBManager.BeginExportToZip(remoteResourceInfo.Guid);
		}

		/// <summary>
		/// Creates the importer.
		/// </summary>
		protected override void createImporter()
		{
			// The local termbase must be registered before GetProjectInfo can return its project
			// info.
			TermbaseManager.Instance.AddAsNotProject(localInfo);

			ITermBase projectInfo = TBFunctions.GetTB(localInfo.Guid);
			
			// A non-null importerState lets the importer resume an interrupted import.
			importer = new TBImporterFromZip(projectInfo, localFilePath, this, ClientSessionManager.Instance.GetServerVersion(serverUrl));
		}

		protected override void afterRemoveFinished(bool removeFinishedOk, bool keepRemoteCopy)
		{
			TermbaseManager.Instance.RemoveAsNotProject(localInfo);

			// Permissions are copied to the local store before the delete, because they can no
			// longer be read from the server afterwards.
			if (removeFinishedOk && !keepRemoteCopy)
			{
				// Syncronize permissions first!
				PermissionsStore.Instance.Store(
					serverUrl, localInfo.Guid,
					serverSecurityManager.ListObjectPermissionsDetails(remoteResourceInfo.Guid, PCREnum.Empty));

				// The delete gets a five-minute remoting timeout.
				using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.FiveMinutes))
				{
					serverTBManager.DeleteTB(remoteResourceInfo.Guid);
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
			// When a job resumes, localInfo is restored from the saved state, so the local
			// termbase is not created a second time.
			if (localInfo != null)
				return true;			// the local TB was created before

			//First, let's create the local info, it should be a clone of the remote TB.
			localInfo = this.remoteResourceInfo.Clone();
			// The clone gets a fresh Guid and no URL or directory, so it cannot be confused with
			// the server original.
			localInfo.Directory = null;
			localInfo.Guid = Guid.NewGuid();
			localInfo.Type = ResourceType.LocalTB;
			localInfo.Url = null;

			string name = null;
			string directory = null;
			if (GetLocalTBNameAndDirectory(out name, out directory))
			{
				localInfo.Name = name;
				localInfo.Directory = directory;

				try
				{
					localInfo = TBFunctions.CreateLocal(localInfo);
					return true;
				}
				catch (Exception e)
				{
					string msg = RentaZoResourceManager.Instance.GetString("TranslationMemory.ErrorCreatingTM.Text");
					ExceptionHandler.Instance.WrapAndProcess(e, msg);
				}
			}

			return false;
		}

		/// <summary>
		/// Besides the name and directory, this sets keepRemoteCopy from the dialog. On cancel,
		/// both out values are null and the method returns false.
		/// </summary>
		protected virtual bool GetLocalTBNameAndDirectory(out string name, out string directory)
		{
			using (RemoveFromServerForm f = new RemoveFromServerForm(localInfo.Name, AppPreferences.Instance.TBPath, checkCanCreateTB))
			{
				f.DirectoryOfResource = AppPreferences.Instance.TBPath;
				f.Text = ResourceUI.GetUIString("RemoveFromServerForm", "DialogTitle", "TB");

				if (f.ShowDialog() == DialogResult.OK)
				{
					keepRemoteCopy = f.KeepRemoteCopy;
					name = f.NameOfResource;
					directory = f.DirectoryOfResource;

					return true;
				}
				else
				{
					name = directory = null;
					return false;
				}
			}
		}

		/// <summary>
		/// An existing directory blocks creation, so an existing termbase is never overwritten.
		/// </summary>
		private bool checkCanCreateTB(string name, string directory)
		{
			if (Directory.Exists(directory))
			{
				string msg = RentaZoResourceManager.Instance.GetString("Termbase.TBAlreadyExists.Text");
				string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBAlreadyExists.Caption");

				MessageBoxEx.ShowInvokeMainForm(String.Format(msg, name), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return false;
			}

			return true;
		}

#if OLDER_RESUMABLE_REMOVE // the older resumable job state (147's RemoveResourceFromServerControllerBase<T>), kept out
		/// <summary>
		/// Everything saved here is restored in createJobPrototypeWithThisState, so any field added
		/// to one must be added to the other.
		/// </summary>
		protected override ResumableJobStateBaseOld createJobState()
		{
			RemoveTBFromServerJobStateBase state = new RemoveTBFromServerJobStateBase();
			state.DownloadOffset = downloadOffset;
			state.ImporterState = importerState;
			state.JobIdOnServer = jobIdOnServer;

			state.LocalFilePath = this.localFilePath;
			state.LocalResourceInfo = this.localInfo;
			state.RemoteResourceInfo = this.remoteResourceInfo;

			state.KeepRemoteCopy = this.keepRemoteCopy;

			return state;
		}

		[Serializable]
		public class RemoveTBFromServerJobStateBase : RemoveResourceFromServerJobStateBase
		{
			protected override IResumableJobOld createJobPrototypeWithThisState()
			{
				return new RemoveTBFromServerController(this.RemoteResourceInfo)
				{
					downloadOffset = this.DownloadOffset,
					jobIdOnServer = this.JobIdOnServer,
					localFilePath = this.LocalFilePath,
					localInfo = this.LocalResourceInfo,
					importerState = this.ImporterState,
					keepRemoteCopy = this.KeepRemoteCopy,
				};
			}
		}
#endif
	}
}
