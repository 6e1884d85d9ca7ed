/*
 * Pairs one scheduled time with the backup configurations that are due at that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Schedule
{
    public class SchedulerWorkUnit
    {
        public SchedulerWorkUnit(DateTime scheduledTime, IEnumerable<ScheduledBackupConfig> configs)
        {
            ScheduledTime = scheduledTime;
            // ToArray copies the configs, so later changes to the source sequence do not affect
            // this unit.
            Configs = configs.ToArray();
        }

        public DateTime ScheduledTime { get; private set; }

        public IReadOnlyCollection<ScheduledBackupConfig> Configs { get; private set; }
    }
}
