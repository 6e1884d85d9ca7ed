using System;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// Memories opened outside any project (in no part; written from its callers: 120's BackupProjectController checks
    /// that a local memory can be opened before it is backed up, 169's older TM synchronizer and TMX exporter close theirs).
    /// Only the members they call.
    /// </summary>
    public class TranslationMemoryManager
    {
        public static readonly TranslationMemoryManager Instance = new TranslationMemoryManager();

        private readonly Dictionary<Guid, TMEngineWrapper.TranslationMemory> opened = new Dictionary<Guid, TMEngineWrapper.TranslationMemory>();

        private TranslationMemoryManager()
        {
        }

        /// <summary>
        /// Opens a memory outside a project; one already opened so stays as it is. A memory that cannot be opened (in use
        /// elsewhere, damaged) throws an ApplicationException.
        /// </summary>
        public void AddAsNotProject(TMGlobalInfo info)
        {
            lock (opened)
            {
                if (opened.ContainsKey(info.Guid))
                    return;
                try
                {
                    opened[info.Guid] = TMOperationsHelper.Open(info.TMEngineType, info.Directory);
                }
                catch (Exception e) when (!(e is ApplicationException))
                {
                    throw new ApplicationException(e.Message, e);
                }
            }
        }

        /// <summary>Closes a memory opened by AddAsNotProject; any other is left alone.</summary>
        public void RemoveAsNotProject(TMGlobalInfo info)
        {
            lock (opened)
            {
                if (opened.TryGetValue(info.Guid, out var tm))
                {
                    opened.Remove(info.Guid);
                    tm?.TryDispose();
                }
            }
        }
    }
}
