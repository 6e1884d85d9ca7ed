using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Translation2SQL;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Security.Server;
using RentaZo.Common;
using RentaZo.Common.Threading;
using System.IO;
using RentaZo.Networking.Common.ServerDocument;
using TimeStamp = Bridarix.Utils.TimeStamp; // 033's
using Bridarix.Utils.Serialization; // ByteBuffer
using SerializationHelper = Bridarix.Utils.SerializationHelper;

namespace RentaZo.Networking.BLL.ServerDocument {
	// Update a single document or all documents to a client.
	// The client log will be updated with the result
	internal class ServerDocumentClientUpdateJob : JobBase, RentaZo.Common.Job.ISupportDownloadableResult {

		Guid projectGuid;

		ServerProjectTranslationDocInfoCollection documentsInProject;

		IList<DocumentChangeInfo> clientChangeInfoList;

		SerializationMethod serializationMethod;

		// The updated client log is returned through these
		private List<DocumentChangeInfo> updateLogToClient;

		bool isSingleDocumentUpdate;

		MemoryStream resultStream;

		public List<DocumentChangeInfo> UpdateLogListToClient {
			get {
				// Both getters throw until the job has finished, because updateLogToClient is only
				// filled by DoJob.
				if (!jobInfo.IsExecutionFinished) {
					throw new InvalidOperationException("Document check/update is not yet finished.");
				}
				if (isSingleDocumentUpdate) {
					throw new InvalidOperationException("This is a single document update, use UpdateLogToClient instead to retreive the single document change log.");
				}
				return updateLogToClient;
			}
		}

		public DocumentChangeInfo UpdateLogToClient {
			get {
				if (!jobInfo.IsExecutionFinished) {
					throw new InvalidOperationException("Document check/update is not yet finished.");
				}
				if (isSingleDocumentUpdate == false) {
					throw new InvalidOperationException("This is a multiple document update, use UpdateLogListToClient instead to retreive all change logs.");
				}
				// The single-document constructor puts exactly one entry in the client list, and
				// in single mode no full-download entries are added, so index 0 is that document's
				// result.
				return updateLogToClient[0];
			}
		}

		/// <summary>
		/// Multiple-document update: documents assigned to the user but missing from the client
		/// list are also sent as full downloads.
		/// </summary>
		public ServerDocumentClientUpdateJob(Guid projectGuid, IList<DocumentChangeInfo> clientChangeInfoList, SerializationMethod serializationMethod) {
			this.projectGuid = projectGuid;
			this.clientChangeInfoList = clientChangeInfoList;
			this.serializationMethod = serializationMethod;
			this.isSingleDocumentUpdate = false;
		}

		/// <summary>
		/// Single-document update: the one log is wrapped in a list so DoJob handles both modes the
		/// same way.
		/// </summary>
		public ServerDocumentClientUpdateJob(Guid projectGuid, DocumentChangeInfo clientChangeLog, SerializationMethod serializationMethod) {
			this.projectGuid = projectGuid;
			this.clientChangeInfoList = new List<DocumentChangeInfo>();
			this.clientChangeInfoList.Add(clientChangeLog);
			this.serializationMethod = serializationMethod;
			this.isSingleDocumentUpdate = true;
		}

		public bool SkipSerialization = false;

		// Do the actual job of creating the document update descriptors.
		public override void DoJob() {
			// New-style check in order to see whether server side accessible or offline project:
			ServerDocumentManager.CheckBasicAccessToProjectForOnlineProject(projectGuid);

			// Create a list of updates to be returned to the client.
			updateLogToClient = new List<DocumentChangeInfo>();
			// Both lists are loaded before any document is opened, so each per-document decision
			// works from the same assignment snapshot.
			ServerProjectTranslationDocInfoCollection docsAssignedToUser = ServerProjectManager.Instance.ListServerProjectTranslationDocsAssignedToUser(projectGuid);

			this.documentsInProject = ServerProjectManager.Instance.ListServerProjectTranslationDocs(projectGuid);

			var userGuid = Session.Current.UserSid;

			if(isSingleDocumentUpdate == false) {
				// List all documents assigned to this user that the client doesn't know about yet.
				var assignedToRemove = docsAssignedToUser.Where(dI => !clientChangeInfoList.Any(cI => cI.DocName == dI.Name && cI.TargetLangCode == dI.TargetLangCode));

				// Generate updates from the complete information
				foreach(ServerProjectTranslationDocInfo dI in assignedToRemove) {
					// The client has no local copy, so only metadata is sent here and the full
					// content is fetched separately.
					updateLogToClient.Add(DocumentChangeInfo.CreateForFullDownload(dI.DocumentGuid, dI.Name, dI.TargetLangCode, dI.DocumentStatus, dI.TranslatorName, dI.Reviewer1Name, dI.Reviewer2Name, dI.GetDeadlineForUser(userGuid, true)));
				}
			}

			// Each client entry yields exactly one result: a removal, a full re-download or a
			// segment/meta update.
			foreach(DocumentChangeInfo cInfo in clientChangeInfoList) {
				updateLogToClient.Add(updateDocumentForClientChangeInfo(projectGuid, cInfo, docsAssignedToUser));
			}

			if(SkipSerialization == false) {
				if(serializationMethod == SerializationMethod.dotNET) {
					if(isSingleDocumentUpdate) {
						// In single mode the bare entry is serialized rather than a list, so the
						// client must read a single object.
						resultStream = SerializationHelper.SerializeToMemory(updateLogToClient[0]);
					} else {
						resultStream = SerializationHelper.SerializeToMemory(updateLogToClient);
					}
				} else {
					// New: serializing a ByteBuffer, copying the bytes into a MemoryStream:
					ByteBuffer bb = new ByteBuffer(200000);
					// The ByteBuffer path always writes the whole list, even in single mode.
					resultStream = new MemoryStream(ByteBuffer.CompactSaveArrayAndGetBytes(bb, updateLogToClient,
						/* don't write class marker */ false, ByteBuffer.StoreLenInBytes.B2,
						false));
				}
			}
		}

