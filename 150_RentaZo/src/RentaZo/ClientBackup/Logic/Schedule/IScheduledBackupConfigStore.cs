/*
 * Stores scheduled backup configs: listing, adding or editing with optional task update, removing
 * by ID, reloading, and checking name use.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Schedule
{
    public interface IScheduledBackupConfigStore
    {
        IReadOnlyCollection<ScheduledBackupConfig> GetScheduledBackupConfigs();
        void EditOrAdd(ScheduledBackupConfig backup, bool updateOrCreateTask = true);
        void Remove(Guid id);
        void Reload();
        bool IsBackUpNameUsed(string name, Guid? guid);
    }
}
