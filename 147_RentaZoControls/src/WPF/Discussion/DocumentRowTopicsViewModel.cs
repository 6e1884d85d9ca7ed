/*
 * Shows and manages the discussion topics attached to one document row. The constructor fills the
 * list straight from the context's preloaded topics without a server call and marks it as
 * complete. A refresh fetches the row's topics in a background task and stores them back into the
 * shared context. It then builds view models on the calling thread, applying the text filter set
 * by UpdateFilter. Edits and deletions reported by child topic view models are written back into
 * the same preloaded list, and the context's change flag is raised each time.
 */
using GalaSoft.MvvmLight.Threading;
using RentaZo.Common;
using RentaZo.Controls.Discussion;
using RentaZo.Networking.Common.Discussion;
using Bridarix.Utils.Application;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace RentaZo.Controls.WPF.Discussion
{
    public class DocumentRowTopicsViewModel : TopicsViewModel
    {
        private IServerDiscussionManager serverDiscussionManager;
        private string filter;

        public DocumentRowTopicsViewModel(DocumentRowDiscussionContext discussionContext)
            : base(discussionContext)
        {
            // This separately created manager is used only to list assignable users in GetUsers.
            // Topic operations go through the inherited discussionManager.
            this.serverDiscussionManager = RemotingObjectFactory.GetDiscussionManager(discussionContext.ProjectContext.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Local);
            GetUsersIfNeeded();

            foreach (TopicEntryWithNotes topicWithNotes in discussionContext.PreLoadedTopicsWithNotes)
            {
                this.TopicViewModels.Add(new TopicViewModel(topicWithNotes.Topic, this.discussionContext, this.users, this.discussionManager, new TopicsViewModel.TopicModifiedDelegate(this.OnTopicModified), new TopicsViewModel.DeleteTopicDelegate(this.DeleteTopic), this.telemetryLogger, topicWithNotes.Notes));
            }
            // Marks the list complete and stamps the load time, the same two steps
            // LoadNextPageCore performs after a successful load.
            this.allItemsDownloaded = true;
            this.lastLoadNewTopics = DateTime.Now;
        }

        private DocumentRowDiscussionContext DiscussionContext
        {
            get { return this.discussionContext as DocumentRowDiscussionContext; }
        }

        public override string Title
        {
            get { return RentaZoResourceManager.Instance.GetString("Discussion.TopicsView.Title.Row"); }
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
            // An empty or null filter text becomes null, which LoadNextPageCore treats as "keep
            // every topic".
            this.filter = !String.IsNullOrEmpty(this.filterText) ? this.filterText : null;
        }

        protected override void StartTopic(string summary, string problem, string answer, Guid assignedToUserSID)
        {
            this.discussionManager.AddTopic(new NewTopic()
                                            {
                                                ForumGuid          = BuiltInForumGuids.Projects,
                                                Summary            = summary,
                                                Problem            = problem,
                                                Answer             = answer,
                                                AssignedToUserSID  = assignedToUserSID,
                                                PrimaryRelationType = RelationType.DocumentRow,
                                                PrimaryRelationCreateInfo = new DocumentRowRelationCreateInfo(new DocumentRowReference(this.DiscussionContext.ProjectContext.ServerProjectGuid, this.DiscussionContext.RelatedDocumentGuid, this.DiscussionContext.RelatedRowGuid), this.DiscussionContext.RelatedSegmentContent)
                                            });
        }

        protected override void LoadNextPageCore( bool refreshing)
        {
            // Stays true until the continuation runs, and the continuation resets it whether the
            // load failed or succeeded.
            this.loadingNextPage = true;
            if (refreshing)
            {
                // Replaces the collection instance rather than clearing the existing one, so old
                // view models are dropped before new ones are built.
                TopicViewModels = new ObservableCollection<TopicViewModel>();
            }

            // Captured on the calling thread so the continuation, which adds to the observable
            // collection, runs back on that thread's synchronization context rather than in the
            // fetching task.
            TaskScheduler syncCtxScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task.Factory.StartNew(() =>
            {
                // When not refreshing, nothing is fetched. The continuation then builds view
                // models from the list the context already holds.
                if (refreshing)
                {
                    // Keeps only topics whose primary relation is a document row. A topic returned
                    // for this row but primarily related to something else is dropped.
                    this.DiscussionContext.PreLoadedTopicsWithNotes = this.discussionManager.ListDocRowTopicsWithNotes(new ListDocRowTopicsWithNotesParam(this.DiscussionContext.ProjectContext.ServerProjectGuid, this.DiscussionContext.RelatedDocumentGuid, this.DiscussionContext.RelatedRowGuid))
                                                                                .Where(t => t.Topic.PrimaryRelationType.Value == RelationType.DocumentRow)
                                                                                .ToList();
                    this.DiscussionContext.PreLoadedTopicsWithNotesChanged = true;
                }
            }
            ).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    // Passes on only the first inner exception of the aggregate. On failure no
                    // view models are added and the completion flag and load time are left
                    // unchanged.
                    ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                }
                else
                {
                    // The filter is a case-sensitive substring match on Problem, Answer or
                    // Summary, with null fields skipped. For example, filter "font" keeps a topic
                    // summarized "Wrong font" but not one whose only text is "Font size".
                    foreach (TopicEntryWithNotes topicWithNotes in this.DiscussionContext.PreLoadedTopicsWithNotes.Where(topicWithNotes => (this.filter == null) || (topicWithNotes.Topic.Problem != null && topicWithNotes.Topic.Problem.Contains(this.filter)) || (topicWithNotes.Topic.Answer != null && topicWithNotes.Topic.Answer.Contains(this.filter)) || (topicWithNotes.Topic.Summary != null && topicWithNotes.Topic.Summary.Contains(this.filter))))
                    {
                        this.TopicViewModels.Add(new TopicViewModel(topicWithNotes.Topic, this.discussionContext, this.users, this.discussionManager, new TopicsViewModel.TopicModifiedDelegate(this.OnTopicModified), new TopicsViewModel.DeleteTopicDelegate(this.DeleteTopic), this.telemetryLogger, topicWithNotes.Notes));
                    }
                    this.allItemsDownloaded = true;
                    this.lastLoadNewTopics = DateTime.Now;
                }
                this.loadingNextPage = false;
            }, syncCtxScheduler);
        }

        protected override List<UserDisplayInfo> GetUsers()
        {
            List<UserDisplayInfo> usersIn = new List<UserDisplayInfo>();

            foreach (RentaZo.Networking.Common.Discussion.User user in this.serverDiscussionManager.ListAssignableUsersForProject(this.discussionContext.ProjectContext.ServerProjectGuid))
            {
                usersIn.Add(new UserDisplayInfo() { UserGuid = user.SID, UserName = user.UserName });
            }
            // Orders users by user name using string.CompareTo, which compares
            // culture-sensitively. The list is built fresh from the server on each call.
            usersIn.Sort((x, y) => x.UserName.CompareTo(y.UserName));
            return usersIn;
        }

        protected override void OnTopicModified(TopicEntry topic, List<NoteEntry> notes)
        {
            // Single requires exactly one preloaded entry with the topic's Guid and throws
            // otherwise. The entry's Topic and Notes are then replaced in place, so the context
            // keeps the edited values.
            this.DiscussionContext.PreLoadedTopicsWithNotes.Single(t => t.Topic.Guid.Equals(topic.Guid)).Topic = topic;
            this.DiscussionContext.PreLoadedTopicsWithNotes.Single(t => t.Topic.Guid.Equals(topic.Guid)).Notes = notes;
            this.DiscussionContext.PreLoadedTopicsWithNotesChanged = true;
        }

        protected override void OnTopicDeleted(Guid deletedTopicGuid)
        {
            // Removes every entry with that Guid. A Guid not in the list removes nothing but still
            // sets the change flag.
            this.DiscussionContext.PreLoadedTopicsWithNotes.RemoveAll(t => t.Topic.Guid.Equals(deletedTopicGuid));
            this.DiscussionContext.PreLoadedTopicsWithNotesChanged = true;
        }
    }
}
