/*
 * Detects locked source files by trying to open each one for reading.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Project.TranslationDocImportExport
{
    public static class ImportCheckSourceFileAvailable
    {
        
        public static ImportTask[] GetLockedFiles(this IEnumerable<ImportTask> importTasks)
        {
            // Null or empty input gives an empty array; otherwise the result holds the tasks whose
            // ImportOptions.OriginalPath cannot be opened.
            if (importTasks == null || !System.Linq.Enumerable.Any(importTasks))
                return new ImportTask[0];
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(importTasks, it => IsFileLocked(it.ImportOptions.OriginalPath)));
        }

        public static bool IsFileLocked(string filePath)
        {
            try
            {
                using (File.OpenRead(filePath)) { }
                return false;
            }
            catch
            {
                // Any failure counts as locked, including a missing file, a bad path or denied
                // access.
                return true;
            }
        }
    }
}
