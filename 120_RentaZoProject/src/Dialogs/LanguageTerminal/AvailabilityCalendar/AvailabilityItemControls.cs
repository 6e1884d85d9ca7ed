using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, OverviewItem.) The cell of a working
    /// day in a user's overview row: the hours still free that day, green when the day is free, yellow
    /// when partly taken and red when fully taken by tasks.
    /// </summary>
    public class AvailabilityItemControl : UserControl
    {
        private readonly TextBlock text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

        public AvailabilityItemControl()
        {
            Content = new Border { Child = text, Margin = new Thickness(1) };
        }

        /// <summary>
        /// Shown for every working day.
        /// </summary>
        public static bool IsShownForDay(DailyCapacity capacity)
        {
            return capacity.IsWorkingDay;
        }

        public void UpdateControl(DailyCapacity capacity, UserCapacity userCapacity, int dayIndex, bool forceUpdate)
        {
            text.Text = string.Format("{0:0.#}h", capacity.FreeHours);
            ((Border)Content).Background = capacity.FreeHours <= 0
                ? Brushes.LightCoral
                : capacity.FreeHours < capacity.AvailableHours ? Brushes.LightYellow : Brushes.LightGreen;
            ToolTip = string.Format(RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.DayToolTip"),
                capacity.AvailableHours, capacity.TotalTaskHours, capacity.FreeHours);
        }
    }

    /// <summary>
    /// (In no part of the first commit; written from its caller, OverviewItem.) The mark above a
    /// working day in a user's overview row when its tasks need more hours than the day has.
    /// </summary>
    public class AvailabilityItemExtraHoursControl : UserControl
    {
        private readonly TextBlock text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Foreground = Brushes.DarkRed, FontWeight = FontWeights.Bold };

        public AvailabilityItemExtraHoursControl()
        {
            Content = text;
        }

        /// <summary>
        /// Shown for a working day with extra hours only.
        /// </summary>
        public static bool IsShownForDay(DailyCapacity capacity)
        {
            return capacity.IsWorkingDay && capacity.ExtraHours > 0;
        }

        public void UpdateControl(DailyCapacity capacity)
        {
            text.Text = string.Format("+{0:0.#}h", capacity.ExtraHours);
        }
    }
}
