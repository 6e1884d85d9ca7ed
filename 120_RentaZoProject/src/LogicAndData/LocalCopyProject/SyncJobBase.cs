/*
 * Synchronizes the documents of a local project copy with a project server.
 * getLocalChangesOfDocument adds one change entry per document to a ServerDocumentSyncRequest.
 * uploadWaitForServerDownloadResponse sends that request and returns the server's response, using
 * one of three routes: an uploaded stream plus a server job whose result is downloaded into the
 * same temporary file, a one-shot server job for empty requests to older servers, or a blocking
 * call that switches to the job route on timeout. updateDocumentWithServerResponse then applies
 * each returned change log to its document and saves the document. The two halves share
 * documentSyncError: a document whose target hashes disagree with the server is added there, stays
 * marked as synchronizing, and is requested from a minimal last-sync time stamp next time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bridarix.Utils.Delegates;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Utils;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.Project;
using RentaZo.Project.Logic;
using RentaZo.Project.LogicAndData;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.Translation.Data;
using static RentaZo.Translation.DocumentAccessor;
using RentaZo.Translation.Storage;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.LogicAndData.LocalCopyProject
{
    /// <summary>
    /// Base for sync jobs run with a GUI context of type TGuiContext; the constructor only stores
    /// the project document and the list of document GUIDs in protected fields.
    /// </summary>
    public abstract class SyncJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Each server proxy is looked up on every access from the project's server URL and the
        /// current remotingGuiBehavior through a RemoteCachedObject. The project manager cache is
        /// static and therefore shared by all job instances, while the document and job manager
        /// caches belong to each instance.
        /// </summary>
        IServerProjectManager serverProjectManager
        {
            get { return __serverProjectManager.GetObject( projectDocument.ServerURLForServerProject, remotingGuiBehavior ); }
        }

        protected IServerDocumentManager serverDocumentManager
        {
            get { return __serverDocumentManager.GetObject( projectDocument.ServerURLForServerProject, remotingGuiBehavior ); }
        }

        protected IServerJobManager serverJobManager
        {
            get { return __serverJobManager.GetObject( projectDocument.ServerURLForServerProject, remotingGuiBehavior ); }
        }
        
        public bool SyncProjectSettings;
        /// <summary>
        /// When true, uploadWaitForServerDownloadResponse starts on the upload-and-server-job route
        /// even for small requests.
        /// </summary>
        public bool TalkToServerUsingJobs;
        protected ServerDocumentSyncResponse response;

        /// <summary>
        /// GUIDs of documents whose target rows disagreed with the server's target hashes after an
        /// update. getLocalChangesOfDocument sends these documents with a minimal last-sync time
        /// stamp, and updateDocumentWithServerResponse leaves their SynchronizationInProgress flag
        /// set. Within this class entries are only ever added, never removed, and the same GUID can
        /// be added by several calls.
        /// </summary>
        protected List<Guid> documentSyncError = new List<Guid>();

        /// <summary>
        /// When false, getLocalChangesOfDocument gathers no changed rows for upload, and the hash
        /// check after committing server changes is skipped.
        /// </summary>
        public bool UploadOfflineChanges = true;

        /// <summary>
        /// Passed to every proxy lookup above, so changing it affects which cached proxy is
        /// returned next.
        /// </summary>
        protected RemotingGuiBehavior remotingGuiBehavior = RemotingGuiBehavior.RemotingWithClientEvents;
        RemoteCachedObject<IServerDocumentManager> __serverDocumentManager = new RemoteCachedObject<IServerDocumentManager>( "ServerDocumentManager" );
        RemoteCachedObject<IServerJobManager> __serverJobManager = new RemoteCachedObject<IServerJobManager>( "ServerJobManager" );
        static RemoteCachedObject<IServerProjectManager> __serverProjectManager = new RemoteCachedObject<IServerProjectManager>( "ServerProjectManager" );

        protected ProjectDocument projectDocument;
        protected IList<Guid> documentsToUpdate;

        public SyncJobBase( ProjectDocument projectDocument, IList<Guid> documentsToUpdate )
        {
            this.projectDocument = projectDocument;
            this.documentsToUpdate = documentsToUpdate;
        }

        /// <summary>
        /// Applies one server change log to the matching document of the project. The out values
        /// report whether views blocked a split/join change, whether filtering and sorting had to
        /// be dropped, which segment GUIDs were updated, and whether a split or join happened.
        /// clientChangeLog may be null when this client sent nothing for the document.
        /// addChangeMarks only has an effect for OnlineDesktop documents.
        /// </summary>
        protected void updateDocumentWithServerResponse( TranslationDocumentScopeMultiple docScope, ServerDocumentChanges serverChangeLog, ClientDocumentChanges clientChangeLog, bool addChangeMarks,
            out bool problemWithViews, out bool filterSortDropped, out HashSet<Guid> segmentGuidsUpdated, out bool splitJoinHappened )
        {
            // All outputs start as false or empty, so the early return and the path without row
            // changes still hand back defined values.
            problemWithViews = filterSortDropped = splitJoinHappened = false;
            segmentGuidsUpdated = new HashSet<Guid>();
            bool filterSortNeedsDrop;

            // The in-progress flag is saved to storage before any change is applied, so the stored
            // properties show the document as mid-sync until the flag is cleared again.
            ProjectTranslationDocumentInfo tdi = projectDocument.TranslationInfos[serverChangeLog.DocumentGuid];
            tdi.DocumentInfo.SynchronizationInProgress = true;
            projectDocument.StorageService.SaveDocumentProperties( tdi.DocumentInfo );
            // The document is opened into docScope when it is not loaded, because the sync
            // accessor is taken from the open document.
            if( tdi.Document == null)
            {
                docScope.OpenDocument( tdi );
            }
            // The sync accessor is set up with the project's split/join permission and with
            // whether any project view includes this document.
            DocAccessorForSynchronization doc =
                tdi.Document.Accessor.GetDocSyncAccessor( projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin, projectDocument.ViewInfos.Any(v => v.ViewInfo.MemberDocuments.Contains(tdi.DocumentGuid) ) );
            // Document-level assignments are written first as single names and deadlines, then as
            // the multi-user and bidding list.
            setUserAssignments( tdi.WorkflowInfo.BasicWorkflowInfo, serverChangeLog.UserAssignments );
            setMultiUserAssignmentInfo( tdi.WorkflowInfo, serverChangeLog.UserAssignments, serverChangeLog.BiddingInfo, serverChangeLog.UserCanBid, (BiddingStatus) serverChangeLog.BiddingStatus );
            // A deadline equal to DateTime.MinValue, dated in 2499 or later, or dated before 2008
            // is stored as TimeStamp.MinValue; any other deadline is converted to local time. For
            // example, a deadline in 2024 is kept, while one in 2500 becomes TimeStamp.MinValue.
            tdi.Deadline = ( serverChangeLog.Deadline == DateTime.MinValue || serverChangeLog.Deadline.Year >= 2499 || serverChangeLog.Deadline.Year < 2008 )
                ? TimeStamp.MinValue //temporary bugfix until we have NULL DB fields
                : new TimeStamp( serverChangeLog.Deadline.ToLocalTime()
            );
            // Workflow status and version numbers are taken from the server as they are. The
            // document comments that follow are handed to the comments storage together with the
            // server time stamp for client changes.
            tdi.WorkflowStatus = serverChangeLog.WorkflowStatus;
            tdi.DocumentInfo.MajorVersion = serverChangeLog.MajorVersion;
            tdi.DocumentInfo.MinorVersion = serverChangeLog.MinorVersion;

            ((IDocumentCommentsStorage)doc.DocumentInfo.DocumentComments).SetDocumentSyncOnClient( serverChangeLog.DocumentCommentChanges, serverChangeLog.ServerTimeStampForClientChanges );
            
            //Images
            if( doc.DocumentInfo.IsImage )
            {
                // Local image flags are cleared only when this client actually sent image changes.
                // Both server time stamps from the change log are then stored, and
                // getLocalChangesOfDocument sends them back as the last-sync points.
                if( clientChangeLog != null )
                {
                    if( clientChangeLog.HasImageLocalizedFileChange() || clientChangeLog.HasImagePropertiesChange() )
                    {
                        //Reset all local copy changed flag, server will inform whether we had a conflict
                        ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedImageProperties = ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedLocalizedImageFile = false;
                        ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp = serverChangeLog.ImagePropertiesLastSyncWithServer;
                        ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp = serverChangeLog.ImageLocalizedFileLastSyncWithServer;
                    }
                }
                
                //These are pushed from server because of an async operation
                if( serverChangeLog.HasImagePropertiesChange() || serverChangeLog.HasImageLocalizedFileChange() )
                {
                    // Image changes pushed by the server are committed into the project directory.
                    // Each time stamp is replaced only when the server sent one, so a null keeps
                    // the value that was already stored.
                    TranslationDocumentChangeCommitter.CommitImageDocChanges( doc.DocumentInfo, serverChangeLog, projectDocument.ProjectDirectory );
                    if( serverChangeLog.ImagePropertiesLastSyncWithServer != null )
                    {
                        ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp = serverChangeLog.ImagePropertiesLastSyncWithServer;
                    }
                    if( serverChangeLog.ImageLocalizedFileLastSyncWithServer != null )
                    {
                        ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp = serverChangeLog.ImageLocalizedFileLastSyncWithServer;
                    }
                }
            }

            // Rows this client uploaded are marked as in sync: their local-change flags are
            // cleared, and they take the server's time stamp for client changes, which
            // getLocalChangesOfDocument later reads as the row's last-sync point. The indexes are
            // row positions recorded when the request was built, and this step runs before server
            // row changes are committed below.
            if( clientChangeLog != null && clientChangeLog.HasRowChangesToCommit() )
            {
                for( int i = 0; i < clientChangeLog.ChangesIndexes.Count; i++ )
                {
                    ((IRowDecorationStorage)doc.GetRow( clientChangeLog.ChangesIndexes[ i ] ).Decoration).SetAllLocalCopyChangedFlags( false );
                    ((IRowDecorationStorage)doc.GetRow( clientChangeLog.ChangesIndexes[ i ] ).Decoration).ServerTimeStamp = serverChangeLog.ServerTimeStampForClientChanges;
                }
            }

            // Server row changes and conflicts are committed through the shared committer. Besides
            // applying them, it reports which segments changed and whether views or an active
            // filter or sort stand in the way.
            if( serverChangeLog.HasRowChangesToCommit() || serverChangeLog.HasConflicts() )
            {
                TranslationDocumentChangeCommitter.CommitDocChanges( doc, serverChangeLog, out segmentGuidsUpdated, out problemWithViews, out filterSortNeedsDrop, out splitJoinHappened );

                // When views block the change, a warning is logged with the document name and a
                // comma-separated list of its views. The in-progress flag is then cleared and
                // saved, and the method returns, skipping change marks, the hash check, division
                // updates and the final document save.
                if( problemWithViews )
                {
                    this.JobInfo.LogWarning( String.Format( RentaZoResourceManager.Instance.GetString( "Project.LocalCopy.DocumentSync.SplitJoin.ViewsNeedToBeRemoved" ),
                        tdi.Name,
                        String.Join( ", ", projectDocument.GetViewsOfTranslationDocument( tdi.DocumentInfo.DocumentGuid ).Select( d => d.Name ).ToArray() ) ) );
                    tdi.DocumentInfo.SynchronizationInProgress = false;
                    projectDocument.StorageService.SaveDocumentProperties( tdi.DocumentInfo );
                    return;
                }
                
                if ( filterSortNeedsDrop )
                {
                    // The filter is dropped both in the accessor and on the UI control. The
                    // control reset is marshalled to the UI thread through Invoke, and the casts
                    // assume the open document is a Document with a TranslationControl.
                    doc.DropFilterSort();
                    ( tdi.Document as RentaZo.ApplicationFramework.Document ).DocumentControl.Invoke( ( SimpleDelegate ) ( ( tdi.Document as RentaZo.ApplicationFramework.Document ).DocumentControl as TranslationControl ).ResetFilterAndSorting );
                    filterSortDropped = true;

                    // Once the filter and sort are gone, the commit runs a second time, and its
                    // results overwrite all four out values from the first attempt.
                    this.JobInfo.LogWarning( String.Format( RentaZoResourceManager.Instance.GetString( "Project.LocalCopy.DocumentSync.SplitJoin.FilteredSorted" ), tdi.Name ) );
                    TranslationDocumentChangeCommitter.CommitDocChanges( doc, serverChangeLog, out segmentGuidsUpdated, out problemWithViews, out filterSortNeedsDrop, out splitJoinHappened );
                }

                // Change marks are added only for OnlineDesktop documents, and only when the
                // caller asks for them.
                if( tdi.TranslationDocumentType == RentaZo.Common.Doc.TranslationDocumentType.OnlineDesktop )
                {
                    if( addChangeMarks )
                    {
                        // The merged and rejected GUID lists are put into dictionaries for fast
                        // lookup while every row is scanned; a GUID that appears twice just
                        // overwrites the same entry.
                        Dictionary<Guid, bool> mergedSegments = new Dictionary<Guid, bool>();
                        for( int i = 0; i < serverChangeLog.MergedSegmentGuids.Count; i++ )
                        {
                            mergedSegments[ serverChangeLog.MergedSegmentGuids[ i ] ] = true;
                        }

                        Dictionary<Guid, bool> rejectedSegments = new Dictionary<Guid, bool>();
                        for( int i = 0; i < serverChangeLog.RejectedSegmentGuids.Count; i++ )
                        {
                            rejectedSegments[ serverChangeLog.RejectedSegmentGuids[ i ] ] = true;
                        }

                        // Each row gets at most one mark, checked in the order rejected, then
                        // merged, then updated. For example, a row whose GUID is both rejected and
                        // in segmentGuidsUpdated gets a ConflictTranslation mark carrying this
                        // client's uploaded version of the row. A merged row carries the server's
                        // lost conflict version instead. When no matching row is found,
                        // FirstOrDefault passes null as the source row.
                        for( int i = 0; i < doc.RowCount; i++ )
                        {
                            Guid sourceSegGuid = doc.GetRow( i ).RowID;
                            bool isMerged = mergedSegments.ContainsKey( sourceSegGuid );
                            bool isRejected = rejectedSegments.ContainsKey( sourceSegGuid );
                            bool isUpdated = segmentGuidsUpdated.Contains( sourceSegGuid );

                            if( isRejected )
                            {
                                TranslationRowImpl sourceRow = clientChangeLog.ChangesRows.FirstOrDefault( x => x.RowID == sourceSegGuid );
                                doc.AddChangeMark( i, RowDecorationImpl.RowChangeMarks.ConflictTranslation, sourceRow );
                            }
                            else if( isMerged )
                            {
                                TranslationRow sourceRow = serverChangeLog.ConflictRowsLostVersion.FirstOrDefault( x => x.RowID == sourceSegGuid );
                                doc.AddChangeMark( i, RowDecorationImpl.RowChangeMarks.ConflictMerge, sourceRow );
                            }
                            else if( isUpdated )
                            {
                                doc.AddChangeMark( i, RowDecorationImpl.RowChangeMarks.Changed );
                            }
                        }
                    }
                }

                // The server sends one hash per target segment. If the row count differs from the
                // number of hashes, or any row's Target hash differs, the document is put into
                // documentSyncError. For example, with 3 rows and 2 hashes the document is flagged
                // without any hash being compared. This check runs only in the branch where server
                // row changes or conflicts were committed.
                if( UploadOfflineChanges )
                {
                    if( doc.RowCount != serverChangeLog.TargetSegmentHashes.Length )
                    {
                        documentSyncError.Add( tdi.DocumentGuid );
                    }
                    else
                    {
                        for( int i = 0; i < tdi.Document.FullRowCount; i++ )
                        {
                            // The loop stops at the first mismatch, so a single call adds the GUID
                            // once.
                            if( doc.GetRow( i ).Target.GetHashCode() != serverChangeLog.TargetSegmentHashes[ i ] )
                            {
                                documentSyncError.Add( tdi.DocumentGuid );
                                break;
                            }
                        }
                    }
                }
            }

            //--Update divisions---
            Dictionary<Guid, int> tuIndexes = new Dictionary<Guid, int>();
            // Maps each row GUID to its current position. The map is built after all commits, so
            // division boundaries resolve against the updated rows. A division whose first or last
            // row GUID is not in the map makes the dictionary indexer throw KeyNotFoundException.
            for( int i = 0; i < doc.RowCount; i++ )
            {
                tuIndexes[ doc.GetRow(i).RowID ] = i;
            }

            // A non-null server division list replaces the local divisions only when there are no
            // local divisions, or when the user-assigned server divisions and
            // tdi.AssignedDivisions differ by GUID in either direction. For example, local {A,B}
            // against assigned server {A,B} changes nothing, while assigned server {A,C} triggers
            // a rebuild. Server divisions not assigned to the user are ignored in this comparison.
            if( serverChangeLog.Divisions != null ) // merge division by server
            {
                if( tdi.AssignedDivisions == null || tdi.AssignedDivisions.Any( localDiv => !serverChangeLog.Divisions.Where( div => div.AssignedToUser ).Any( serverDiv => serverDiv.DivisionGuid == localDiv.DivisionGuid ) ) ||
                    serverChangeLog.Divisions.Where( div => div.AssignedToUser ).Any( serverDiv => !tdi.AssignedDivisions.Any( localDiv => serverDiv.DivisionGuid == localDiv.DivisionGuid ) ) )
                {
                    //workflow based divisions
                    List<DocDivisionInfo> docDivisionInfos = new List<DocDivisionInfo>();
                    // Only divisions assigned to the user become DocDivisionInfo entries. Segment
                    // counts are summed over the inclusive row range from the first to the last
                    // row of each division.
                    foreach( DivisionInfo divisionInfo in serverChangeLog.Divisions.Where( div => div.AssignedToUser ) )
                    {
                        int divisionStartIndex = tuIndexes[ divisionInfo.FirstRowGuid ];
                        int divisionEndIndex = tuIndexes[ divisionInfo.LastRowGuid ];

                        SegmentCounts segmentCounts = new SegmentCounts();
                        for( int k = divisionStartIndex; k <= divisionEndIndex; k++ )
                        {
                            segmentCounts.AddRowInfo( doc.GetRow( k ) );
                        }
                        DocDivisionInfo docDivision = new DocDivisionInfo( divisionInfo.DivisionGuid, divisionInfo.FirstRowGuid, divisionInfo.LastRowGuid, divisionStartIndex, divisionEndIndex,
                            segmentCounts );

                        setUserAssignments( docDivision.BasicWorkflowInfo, divisionInfo.UserAssignments );
                        // Division deadlines are converted to local time without the range check
                        // that is applied to document deadlines.
                        docDivision.BasicWorkflowInfo.Deadline = new TimeStamp( divisionInfo.Deadline.ToLocalTime() );
                        docDivision.BasicWorkflowInfo.WorkFlowStatus = divisionInfo.WorkflowStatus;

                        docDivisionInfos.Add( docDivision );
                    }

                    tdi.AssignedDivisions = docDivisionInfos.ToArray();

                    //First remove the division boundary NSJR from rows that are no division boundary on the server
                    for( int x = 0; x < doc.RowCount; x++ )
                    {
                        // The while loop removes DivisionBoundary reasons one at a time, so a row
                        // carrying several of them loses all of them. Rows that are the first or
                        // last row of any server division keep theirs, whether or not that
                        // division is assigned to the user.
                        while( doc.GetRow( x ).Decoration.NoSplitJoinReasons.Any( nsjr => nsjr.Reason == "DivisionBoundary" ) &&
                            !serverChangeLog.Divisions.Any( div => div.FirstRowGuid == doc.GetRow( x ).RowID || div.LastRowGuid == doc.GetRow( x ).RowID ) )
                            doc.RemoveNoSplitJoinReason( x, doc.GetRow( x ).Decoration.NoSplitJoinReasons.First( nsjr => nsjr.Reason == "DivisionBoundary" ) );
                    }

                    //Then put NSJR on the first and last rows of all divisions
                    foreach( DivisionInfo divisionInfo in serverChangeLog.Divisions )
                    {
                        // The first and last rows of every server division, including those not
                        // assigned to the user, get a DivisionBoundary reason only if they lack
                        // one, so repeated syncs do not stack duplicates.
                        var index = tuIndexes[ divisionInfo.FirstRowGuid ];
                        if( !doc.GetRow( index ).Decoration.NoSplitJoinReasons.Any( nsjr => nsjr.Reason == "DivisionBoundary" ) )
                            doc.AddNoSplitJoinReason( index, new NoSplitJoinReason( "DivisionBoundary", NoSplitJoinReason.Kind.Manual ) );
                        index = tuIndexes[ divisionInfo.LastRowGuid ];
                        if( !doc.GetRow( index ).Decoration.NoSplitJoinReasons.Any( nsjr => nsjr.Reason == "DivisionBoundary" ) )
                            doc.AddNoSplitJoinReason( index, new NoSplitJoinReason( "DivisionBoundary", NoSplitJoinReason.Kind.Manual ) );
                    }
                    // Slices are rebuilt from the new assigned divisions only after the boundary
                    // rows are marked.
                    doc.ResetDocumentSlices( tdi.AssignedDivisions );
                }
            }
            else if( tdi.AssignedDivisions != null ) // clear divisions by server
            {
                // When the server sends no divisions but the document has some, the divisions and
                // every DivisionBoundary reason are removed, and the slices are reset with the
                // now-null division list.
                tdi.AssignedDivisions = null;
                for( int x = 0; x < doc.RowCount; x++ )
                {
                    while( doc.GetRow( x ).Decoration.NoSplitJoinReasons.Any( nsjr => nsjr.Reason == "DivisionBoundary" ) )
                        doc.RemoveNoSplitJoinReason( x, doc.GetRow( x ).Decoration.NoSplitJoinReasons.First( nsjr => nsjr.Reason == "DivisionBoundary" ) );
                }

                doc.ResetDocumentSlices( tdi.AssignedDivisions );
            }

            // The in-progress flag is cleared unless this document is in documentSyncError, so a
            // document with mismatched hashes stays marked as synchronizing.
            tdi.DocumentInfo.SynchronizationInProgress = false;
            if( documentSyncError.Contains( tdi.DocumentGuid ) )
            {
                tdi.DocumentInfo.SynchronizationInProgress = true;
            }

            // LocalCopyHasPendingChanges is cleared only when no row still carries a local change
            // flag. It is never set to true here.
            bool hasChangesLocally = false;
            for( int i = 0; i < doc.RowCount; i++ )
            {
                if( ((IRowDecorationStorage)doc.GetRow( i ).Decoration).LocalCopyAnyChanged )
                {
                    hasChangesLocally = true;
                    break;
                }
            }
            if( !hasChangesLocally )
            {
                doc.DocumentInfo.DynamicInfo.LocalCopyHasPendingChanges = false;
            }

            // Document and workflow info are saved with NoCommitToServer set, because the content
            // being saved came from the server. The project's creator name is passed to the save
            // preferences.
            tdi.Document.Accessor.SaveDocumentAndWorkflowInfo( tdi.WorkflowInfo, new SavePreferences(projectDocument.ProjectInfo.CoreInfo.CreatedBy) { NoCommitToServer = true } );
        }

        /// <summary>
        /// Builds one ClientDocumentChanges entry for doc and appends it to request.Documents,
        /// returning true. It returns false, without adding anything, when a row in the user's
        /// assigned region still has a ConflictTranslation mark. That check only runs when offline
        /// changes are uploaded and the document is not being sent with a minimal last-sync time
        /// stamp.
        /// </summary>
        protected bool getLocalChangesOfDocument( ServerDocumentSyncRequest request, ReadOnlyDocumentCore doc, bool requestAllRowsOfDocument )
        {
            // Document comments are included only when their local copy changed; otherwise the
            // field is null.
            ClientDocumentChanges clientChangeLog = new ClientDocumentChanges()
            {
                DocumentGuid = doc.DocumentGuid,
                TargetLang = doc.TargetLangCode,
                ClientDocumentAssignmentRole = projectDocument.GetDocumentAssignmentRole( doc.DocumentGuid ),
                DocumentCommentChanges = ( ((IDocumentCommentsStorage)doc.DocumentInfo.DocumentComments).LocalCopyChanged ? doc.DocumentInfo.DocumentComments.Comments.ToArray() : null )
            };

            //Images
            if( doc.DocumentInfo.IsImage )
            {
                // For image documents both stored server time stamps are always sent. The image
                // properties and the localized file contents are included only when they are
                // flagged as changed locally.
                clientChangeLog.ImagePropertiesLastSyncWithServer = ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp;
                clientChangeLog.ImageLocalizedFileLastSyncWithServer = ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp;
                if( ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedImageProperties )
                {
                    clientChangeLog.ImagePropertiesChanges = doc.DocumentInfo.ImageInfo;
                }

                if( ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedLocalizedImageFile )
                {
                    // An empty localized file name is sent as a zero-length byte array. Otherwise
                    // the file is read whole from the document's storage directory, and
                    // File.ReadAllBytes throws if the file is missing.
                    if( string.IsNullOrEmpty( doc.DocumentInfo.ImageInfo.LocalizedImageFileName ) )
                    {
                        clientChangeLog.ImageLocalizedFileData = new byte[ 0 ];
                    }
                    else
                    {
                        string imageFilePath = Path.Combine( doc.DocumentInfo.GetDocumentStorageDirectoryPath( projectDocument.ProjectDirectory ), doc.DocumentInfo.ImageInfo.LocalizedImageFileName );
                        clientChangeLog.ImageLocalizedFileData = File.ReadAllBytes( imageFilePath );
                    }
                }

            }

            // The GUIDs of all rows are listed when the document's OnlineDesktop status matches
            // the project's split/join setting. That means an OnlineDesktop document with
            // split/join allowed, or a document of any other type with split/join not allowed.
            if( ( doc.DocumentInfo.TranslationDocumentType == RentaZo.Common.Doc.TranslationDocumentType.OnlineDesktop ) == projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin )
            {
                for( int i = 0; i < doc.Length; i++ )
                {
                    clientChangeLog.RowGuids.Add( doc[ i ].RowID );
                }
                
            }

            // A minimal last-sync time stamp is sent when all rows are requested, or when a
            // previous update left the document in documentSyncError.
            if( requestAllRowsOfDocument || documentSyncError.Contains( doc.DocumentGuid ) )
            {
                clientChangeLog.LastSyncWithServer = TimeStamp.MinValue;
            }
            else
            {
                // Otherwise the latest server time stamp of any row becomes the last-sync point.
                // If no row has a time stamp, the minimum is used instead.
                clientChangeLog.LastSyncWithServer = doc.Rows.Max( r => ((IRowDecorationStorage)r.Decoration).ServerTimeStamp );
                if( doc.Rows.All( r => ((IRowDecorationStorage)r.Decoration).ServerTimeStamp == null ) )
                    clientChangeLog.LastSyncWithServer = TimeStamp.MinValue;

                if( UploadOfflineChanges )
                {
                    // Only rows inside the user's assigned region are examined. Each row with any
                    // local change contributes its index and the row itself, and
                    // updateDocumentWithServerResponse later clears the flags of exactly these
                    // indexes.
                    for( int i = 0; i < doc.Length; i++ )
                    {
                        if( projectDocument.IsDocumentRowInAssignedRegion( doc.DocumentGuid, i ) )
                        {
                            // An unresolved ConflictTranslation mark stops the whole document:
                            // false is returned before the entry is added to the request.
                            if( doc[ i ].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ConflictTranslation )
                            {
                                return false;
                            }

                            if( ((IRowDecorationStorage)doc[ i ].Decoration).LocalCopyAnyChanged )
                            {
                                clientChangeLog.ChangesIndexes.Add( i );
                                clientChangeLog.ChangesRows.Add( (TranslationRowImpl) doc[ i ] );
                            }
                        }
                    }
                }
            }
            request.Documents.Add( clientChangeLog );
            return true;
        }

        /// <summary>
        /// Serializes the request into a temporary file, sends it to the server and returns the
        /// deserialized response, or null when this job is cancelled right after the upload. On the
        /// job routes CurrentGlobalProgress goes up by one after the server work and again after
        /// the download; on the blocking route it goes up once.
        /// </summary>
        protected ServerDocumentSyncResponse uploadWaitForServerDownloadResponse( ServerDocumentSyncRequest request )
        {
            // The temporary stream first holds the serialized request, then is emptied and reused
            // for the downloaded response; it is disposed when the method returns.
            using( TempFileStream stream = TempFileStream.Create(TempPathHelper.GetTempFileNameC(), FileAccess.ReadWrite) )
            {
                
                base.JobInfo.LogInfoLocalized(ExceptionMessageSources.Management, "ServerProject.OnlineDocumentServer.OnConnect.ContactingServer");
                base.JobInfo.LogInfo( CommonProgressTexts.DotEllipsis );
                ByteBufferWithStream b = new ByteBufferWithStream( stream );
                ByteBufferWithStream.CompactSave( b, request, true );
                // A local copy of TalkToServerUsingJobs, so a timeout can switch to the job route
                // without changing the field. Every branch of the loop ends in a return, except a
                // TimeoutException on the blocking call, which makes the loop run once more on the
                // job route.
                bool usingJobs = this.TalkToServerUsingJobs;
                while( true )
                {
                   
                    // The job route is taken when jobs are requested, after a timeout, or when the
                    // serialized request is longer than 84987 bytes. The stream is uploaded under
                    // this job's ID, and the server then starts synchronizing from that upload.
                    if( usingJobs || stream.Length > 84987 )
                    {
                        Guid jobId = this.JobInfo.JobId;
                        RentaZo.Controls.Utils.ClientUploaderDownloader.UploadStream( this.projectDocument.ServerURLForServerProject, jobId, stream, null, false );
                        if( this.JobInfo.IsCancelled ) return null;

                        // The server job is registered with the client job manager and awaited,
                        // with a check for this job's cancellation passed to the wait. After the
                        // wait, the server job is cancelled if this job was cancelled, and ended
                        // otherwise.
                        Guid synchJobId = this.serverDocumentManager.BeginSynchronize( jobId );
                        ClientJobManager.Instance.RegisterServerJob( this.projectDocument.ServerURLForServerProject, synchJobId, false );
                        
                        base.JobInfo.LogInfoLocalized( ExceptionMessageSources.Management, "ServerProject.OnlineDocumentServer.OnConnect.ServerExaminigChanges" );
                        base.JobInfo.LogInfo( CommonProgressTexts.DotEllipsis );
                        ClientJobManager.Instance.WaitForJobToFinish( synchJobId, false, true, () => base.JobInfo.IsCancelled );
                        
                        base.JobInfo.LogInfo( CommonProgressTexts.Done );
                        base.JobInfo.CurrentProgress = 0;
                        base.JobInfo.CurrentGlobalProgress += 1;

                        if( this.JobInfo.IsCancelled )
                        {
                            ClientJobManager.Instance.CancelJob( synchJobId );
                        }
                        else
                        {
                            ClientJobManager.Instance.EndJob( synchJobId );
                        }

                        base.JobInfo.LogInfoLocalized( ExceptionMessageSources.Management, "ServerProject.OnlineDocumentServer.OnConnect.DownloadingChanges" );
                        base.JobInfo.LogInfo( CommonProgressTexts.DotEllipsis );
                        // The stream is truncated before the download. The first callback fetches
                        // each chunk from the server job and writes it at its offset; the second
                        // delegate always returns false.
                        stream.Seek(0, SeekOrigin.Begin);
                        stream.SetLength(0);
                        RentaZo.Controls.Job.UploaderDownloader.Download(
                            delegate( byte[] buffer, int getBytesSize, long fileSize, long offset )
                            {
                                int chunkSize = ClientJobManager.Instance.GetBytes( synchJobId, out buffer, out fileSize, offset );
                                stream.Seek( offset, SeekOrigin.Begin );
                                stream.Write( buffer, 0, chunkSize );
                                return chunkSize;
                            },
                            delegate()
                            {
                                return false;
                            } );
                        
                        base.JobInfo.LogInfo( CommonProgressTexts.Done );
                        base.JobInfo.CurrentProgress = 0;
                        base.JobInfo.CurrentGlobalProgress += 1;

                        // After rewinding, the same buffer object is switched to read mode on the
                        // stream, and the response is deserialized from it.
                        stream.Seek( 0, SeekOrigin.Begin );
                        b.SetStream( stream, ByteBufferWithStream.Mode.Read );
                        ServerDocumentSyncResponse response = b.CreateAndCompactLoad<ServerDocumentSyncResponse>( bb => new ServerDocumentSyncResponse( bb ) );
                        return response;
                    }
                    else if ( request.Documents.Count == 0 && !ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(6, 8, 55), projectDocument.ServerURLForServerProject))
                    {
                        // Empty requests to servers older than version 6.8.55 go here. The
                        // serialized bytes are passed directly to BeginSynchronize instead of
                        // being uploaded, and the result is then fetched and read the same way as
                        // on the job route.
                        byte[] responseRaw = new byte[stream.Length];
                        stream.Read(responseRaw, 0, responseRaw.Length);
                        Guid jobId = this.serverDocumentManager.BeginSynchronize(responseRaw);
                        ClientJobManager.Instance.RegisterServerJob( this.projectDocument.ServerURLForServerProject, jobId, false );

                        base.JobInfo.LogInfoLocalized( ExceptionMessageSources.Management, "ServerProject.OnlineDocumentServer.OnConnect.ServerExaminigChanges" );
                        base.JobInfo.LogInfo( CommonProgressTexts.DotEllipsis );
                        ClientJobManager.Instance.WaitForJobToFinish( jobId, false, true, () => base.JobInfo.IsCancelled );
                        
                        base.JobInfo.LogInfo( CommonProgressTexts.Done );
                        base.JobInfo.CurrentProgress = 0;
                        base.JobInfo.CurrentGlobalProgress += 1;

                        if( this.JobInfo.IsCancelled )
                        {
                            ClientJobManager.Instance.CancelJob( jobId );
                        }
                        else
                        {
                            ClientJobManager.Instance.EndJob( jobId );
                        }

                        base.JobInfo.LogInfoLocalized( ExceptionMessageSources.Management, "ServerProject.OnlineDocumentServer.OnConnect.DownloadingChanges" );
                        base.JobInfo.LogInfo( CommonProgressTexts.DotEllipsis );
                        
                        stream.Seek( 0, SeekOrigin.Begin );
                        stream.SetLength(0);
                        RentaZo.Controls.Job.UploaderDownloader.Download(
                            delegate( byte[] buffer, int getBytesSize, long fileSize, long offset )
                            {
                                int chunkSize = ClientJobManager.Instance.GetBytes( jobId, out buffer, out fileSize, offset );
                                stream.Seek( offset, SeekOrigin.Begin );
                                stream.Write( buffer, 0, chunkSize );
                                return chunkSize;
                            },
                            delegate()
                            {
                                return false;
                            } );
                      
                        base.JobInfo.LogInfo( CommonProgressTexts.Done );
                        base.JobInfo.CurrentProgress = 0;
                        base.JobInfo.CurrentGlobalProgress += 1;

                        stream.Seek( 0, SeekOrigin.Begin );
                        b.SetStream( stream, ByteBufferWithStream.Mode.Read );

                        ServerDocumentSyncResponse response = b.CreateAndCompactLoad<ServerDocumentSyncResponse>( bb => new ServerDocumentSyncResponse( bb ) );
                        return response;
                    }
                    else
                    {
                        // small request: synchronize with the blocking call; on timeout retry using server jobs
                        try
                        {
                            byte[] responseRaw = new byte[stream.Length];
                            stream.Read(responseRaw, 0, responseRaw.Length);
                            // The blocking call returns the serialized response bytes directly, so
                            // the reply is deserialized from that array with ByteBuffer rather
                            // than through the temporary stream.
                            byte[] responseRawNew = this.serverDocumentManager.Synchronize(responseRaw);
                            base.JobInfo.LogInfo( CommonProgressTexts.Done );
                            base.JobInfo.CurrentProgress = 0;
                            base.JobInfo.CurrentGlobalProgress += 1;
                            ServerDocumentSyncResponse response = ByteBuffer.CreateAndCompactLoad<ServerDocumentSyncResponse>( responseRawNew, bb => new ServerDocumentSyncResponse( bb ) );
                            return response;
                        }
                        catch( TimeoutException )
                        {
                            // Only TimeoutException is caught; any other exception leaves the
                            // method. The serialized request is still in the stream, so the next
                            // loop pass uploads that same request on the job route.
                            usingJobs = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the translator, reviewer 1 and reviewer 2 assignments into targetWorkflow. For
        /// each role, no assignment clears the name, several users give a localized placeholder
        /// name, and a single user gives that user's name. Deadlines equal to DateTime.MinValue or
        /// dated 2499 or later become TimeStamp.MinValue; there is no lower year bound here.
        /// SingleOrDefault throws if the server sends two assignments for the same role.
        /// </summary>
        private void setUserAssignments( BasicWorkflowInfo targetWorkflow, UserAssignmentInfo[] userAssignmentInfo )
        {
            UserAssignmentInfo assignmentInfo = userAssignmentInfo.SingleOrDefault( ua => ua.Role == (ushort) Roles.Translator );
            if( assignmentInfo != null )
            {
                if( assignmentInfo.UserNames.Length > 1 )
                {
                    targetWorkflow.TranslatorName = RentaZoResourceManager.Instance.GetString( "MultipleUserAssignment.UserName" );
                }
                else
                {
                    targetWorkflow.TranslatorName = assignmentInfo.UserNames[ 0 ];
                }

                targetWorkflow.TranslatorDeadline = assignmentInfo.Deadline == DateTime.MinValue || assignmentInfo.Deadline.Year >= 2499
                    ? TimeStamp.MinValue
                    : new TimeStamp( assignmentInfo.Deadline.ToLocalTime() );
                // Role is set when the project's CreatedBy name appears in the role's user list,
                // compared case-insensitively. Because the roles are checked in order, a user in
                // several roles ends with the last one found, so Reviewer2 wins over Reviewer1,
                // which wins over Translator. When the user is in none of them, Role keeps its
                // previous value.
                if( assignmentInfo.UserNames.Contains( projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase ) )
                    targetWorkflow.Role = (ushort) Roles.Translator;
            }
            else
            {
                targetWorkflow.TranslatorName = null;
            }

            UserAssignmentInfo assignmentInfo2 = userAssignmentInfo.SingleOrDefault( ua => ua.Role == (ushort) Roles.Reviewer1 );
            if( assignmentInfo2 != null )
            {
                if( assignmentInfo2.UserNames.Length > 1 )
                {
                    targetWorkflow.Reviewer1Name = RentaZoResourceManager.Instance.GetString( "MultipleUserAssignment.UserName" );
                }
                else
                {
                    targetWorkflow.Reviewer1Name = assignmentInfo2.UserNames[ 0 ];
                }

                targetWorkflow.Reviewer1Deadline = assignmentInfo2.Deadline == DateTime.MinValue || assignmentInfo2.Deadline.Year >= 2499
                    ? TimeStamp.MinValue
                    : new TimeStamp( assignmentInfo2.Deadline.ToLocalTime() );
                if( assignmentInfo2.UserNames.Contains( projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase ) )
                    targetWorkflow.Role = (ushort) Roles.Reviewer1;
            }
            else
            {
                targetWorkflow.Reviewer1Name = null;
            }

            UserAssignmentInfo assignmentInfo3 = userAssignmentInfo.SingleOrDefault( ua => ua.Role == (ushort) Roles.Reviewer2 );
            if( assignmentInfo3 != null )
            {
                if( assignmentInfo3.UserNames.Length > 1 )
                {
                    targetWorkflow.Reviewer2Name = RentaZoResourceManager.Instance.GetString( "MultipleUserAssignment.UserName" );
                }
                else
                {
                    targetWorkflow.Reviewer2Name = assignmentInfo3.UserNames[ 0 ];
                }

                targetWorkflow.Reviewer2Deadline = assignmentInfo3.Deadline == DateTime.MinValue || assignmentInfo3.Deadline.Year >= 2499
                    ? TimeStamp.MinValue
                    : new TimeStamp( assignmentInfo3.Deadline.ToLocalTime() );
                if( assignmentInfo3.UserNames.Contains( projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase ) )
                    targetWorkflow.Role = (ushort) Roles.Reviewer2;
            }
            else
            {
                targetWorkflow.Reviewer2Name = null;
            }
        }

        /// <summary>
        /// Builds the list of roles assigned to more than one user, each with its bidding details,
        /// and stores it as an array on targetWorkflow. With no multi-user roles the array is
        /// empty.
        /// </summary>
        private void setMultiUserAssignmentInfo( WorkflowInfo targetWorkflow, UserAssignmentInfo[] userAssignmentInfo, DocumentBiddingInfo[] biddingInfo, bool userCanBid, BiddingStatus biddingStatus )
        {
            List<MultiUserAssignmentInfo> multiUserAssignmentInfos = new List<MultiUserAssignmentInfo>();
            UserAssignmentInfo translatorAssignmentInfo = userAssignmentInfo.SingleOrDefault( ua => ua.Role == (ushort) Roles.Translator );

            // The translator entry is added first, using the document-level bid flag and bidding
            // status from the change log. BiddingRejected stays false until matching bidding info
            // in the loop below sets it.
            if( translatorAssignmentInfo != null && translatorAssignmentInfo.UserNames.Length > 1 )
            {
                multiUserAssignmentInfos.Add( new MultiUserAssignmentInfo()
                {
                    Role = (ushort) Roles.Translator,
                    UserCanBid = userCanBid,
                    BiddingStatus = biddingStatus,
                    BiddingRejected = false,
                    AssignedUserNames = translatorAssignmentInfo.UserNames.ToList()
                } );
            }

            //Multiuser assignments
            foreach( UserAssignmentInfo assignmentInfo in userAssignmentInfo.Where( ua => ua.UserNames.Length > 1 ) )
            {
                // Bidding info for each multi-user role is looked up by role only when the server
                // sent any; SingleOrDefault throws if two entries share a role.
                DocumentBiddingInfo biddingInfoForAssignment = null;
                if( biddingInfo != null )
                {
                    biddingInfoForAssignment = biddingInfo.SingleOrDefault( b => b.Role.Equals( assignmentInfo.Role ) );
                }

                // For the translator, only BiddingRejected is updated on the entry added above.
                // Single always finds that entry, because both the earlier check and this loop
                // require more than one user name.
                if( assignmentInfo.Role.Equals( (ushort) Roles.Translator ) )
                {
                    //translator info already added
                    if( biddingInfoForAssignment != null )
                        multiUserAssignmentInfos.Single( ai => ai.Role.Equals( (ushort) Roles.Translator ) ).BiddingRejected = biddingInfoForAssignment.Rejected;
                    continue;
                }

                // Every other role takes its bid flag, status and rejection from its own bidding
                // info. Without bidding info these default to false, NotApplicable and false.
                multiUserAssignmentInfos.Add( new MultiUserAssignmentInfo()
                {
                    Role = assignmentInfo.Role,
                    UserCanBid = ( biddingInfoForAssignment != null && biddingInfoForAssignment.UserCanBid ),
                    BiddingStatus = (biddingInfoForAssignment != null) ? (BiddingStatus) biddingInfoForAssignment.BiddingStatus : BiddingStatus.NotApplicable,
                    BiddingRejected = ( biddingInfoForAssignment != null && biddingInfoForAssignment.Rejected ),
                    AssignedUserNames = assignmentInfo.UserNames.ToList()
                } );
            }

            targetWorkflow.MultiUserAssignmentInfo = multiUserAssignmentInfos.ToArray();
        }
    }
}
