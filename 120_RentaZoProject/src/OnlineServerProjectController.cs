using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.Activator.Common;
using RentaZo.Alignment;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.Networking.Common.ServerProject;
using Belikov.GenuineChannels.GenuineExceptions;
using RentaZo.Project;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.Translation2SQL;
using IServerDocumentManager = RentaZo.Networking.Common.ServerDocument.IServerDocumentManager;
// The older document record: a project document's record is ProjectTranslationDocumentInfo.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TimeStamp = Bridarix.Utils.TimeStamp;
// The project's record is its public ProjectInfo (the older code read the private field); the compact buffer and the
// serializer are Bridarix's.
using ByteBuffer = Bridarix.Utils.Serialization.ByteBuffer;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
// The server's update tasks carry their current names: a document replaced because of its alignment data is
// updated in place (Update), one replaced because its target language changed is downloaded again (FullDownload),
// DeleteDocumentFromProject is Remove and UpdateDocumentMetadata MetaOnly. The change list is sent with two-byte
// lengths (B2), as the server's result is read; the remote file downloader takes no project type now.
// An online-document project is a local copy whose connect info says its documents are the server's
// (ServerProjectConnectInfo.ServerDocumentProject; the older ProjectInfoCore.OnlineDocumentProject). The processing
// failures are ProjectProcessingException's (the older ServerProjectImportController.ProcessingException; its
// ThrowWithResID is Throw with the string of the id). The compact result is read from servers of the server document
// manager's second interface, the class's own serverDocManagerInterfaceV2 (3.2.10), which it names nowhere else (the older
// RentaZoVersions.CompactSerializationInterfaceChangeVersion is in no part; the change list is sent compact to any server). A document's online data is set by
// its SetServerDocumentProperties (the older SetOnlineDocumentData: its name on the server is the document's name; the
// data keeps the origin server and server project, the type an online document's, OnlineDesktop, and the role it holds);
// its percent updated by UpdateStatusPercent (the older scope's UpdateDocPercent); its rows written through the older
// data's accessor (DataAccessor; Accessor is the current rows').

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for OnlineServerProjectController.
	/// </summary>
	public partial class OnlineServerProjectController
	{
#region Fields and Properties

		// Members to use in member functions
		private ProjectDocument projectDocument = null;
		private IServerDocumentManager serverDocManager = null;
		private IServerProjectManager serverProjectManager = null;
		private Form ownerForm = null;
		private ProgressForm progressForm = null;
		private TranslationDocInfo translationDocInfo = null;
		private RentaZo.Translation2SQL.DocumentChangeInfo documentChangeLog = null;
		private string serverUrl = null;

		private static string messageSummary = RentaZoResourceManager.Instance.GetTrickyString(
			"ServerProject.OnlineDocumentServer.UpdateSummary");
		private static string messageNewDoc = RentaZoResourceManager.Instance.GetTrickyString(
			"ServerProject.OnlineDocumentServer.UpdateTypeNew");
		private static string messageDocRemoved = RentaZoResourceManager.Instance.GetTrickyString(
			"ServerProject.OnlineDocumentServer.UpdateTypeRemoved");
		private static string messageDocUpdated = RentaZoResourceManager.Instance.GetTrickyString(
			"ServerProject.OnlineDocumentServer.UpdateTypeUpdated");

        private static RentaZoVersion serverDocManagerInterfaceV2 = new RentaZoVersion(3, 2, 10);

		private bool hasError = false;
		private bool cancelled = false;
		private bool documentWasRemoved = false;
		private bool documentWasReimported = false;
        private bool suppressFullDownloadJustUpdateInstead = false;
        private bool suppressByDocResult = false;

#endregion

#region Running the operation

		/// <summary>
		/// Runs the delegate on a thread-pool thread while this UI thread keeps pumping messages
		/// every 300 ms, so the progress window stays responsive and its Cancel button can set the
		/// cancelled flag. The flags are reset first because they decide the result that the
		/// Execute methods return.
		/// </summary>
		private void runOperation(SimpleDelegate delegateToRun)
		{
			this.cancelled = false;
			this.hasError = false;

			this.progressForm = new ProgressForm();
            this.progressForm.Text = RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdateProgressCaption");
			this.progressForm.HeaderText = this.progressForm.Text;
			this.progressForm.Start();
			this.progressForm.Owner = this.ownerForm;

			// Re-enables the owner form when the progress window closes. The cancel handler is
			// detached again in the finally block, but this Closed handler stays attached.
			this.progressForm.Closed += new EventHandler(progressForm_Closed);
			this.progressForm.OnCancel += new ProgressForm.CancelEventHandler(handleCancel);

            this.progressForm.Show();

			try
			{
				// Begin running...
				System.IAsyncResult ar = delegateToRun.BeginInvoke(null, null);
				// The loop ends either when the worker finishes or when the user cancels. On
				// cancel, the worker is not waited for and may still be running.
				while (!ar.IsCompleted && !this.cancelled)
				{
					System.Threading.Thread.Sleep(300);
					System.Windows.Forms.Application.DoEvents();
				}
                if (!this.cancelled)
                {
                    // EndInvoke rethrows any exception raised inside the delegate, so worker
                    // failures reach the catch blocks below. It is skipped after a cancel because
                    // it would block until the worker finished.
                    delegateToRun.EndInvoke(ar);
                }
                else
                {
                    this.handleCancel();
                    string canceledMessage = RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdateProgressCancelled");
                    MessageBox.Show(canceledMessage);
                }
			}
			catch (AsyncProcessingBase.ProcessingCancelledException)
			{
				this.handleCancel();
                string canceledMessage = RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdateProgressCancelled");
                MessageBox.Show(canceledMessage);
			}
			catch (Exception ex)
			{
				// Marks the run as failed so the caller gets false. The error is wrapped with the
				// update-failed caption and passed to the application exception handler instead of
				// being rethrown.
				this.hasError = true;

				this.progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Failed"), 
				                                 System.Drawing.Color.Red);

                string caption = RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdateProgressFailed");
                RentaZo.Common.Application.RentazoAppException rentazoEx = new RentaZo.Common.Application.RentazoAppException(caption
                    , ex);
                RentaZo.Common.Application.ExceptionHandler.Instance.Process(rentazoEx);
            }
			finally
			{
				this.progressForm.OnCancel -= new ProgressForm.CancelEventHandler(this.handleCancel);

				// The progress window closes by itself only after a clean run that requests it.
				// After a cancel or an error it stays open in its finished state so the user can
				// read the log.
				if (!this.cancelled && !this.hasError)
				{
					if (this.progressForm.CloseOnFinish)
					{
						this.progressForm.Close();
						this.progressForm = null;
					}
					else
					{
						this.progressForm.SafeAppendLine("");
						this.progressForm.Finish2(this.hasError, false, false);
					}
				}
				else
				{
					this.progressForm.SafeAppendLine("");
					this.progressForm.Finish2(this.hasError, false, false);
				}
			}
		}

		private void progressForm_Closed(object sender, EventArgs e)
		{
			if (this.ownerForm != null)
			{
				this.ownerForm.Enabled = true;
			}
		}

		/// <summary>
		/// Sets the flag polled by the wait loops in runOperation and doConnect, then lets the
		/// progress window cancel its own work.
		/// </summary>
		private void handleCancel()
		{
			this.cancelled = true;
			this.progressForm.Cancel();
		}

