/*
 * Fetches the document's discussion topics in the background and attaches the ones tied to
 * document rows to the translation view. UpdateTopics gets the discussion manager once, puts a new
 * UpdateResult in pendingResult and starts updateTopicsCore on a worker through BeginInvoke, with
 * handleUpdateFinished as the callback. The worker fills the result. The callback groups row
 * topics by row GUID and hands them to the accessor and control. The state field records progress
 * and is written from the caller's thread, the worker and the callback.
 */
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.Discussion;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Translation
{
    public class TranslationDocumentRowTopicUpdater
    {
        /// <summary>
        /// Each accepted UpdateTopics call moves to InProgress. A run ends Finished only after
        /// topics were applied and Error on any caught failure, and it stays InProgress if the
        /// result arrives while the document has no control.
        /// </summary>
        public enum UpdateState
        {
            NotStarted,
            InProgress,
            Finished,
            Error
        }

        class UpdateResult
        {
            public List<TopicEntryWithNotes> Result;
            public Exception Exception = null;
        }

        private delegate void UpdateTopicsDelegate();

        private TranslationDocument translationDocument;
        private IServerDiscussionManager discussionManager;
        private UpdateTopicsDelegate updateTopicsDelegate;
        private IAsyncResult asyncResult;
        /// <summary>
        /// Read by updateTopicsCore at its start, so it has to be assigned before BeginInvoke is
        /// called.
        /// </summary>
        private UpdateResult pendingResult;
        private UpdateState state = UpdateState.NotStarted;

        public TranslationDocumentRowTopicUpdater(TranslationDocument translationDocument)
        {
            this.translationDocument = translationDocument;
        }

        public UpdateState State
        {
            get
            {
                return state;
            }
        }

        public void UpdateTopics()
        {
            // A call made while the previous run is still going is dropped without changing state.
            // The first call passes because no run exists yet.
            if (asyncResult != null && !asyncResult.IsCompleted)
            {
                return; // we are updating now
            }

            state = UpdateState.InProgress;

            try
            {
                if (discussionManager == null)
                {
                    discussionManager = RemotingObjectFactory.GetDiscussionManager(translationDocument.Accessor.ProjectContext.OnlineDocumentServerUrl, RemotingGuiBehavior.None);
                }
            }
            catch
            {
                // If the manager cannot be created, no work is started, the state becomes Error
                // and the exception reaches the caller.
                state = UpdateState.Error;
                throw;
            }

            updateTopicsDelegate = updateTopicsDelegate ?? new UpdateTopicsDelegate(updateTopicsCore);
            // A new result object per run, so each run's callback reads the object passed with
            // that run.
            pendingResult = new UpdateResult();
            asyncResult = updateTopicsDelegate.BeginInvoke(handleUpdateFinished, pendingResult);
        }

        /// <summary>
        /// Runs on a worker thread and writes into the UpdateResult passed to BeginInvoke.
        /// An empty list is returned instead of calling the server when the project is not
        /// a local copy, the server lacks the licence, or discussions are disabled.
        /// </summary>
        private void updateTopicsCore()
        {
            UpdateResult updateResult = pendingResult;
            try
            {
                updateResult.Result = !RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.IsLocalCopyProject
                    || !RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectDiscussionContext.ServerHasWebTransLicence
                    || RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectDiscussionContext.ProjectAndDocDiscussionsAreDisabled()
                    ? new List<TopicEntryWithNotes>()
                    : discussionManager.ListDocumentTopicsWithNotes(new ListDocumentTopicsWithNotesParam(translationDocument.Accessor.ProjectContext.OnlineDocumentProjectGuid, translationDocument.DocumentGuid));
                    
            }
            catch (Exception ex)
            {
                // The exception is stored instead of thrown, so the callback sees it and skips
                // applying topics.
                updateResult.Exception = ex;
                Log.WriteWarning("TranslationDocumentRowTopicUpdater update failed", ex);

                // Logs which link of the document, accessor and project context chain was null.
                if (ex is NullReferenceException)
                {
                    Log.WriteVerbose("discussionManager is null: " + (discussionManager == null ? "true" : "false"));
                    Log.WriteVerbose("translationDocument is null: " + (translationDocument == null ? "true" : "false"));
                    if (translationDocument != null)
                        Log.WriteVerbose("translationDocument.Accessor is null: " + (translationDocument.Accessor == null ? "true" : "false"));
                    if (translationDocument?.Accessor != null)
                        Log.WriteVerbose("translationDocument.Accessor.ProjectContext is null: " + (translationDocument.Accessor.ProjectContext == null ? "true" : "false"));

                }

                state = UpdateState.Error;
            }
        }

        private void handleUpdateFinished(IAsyncResult result)
        {
            try
            {
                updateTopicsDelegate.EndInvoke(result);
                // AsyncState is the UpdateResult handed to BeginInvoke.
                UpdateResult updateResult = result?.AsyncState as UpdateResult;
                // An empty list from the worker is non-null, so it is still applied. A missing
                // control means there is no view to refresh, and state is left as it was.
                if (updateResult?.Result != null && updateResult.Exception == null && translationDocument.DocumentControl != null)
                {
                    // Convert the list of TopicEntryWithNotes to a dictionary of
                    // topics by RowGuid. If the entry is not a RowReferenceTopic,
                    // skip it.

                    Dictionary<Guid, List<TopicEntryWithNotes>> topics = new Dictionary<Guid, List<TopicEntryWithNotes>>();
                    foreach (TopicEntryWithNotes topicEntry in updateResult.Result)
                    {
                        if (topicEntry.Topic.PrimaryRelationType.Value == RelationType.DocumentRow)
                        {
                            DocumentRowReference rowReference = topicEntry.Topic.PrimaryRelationReference as DocumentRowReference;
                            // Groups by row GUID: topics t1 and t2 on row A and t3 on row B give
                            // {A: [t1, t2], B: [t3]}.
                            if (topics.ContainsKey(rowReference.RowGuid))
                            {
                                topics[rowReference.RowGuid].Add(topicEntry);
                            }
                            else
                            {
                                topics[rowReference.RowGuid] = new List<TopicEntryWithNotes> { topicEntry };
                            }
                        }
                    }

                    TranslationControl ctrl = translationDocument.DocumentControl as TranslationControl;
                    // This callback runs on a worker thread, so the accessor update and the view
                    // refresh are passed together to InvokeHelper with the control.
                    InvokeHelper.SyncInvoke(ctrl, () =>
                    {
                        translationDocument.Accessor.UpdateAllTopics(topics);
                        ctrl.UpdateView();
                    });

                    state = UpdateState.Finished;
                }
            }
            catch (Exception ex)
            {
                (result.AsyncState as UpdateResult).Exception = ex;
                // Failures in EndInvoke, in grouping or in the UI update are recorded on the run's
                // result and end in Error.
                Log.WriteWarning("TranslationDocumentRowTopicUpdater update failed", ex);
                state = UpdateState.Error;
            }
        }
    }
}
