// Stand-in for the TaskScheduler package's enumerations (Microsoft.Win32.TaskScheduler), with the
// members its callers (150's ScheduledBackupConfigStore, 185's TSAutoUpdateConfigPage) use.
using System;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskTriggerType
    {
        Daily,
        Weekly,
        Monthly,
        Logon,
    }

    /// <summary>Weekdays as flags, Sunday first.</summary>
    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
    }

    /// <summary>Months as flags, January first.</summary>
    [Flags]
    public enum MonthsOfTheYear : short
    {
        January = 1,
        February = 2,
        March = 4,
        April = 8,
        May = 16,
        June = 32,
        July = 64,
        August = 128,
        September = 256,
        October = 512,
        November = 1024,
        December = 2048,
        AllMonths = 4095,
    }

    /// <summary>How the task's account logs on when the task runs.</summary>
    public enum TaskLogonType
    {
        S4U,
        InteractiveToken,
    }

    /// <summary>What a start does while the task still runs.</summary>
    public enum TaskInstancesPolicy
    {
        Queue,
    }

    public enum TaskCreation
    {
        CreateOrUpdate,
    }
}