#endregion

		/// <summary>
		/// Connects a project and a server machine, so that the project can fetch online docs from this server machine.
		/// </summary>
		/// <param name="owner">The form to be used as owner of the progress window.</param>
		/// <param name="projectDoc">The project to connect.</param>
		/// <param name="serverDocManager">The ServerDocumentManager object to use for server communication.</param>
		/// <param name="serverProjectManager">The ServerProjectManager object to use for server communication.</param>
		/// <param name="serverUrl">The URL of the server to connect.</param>
		/// <returns>True if the process was successful. False if it failed or the user cancelled it.</returns>
		public static bool ExecuteConnect(Form owner, ProjectDocument projectDoc, 
			IServerDocumentManager serverDocManager, IServerProjectManager serverProjectManager, 
			string serverUrl)
		{
			// Only local copies of online server projects can be connected. Any other project is
			// rejected before a controller is created.
			if (!projectDoc.IsLocalCopyProject || 
				!projectDoc.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject)
			{
				throw new InvalidOperationException("The project is not a server project or not an online server project.");
			}

			OnlineServerProjectController controller = new OnlineServerProjectController();

			controller.ownerForm = owner;
			controller.projectDocument = projectDoc;
			controller.serverDocManager = serverDocManager;
			controller.serverProjectManager = serverProjectManager;
			controller.serverUrl = serverUrl;

			// Run...
			controller.runOperation(new SimpleDelegate(controller.doConnect));

			// Success means the run neither failed nor was cancelled by the user.
			return !controller.hasError && !controller.cancelled;
		}

		/// <summary>
		/// Runs on the worker thread started by runOperation. It sends the local server timestamps
		/// of every online document, waits for the server to work out the differences, and
		/// downloads the list of changes. It then replaces, removes or patches documents, and
		/// prints a summary unless suppressByDocResult is set.
		/// </summary>
		private void doConnect()
		{
			this.progressForm.SafeAppendLine(
				RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.QueryServer"));
			this.progressForm.SafeAppendLine(
				RentaZoResourceManager.Instance.GetString("Common.InProgress"));

			ClientSessionManager.Instance.ValidateAndGetUserSession(this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName);
			ServerInfo si = ClientSessionManager.Instance.GetServerInfo(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName);
			// Without a server entry and a non-empty user SID, the role query and all later calls
			// cannot be made, so the connect is stopped here.
			if (si == null || si.UserSid == Guid.Empty)
                ProjectProcessingException.Throw("Cannot connect to server.");

			// We query the role the user has on this server so that we can save this data
			// in the local project's metadata. This way online docs can be displayed with their
			// server icon and color when the project is offline as well, based on the roles set up
			// when it was online.
			this.projectDocument.UpdateUserRolesInOnlineProject(
				this.serverProjectManager.GetUserRoleInServerProject(
				this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
				si.UserSid));

			// Calculate local changes to be uploaded
			List<RentaZo.Translation2SQL.DocumentChangeInfo> localUpdates=new List<RentaZo.Translation2SQL.DocumentChangeInfo>();
            // Only online documents are reported. For each one the server receives its last server
            // modification time, its last import time, its name, its language and its guid, and
            // from these it decides what has changed.
            foreach (TranslationDocInfo tdi in projectDocument.TranslationInfos)
			    if (tdi.IsOnlineDocument)
			    {
                    using(TranslationDocumentScope scope = new TranslationDocumentScope(tdi, projectDocument))
                        localUpdates.Add(
					        new RentaZo.Translation2SQL.DocumentChangeInfo(
					        scope.Document._data.LastModifiedInServerDB,
					        scope.Document._data.LastImportedTime,
						    scope.Document.Name,
						    scope.Document.TargetLangCode,
						    scope.Document.DocumentGuid
					        )
					        );
			    };

			IList<RentaZo.Translation2SQL.DocumentChangeInfo> remoteUpdatesList;

			// Perform connect
			using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.InfiniteSynchronousComm))
			{
			    try
			    {
                    // Contacts the server first so that its version is known. This matters before
                    // downloadDocUpdateResultFromServer picks a deserialization format by server
                    // version.
                    ClientSessionManager.Instance.GetServerVersion(serverUrl);

					this.progressForm.SafeAppendLine(
						RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.OnConnect.UploadingLocalData"));
					this.progressForm.SafeAppendLine(
						RentaZoResourceManager.Instance.GetString("Common.InProgress"));

                    // Sets the starting capacity of the buffer used to serialize the local change
                    // list for upload.
                    ByteBuffer compactBuffer = new ByteBuffer(200000);
                    byte[] localUpdates_marshalled = 
                            ByteBuffer.CompactSaveArrayAndGetBytes<RentaZo.Translation2SQL.DocumentChangeInfo>(compactBuffer, localUpdates, false, ByteBuffer.StoreLenInBytes.B2, true);
                    System.Guid sessionId = 
                        this.serverDocManager.BeginConnectProject(
							this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
							localUpdates_marshalled);
					this.progressForm.SafeSetLastLineText(
						RentaZoResourceManager.Instance.GetString("Common.Done"));

					this.progressForm.SafeAppendLine(
						RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.OnConnect.ServerExaminigChanges"));
					this.progressForm.SafeAppendLine(
						RentaZoResourceManager.Instance.GetString("Common.InProgress"));

					try
					{
						// Polls the server every 300 ms until the update result is ready.
						// Returning on cancel still runs the finally block below, which ends the
						// server session.
						while (!this.cancelled && 
							   !this.serverDocManager.GetIsDocumentUpdateReady(sessionId))
						{
							System.Threading.Thread.Sleep(300);
							System.Windows.Forms.Application.DoEvents();
						}
						if (this.cancelled)
							return;
						this.progressForm.SafeSetLastLineText(
							RentaZoResourceManager.Instance.GetString("Common.Done"));

						this.progressForm.SafeAppendLine(
							RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.OnConnect.DownloadingChanges"));
						this.progressForm.SafeAppendLine(
							RentaZoResourceManager.Instance.GetString("Common.InProgress"));

						remoteUpdatesList = 
							(IList<RentaZo.Translation2SQL.DocumentChangeInfo>)
							downloadDocUpdateResultFromServer(
								sessionId, this.serverDocManager, this.serverUrl, true);
					}
					finally
					{
						// Always releases the server-side update session, whether the download
						// succeeded, failed or was cancelled.
						this.serverDocManager.EndGetDocumentUpdateResultBytes(sessionId);
					}
					this.progressForm.SafeSetLastLineText(
						RentaZoResourceManager.Instance.GetString("Common.Done"));
				}
				catch (ServerDidNotReply)
				{
					this.progressForm.SafeSetLastLineText(
						RentaZoResourceManager.Instance.GetString("Common.Failed"), 
						Color.Red);

					ProjectProcessingException.Throw(
						RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.OnReimport.NoServerReply"));
					// ProjectProcessingException.Throw always throws, so control never reaches
					// this return.
					return; // This will never be executed. It's needed only for the compilator
				}
				catch (Exception ex)
				{
					this.progressForm.SafeSetLastLineText(
						RentaZoResourceManager.Instance.GetString("Common.Failed"), 
						Color.Red);
					ProjectProcessingException.Throw(ex);
					return; // This will never be executed. It's needed only for the compilator
				}
			}

			if (this.cancelled)
				return;

			// Now we have remote changes as well
			this.progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
			this.progressForm.SafeAppendLine("");

			// Fetch file blobs
			this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("ServerProjectImport.DownloadingFiles"));
			this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));

			// Removals are only prepared while the change list is scanned. They are committed
			// after all imports have run, so that a failure while downloading or importing does
			// not leave documents half-removed.
			List<TranslationDocInfo> tdisToRemove = new List<TranslationDocInfo>();
			{
			    TranslationDocInfo trDocInfo;
			    // Groups replacements by document name, sorted. All target languages of one name
			    // share a single downloaded file and are imported from it together in one call.
			    SortedList<string,List<RentaZo.Translation2SQL.DocumentChangeInfo>> grouped=new SortedList<string,List<RentaZo.Translation2SQL.DocumentChangeInfo>>();
			    foreach(RentaZo.Translation2SQL.DocumentChangeInfo changeInfo in remoteUpdatesList)
			    {
				    // A target-language change means the whole document must be downloaded again
				    // and reimported. With suppressFullDownloadJustUpdateInstead set, such changes
				    // are instead handled as in-place updates further down.
				    if (changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.FullDownload &&
                         !suppressFullDownloadJustUpdateInstead
                        )
				    {
				        // Rejects server-supplied names that would resolve outside the Source
				        // Files folder before the name is used to build a download or import path.
				        checkDocumentFileInFolder(System.IO.Path.Combine(projectDocument.ProjectDirectory, "Source Files"), changeInfo.DocName);
				        List<RentaZo.Translation2SQL.DocumentChangeInfo> list;
				        if (!grouped.TryGetValue(changeInfo.DocName, out list))
				        {
				            list = new List<RentaZo.Translation2SQL.DocumentChangeInfo>();
				            grouped.Add(changeInfo.DocName, list);
				        }
				        list.Add(changeInfo);
                        trDocInfo = this.projectDocument.TranslationInfos.FilterForTargetLang(changeInfo.TargetLangCode).FirstOrDefault(d => d.Name == changeInfo.DocName); // the older GetTrDocInfoByNameAndLang
				        if (trDocInfo != null)
				        {
                            // The existing local document for that name and language is prepared
                            // for removal, because the reimport creates a new one in its place.
                            // (The current removal is one step, RemoveDocument at the commit below: nothing is prepared.)
                            tdisToRemove.Add(trDocInfo);
				        }
				    }

				    if (changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.Remove)
				    {
						trDocInfo = this.projectDocument.TranslationInfos.GetTrDocInfoByGuid(changeInfo.DocumentGuid);
						if (trDocInfo != null)
						{
						    // (The current removal is one step, RemoveDocument at the commit below: nothing is prepared.)
							tdisToRemove.Add(trDocInfo);
						}
				    }
                }
			    
			    try
			    {
				    StringCollection fileList = new StringCollection();

                    // Each name in the group becomes one file to download. For example, a name "A"
                    // reported for two languages still yields the single file "A.mbd".
                    foreach(string s in grouped.Keys)
                        fileList.Add(s + ".mbd");

				    // The downloader is not called when nothing needs replacing.
				    if (fileList.Count > 0)
					    RemoteFileDownloader.ExecuteRemoteFileDownloadInCurrentThread(this.progressForm, RentaZoApp.Instance.MainWindow, 
						    projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, projectDocument.Name,
						    projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
						    fileList, 
						    System.IO.Path.Combine(projectDocument.ProjectDirectory, "Source Files"));
			    }
			    catch
			    {
				    // Any download failure is replaced by the generic failed-to-download error,
				    // and the original exception is not kept.
				    ProjectProcessingException.Throw(RentaZoResourceManager.Instance.GetString("ServerProjectImport.FaildToDownload"));
			    }
			    if (this.cancelled)
				    return;
			    this.progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));

			    this.progressForm.SafeAppendLine("");
			    this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments"));
			    this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
			    string sourceDirectory = System.IO.Path.Combine(projectDocument.ProjectDirectory, "Source Files\\");
			    {
                    foreach (KeyValuePair<string, List<RentaZo.Translation2SQL.DocumentChangeInfo>> p in grouped)
				    {
                        // A 1×n table of guids, one per language, in the same order as langList.
                        // For example, three languages of "A.mbd" give docList[0,0..2] and
                        // langList[0..2].
                        Guid[,] docList = new Guid[1, p.Value.Count];
                        string file=sourceDirectory + p.Key + ".mbd";
                        int i = 0;
                        bool b;
                        List<string> langList = new List<string>();
                        foreach (RentaZo.Translation2SQL.DocumentChangeInfo changeInfo in p.Value)
                        {
                            // A target language the project does not have yet is added on the UI
                            // thread through Invoke before the import. Otherwise the import would
                            // not have that language to assign the document to.
                            if (!projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Contains(changeInfo.TargetLangCode))
                            {
                                RentaZoApp.Instance.MainWindow.Invoke(new MethodInvoker(delegate
                                    {
                                        projectDocument.DocumentControl.AddLanguage(AddLanguageOptions.CreateForSimpleAdd(
                                            changeInfo.TargetLangCode //besideLanguage
                                            ));
                                    }));
                            }
                            langList.Add(changeInfo.TargetLangCode);
                            docList[0, i++] = changeInfo.DocumentGuid;
                        }
                        TranslationDocImportController.ExecuteInCallersThread(this.progressForm, 
                            TranslationDocImportControllerBase.ImportModeEnum.Bilingual,
                            projectDocument, 
                            langList,
                            docList, new string[] { file }, null, out b);
                        // Import errors do not stop the loop. They only mark the whole run as
                        // failed.
                        hasError |= b;
                        langList.Clear();
				    }

				    // Removing done here, because this part is not allowed to throw exceptions. No cleanup path.
				    foreach (TranslationDocInfo tdiToRemove in tdisToRemove)
				    {
						// This runs after every import, so the old documents disappear only once
						// their replacements have been imported.
						this.projectDocument.CommitRemoveDocument(tdiToRemove);
				    }

				    // Process remotely updated docs
				    foreach (RentaZo.Translation2SQL.DocumentChangeInfo changeInfo in remoteUpdatesList)
				    {
				        if (changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.Remove)
					    {
                            // Have been deleted already (in "tdisToRemove")
					    }
					    else
					    {

                            TranslationDocInfo tdi =
                                this.projectDocument.TranslationInfos.GetTrDocInfoByGuid(changeInfo.DocumentGuid);
                            // Every change other than a delete must match a document by guid,
                            // including documents that were just reimported. A missing match stops
                            // the rest of the update.
                            if (tdi == null)
                                throw new Exception("TranslationDocInfo not found.");


					        if (changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.MetaOnly)
					        {
						        SetDocumentMeta(tdi, projectDocument, changeInfo, true, false);
					        }
					        else
					        {

                                // Content maybe has changed. 
                                using(TranslationDocumentScope scope=new TranslationDocumentScope(tdi, projectDocument))
                                    {
                                        // Replaced documents are new local documents, so they are
                                        // marked as online again and linked to the server and
                                        // project before their segments are patched.
                                        if (changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.FullDownload ||
                                            changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.Update
                                            )
                                        {
                                                //has its own transaction in it...
                                                SetOnlineDocumentProperties(
                                                    tdi, changeInfo.LastModifiedInServerDB, changeInfo.LastImportedTime, tdi.Name,
                                                    projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                                                    projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                                                    projectDocument,
                                                    false
                                                    );
                                        }

					                    // Idx, Source, Target and Status are parallel lists. Entry
					                    // i overwrites segment Idx[i], so all four must have the
					                    // same length and every Idx value must be a valid segment
					                    // index.
					                    for (int i = 0; i < changeInfo.Idx.Count; i++)
					                    {
						                    int idx = changeInfo.Idx[i];
                                            scope.Document._data._source[idx] = changeInfo.Source[i];
                                            scope.Document._data._target[idx] = changeInfo.Target[i];
                                            scope.Document._data._translationStatusCollection[idx] = changeInfo.Status[i];
                                            // Statuses that came from the server are bound to this
                                            // document's status info and marked dirty so that the
                                            // save writes them.
                                            scope.Document._data._translationStatusCollection[idx].DocumentStatusInfo = scope.Document.DocumentStatusInfo;
						                    scope.Document._data._translationStatusCollection[idx].dirty = true;
					                    }

                                        // The server timestamps are stored so that the next
                                        // connect reports this document as up to date.
                                        scope.Document._data.LastModifiedInServerDB = changeInfo.LastModifiedInServerDB;
                                        scope.Document._data.LastImportedTime = changeInfo.LastImportedTime;

					                    SetDocumentMeta(tdi, projectDocument, changeInfo, false, false);

                                        scope.Document.UpdateStatusPercent();

                                        try
                                        {
                                            // Stops the save from sending these server-originated
                                            // changes back to the server. The flag is restored
                                            // even if the save throws.
                                            scope.Document.DoNotCommitToServer = true;
                                            saveDocumentOnHeaderChanged(scope.Document, projectDocument);
                                        }
                                        finally
                                        {
                                            scope.Document.DoNotCommitToServer = false;
                                        }
					                }
					        }
					    }
				    }
			    }
            }

			this.progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
			// Saving is allowed again once the changes have been applied.
			this.projectDocument.blockSaving = false;
			{
			    if( !suppressByDocResult ){
			        string message = "\n" + OnlineServerProjectController.messageSummary;
			        bool changed = false;
			        foreach (RentaZo.Translation2SQL.DocumentChangeInfo changeInfo in remoteUpdatesList)
			        {
				        switch (changeInfo.ToDo)
				        {
					        case RentaZo.Translation2SQL.ServerDocUpdateTask.Update:
						        message += "\n" + 
							        string.Format(OnlineServerProjectController.messageDocUpdated, 
							        changeInfo.DocName, changeInfo.TargetLangCode, changeInfo.DocumentGuid);
						        changed = true;
						        break;
					        case RentaZo.Translation2SQL.ServerDocUpdateTask.FullDownload:
                                // When full downloads are suppressed, a language change was
                                // applied as a plain update and is reported as one.
                                if (suppressFullDownloadJustUpdateInstead) goto case RentaZo.Translation2SQL.ServerDocUpdateTask.Update;
						        message += "\n" + 
							        string.Format(OnlineServerProjectController.messageNewDoc, 
							        changeInfo.DocName, changeInfo.TargetLangCode, changeInfo.DocumentGuid);
						        changed = true;
						        break;
					        case RentaZo.Translation2SQL.ServerDocUpdateTask.Remove:
						        message += "\n" + 
							        string.Format(OnlineServerProjectController.messageDocRemoved, 
							        changeInfo.DocName, changeInfo.TargetLangCode, changeInfo.DocumentGuid);
						        changed = true;
						        break;
				        }
			        }
			        if (changed)
			        	this.progressForm.SafeAppendLine(message);
                }
			}
        }

        /// <summary>
        /// Reads the serialized update result in 32 KB chunks until the server returns 0 bytes. For
        /// example, a 70 KB result comes back as 32 KB, 32 KB, 6 KB, then 0. A ServerDidNotReply is
        /// retried, but three consecutive failures rethrow it. listIsExpected picks between
        /// returning the whole array and returning its single element.
        /// </summary>
        private static object downloadDocUpdateResultFromServer(System.Guid sessionId, RentaZo.Networking.Common.ServerDocument.IServerDocumentManager serverDocManager, string serverUrl, bool listIsExpected)
		{

			// Retrieve the serialized update result in packages
			System.IO.MemoryStream retVal=new System.IO.MemoryStream();
			byte []bytes;
			int bytesRead=0;
			int retryCount=3;
			long offset=0;
			do
			{
				try
				{
					bytes=null;
					bytesRead=serverDocManager.GetDocumentUpdateResultBytes(sessionId, out bytes, 32*1024, offset);
				}
				catch(ServerDidNotReply)
				{
					if((--retryCount)<=0)
						throw;
					// Setting bytesRead to 1 keeps the do-while loop going, so the same offset is
					// requested again after a failed reply.
					bytesRead=1;
					continue;
				}
				if(bytesRead>0)
				{
					retVal.Write(bytes, 0, bytesRead);
					offset+=bytesRead;
				}
				// Each successful chunk resets the retry budget, so the limit applies to
				// consecutive failures only.
				retryCount=3;
			} while (bytesRead>0);

			// Deserialize data
			retVal.Seek(0, System.IO.SeekOrigin.Begin);

            // Servers from the compact-serialization version onward send ByteBuffer data. Older
            // servers send the result in SerializationHelper format.
            if (ClientSessionManager.Instance.IsServerVersionMinimum(serverDocManagerInterfaceV2, serverUrl))
            {
                RentaZo.Translation2SQL.DocumentChangeInfo []changeInfos=
                    ByteBuffer.CreateAndCompactLoadArray<RentaZo.Translation2SQL.DocumentChangeInfo>(retVal.GetBuffer(), (int)retVal.Length, false, ByteBuffer.StoreLenInBytes.B2, true);
                if (listIsExpected)
                    return changeInfos;
                if (changeInfos == null)
                    throw new Exception("changeInfos can not be null");
                // A single-document request must yield exactly one change entry.
                if (changeInfos.Length != 1)
                    throw new Exception("The length of changeInfos is expected to be 1.");
                return changeInfos[0];
            }
            else
            {
                return
                    SerializationHelper.DeserializeFromMemory(retVal);
            }
		}

