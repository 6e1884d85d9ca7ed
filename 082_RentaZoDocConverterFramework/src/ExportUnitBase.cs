/*
 * Groups one or more translation documents that export to a shared target path, and runs optional
 * post-processing scripts afterwards. Derived classes add documents through the protected content
 * list. The first document supplies DocumentName and the DocumentInfo exposed through
 * IExportPathProvider, so both need at least one document. FinalizeExport only runs
 * post-processing here, and Dispose deletes each document's export file.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Export;
using RentaZo.DocConverterFramework.TagFiltering;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RentaZo.DocConverterFramework {
  public abstract class ExportUnitBase : IDisposable, IExportPathProvider {

    protected string targetFilePath;

    /// <summary>
    /// One custom script bound to a wildcard file pattern; ActionId identifies it to the executing
    /// service, and ScriptName appears in warnings and errors.
    /// </summary>
    public class PostProcessAction
    {
      public readonly string MatchedFiles;
      public readonly Guid ActionId;
      public readonly string ScriptName;

      public PostProcessAction(string matchedFiles, Guid actionId, string scriptName)
      {
        MatchedFiles = matchedFiles;
        ActionId = actionId;
        ScriptName = scriptName;
      }

      public bool IsFileMatch(string targetFile)
      {
        return global::Bridarix.Utils.Utils.WildcardHelper.StringMatchesWildcardPattern(targetFile, MatchedFiles);
      }
    }

    public IEnumerable<Document> Content { get { return content; } }
    protected readonly List<Document> content = new List<Document>();

    public virtual string TargetFilePath {
      get { return targetFilePath; }
      set { targetFilePath = value; }
    }

    public IEnumerable<PostProcessAction> PostProcessActions {
      get { return postProcessActions; }
    }
    protected readonly List<PostProcessAction> postProcessActions = new List<PostProcessAction>();

    /// <summary>
    /// A null postProcessActions is treated as none; otherwise the sequence is copied into this
    /// unit's own list.
    /// </summary>
    protected ExportUnitBase(string targetPath, IEnumerable<PostProcessAction> postProcessActions)
    {
      targetFilePath = targetPath;

      if (postProcessActions != null)
      {
        this.postProcessActions.AddRange(postProcessActions);
      }
    }

    /// <summary>
    /// Taken from the first document only; it throws rather than returning null when the unit is
    /// empty.
    /// </summary>
    public string DocumentName {
      get {
        if (content.Count == 0) { throw new Exception("No documents added to the unit yet."); }

        return content[0].DocumentName;
      }
    }

    /// <summary>
    /// Lazily yields each document's target language code in content order, with no removal of
    /// duplicates.
    /// </summary>
    public IEnumerable<string> TargetLangs {
      get {
        foreach (Document doc in content) {
          yield return doc.LangCode;
        }
      }
    }

    /// <summary>
    /// Also true for an empty unit, since All over no documents returns true.
    /// </summary>
    public virtual bool CanBeExported {
      get { return content.All(doc => (doc.DocumentInfo.HasSkeleton)); }
    }

    public virtual bool HasSkeletonFilesPhysically {
      get { return content.All(doc => (doc.DocumentInfo.IsView || doc.DocumentInfo.StaticInfo.SkeletonFilesExistAndAreAvailableInProject)); }
    }



    public virtual int ProgressCost {
      get { return content.Count; }
    }

    public virtual IEnumerable<Document> ContentInDesiredOrderOfExport()
    {
      return Content;
    }

    public virtual bool HasFinalizationStep {
      get {
        return false;
      }
    }

    public virtual bool HasPostProcessStep {
      get { return postProcessActions.Any(); }
    }

    public bool HasFinalizationOrPostProcess {
      get { return HasFinalizationStep || HasPostProcessStep; }
    }

    /// <summary>
    /// The base class can only run post-processing, so a subclass that claims a finalization step
    /// without overriding this throws NotSupportedException before any script runs.
    /// </summary>
    public virtual void FinalizeExport(IProgressContext jobInfo, IImportExportCustomActionExecService postProcessExecuter) {
      if (HasFinalizationStep) {
        throw new NotSupportedException("should implement in derived class");
      }
      if (HasPostProcessStep) {
        runPostProcess(jobInfo, postProcessExecuter);
      }
    }

    protected virtual void runPostProcess(IProgressContext jobInfo, IImportExportCustomActionExecService postProcessExecuter)
    {
      jobInfo.LogInfoLocalized(ExceptionMessageSources.Project, "TranslationDocExporter.ExecutingCustomCode");
      // Actions run in list order and the first failure throws, so later actions do not run.
      foreach (var postProcessAction in postProcessActions)
      {
        // An action that is not allowed is skipped with a warning instead of failing the export.
        if (postProcessExecuter.CustomCodeExecutionIsAllowed(postProcessAction.ActionId))
        {
          // The pattern is tested against the first document's ExportPath from its DocumentInfo,
          // while the script receives this unit's TargetFilePath and all target languages.
          if (postProcessAction.IsFileMatch(((IExportPathProvider)this).DocumentInfo.ExportPath))
          {
            ImportExportCustomCodeExecutionResult result = postProcessExecuter.Execute(postProcessAction.ActionId, TargetFilePath, TargetLangs);
            // A failure is reported as a timeout, then as missing output, and otherwise as a plain
            // failure, checked in that order; only the timeout case passes no exit code.
            if (!result.Success)
            {
              if (result.TimedOut)
              {
                throw new CustomCodeExecutionFailedException(postProcessAction.ScriptName, true, false, null);
              }
              else if (result.MissingOutput)
              {
                throw new CustomCodeExecutionFailedException(postProcessAction.ScriptName, false, true, result.ExitCode);
              }
              else
              {
                throw new CustomCodeExecutionFailedException(postProcessAction.ScriptName, false, false, result.ExitCode);
              }
            }
          }
        }
        else
        {
          jobInfo.LogWarningLocalized(ExceptionMessageSources.Project, "Project.Export.CustomCodeExecutionSkipped.Message", postProcessAction.ScriptName);
        }
      }
    }

    /// <summary>
    /// Deletes each document's export file if it exists; documents with no ExportPath are skipped.
    /// </summary>
    public virtual void Dispose() {
      foreach (Document doc in Content) {
        doc.DeleteExportFile();
      }
    }

    #region IExportPathProvider Members

    RentaZo.CoreStructures.DocumentInfo IExportPathProvider.DocumentInfo {
      get { return content.First().DocumentInfo; }
    }

    /// <summary>
    /// There are situations (when multiple export units are writing into the same export file), when several export
    /// units go onto the same export path.
    /// </summary>
    string IExportPathProvider.ExportPath {
      // Both interface paths map onto TargetFilePath, so setting either one redirects the whole
      // unit, and derived overrides of TargetFilePath apply here too.
      get { return TargetFilePath; }
      set { TargetFilePath = value; }
    }

    string IExportPathProvider.ExportPathForChecks {
      get { return TargetFilePath; }
      set { TargetFilePath = value; }
    }

    #endregion


    /// <summary>
    /// Lightweight reference-class containing all relevant info for the
    /// export of a single translation document.
    /// </summary>
    public class Document {
      public readonly RentaZo.CoreStructures.DocumentInfo DocumentInfo;
      public string ExportPath { get; set; }
      /// <summary>
      /// Set within the assembly to flag a document whose own export path differed from the unit's
      /// target path.
      /// </summary>
      public bool PathDifferenceWarning { get; internal set; }
      public readonly string SkeletonStorageDir;

      public string DocumentName { get { return DocumentInfo.Name; } }
      public string LangCode { get { return DocumentInfo.TargetLangCode; } }
      public Guid DocId { get { return DocumentInfo.DocumentGuid; } }

      public Document(RentaZo.CoreStructures.DocumentInfo docInfo, string skeletonDir) {
        this.DocumentInfo = docInfo;
        this.SkeletonStorageDir = skeletonDir;
      }

      public void DeleteExportFile() {
        if (ExportPath != null && File.Exists(ExportPath)) {
          global::Bridarix.Utils.IOHelper.DeleteFileRetry(ExportPath);
        }
      }
    }
  }
}
