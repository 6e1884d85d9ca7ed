/*
 * Shows the topics attached to one termbase entry and its terms, fetched in a single server call
 * rather than in pages. LoadNextPageCore runs that call on a worker task. The continuation on the
 * caller's synchronization context then applies the keyword filter locally and fills
 * TopicViewModels. Every successful load marks all items as downloaded, and a refresh keeps
 * preloaded notes for topics whose notes were open. Assignable users come from the termbase.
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
    public class EntryOrTermTopicsViewModel : TopicsViewModel
    {
        IServerDiscussionManager serverDiscussionManager;
        /// <summary>
        /// Keyword held as a plain string and applied on the client; null means every topic is
        /// shown.
        /// </summary>
        string filter;

        public EntryOrTermTopicsViewModel(EntryOrTermDiscussionContext discussionContext)
            : base(discussionContext)
        {
            serverDiscussionManager = RemotingObjectFactory.GetDiscussionManager(discussionContext.ProjectContext.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.ThrowOnFail);
        }

        EntryOrTermDiscussionContext DiscussionContext
        {
            get { return discussionContext as EntryOrTermDiscussionContext; }
        }

        public override string Title
        {
            get { return RentaZoResourceManager.Instance.GetString("Discussion.TopicsView.Title.EntryOrTerm"); }
        }

        public override bool StartTopicIsVisible
        {
            get { return false; }
        }

        public override bool HeaderIsVisible
        {
            get { return true; }
        }

        protected override void UpdateFilter()
        {
            filter = string.IsNullOrEmpty(filterText) ? null : filterText;
        }

        protected override void LoadNextPageCore(bool refreshing)
        {
            // No allItemsDownloaded check here, so every call, refresh or not, downloads the whole
            // list again.
            loadingNextPage = true;

            List<Guid> topicsWithVisibleNotes = null;
            if (refreshing)
            {
                topicsWithVisibleNotes = TopicViewModels
                    .Where(t => t.AreNotesVisible)
                    .Select(t => t.Guid)
                    .ToList();
                // Replaced before the download; the new collection is filled in the continuation.
                TopicViewModels = new ObservableCollection<TopicViewModel>();
            }

            var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task<TopicsWithNotesResult>.Factory.StartNew(() =>
                {
                    // One request returns both the entry's topics and its terms' topics; entry
                    // topics are listed first.
                    ListTbEntryTopicsResult result = discussionManager.ListTbEntryTopics(new ListTbEntryTopicsParam(DiscussionContext.RelatedTBGuid, DiscussionContext.RelatedTBEntryId, new SelectTopicParam(true)));
                    List < TopicEntry> allTopics = new List<TopicEntry>();
                    allTopics.AddRange(result.EntryTopics);
                    allTopics.AddRange(result.TermTopics);

                    Dictionary<Guid, List<NoteEntry>> visibleNotes = new Dictionary<Guid, List<NoteEntry>>();
                    // topicsWithVisibleNotes is non-null only when refreshing, which the left
                    // operand ensures before it is read.
                    if (refreshing && topicsWithVisibleNotes.Count > 0)
                        visibleNotes = discussionManager.ListNotesOfTopics(topicsWithVisibleNotes);

                    // Total counts all topics before the keyword filter is applied.
                    return new TopicsWithNotesResult
                    {
                        TopicsResult = new TopicsResult
                        {
                            Total = allTopics.Count,
                            Topics = allTopics
                        },
                        Notes = visibleNotes
                    };
                }).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        // On failure the list stays as replaced and allItemsDownloaded is left
                        // unchanged.
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                    }
                    else
                    {
                        // A topic is kept when the keyword occurs in its Problem, Answer or
                        // Summary. String.Contains compares ordinally, so matching is
                        // case-sensitive, and null fields never match.
                        foreach (var topic in t.Result.TopicsResult.Topics.Where(topic => filter == null || (topic.Problem != null && topic.Problem.Contains(filter)) ||
                            (topic.Answer != null && topic.Answer.Contains(filter)) || (topic.Summary != null && topic.Summary.Contains(filter))))
                        {
                            if (t.Result.Notes.ContainsKey(topic.Guid))
                                TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, this.OnTopicModified, this.DeleteTopic, telemetryLogger, t.Result.Notes[topic.Guid]));
                            else
                                TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, this.OnTopicModified, this.DeleteTopic, telemetryLogger, null));
                        }
                        // Set without condition, since one response holds all topics.
                        allItemsDownloaded = true;
                        lastLoadNewTopics = DateTime.Now;
                    }

                    loadingNextPage = false;
                }, uiScheduler);
        }

        protected override List<UserDisplayInfo> GetUsers()
        {
            var result = new List<UserDisplayInfo>();
            // Assignable users are taken from the termbase, not from the project.
            foreach (var user in serverDiscussionManager.ListAssignableUsersForTermbase(DiscussionContext.RelatedTBGuid))
            {
                result.Add(new UserDisplayInfo { UserGuid = user.SID, UserName = user.UserName });
            }
            result.Sort((x, y) => x.UserName.CompareTo(y.UserName));

            return result;
        }
    }
}