#region Checking and importing documents

		/// <summary>
		/// Updates a project by checking it's documents on the server and downloading/importing updated documents.
		/// </summary>
		/// <param name="form">The form to be used as owner of the progress window.</param>
		/// <param name="projectDocument">The project to update.</param>
		/// <param name="serverDocManager">The ServerDocumentManager object to use for server communication.</param>
		/// <param name="translationDocInfo">The document to check for updates, and update the project with if necessary.</param>
		/// <param name="documentWasRemoved">Returns true if the document was removed from the project because it was deleted from the server URL.</param>
		/// <param name="documentWasReimported">Returns true if the document was updated in the project because it changed on the server URL.</param>
		/// <param name="serverUrl">The URL of the document server.</param>
		/// <returns>True if the process was successful. False if it failed or the user cancelled it.</returns>
		public static bool ExecuteUpdateDocument(Form form, ProjectDocument projectDocument, 
			IServerDocumentManager serverDocManager, TranslationDocInfo translationDocInfo, 
			out bool documentWasRemoved, out bool documentWasReimported, 
			string serverUrl, out Exception ex)
		{
			// Same precondition as ExecuteConnect: only local copies of online server projects can
			// be updated.
			if (!projectDocument.IsLocalCopyProject || 
				!projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject)
			{
				throw new InvalidOperationException("The project is not a server project or not an online server project.");
			}

			// We'll refill these depending on what happened while we checked the document
			documentWasRemoved = false;
			documentWasReimported = false;
            ex = null;

			try
			{
				// Only this one document's timestamps, name, language and guid are sent, so the
				// server answers with a single change entry.
				DocumentChangeInfo localUpdates;
				using (TranslationDocumentScope scope = new TranslationDocumentScope(translationDocInfo, projectDocument))
                    localUpdates = new RentaZo.Translation2SQL.DocumentChangeInfo(
					        scope.Document._data.LastModifiedInServerDB,
					        scope.Document._data.LastImportedTime,
						    scope.Document.Name,
						    scope.Document.TargetLangCode,
						    scope.Document.DocumentGuid
					        );

				RentaZo.Translation2SQL.DocumentChangeInfo changeInfo;
				// Perform connect
				using (new CursorChanger(Cursors.WaitCursor))
				{
					using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.InfiniteSynchronousComm))
					{
						System.Guid sessionId = 
							serverDocManager.BeginUpdateDocument(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                            ByteBuffer.CompactSaveAndGetBytes<RentaZo.Translation2SQL.DocumentChangeInfo>(new ByteBuffer(200000), localUpdates, false)
                        );

						try
						{
                            // This waits on the calling thread with message pumping, under a wait
                            // cursor. There is no cancel check here, unlike the connect loop.
                            while (!serverDocManager.GetIsDocumentUpdateReady(sessionId))
							{
								System.Threading.Thread.Sleep(300);
								System.Windows.Forms.Application.DoEvents();
							}
                            changeInfo = (RentaZo.Translation2SQL.DocumentChangeInfo)
                                downloadDocUpdateResultFromServer(sessionId, serverDocManager, serverUrl, false);
						}
						finally
						{
							serverDocManager.EndGetDocumentUpdateResultBytes(sessionId);
						}
					}
				}
				// Metadata-only changes are applied straight away without opening a progress
				// window.
				if (changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.MetaOnly)
				{
					SetDocumentMeta(translationDocInfo, projectDocument, changeInfo, true, false);
					return true;
				}
				else
				{
					OnlineServerProjectController controller = new OnlineServerProjectController();

					controller.ownerForm = form;
					controller.projectDocument = projectDocument;
					controller.serverDocManager = serverDocManager;
					controller.translationDocInfo = translationDocInfo;
					controller.documentChangeLog = changeInfo;
					controller.serverUrl = serverUrl;

					// Run...
					controller.runOperation(new SimpleDelegate(controller.doCheckDocument));

                    documentWasRemoved = controller.documentWasRemoved;
                    documentWasReimported = controller.documentWasReimported;

                    return !controller.hasError && !controller.cancelled;
				}
			}
            catch(Exception exc)
            {
                ex = exc;
                return false;
            }
		}

		/// <summary>
		/// Applies the single change held in documentChangeLog to translationDocInfo. It is called
		/// either on the runOperation worker or directly in the caller's thread by
		/// ExecuteUpdateOfSingleDocument, which is why UI work goes through MainWindow.Invoke.
		/// </summary>
		private void doCheckDocument()
		{
			this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.QueryServer"));
			this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
			this.progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));

			if (this.documentChangeLog.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.MetaOnly)
			{
				TranslationDocInfo tdi = this.projectDocument.TranslationInfos.GetTrDocInfoByGuid(
					this.documentChangeLog.DocumentGuid);
				// Saves through Invoke because this method can run on a background thread.
				SetDocumentMeta(tdi, projectDocument, this.documentChangeLog, true, true);
			}
			else if (this.documentChangeLog.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.Remove)
			{
				this.closeDocumentAndRelatedViewsFromBg(this.translationDocInfo);

                // closeDocumentAndRelatedViewsFromBg only gets views, which references the openned (and loaded)
                // document - not the yet remaining but just disabled views! (like views for a doc having no views yet:
                // see 6c6c7d1f-6ce0-4038-b32a-009c1294a9df)
                // look for the one to be removed:
                foreach (RentaZo.ApplicationFramework.Document doc in RentaZoApp.Instance.WindowManager.Documents)
                    if (doc is TranslationDocument && 
                        (doc as TranslationDocument).IsView &&
                        (doc as TranslationDocument).IsDynamicView &&
                        (doc as TranslationDocument).ContainsDoc(this.translationDocInfo.DocumentInfo)
                        )
                    {
                        closeAndHideDocFromBg(doc);
                        break;
                    }
                    
                this.removeDocumentFromBg(this.translationDocInfo);
				this.documentWasRemoved = true;
			}
			else if (this.documentChangeLog.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.FullDownload &&
                !suppressFullDownloadJustUpdateInstead)
			{
                // We need to download the doc, create a new mbd file, remove the old document,
				// and register the new one. Changing the language of an existing document
				// is not supported by the engines.

				// Fetch file blobs
				this.progressForm.SafeAppendLine("");
				this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("ServerProjectImport.DownloadingFiles"));
				this.progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
				string fileName = this.documentChangeLog.DocName + ".mbd";
				checkDocumentFileInFolder(System.IO.Path.Combine(this.projectDocument.ProjectDirectory, "Source Files"), 
					this.documentChangeLog.DocName);

				StringCollection fileList = new StringCollection();
				fileList.Add(fileName);
                
                // The old document is prepared for removal before the download. It is committed
                // only after the new copy has been imported.
                // (The current removal is one step, RemoveDocument at the commit below: nothing is prepared.)
				try
				{
					RemoteFileDownloader.ExecuteRemoteFileDownloadInCurrentThread(this.progressForm, RentaZoApp.Instance.MainWindow, 
						this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, 
						this.projectDocument.Name, 
						projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
						fileList, 
						System.IO.Path.Combine(this.projectDocument.ProjectDirectory, "Source Files"));
				}
				catch
				{
					ProjectProcessingException.Throw(RentaZoResourceManager.Instance.GetString("ServerProjectImport.FaildToDownload"));
				}
				if (this.cancelled)
					return;
				this.progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));

				// Start reimport
				// Start performing changes
				this.progressForm.SafeAppendLine("");
				
				bool hasError=false;
				string fileName2 = System.IO.Path.Combine(
					this.projectDocument.ProjectDirectory, 
					"Source Files\\") + fileName;
			    // The downloaded file is imported as a new document with the same guid and the
			    // server's target language.
			    TranslationDocImportController.ExecuteInCallersThread(this.progressForm, 
                    TranslationDocImportControllerBase.ImportModeEnum.Bilingual,
				    projectDocument,
					new List<string>() { this.documentChangeLog.TargetLangCode },
                    new Guid[,] { { this.documentChangeLog.DocumentGuid } },
				    new string[] { fileName2 }, 
                    null, 
                    out hasError);
				this.hasError |= hasError;

				// README: From now, we cannot let this fail, because we have created a document. If we fail, we have to throw info away.
				// 1. Closing any view the document has
				this.closeDocumentAndRelatedViewsFromBg(this.translationDocInfo);
                foreach(RentaZo.ApplicationFramework.Document doc in RentaZoApp.Instance.WindowManager.Documents)
                    if (doc is TranslationDocument && 
                        (doc as TranslationDocument).IsView &&
                        (doc as TranslationDocument).IsDynamicView &&
						(doc as TranslationDocument).ContainsDoc(this.translationDocInfo.DocumentInfo)
                        )
                    {
                        closeAndHideDocFromBg(doc);
						break;
                    }

				// 2. Remove doc from project
				RentaZoApp.Instance.MainWindow.Invoke(new DocumentInfoParamDelegate(projectDocument.CommitRemoveDocument), this.translationDocInfo);

				// 3. Get LastModifiedInServerDB and other settings of the new document
				foreach (TranslationDocInfo tdi in this.projectDocument.TranslationInfos)
				{
					if (tdi.DocumentGuid == this.documentChangeLog.DocumentGuid)
					{
						// Links the newly imported document to the server and saves it, so the
						// patching below starts from an online document.
						using (TranslationDocumentScope scope = new TranslationDocumentScope(tdi, projectDocument))
							SetOnlineDocumentProperties(tdi, this.documentChangeLog.LastModifiedInServerDB, 
								this.documentChangeLog.LastImportedTime, tdi.Name, 
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                                projectDocument,
                                true
                                );
					}
				}
				this.documentWasReimported = true;
			}

			// Language replacements also reach this block after the reimport above, so the
			// server's segment edits are applied to the new document as well.
			if (this.documentChangeLog.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.Update ||
				this.documentChangeLog.ToDo==RentaZo.Translation2SQL.ServerDocUpdateTask.FullDownload)
			{ // ...try to update it

				// The document has changed, we need to update it

				this.progressForm.SafeAppendLine(
					RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments"));
				this.progressForm.SafeAppendLine(
					RentaZoResourceManager.Instance.GetString("Common.InProgress"));
                foreach (TranslationDocInfo tdi in this.projectDocument.TranslationInfos)
                {
                    if (tdi.DocumentGuid == this.documentChangeLog.DocumentGuid)
                    {
                        using (TranslationDocumentScope scope = new TranslationDocumentScope(tdi, projectDocument))
                        {
                            // Entry i of the parallel lists Idx, Source, Target and Status patches
                            // segment Idx[i]. Target and status go through the Accessor rather
                            // than the raw arrays.
                            for (int i = 0; i < this.documentChangeLog.Idx.Count; i++)
                            {
                                int idx = this.documentChangeLog.Idx[i];
                                scope.Document._data._source[idx] = this.documentChangeLog.Source[i];
                                scope.Document.DataAccessor.SetTarget(idx, this.documentChangeLog.Target[i]);
                                scope.Document.DataAccessor.SetStatus(idx, this.documentChangeLog.Status[i]);
                                scope.Document._data._translationStatusCollection[idx].DocumentStatusInfo = scope.Document.DocumentStatusInfo;
                            }

                            scope.Document._data.LastModifiedInServerDB = this.documentChangeLog.LastModifiedInServerDB;
                            scope.Document._data.LastImportedTime = this.documentChangeLog.LastImportedTime;

                            scope.Document.UpdateDocumentStatus();
                            scope.Document.UpdateStatusPercent();
                            SetDocumentMeta(tdi, projectDocument, this.documentChangeLog, false, false);

                            try
                            {
                                // Stops the save from sending the server's own changes back to it.
                                // Cleared in the finally block even if the save fails.
                                scope.Document.DoNotCommitToServer = true;
                                RentaZoApp.Instance.MainWindow.Invoke(new DocumentParamDelegate(projectDocument.SaveDocument), scope.Document);
                            }
                            finally
                            {
                                scope.Document.DoNotCommitToServer = false;
                            }
                            // Only the first document with this guid is patched.
                            break;
                        }
                    }
                }
				this.progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
			}

			{ // rearranged for single-doc update
				if( !suppressByDocResult ){
					string message = "\n" + OnlineServerProjectController.messageSummary;
					bool changed = false;
					switch (this.documentChangeLog.ToDo)
					{
						case RentaZo.Translation2SQL.ServerDocUpdateTask.Update:
							message += "\n" + 
								string.Format(OnlineServerProjectController.messageDocUpdated, 
								this.documentChangeLog.DocName, this.documentChangeLog.TargetLangCode, this.documentChangeLog.DocumentGuid);
							changed = true;
							break;
						case RentaZo.Translation2SQL.ServerDocUpdateTask.FullDownload:
                            // When full downloads are suppressed, a language change is reported as
                            // an ordinary update.
                            if (suppressFullDownloadJustUpdateInstead) goto case RentaZo.Translation2SQL.ServerDocUpdateTask.Update;
                            message += "\n" + 
								string.Format(OnlineServerProjectController.messageNewDoc, 
								this.documentChangeLog.DocName, this.documentChangeLog.TargetLangCode, this.documentChangeLog.DocumentGuid);
							changed = true;
							break;
						case RentaZo.Translation2SQL.ServerDocUpdateTask.Remove:
							message += "\n" + 
								string.Format(OnlineServerProjectController.messageDocRemoved, 
								this.documentChangeLog.DocName, this.documentChangeLog.TargetLangCode, this.documentChangeLog.DocumentGuid);
							changed = true;
							break;
					}
					if (changed)
						this.progressForm.SafeAppendLine(message);
				}

                // Drops the reference to the handled document so that the controller no longer
                // holds it.
                this.translationDocInfo = null;
            }
            {
                this.projectDocument.blockSaving = false; // Allow saving to avoid losing changes

            }
		}

		/// <summary>
		/// Copies server status, assignees and deadline onto tdi. Only a status that differs opens
		/// the document, and only then is saveChangesToDoc considered. saveUsingIvoke saves through
		/// the UI thread for callers on a background thread. The assignee names and the deadline
		/// are always overwritten, and the deadline is stored as UTC.
		/// </summary>
		public static void SetDocumentMeta(TranslationDocInfo tdi, ProjectDocument projectDocument,
			DocumentChangeInfo changeInfo, bool saveChangesToDoc, bool saveUsingIvoke)
		{
			if (changeInfo.DocumentStatus.HasValue &&
				tdi.DocumentStatus != changeInfo.DocumentStatus.Value)
			{
				using(TranslationDocumentScope scope = new TranslationDocumentScope(tdi, projectDocument))
				{
					scope.Document.DocumentStatus = tdi.DocumentStatus = changeInfo.DocumentStatus.Value;
					if (saveChangesToDoc)
					{
						if (saveUsingIvoke)
						    saveDocumentOnHeaderChanged_FromBgThread(scope.Document, projectDocument);
						else
						    saveDocumentOnHeaderChanged(scope.Document, projectDocument);
					}
				}
			}

			tdi.TranslatorName = changeInfo.AssignedTranslatorName;
            tdi.Reviewer1Name = changeInfo.AssignedReviewer1Name;
            tdi.Reviewer2Name = changeInfo.AssignedReviewer2Name;
            tdi.Deadline = new TimeStamp(changeInfo.Deadline.ToUniversalTime());
        }

        /// <summary>
        /// Saves changed document with forced FULL SAVE switched on - 
        /// needed for certain (document) header properties changes
        /// </summary>
        /// <param name="doc">Document to be saved</param>
        /// <param name="projectDocument">Project document of the document</param>
        private static void saveDocumentOnHeaderChanged(RentaZo.Translation.TranslationDocument doc, ProjectDocument projectDocument)
        {
            doc.SetFullSaveNeeded();
            projectDocument.SaveDocument(doc);
        }

        /// <summary>
        /// Saves changed document with forced FULL SAVE switched on - 
        /// needed for certain (document) header properties changes.
        /// Should be called from background thread.
        /// </summary>
        /// <param name="doc">Document to be saved</param>
        /// <param name="projectDocument">Project document of the document</param>
        private static void saveDocumentOnHeaderChanged_FromBgThread(
            RentaZo.Translation.TranslationDocument doc, ProjectDocument projectDocument)
        {
            doc.SetFullSaveNeeded();
            // The save runs on the UI thread through a blocking Invoke. The full-save flag is set
            // again there right before saving.
            RentaZoApp.Instance.MainWindow.Invoke(new MethodInvoker(delegate ()
            {
                doc.SetFullSaveNeeded();
                projectDocument.SaveDocument(doc);
            }));
        }

		/// <summary>
		/// Throws if docName resolves outside the directory. The trailing separator keeps a sibling
		/// folder from passing the prefix test: for example, "C:\P\Source Files2\x.mbd" does not
		/// start with "C:\P\Source Files\". The comparison ignores case, matching Windows paths.
		/// </summary>
		private static void checkDocumentFileInFolder(string directory, string docName)
		{
			string baseDir = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) 
				+ Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(Path.Combine(baseDir, docName + ".mbd"));
			if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
				ProjectProcessingException.Throw("Invalid document name: " + docName);
		}

		private void removeDocumentFromBg(TranslationDocInfo translationDocInfo)
		{
			// Runs the removal on the UI thread and passes the single document as a one-element
			// array.
			RentaZoApp.Instance.MainWindow.Invoke(new TranslationDocInfosParamDelegate(projectDocument.RemoveTranslationDocuments), 
				new object[] { new TranslationDocInfo [] { translationDocInfo } });
		}
		private void closeDocumentAndRelatedViewsFromBg(TranslationDocInfo translationDocInfo)
		{
			RentaZoApp.Instance.MainWindow.Invoke(new DocumentInfoParamDelegate(projectDocument.CloseDocumentAndRelatedViews), 
				translationDocInfo);
		}

