/*
 * Base view model for a scrollable, paged list of discussion topics, driven through relay
 * commands. Refresh, the scroll-view loaded event and scrolling near the bottom all go through
 * loadNextPage. That method honors the allItemsDownloaded and loadingNextPage flags, fills the
 * user list once and hands off to LoadNextPageCore in a derived class. Starting a topic shows a
 * modal form, logs a telemetry event, calls the overridable StartTopic and then refreshes. Derived
 * classes supply the users, the visibility flags and hooks for filtering, modified topics and
 * deleted topics.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Networking.Common.Telemetry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Controls;
using RentaZo.Common.Telemetry.AppInsights;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Telemetry.Events;
using RentaZo.Controls.Telemetry;
using DiscussionTopicEvent = RentaZo.Controls.Telemetry.DiscussionTopicEvent;

namespace RentaZo.Controls.WPF.Discussion
{
    public abstract class TopicsViewModel : ViewModelBase
    {
        /// <summary>
        /// Signatures matching OnTopicModified and DeleteTopic, which derived classes hand to each
        /// TopicViewModel they create.
        /// </summary>
        public delegate void TopicModifiedDelegate(TopicEntry topic, List<NoteEntry> notes);
        public delegate void DeleteTopicDelegate(TopicViewModel topic);


        protected IServerDiscussionManager discussionManager;
        protected IRentazoTelemetryLogger telemetryLogger;
        protected DiscussionContext discussionContext;
        protected string filterText;
        protected int lastDownloadedPage;
        /// <summary>
        /// Once true, loadNextPage does nothing and the scroll command cannot execute until
        /// RefreshTopicList clears it.
        /// </summary>
        protected bool allItemsDownloaded;
        /// <summary>
        /// Guards scrollChangedExecute against starting a second load while one is running.
        /// </summary>
        protected bool isLoadingNewTopics;
        /// <summary>
        /// Read by loadNextPage, which skips while it is true. SingleTopicTopicsViewModel sets it
        /// for the span of its asynchronous fetch.
        /// </summary>
        protected bool loadingNextPage;
        protected DateTime lastLoadNewTopics;
        /// <summary>
        /// Null until GetUsersIfNeeded first runs, then cached for the life of the view model, with
        /// a placeholder entry first.
        /// </summary>
        protected List<UserDisplayInfo> users;

        public abstract bool StartTopicIsVisible { get; }
        public abstract bool HeaderIsVisible { get; }

        protected abstract List<UserDisplayInfo> GetUsers();

        public ObservableCollection<TopicViewModel> TopicViewModels { get; protected set; }
        public TopicsViewModel(DiscussionContext discussionContext)
        {
            TopicViewModels = new ObservableCollection<TopicViewModel>();

            FilterTextChangedCommand = new RelayCommand<string>(filterTextChangedExecute, filterTextChangedCanExecute);
            StartTopicCommand = new RelayCommand(startTopicExecute, startTopicCanExecute);
            RefreshCommand = new RelayCommand(refreshExecute, refreshCanExecute);
            ScrollViewLoadedCommand = new RelayCommand(scrollViewLoadedExecute, scrollViewLoadedCanExecute);
            ScrollChangedCommand = new RelayCommand<ScrollChangedEventArgs>(scrollChangedExecute, scrollChangedCanExecute);

            discussionManager = RemotingObjectFactory.GetDiscussionManager(discussionContext.ProjectContext.ServerUrl,
                RentaZo.Common.Remoting.RemotingGuiBehavior.Interactive);
            
            telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

            this.discussionContext = discussionContext;
        }

        public virtual string Title
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Plain property with no change notification. scrollChangedExecute saves it before a page
        /// load and writes it back afterwards.
        /// </summary>
        public double ScrollOffset { get; set; }

        public virtual bool DiscussionsAreDisabled
        {
            get
            {
                return false;
            }
        }

        public RelayCommand<string> FilterTextChangedCommand { get; private set; }
        public RelayCommand StartTopicCommand { get; private set; }
        public RelayCommand RefreshCommand { get; private set; }
        public RelayCommand ScrollViewLoadedCommand { get; private set; }
        public RelayCommand<ScrollChangedEventArgs> ScrollChangedCommand { get; private set; }

        private void filterTextChangedExecute(string filterText)
        {
            this.filterText = filterText;
        }

        private bool filterTextChangedCanExecute(string filterText)
        {
            return true;
        }

        private void startTopicExecute()
        {
            GetUsersIfNeeded();

            // Modal WinForms dialog owned by the current thread's parent form. Its fields are read
            // before the using block disposes it.
            using (StartTopicForm topicForm = new StartTopicForm(users))
            {
                if (topicForm.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    // A failure in creation or refresh is reported rather than rethrown, so IsBusy
                    // is still reset afterwards.
                    IsBusy = true;
                    try
                    {
                        startTopicWithTelemetry(topicForm.Summary, topicForm.Problem, topicForm.Answer, topicForm.AssignedToUserSID);
                        // Passing true skips UpdateFilter, so the list reloads under the filter
                        // already in effect.
                        RefreshTopicList(true);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.Instance.ProcessException(ex, true);
                    }
                    IsBusy = false;
                }
            }
        }

        private bool startTopicCanExecute()
        {
            // Views that hide the start button also disable the command.
            return StartTopicIsVisible;
        }
        
        private void startTopicWithTelemetry(string summary, string problem, string answer, Guid assignedToUserSID)
        {
            // The event is tracked before StartTopic runs, so it is logged even if creation
            // throws.
            telemetryLogger.TrackEvent(new DiscussionTopicEvent());
            StartTopic(summary, problem, answer, assignedToUserSID);
        }

        protected virtual void StartTopic(string summary, string problem, string answer, Guid assignedToUserSID)
        {
            // override this method in derived classes
        }

        private void refreshExecute()
        {
            IsBusy = true;
            // A manual refresh passes false, which makes RefreshTopicList call UpdateFilter first.
            RefreshTopicList(false);
            IsBusy = false;
        }

        private bool refreshCanExecute()
        {
            return true;
        }

        private void scrollViewLoadedExecute()
        {
            IsBusy = true;
            loadNextPage();
            IsBusy = false;
        }

        private bool scrollViewLoadedCanExecute()
        {
            return true;
        }

        private void scrollChangedExecute(ScrollChangedEventArgs args)
        {
            // Loads only on a real vertical move, when the bottom is within 100 units of the end,
            // and at most once per second. Example: extent 1000, viewport 300 and offset 650 give
            // 950 > 900, so a page loads.
            if ((args.VerticalChange != 0) &&
                (args.VerticalOffset + args.ViewportHeight > (args.ExtentHeight - 100)) &&
                !isLoadingNewTopics && DateTime.Now - lastLoadNewTopics > TimeSpan.FromSeconds(1))
            {
                IsBusy = true;
                isLoadingNewTopics = true;
                // Saved and written back around the load so the offset keeps its value after items
                // are added.
                var offset = ScrollOffset;
                loadNextPage();
                ScrollOffset = offset;
                isLoadingNewTopics = false;
                IsBusy = false;
            }
        }

        private bool scrollChangedCanExecute(ScrollChangedEventArgs args)
        {
            // Scrolling stops triggering loads once every page is downloaded; a refresh enables it
            // again.
            return !allItemsDownloaded;
        }

        public void RefreshTopicList()
        {
            RefreshTopicList(true);
        }


        /// <summary>
        /// Resets paging and loads the first page in refreshing mode. Loaders may replace the
        /// TopicViewModels instance, hence the explicit change notifications.
        /// </summary>
        protected void RefreshTopicList(Boolean automaticRefresh)
        {
            IsBusy = true;

            if (!automaticRefresh)
            {
                UpdateFilter();
            }

            // Reset before loadNextPage so its allItemsDownloaded guard passes. loadingNextPage is
            // not reset, so a refresh during a pending fetch is skipped.
            lastDownloadedPage = 0;
            allItemsDownloaded = false;

            loadNextPage(true);

            RaisePropertyChanged("TopicViewModels");
            RaisePropertyChanged("DiscussionsAreDisabled");
            IsBusy = false;
        }

        protected virtual void UpdateFilter()
        {
            // override this method
        }

        protected void DeleteTopic(TopicViewModel topic)
        {
            IsBusy = true;
            // Removes the topic locally and notifies the view, then lets derived classes react
            // through OnTopicDeleted.
            TopicViewModels.Remove(topic);
            RaisePropertyChanged("TopicViewModels");
            OnTopicDeleted(topic.Guid);
            IsBusy = false;
        }

        protected virtual void OnTopicModified(TopicEntry topic, List<NoteEntry> notes)
        {
            // override this method
        }

        protected virtual void OnTopicDeleted(Guid deletedTopicGuid)
        {
            // override this method
        }

        private void loadNextPage(bool refreshing = false)
        {
            if (allItemsDownloaded || loadingNextPage)
                return;

            // Disabled discussions yield an empty list and mark everything downloaded, with no
            // server call or user lookup.
            if (DiscussionsAreDisabled)
            {
                TopicViewModels = new ObservableCollection<TopicViewModel>();
                allItemsDownloaded = true;
                return;
            }

            GetUsersIfNeeded();

            LoadNextPageCore(refreshing);
        }

        protected virtual void LoadNextPageCore(bool refreshing)
        {
            // to be implemented in children
        }

        protected void GetUsersIfNeeded()
        {
            if (users == null)
            {
                users = new List<UserDisplayInfo>();

                // Placeholder first entry carrying Guid.Empty and a localized prompt, placed ahead
                // of the derived class's users.
                users.Add(new UserDisplayInfo()
                {
                    UserName = RentaZoResourceManager.Instance.GetString("Discussion.SelectUserCombo.SelectUser"),
                    UserGuid = Guid.Empty
                });

                // users is assigned before this call, so if GetUsers throws, the list keeps only
                // the placeholder and is never fetched again.
                users.AddRange(GetUsers());
            }
        }
        
        /// <summary>
        /// Carries results from a background fetch task to its UI continuation: the topics, plus
        /// notes keyed by topic Guid.
        /// </summary>
        protected class TopicsWithNotesResult
        {
            public TopicsResult TopicsResult;
            public Dictionary<Guid, List<NoteEntry>> Notes;
        }
    }
}
