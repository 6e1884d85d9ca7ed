using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// An export unit that has more than one document. It cannot be exported to the target
    /// without unification of all documents of the unit.
    /// </summary>
    public class MultilingualExportUnit : ExportUnitBase
    {
        /// <summary>
        /// Null when built with the two-argument constructor until Config is set; FinalizeExport
        /// needs it.
        /// </summary>
        IMultiDocConfig config;

        /// <summary>
        /// An object that can be used to unite the exported files of this unit.
        /// </summary>
        public IMultiDocConfig Config
        {
            get { return config; }
            set
            {
                if (value == null)
                    throw new Exception("Config cannot be null");

                config = value;
            }
        }

        public MultilingualExportUnit(string targetFilePath, IEnumerable<PostProcessAction> postProcessActions) : base(targetFilePath, postProcessActions)
        {
        }

        /// <summary>
        /// Rejects a null config here, but the SimpleExportUnit constructor below does not check
        /// it.
        /// </summary>
        public MultilingualExportUnit(string targetFilePath, IMultiDocConfig config, IEnumerable<PostProcessAction> postProcessActions) : base(targetFilePath, postProcessActions)
        {
            if (config == null)
                throw new Exception("Config cannot be null");

            this.config = config;
        }

        /// <summary>
        /// Converts a single document export unit to a multilingual one, so
        /// that a DC that supports multiple files can be used to export
        /// a single document to a multilingual target. The target file name will
        /// remain the same as that of the single document unit.
        /// </summary>
        public MultilingualExportUnit(SimpleExportUnit simpleUnit, IMultiDocConfig config) : base(simpleUnit.TargetFilePath, simpleUnit.PostProcessActions)
        {
            this.config = config;
            AddDocument(simpleUnit.Content.Single().DocumentInfo, simpleUnit.Content.Single().SkeletonStorageDir, true);
        }

        public void AddDocument(DocumentInfo docInfo, string skeletonDir, bool addWarningForPathChanged)
        {
            // Each document is exported to its own temporary file, and UniteExports later merges
            // them into TargetFilePath. Two documents with paths a.xml and b.xml merged into b.xml
            // warn only for a.xml.
            content.Add(new Document(docInfo, skeletonDir) { ExportPath = TempPathHelper.GetTempFileNameC(), PathDifferenceWarning = addWarningForPathChanged && docInfo.ExportPath != TargetFilePath });
        }

        public override int ProgressCost
        {
            // Two documents cost 3: one step each plus one for the merge.
            get { return content.Count + 1; }
        }

        public override bool HasFinalizationStep
        {
            get { return true; }
        }

        /// <summary>
        /// Unification always runs before any post-process script, so scripts see the merged file.
        /// </summary>
        public override void FinalizeExport(IProgressContext jobInfo, IImportExportCustomActionExecService postProcessExecuter)
        {
            runUnification(jobInfo);

            if (HasPostProcessStep)
                runPostProcess(jobInfo, postProcessExecuter);
        }
        
        private void runUnification(IProgressContext jobInfo)
        {
            try
            {
                jobInfo?.LogInfoLocalized(ExceptionMessageSources.RentaZo, "UnificationUnitHandler.DocUnificationStart", DocumentName);
                // The merge warning is logged only when a job context exists and there are at
                // least two documents.
                if (jobInfo != null && Content.Count() > 1)
                {
                    if (Content.Any(x => x.PathDifferenceWarning))
                    {
                        string langCodes = "";
                        foreach (Document doc in Content)
                        {
                            if (langCodes.Length > 0)
                                langCodes += ", ";
                            // Builds, for example, "Doc(de), Doc(fr)" for the warning message.
                            langCodes += doc.DocumentName + "(" + doc.LangCode + ")";
                        }
                        jobInfo.LogWarningLocalized(ExceptionMessageSources.RentaZo, "ExportUnificationUnit.ExportWasMergedMessage", langCodes, Path.GetFileName(TargetFilePath));
                    }
                }

                // Creates the target folder first because UniteExports writes directly to
                // TargetFilePath.
                FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(TargetFilePath));
                config.UniteExports(TargetFilePath, content, jobInfo);
            }
            catch (Exception)
            {
                // Logs the failure, then rethrows the original exception unchanged.
                jobInfo?.LogWarningLocalized(ExceptionMessageSources.RentaZo, "UnificationUnitHandler.DocUnificationFailed", null);
                throw;
            }
        }
    }
}