# endregion


#region Update of single documents

		/// <summary>
		/// Updates a single document in a project.
		/// Part of it might be handled by exceptions.
		/// Assumes online project.
		/// </summary>
		/// <param name="tdi">The document to update.</param>
		/// <param name="projectDocument">The project document.</param>
		/// <param name="documentWasRemoved">Receives true if the document was removed from the project because it was removed from the server.</param>
		/// <param name="documentWasReimported">Receives true if the document was updated in the project because it changed on the server.</param>
		public static void ExecuteUpdateOfSingleDocument(TranslationDocInfo tdi, ProjectDocument projectDocument, 
            ProgressForm progressForm, out bool documentWasRemoved, out bool documentWasReimported)
        {
            ExecuteUpdateOfSingleDocument(tdi, projectDocument, progressForm, out documentWasRemoved, out documentWasReimported, false, false);
        }

		/// <summary>
		/// suppressFullDownloadJustUpdate turns a language-change replacement into an in-place
		/// segment update. suppressByDocResult skips the change summary. Progress is reported as 0
		/// to 3 of 3 steps.
		/// </summary>
		public static void ExecuteUpdateOfSingleDocument(TranslationDocInfo tdi, ProjectDocument projectDocument, ProgressForm progressForm, 
            out bool documentWasRemoved, out bool documentWasReimported, bool suppressFullDownloadJustUpdate, bool suppressByDocResult)
		{
			if (projectDocument == null)
			{
				throw new ArgumentNullException("projectDoc");
			}
			if (tdi == null)
			{
				throw new ArgumentNullException("tdi");
			}
			if (progressForm == null)
			{
				throw new ArgumentNullException("ProgressForm");
			}
			if (projectDocument.ProjectInfo.ServerProjectConnectInfo == null ||
				!projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject)
			{
				throw new InvalidOperationException("This project is not an online server project.");
			}

			if (!tdi.IsOnlineDocument)
			{
				throw new InvalidOperationException("Document " + tdi.Name + " is not an online document, it cannot be updated.");
			}

			// The remoting proxies are resolved from the project's server name, which is also used
			// as the server URL for version checks.
			IServerProjectManager sProjectManager = (IServerProjectManager)
				RemotingClientHelper.Instance.GetObject(typeof(IServerProjectManager), 
				projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, 
				"ServerProjectManager");

			IServerDocumentManager sDocManager = (IServerDocumentManager)
				RemotingClientHelper.Instance.GetObject(typeof(IServerDocumentManager), 
				projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, 
				"ServerDocumentManager");

			string serverUrl = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName;

			documentWasRemoved = documentWasReimported = false;

			if (progressForm != null)
			{
				progressForm.SafeSetProgressesAndMaxProgress(3, 0);
			}

            DocumentChangeInfo changeInfo;

            using (TranslationDocumentScope scope = new TranslationDocumentScope(tdi, projectDocument))
            {
                // Cache any local changes
                DocumentChangeInfo localUpdates = 
                    new RentaZo.Translation2SQL.DocumentChangeInfo(
                    scope.Document._data.LastModifiedInServerDB,
                    scope.Document._data.LastImportedTime,
                    scope.Document.Name,
                    scope.Document.TargetLangCode,
                    scope.Document.DocumentGuid
                    );

            // Perform document update
            ByteBuffer compactBuffer = new ByteBuffer(200000);
            byte[] localUpdates_marshalled = 
                    ByteBuffer.CompactSaveAndGetBytes<RentaZo.Translation2SQL.DocumentChangeInfo>(compactBuffer, localUpdates, false);
            Guid sessionId = 
					sDocManager.BeginUpdateDocument(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
						localUpdates_marshalled);
					
				if (progressForm != null)
				{
					progressForm.SafeSetProgressesAndMaxProgress(3, 1);
				}

				try
				{
					// Polls with message pumping until the result is ready or the supplied
					// progress form reports a cancel. A cancel returns with both out flags false,
					// and the finally block still ends the session.
					while (!sDocManager.GetIsDocumentUpdateReady(sessionId) && 
						!progressForm.IsCancelled)
					{
						System.Threading.Thread.Sleep(300);
						System.Windows.Forms.Application.DoEvents();
					}
					if (progressForm.IsCancelled)
					{
						return;
					}
					changeInfo = (RentaZo.Translation2SQL.DocumentChangeInfo)
                        downloadDocUpdateResultFromServer(
							sessionId, sDocManager, serverUrl, false);
				}
				finally
				{
					sDocManager.EndGetDocumentUpdateResultBytes(sessionId);
				}

				if (progressForm != null)
				{
					progressForm.SafeSetProgressesAndMaxProgress(3, 2);
				}

				// Metadata-only changes are saved directly and finish the update without creating
				// a controller.
				if (changeInfo.ToDo == RentaZo.Translation2SQL.ServerDocUpdateTask.MetaOnly)
				{
					SetDocumentMeta(tdi, projectDocument, changeInfo, true, false);

					if (progressForm != null)
					{
						progressForm.SafeSetProgressesAndMaxProgress(3, 3);
					}
					return;
				}

				OnlineServerProjectController controller = new OnlineServerProjectController();

				controller.projectDocument = projectDocument;
				controller.progressForm = progressForm;
				controller.translationDocInfo = tdi;
				controller.serverProjectManager = sProjectManager;
				controller.serverDocManager = sDocManager;
				controller.serverUrl = serverUrl;
				controller.documentChangeLog = changeInfo;
                controller.suppressFullDownloadJustUpdateInstead = suppressFullDownloadJustUpdate;
                controller.suppressByDocResult = suppressByDocResult;

				// We don't have to catch exceptions. The caller's ProcessingExceptionHandler will do that.
				// The caller has to handle the user's cancel, which will appear as the error 
				// "The operation has been cancelled by the user", if one is active.
				//
				// Run...
				controller.doCheckDocument();

                documentWasReimported = controller.documentWasReimported;
                documentWasRemoved = controller.documentWasRemoved;

				if (progressForm != null)
				{
					progressForm.SafeSetProgressesAndMaxProgress(3, 3);
				}
            }
        }
