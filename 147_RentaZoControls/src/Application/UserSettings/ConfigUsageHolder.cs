/*
 * Records how often and when one configuration is used, grouped into Monday-to-Sunday UTC weeks.
 * AddUsageWithCurrentUTCTime updates LastUsage and increments the latest week, opening a new week
 * when the current time falls outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.Application.UserSettings;

public class ConfigUsageHolder
{
    public Guid ConfigGuid;

    public string ConfigUrl;

    public string FilterName;

    public DateTime LastUsage = DateTime.MinValue;

    public List<TimeIntervalUsageHolder> TimeIntervalUsageList;

    public ConfigUsageHolder()
    {
    }

    public ConfigUsageHolder(Guid configGuid, string configUrl, string filterName)
    {
        ConfigGuid = configGuid;
        ConfigUrl = configUrl;
        FilterName = filterName;
        TimeIntervalUsageList = new List<TimeIntervalUsageHolder>();
    }

    public void AddUsageWithCurrentUTCTime()
    {
        LastUsage = DateTime.UtcNow;
        if (TimeIntervalUsageList.Count < 1 || !TimeIntervalUsageList.Last().ContainsDate(LastUsage))
        {
            addNewTimeInterval();
        }
        TimeIntervalUsageList.Last().IncreaseUsage();
    }

    private void addNewTimeInterval()
    {
        // DayOfWeek counts from Sunday as 0, so adding 6 and taking mod 7 makes Monday 0 and
        // Sunday 6. On a Wednesday the result is 2, which gives a range from Monday 00:00:00 to
        // Sunday 23:59:59 of that week.
        int daysSinceMonday = ((int)DateTime.UtcNow.DayOfWeek + 6) % 7;
        DateTime startDate = DateTime.UtcNow.AddDays(-daysSinceMonday).Date + new TimeSpan(0, 0, 0);
        DateTime endDate = DateTime.UtcNow.AddDays(6 - daysSinceMonday).Date + new TimeSpan(23, 59, 59);
        TimeIntervalUsageList.Add(new TimeIntervalUsageHolder(startDate, endDate));
    }
}
