/*
 * An export unit that gathers one document per language, exports each to its own temporary file,
 * and then merges them into the single target file in FinalizeExport through the IMultiDocConfig.
 * Unification runs before any post-process scripts, and a logged warning lists the documents whose
 * own export path differed from the target.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.ExcelXmlIo;
using RentaZo.DocConverterFramework.HtmlSkeleton;
using RentaZo.DocConverterFramework.PodXml;
using RentaZo.DocConverterFramework.XmlUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.DocConverterFramework {
  public class MultilingualExportUnit : ExportUnitBase {
    private IMultiDocConfig config;

    public IMultiDocConfig Config {
      get { return config; }
      set {
        if (value == null) {
          throw new Exception("Config cannot be null");
        }

        config = value;
      }
    }

    /// <summary>
    /// Leaves config unset, so Config must be assigned before FinalizeExport merges the documents.
    /// </summary>
    public MultilingualExportUnit(string targetFilePath, IEnumerable<PostProcessAction> postProcessActions)
      : base(targetFilePath, postProcessActions) { }

    public MultilingualExportUnit(string targetFilePath, IMultiDocConfig config, IEnumerable<PostProcessAction> postProcessActions)
      : base(targetFilePath, postProcessActions) {
      if (config == null) {
        throw new Exception("Config cannot be null");
      }

      this.config = config;
    }

    /// <summary>
    /// Converts a single-document unit and keeps its target path and post-process actions; Single()
    /// throws unless that unit holds exactly one document.
    /// </summary>
    public MultilingualExportUnit(SimpleExportUnit simpleUnit, IMultiDocConfig config)
      : base(simpleUnit.TargetFilePath, simpleUnit.PostProcessActions) {
      this.config = config;
      AddDocument(
        simpleUnit.Content.Single().DocumentInfo,
        simpleUnit.Content.Single().SkeletonStorageDir,
        true
        );
    }

    public void AddDocument(RentaZo.CoreStructures.DocumentInfo docInfo, string skeletonDir, bool addWarningForPathChanged) {
      // Each document gets a fresh temporary export path, so each language's output stays separate
      // until the merge writes TargetFilePath.
      this.content.Add(new Document(docInfo, skeletonDir) {
        ExportPath = global::Bridarix.Utils.TempPathHelper.GetTempFileNameC(null),
        PathDifferenceWarning = addWarningForPathChanged && (docInfo.ExportPath != targetFilePath)
      });
    }

    #region ExportUnitBase overrides

    /// <summary>
    /// The extra unit accounts for the unification step.
    /// </summary>
    public override int ProgressCost {
      get { return content.Count + 1; }
    }

    public override bool HasFinalizationStep {
      get {
        return true;
      }
    }

    public override void FinalizeExport(IProgressContext jobInfo, IImportExportCustomActionExecService postProcessExecuter) {
      RunUnification(jobInfo);
      if (HasPostProcessStep) {
        runPostProcess(jobInfo, postProcessExecuter);
      }
    }

    #endregion

    private void RunUnification(IProgressContext jobInfo) {
      try {
        if (jobInfo != null) {
          jobInfo.LogInfoLocalized(ExceptionMessageSources.Project, "UnificationUnitHandler.DocUnificationStart", DocumentName);
        }

        // The merge warning is considered only when a progress context exists and more than one
        // document is present.
        if (jobInfo != null && Content.Count() > 1) {
          bool pathDifferenceExists = Content.Any(x => x.PathDifferenceWarning);
          if (pathDifferenceExists) {
            string langCodes = "";
            foreach (Document doc in Content) {
              if (langCodes.Length > 0) langCodes += ", ";
              langCodes += doc.DocumentName + "(" + doc.LangCode + ")";
            }

            jobInfo.LogWarningLocalized(ExceptionMessageSources.Project, "ExportUnificationUnit.ExportWasMergedMessage", langCodes, Path.GetFileName(targetFilePath));
          }
        }

        // Creates the target's folder before the config writes the merged file.
        Directory.CreateDirectory(Path.GetDirectoryName(TargetFilePath));
        config.UniteExports(TargetFilePath, content, jobInfo);
      }
      catch (Exception) {
        if (jobInfo != null) {
          jobInfo.LogWarningLocalized(ExceptionMessageSources.Project, "UnificationUnitHandler.DocUnificationFailed");
        }
        throw;
      }
    }
  }
}
