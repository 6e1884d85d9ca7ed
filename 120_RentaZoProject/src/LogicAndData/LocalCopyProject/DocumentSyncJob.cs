/*
 * Synchronizes a set of translation documents of a server-connected project with the server. Each
 * pass gathers the local changes of every non-local document into one request, uploads it, applies
 * each document's server response and stores one SynchronizationResult per document GUID.
 * Requested documents missing from the response are closed and removed along with their views.
 * Saving, translation-info updates and GUI events stay suspended for the whole run and are
 * restored in finally. Documents collected in documentSyncError during a pass are synced again in
 * a further pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Translation;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project.LogicAndData.LocalCopyProject
{
	class DocumentSyncJob: SyncJobBase<INoGuiContext>
	{
		/// <summary>
		/// Throws ArgumentNullException for a null list and also for an empty one, so every sync
		/// has at least one document GUID.
		/// </summary>
		public DocumentSyncJob(ProjectDocument projectDocument, IList<Guid> documentsToUpdate)
			: base(projectDocument, documentsToUpdate)
		{
			if (documentsToUpdate == null || documentsToUpdate.Count == 0)
				throw new ArgumentNullException();
		}

		/// <summary>
		/// Running this as a generic job is not supported; the sync is reached only through
		/// ExecuteSynhro.
		/// </summary>
		public override void DoJob()
		{
			throw new NotSupportedException();
		}

		#region Sync
		/// <summary>
		/// Synchronizes translation documents with translations in the server.
		/// Sends all changes, and fetch new changes from the server.
		/// </summary>
		public SynchronizationResultCombined ExecuteSynhro()
		{
			// Without a server connection or a valid session, every requested document is reported
			// as NoServerConnection and nothing is touched.
			if (!projectDocument.ConnectedToServerProject ||
				!RentaZo.Security.ClientSessionManager.Instance.HasValidActiveSession(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName))
			{
				var doNothingResults = documentsToUpdate.Select(d => new SynchronizationResult(d, SynchronizationResults.NoServerConnection, false));
				return new SynchronizationResultCombined(doNothingResults);
			}

			// Set when a requested document is missing from the response; the finally block then
			// saves and refreshes the document list.
			bool anyDocumentTypeChanged = false;
			// These are set before the try so that the finally always restores them, even when the
			// sync throws.
			projectDocument.blockSaving = true;
			projectDocument.blockTranslationDocInfoUpdate = true;
			RentaZo.Controls.GUIChangeTracker.Instance.SuspendEvent(RentaZo.Controls.GUIRefreshCategories.Document);
			RentaZo.Controls.GUIChangeTracker.Instance.SuspendEvent(RentaZo.Controls.GUIRefreshCategories.Application);

			try
			{
				// Keyed by document GUID, so a later step or a later pass replaces an earlier
				// result for the same document.
				Dictionary<Guid, SynchronizationResult> allResults = new Dictionary<Guid, SynchronizationResult>();

				using (var scope = new TranslationDocumentScopeMultiple(projectDocument))
				{
					do
					{
						// Each pass starts with an empty error list; whatever is added to it
						// during the pass decides whether another pass runs.
						this.documentSyncError.Clear();
						var request = new RentaZo.Networking.Common.ServerProject.DocumentSync.ServerDocumentSyncRequest(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, projectDocument.StatusForConfirm == 5000);
						// The request carries only the listed documents; no metadata of other
						// known documents and no new documents are requested.
						request.GetMetaOnKnowDocuments = false;
						request.GetNewDocuments = false;

						foreach (Guid docGuid in documentsToUpdate)
						{
							var tdi = projectDocument.TranslationInfos[docGuid];
							// Documents of local types are skipped and are never added to the
							// request.
							if (!DocumentTypes.IsLocal(tdi.TranslationDocumentType))
							{
								var doc = scope.OpenDocument(tdi);
								// Adds this document's local changes to the request and returns
								// whether there were any; the document info's in-progress flag is
								// passed along.
								bool changesExists = getLocalChangesOfDocument(request, doc.AsReadonlyDocument(), tdi.DocumentInfo.SynchronizationInProgress);
								// A document without local changes gets a Success entry now, which
								// a server entry for the same document later replaces.
								if (!changesExists)
								{
									allResults[docGuid] = new SynchronizationResult(docGuid, SynchronizationResults.Success, false,
										RentaZoResourceManager.Instance.GetTrickyString("ServerProject.OfflineDocuments.UnresolvedConflict"));
								}
							}
						}

						// Waits for the server's answer; a communication failure here falls
						// through to the outer catch.
						RentaZo.Networking.Common.ServerProject.DocumentSync.ServerDocumentSyncResponse response = uploadWaitForServerDownloadResponse(request);
						// Roles and connection settings are refreshed from the response before any
						// document is applied.
						projectDocument.UpdateUserRolesInOnlineProject(response.UserRoleInProject);
						if (response.AllowSplitJoin != null)
							projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin = response.AllowSplitJoin.Value;
						projectDocument.ProjectInfo.ServerProjectConnectInfo.StrictSubLangMatching = response.StrictSubLangMatching;

						foreach (var serverChangeLog in response.Documents)
						{
							// A server error for one document marks only that document. User
							// exceptions keep their own message, and others get a generic message
							// with the document name.
							if (serverChangeLog.Exception != null)
							{
								if (serverChangeLog.Exception is UserException)
								{
									allResults[serverChangeLog.DocumentGuid] = new SynchronizationResult(serverChangeLog.DocumentGuid, SynchronizationResults.Error, false,
										serverChangeLog.Exception.Message);
								}
								else
								{
									allResults[serverChangeLog.DocumentGuid] = new SynchronizationResult(serverChangeLog.DocumentGuid, SynchronizationResults.Error, false,
										string.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"), serverChangeLog.DocumentName));
								}

								continue;
							}

							try
							{
								var tdi = projectDocument.TranslationInfos[serverChangeLog.DocumentGuid];

								// Applies the server changes together with this document's client
								// change from the request. It reports whether a split/join or a
								// filter/sort is needed, which chunks conflict and whether row
								// breaks changed.
								updateDocumentWithServerResponse(scope, serverChangeLog, request.Documents.Find(clientChange => clientChange.DocumentGuid == serverChangeLog.DocumentGuid), true,
									out bool doSplitJoin, out bool doFilterSort, out HashSet<Guid> conflictChunks, out bool rowbreaksChanged);
								bool anyChangesOnDocument = serverChangeLog.HasRowChangesToCommit() || serverChangeLog.HasConflicts();
								// A split/join is not applied while views use the document;
								// instead the result lists, one per line, the names of the views
								// that contain it.
								if (doSplitJoin)
								{
									allResults[serverChangeLog.DocumentGuid] = new SynchronizationResult(serverChangeLog.DocumentGuid, SynchronizationResults.ProblemWithView, false,
										string.Format(RentaZoResourceManager.Instance.GetString("Project.LocalCopy.DocumentSync.SplitJoin.ViewsNeedToBeRemoved"),
											tdi.Name, string.Join(Environment.NewLine, (from v in projectDocument.ViewInfos
																						where v.ViewInfo.MemberDocuments.Contains(tdi.DocumentGuid)
																						select v.Name).ToArray())));
								}
								else
								{
									allResults[serverChangeLog.DocumentGuid] = new SynchronizationResult(serverChangeLog.DocumentGuid, SynchronizationResults.Success, anyChangesOnDocument, null, conflictChunks, rowbreaksChanged);
									// A filter/sort is only announced through the mailbox, and the
									// result stays Success.
									if (doFilterSort)
									{
										Controls.MailBox.MailBox.Instance.AddNewMessage(string.Format(RentaZoResourceManager.Instance.GetString("Project.LocalCopy.DocumentSync.SplitJoin.FilteredSorted"), tdi.Name));
									}

								}

							}
							catch (Exception e)
							{
								// An exception while applying one document is logged and marks
								// only that document as Error; the loop goes on with the rest.
								Bridarix.Utils.Log.WriteError("Document sync error", e);
								allResults[serverChangeLog.DocumentGuid] = new SynchronizationResult(serverChangeLog.DocumentGuid, SynchronizationResults.Error, false,
									string.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"), serverChangeLog.DocumentName));
							}
						}

						foreach (var reqDoc in request.Documents)
						{
							// A requested document that is absent from the response is treated as
							// removed from the server project.
							if (!response.Documents.Any(x => x.DocumentGuid == reqDoc.DocumentGuid))
							{
								allResults[reqDoc.DocumentGuid] = new SynchronizationResult(reqDoc.DocumentGuid, SynchronizationResults.DocumentRemoved, false);
								anyDocumentTypeChanged = true;

								var tdi = projectDocument.TranslationInfos[reqDoc.DocumentGuid];
								// The document's control and each of its views' controls are
								// flagged for emergency close before they are closed.
								if (tdi.Document.DocumentControl != null)
									((TranslationControl)tdi.Document.DocumentControl).EmergencyClose = true;
								foreach (var v in projectDocument.GetViewsOfTranslationDocument(tdi.DocumentInfo.DocumentGuid))
								{
									if (v.Document != null && v.Document.DocumentControl != null)
										((TranslationControl)v.Document.DocumentControl).EmergencyClose = true;
								}

								projectDocument.CloseDocumentAndRelatedViews(tdi);
								// Views are removed before the document itself, which is then
								// looked up again by its GUID.
								projectDocument.RemoveDocuments(projectDocument.GetViewsOfTranslationDocument(tdi.DocumentInfo.DocumentGuid).ToArray(), false, true);
								projectDocument.RemoveDocuments(new[] { projectDocument.TranslationInfos[reqDoc.DocumentGuid] }, false, false);

								Controls.MailBox.MailBox.Instance.AddNewMessage(string.Format("Document {0} was removed from the project.", tdi.Name));
							}
						}

						if (documentSyncError.Count > 0)
						{
							// Only the documents that failed in this pass are synced again; with
							// no failures the loop ends.
							this.documentsToUpdate = new List<Guid>(documentSyncError);
						}
						else
						{
							break;
						}
					}
					while (true);
				}

				// Each GUID yields the last result stored for it across all passes.
				return new SynchronizationResultCombined(allResults.Values);
			}
			catch (Exception e)
			{
				// On a communication error the connection failure is reported and all documents
				// become NoServerConnection; any other error marks them all Error with its message.
				if (ExceptionHandlerHelper.IsServerCommunicationError(e))
				{
					projectDocument.OnUnsuccessfulServerConnect(e);
					// Uses the current documentsToUpdate, which after a retry pass holds only the
					// documents being retried.
					var doNothingResults = documentsToUpdate.Select(d => new SynchronizationResult(d, SynchronizationResults.NoServerConnection, false));
					return new SynchronizationResultCombined(doNothingResults);
				}
				else
				{
					var doNothingResults = documentsToUpdate.Select(d => new SynchronizationResult(d, SynchronizationResults.Error, false, e.Message));
					return new SynchronizationResultCombined(doNothingResults);
				}
			}
			finally
			{
				projectDocument.blockSaving = false;
				projectDocument.blockTranslationDocInfoUpdate = false;
				RentaZo.Controls.GUIChangeTracker.Instance.ResumeEvent(RentaZo.Controls.GUIRefreshCategories.Document);
				RentaZo.Controls.GUIChangeTracker.Instance.ResumeEvent(RentaZo.Controls.GUIRefreshCategories.Application);

				// The document list is refreshed only after events have resumed, and only when a
				// document was removed; the removal's save, blocked during the sync, is made here.
				if (anyDocumentTypeChanged)
				{
					projectDocument.AutoSave();
					RentaZo.Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(RentaZo.Controls.GUIRefreshCategories.Document, projectDocument.ProjectGuid);
					projectDocument.DocumentControl.ReInitTranslationLists();
				}
			}
		}
		#endregion
	}
}
