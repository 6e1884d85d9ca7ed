/*
 * Shows an availability calendar for people on a server, either attached to one server project or
 * in free browsing mode, and keeps at most one window tracked through a static reference.
 * InvokeOnCalendarWindow either creates the window on its own UI thread or runs the caller's
 * action on the existing window's dispatcher. Each Init method resets the readiness flags, sets
 * the mode, points the data provider at the server and starts the calendar control's async load.
 * In free browsing mode, filter data is fetched alongside, and the filter control is set up only
 * once both loads have reported ready. Changes to the filter view model either extend the calendar
 * or refilter users, and preferences are loaded in the constructor and saved when the window
 * closes.
 */
using RentaZo.Controls;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.DataProvider;
using RentaZo.Controls.WPF.Common;
using RentaZo.Common;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.FilterControl;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public partial class AvailabilityCalendarWindow : Window
    {
        /// <summary>
        /// Cleared when the window closes, and also whenever the form manager no longer reports the
        /// form as open.
        /// </summary>
        private static AvailabilityCalendarWindow instance;
        /// <summary>
        /// Created once per process and shared by every window, so the form manager and thread
        /// helper track a single calendar window under this key.
        /// </summary>
        private static Guid id = Guid.NewGuid();
        /// <summary>
        /// Bound from the notification's content, whose DataContext is this window, and read when
        /// the notification is hidden.
        /// </summary>
        public bool StopShowingMessageCheckboxChecked { get; set; }
        private CalendarDataProvider calendarDataProvider;
        private FilterControlViewModel filterViewModel;
        /// <summary>
        /// Captured at construction; it is the first day for the filter model and the start of the
        /// attached-mode size calculation.
        /// </summary>
        private DateTime startDate = DateTime.Now;

        private AvailabilityCalendarMode mode;
        private bool availabilityControlDataReady;
        private bool filterControlDataReady;
        private FilterControlData filterData;
        /// <summary>
        /// 0 schedules from today and 1 from the next day; it stays 0 until the checkbox handler
        /// changes it, and it is passed to every init.
        /// </summary>
        private int scheduleStartOffset;
        private AvailabilityCalendarPreferences preferences;

        public FilterControlViewModel FilterControlViewModel
        {
            get { return filterViewModel; }
        }

        /// <summary>
        /// Private, so the window is only created through the thread helper in
        /// InvokeOnCalendarWindow.
        /// </summary>
        private AvailabilityCalendarWindow()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the named controls exist when their texts are
            // localized.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            calendarDataProvider = new CalendarDataProvider();

            // Subscribed before any Init call so the first ready or busy event is not missed.
            availabilityControl.OnDataReady += AvailabilityControl_OnDataReady;
            availabilityControl.OnBusy += AvailabilityControl_OnBusy;
            availabilityControl.OnFilteredUsersChanged += AvailabilityControl_OnVisibleUsersChanged;

            filterViewModel = new FilterControlViewModel(startDate);
            filterViewModel.PropertyChanged += FilterViewModel_PropertyChanged;
            // The same view model drives the filter control and the calendar's user filtering.
            availabilityControl.SetFilterViewModel(filterViewModel);

            Assembly assembly = Assembly.GetEntryAssembly();
            Stream iconStream = assembly.GetManifestResourceStream("RentaZo.RentaZo.ico");
            System.Drawing.Icon favicon = new System.Drawing.Icon(iconStream);
            // Converts the icon embedded in the entry assembly into a BitmapSource, because a WPF
            // window needs an ImageSource.
            Icon = Imaging.CreateBitmapSourceFromHIcon(favicon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            // Loaded once per window; CalendarWindow_Closed writes it back.
            preferences = AvailabilityCalendarPreferences.Load();

            omittedUsersNotification.NotificationContentDataContext = this;
        }

        /// <summary>
        /// If no window is open and createIfNotCreated is false, the action is not run at all.
        /// </summary>
        public static void InvokeOnCalendarWindow(Action<AvailabilityCalendarWindow> action, bool createIfNotCreated)
        {
            if (!ParentFormManager.IsFormOpenedOnUI(id))
            {
                instance = null;
            }

            if (instance == null && createIfNotCreated)
            {
                // The action runs after the new window is created on its own thread, and the
                // static reference is set first so later calls reuse this window.
                ThreadParentFormHelper.CreateWithDefaultConstructorInitializeShowWindowOnOwnThread((window) =>
                {
                    var calendar = window as AvailabilityCalendarWindow;

                    instance = calendar;
                    calendar.Closed += CalendarWindow_Closed;

                    action(calendar);
                }, id);
            }
            else if (instance != null)
            {
                // WPF objects can only be used from their owning thread, so the action is sent
                // through the window's dispatcher.
                Bridarix.Utils.InvokeHelper.SyncInvokeWPF(instance.Dispatcher, () =>
                {
                    action(instance);
                });
            }
        }

        private static void CalendarWindow_Closed(object sender, EventArgs e)
        {
            instance = null;

            if (sender is AvailabilityCalendarWindow window)
            {
                AvailabilityCalendarPreferences.Save(window.preferences);
            }
        }

        /// <summary>
        /// Attached mode loads no filter data and disables the user filter; the visible users come
        /// from the caller's GUID list.
        /// </summary>
        public void InitAttachedMode(string serverUrl, Guid serverProjectGuid, string serverProjectName, ushort role, DateTime deadline, DateTime projectDeadline, List<Guid> userGuids, ProjectDataProvider projectDataProvider)
        {
            initBeforeNewData();
            initMode(AvailabilityCalendarMode.AttachedMode, serverProjectName);

            calendarDataProvider.UpdateSource(serverUrl, serverProjectGuid, projectDataProvider);

            // Both ends are counted: a project deadline 9 days after startDate gives 10 days
            // before ValidateCalendarSize adjusts it.
            var calendarSize = CalendarUtils.ValidateCalendarSize(CalendarUtils.GetDaysBetweenDates(startDate, projectDeadline) + 1);
            var calendarInitParams = new CalendarInitParams()
            {
                FreeBrowsingMode = false,
                Deadline = deadline,
                Role = role,
                DataProvider = calendarDataProvider,
                CalendarSize = calendarSize,
                ScheduleStartOffset = scheduleStartOffset,
                VisibleUsers = userGuids
            };

            availabilityControl.InitAsync(calendarInitParams);
        }

        /// <summary>
        /// Starts with a 14-day calendar and requests filter data in parallel with the calendar
        /// load.
        /// </summary>
        public void InitFreeBrowsingMode(string serverUrl)
        {
            initBeforeNewData();
            initMode(AvailabilityCalendarMode.FreeBrowsingMode);

            calendarDataProvider.UpdateSource(serverUrl);

            getFilterData();

            availabilityControl.InitAsync(createFreeBrowsingCalendarInitParams(14));
        }

        public void FallbackToFreeBrowsingMode(string serverUrl)
        {
            initBeforeNewData();
            initMode(AvailabilityCalendarMode.FreeBrowsingMode);

            calendarDataProvider.UpdateSource(serverUrl);

            getFilterData();

            // Keeps the calendar's current size instead of resetting to 14 days.
            availabilityControl.InitAsync(createFreeBrowsingCalendarInitParams(availabilityControl.CalendarSize));
        }

        public void UpdateCalendar(AvailabilityCalendarUpdateParams updateParams)
        {
            availabilityControl.UpdateCalendar(updateParams);
        }

        private void FilterViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An end date change resizes the calendar, a group search text change is ignored here,
            // and any other property refilters users.
            if (e.PropertyName == nameof(FilterControlViewModel.EndDate))
            {
                var param = new AvailabilityCalendarUpdateParams()
                {
                    LastCalendarDay = FilterControlViewModel.EndDate,
                };

                UpdateCalendar(param);
            }
            else if (e.PropertyName != nameof(FilterControlViewModel.GroupsSearchText))
            {
                availabilityControl.FilterUsers();
            }
        }

        private CalendarInitParams createFreeBrowsingCalendarInitParams(int calendarSize)
        {
            return new CalendarInitParams()
            {
                FreeBrowsingMode = true,
                DataProvider = calendarDataProvider,
                CalendarSize = calendarSize,
                ScheduleStartOffset =  scheduleStartOffset
            };
        }

        private void initMode(AvailabilityCalendarMode mode, string serverProjectName = null)
        {
            this.mode = mode;

            if (mode == AvailabilityCalendarMode.AttachedMode)
            {
                this.Title = string.Format(RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.ConnectedMode.WindowTitle"), serverProjectName);

                // The expander is collapsed and the user filter disabled because attached mode
                // shows a fixed user set.
                expander.IsExpanded = false;
                userFilterControl.IsEnabled = false;
            }
            else
            {
                userFilterControl.IsEnabled = true;

                this.Title = RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.FreeBrowsingMode.WindowTitle");
            }
        }

        /// <summary>
        /// Called before every new load so that initFilterControl waits for both the new calendar
        /// data and the new filter data.
        /// </summary>
        private void initBeforeNewData()
        {
            availabilityControlDataReady = false;
            filterControlDataReady = false;
        }

        private void AvailabilityControl_OnBusy()
        {
            // Disabled during loading and enabled again in AvailabilityControl_OnDataReady.
            expander.IsEnabled = false;
        }

        private void AvailabilityControl_OnDataReady()
        {
            availabilityControlDataReady = true;

            Bridarix.Utils.InvokeHelper.SyncInvokeWPF(this.Dispatcher, () =>
            {
                expander.IsEnabled = true;
                // Warns when the provider reports a time zone mismatch.
                timezoneMismatchWarning.Visibility = calendarDataProvider.TimezoneMismatch ? Visibility.Visible : Visibility.Hidden;
            });

            // Whichever of this handler and UserFilterControl_OnDataReady finishes second sets up
            // the filter control.
            if (mode == AvailabilityCalendarMode.FreeBrowsingMode && filterControlDataReady)
            {
                initFilterControl();
            }
        }

        private void UserFilterControl_OnDataReady()
        {
            filterControlDataReady = true;

            if (mode == AvailabilityCalendarMode.FreeBrowsingMode && availabilityControlDataReady)
            {
                initFilterControl();
            }
        }

        private void AvailabilityControl_OnVisibleUsersChanged()
        {
            showOmittedUsersWarningIfNeeded();
        }

        private void showOmittedUsersWarningIfNeeded()
        {
            // Shows the bar only if the user has not suppressed it, it is not already shown and
            // users are omitted. It hides the bar once none are omitted, even when the
            // notification is suppressed.
            if (!preferences.StopShowingMissingUsersNotification && !omittedUsersNotification.Show && availabilityControl.AreThereOmittedUsers())
            {
                omittedUsersNotification.Show = true;
            }
            else if (omittedUsersNotification.Show && !availabilityControl.AreThereOmittedUsers())
            {
                omittedUsersNotification.Show = false;
            }
        }

        private void initFilterControl()
        {
            Bridarix.Utils.InvokeHelper.SyncInvokeWPF(userFilterControl.Dispatcher, () =>
            {
                // Needs both filterData and the calendar's AvailabilityList, which is why it waits
                // for both ready flags.
                userFilterControl.Init(filterViewModel, filterData, availabilityControl.AvailabilityList);
            });
        }

        /// <summary>
        /// Runs as fire-and-forget async void. Cached filter data under one hour old is used at
        /// once; otherwise it is downloaded on a worker thread.
        /// </summary>
        private async void getFilterData()
        {
            var cachedData = calendarDataProvider.GetCachedFilterData();
            if (cachedData != null && !cachedData.IsOlderThanOneHour())
            {
                filterData = cachedData;
                UserFilterControl_OnDataReady();
            }
            else
            {
                await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        filterData = calendarDataProvider.DownloadFilterData();
                    }
                    catch (Exception e)
                    {
                        // Download errors go to the application exception handler instead of
                        // escaping the async void method.
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, true);
                    }
                });

                // Ready is signalled only when filterData is non-null after the download attempt.
                if (filterData != null)
                {
                    UserFilterControl_OnDataReady();
                }
            }
        }

        private void cbScheduleForToday_Checked(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) IsChecked counts as unchecked, so the offset is 1.
            var newOffset = cbScheduleForToday.IsChecked.HasValue && cbScheduleForToday.IsChecked.Value ? 0 : 1;

            // Tasks are rescheduled only when the offset actually changes.
            if (scheduleStartOffset != newOffset)
            {
                scheduleStartOffset = newOffset;
                availabilityControl.RescheduleTasks(newOffset);
            }
        }

        private void Window_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var ctrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) > 0;
            if (!ctrlPressed)
            {
                return;
            }

            // Only the direction of the wheel counts: a delta of 120 adds 0.1 and a delta of -240
            // subtracts 0.1 from the zoom slider.
            var delta = 0.1 * Math.Sign(e.Delta);
            uiScaleSlider.Value += delta;
        }

        private void NotificationBar_OnHide(object sender, EventArgs e)
        {
            if (StopShowingMessageCheckboxChecked)
            {
                // Stored in preferences, which are written to disk when the window closes.
                preferences.StopShowingMissingUsersNotification = true;
            }
        }
    }
}
