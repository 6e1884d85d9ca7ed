/*
 * Shows a single discussion topic by specializing the paged topic list, with the start-topic
 * button and the header hidden. LoadNextPageCore fetches that one topic on a worker task. On a
 * refresh it also fetches the notes of topics whose notes were open before. It then builds
 * TopicViewModels on the captured UI scheduler and marks the list fully downloaded. GetUsers
 * supplies the assignable users of the related termbase through a second discussion manager
 * created in the constructor.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Application;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.WPF.Discussion;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Networking.Common.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Discussion
{
    public class SingleTopicTopicsViewModel : TopicsViewModel
    {
        /// <summary>
        /// Separate from the base class's discussionManager and used only by GetUsers. It is
        /// created for the same server URL in interactive remoting mode.
        /// </summary>
        private IServerDiscussionManager serverDiscussionManager;

        public SingleTopicTopicsViewModel(SingleTopicDiscussionContext discussionContext)
            : base(discussionContext)
        {
            serverDiscussionManager = RemotingObjectFactory.GetDiscussionManager(discussionContext.ProjectContext.ServerUrl,
                                                                                      RentaZo.Common.Remoting.RemotingGuiBehavior.Interactive);
        }

        /// <summary>
        /// Typed view of the base discussionContext field. The constructor accepts only a
        /// SingleTopicDiscussionContext, so the cast matches what was passed in.
        /// </summary>
        private SingleTopicDiscussionContext DiscussionContext
        {
            get
            {
                return discussionContext as SingleTopicDiscussionContext;
            }
        }

        public override bool StartTopicIsVisible
        {
            get
            {
                return false;
            }
        }

        public override bool HeaderIsVisible
        {
            get
            {
                return false;
            }
        }

        protected override void LoadNextPageCore(bool refreshing)
        {
            // Set before the task starts so the base loadNextPage returns early for overlapping
            // calls. The continuation clears it at its end, whether the fetch failed or not.
            loadingNextPage = true;

            List<Guid> topicsWithVisibleNotes = null;
            // On refresh, remember which topics had their notes expanded, then replace the
            // collection so the rebuilt list starts empty.
            if (refreshing)
            {
                topicsWithVisibleNotes =
                    TopicViewModels.Where(t => t.AreNotesVisible).Select(t => t.Guid).ToList();

                TopicViewModels = new System.Collections.ObjectModel.ObservableCollection<TopicViewModel>();
            }

            // Captured on the calling thread, which needs a synchronization context (the UI
            // thread), so the continuation can safely touch TopicViewModels and its bindings.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task<TopicsWithNotesResult>.Factory.StartNew(
                 () =>
                 {
                     TopicEntry discussionTopic = discussionManager.GetTopicWithPermission(
                         new GetTopicParam(DiscussionContext.TopicGuid,
                                           new SelectTopicParam(true)));

                     Dictionary<Guid, List<NoteEntry>> notes = new Dictionary<Guid, List<NoteEntry>>();
                     // The short-circuit keeps the null list from being read when not refreshing.
                     // When no topics had expanded notes, the empty dictionary is kept and no
                     // server call is made.
                     if (refreshing && topicsWithVisibleNotes.Count > 0)
                         notes = discussionManager.ListNotesOfTopics(topicsWithVisibleNotes);

                     return new TopicsWithNotesResult()
                     {
                         TopicsResult = new TopicsResult()
                         {
                             Total = 1,
                             Topics = new List<TopicEntry> { discussionTopic },
                         },
                         Notes = notes
                     };
                 }).ContinueWith(
                    (TaskResult) =>
                    {
                        // On a fault, the first inner exception is reported and allItemsDownloaded
                        // stays false, so a later load can try again.
                        if (TaskResult.IsFaulted)
                        {
                            ExceptionHandler.Instance.ProcessException(TaskResult.Exception.InnerException, true);
                        }
                        else
                        {
                            if (TaskResult.Result.TopicsResult.Total > 0)
                            {
                                foreach (TopicEntry topic in TaskResult.Result.TopicsResult.Topics)
                                {
                                    // Topics whose notes were fetched receive that list; every
                                    // other topic gets null.
                                    if (TaskResult.Result.Notes.ContainsKey(topic.Guid))
                                    {
                                        TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, OnTopicModified, DeleteTopic, telemetryLogger,
                                            TaskResult.Result.Notes[topic.Guid]));
                                    }
                                    else
                                    {
                                        TopicViewModels.Add(new TopicViewModel(topic, discussionContext, users, discussionManager, OnTopicModified, DeleteTopic, telemetryLogger, null));
                                    }
                                }
                            }

                            // One topic is the whole result, so paging stops here. The timestamp
                            // feeds the one-second throttle in the base scroll handler.
                            allItemsDownloaded = true;
                            lastLoadNewTopics = DateTime.Now;
                        }

                        loadingNextPage = false;
                    }, scheduler);
        }

        protected override List<UserDisplayInfo> GetUsers()
        {
            var result = new List<UserDisplayInfo>();
            foreach (var user in serverDiscussionManager.ListAssignableUsersForTermbase(DiscussionContext.RelatedTBGuid))
            {
                result.Add(new UserDisplayInfo()
                {
                    UserGuid = user.SID,
                    UserName = user.UserName
                });
            }
            // Orders users by UserName with string.CompareTo; the base class puts its placeholder
            // entry ahead of this list.
            result.Sort((x, y) => x.UserName.CompareTo(y.UserName));
            return result;
        }
    }
}
