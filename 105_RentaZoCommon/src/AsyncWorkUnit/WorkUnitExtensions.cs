/*
 * Places each work unit's files in a directory named after its WorkUnitId under the shared async
 * job storage path.
 */
using System.IO;
using Bridarix.Utils;

namespace RentaZo.Common.AsyncWorkUnit
{
    public static class WorkUnitExtensions
    {
        public static void CleanupStorage(this PersistentWorkUnitInfo workUnitInfo)
        {
            var workingDir = Path.Combine(AsyncJobStoragePath.StoragePath, workUnitInfo.WorkUnitId.ToString());
            if (Directory.Exists(workingDir))
            {
                // Deletes recursively with retry, and only when the directory exists, so a unit
                // that never created one needs no handling.
                IOHelper.DeleteDirectoryRetry(workingDir, true);
            }
        }

        public static string GetWorkingDirectory(this PersistentWorkUnitInfo workUnitInfo)
        {
            var result = Path.Combine(AsyncJobStoragePath.StoragePath, workUnitInfo.WorkUnitId.ToString());
            // CreateDirectory does nothing if the directory already exists, so repeated calls
            // return the same path.
            Directory.CreateDirectory(result);
            return result;
        }
    }
}
