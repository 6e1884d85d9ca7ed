/*
 * Stateless helpers for the availability calendar: whole-day differences, scaling hours to column
 * heights, clamping the calendar size, short localized labels for roles and default units, and
 * time-zone conversion. Each method reads only its arguments and the constants declared here. The
 * role and unit lookups throw on values they do not list instead of returning a fallback string.
 */
namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
  using System;

  using RentaZo.Common;
  using RentaZo.Networking.Common.LanguageTerminal.UC3;

  public class CalendarUtils
  {
    /// <summary>
    /// Dropping the time of day before subtracting counts calendar days, e.g. Jan 1 23:00 to Jan 2
    /// 01:00 gives 1; the result is negative when d2 is on an earlier day.
    /// </summary>
    public static int GetDaysBetweenDates(DateTime d1, DateTime d2)
    {
      var start = new DateTime(d1.Year, d1.Month, d1.Day);
      var end = new DateTime(d2.Year, d2.Month, d2.Day);

      var timeSpan = end.Subtract(start);
      return (int)timeSpan.TotalDays;
    }

    public const double FULL_COLUMN_SIZE = 50.0;
    public const double AVAILABILITY_COLUMN_SIZE = 30.0;
    public const double FIRST_COLUMN_SIZE = 240;
    public const int MIN_CALENDARSIZE = 10;
    public const int FREEBROWSING_CALENDARSIZE_DEFAULT = 14;
    public const int MAX_CALENDARSIZE = 300;
    private const double HOUR_2_HEIGHT_MULTIPLIER = 5d;

    /// <summary>
    /// Zero or negative hours give 0, while any positive amount is at least 2, so 0.2 h gives 2
    /// rather than 1 and 3 h gives 15.
    /// </summary>
    public static double ConvertHoursToColumnHeight(double hours)
    {
      if (hours < double.Epsilon)
      {
        return 0;
      }

      return Math.Max(2, hours * HOUR_2_HEIGHT_MULTIPLIER);
    }

    /// <summary>
    /// Only role codes 1000, 2000 and 3000 are mapped; any other value throws ArgumentException.
    /// </summary>
    public static string GetRoleAbbreviationString(ushort role)
    {
      switch (role)
      {
        case 1000:
          return RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.Roles.Translator.Short");
        case 2000:
          return RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.Roles.Reviewer1.Short");
        case 3000:
          return RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.Roles.Reviewer2.Short");
        default:
          throw new ArgumentException("Unexpected case.");
      }
    }

    public static string DefaultUnitToString(UC3DefaultUnit defaultUnit)
    {
      switch (defaultUnit)
      {
        case UC3DefaultUnit.TotalWordCount:
          return RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.DefaultUnits.TotalWordCount.Short");
        case UC3DefaultUnit.TotalCharacterCount:
          return RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.DefaultUnits.TotalCharCount.Short");
        case UC3DefaultUnit.WeightedWordCount:
          return RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.DefaultUnits.WeightedWordCount.Short");
        case UC3DefaultUnit.WeightedCharacterCount:
          return RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.DefaultUnits.WeightedCharCount.Short");
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Clamps into MIN_CALENDARSIZE..MAX_CALENDARSIZE, so 5 becomes 10, 500 becomes 300 and 14
    /// stays 14.
    /// </summary>
    public static int ValidateCalendarSize(int size)
    {
      var INTERMEDIATE = Math.Max(size, MIN_CALENDARSIZE);
      return Math.Min(INTERMEDIATE, MAX_CALENDARSIZE);
    }

    /// <summary>
    /// Every case lands on a Friday and keeps the time of day: Saturday and Sunday move to the
    /// first Friday after them, while Monday through Friday skip the coming Friday and land on the
    /// one a week later, e.g. Monday plus 11 days.
    /// </summary>
    public static DateTime GetDateOfNextWeekend(DateTime startDate)
    {
      int addDays;

      switch (startDate.DayOfWeek)
      {
        case DayOfWeek.Sunday:
          addDays = 5;
          break;
        case DayOfWeek.Monday:
          addDays = 11;
          break;
        case DayOfWeek.Tuesday:
          addDays = 10;
          break;
        case DayOfWeek.Wednesday:
          addDays = 9;
          break;
        case DayOfWeek.Thursday:
          addDays = 8;
          break;
        case DayOfWeek.Friday:
          addDays = 7;
          break;
        case DayOfWeek.Saturday:
          addDays = 6;
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      return startDate.AddDays(addDays);
    }

    /// <summary>
    /// The source zone comes from the date's Kind: UTC and Local values convert from those zones,
    /// and Unspecified is treated as local time.
    /// </summary>
    public static DateTime ConvertDateTime(DateTime date, TimeZoneInfo timeZoneInfo)
    {
      return TimeZoneInfo.ConvertTime(date, timeZoneInfo);
    }
  }
}
