/*
 * Finds a named NGTM translation memory in the engine's TM listing and copies its files into a
 * destination folder that must not exist yet. The listing is fetched once per helper instance and
 * reused by later lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using NGTM.Model.Commands;

namespace RentaZo.Project.LogicAndData
{
    public class NGTMCopyHelper
    {
        /// <summary>
        /// Cached after the first successful listing and never refreshed, so TMs created later are
        /// not found by this instance.
        /// </summary>
        private ListResult ngtmListResult;

        public ListResult.ResultObject.ResultElement GetNGTMInfo(string ngtmName)
        {
            if (ngtmListResult == null)
            {
                // If the engine is not an NGTMEngine, the cache stays null and the listing is
                // attempted again on the next call.
                ngtmListResult = (TMEngineCollection.GetTMEngine(TMEngineType.NGTM) as NGTMEngine)?.ListTMs();
            }
            // Names are compared exactly and case-sensitively, and null is returned when there is
            // no match.
            return ngtmListResult?.Result?.List?.Find(r => r.Name.Equals(ngtmName));
        }

        public void CopyNGTMToNonExistingDestDir(string tmName, string destDir)
        {
            // An existing destination directory is left untouched, and the method returns without
            // copying or reporting anything.
            if (!Directory.Exists(destDir))
            {
                ListResult.ResultObject.ResultElement ngtmInfo = GetNGTMInfo(tmName);
                if (ngtmInfo == null)
                {
                    throw new ResourceNotFoundException(Guid.Empty, ExceptionMessageSources.FileOpen, tmName, "NGTM");
                }
                IOHelper.EnsureDirExists(destDir);
                DirectoryInfo originalDir = new DirectoryInfo(ngtmInfo.Location);
                // Only top-level files are copied, subfolders are not, and the LOCK file is left
                // out.
                FileInfo[] files = originalDir.GetFiles();
                foreach (FileInfo f in files)
                {
                    if (!f.Name.Equals("LOCK"))
                    {
                        string destinationFilePath = Path.Combine(destDir, f.Name);
                        f.CopyTo(destinationFilePath);
                    }
                }
            }
        }
    }
}
