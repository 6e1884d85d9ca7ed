/*
 * Wraps one user's capacity, throughput and calendar settings as the data behind one calendar row,
 * and derives the row's display strings from them. The constructor parses the profile language
 * pairs, subscribes to the capacity's SchedulingChanged and sizes the row from the maximum working
 * hours and the scheduled tasks. Changes reach the UI through DataChanged, but invokeDataChanged
 * drops events while the context is detached. AttachToUI then either raises a VisibleDaysChanged
 * event or, after a detachment, replays onSchedulingChanged so the row catches up. The height
 * reported to IHeightMeasurer is the row height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.ApplicationFramework.Controls.WPF.SmoothPanel;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.DataProvider;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class UserAvailabilityDataContext : IHeightMeasurer
    {
        private RowAppearance rowAppearance;

        private UserThroughput throughput;

        private UserCapacity capacity;

        private ColumnRange visibleColumnRange;

        private CalendarSettings calendarSettings;

        /// <summary>
        /// Stays null when the constructor receives no language pairs. In that case SourceLanguages
        /// and TargetLanguages are not assigned either.
        /// </summary>
        private List<LanguagePair> profileLanguagePairs = null;

        /// <summary>
        /// Languages keyed by role, supplied through SetProjectLangs. It is null until then, and
        /// LanguagesToDisplay falls back to the profile pairs.
        /// </summary>
        private Dictionary<ushort, HashSet<string>> projectLangs = null;

        public bool IsInternalVendor { get; private set; }

        public string UserName { get; private set; }

        public Guid UserGuid { get; private set; }

        public HashSet<string> SourceLanguages { get; set; }

        public HashSet<string> TargetLanguages { get; set; }

        public string LTComment { get; set; }

        public List<Guid> Groups { get; set; }

        public string FullName { get; set; }

        public event Action<UserAvailabilityDataChangedArgs> DataChanged;

        #region Private members
        /// <summary>
        /// Starts attached, so events raised right after construction are delivered.
        /// </summary>
        private bool isAttachedToUI = true;
        #endregion

        public UserAvailabilityDataContext(
            UserThroughput throughput,
            UserCapacity capacity,
            string userName,
            Guid userGuid,
            string languagePairs,
            CalendarSettings calendarSettings,
            bool isInternalVendor
        )
        {
            this.throughput = throughput;
            this.capacity = capacity;
            this.calendarSettings = calendarSettings;

            if (languagePairs != null)
            {
                this.profileLanguagePairs = LanguagePairListHelper.GetLanguagePairs(languagePairs);
                this.SourceLanguages = new HashSet<string>(this.profileLanguagePairs.Select(l => l.Source.LangCode));
                this.TargetLanguages = new HashSet<string>(this.profileLanguagePairs.Select(l => l.Target.LangCode));
            }
            
            rowAppearance = new RowAppearance();
            UserName = userName;
            UserGuid = userGuid;
            IsInternalVendor = isInternalVendor;
            // Each ScheduleTasks call on the capacity, including RescheduleTasks, now runs
            // onSchedulingChanged.
            capacity.SchedulingChanged += onSchedulingChanged;

            // Computes the initial height here because no SchedulingChanged event has fired yet.
            rowAppearance.RecalculateDetailsHeight(capacity.MaxWorkingHours, TaskDetails);
        }

        /// <summary>
        /// Uses the project languages for the current role when that set is non-empty. Otherwise it
        /// uses the profile's target languages, otherwise an empty string. The Count checks are
        /// needed because Aggregate throws on an empty sequence. For example, {"de", "fr"} becomes
        /// "de, fr".
        /// </summary>
        public string LanguagesToDisplay
        {
            get
            {
                if(calendarSettings.Role != null &&
                   projectLangs != null)
                {
                    if(projectLangs.TryGetValue(calendarSettings.Role.Value, out HashSet<string> langs))
                    {
                        if(langs.Count > 0)
                        {
                            return langs.Aggregate((a, b) => $"{a}, {b}");
                        }
                    }
                }

                if(this.profileLanguagePairs != null &&
                   this.profileLanguagePairs.Count > 0)
                {
                    return this.profileLanguagePairs.Select(lp => lp.Target.LangCode).Aggregate((a, b) => $"{a}, {b}");
                }

                return string.Empty;
            }
        }

        public void SetProjectLangs(Dictionary<ushort, HashSet<string>> projectLangs)
        {
            this.projectLangs = projectLangs;
        }

        public List<LanguagePair> ProfileLanguagePairs
        {
            get
            {
                return profileLanguagePairs;
            }
        }

        public int TaskCount
        {
            get
            {
                return capacity.TaskCount;
            }
        }

        public List<UserTaskViewModel> TaskDetails
        {
            get
            {
                return capacity.ScheduledTasks;
            }
        }

        public RowAppearance RowAppearance
        {
            get
            {
                return rowAppearance;
            }
        }

        public ColumnRange VisibleColumnRange
        {
            get
            {
                return visibleColumnRange;
            }
        }

        public UserCapacity Capacity
        {
            get
            {
                return capacity;
            }
        }

        public CalendarSettings CalendarSettings
        {
            get
            {
                return calendarSettings;
            }
        }

        public string FreeCapacityUntilDeadline
        {
            get
            {
                // With no deadline index there is nothing to measure. Otherwise the role is set,
                // because both values come from UpdateRoleAndDeadline.
                if(!calendarSettings.DeadlineDayIndex.HasValue)
                {
                    return "";
                }

                // Free hours are truncated before being multiplied by the role's hourly amount.
                // For example, 12.7 free hours at 250 per hour gives "12h ≈ 3000" followed by the
                // unit.
                int hours = (int)capacity.GetFreeWorkingHoursUntilDay(calendarSettings.DeadlineDayIndex.Value);
                double size = hours * this.throughput.GetHourlyAmountOfRole(calendarSettings.Role.Value);

                return $"{hours}h ≈ {size.ToString("F0")}{CalendarUtils.DefaultUnitToString(this.throughput.DefaultUnit)}";
            }
        }

        public string RemainingPastDeadline
        {
            get
            {
                // Sums the remaining size of every task flagged with a past deadline, whether or
                // not it was scheduled. A sum below double.Epsilon, in practice zero, yields an
                // empty string.
                double remainingSize = capacity.GetRemainingSizeWithMissedDeadline();

                if(remainingSize < double.Epsilon)
                {
                    return string.Empty;
                }

                string sizeString = $"{remainingSize.ToString("F0")}{CalendarUtils.DefaultUnitToString(this.throughput.DefaultUnit)}";
                return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.UserInfo.MissedDeadline"), sizeString);
            }
        }

        /// <summary>
        /// The width is ignored, so the height depends only on the row appearance.
        /// </summary>
        public double GetEstimatedHeight(double availableWidth)
        {
            return rowAppearance.Height;
        }

        public DailyCapacity this[int index]
        {
            get
            {
                return capacity[index];
            }
        }

        public bool IsOverloaded()
        {
            return capacity.IsOverloaded();
        }

        /// <summary>
        /// SetSize only adds days, so a smaller size leaves the capacity unchanged.
        /// </summary>
        public void AdjustCapacityForCalendarSize(int size)
        {
            capacity.SetSize(size);
        }

        public void InvokeDeadlineAndRoleChange()
        {
            UserAvailabilityDataChangedArgs eventArgs = new UserAvailabilityDataChangedArgs
            {
                DeadlineAndRoleChanged = true
            };
            invokeDataChanged(eventArgs);
        }

        /// <summary>
        /// The capacity raises SchedulingChanged at the end, which recalculates the height and
        /// raises TasksChanged through onSchedulingChanged.
        /// </summary>
        public void RescheduleTasks(int scheduleStartOffset)
        {
            capacity.RescheduleTasks(this.throughput, scheduleStartOffset);
        }

        /// <summary>
        /// The range is stored in every case. forceRefresh takes precedence over the replay for a
        /// detached context.
        /// </summary>
        public void AttachToUI(ColumnRange visibleColumnRange, bool forceRefresh)
        {
            this.visibleColumnRange = visibleColumnRange;
            bool wasDetached = !isAttachedToUI;
            isAttachedToUI = true;
            if (forceRefresh)
            {
                UserAvailabilityDataChangedArgs eventArgs = new UserAvailabilityDataChangedArgs
                {
                    VisibleDaysChanged = true
                };
                invokeDataChanged(eventArgs);
            }
            else
            {
                if (wasDetached)
                {
                    onSchedulingChanged();
                }
            }
        }

        /// <summary>
        /// Events raised while detached are dropped, not queued. Re-attaching without forceRefresh
        /// replays only a single TasksChanged event.
        /// </summary>
        public void DetachFromUI()
        {
            isAttachedToUI = false;
        }

        private void onSchedulingChanged()
        {
            // The height is recalculated before notifying, so subscribers already see the new row
            // height.
            rowAppearance.RecalculateDetailsHeight(capacity.MaxWorkingHours, TaskDetails);

            UserAvailabilityDataChangedArgs eventArgs = new UserAvailabilityDataChangedArgs
            {
                TasksChanged = true
            };
            invokeDataChanged(eventArgs);
        }

        private void invokeDataChanged(UserAvailabilityDataChangedArgs eventArgs)
        {
            if (isAttachedToUI)
            {
                if (DataChanged != null)
                {
                    DataChanged(eventArgs);
                }
            }
        }
    }
}
