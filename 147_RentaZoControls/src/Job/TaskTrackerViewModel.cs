/*
 * Serves as the view model of a job list window that mirrors the jobs of TaskTrackerManager into
 * one flat observable collection; in grouped view each group header is followed by its job rows.
 * Initialize fills the jobItems and jobGroups caches from all known jobs and builds the list from
 * them. The manager's change callback only records changes in changedJobs under a lock. A 300 ms
 * DispatcherTimer drains that map, adding new jobs at the top or refreshing existing ones, then
 * restores the selection and the summary text. Commands remove, cancel and open the results of
 * jobs and switch grouping. Batch edits suspend collection notifications and restore the earlier
 * setting afterwards. The settings properties write through to UserApplicationData, and the close
 * command unsubscribes, stops the timer and saves the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Windows;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.WPF;
using RentaZo.Common.Telemetry;
using GalaSoft.MvvmLight.Command; 
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls;

namespace RentaZo.Controls.Job
{
    public class TaskTrackerViewModel: HierarchicalListViewViewModel
    {
        /// <summary>
        /// jobItems is keyed by job id and jobGroups by group name, with each group holding its
        /// jobs as children; both outlive grouping switches so the list can be rebuilt from them.
        /// </summary>
        private Dictionary<Guid, JobItemViewModel> jobItems;
        private Dictionary<string, JobGroupItemViewModel> jobGroups;

        private bool isGroupedView;
        public bool IsGroupedView
        {
            get { return isGroupedView; }
            // Only stores and notifies; the list is rebuilt by executeGroupingChange, not here.
            set
            {
                isGroupedView = value;
                RaisePropertyChanged("IsGroupedView");
            }
        }

        private bool isSettingsShown;
        public bool IsSettingsShown 
        {
            get { return isSettingsShown; }
            set 
            {
                isSettingsShown = value;
                UserApplicationData.Instance.TaskTrackerSettingsShown = value;
                // The button label flips between the hide and show texts to match the new state.
                ShowHideSettingsText = IsSettingsShown ? RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.HideSettingsText") : RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.ShowSettingsText");
                RaisePropertyChanged("IsSettingsShown");
            }
        }

        private bool isAutoHideProgress;
        public bool IsAutoHideProgress
        {
            get { return isAutoHideProgress; }
            set
            {
                isAutoHideProgress = value;
                UserApplicationData.Instance.AutoHideProgressForm = value;
                RaisePropertyChanged("IsAutoHideProgress");
            }
        }

        private int autoDeleteDayInterval;
        public int AutoDeleteDayInterval
        {
            get { return autoDeleteDayInterval; }
            set 
            {
                // The interval is saved and old jobs are removed at once; the constructor assigns
                // the backing field instead, so loading the saved value causes no removal.
                autoDeleteDayInterval = value;
                UserApplicationData.Instance.TaskTrackerDeleteInterval = value;
                TaskTrackerManager.Instance.AutoRemoveOldJobs();
                RaisePropertyChanged("AutoDeleteDayInterval");
            }
        }

        private HierarchicalListViewItemViewModelBase selectedJob;
        public HierarchicalListViewItemViewModelBase SelectedJob
        {
            get { return selectedJob; }
            set 
            { 
                // selectedJobId changes only for job rows; selecting a group header or null keeps
                // the last job id, so the timer later reselects that job.
                selectedJob = value;
                var selectedJobItem = selectedJob as JobItemViewModel;
                if (selectedJobItem != null)
                {
                    selectedJobId = selectedJobItem.Id;
                }
                
                RaisePropertyChanged("SelectedJob");
                // The button text depends on the selection, so it is announced with it.
                RaisePropertyChanged("ResultButtonText");           
            }
        }

        private Guid selectedJobId;

        /// <summary>
        /// The id is kept even when the job is not cached yet, so a job that arrives later through
        /// the timer gets selected once it is in jobItems.
        /// </summary>
        public void SetSelectedJob(Guid jobId)
        {
            selectedJobId = jobId;
            var jobItem = searchJob(selectedJobId);
            if (jobItem != null)
            {
                SelectedJob = jobItem;
            }      
            
        }

        /// <summary>
        /// Static, so a second instance replaces the reference and executeWindowClose stops
        /// whichever timer is current.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer timer;

        private string tasksText;
        public string TasksText
        {
            get { return tasksText; }
            set 
            { 
                tasksText = value;
                RaisePropertyChanged("TasksText");
            }
        }
        
        private string showHideSettingsText;
        public string ShowHideSettingsText
        {
            get { return showHideSettingsText; }
            set 
            { 
                showHideSettingsText = value;
                RaisePropertyChanged("ShowHideSettingsText");
            }
        }
        
        private string viewResultText;
        private string openFolderText;

        public string ResultButtonText 
        {
            // A job whose result is openable shows the open-folder text; any other job, a group
            // header or no selection shows the view-result text.
            get 
            {             
                if (SelectedJob != null && SelectedJob is JobItemViewModel)
                {                    
                    var selectedJobItem = SelectedJob as JobItemViewModel;
                    if (!selectedJobItem.IsResultOpenable)
                    {
                        return viewResultText;
                    }
                    else
                    {
                        return openFolderText;
                    }
            }
                else
                {
                    return viewResultText;
                }
                
            }
        }
        
        public TaskTrackerViewModel()
            : base(false)
        {          
            ShowHideSettingsText = RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.ShowSettingsText");

            viewResultText = RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.ViewResult");
            openFolderText = RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.OpenFolder");
            
            
            this.IsGroupedView = true;
            this.autoDeleteDayInterval = UserApplicationData.Instance.TaskTrackerDeleteInterval;
            // Going through the property writes the same value back to user data and sets the
            // button label; isAutoHideProgress is set through its field, so it does not write
            // back.
            this.IsSettingsShown = UserApplicationData.Instance.TaskTrackerSettingsShown;
            isAutoHideProgress = UserApplicationData.Instance.AutoHideProgressForm;
            
            // Every CanExecute returns true, so the controls stay enabled and each handler checks
            // the selection itself.
            JobSelectionChangedCommand = new RelayCommand(executeJobSelectionChange, jobSelectionChangeCanExecute);
            RemoveSuccesfullyFinishedJobsCommand = new RelayCommand(executeRemoveSuccesfulJobs, removeSuccesfulJobsCanExecute);
            RemoveAllFinishedJobsCommand = new RelayCommand(executeRemoveFinishedJobs, removeFinishedJobsCanExecute);
            ShowHideSettingsCommand = new RelayCommand(executeShowHideSettings, showHideSettingsCanExecute);

            RemoveJobCommand = new RelayCommand(executeRemoveJob, removeJobCanExecute);
            CancelJobCommand = new RelayCommand(executeCancelJob, cancelJobCanExecute);
            ViewJobResultCommand = new RelayCommand(executeViewJobResult, viewJobResultCanExecute);
            GroupingChangedCommand = new RelayCommand(executeGroupingChange, groupingChangeCanExecute);
            WindowCloseCommand = new RelayCommand(executeWindowClose, windowCloseCanExecute);
            
            // Subscription and timer start here, but jobItems only exists after Initialize, so
            // Initialize must run before the first tick that finds changes.
            TaskTrackerManager.Instance.SubscribeToAnyJobChange(onJobsChanged);

            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Tick += new EventHandler(timer_Tick);
            timer.Interval = TimeSpan.FromMilliseconds(300);
            timer.Start();
        }

        public void Initialize()
        {
            jobItems = new Dictionary<Guid, JobItemViewModel>();
            jobGroups = new Dictionary<string, JobGroupItemViewModel>();

            // Newest Created first, so each group's children are added in that order.
            var allJobs = from j in TaskTrackerManager.Instance.ListAllJobs()
                         orderby j.JobInfo.Created descending
                         select j;

            foreach (var job in allJobs)
            {
                var jobItem = new JobItemViewModel(job);
                addJobToCache(jobItem);        
            }

            // Groups are ordered by the latest Started among their jobs; with group A at 10:00 and
            // 12:00 and group B at 11:00, A comes first. addJobToCache gives each group at least
            // one child, so Max has data. Resource-operation groups follow in dictionary order.
            AddItemRangeRecursively(from g in jobGroups.Values
                                    where !g.IsResourceOperations
                                    orderby g.GetChildrenList().Cast<JobItemViewModel>().Select(j => j.Started).Max() descending
                                    select g);

            AddItemRangeRecursively(from g in jobGroups.Values
                                    where g.IsResourceOperations
                                    select g);

            reloadTaskSummary();            
        }

        #region Commands
        public RelayCommand JobSelectionChangedCommand { get; private set; }
        public RelayCommand RemoveSuccesfullyFinishedJobsCommand { get; private set; }
        public RelayCommand RemoveAllFinishedJobsCommand { get; private set; }
        public RelayCommand ShowHideSettingsCommand { get; private set; }
        public RelayCommand<bool> SetAutoHideTaskProgressCommand { get; private set; }

        public RelayCommand RemoveJobCommand { get; private set; }
        public RelayCommand CancelJobCommand { get; private set; }
        public RelayCommand ViewJobResultCommand { get; private set; }
        public RelayCommand GroupingChangedCommand { get; private set; }        

        public RelayCommand WindowCloseCommand { get; private set; }

        private bool jobSelectionChangeCanExecute()
        {
            return true;
        }

        private bool removeSuccesfulJobsCanExecute()
        {
            return true;
        }

        private bool removeFinishedJobsCanExecute()
        {
            return true;
        }

        private bool showHideSettingsCanExecute()
        {
            return true;
        }

        private bool removeJobCanExecute()
        {
            return true;
        }

        private bool cancelJobCanExecute()
        {
            return true;
        }

        private bool viewJobResultCanExecute()
        {
            return true;
        }

        private bool groupingChangeCanExecute()
        {
            return true;
        }

        private bool windowCloseCanExecute()
        {
            return true;
        }

        private HierarchicalListViewItemViewModelBase previousSelectedJob;
        /// <summary>
        /// A group header is never left selected: selecting one reverts to the last job row, and a
        /// job selection is remembered for that revert.
        /// </summary>
        private void executeJobSelectionChange()
        {
            if (SelectedJob is JobGroupItemViewModel)
            {
                SelectedJob = previousSelectedJob;
            }
            else
            {
                previousSelectedJob = SelectedJob;
            }
        }

        private void executeRemoveSuccesfulJobs()
        {
            // The manager picks the jobs to drop and returns their ids; removeJobs then clears
            // them from the caches and the list.
            bool originalSuspendChangeNotification = startCollectionChange();

            var removedJobs = TaskTrackerManager.Instance.RemoveFinished(false);
            removeJobs(removedJobs);

            endCollectionChange(originalSuspendChangeNotification);
        }

        private void executeRemoveFinishedJobs()
        {
            bool originalSuspendChangeNotification = startCollectionChange();

            var removedJobs = TaskTrackerManager.Instance.RemoveFinished(true);
            removeJobs(removedJobs);

            endCollectionChange(originalSuspendChangeNotification);
        }

        private void executeShowHideSettings()
        {
            IsSettingsShown = !IsSettingsShown;
        }
                
        private void executeRemoveJob()
        {
            var jobItemToRemove = SelectedJob as JobItemViewModel;
            if (jobItemToRemove != null)
            {
                // The manager forgets the job first, then the row and any emptied group leave the
                // view, without suspending notifications.
                TaskTrackerManager.Instance.RemoveJob(jobItemToRemove.Id);
                var removedJobs = new List<Guid>() { jobItemToRemove.Id};
                removeJobs(removedJobs);            
            }
        }

        private void executeCancelJob()
        {
            var jobItemToCancel = SelectedJob as JobItemViewModel;
            if (jobItemToCancel != null)
            {
                // Only the manager is asked; the new status arrives later through onJobsChanged
                // and the timer.
                TaskTrackerManager.Instance.CancelJob(jobItemToCancel.Id);              
            }
        }

        private void executeViewJobResult()
        {
            // With a group or nothing selected the cast yields null and that is what the manager
            // receives; a false return shows an error box.
            if (!TaskTrackerManager.Instance.ViewResultOfFinishedJob(SelectedJob as JobItemViewModel))
            {
                MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.Error.ResultNotFound"), RentaZoResourceManager.Instance.GetString("MessageBox.Error.Caption"));
            }
        }

        private void executeGroupingChange()
        {
            bool originalSuspendChangeNotification = startCollectionChange();

            Guid? previousSelectedJobId = null;
            if (SelectedJob != null)
            {
                // Relies on the selection being a job row, which executeJobSelectionChange keeps
                // true.
                previousSelectedJobId = ((JobItemViewModel)SelectedJob).Id;
            }

            // The list is emptied and rebuilt from the caches; row names switch between the
            // grouped and the plain form.
            ClearSelectedItems(null);            
            ClearItems();
            if (IsGroupedView)
            {
                foreach (var item in jobItems)
                {
                    item.Value.Name = item.Value.GroupedName;
                }

                AddItemRangeRecursively(from g in jobGroups.Values
                                        where !g.IsResourceOperations
                                        orderby g.GetChildrenList().Cast<JobItemViewModel>().Select(j => j.Started).Max() descending
                                        select g);

                AddItemRangeRecursively(from g in jobGroups.Values
                                        where g.IsResourceOperations
                                        select g);
            }
            else
            {
                foreach (var item in jobItems)
                {
                    item.Value.Name = item.Value.NotGroupedName;
                }

                // The flat view lists every job, newest Started first.
                AddItemRangeRecursively((from j in jobItems.Values
                                         orderby j.Started descending
                                         select j));
            }

            // Reselects the previous job by id, since the rebuilt rows replace the old ones in the
            // list.
            if (previousSelectedJobId != null)
            {
                SetSelectedJob(previousSelectedJobId.Value);
            }

            endCollectionChange(originalSuspendChangeNotification);
        }


        private void executeWindowClose()
        {
            // After unsubscribing the manager stops feeding changedJobs, the timer stops and is
            // released, and the job list is saved.
            TaskTrackerManager.Instance.UnSubscribeFromAnyJobChange(onJobsChanged);
            if (timer != null)
            {
                timer.Stop();
            }
            timer = null;

            TaskTrackerManager.Instance.Save();
        }
        
        #endregion
        
        private void timer_Tick(object sender, EventArgs e)
        {           
            updateWithChanges();
        }

        /// <summary>
        /// Keyed by job id, so several changes to one job between ticks collapse to the latest.
        /// </summary>
        private Dictionary<Guid, ChangedJob> changedJobs = new Dictionary<Guid, ChangedJob>();

        private void updateWithChanges()
        {
            lock (changedJobs)
            {
                // With nothing pending the tick leaves the list, selection and summary untouched.
                if (changedJobs.Count == 0) return;

                bool originalSuspendChangeNotification = startCollectionChange();
                foreach (var item in changedJobs) 
                {
                    var jobItem = searchJob(item.Key);
                    if (jobItem == null)
                    {
                        jobItem = new JobItemViewModel(item.Value.JobInfo, item.Value.ServerUrl);
                        // A group created here always has IsResourceOperations false, so on a
                        // later regroup it sorts among the ordinary groups.
                        var jobGroup = searchGroup(jobItem.GroupName);
                        if (jobGroup == null)
                        {
                            jobGroup = new JobGroupItemViewModel(jobItem.GroupName, false);
                            jobGroups[jobGroup.Name] = jobGroup;
                        }
                        else if (IsGroupedView)
                        {
                            var originalIndex = SuspendableObservableCollection.IndexOf(jobGroup);
                            SuspendableObservableCollection.RemoveAt(originalIndex);

                            // moving jobs group will be always in first place in collection (most actual jobs first)
                            int i = originalIndex;
                            var jobsInGroup = new List<HierarchicalListViewItemViewModelBase>();
                            while (i < SuspendableObservableCollection.Count && SuspendableObservableCollection[i] is JobItemViewModel)
                            {
                                jobsInGroup.Add(SuspendableObservableCollection[i]);
                                SuspendableObservableCollection.RemoveAt(i);
                            }

                            for (int j = 0; j < jobsInGroup.Count; j++)
                            {
                                SuspendableObservableCollection.Insert(j, jobsInGroup[j]);
                            }
                        }

                        // add to observable collection
                        if (IsGroupedView)
                        {
                            SuspendableObservableCollection.Insert(0, jobGroup);
                        }
                        // In grouped view the new row goes just below its header; in the flat view
                        // it goes to the top. The group's own child list always gets it first as
                        // well.
                        SuspendableObservableCollection.Insert(IsGroupedView ? 1 : 0, jobItem);
                        jobGroup.InsertItem(0, jobItem);

                        jobItems[jobItem.Id] = jobItem;
                        
                    }
                    else
                    {
                        // A known job is updated in place by the helper, which receives the kept
                        // selection id and the current view mode.
                        JobItemViewModelHelper.RefreshJob(jobItem, item.Value.JobInfo, selectedJobId, IsGroupedView);
                    }
                }
                // Cleared inside the lock, so changes that arrive during the drain wait for the
                // lock and are kept for the next tick.
                changedJobs.Clear();                
                endCollectionChange(originalSuspendChangeNotification);
            }

            // Done after the lock is released, so the new rows can be selected and counted.
            SetSelectedJob(selectedJobId);
            reloadTaskSummary();
        }
               
        private void reloadTaskSummary()
        {
            // Only job rows are counted, never headers. A job is finished when it is neither
            // Running nor Waiting, so 5 jobs with 1 running and 1 waiting give 5, 1 and 3 to the
            // format string.
            var tasks = SuspendableObservableCollection.OfType<JobItemViewModel>();
            int allJobsCount = tasks.Count();
            int runningJobsCount = tasks.Count(j => j.Status == JobItemViewModel.JobStatus.Running);
            int finishedJobsCount = tasks.Count(j => j.Status != JobItemViewModel.JobStatus.Running && j.Status != JobItemViewModel.JobStatus.Waiting);

            TasksText = String.Format(RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.TasksInfoText"), allJobsCount, runningJobsCount, finishedJobsCount);    
        }

        private JobItemViewModel searchJob(Guid jobId)
        {
            JobItemViewModel res = null;
            // TryGetValue leaves null on a miss, so callers test for null.
            jobItems.TryGetValue(jobId, out res);
            return res;
        }

        private JobGroupItemViewModel searchGroup(String name)
        {
            JobGroupItemViewModel res = null;
            jobGroups.TryGetValue(name, out res);
            return res;
        }

        private void onJobsChanged(JobChangesInfo changes)
        {            
            // Only records the change; all collection work waits for the timer on the UI thread.
            lock (changedJobs)
            {
                foreach (var item in changes.JobsChanged)
                {
                    changedJobs[item.JobId] = new ChangedJob(item);
                }
            }
        }    
        
        private void removeJobs(List<Guid> removedJobs)
        {           
            // Ids that are not cached are skipped; a group left with no jobs is dropped from both
            // the dictionary and the list.
            foreach (var id in removedJobs)
            {
                JobItemViewModel jobItem = null;
                jobItems.TryGetValue(id, out jobItem);
                if (jobItem != null)
                {
                    jobItems.Remove(id);
                    SuspendableObservableCollection.Remove(jobItem);

                    JobGroupItemViewModel jobGroupItem = null;
                    jobGroups.TryGetValue(jobItem.GroupName, out jobGroupItem);
                    if (jobGroupItem != null)
                    {
                        jobGroupItem.RemoveItem(jobItem);
                        if (jobGroupItem.GetChildrenList().Count == 0)
                        {
                            jobGroups.Remove(jobItem.GroupName);
                            SuspendableObservableCollection.Remove(jobGroupItem);
                        }
                    }
                }
            }
            reloadTaskSummary();
        }

        /// <summary>
        /// Fills only the caches, not the list; a new group takes its IsResourceOperations flag
        /// from its first job, and later jobs do not change it.
        /// </summary>
        private void addJobToCache(JobItemViewModel job)
        {
            jobItems[job.Id] = job;
            if (jobGroups.ContainsKey(job.GroupName))
            {
                jobGroups[job.GroupName].AddItem(job);
            }
            else
            {
                var jobGroup = new JobGroupItemViewModel(job.GroupName, job.IsResourceOperations);
                jobGroup.AddItem(job);
                jobGroups[job.GroupName] = jobGroup;
            }
        }

        private bool startCollectionChange()
        {
            // Returns the earlier flag so that the paired endCollectionChange restores it, which
            // keeps an outer suspension in force when batches nest.
            bool originalSuspendChangeNotification = SuspendableObservableCollection.SuspendChangeNotification;
            SuspendableObservableCollection.SuspendChangeNotification = true;

            return originalSuspendChangeNotification;
        }
        
        private void endCollectionChange(bool previousStateOfSuspendChangeNotification)
        {
            SuspendableObservableCollection.SuspendChangeNotification = previousStateOfSuspendChangeNotification;
        }
    }
}
