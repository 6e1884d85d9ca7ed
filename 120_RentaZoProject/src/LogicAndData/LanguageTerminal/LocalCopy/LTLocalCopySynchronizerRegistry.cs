/*
 * Hands out one LTLocalCopySynchronizer per project id, so every caller for a project shares the
 * same instance, its running flag and its Error. Lookup, insert and removal all share one lock.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy
{
    internal class LTLocalCopySynchronizerRegistry
    {
        private static object lockObject = new object();
        private static Dictionary<Guid, LTLocalCopySynchronizer> synchronizers = new Dictionary<Guid, LTLocalCopySynchronizer>();

        /// <summary>
        /// Only the first call for a project id uses serverAddress and descriptorPath. Later calls
        /// get the existing instance even if they pass different values.
        /// </summary>
        public static LTLocalCopySynchronizer GetSynchronizer(string serverAddress, Guid projectId, string descriptorPath)
        {
            lock (lockObject)
            {
                LTLocalCopySynchronizer synchronizer;
                if (synchronizers.TryGetValue(projectId, out synchronizer))
                {
                    return synchronizer;
                }

                synchronizer = new LTLocalCopySynchronizer(serverAddress, projectId, descriptorPath);
                synchronizers.Add(projectId, synchronizer);

                return synchronizer;
            }
        }

        /// <summary>
        /// The next GetSynchronizer call for this id creates a fresh instance. Callers still
        /// holding the old instance keep using it.
        /// </summary>
        public static void RemoveSynchronizer(Guid projectId)
        {
            lock (lockObject)
            {                
                synchronizers.Remove(projectId);
            }
        }
    }
}
