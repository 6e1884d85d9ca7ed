/*
 * Task Tracker window: it shows the view model's job list beside a rich-text progress log for the
 * selected job. It restores and saves its size, position and second-column width through
 * UserApplicationData. One window at a time is tracked by a static Guid: ShowTaskTrackerWindow
 * either activates it or builds a new one on its own thread, initializes the view model and
 * optionally selects a job. A one-second DispatcherTimer and selection changes both call
 * updateProgressLog. That method compares the selected job with the snapshot in
 * previousSelectedJob and redraws the log only when the job, its status or its lines changed.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Interakční logika pro TaskTrackerView.xaml
    /// </summary>
    public partial class TaskTrackerView : Window
    {
		private TaskTrackerViewModel viewModel;
		/// <summary>
		/// Static field: initTimer replaces it for each new window, and Window_Closing stops it and
		/// sets it to null.
		/// </summary>
		private static DispatcherTimer timer = null;
        /// <summary>
        /// Snapshot of the last job drawn (id, status, cloned log). It starts as a placeholder job
        /// with empty values, so the first comparison has an object to compare against.
        /// </summary>
        private JobItemViewModel previousSelectedJob = null;
        /// <summary>
        /// One Guid for the window, used both to find an already open window and to register a
        /// newly created one.
        /// </summary>
        private static Guid id = Guid.NewGuid();

        private TaskTrackerView()
        {
			InitializeComponent();
			ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			viewModel = new TaskTrackerViewModel();
			this.DataContext = viewModel;
            
            initTimer();
            SetupIcon();
            previousSelectedJob = new JobItemViewModel(new Common.Job.JobInfo(string.Empty), string.Empty);
            UIColorSchemeManager.UIColorSchemeChanged += UIColorSchemeManager_UIColorSchemeChanged;
        }
        
		private void UIColorSchemeManager_UIColorSchemeChanged(object sender, UIColorSchemeChangedMessage e)
		{
			// The event may be raised off this window's thread; Invoke runs SetupIcon on the
			// window's dispatcher, where Icon can be set.
			Dispatcher.Invoke(() => SetupIcon());
		}

        private void SetupIcon()
        {
            System.Reflection.Assembly currentAssembly = System.Reflection.Assembly.GetEntryAssembly();
            // The icon is read from the entry assembly's embedded resources, with the inverted
            // variant used for the inverted color scheme.
            string resourceName = UIColorSchemeManager.UIColorScheme == Application.UserSettings.UIColorScheme.Inverted ? "RentaZo.RentaZo_Inverted.ico" : "RentaZo.RentaZo.ico";

            System.IO.Stream iconStream = currentAssembly.GetManifestResourceStream(resourceName);
            this.Icon = BitmapFrame.Create(iconStream);
        }

		public static void ShowTaskTrackerWindow(Guid jobIdToSelect)
		{
			if (ParentFormManager.IsFormOpenedOnUI(id))
			{
				ParentFormManager.ActivateForm(id);
			}
			else
			{
				// The helper creates the window with its default constructor on a separate thread
				// and passes it to ConstructWindow before showing it.
				ThreadParentFormHelper.CreateWithDefaultConstructorInitializeShowWindowOnOwnThread(window => ConstructWindow(window, jobIdToSelect), id);
			}
		}
		

		private static void ConstructWindow(Window window, Guid jobIdToSelect)
		{
			TaskTrackerView taskTrackerWindow = window as TaskTrackerView;
			if(taskTrackerWindow == null)
			{
				throw new ArgumentException("Given window must be type of TaskTrackerWindow.");
			}
			// Lets this modeless WPF window receive keyboard input when it is opened from a
			// Windows Forms application.
			ElementHost.EnableModelessKeyboardInterop(taskTrackerWindow);
			taskTrackerWindow.initialize();
			// Guid.Empty means no job is preselected.
			if (jobIdToSelect != Guid.Empty)
			{
				taskTrackerWindow.setSelectedJob(jobIdToSelect);
			}
		}
        
		private void initTimer()
        {
            timer = new DispatcherTimer();
            timer.Tick += new System.EventHandler(this.timer_Tick);
            // Ticks run on this window's dispatcher thread once per second.
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Start();
        }
        
		public static void ShowTaskTrackerWindow()
        {
            ShowTaskTrackerWindow(Guid.Empty);
        }

		private void initialize()
        {
			viewModel.Initialize();
        }

        private void setSelectedJob(Guid jobId)
        {
            viewModel.SetSelectedJob(jobId);
        }

        private void jobListView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A user selection always jumps to the end of the new job's log.
            updateProgressLog(true);
            
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            updateProgressLog(false);
        }

        private void updateProgressLog(bool alwaysScrollToEnd)
        {
            JobItemViewModel selectedJob = viewModel.SelectedJob as JobItemViewModel;
            if (selectedJob == null)
                return;

            bool alwaysScroll = alwaysScrollToEnd;
            
            // A timer tick still scrolls to the end if the snapshot job was Running. For example,
            // if the previous tick saw the job Running and it is now Finished with one more line,
            // the log differs, SetInRtb redraws it scrolled to the end, and the snapshot records
            // Finished.
            if (previousSelectedJob.Status == JobItemViewModel.JobStatus.Running && !alwaysScrollToEnd)
            {
                alwaysScroll = true;
            }
            if (selectedJob.Status == JobItemViewModel.JobStatus.Unknown || selectedJob.Status == JobItemViewModel.JobStatus.Pending)
            {
				// For the same pending or unknown job with an unchanged status, the placeholder
				// text stays and only the log snapshot is refreshed.
				if (selectedJob.Id == previousSelectedJob.Id && selectedJob.Status == previousSelectedJob.Status)
				{
			        previousSelectedJob.ProgressLog = selectedJob.ProgressLog.Clone();
					return;
				}
				// Pending jobs show their start time in the localized text; unknown jobs show a
				// fixed message.
				string text = selectedJob.Status == JobItemViewModel.JobStatus.Pending ?
			           			String.Format(RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.Pending"), selectedJob.Started.ToShortTimeString()) :
			           			RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.Unknown");
			    rtbProgressLog.Document.Blocks.Clear();
			    Paragraph paragraph = new Paragraph(new Run(text));
			    rtbProgressLog.Document.Blocks.Add(paragraph);
            }
            else
            {
            	// The same job with an identical log only updates the stored status, so the
            	// document is not rebuilt on every tick.
            	if (selectedJob.Id == previousSelectedJob.Id && previousSelectedJob.LogEquals(selectedJob.ProgressLog))
            	{
            		previousSelectedJob.Status = selectedJob.Status;
            		return;
            	}

				JobProgressLogHelper.SetInRtb(selectedJob.ProgressLog, rtbProgressLog, alwaysScroll);
            }
            // The snapshot is taken after drawing, so the next tick compares against what is on
            // screen.
            setPreviousSelectedJob(selectedJob);
        }

        private void setPreviousSelectedJob(JobItemViewModel selectedJob)
        {
            previousSelectedJob.Status = selectedJob.Status;
            previousSelectedJob.Id = selectedJob.Id;
            previousSelectedJob.ProgressLog = selectedJob.ProgressLog.Clone();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
            }
            timer = null;
            
            UserApplicationData userApp = UserApplicationData.Instance;
            // Sizes and positions are scaled back from HDPI before saving, matching the
            // ScaleToHDPI applied when they are restored.
            userApp.TaskTrackerSecondColumnSize = DPIHelper.ScaleFromHDPI((int)secondColumn.ActualWidth);
            userApp.TaskTrackerFormSize = new System.Drawing.Size(DPIHelper.ScaleFromHDPI((int)this.Width), DPIHelper.ScaleFromHDPI((int)this.Height));
            userApp.TaskTrackerFormLocation = new System.Drawing.Point(Convert.ToInt32(DPIHelper.ScaleFromHDPI((int)this.Left)), Convert.ToInt32(DPIHelper.ScaleFromHDPI((int)this.Top)));
			
			// Removes this window's handler so SetupIcon is no longer invoked after the window
			// closes.
			UIColorSchemeManager.UIColorSchemeChanged -= UIColorSchemeManager_UIColorSchemeChanged;
        }
        
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                HelpHelper.ShowHelp("Task-tracker.html");
            }
        }

	    private void JobListView_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
	    {
		    // 310 pixels are left for the list's other columns.
		    jobListView.NameColumnFixedWidth = (int)(jobListView.ActualWidth - 310);
	        // There is a 16-pixel margin when the first column is within 6 pixels of its minimum,
	        // and 10 otherwise. For example, with a window of 900, a first column of 500 and a
	        // minimum of 400, the result is 900 - 500 - 10 = 390.
	        if (firstColumn.MinWidth + 6 >= firstColumn.ActualWidth)
	            secondColumn.MaxWidth = this.ActualWidth - firstColumn.ActualWidth - 16;
            else
                secondColumn.MaxWidth = this.ActualWidth - firstColumn.ActualWidth - 10;
            this.MinWidth = firstColumn.MinWidth + secondColumn.ActualWidth + 16;
        }
	    
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Dispatcher processing is suspended while the saved geometry is applied, so
            // intermediate sizes are not processed one by one.
            using (this.Dispatcher.DisableProcessing())
            {
                UserApplicationData userApp = UserApplicationData.Instance;
                this.Left = DPIHelper.ScaleToHDPI(userApp.TaskTrackerFormLocation.X);
                this.Top = DPIHelper.ScaleToHDPI(userApp.TaskTrackerFormLocation.Y);

                // The first column's minimum fits the wider of the two toolbar rows plus padding.
                var leftBarWidth = (int)(btnRemoveSucFinished.ActualWidth + btnShowHideSettings.ActualWidth + btnRemoveAllFinished.ActualWidth) + 150;
                var rightBarWidth = (int)(cbAlwaysHideTaskProgress.ActualWidth + tbAutoTemoveTasks.ActualWidth + numAutoDeleteDayInterval.ActualWidth) + 80;
                firstColumn.MinWidth = leftBarWidth > rightBarWidth ? leftBarWidth : rightBarWidth;
                this.MinWidth = firstColumn.MinWidth + secondColumn.MinWidth + 16;
                this.Width = DPIHelper.ScaleToHDPI(userApp.TaskTrackerFormSize.Width);
                this.Height = DPIHelper.ScaleToHDPI(userApp.TaskTrackerFormSize.Height);
                this.secondColumn.Width = new GridLength(DPIHelper.ScaleToHDPI(userApp.TaskTrackerSecondColumnSize));
                // Called directly with null arguments, which the handler ignores, to apply the
                // column limits once. The event subscription is added only afterwards.
                this.JobListView_SizeChanged(null, null);
                fixIfFormNotFullyVisible();

                jobListView.SizeChanged += JobListView_SizeChanged;
            }
        }

        private void fixIfFormNotFullyVisible()
        {
            // Clamps the window into the work area. For example, with a work area 1920 wide, Width
            // 800 and Left 1500, the sum is 2300, so Left becomes 1120.
            if (Top < 0)
                Top = 0;
            if (Left < 0)
                Left = 0;

            if (Width + Left > SystemParameters.WorkArea.Width)
            {
                if (Width > SystemParameters.WorkArea.Width)
                    Width = SystemParameters.WorkArea.Width;
                Left = (SystemParameters.WorkArea.Width - Width);
            }

            if (Height + Top > SystemParameters.WorkArea.Height)
            {
                if (Height > SystemParameters.WorkArea.Height)
                    Height = SystemParameters.WorkArea.Height;
                Top = SystemParameters.WorkArea.Height - Height;
            }
        }

    }
}