#endregion

		/// <summary>
		/// Marks tdi as online, stores the server timestamps and origin, and disables split and
		/// join for the document. With save set, a full save is forced, because these are header
		/// properties.
		/// </summary>
		public static void SetOnlineDocumentProperties(TranslationDocInfo tdi, TimeStamp lastModifiedInServerDB,
			TimeStamp lastImportedTime, string documentNameOnServer, string documentOriginServer, 
            Guid docProjectIdOnServer, ProjectDocument projectDoc, bool save)
		{
            using(TranslationDocumentScope scope=new TranslationDocumentScope(tdi, projectDoc))
            {
                tdi.IsOnlineDocument = true;
                scope.Document._data.LastModifiedInServerDB = lastModifiedInServerDB;
                scope.Document._data.LastImportedTime = lastImportedTime;
                scope.Document.SetServerDocumentProperties(
                    RentaZo.Common.Doc.TranslationDocumentType.OnlineDesktop, 
                    documentOriginServer, 
                    docProjectIdOnServer,
                    scope.Document._data.DocumentAssignmentRole
                    );
                scope.Document.NoSplitJoin = true;
                if (save)
                    saveDocumentOnHeaderChanged(scope.Document, projectDoc);
            }
		}

		public delegate void DocumentInfoParamDelegate(DocumentInfo tdi);
		public delegate void TranslationDocInfosParamDelegate(TranslationDocInfo[] tdis);
        public delegate void DocumentParamDelegate(RentaZo.ApplicationFramework.Document doc);
		public delegate bool DocumentInfoParamBoolRetDelegate(DocumentInfo tdi);
	}
}
