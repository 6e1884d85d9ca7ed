/*
 * Shows the discussion topics attached to one LQA error on a document row, using the context's
 * preloaded topic list as the data source. The constructor fills the view from that list and marks
 * everything as downloaded. A refresh reloads all of the row's topics on a background task and
 * keeps only those whose LQA reference matches the error's ID. It then rebuilds the view on the
 * calling thread's scheduler, applying the text filter. Edits and deletions are written back into
 * the preloaded list, and PreLoadedTopicsWithNotesChanged is set each time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Controls.Discussion;
using RentaZo.Networking.Common.Discussion;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.Controls.WPF.Discussion
{
    public class LQAErrorTopicsViewModel : TopicsViewModel
    {
        private IServerDiscussionManager serverDiscussionManager;

        private string filter;

        public LQAErrorTopicsViewModel(DocumentRowLQAErrorDiscussionContext discussionContext) : base(discussionContext)
        {
            // This separate manager, built from the project's server URL, is used only by
            // GetUsers. Topic calls go through the inherited discussionManager.
            serverDiscussionManager = RemotingObjectFactory.GetDiscussionManager(discussionContext.ProjectContext.ServerUrl);

            // Runs before the loop because each TopicViewModel built below is handed the users
            // field.
            GetUsersIfNeeded();

            foreach (var topicsWithNote in discussionContext.PreLoadedTopicsWithNotes)
            {
                this.TopicViewModels.Add(new TopicViewModel(topicsWithNote.Topic, discussionContext, users,
                discussionManager, OnTopicModified, DeleteTopic, telemetryLogger, topicsWithNote.Notes));
            }

            // The preload is taken as the full set of the error's topics, so the list is marked
            // complete at once.
            allItemsDownloaded = true;
            lastLoadNewTopics = DateTime.Now;
        }

        /// <summary>
        /// The constructor accepts only this context type, so the cast gives access to the
        /// LQA-specific fields.
        /// </summary>
        private DocumentRowLQAErrorDiscussionContext DiscussionContext
        {
            get { return discussionContext as DocumentRowLQAErrorDiscussionContext; }
        }

        public override string Title
        {
            get { return RentaZoResourceManager.Instance.GetString("Discussion.TopicsView.Title.LQAError"); }
        }

        public override bool StartTopicIsVisible
        {
            get { return true; }
        }

        public override bool HeaderIsVisible
        {
            get { return true; }
        }

        protected override void UpdateFilter()
        {
            // An empty filter text is stored as null, which the display filter in LoadNextPageCore
            // treats as show all.
            filter = string.IsNullOrEmpty(filterText) ? null : filterText;
        }

        protected override void StartTopic(string summary, string problem, string answer, Guid assignedToUserSID)
        {
            // Creates a topic in the projects forum with an LQA relation. The relation records
            // project, document, row and error IDs, the row index, the error's category,
            // subcategory and severity indices, and its original stored text.
            discussionManager.AddTopic(new NewTopic
            {
                ForumGuid = BuiltInForumGuids.Projects,
                Summary = summary,
                Problem = problem,
                Answer = answer,
                AssignedToUserSID = assignedToUserSID,
                PrimaryRelationType = RelationType.LQARelation,
                PrimaryRelationCreateInfo = new LQARelationCreateInfo(new LQAReference(
                    this.DiscussionContext.ProjectContext.ServerProjectGuid, 
                    this.DiscussionContext.RelatedDocumentGuid, 
                    this.DiscussionContext.RelatedRowGuid, 
                    this.DiscussionContext.RelatedLQAErrorInfo.ErrorID), 
                this.DiscussionContext.RelatedRowIndex, 
                this.DiscussionContext.RelatedLQAErrorInfo.CategoryIdx, 
                this.DiscussionContext.RelatedLQAErrorInfo.SubCategoryIdx, 
                this.DiscussionContext.RelatedLQAErrorInfo.SeverityIdx, 
                this.DiscussionContext.RelatedLQAErrorInfo.OriginalText.Text.StoredText)
            });
        }

        protected override void LoadNextPageCore(bool refreshing)
        {
            // Cleared in the continuation on both success and failure.
            loadingNextPage = true;
            // A refresh swaps in a new collection; a call without refresh appends to the current
            // one.
            if (refreshing)
                this.TopicViewModels = new ObservableCollection<TopicViewModel>();

            // Captured on the calling thread so the continuation, which touches TopicViewModels,
            // runs back on that thread.
            var mainThreadScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task.Factory.StartNew(() =>
            {
                // Only get the filtered in LQA topics in the preload (if we are refreshing)
                if (refreshing)
                {
                    // Keeps only LQA-relation topics whose LQAGuid equals this error's ID.
                    // Example: a row with topics for two different errors plus one plain row topic
                    // keeps just the one for this error.
                    this.DiscussionContext.PreLoadedTopicsWithNotes = discussionManager.ListDocRowTopicsWithNotes(
                        new ListDocRowTopicsWithNotesParam(this.DiscussionContext.ProjectContext.ServerProjectGuid, this.DiscussionContext.RelatedDocumentGuid, 
                        this.DiscussionContext.RelatedRowGuid))
                        .Where(t => (t.Topic.PrimaryRelationType.Value == RelationType.LQARelation && (t.Topic.PrimaryRelationReference as LQAReference).LQAGuid.Equals(this.DiscussionContext.RelatedLQAErrorInfo.ErrorID))).ToList();
                    // Marks the context list as replaced.
                    this.DiscussionContext.PreLoadedTopicsWithNotesChanged = true;
                }
            }).ContinueWith(t =>
            {
                // Only the inner exception is reported. After a refresh the view is left with the
                // new empty collection.
                if (t.IsFaulted)
                {
                    ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                }
                else
                {
                    // Standard display code
                    foreach (TopicEntryWithNotes topicWithNotes in this.DiscussionContext.PreLoadedTopicsWithNotes.Where(topicWithNotes =>
                        {
                            // Case-sensitive substring match on problem, answer or summary. Null
                            // fields never match, and a null filter lets every topic through.
                            if (filter != null)
                                return (topicWithNotes.Topic.Problem != null && topicWithNotes.Topic.Problem.Contains(filter)) ||
                                (topicWithNotes.Topic.Answer != null && topicWithNotes.Topic.Answer.Contains(filter)) ||
                                (topicWithNotes.Topic.Summary != null && topicWithNotes.Topic.Summary.Contains(filter));

                            return true;
                        }))
                    {
                        // Each view model gets the same callbacks as in the constructor, so later
                        // edits reach OnTopicModified.
                        this.TopicViewModels.Add(new TopicViewModel(topicWithNotes.Topic, discussionContext, users, 
                            discussionManager, OnTopicModified, DeleteTopic, telemetryLogger, topicWithNotes.Notes));
                    }

                    // Set only on success, the same way as in the constructor.
                    allItemsDownloaded = true;
                    lastLoadNewTopics = DateTime.Now;
                }

                loadingNextPage = false;
            }, mainThreadScheduler);
        }

        /// <summary>
        /// Lists the project's assignable users, maps each SID to UserGuid and returns them sorted
        /// by name.
        /// </summary>
        protected override List<UserDisplayInfo> GetUsers()
        {
            List<UserDisplayInfo> gotUsers = new List<UserDisplayInfo>();

            foreach (var user in serverDiscussionManager.ListAssignableUsersForProject(discussionContext.ProjectContext.ServerProjectGuid))
            {
                gotUsers.Add(new UserDisplayInfo
                {
                    UserGuid = user.SID,
                    UserName = user.UserName
                });
            }

            // String.CompareTo compares by the current culture. A null UserName in x would throw
            // here.
            gotUsers.Sort((x, y) => { return x.UserName.CompareTo(y.UserName); });
            return gotUsers;
        }

        protected override void OnTopicModified(TopicEntry topic, List<NoteEntry> notes)
        {
            // Set the modified topic and the notes in the preloaded list as well
            this.DiscussionContext.PreLoadedTopicsWithNotes.Single(t => t.Topic.Guid.Equals(topic.Guid)).Topic = topic;
            // Repeats the lookup for the notes; both assignments hit the same entry.
            this.DiscussionContext.PreLoadedTopicsWithNotes.Single(t => t.Topic.Guid.Equals(topic.Guid)).Notes = notes;
            this.DiscussionContext.PreLoadedTopicsWithNotesChanged = true;
        }

        protected override void OnTopicDeleted(Guid deletedTopicGuid)
        {
            // RemoveAll drops every entry with this Guid; an unknown Guid removes nothing but
            // still sets the flag.
            this.DiscussionContext.PreLoadedTopicsWithNotes.RemoveAll(t => t.Topic.Guid.Equals(deletedTopicGuid));
            this.DiscussionContext.PreLoadedTopicsWithNotesChanged = true;
        }
    }
}
