/*
 * Shows the discussion topics of one server project, loaded page by page through a TopicFilter
 * restricted to the project's GUID. Each page is queried on a worker task and then screened.
 * Project topics are always kept, other topics only when the server has the WebTrans licence, and
 * document or row topics only when their document belongs to the local project. A continuation on
 * the caller's synchronization context adds the kept topics to TopicViewModels. A refresh reloads
 * all previously shown topics in one enlarged request, keeps notes of open topics, and restores
 * the normal page size.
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
    public class ProjectTopicsViewModel : TopicsViewModel
    {
        IServerDiscussionManager serverDiscussionManager;
        TopicFilter filter;
        /// <summary>
        /// Normal page size, raised for a refresh request and restored to this value afterwards.
        /// </summary>
        int pageSize = 30;

        public ProjectTopicsViewModel(DiscussionContext discussionContext)
            : base(discussionContext)
        {
            filter = new TopicFilter
            {
                Forums = new List<Guid>(),
                Projects = new List<Guid>{ discussionContext.ProjectContext.ServerProjectGuid },
                TermBases = new List<Guid>(),
                PageSize = pageSize,
            };

            serverDiscussionManager = RemotingObjectFactory.GetDiscussionManager(discussionContext.ProjectContext.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.ThrowOnFail);
        }

        public override string Title
        {
            get { return RentaZoResourceManager.Instance.GetString("Discussion.TopicsView.Title.Project"); }
        }

        public override bool StartTopicIsVisible
        {
            get { return true; }
        }

        public override bool HeaderIsVisible
        {
            get { return true; }
        }

        public override bool DiscussionsAreDisabled
        {
            // Read from the project context on every access.
            get { return discussionContext.ProjectContext.ProjectAndDocDiscussionsAreDisabled(); }
        }

        protected override void StartTopic(string summary, string problem, string answer, Guid assignedToUserSID)
        {
            // The new topic goes to the built-in Projects forum with the project as its primary
            // relation.
            discussionManager.AddTopic(new NewTopic
            {
                ForumGuid = BuiltInForumGuids.Projects,
                Summary = summary,
                Problem = problem,
                Answer = answer,
                AssignedToUserSID = assignedToUserSID,
                PrimaryRelationType = RelationType.Project,
                PrimaryRelationCreateInfo = new ProjectRelationCreateInfo(new ProjectReference(discussionContext.ProjectContext.ServerProjectGuid))
            });
        }

        protected override void UpdateFilter()
        {
            // Empty filter text is sent as a null Keyword rather than an empty string.
            filter.Keyword = string.IsNullOrEmpty(filterText) ? null : filterText;
        }

        protected override void LoadNextPageCore(bool refreshing)
        {
            // Returns before loadingNextPage is set, so once allItemsDownloaded is true a refresh
            // call is ignored too.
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
                // Count taken before the list is replaced, to size the refresh request.
                downloadedTopicsBeforeRefresh = TopicViewModels.Count;
                TopicViewModels = new ObservableCollection<TopicViewModel>();
            }

            // Advanced on the calling thread; a refresh may overwrite it again inside the task.
            filter.Page = ++lastDownloadedPage;
            // Requires a synchronization context on the calling thread; the continuation runs
            // there and fills the ObservableCollection.
            var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task<TopicsWithNotesResult>.Factory.StartNew(() =>
                {
                    if (downloadedTopicsBeforeRefresh > 0 && refreshing)
                    {
                        // Example with pageSize 30: 90 shown topics give page counter 3 and
                        // PageSize 90; 70 give 70 / 30 + 1 = 3 and PageSize 90, so one request
                        // spans every page loaded before.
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
                    var result = discussionManager.ListFilteredTopics(new FilterTopicsParam(filter, new SelectTopicParam(true)));
                    foreach (var topic in result.Topics)
                    {
                        // Topics that are not project topics pass only when the server has the
                        // WebTrans licence.
                        if (topic.PrimaryRelationType.Value == RelationType.Project || discussionContext.ProjectContext.ServerHasWebTransLicence)
                        {
                            if (topic.PrimaryRelationType.Value == RelationType.Document || topic.PrimaryRelationType.Value == RelationType.Row)
                            {
                                // Both Document and Row topics are read as a DocumentReference to
                                // get the document GUID.
                                Guid relatedDocGuid = ((DocumentReference)topic.PrimaryRelationReference).DocumentGuid;
                                // Drops topics whose document is not in the local project.
                                if (discussionContext.ProjectContext.ProjectContainsDocument(relatedDocGuid))
                                    filteredTopics.Add(topic);
                            }
                            else
                            {
                                filteredTopics.Add(topic);
                            }
                        }
                    }

                    Dictionary<Guid, List<NoteEntry>> visibleNotes = new Dictionary<Guid, List<NoteEntry>>();
                    // Reads topicsWithVisibleNotes only when refreshing, the only case where it is
                    // not null.
                    if (refreshing && topicsWithVisibleNotes.Count > 0)
                        visibleNotes = discussionManager.ListNotesOfTopics(topicsWithVisibleNotes);

                    // Total keeps the unfiltered server count for the last-page test.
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
                            // Restores the normal size after a failed refresh so later pages are
                            // requested at normal size.
                            filter.PageSize = pageSize;
                        }
                        // The faulted task wraps the error in an AggregateException; its
                        // InnerException is passed on.
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                    }
                    else
                    {
                        foreach (var topic in t.Result.TopicsResult.Topics)
                        {
                            // Preloaded notes go only to topics that had notes open before the
                            // refresh.
                            if (t.Result.Notes.ContainsKey(topic.Guid))
                                TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, this.OnTopicModified, this.DeleteTopic, telemetryLogger, t.Result.Notes[topic.Guid]));
                            else
                                TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, this.OnTopicModified, this.DeleteTopic, telemetryLogger, null));
                        }
                        // Counted before filtering, so only a short server page ends paging.
                        if (t.Result.TopicsResult.Total < filter.PageSize)
                        {
                            allItemsDownloaded = true;
                        }
                        lastLoadNewTopics = DateTime.Now;

                        // Restored only after the last-page test, which must use the enlarged size
                        // of this request.
                        if (refreshing)
                        {
                            filter.PageSize = pageSize;
                        }
                    }

                    // Cleared after both success and failure.
                    loadingNextPage = false;
                }, uiScheduler);
        }

        protected override List<UserDisplayInfo> GetUsers()
        {
            var result = new List<UserDisplayInfo>();
            // Lists the project's assignable users from the server and maps each to a display
            // entry with GUID and name.
            foreach (var user in serverDiscussionManager.ListAssignableUsersForProject(discussionContext.ProjectContext.ServerProjectGuid))
            {
                result.Add(new UserDisplayInfo { UserGuid = user.SID, UserName = user.UserName });
            }
            // Ordered by user name with culture-sensitive string.CompareTo.
            result.Sort((x, y) => x.UserName.CompareTo(y.UserName));

            return result;
        }
    }
}
