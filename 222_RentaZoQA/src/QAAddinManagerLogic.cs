/*
 * Decides which QA add-ins may run and drives their checks over a document or a single unit.
 * Enabled state is kept as per-mode disabled lists in the context's settings. For every activated,
 * enabled add-in of the requested mode, the first supported format the document can be exported to
 * is chosen. The document is exported once per format and request version into a temporary file,
 * which is copied into the checker's request stream. The response is then validated and handed to
 * the format's QAAddinResponseProcessor, which fills the shared QAAddinCheckResult. Temporary
 * exports are deleted at the end.
 */
using Bridarix.Utils;
using RentaZo.Addins.Common.Framework;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.QA.QAAddins;
using RentaZo.QAInterfaces;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.QA
{
  public class QAAddinManagerLogic
  {
    /// <summary>
    /// Supplies plugins, settings, exporters and logging; every other piece of state here is local
    /// to a call.
    /// </summary>
    private readonly IQAAddinManagerContext context;

    public QAAddinManagerLogic(IQAAddinManagerContext context)
    {
      this.context = context;
    }

    #region Public interface

    public QAAddinSettings Settings => context.Settings;

    public IEnumerable<PluginDirector> Plugins => context.Plugins;

    public void SaveSettings()
    {
      context.SaveSettings();
    }

    /// <summary>
    /// A plugin counts as enabled only if it appears in context.Plugins and its id is absent from
    /// the disabled list of the chosen mode; batch and segment-level modes use separate lists.
    /// </summary>
    public bool IsPluginEnabled(string pluginID, bool forSegmentLevelChecks)
    {
      if (!forSegmentLevelChecks)
        return context.Plugins.Any(p => p.PluginID == pluginID)
                 && !context.Settings.DisabledPlugins.Contains(pluginID);
      else
        return context.Plugins.Any(p => p.PluginID == pluginID)
                 && !context.Settings.DisabledPluginsForSegmentLevelChecks.Contains(pluginID);
    }

    public void SetPluginEnabledState(string pluginID, bool forSegmentLevelChecks, bool enabled)
    {
      // First throws InvalidOperationException for an unknown id before any settings change.
      PluginDirector pd = context.Plugins.First(p => p.PluginID == pluginID);
      if (enabled)
      {
        if (forSegmentLevelChecks)
          context.Settings.DisabledPluginsForSegmentLevelChecks.Remove(pd.PluginID);
        else
          context.Settings.DisabledPlugins.Remove(pd.PluginID);
        // Settings are persisted on every state change, not batched.
        SaveSettings();
      }
      else
      {
        if (forSegmentLevelChecks)
          context.Settings.DisabledPluginsForSegmentLevelChecks.Add(pd.PluginID);
        else
          context.Settings.DisabledPlugins.Add(pd.PluginID);
        SaveSettings();
      }
    }

    public bool CanPerformBatchQACheck()
    {
      // Requires both the global AddinQAEnabled switch and at least one plugin that supports batch
      // checks, is activated and is enabled for batch mode.
      return context.Settings.AddinQAEnabled && context.Plugins.Any(p => p.BatchQACheckSupported && ((IModule)p).IsActivated && IsPluginEnabled(p.PluginID, false));
    }

    /// <summary>
    /// Performs a QA-addin based Batch QA Check on the given Document
    /// </summary>
    /// <param name="document">the result of DocumentExporter.ExtractDocumentToExport() </param>
    /// <param name="progress"></param>
    public QAAddinCheckResult PerformBatchQACheck(DocumentToExport document, IProgressContext progress)
    {
      QAAddinCheckResult result = new QAAddinCheckResult();
      // Shared by all add-ins in this run, so add-ins asking for the same format and request
      // version reuse one exported file.
      Dictionary<string, string> exportCache = new Dictionary<string, string>();

      var plugins = context.Plugins.Where(p => p.BatchQACheckSupported &&
                                               ((IModule)p).IsActivated &&
                                               IsPluginEnabled(p.PluginID, false));

      foreach (PluginDirector addin in plugins)
      {
        progress.LogInfoLocalized(ExceptionMessageSources.UserMessage, "QAAddins.RunningAddinOnDocument", addin.FriendlyName, document.DocumentName);

        bool formatFound = false;
        string addinFormat = null;
        // The first format, in the add-in's own order, that the document can be exported to is
        // used.
        foreach (string format in addin.SupportedBatchFormats)
        {
          if (AddinFormats.CanBeExportedToFormat(document, format))
          {
            formatFound = true;
            addinFormat = format;
            break;
          }
        }

        if (!formatFound)
        {
          progress.LogInfoLocalized(ExceptionMessageSources.UserMessage, "QAAddins.NoFormatFound");
          continue;
        }

        string exportFilePath = getExportedFilePath(exportCache, addinFormat, document, addin.RequiredRequestVersion, progress);
        // A null path means the export failed and was already logged, so this add-in is skipped.
        if (exportFilePath == null)
          continue;

        
        try
        {
          executeAddinBatch(document, progress, addin, exportFilePath, addinFormat, result);
        }
        catch (Exception ex)
        {
          // A failing add-in is recorded in the result instead of thrown, so later add-ins still
          // run.
          result.Exceptions.Add(new QAAddinException(addin.FriendlyName, ex));
        }
      }

      // Cleanup once more in case fo exception
      foreach (string fileName in exportCache.Values)
      {
        try
        {
          // Each cached export is deleted; delete failures are swallowed so cleanup cannot replace
          // the result with an exception.
          IOHelper.DeleteFileRetry(fileName);
        }
        catch
        {
        }
      }

      return result;
    }

    #region Helper methods

    private void executeAddinBatch(DocumentToExport document, IProgressContext progress, PluginDirector pluginDirector,
                                   string exportFilePath, string format, QAAddinCheckResult checkResult)
    {
      // If cancelled before starting, no checker is created and nothing is added.
      if (progress.IsCancelled)
        return;

      using (IBatchQAChecker tempChecker = pluginDirector.CreateBatchQAChecker())
      {
        Stream requestStream = tempChecker.GetStreamForDocument(document.Rows.Count);

        using (FileStream fs = new FileStream(exportFilePath, FileMode.Open, FileAccess.Read))
        {
          IOHelper.CopyStreamToStream(fs, requestStream);
        }

        Stream responseStream = tempChecker.PerformCheck(requestStream, document.Rows.Count, format);

        if (progress.IsCancelled)
        {
          // When cancelled during the check, the response is still handed back through
          // FinishedProcessingAnswer, and nothing from it is added.
          tempChecker.FinishedProcessingAnswer(responseStream);
          return;
        }

        var validator = QAAddinResponseValidator.CreateValidator(format, validateReferences: false);

        // An invalid response throws ValidationException, which PerformBatchQACheck records
        // against the add-in.
        if (!validator.ValidateResponse(responseStream))
          throw validator.ValidationException;

        var processor = QAAddinResponseProcessor.GetForFormat(format);

        processor.ProcessResponse(responseStream, document, progress, context, checkResult);
        tempChecker.FinishedProcessingAnswer(responseStream);
      }
    }

    #endregion

    public bool CanPerformSegmentBySegmentQACheck()
    {
      return context.Settings.AddinQAEnabled && context.Plugins.Any(p => p.SegmentLevelQACheckSupported && ((IModule)p).IsActivated && IsPluginEnabled(p.PluginID, true));
    }

    /// <summary>
    /// Runs segment-level add-ins on one unit exported as a small document, with a silent progress
    /// context and no cancellation checks. A unit that cannot be exported gives an empty result.
    /// Add-in failures are only logged through the context, not added to result.Exceptions.
    /// </summary>
    public QAAddinCheckResult PerformSegmentQACheck(CheckableUnit unit, string sourceLanguage)
    {
      QAAddinCheckResult result = new QAAddinCheckResult();
      Dictionary<string, string> exportCache = new Dictionary<string, string>();

      var plugins = context.Plugins.Where(p => p.SegmentLevelQACheckSupported && ((IModule)p).IsActivated && IsPluginEnabled(p.PluginID, true));
      IProgressContext progress = new Common.Job.SilentProgressContext();
      DocumentToExport unitData = unit.GetAsExportableDocument(sourceLanguage);
      
      if (unitData == null)
        return result;

      foreach (PluginDirector addin in plugins)
      {
        bool formatFound = false;
        string addinFormat = null;
        foreach (string format in addin.SupportedSegmentLevelFormats)
        {
          if (AddinFormats.CanBeExportedToFormat(unitData, format))
          {
            formatFound = true;
            addinFormat = format;
            break;
          }
        }

        if (!formatFound)
          continue;

        string exportFilePath = getExportedFilePath(exportCache, addinFormat, unitData, addin.RequiredRequestVersion, progress);
        if (exportFilePath == null)
          continue;


        try
        {
          executeAddinSegmentLevel(unitData, progress, addin, exportFilePath, addinFormat, result);
        }
        catch (Exception ex)
        {
          context.LogError("QA addin segment check error", ex);
        }
      }

      // Cleanup once more in case no exception
      foreach (string fileName in exportCache.Values)
      {
        try
        {
          IOHelper.DeleteFileRetry(fileName);
        }
        catch
        {
        }
      }

      return result;
    }

    private void executeAddinSegmentLevel(DocumentToExport document, IProgressContext progress, PluginDirector pluginDirector,
                             string exportFilePath, string format, QAAddinCheckResult checkResult)
    {
      using (ISegmentLevelQAChecker tempChecker = pluginDirector.CreateSegmentLevelQAChecker())
      {
        Stream requestStream = tempChecker.GetStreamForSegment();

        using (FileStream fs = new FileStream(exportFilePath, FileMode.Open, FileAccess.Read))
        {
          IOHelper.CopyStreamToStream(fs, requestStream);
        }

        Stream responseStream = tempChecker.PerformCheck(requestStream, format);

        var validator = QAAddinResponseValidator.CreateValidator(format, validateReferences: false);

        if (!validator.ValidateResponse(responseStream))
          throw validator.ValidationException;

        var processor = QAAddinResponseProcessor.GetForFormat(format);

        processor.ProcessResponse(responseStream, document, progress, context, checkResult);
        tempChecker.FinishedProcessingAnswer(responseStream);
      }
    }

    #endregion
    #region Helper methods

    /// <summary>
    /// The cache key is the format name joined with the request version text. A failed export logs
    /// an error, warns the user, removes the temporary file and returns null without caching, so
    /// another add-in with the same key tries the export again.
    /// </summary>
    private string getExportedFilePath(Dictionary<string, string> exportCache, string format, DocumentToExport document,
                                       MqXliffRequestVersion requiredRequestVersion, IProgressContext progress)
    {
      string exportFilePath;

      if (!exportCache.TryGetValue($"{format}{requiredRequestVersion}", out exportFilePath))
      {
        exportFilePath = TempPathHelper.GetTempFileNameC();

        try
        {
          using (DocumentExporter exporter = context.CreateExporter(format, exportFilePath, document, requiredRequestVersion, progress))
          {
            exporter.Export();
          }
        }
        catch (Exception ex)
        {
          context.LogError("QA addin export error", ex);
          progress.LogWarningLocalized(ExceptionMessageSources.UserMessage, "QAAddins.ExportError", format);
          try { IOHelper.DeleteFileRetry(exportFilePath); } catch { }
          return null;
        }

        exportCache.Add($"{format}{requiredRequestVersion}", exportFilePath);
      }


      return exportFilePath;
    }
    #endregion
  }
}
