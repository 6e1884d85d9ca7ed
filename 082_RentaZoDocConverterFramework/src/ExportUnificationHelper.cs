/*
 * Gathers temporary per-language export files into units that each share one target file, then
 * merges each unit's files into that target through the config. Callers create an
 * ExportUnificationUnit per target path and call AddDocument to get a temp path for each
 * document's export. They register units with UnificationUnitHandler.AddUnit and then call
 * UniteExports once; afterwards GetFinalExportPath maps a document id to the file it was merged
 * into. The handler's unificationStarted flag closes registration once merging or disposal begins,
 * and disposing the handler disposes every non-null unit, deleting its temporary files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RentaZo.Common;
using RentaZo.Common.Job;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk; // 148's IMultiDocConfig, EmptyProgressContext

namespace RentaZo.DocConverterFramework
{
    public partial class ExportUnificationUnit : IDisposable
    {

        /// <summary>
        /// One entry per added document, in insertion order; the order decides which name
        /// DocumentName reports and the order of pairs passed to config.UniteExports.
        /// </summary>
        private List<FileLangPair> filePairs = new List<FileLangPair>();

        private IMultiDocConfig config;

        public string TargetFilePath { get; private set; }

        public string DocumentName
        {
            // Reports the first added document's name as the unit's name, so reading it before any
            // AddDocument call throws.
            get {
                if (filePairs == null || filePairs.Count == 0)
                {
                    throw new Exception("No documents added to the unit yet.");  
                }
                return filePairs[0].DocumentName;
            }
        }

        public ExportUnificationUnit(string targetFilePath, IMultiDocConfig config)
        {
            if (config == null)
            {
                throw new Exception("Config cannot be null");  
            }
            TargetFilePath = targetFilePath;
            this.config = config;         
        }

        public string AddDocument(string docName, string originalExportPath, string skeletonStorageDir, string targetLang, Guid docId)
        {            
            // The caller writes the document's export to this new temp path, and the unit owns the
            // file from then on: Dispose deletes it.
            string result = TempPathHelper.GetTempFileNameC();
            
            filePairs.Add(new FileLangPair() { DocumentName = docName, 
                FilePath = result, 
                LangCode = targetLang, 
                PathDifferenceWarning = originalExportPath != TargetFilePath,
                SkeletonStorageDir = skeletonStorageDir,
                DocId = docId });
            return result;
        }

        public void Dispose()
        {
            foreach (var item in filePairs)
            {
                item.Dispose();
            }
        }

        internal void UniteExports(JobInfo jobInfo)
        {
            if (jobInfo != null)
            {
                // A single flagged document is enough to log one warning that lists every document
                // in the unit, such as "Report(de), Report(fr)", together with the target file's
                // name.
                if (filePairs.Any(x => x.PathDifferenceWarning))
                {
                    string docs = "";
                    foreach (var item in filePairs)
                    {
                        if(docs.Length > 0)
                        {
                            docs += ", ";
                        }
                        docs += item.DocumentName + "(" + item.LangCode + ")";
                    }
                    jobInfo.LogWarningLocalized(ExceptionMessageSources.Activator, "ExportUnificationUnit.ExportWasMergedMessage", docs, Path.GetFileName(TargetFilePath));    
                }
            }
            // Runs even when jobInfo is null; only the logging depends on it. Each pair is turned
            // into the config's export document form by toExportDocument.
            config.UniteExports(TargetFilePath, filePairs.ConvertAll(toExportDocument), new EmptyProgressContext());
        }

        public class FileLangPair : IDisposable
        {
            public string DocumentName { get; set; }

            public string FilePath { get; set; }

            public string SkeletonStorageDir { get; set; }

            public string LangCode { get; set; }

            public bool PathDifferenceWarning { get; internal set; }

            public Guid DocId { get; set; }

        
            public void Dispose()
            {
                // The existence check lets Dispose run more than once, or run when the export was
                // never written, without a delete attempt.
                if (FilePath != null && File.Exists(FilePath))
                {
                    IOHelper.DeleteFileRetry(FilePath);    
                }
            }
        }

        internal bool ContainsDocumentId(Guid docId)
        {            
            foreach (var item in filePairs)
            {
                if(item.DocId.Equals(docId))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class UnificationUnitHandler : IDisposable
    {
        /// <summary>
        /// Set by both UniteExports and Dispose and never reset, so a handler is single-use.
        /// </summary>
        bool unificationStarted = false;

        public bool AddUnit(ExportUnificationUnit unit)
        {
            if (unificationStarted)
            {
                throw new ApplicationException("Unification allready started.");
            }
            // A unit that is already in the list by List.Contains equality is not added twice, and
            // the call returns false.
            if (!unitsToHandle.Contains(unit))
            {
                unitsToHandle.Add(unit);
                return true;
            }
            return false;
        }

        private List<ExportUnificationUnit> unitsToHandle = new List<ExportUnificationUnit>();

        public void Dispose()
        {
            // Disposal without a prior UniteExports call still deletes every unit's temporary
            // files; no units can be added afterwards.
            unificationStarted = true;
            foreach (var item in unitsToHandle)
            {
                if(item != null)
                {
                    item.Dispose();
                }
            }
        }
        public void UniteExports(JobInfo jobInfo)
        {
            // After this point AddUnit throws.
            unificationStarted = true;
            if(unitsToHandle == null || unitsToHandle.Count == 0)
            {
                return;
            }      
            if(jobInfo != null)
            {
                // Progress counts units, not documents: three units give MaxProgress 3.
                jobInfo.MaxProgress = unitsToHandle.Count;
                jobInfo.CurrentProgress = 0;
                jobInfo.LogInfoLocalized(ExceptionMessageSources.Activator, "UnificationUnitHandler.UnificationStart");
            }
            foreach (var item in unitsToHandle)
            {
                if(item != null)
                {
                    try
                    {
                        if (jobInfo != null)
                        {                          
                            jobInfo.LogInfoLocalized(ExceptionMessageSources.Activator, "UnificationUnitHandler.DocUnificationStart", item.DocumentName);
                        }
                        item.UniteExports(jobInfo);
                        Thread.Sleep(1500);
                        if (jobInfo != null)
                        {
                            // Only reached on success, so a failed unit leaves CurrentProgress
                            // below MaxProgress.
                            jobInfo.CurrentProgress += 1;
                        }
                    }
                    catch (Exception)
                    {                        
                        if (jobInfo != null)
                        {
                            jobInfo.LogWarningLocalized(ExceptionMessageSources.Activator, "UnificationUnitHandler.DocUnificationFailed");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the target path of the first registered unit holding that id, or null when no
        /// unit holds it.
        /// </summary>
        public string GetFinalExportPath(Guid docId)
        {
            foreach (var item in unitsToHandle)
            {
                if(item.ContainsDocumentId(docId))
                {
                    return item.TargetFilePath;
                }
            }
            return null;
        }
    }
}