		// Process clientChangeLog and generate new-style download for a single document.
		DocumentChangeInfo updateDocumentForClientChangeInfo(Guid serverProjectGuid, DocumentChangeInfo clientChangeLog, ServerProjectTranslationDocInfoCollection documentsAssignedToUser) {

			// Start with assuming that guid in clientChangeLog is right:
			Guid guidToDownload = clientChangeLog.DocumentGuid;

			// Check whether document is still assigned:
			ServerProjectTranslationDocInfo sptdi = documentsAssignedToUser.FindByGuid(clientChangeLog.DocumentGuid);
			// A document matched by guid keeps its client timestamp, so only segments changed
			// since then are sent.
			if(sptdi == null) {
				// Not assigned by guid, check project if maybe reassigned from somebody else to current user:
				sptdi = documentsAssignedToUser.FindByNameAndLang(clientChangeLog.DocName, clientChangeLog.TargetLangCode);
				if(sptdi == null) {
					// not assigned at all, emit deletion for guid
					return DocumentChangeInfo.CreateForRemove(guidToDownload, clientChangeLog.DocName, clientChangeLog.TargetLangCode);
				} else {
					// Oh, we found a document with the same name and language (possibly with a different guid).
					// Replace guidToDownload:
					guidToDownload = sptdi.DocumentGuid;
					// Matched only by name and language, so the client's copy may belong to
					// another guid; a zero timestamp makes updateDocument treat every segment as
					// changed and request a full rebuild.
					return updateDocument(sptdi, serverProjectGuid, guidToDownload, new TimeStamp(), true);
				}
			}

			// The client's LastModifiedInServerDB is the threshold; segments with a strictly later
			// LastModifiedTime are included.
			return updateDocument(sptdi, serverProjectGuid, guidToDownload, clientChangeLog.LastModifiedInServerDB, false);
		}

		// Create new-style download for a document.
		DocumentChangeInfo updateDocument(ServerProjectTranslationDocInfo sptdi, Guid serverProjectGuid, Guid docGuid, TimeStamp lastModifiedInServerDB, bool isFullDownload) {
			ServerOnlineTranslationDocument realDoc;
			realDoc = ServerDocumentManager.Instance.OpenDocument(serverProjectGuid, docGuid);
			// A read lock is held while the segment arrays are read; if it is not granted within
			// 15 s, a LockWaitTimeoutException propagates and the job fails.
			using(ReadLockScope rls = realDoc.AcquireReadLock(15000)) {
				Translation.TranslationDocData docData = realDoc.Document._data;
				bool suppliedTimeStampIsWrong = lastModifiedInServerDB.IsMinTimeStamp;
				// With no usable client timestamp, LastImportedTime is used instead, so only
				// segments edited after the last import are sent.
				TimeStamp effectiveClientTimeStamp = (suppliedTimeStampIsWrong ? docData.LastImportedTime : lastModifiedInServerDB);
				var userGuid = Session.Current.UserSid;

				DocumentChangeInfo dci = DocumentChangeInfo.CreateForMetaOnly(docGuid, sptdi.Name, sptdi.TargetLangCode, docData.DocumentStatus, sptdi.TranslatorName, sptdi.Reviewer1Name, sptdi.Reviewer2Name,
					sptdi.GetDeadlineForUser(userGuid, true));
				if(isFullDownload)
					dci.ToDo = ServerDocUpdateTask.FullDownload;

				for(int i = 0; i < docData.FullRowCount; i++) {
					TranslationSegmentStatus tss = docData._translationStatusCollection[i];
					if(tss.LastModifiedTime > effectiveClientTimeStamp) {
						// Collections are created only when the first changed segment is found; an
						// unchanged document returns with Idx left null.
						if(dci.Idx == null)
							dci.InitCollections();

						dci.Source.Add(docData._source[i]);
						dci.Target.Add(docData._target[i]);
						dci.Status.Add(tss);
						dci.Idx.Add(i);
						// A full-download request must not be downgraded to a segment update.
						if(dci.ToDo != ServerDocUpdateTask.FullDownload)
							dci.ToDo = ServerDocUpdateTask.Update;
					}
				}

				realDoc.UpdateLastUsedTime();

				dci.LastImportedTime = docData.LastImportedTime;
				dci.LastModifiedInServerDB = docData.LastModifiedInServerDB;
				// Without a trustworthy client timestamp, the client state is never simply
				// deactivated; it always receives at least a segment update.
				if(suppliedTimeStampIsWrong && dci.ToDo == ServerDocUpdateTask.MetaOnly) {
					dci.ToDo = ServerDocUpdateTask.Update;
				}

				return dci;
			}
		}

		// Dispose member variables.
		protected override void doDispose() {
			// The result stream lives as long as the job, since it is handed out through
			// ResultStream after DoJob returns.
			if(resultStream != null) {
				resultStream.Dispose();
			}
			resultStream = null;
		}

		// Update resource last used time in cache.
		// Doesn't have to do anything because it won't use cached resources twice.
		public override void UpdateResourceLastUsedTime() {
		}

		public Stream ResultStream {
			get { return resultStream; }
		}
	}
}
