using System;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.ReferenceDocuments.Transport
{
	///<summary>Controls the process of sharing corpus on server.</summary>
	public class ShareCorpusOnServerController :
		RentaZo.Common.ResFx.ShareResourceOnServerControllerBase<CorpusInfo>
	{
		/// <summary>
		/// Backing field for the lazily created remote proxy; it stays null until the first server
		/// call needs it.
		/// </summary>
		RentaZo.ReferenceDocuments.CorpusManager.IServerCorpusManager __serverCorpusManager;
		private RentaZo.ReferenceDocuments.CorpusManager.IServerCorpusManager serverCorpusManager
		{
			get
			{
				// The proxy is fetched only once per controller and then reused for every later
				// call against the same server URL.
				if (__serverCorpusManager == null)
					__serverCorpusManager = (RentaZo.ReferenceDocuments.CorpusManager.IServerCorpusManager)
						RentaZo.Common.Remoting.RemotingClientHelper.Instance.GetObject(
						typeof(RentaZo.ReferenceDocuments.CorpusManager.IServerCorpusManager), serverUrl,
						"ServerCorpusManager");

				return __serverCorpusManager;
			}
		}

		///<summary>Construction.</summary>
		public ShareCorpusOnServerController(CorpusInfo corpusInfo, string serverUrl) :
			base(corpusInfo, serverUrl)
		{
			// The base constructor runs before this check, so it receives the arguments unchecked.
			if(corpusInfo == null || string.IsNullOrEmpty(serverUrl))
				throw new ArgumentNullException();

			this.JobInfo.Description = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString(
				"JobManagement.JobDescription.ShareCorpusOnServerController"),corpusInfo.Name, serverUrl);
		}

		///<summary>Creates the exporter to be used.</summary>
		protected override void createExporter()
		{
			// The corpus is locked exclusively before packing so it cannot change while the zip is
			// written; releaseLocalResource drops this lock.
			CorpusFunctions.GetCorpusExclusive(localResourceInfo);
			exporter = new RentaZo.ReferenceDocuments.Transport.CorpusBinaryExporterToZip(localResourceInfo.Guid, localResourceInfo.FullPath,
				System.IO.Path.GetDirectoryName(localFilePath), System.IO.Path.GetFileName(localFilePath), this);
		}

		///<summary>Releases the exclusively locked local corpus.</summary>
		protected override void releaseLocalResource()
		{
			CorpusFunctions.ReleaseCorpusExclusive(localResourceInfo);
		}

		///<summary>Tells the server to import the uploaded file.</summary>
		protected override void beginShareOnServer()
		{
			//First check that the server supports the operation.
			if(!RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(
				RentaZo.Common.ResFx.ResourceManager.ResFXServerSupportedVersion, serverUrl))
				throw new ApplicationException("Server does not support this operation.");

			// The server imports the file already uploaded under uploadedFileGuid into the corpus
			// created under remoteResourceGuid, so both must be set before this call.
			jobIdOnServer = serverCorpusManager.BeginImportFromZip(remoteResourceGuid, uploadedFileGuid);
		}

		///<summary>If the job finished OK, and the user wanted, we delete the local copy.</summary>
		protected override void afterShareFinished(bool shareOK)
		{
			// The local copy is deleted only when the server job succeeded and the user chose not
			// to keep it; otherwise nothing local is removed.
			if(shareOK && deleteAfterSuccessfullShare)
				CorpusFunctions.DeleteCorpus(localResourceInfo);
		}

		///<summary>The local corpus' Guid.</summary>
		protected override System.Guid LocalResourceGuid
		{
			// The local info is cast to CorpusProperties here and elsewhere, so CorpusInfo is
			// expected to derive from it.
			get { return this.localResourceInfo.Guid; }
		}

		///<summary>Corpora have no last used time.</summary>
		public override void UpdateResourceLastUsedTime()
		{
		}

		///<summary>The export has finished, we need to open a connection to the server now, and
		///it's time for some user interaction.</summary>
		protected override bool createRemoteResource()
		{
			// The dialog is told whether stored permissions exist for this corpus on this server,
			// so it can offer to reapply them.
			RentaZo.Controls.ResFx.ShareOnServerForm form = new
				RentaZo.Controls.ResFx.ShareOnServerForm(localResourceInfo.Name,
				RentaZo.Networking.Common.PermissionsStore.Instance.HasStoredPermissionsForObject(
				serverUrl, localResourceInfo.Guid),
				new RentaZo.Controls.ResFx.ShareOnServerForm.OperationHandlerDelegate(formOKHandler));

			if(form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The checkbox asks to keep the copy, so its negation is stored.
				deleteAfterSuccessfullShare = !form.KeepTheLocalCopyAfterShare;
				return true;
			}
			// Cancelling the dialog returns false, and no remote corpus is created.
			return false;
		}

		///<summary>
		///Handles the click on OK in the Share Corpus on Server dialog.
		///Connects to the server and tries to share.
		///</summary>
		private void formOKHandler(System.ComponentModel.CancelEventArgs ce, string newName, bool reapplyPermissions)
		{
			// The remote corpus is created before any upload, so a name clash or missing rights
			// ends the share before time is spent uploading.
			try
			{
				//Let's begin with asking the server to start importing a file.
				//We do this with a Guid we got for the upload - we say upload complete from here.
				//This is also used to check privileges.
				//If something is wrong, we'll never upload, so much time will be saved.
				remoteResourceGuid = System.Guid.Empty;

				// A clone is changed so the locally held info keeps its own name and read-only
				// flag.
				CorpusInfo corpusInfoWithServerProps = localResourceInfo.Clone();
				corpusInfoWithServerProps.Name = newName;
				corpusInfoWithServerProps.ReadOnly = false; //We know, that we have a local lock.

				// The remoting call runs under a medium timeout that applies only inside this
				// block.
				using(RentaZo.Common.Remoting.RemotingInvocationContext ric = new
					  RentaZo.Common.Remoting.RemotingInvocationContext(
					  RentaZo.Common.Remoting.RemotingInvocationContext.TimeOutEnum.Medium))
				{
					remoteResourceGuid = (CorpusFunctions.CreateAndRegisterCorpus(serverUrl,
						corpusInfoWithServerProps, reapplyPermissions ?
						RentaZo.Networking.Common.PermissionsStore.Instance.Get(serverUrl,
						localResourceInfo.Guid) : null)).Guid;
				}

				// Stored permissions are removed only after CreateCorpus has returned, so a failed
				// create leaves them in place for a later attempt.
				if(reapplyPermissions)
				{
					//We used stored ones, so remove them.
					RentaZo.Networking.Common.PermissionsStore.Instance.Remove(serverUrl,
						localResourceInfo.Guid);
				}
			}
			catch(RentaZo.Common.ResouceAlreadyExistsException raee)
			{
				string message = raee.Message;
				RentaZo.Security.Client.MessageBoxExForClientSessionManager.ShowInvokeMainForm(message, RentaZo.Common.AppDefines.AppName,
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				// A name clash is shown to the user and the dialog stays open, so another name can
				// be entered.
				ce.Cancel = true;
			}
			catch
			{
				// Any other failure also keeps the dialog open, and the exception is then rethrown
				// to the caller.
				ce.Cancel = true;
				throw;
			}
		}

		///<summary>Creates the job state holding the current state of the share.</summary>
		protected override RentaZo.Common.Job.ResumableJobStateBase createJobState()
		{
			// Every field needed to resume is copied; createJobPrototypeWithThisState must restore
			// the same set, with the server URL and local info going through the constructor.
			ShareCorpusOnServerJobStateBase result = new ShareCorpusOnServerJobStateBase();
			result.DeleteAfterSuccessfullShare = this.deleteAfterSuccessfullShare;
			result.JobIdOnServer = this.jobIdOnServer;
			result.LocalFilePath = this.localFilePath;
			result.LocalResourceInfo = this.localResourceInfo;
			result.RemoteResourceGuid = this.remoteResourceGuid;
			result.UploadOffset = this.uploadOffset;
			result.ServerURL = this.serverUrl;
			result.UploadedFileGuid = this.uploadedFileGuid;

			return result;
		}

		[Serializable]
		///<summary>Jobstate for the Share Corpus on Server job.</summary>
		public class ShareCorpusOnServerJobStateBase :
			RentaZo.Common.ResFx.ShareResourceOnServerControllerBase<CorpusInfo>.RemoveResourceFromServerJobStateBase
		{
			///<summary>Creates the job prototype with the current state. See base class.</summary>
			protected override RentaZo.Common.Job.IResumableJob createJobPrototypeWithThisState()
			{
				// The constructor rebuilds the job description and rejects a null corpus or an
				// empty URL, so a saved state without either cannot be resumed.
				ShareCorpusOnServerController result = new ShareCorpusOnServerController(this.LocalResourceInfo,
					this.ServerURL);
				result.deleteAfterSuccessfullShare = this.DeleteAfterSuccessfullShare;
				result.jobIdOnServer = this.JobIdOnServer;
				result.localFilePath = this.LocalFilePath;
				result.remoteResourceGuid = this.RemoteResourceGuid;
				result.uploadOffset = this.UploadOffset;
				result.uploadedFileGuid = this.UploadedFileGuid;

				return result;
			}
		}
	}
}
