/*
 * Keeps an in-memory, per-project cache of read-only snapshots of the local-copy data stored on
 * disk. LoadData and SaveData read or write the project's file through ProjectDataHelper. In the
 * same locked step, each replaces the cached snapshot that createReadonlyCopy builds. GetData
 * serves from the cache and falls back to LoadData on a miss, and RemoveCache drops an entry so
 * that the next GetData reloads from disk. All state is static, so every caller in the process
 * shares one cache.
 */
using System;
using System.Collections.Concurrent;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.PersistedData;

namespace RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy
{
    internal class LTLocalCopyDataManager
    {
        /// <summary>
        /// Cache keyed by project id. GetData reads it without taking the file lock, so entries are
        /// only ever replaced whole, never changed in place.
        /// </summary>
        private static ConcurrentDictionary<Guid, LTLocalCopyReadonlyData> data = new ConcurrentDictionary<Guid, LTLocalCopyReadonlyData>();
        /// <summary>
        /// Serializes file access together with the cache update that follows it, so the cached
        /// snapshot always matches the most recent file operation.
        /// </summary>
        private static object storageFileLock = new object();

        /// <summary>
        /// Returns the mutable persisted object, for callers that will change and save it, and
        /// caches a read-only snapshot of it. A missing directory returns null and caches nothing.
        /// If the helper itself returns null, an empty snapshot is cached and null is returned.
        /// </summary>
        public static LTLocalCopyData LoadData(Guid projectId, string projectDirectory)
        {
            if (!System.IO.Directory.Exists(projectDirectory))
            {
                return null;
            }

            LTLocalCopyData persistedData = null;

            lock (storageFileLock)
            {
                persistedData = ProjectDataHelper.LoadLocalCopyData(projectDirectory);
                var readOnlyData = createReadonlyCopy(persistedData);
                setData(projectId, readOnlyData);
            }

            return persistedData;
        }

        /// <summary>
        /// Writes the file first, then caches a snapshot of the data just saved. The snapshot
        /// copies every assignment field into new objects, so later changes to data do not reach
        /// the cache until the next save.
        /// </summary>
        public static void SaveData(Guid projectId, LTLocalCopyData data, string projectDirectory)
        {
            lock (storageFileLock)
            {
                ProjectDataHelper.SaveLocalCopyData(data, projectDirectory);

                var readonlyCopy = createReadonlyCopy(data);

                setData(projectId, readonlyCopy);
            }
        }

        /// <summary>
        /// Reads the cache first and loads from disk only on a miss. It never returns null: a
        /// missing directory yields an empty snapshot with no assignments.
        /// </summary>
        public static LTLocalCopyReadonlyData GetData(Guid projectId, string projectDirectory)
        {
            LTLocalCopyReadonlyData readonlyData;
            if(data.TryGetValue(projectId, out readonlyData))
            {
                return readonlyData;
            }

            var persistedData = LoadData(projectId, projectDirectory);

            // LoadData has already cached a copy. This second copy is only added when nothing is
            // cached, which covers the missing-directory case.
            readonlyData = createReadonlyCopy(persistedData);
            readonlyData = data.GetOrAdd(projectId, readonlyData);

            return readonlyData;
        }

        /// <summary>
        /// Afterwards, the next GetData for this project reloads from disk.
        /// </summary>
        public static void RemoveCache(Guid projectId)
        {
            LTLocalCopyReadonlyData readonlyData;
            data.TryRemove(projectId, out readonlyData);
        }

        /// <summary>
        /// A null price passes through as null, so a missing price stays missing in the snapshot.
        /// convertReportInfo treats a null report the same way.
        /// </summary>
        private static LTLocalCopyReadonlyData.Price convertPrice(LTLocalCopyData.Price price)
        {
            if(price == null)
            {
                return null;
            }
            return new LTLocalCopyReadonlyData.Price(price.Amount, price.Currency);
        }

        private static LTLocalCopyReadonlyData.ReportCostCalculationInfo convertReportInfo(LTLocalCopyData.ReportCostCalculationInfo reportInfo)
        {
            if(reportInfo == null)
            {
                return null;
            }
            return new LTLocalCopyReadonlyData.ReportCostCalculationInfo(reportInfo.Id, reportInfo.IsPTA);
        }

        /// <summary>
        /// Copies each assignment field by field, in list order, into new read-only objects. Null
        /// data gives an empty snapshot whose fields all hold their default values.
        /// </summary>
        private static LTLocalCopyReadonlyData createReadonlyCopy(LTLocalCopyData data)
        {
            if (data == null)
            {
                return new LTLocalCopyReadonlyData();
            }
            var assignments = new LTLocalCopyReadonlyData.AssignmentData[data.Assignments.Count];
            for(int i = 0; i < data.Assignments.Count; i++)
            {
                assignments[i] = new LTLocalCopyReadonlyData.AssignmentData(
                    data.Assignments[i].DocumentId,
                    data.Assignments[i].Activity,
                    data.Assignments[i].Count,
                    data.Assignments[i].Unit,
                    convertPrice(data.Assignments[i].UnitPrice),
                    convertPrice(data.Assignments[i].TotalPrice),
                    convertReportInfo(data.Assignments[i].ReportInfo)
                    );
            }
            return new LTLocalCopyReadonlyData(assignments, data.DisplayFinances, data.IsTimeLoggingAllowedForUser, data.LastSyncTime, data.ProjectStatus);
        }

        /// <summary>
        /// Last writer wins; Load and Save call it under the storage lock, so the cache follows file order.
        /// </summary>
        public static void setData(Guid projectId, LTLocalCopyReadonlyData item)
        {
            data.AddOrUpdate(projectId, item, (oldKey, oldItem) => item);
        }
    }
}
