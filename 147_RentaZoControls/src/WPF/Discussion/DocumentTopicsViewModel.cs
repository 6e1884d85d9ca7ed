/*
 * Shows the discussion topics tied to one document and loads them from the server page by page
 * through a TopicFilter limited to that document's GUID. LoadNextPageCore runs the server query on
 * a worker task. It then adds view models in a continuation on the calling thread's
 * synchronization context, so TopicViewModels is only filled there. A refresh rebuilds the list
 * with one enlarged request that covers every topic shown before, reloads notes for topics whose
 * notes were open, and then restores the normal page size. StartTopic and OnTopicDeleted raise
 * flags on the shared DocumentDiscussionContext.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Controls.Discussion;
using RentaZo.Networking.Common.Discussion;

namespace RentaZo.Controls.WPF.Discussion
{
    public class DocumentTopicsViewModel : TopicsViewModel
    {
        /// <summary>
        /// Used only by GetUsers to list assignable users; topic calls go through the base
        /// discussionManager.
        /// </summary>
        IServerDiscussionManager serverDiscussionManager;
        TopicFilter filter;
        /// <summary>
        /// Normal page size; the refresh path enlarges filter.PageSize for one request and sets it
        /// back to this value afterwards.
        /// </summary>
        int pageSize = 30;

        public DocumentTopicsViewModel(DocumentDiscussionContext discussionContext)
            : base(discussionContext)
        {
            filter = new TopicFilter
            {
                Forums = new List<Guid>(),
                Documents = new List<Guid> { discussionContext.RelatedDocumentGuid },
                TermBases = new List<Guid>(),
                PageSize = pageSize,
            };

            serverDiscussionManager = RemotingObjectFactory.GetDiscussionManager(discussionContext.ProjectContext.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.ThrowOnFail);
        }

        DocumentDiscussionContext DiscussionContext
        {
            // Null if the base context is not a DocumentDiscussionContext; the constructor only
            // accepts that type.
            get { return discussionContext as DocumentDiscussionContext; }
        }

        public override string Title
        {
            get { return RentaZoResourceManager.Instance.GetString("Discussion.TopicsView.Title.Document"); }
        }

        public override bool StartTopicIsVisible
        {
            get { return true; }
        }

        public override bool HeaderIsVisible
        {
            get { return true; }
        }

        protected override void StartTopic(string summary, string problem, string answer, Guid assignedToUserSID)
        {
            discussionManager.AddTopic(new NewTopic
            {
                ForumGuid = BuiltInForumGuids.Projects,
                Summary = summary,
                Problem = problem,
                Answer = answer,
                AssignedToUserSID = assignedToUserSID,
                PrimaryRelationType = RelationType.Document,
                PrimaryRelationCreateInfo = new DocumentRelationCreateInfo(new DocumentReference(discussionContext.ProjectContext.ServerProjectGuid, DiscussionContext.RelatedDocumentGuid)),
            });
            // Set only after AddTopic returns, so an AddTopic that throws leaves the flag
            // unchanged.
            DiscussionContext.TopicAdded = true;
        }

        protected override void UpdateFilter()
        {
            // An empty filter text becomes a null Keyword, so an empty box sends no keyword rather
            // than an empty string.
            filter.Keyword = string.IsNullOrEmpty(filterText) ? null : filterText;
        }

        protected override void OnTopicDeleted(Guid deletedTopicGuid)
        {
            // Flags the context when no topic view models remain at the time of the call.
            if (TopicViewModels.Count == 0)
            {
                DiscussionContext.AllTopicsRemoved = true;
            }
        }

        protected override void LoadNextPageCore(bool refreshing)
        {
            // Returns before loadingNextPage is set, so a refresh call is ignored too once
            // allItemsDownloaded is true.
            if (allItemsDownloaded)
            {
                return;
            }
            loadingNextPage = true;

            GetUsersIfNeeded();

            List<Guid> topicsWithVisibleNotes = null;
            int downloadedTopicsBeforeRefresh = -1;
            if (refreshing)
            {
                topicsWithVisibleNotes = TopicViewModels
                    .Where(t => t.AreNotesVisible)
                    .Select(t => t.Guid)
                    .ToList();
                // Captured before the list is replaced so the refresh request can be sized to
                // reload as many topics as were shown.
                downloadedTopicsBeforeRefresh = TopicViewModels.Count;
                TopicViewModels = new ObservableCollection<TopicViewModel>();
            }

            // Advances the page counter on the calling thread before the task starts; on refresh
            // the task may overwrite lastDownloadedPage again.
            filter.Page = ++lastDownloadedPage;
            // Needs a synchronization context on the calling thread; the continuation is scheduled
            // back onto it, which is where the ObservableCollection is filled.
            var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task<TopicsWithNotesResult>.Factory.StartNew(() =>
                {
                    if (downloadedTopicsBeforeRefresh > 0 && refreshing)
                    {
                        // Sizes one request to span all previously loaded pages and moves
                        // lastDownloadedPage to the last of them. Example with pageSize 30: 60
                        // topics give page counter 2 and PageSize 60; 45 topics give 45 / 30 + 1 =
                        // 2 and PageSize 2 * 30 = 60.
                        if (downloadedTopicsBeforeRefresh % pageSize == 0)
                        {
                            lastDownloadedPage = downloadedTopicsBeforeRefresh / pageSize;
                            filter.PageSize = downloadedTopicsBeforeRefresh;
                        }
                        else
                        {
                            lastDownloadedPage = downloadedTopicsBeforeRefresh / pageSize + 1;
                            filter.PageSize = lastDownloadedPage * pageSize;
                        }
                        downloadedTopicsBeforeRefresh = -1;
                    }

                    List<TopicEntry> filteredTopics = new List<TopicEntry>();
                    // Runs on the worker thread; topics whose primary relation is not a document
                    // are then dropped from the page.
                    var result = discussionManager.ListFilteredTopics(new FilterTopicsParam(filter, new SelectTopicParam(true)));
                    foreach (var topic in result.Topics)
                        if (topic.PrimaryRelationType.Value == RelationType.Document)
                            filteredTopics.Add(topic);

                    Dictionary<Guid, List<NoteEntry>> visibleNotes = new Dictionary<Guid, List<NoteEntry>>();
                    // topicsWithVisibleNotes is null when not refreshing; the refreshing check
                    // keeps it from being read in that case.
                    if (refreshing && topicsWithVisibleNotes.Count > 0)
                        visibleNotes = discussionManager.ListNotesOfTopics(topicsWithVisibleNotes);

                    // Total is the server page count before the document filter, which the later
                    // last-page test relies on.
                    return new TopicsWithNotesResult
                    {
                        TopicsResult = new TopicsResult
                        {
                            Total = result.Topics.Count(),
                            Topics = filteredTopics
                        },
                        Notes = visibleNotes
                    };
                }).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        if (refreshing)
                        {
                            // Restores the normal size even on failure so the next page request is
                            // not enlarged.
                            filter.PageSize = pageSize;
                        }
                        // InnerException unwraps the AggregateException that the faulted task
                        // carries.
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                    }
                    else
                    {
                        foreach (var topic in t.Result.TopicsResult.Topics)
                        {
                            // Topics whose notes were open before the refresh get their preloaded
                            // notes; all others get null.
                            if (t.Result.Notes.ContainsKey(topic.Guid))
                                TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, this.OnTopicModified, this.DeleteTopic, telemetryLogger, t.Result.Notes[topic.Guid]));
                            else
                                TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, this.OnTopicModified, this.DeleteTopic, telemetryLogger, null));
                        }
                        // Compared before filtering, so a full server page that loses topics to the
                        // relation check is not read as the last page.
                        if (t.Result.TopicsResult.Total < filter.PageSize)
                        {
                            allItemsDownloaded = true;
                        }
                        lastLoadNewTopics = DateTime.Now;

                        // Reset comes after the last-page test, which has to compare against the
                        // enlarged size that the refresh request used.
                        if (refreshing)
                        {
                            filter.PageSize = pageSize;
                        }
                    }

                    // Cleared on both the success and the failure path.
                    loadingNextPage = false;
                }, uiScheduler);
        }

        protected override List<UserDisplayInfo> GetUsers()
        {
            var result = new List<UserDisplayInfo>();
            foreach (var user in serverDiscussionManager.ListAssignableUsersForProject(discussionContext.ProjectContext.ServerProjectGuid))
            {
                result.Add(new UserDisplayInfo { UserGuid = user.SID, UserName = user.UserName });
            }
            // Sorted by user name with string.CompareTo, which compares culture-sensitively.
            result.Sort((x, y) => x.UserName.CompareTo(y.UserName));

            return result;
        }
    }
}
