/*
 * Answers one client's document sync request for one server project. It checks access and client
 * compatibility, sends newly assigned documents, lists documents the user no longer holds, and
 * commits the client's segment edits inside one database transaction. It can also return metadata
 * only for documents the client already knows. Each document goes through syncDocument, which
 * resolves the user's assignment role, opens the server copy, merges client rows through the
 * live-doc or desktop-doc path, advances the workflow status and collects server rows newer than
 * the client's last sync. DoJob sets the instance fields that the helpers read, so it must run
 * before them; the finished response is serialized to memory or to a job file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Bridarix.Utils; // Log, TimeStamp
using Bridarix.Utils.Serialization; // ByteBuffer, ByteBufferWithStream
using RentaZo.Common;
using RentaZo.Common.Doc; // TranslationDocumentType
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Job;
using RentaZo.Networking.BLL.JobManagement;
using RentaZo.Networking.BLL.Security;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.Networking.DAL;
using RentaZo.Security.Server;
using RentaZo.Translation;
using SplitJoinRegion = RentaZo.Common.Diagnostics.DesktopDocSyncDump.SplitJoinRegion; // the older TranslationDocument.SplitJoinRegion (the same Range fields)

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// Job whose result is the serialized sync response: kept in ResultBytes and ResultStream when
    /// SerializeResultsToMemory is set, otherwise written to a file under the job storage path
    /// named by the job id.
    /// </summary>
    class ServerDocumentSyncJob : JobBase, ISupportDownloadableResult
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, so every later read can dereference it
        /// without a check.
        /// </summary>
        private readonly ServerDocumentSyncRequest request;
        /// <summary>
        /// userSid, projectRolesOfUser and serverProjectInfo are filled by DoJob before the first
        /// syncDocument call; syncDocument and the commit helpers read them, so calling those
        /// helpers on a fresh instance would see unset values.
        /// </summary>
        private Guid userSid;
        private ServerProjectRoles projectRolesOfUser;
        private ServerProjectInfo serverProjectInfo;
        /// <summary>
        /// Built up across all documents of this request and serialized once at the end of DoJob.
        /// </summary>
        private ServerDocumentSyncResponse response;

        /// <summary>
        /// Must be set before DoJob runs; when false, ResultBytes and ResultStream stay null and
        /// the output goes only to the job file.
        /// </summary>
        public bool SerializeResultsToMemory;
        public Stream ResultStream { get; private set; }
        public byte[] ResultBytes { get; private set; }

        public ServerDocumentSyncJob(ServerDocumentSyncRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");
            this.request = request;
        }
        
        /// <summary>
        /// Runs the whole sync in order: send new documents and removals, commit client documents
        /// in one transaction, add metadata-only entries, then serialize. Progress counts only the
        /// first two groups.
        /// </summary>
        public override void DoJob()
        {
            // The access check comes before any project data or document list is loaded for this
            // request.
            ServerDocumentManager.CheckBasicAccessToProjectForOnlineProject(request.ServerProjectId);

            serverProjectInfo = ServerProjectManager.Instance.GetServerProjectInfo(request.ServerProjectId);
            // Live-doc and desktop-doc projects need different client capabilities, so the project
            // type picks which compatibility check applies.
            if (serverProjectInfo.LiveDocsProject)
                ClientCompatibilityHelper.AssertCompatibility(ClientCompatibilityHelper.CompatibleFunction.LiveDocs);
            else
                ClientCompatibilityHelper.AssertCompatibility(ClientCompatibilityHelper.CompatibleFunction.DesktopDocs);

            userSid = Session.Current.UserSid;

            response = new ServerDocumentSyncResponse();
            response.UserRoleInProject = ServerProjectManager.Instance.GetUserRoleInServerProject(request.ServerProjectId, userSid);
            
            ServerProjectTranslationDocInfoCollection documentsAssignedToUser = ServerProjectManager.Instance.ListServerProjectTranslationDocsAssignedToUser(request.ServerProjectId);
            projectRolesOfUser = ServerProjectManager.Instance.GetUserRoleInServerProject(request.ServerProjectId, userSid);
            // A user with no project role is treated as having no documents. With an empty list
            // nothing is sent or committed, and, when GetNewDocuments is set, every document the
            // client knows or sent is reported as removed.
            if (projectRolesOfUser == ServerProjectRoles.None)
            {
                // The list may come back null, so an empty collection is created to let the
                // queries below run.
                if (documentsAssignedToUser == null) 
                    documentsAssignedToUser = new ServerProjectTranslationDocInfoCollection();
                documentsAssignedToUser.Clear();
            }
            
            // Deferred LINQ query, re-evaluated by Count() and by the foreach below. Because
            // GetNewDocuments sits inside the where clause, it yields nothing when the flag is
            // false.
            IEnumerable<ServerProjectTranslationDocInfo> serverDocumentsToSend = 
                from serverDoc in documentsAssignedToUser 
                where !request.DocumentsKnownByClient.Contains(serverDoc.DocumentGuid) && request.GetNewDocuments
                select serverDoc;

            // Client documents that are not in the user's assigned list are dropped here, so their
            // edits are never committed; the removal list below reports them back instead.
            IEnumerable<ClientDocumentChanges> clientDocumentsToReceive = 
                from clientDoc in request.Documents
                where documentsAssignedToUser.Any(serverDoc => serverDoc.DocumentGuid == clientDoc.DocumentGuid)
                select clientDoc;

            // Example: 3 new documents to send plus 2 client documents with edits give a maximum
            // of 5. Metadata-only documents are not counted and do not advance progress.
            JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = serverDocumentsToSend.Count()
                + clientDocumentsToReceive.Count();

            if (request.GetNewDocuments)
            {
                foreach (ServerProjectTranslationDocInfo docInfo in serverDocumentsToSend)
                {
                    // First update of a client for this document: no client changes,
                    // isFirstUpdateOfClient true, so syncDocument returns every row newer than the
                    // document's import time. No transaction is passed because nothing is
                    // committed.
                    ServerDocumentChanges changes = syncDocument(docInfo, null, true, false, null);
                    response.Documents.Add(changes);
                    JobInfo.CurrentGlobalProgress++;
                    JobInfo.CurrentProgress++;
                }

                // Known documents the user is no longer assigned to.
                IEnumerable<Guid> unassigned =
                    from clientDoc in request.DocumentsKnownByClient
                    where documentsAssignedToUser.FindByGuid(clientDoc) == null
                    select clientDoc;

                // Union also adds documents the client sent edits for but is not assigned to, and
                // drops duplicates. Example: known {A,B}, sent {B,C}, assigned {A} gives removed
                // {B,C}.
                IEnumerable<Guid> removed = unassigned.Union(
                    from doc in (from clientDoc in request.Documents
                                 where documentsAssignedToUser.FindByGuid(clientDoc.DocumentGuid) == null
                                 select clientDoc)
                    select doc.DocumentGuid);
                response.DocumentsRemoved.AddRange(removed);
            }

            // One scope spans the commits of all client documents. CompleteTran is reached only
            // when every document synced without throwing.
            using (TransactionAndConnectionScope transation = new TransactionAndConnectionScope())
            {
                foreach (ClientDocumentChanges clientDoc in clientDocumentsToReceive)
                {
                    // The filter in clientDocumentsToReceive guarantees at least one assigned
                    // entry with this guid; Single throws if the assigned list holds the guid more
                    // than once.
                    response.Documents.Add(syncDocument(
                        documentsAssignedToUser.Single(serverDoc => serverDoc.DocumentGuid == clientDoc.DocumentGuid),
                        clientDoc, false, false, transation));
                    JobInfo.CurrentGlobalProgress++;
                    JobInfo.CurrentProgress++;
                }
                
                transation.CompleteTran();
            }

            // Known documents minus those just synced with edits minus those reported removed.
            // Example: known {A,B,C}, received {B}, removed {C} gives metadata for {A} only.
            if (request.GetMetaOnKnowDocuments)
            {
                IEnumerable<Guid> metaOnly = request.DocumentsKnownByClient.Except(
                    from updated in clientDocumentsToReceive select updated.DocumentGuid).Except(response.DocumentsRemoved);

                foreach (Guid clientDoc in metaOnly)
                {
                    // metaUpdateOnly with null changes returns assignment names, deadlines and
                    // status but skips the row comparison in syncDocument. Single throws if a guid
                    // in metaOnly is not in the assigned list.
                    response.Documents.Add(syncDocument(
                        documentsAssignedToUser.Single(serverDoc => serverDoc.DocumentGuid == clientDoc), 
                        null, false, true, null));
                }
            }

            if (SerializeResultsToMemory)
            {
                ByteBuffer bb = new ByteBuffer(84987);

                // Compact form of the whole response; the MemoryStream wraps the same byte array.
                ResultBytes = ByteBuffer.CompactSaveAndGetBytes(bb, response, false);
                ResultStream = new MemoryStream(ResultBytes);
            }
            else
            {
                // FileMode.Create replaces any existing file for this job id. The using block
                // closes the file once CompactSave returns.
                using (FileStream s = new FileStream(Path.Combine(ServerJobManager.JobStoragePath, JobInfo.JobId.ToString()), FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    ByteBufferWithStream bbw = new ByteBufferWithStream(s, ByteBufferWithStream.Mode.Write);
                    ByteBufferWithStream.CompactSave(bbw, response, false);
                }
            }
        }

        /// <summary>
        /// Builds the response entry for one document. The flags pick one of three modes: first
        /// update (no client changes), metadata only (no row data), or a normal sync where client
        /// rows are committed and newer server rows are returned. Throws ApplicationException when
        /// the document is missing, the user may not access it, or split/join row guids are absent.
        /// </summary>
        private ServerDocumentChanges syncDocument(ServerProjectTranslationDocInfo docInfo, ClientDocumentChanges clientChanges,
            bool isFirstUpdateOfClient, bool metaUpdateOnly, TransactionAndConnectionScope transation)
        {
            // Argument rules: first update has no client changes, null changes need first update
            // or metadata only, and committing rows needs a transaction scope.
            if (isFirstUpdateOfClient && clientChanges != null)
                throw new ArgumentException("ClientChanges must be null if this is first update.");
            if (clientChanges == null && !isFirstUpdateOfClient && !metaUpdateOnly)
                throw new ArgumentException("If ClientChanges is null either metaupdate or firstupdate must be true.");
            if (transation == null && (clientChanges != null && clientChanges.HasRowChangesToCommit()))
                throw new ArgumentException("If changes are to be committed there must be a transation.");

            // The older-format lists must be filled before anything below reads ChangesIndexes or
            // the other change lists.
            if (clientChanges != null)
                DocumentSyncOlderRows.FillOlderLists(clientChanges); // the request carries current rows

            // Split/join must have source ids from client.
            if (serverProjectInfo.CanSplitJoin && 
                docInfo.TotalSegmentCount > 0 && 
                clientChanges != null && 
                (clientChanges.RowGuids == null ||
                 clientChanges.RowGuids.Count == 0) )
            {
                // The desktop split/join merge maps client rows to server rows by segment guid, so
                // a non-empty document synced without RowGuids cannot be merged.
                throw new ApplicationException("rentaZo client should send the segment guids in the sync request since split/join is allowed.");
            }

            // PERF profiling
            bool hasToLog = docInfo.LiveDocument && clientChanges != null && clientChanges.HasRowChangesToCommit()
                && PerfLogConfigHandler.Instance.MayCreateEntry("DocumentWriteThrough");
            // Start time for the write-through performance entry written near the end of this
            // method.
            DateTime timeAtStart = DateTime.Now;
            
            byte documentAssignmentRole;
            try
            {
                // Role resolution: the stored assignment role is used first. A project manager
                // without a translator or reviewer assignment on this document is promoted to
                // ProjectManager, and so is a member of the built-in Administrators group whose
                // role is NotAssignedToOfflineDocsInt.
                documentAssignmentRole = ServerProjectDAL.GetDocumentAssignmentRole(request.ServerProjectId, docInfo.DocumentGuid, userSid);
                if (documentAssignmentRole != DocumentAssignmentRole.Translator &&
                    documentAssignmentRole != DocumentAssignmentRole.Reviewer1 &&
                    documentAssignmentRole != DocumentAssignmentRole.Reviewer2 &&
                    ServerProjectRoleHelper.IsProjectManager(projectRolesOfUser))
                    documentAssignmentRole = DocumentAssignmentRole.ProjectManager;

                if(documentAssignmentRole == ServerProjectRoleHelper.NotAssignedToOfflineDocsInt &&
                    SecurityManager.Instance.ListGroupsOfUser(new RentaZo.Networking.Common.Security.Sid(userSid), null).Any(groupInfo => groupInfo.Sid == Sid.BuiltInSids.Administrators))
                    documentAssignmentRole = DocumentAssignmentRole.ProjectManager;
            }
            catch (RentaZo.Networking.Common.RecordDeletedException)
            {
                // A deleted document record is reported to the client as a plain "Document not
                // found" error.
                throw new ApplicationException("Document not found.");
            }
            // Project managers pass even without an assignment; everyone else needs a document
            // assignment role other than NotAssignedToOfflineDocsInt.
            bool userIsAllowedToAccessDocument = ServerProjectRoleHelper.IsProjectManager(projectRolesOfUser) || documentAssignmentRole != ServerProjectRoleHelper.NotAssignedToOfflineDocsInt;
            if (!userIsAllowedToAccessDocument)
                throw new ApplicationException("User has no right to access the document.");
            bool userIsProfreader = ServerProjectRoleHelper.IsProofreaderForConfirmation(documentAssignmentRole, request.PreferenceOfUserIsProofreader);

            // Tells the document scope whether this call will write, so read-only syncs open the
            // document without commit intent.
            bool mayCommitChanges = clientChanges != null && clientChanges.HasRowChangesToCommit();

            using (ServerTranslationDocumentScope doc = new ServerTranslationDocumentScope(request.ServerProjectId, docInfo.DocumentGuid, mayCommitChanges))
            {
                TranslationDocument localDoc = doc.Document.Document;
                // Stamp before any commit; compared after the save to learn whether this request
                // changed the database copy.
                TimeStamp timeBeforeSync = localDoc._data.LastModifiedInServerDB;

                // Null deadlines become DateTime.MinValue. ServerTimeStampForClientChanges stays
                // MinValue unless rows are committed or server rows are returned.
                ServerDocumentChanges serverChanges = new ServerDocumentChanges
                {
                    AssignedTranslatorName = docInfo.TranslatorName,
                    TranslatorDeadline = docInfo.TranslatorDeadline ?? DateTime.MinValue,
                    AssignedReviewer1Name = docInfo.Reviewer1Name,
                    Reviewer1Deadline = docInfo.Reviewer1Deadline ?? DateTime.MinValue,
                    AssignedReviewer2Name = docInfo.Reviewer2Name,
                    Reviewer2Deadline = docInfo.Reviewer2Deadline ?? DateTime.MinValue,
                    Deadline = docInfo.GetDeadlineForUser(userSid, true),
                    WorkflowStatus = docInfo.WorkflowStatus,
                    TargetLang = docInfo.TargetLangCode,
                    DocumentGuid = docInfo.DocumentGuid,
                    DocumentName = docInfo.Name,
                    ServerTimeStampForClientChanges = TimeStamp.MinValue,
                    LiveDocument = docInfo.LiveDocument,
                };

                if (clientChanges != null && clientChanges.HasRowChangesToCommit())
                {
                    // Status is read before the save, so the workflow updates below depend on the
                    // status the document had when the request arrived.
                    byte statusOnServer = ServerProjectDAL.GetDocumentWorkflowStatus(request.ServerProjectId, docInfo.DocumentGuid);
                    if (docInfo.LiveDocument)
                    {
                        // For live documents the role the client believed it had must equal the
                        // resolved role; on a mismatch the whole sync throws before any row is
                        // touched.
                        if (clientChanges != null && clientChanges.ClientDocumentAssignmentRole != documentAssignmentRole)
                            // document assignment role has changed => exception to notify the user
                            throw new DocumentAssignmentRoleOfUserHasChangedException();

                        commitToDocumentConditionallyLiveDoc(clientChanges, serverChanges, localDoc, userIsProfreader);
                    }
                    else
                    {
                        commitToDocumentDesktopDoc(clientChanges, serverChanges, localDoc, documentAssignmentRole, statusOnServer);
                    }
                    
                    // Saving updates LastModifiedInServerDB, which is then handed to the client as
                    // the stamp for its own changes.
                    doc.Document.SaveLiveDocument(userIsProfreader, transation);
                    serverChanges.ServerTimeStampForClientChanges = localDoc._data.LastModifiedInServerDB;

                    // Only the first commit by the matching role starts its stage. Example: status
                    // TrNotStarted and role Translator becomes TrInProgress; a Reviewer1 commit
                    // leaves TrNotStarted unchanged.
                    if (statusOnServer == WorkFlowStatus.TrNotStarted &&
                        documentAssignmentRole == DocumentAssignmentRole.Translator)
                        ServerProjectDAL.SetDocumentWorkflowStatus(
                            request.ServerProjectId, docInfo.DocumentGuid, WorkFlowStatus.TrInProgress);

                    if (statusOnServer == WorkFlowStatus.R1NotStarted &&
                        documentAssignmentRole == DocumentAssignmentRole.Reviewer1)
                        ServerProjectDAL.SetDocumentWorkflowStatus(
                            request.ServerProjectId, docInfo.DocumentGuid, WorkFlowStatus.R1InProgress);

                    if (statusOnServer == WorkFlowStatus.R2NotStarted &&
                        documentAssignmentRole == DocumentAssignmentRole.Reviewer2)
                        ServerProjectDAL.SetDocumentWorkflowStatus(
                            request.ServerProjectId, docInfo.DocumentGuid, WorkFlowStatus.R2InProgress);
                }

                if (!metaUpdateOnly)
                {
                    // clientChanges is non-null here because the argument rules exclude null
                    // changes outside first update and metadata-only mode. Rows are gathered only
                    // when the client's last sync is older than the server stamp.
                    if (isFirstUpdateOfClient || clientChanges.LastSyncWithServer < localDoc._data.LastModifiedInServerDB)
                    {
                        // Baseline for "newer" rows: the import time on first update, otherwise
                        // the client's last sync stamp.
                        TimeStamp timeStampFromClient = isFirstUpdateOfClient ? localDoc._data.LastImportedTime : clientChanges.LastSyncWithServer;
                        serverChanges.ServerTimeStampForClientChanges = localDoc._data.LastModifiedInServerDB;

                        // True when this call's own save moved the database stamp.
                        bool dbHasBeenChanged = timeBeforeSync != localDoc._data.LastModifiedInServerDB;

                        // With split/join the client receives the full ordered guid list, so it
                        // can rebuild row boundaries that differ from its own copy.
                        if (serverProjectInfo.CanSplitJoin)
                        {
                            for (int fullind = 0; fullind < localDoc._data.FullRowCount; fullind++)
                                serverChanges.RowGuids.Add(localDoc.DataAccessor.GetSourceId(fullind));
                        }

                        for (int fullind = 0; fullind < localDoc._data.FullRowCount; fullind++)
                        {
                            TimeStamp t = localDoc._data._translationStatusCollection[fullind].LastModifiedTime;
                            // On a client's first sync, when the project has target languages and
                            // a local project guid, every row is sent regardless of its time.
                            bool forFirstSyncAfterAssignment = isFirstUpdateOfClient
                                && serverProjectInfo.TargetLangCodes.Length > 0
                                && serverProjectInfo.LocalProjectGuid != Guid.Empty;

                            if (t > timeStampFromClient || forFirstSyncAfterAssignment)
                            {
                                // When this request committed rows and moved the stamp, rows whose
                                // time is not below the new stamp are left out. Example: last sync
                                // 100, new stamp 200, row time 150 is sent, row time 200 is not.
                                if (isFirstUpdateOfClient || clientChanges == null || !clientChanges.HasRowChangesToCommit() || !dbHasBeenChanged || t < localDoc._data.LastModifiedInServerDB)
                                {
                                    // The commit step may already have added this row as a
                                    // rejected change, so the index is checked to avoid sending it
                                    // twice.
                                    if (serverChanges == null || !serverChanges.ChangesIndexes.Contains(fullind))
                                    {
                                        serverChanges.ChangesIndexes.Add(fullind);
                                        serverChanges.ChangesSourceSegments.Add(localDoc.DataAccessor.GetSource(fullind));
                                        serverChanges.ChangesTargetSegments.Add(localDoc.DataAccessor.GetTarget(fullind));
                                        serverChanges.ChangesStatuses.Add(localDoc.DataAccessor.GetStatus(fullind));
                                    }
                                }
                            }
                        }

                        if (clientChanges != null)
                            Log.WriteVerbose("Document Sync received changes: " + clientChanges.ToString(),
                                "ServerDocumentSyncJob", Session.HasSession ? Session.Current.UserName : "");
                    }
                }

                // PERF profiling
                if (hasToLog)
                {
                    // Elapsed wall-clock time from the start of syncDocument, covering role
                    // lookup, commit and row collection.
                    int actualMs = (int)DateTime.Now.Subtract(timeAtStart).TotalMilliseconds;
                    var pe = new DocumentWriteThroughLogEntry(DateTime.Now, actualMs,
                        SessionManager.Instance.CurrentUserName, docInfo.Name,
                        0, 0);
                    PerformanceLogger.WriteLogEntry(pe);
                }

                // Counterpart to FillOlderLists above; it runs last so the response lists are
                // complete.
                DocumentSyncOlderRows.FillRows(serverChanges); // the response carries current rows
                return serverChanges;
            }
        }

        /// <summary>
        /// Merges client rows into an offline (desktop) document. Each row is accepted or rejected
        /// by comparing timestamps and the roles of the user and of the row's last editor; rejected
        /// rows are echoed back with server content. With split/join enabled, regions whose row
        /// structure differs are replaced as a whole or rejected as a whole.
        /// </summary>
        private void commitToDocumentDesktopDoc(
            ClientDocumentChanges clientChanges, 
            ServerDocumentChanges serverChanges, 
            TranslationDocument doc, 
            byte documentAssignmentRole,
            byte workFlowStatusOnServer)
        {
            if (doc._data.TranslationDocumentType != TranslationDocumentType.OnlineDesktop)
                throw new InvalidOperationException(
                    "This method can only be used on offline documents.");

            Log.WriteVerbose("Document Sync received changes: " + clientChanges.ToString(),
                "ServerDocumentSyncJob", Session.CurrentUserNameForLog );

            // With split/join, change indexes refer to the client's row positions and can exceed
            // the server's row count, so the range check runs only without split/join.
            checkClientChangeLists(clientChanges, doc, !serverProjectInfo.CanSplitJoin);

            if (serverProjectInfo.CanSplitJoin)
            {
                // Regions where the client's guid sequence differs from the server's. They are
                // sorted by local first row so the removedRows offset below can be applied in
                // document order.
                List<SplitJoinRegion> couldNotSaveRegions = 
                    doc.DataAccessor.FindSplitJoinedRegions(clientChanges.RowGuids);
                couldNotSaveRegions.Sort(delegate(SplitJoinRegion x, SplitJoinRegion y) { return x.LocalDocument.First.CompareTo(y.LocalDocument.First); });

                DesktopDocSyncDump dump = null;
                // When enabled, the dump records the state before and after the commit for
                // diagnostics; it does not change what is committed.
                if (DiagConfig.Instance.DesktopDocSyncDumpEnabled_Effective)
                {
                    dump = DesktopDocSyncDebugger.BeginBeforeCommitingChanges(clientChanges, doc, couldNotSaveRegions);
                }

                // Guid-to-row map for the current document; a duplicated guid keeps its last row.
                Dictionary<Guid, int> idToRowInd = new Dictionary<Guid, int>();
                for (int fullind = 0; fullind < doc._data.FullRowCount; fullind++)
                {
                    idToRowInd[doc.DataAccessor.GetSourceId(fullind)] = fullind;
                }

                for (int clientDocIndex = 0; clientDocIndex < clientChanges.ChangesIndexes.Count; clientDocIndex++)
                {
                    int rowIndexFromChangelog = clientChanges.ChangesIndexes[clientDocIndex];
                    // Changes inside any received region (First through Last inclusive) are
                    // skipped here and handled as a whole region after this loop.
                    if (couldNotSaveRegions.Count == 0 || !couldNotSaveRegions.Any(range => (rowIndexFromChangelog >= range.ReceivedSegments.First && !(rowIndexFromChangelog > range.ReceivedSegments.Last))))
                    {
                        Guid segId = clientChanges.ChangesSourceSegments[clientDocIndex].Id;
                        // Indexer lookup throws KeyNotFoundException for a guid the server
                        // document does not contain.
                        int actualRow = idToRowInd[segId];

                        bool changablePerLogic = false;
                        bool changedInTheDb = false;
                        // Conflict test per row: the server row is newer than the time the client
                        // recorded for it.
                        if (doc.DataAccessor.GetLastModifiedTime(actualRow) > clientChanges.ChangesStatuses[clientDocIndex].LastModifiedTime)
                        {
                            // Segment was changed in the db since last sync.
                            changedInTheDb = true;

                            // Example: Reviewer1 in the R1 stage may overwrite a row last edited
                            // by Translator but not one last edited by Reviewer2 or
                            // ProjectManager. Reviewer2 may overwrite any row whose last role
                            // compares below Reviewer2, whatever the workflow stage.
                            if (documentAssignmentRole == DocumentAssignmentRole.ProjectManager ||
                                (WorkFlowStatus.IsSameAsUserRole(workFlowStatusOnServer, documentAssignmentRole)
                                 &&
                                 doc.DataAccessor.GetLastModifiedRole(actualRow) !=
                                 DocumentAssignmentRole.ProjectManager &&
                                 ((documentAssignmentRole !=
                                   DocumentAssignmentRole.Translator &&
                                   documentAssignmentRole !=
                                   DocumentAssignmentRole.Reviewer1) ||
                                  doc.DataAccessor.GetLastModifiedRole(actualRow) !=
                                  DocumentAssignmentRole
                                      .Reviewer2)) ||
                                (documentAssignmentRole ==
                                 DocumentAssignmentRole.Reviewer2 &&
                                 doc.DataAccessor.GetLastModifiedRole(actualRow) <
                                 DocumentAssignmentRole.Reviewer2))
                            {
                                // If user is PM, reviewer2 should be able to overwrite segment modified by reviewer1
                                // In offline docs translator and reviewer2 segments can be overwriiten ONCE by PM 
                                //   but no other roles (besides that reviewer1 can always overwrite segments modified by translator)
                                changablePerLogic = true;
                            }
                        }
                        else
                        {
                            // Timestamps are related to the time when the segment was changed and what's in the db was last
                            // sent to that user. Since we're not supporting arbitrary level of revision rights we're changing
                            // texts without regard to what person working the segment last.
                            changablePerLogic = true;
                        }

                        if (changablePerLogic)
                        {
                            doc.DataAccessor.SetSourceForDocumentSync(actualRow, clientChanges.ChangesSourceSegments[clientDocIndex]);
                            doc.DataAccessor.SetTargetEvenIfLocked(actualRow, clientChanges.ChangesTargetSegments[clientDocIndex]);
                            // The accepted row is stamped with the committing user's role, which
                            // the next conflict check reads. Repetition is kept from the server
                            // row rather than taken from the client.
                            clientChanges.ChangesStatuses[clientDocIndex].LastModifiedRole = documentAssignmentRole;
                            clientChanges.ChangesStatuses[clientDocIndex].Repetition = doc.DataAccessor.GetRepetition(actualRow);
                            doc.DataAccessor.SetStatusForDocumentSync(actualRow, clientChanges.ChangesStatuses[clientDocIndex]);
                            doc.DataAccessor.ClearDocumentSyncMarks(actualRow);
                        }
                        else
                        {
                            // reject change, and add information about modification on server side.
                            serverChanges.ChangesIndexes.Add(actualRow);
                            serverChanges.ChangesSourceSegments.Add(doc.DataAccessor.GetSource(actualRow));
                            serverChanges.ChangesTargetSegments.Add(doc.DataAccessor.GetTarget(actualRow));
                            serverChanges.ChangesStatuses.Add(doc.DataAccessor.GetStatus(actualRow));
                        }

                        if (changedInTheDb)
                            (changablePerLogic ? serverChanges.MergedSegmentGuids : serverChanges.RejectedSegmentGuids).Add(segId);
                    }
                }

                if (couldNotSaveRegions.Count > 0)
                {
                    // Row counts can change when regions are replaced, so a full save is requested
                    // instead of a row-level one.
                    doc._data.fullSaveNeeded = true;
                    // Running shift of later local indexes. Example: region local rows 10–14 (5
                    // rows) replaced by 3 received rows adds 2, so a later region listed at row 20
                    // is now at row 18. A split that grows the region makes the shift negative.
                    int removedRows = 0;
                    foreach (SplitJoinRegion range in couldNotSaveRegions)
                    {
                        bool changeRange = false;
                        bool changedInTheDbOfRange = false;
                        IEnumerable<int> receivedRows = Enumerable.Range(range.ReceivedSegments.First, range.ReceivedSegments.Length);
                        // A region is taken only if every received row in it is part of the change
                        // list; otherwise changeRange stays false and the whole region is sent
                        // back.
                        if (receivedRows.All(row => clientChanges.ChangesIndexes.Contains(row)))
                        {
                            IEnumerable<int> localRows = Enumerable.Range(range.LocalDocument.First - removedRows, range.LocalDocument.Length);
                            // The oldest local modification time is compared against the
                            // document-level last sync, so the region counts as changed only if
                            // all its rows are newer. Example: row times 120 and 80 with last sync
                            // 100 give 80, so there is no conflict and the region is accepted.
                            TimeStamp t = localRows.Select(idx => doc.DataAccessor.GetLastModifiedTime(idx)).Min();
                            if (t > clientChanges.LastSyncWithServer)
                            {
                                // Segment was changed in the db since last sync.
                                changedInTheDbOfRange = true;

                                // Same rule as for single rows, applied to every row of the
                                // region: no row may be last edited by ProjectManager, Translator
                                // and Reviewer1 may not touch Reviewer2 rows, and Reviewer2 needs
                                // all rows below Reviewer2.
                                if (documentAssignmentRole == DocumentAssignmentRole.ProjectManager ||
                                    (WorkFlowStatus.IsSameAsUserRole(workFlowStatusOnServer, documentAssignmentRole)
                                     && !localRows.Any(r => doc.DataAccessor.GetLastModifiedRole(r) == DocumentAssignmentRole.ProjectManager)
                                     && ((documentAssignmentRole != DocumentAssignmentRole.Translator
                                          && documentAssignmentRole != DocumentAssignmentRole.Reviewer1)
                                         || !localRows.Any(r => doc.DataAccessor.GetLastModifiedRole(r) == DocumentAssignmentRole.Reviewer2)))
                                    || (documentAssignmentRole == DocumentAssignmentRole.Reviewer2
                                        && localRows.All(r => doc.DataAccessor.GetLastModifiedRole(r) < DocumentAssignmentRole.Reviewer2)))
                                {
                                    changeRange = true;
                                }
                            }
                            else
                            {
                                changeRange = true;
                            }
                        }
                        // The logged local indexes and guids are read before the replacement, so
                        // they describe the server rows being replaced or kept.
                        Log.WriteVerbose(string.Format("Document Sync doc {6} ({7}) split/join segments #{0}({1})-#{2}({3}), new segment count: ({4}); {5}",
                            range.LocalDocument.First - removedRows,
                            doc.DataAccessor.GetSourceId(range.LocalDocument.First - removedRows),
                            range.LocalDocument.Last - removedRows,
                            doc.DataAccessor.GetSourceId(range.LocalDocument.Last - removedRows),
                            range.ReceivedSegments.Length,
                            changeRange ? "cansave" : "save rejected",
                            ((ApplicationFramework.Document)doc).Name,
                            doc.TargetLangCode), "ServerDocumentSyncJob", Session.CurrentUserNameForLog );

                        if (changeRange)
                        {
                            var tmpSource = new List<Segment>();
                            var tmpTarget = new List<Segment>();
                            var tmpStatus = new List<TranslationSegmentStatus>();

                            // Client rows are gathered in received order; IndexOf picks the first
                            // change entry for each received index.
                            for (int received = range.ReceivedSegments.First; received <= range.ReceivedSegments.Last; received++)
                            {
                                int clientDocIndex = clientChanges.ChangesIndexes.IndexOf(received);
                                clientChanges.ChangesStatuses[clientDocIndex].LastModifiedRole = documentAssignmentRole;
                                clientChanges.ChangesStatuses[clientDocIndex].Warnings.ClearDocumentSyncMarks();
                                tmpSource.Add(clientChanges.ChangesSourceSegments[clientDocIndex]);
                                tmpTarget.Add(clientChanges.ChangesTargetSegments[clientDocIndex]);
                                tmpStatus.Add(clientChanges.ChangesStatuses[clientDocIndex]);
                            }

                            // The replacement starts at the shifted position because earlier
                            // replacements already changed the row count.
                            doc.DataAccessor.ReplaceRowRange(range.LocalDocument.First - removedRows, range.LocalDocument.Length, tmpSource, tmpTarget, tmpStatus);

                            if (changedInTheDbOfRange)
                            {
                                // After the replacement the new rows carry the client's guids, and
                                // those are what is reported as merged.
                                int firstRow = range.LocalDocument.First - removedRows;
                                for (int i = firstRow; i < firstRow + tmpSource.Count; i++)
                                    serverChanges.MergedSegmentGuids.Add(doc.DataAccessor.GetSourceId(i));
                            }

                            // Only accepted regions change the row count; rejected ones leave
                            // removedRows unchanged.
                            removedRows += range.LocalDocument.Length - tmpSource.Count;
                        }
                        else
                        {
                            // server must send back all of the segments the client tried to save (the whole region)
                            for (int row = range.LocalDocument.First - removedRows; row <= range.LocalDocument.Last - removedRows; row++)
                            {
                                serverChanges.ChangesIndexes.Add(row);
                                serverChanges.ChangesSourceSegments.Add(doc.DataAccessor.GetSource(row));
                                serverChanges.ChangesTargetSegments.Add(doc.DataAccessor.GetTarget(row));
                                serverChanges.ChangesStatuses.Add(doc.DataAccessor.GetStatus(row));

                                if (changedInTheDbOfRange)
                                    serverChanges.RejectedSegmentGuids.Add(doc.DataAccessor.GetSourceId(row));
                            }
                            
                        }
                    }
                }

                // The flag is checked again, so the finishing step also depends on the setting at
                // this point.
                if (dump != null && DiagConfig.Instance.DesktopDocSyncDumpEnabled_Effective)
                    DesktopDocSyncDebugger.FinishAfterChangesCommitted(dump, doc);
            }
            else
            {
                // Without split/join the change indexes are document rows, already range-checked
                // by checkClientChangeLists.
                for (int activeIndex = 0; activeIndex < clientChanges.ChangesIndexes.Count; activeIndex++)
                {
                    int orgFullIndex = clientChanges.ChangesIndexes[activeIndex];

                    Guid segId = clientChanges.ChangesSourceSegments[activeIndex].Id;

                    bool changablePerLogic = false;
                    bool changedInTheDb = false;
                    // Same per-row conflict test and role rule as the split/join path, but indexes
                    // are used directly with no guid mapping.
                    if (doc.DataAccessor.GetLastModifiedTime(orgFullIndex) > clientChanges.ChangesStatuses[activeIndex].LastModifiedTime)
                    {
                        // Segment was changed in the db since last sync.
                        changedInTheDb = true;

                        if (documentAssignmentRole == DocumentAssignmentRole.ProjectManager ||
                            (WorkFlowStatus.IsSameAsUserRole(workFlowStatusOnServer, documentAssignmentRole)
                             &&
                             doc.DataAccessor.GetLastModifiedRole(orgFullIndex) !=
                             DocumentAssignmentRole.ProjectManager &&
                             ((documentAssignmentRole != DocumentAssignmentRole.Translator &&
                               documentAssignmentRole != DocumentAssignmentRole.Reviewer1) ||
                              doc.DataAccessor.GetLastModifiedRole(orgFullIndex) != DocumentAssignmentRole.Reviewer2)) ||
                            (documentAssignmentRole == DocumentAssignmentRole.Reviewer2 &&
                             doc.DataAccessor.GetLastModifiedRole(orgFullIndex) < DocumentAssignmentRole.Reviewer2))
                        {
                            // If user is PM, reviewer2 should be able to overwrite segment modified by reviewer1
                            // In offline docs translator and reviewer2 segments can be overwriiten ONCE by PM 
                            //   but no other roles (besides that reviewer1 can always overwrite segments modified by translator)
                            changablePerLogic = true;
                        }
                    }
                    else
                    {
                        // Timestamps are related to the time when the segment was changed and what's in the db was last
                        // sent to that user. Since we're not supporting arbitrary level of revision rights we're changing
                        // texts without regard to what person working the segment last.
                        changablePerLogic = true;
                    }

                    if (changablePerLogic)
                    {
                        doc.DataAccessor.SetSourceForDocumentSync(orgFullIndex, clientChanges.ChangesSourceSegments[activeIndex]);
                        doc.DataAccessor.SetTargetEvenIfLocked(orgFullIndex, clientChanges.ChangesTargetSegments[activeIndex]);
                        clientChanges.ChangesStatuses[activeIndex].LastModifiedRole = documentAssignmentRole;
                        clientChanges.ChangesStatuses[activeIndex].Repetition = doc.DataAccessor.GetRepetition(orgFullIndex);
                        doc.DataAccessor.SetStatusForDocumentSync(orgFullIndex, clientChanges.ChangesStatuses[activeIndex]);
                        doc.DataAccessor.ClearDocumentSyncMarks(orgFullIndex);
                    }
                    else
                    {
                        // reject change, and add information about modification on server side.
                        serverChanges.ChangesIndexes.Add(orgFullIndex);
                        serverChanges.ChangesSourceSegments.Add(doc.DataAccessor.GetSource(orgFullIndex));
                        serverChanges.ChangesTargetSegments.Add(doc.DataAccessor.GetTarget(orgFullIndex));
                        serverChanges.ChangesStatuses.Add(doc.DataAccessor.GetStatus(orgFullIndex));
                    }

                    if (changedInTheDb)
                        (changablePerLogic ? serverChanges.MergedSegmentGuids : serverChanges.RejectedSegmentGuids).Add(segId);
                }
            }
        }

        /// <summary>
        /// Merges client rows into a live (online) document. Instead of timestamps, proofread and
        /// lock flags decide each row; rows not saved are returned with server content and their
        /// guids are reported as rejected.
        /// </summary>
        public void commitToDocumentConditionallyLiveDoc(ClientDocumentChanges clientChanges, ServerDocumentChanges serverChanges, TranslationDocument doc, bool userIsProofreader)
        {
            if (doc._data.TranslationDocumentType != TranslationDocumentType.OnlineLive)
                throw new InvalidOperationException("This method can only be used on online documents.");

            checkClientChangeLists(clientChanges, doc, true);

            for (int activeIndex = 0; activeIndex < clientChanges.ChangesIndexes.Count; activeIndex++)
            {
                int fullind = clientChanges.ChangesIndexes[activeIndex];
                // Checked on every iteration, so a view throws before any row is written when the
                // change list is non-empty.
                if (doc._data.IsView)
                {
                    throw new Exception("Segment log merging does not work on views.");
                }

                bool canChange = true;
                bool successfullSave = false;

                // A non-proofreader may not change a row the server marks as proofread, nor send a
                // row marked proofread.
                if (!userIsProofreader && doc.DataAccessor.GetProofRead(fullind))
                {
                    canChange = false;
                }
                else if (!userIsProofreader && clientChanges.ChangesStatuses[activeIndex].ProofRead)
                {
                    canChange = false;
                }
                else if (doc.DataAccessor.GetLocked(fullind))
                {
                    // Locked server row: if the client still sends it locked or its source text,
                    // target text or target tag count differs, the change is refused.
                    if (clientChanges.ChangesStatuses[activeIndex].Locked ||
                        doc.DataAccessor.GetSourceText(fullind) != clientChanges.ChangesSourceSegments[activeIndex].Text ||
                        doc.DataAccessor.GetTargetText(fullind) != clientChanges.ChangesTargetSegments[activeIndex].Text ||
                        doc.DataAccessor.GetTargetTagCount(fullind) != clientChanges.ChangesTargetSegments[activeIndex].Tags.Count)
                    {
                        // Ha van mar valaki aki csinalja, nem engedem a valtoztatast, es visszakuldom billentyuzetlennek.
                        canChange = false;
                    }
                    else
                    {
                        // The client sent the same content unlocked, so only the lock is released;
                        // the row counts as saved and is not echoed back.
                        canChange = false;
                        doc.DataAccessor.SetLocked(fullind, false);
                        successfullSave = true;
                    }
                }

                if (canChange)
                {
                    doc.DataAccessor.SetSourceForDocumentSync(fullind, clientChanges.ChangesSourceSegments[activeIndex]);
                    doc.DataAccessor.SetTargetEvenIfLocked(fullind, clientChanges.ChangesTargetSegments[activeIndex]);
                    doc.DataAccessor.SetStatusForDocumentSync(fullind, clientChanges.ChangesStatuses[activeIndex]);
                    successfullSave = true;
                }

                // Rows not saved are echoed with server content so the client reverts its copy.
                if (!successfullSave)
                {
                    serverChanges.ChangesIndexes.Add(fullind);
                    serverChanges.ChangesSourceSegments.Add(doc.DataAccessor.GetSource(fullind));
                    serverChanges.ChangesTargetSegments.Add(doc.DataAccessor.GetTarget(fullind));
                    serverChanges.ChangesStatuses.Add(doc.DataAccessor.GetStatus(fullind));
                }
            }

            // serverChanges was created fresh in syncDocument, so its indexes here are exactly the
            // rows refused in this loop.
            serverChanges.RejectedSegmentGuids.AddRange(serverChanges.ChangesIndexes.Select(row => doc.DataAccessor.GetSourceId(row)));
        }

        /// <summary>
        /// The four change lists are parallel and must have equal length. When
        /// indexesAreDocumentRows is set, each index must also fall in [0, FullRowCount).
        /// </summary>
        private static void checkClientChangeLists(ClientDocumentChanges clientChanges, TranslationDocument doc, bool indexesAreDocumentRows)
        {
            int count = clientChanges.ChangesIndexes.Count;
            if (clientChanges.ChangesSourceSegments.Count != count ||
                clientChanges.ChangesTargetSegments.Count != count ||
                clientChanges.ChangesStatuses.Count != count)
                throw new ApplicationException("Inconsistent segment changes in the sync request.");
            if (indexesAreDocumentRows && clientChanges.ChangesIndexes.Any(i => i < 0 || i >= doc._data.FullRowCount))
                throw new ApplicationException("Segment index out of range in the sync request.");
        }
        
        /// <summary>
        /// Disposes only the memory stream; ResultBytes keeps the serialized data.
        /// </summary>
        protected override void doDispose()
        {
            if (ResultStream != null)
                ResultStream.Dispose();
            ResultStream = null;
        }
        
        public override void UpdateResourceLastUsedTime()
        {
            // nothing to do here
        }
    }
}
