/*
 * Runs a batch QA check over either the entries of a translation memory or the rows of project
 * translation documents picked by a scope, then stores or collects the errors and warnings found.
 * Run checks the scope's preconditions and hands off to doExecTM or doExecDoc. Each of these makes
 * two passes with one shared checkers dictionary: a collect pass that feeds every unit to
 * BatchProcessCollect, then a batched pass through BatchProcessSegment that yields the results. TM
 * findings go into TMErrors and TMWarnings; document findings are written back onto the rows, and
 * when codes are requested they are also recorded in RowsWithErrosAndWarnings. As the
 * IQARunController, the job lets checkers map segment GUIDs to indexes and back, and
 * isTMCheckRunning switches how that mapping works.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Project.Logic;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using RentaZo.QA;
using RentaZo.QA.Checkers;
using RentaZo.QA.QAAddins;
using static RentaZo.QA.QASegmentCheckService;
using RentaZo.QA.Telemetry;
using RentaZo.Translation;
using RentaZo.Translation.SpellingGrammar;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.NonTranslatable;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;
using Segment = RentaZo.CoreStructures.Segment;
using SubSegmentLookupInfo = RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo;

namespace RentaZo.Project.LogicAndData
{
  /// <summary>
  /// A job that performs one QA run and also answers segment lookups from checkers while that run
  /// is in progress. The outcome reaches Run through the static successful flag, and callers read
  /// it from FinishedSuccessfully.
  /// </summary>
  public class QARunJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>, IQARunController
  {
    /// <summary>
    /// Resolved from the dependency container when the object is built, and used only by
    /// SendTelemetryEvent.
    /// </summary>
    private readonly IRentazoTelemetryLogger
      telemetryLogger =
        MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
    /// <summary>
    /// Set by the constructor, then overwritten by Run with the values passed to it.
    /// </summary>
    private Scope scope;
    /// <summary>
    /// The configuration handed to QAEnvironment during a TM run; document runs use each document's
    /// own configuration instead.
    /// </summary>
    private QAConfigurations config;
    private bool includeLockedRows;
    private ProjectDocument projDoc;
    /// <summary>
    /// When true, DoJob asks Run to collect the rows whose findings carry codes 100, 101, 151, 152
    /// or 153; the flag is also reported in telemetry.
    /// </summary>
    public bool CreateView;
    
    private bool finishedSuccessfully;

    /// <summary>
    /// Together with proceedToResolveTab this controls only the listing limit in
    /// IsListingLimitReached and the telemetry event.
    /// </summary>
    private bool generateReport;
    private bool proceedToResolveTab;
    
    /// <summary>
    /// Filled during the second pass of doExecDoc and emptied by doExecAddins once it has run the
    /// addins for a document.
    /// </summary>
    private List<RentaZo.QA.QAAddins.TranslationRowToExport> rowsForAddinChecks = new List<RentaZo.QA.QAAddins.TranslationRowToExport>();
    
    /// <summary>
    /// Holds the reverse of docGuidToIndexMapping, so that GetSegmentByIndexes can turn a short
    /// document index back into a document GUID.
    /// </summary>
    private Dictionary<short, Guid> docIndexToGuidMapping = new Dictionary<short, Guid>();
    
    /// <summary>
    /// Document indexes are handed out in order of first request (0, 1, 2, …) by GetSegmentIndexes.
    /// </summary>
    private Dictionary<Guid, short> docGuidToIndexMapping = new Dictionary<Guid, short>();
    /// <summary>
    /// Maps each document GUID to a lookup from row ID to row index; the lookup is built once, on
    /// the first request for that document.
    /// </summary>
    private Dictionary<Guid, Dictionary<Guid, int>> segmentIndexes = new Dictionary<Guid, Dictionary<Guid, int>>();
    /// <summary>
    /// True only while doExecTM is running; it switches GetSegmentIndexes and GetSegmentByIndexes
    /// into TM mode.
    /// </summary>
    private bool isTMCheckRunning;
    /// <summary>
    /// Both this field and TMInfo must be set before a TM-scope Run, or Run throws.
    /// </summary>
    public ITMDirectEditHandler TMDirectEditHandler;
    public TMGlobalInfo TMInfo;
    /// <summary>
    /// When set, DoJob closes this document after the run.
    /// </summary>
    public ResolveErrorWarningDocument errorWarningDocument;
    /// <summary>
    /// Recreated at the start of each doExecTM, so these stay null until a TM run begins.
    /// </summary>
    private List<SegmentCheckDisplayInfo> tmErrors;
    private List<SegmentCheckDisplayInfo> tmWarnings;
    /// <summary>
    /// A null value means no rows are collected into RowsWithErrosAndWarnings.
    /// </summary>
    private List<int> errorsAndWarningsToCollect;
    /// <summary>
    /// Keyed by target language code. Nothing here clears it, so entries build up over repeated
    /// runs on the same instance.
    /// </summary>
    public readonly Dictionary<string, List<QARunController.ErronousRowReference>> RowsWithErrosAndWarnings = new Dictionary<string, List<QARunController.ErronousRowReference>>();

    /// <summary>
    /// Set by DoJob from the value Run returns; a cancelled or failed run gives false.
    /// </summary>
    public bool FinishedSuccessfully
    {
      get
      {
        return this.finishedSuccessfully;
      }
    }

    public List<SegmentCheckDisplayInfo> TMErrors
    {
      get
      {
        return this.tmErrors;
      }
    }

    public List<SegmentCheckDisplayInfo> TMWarnings
    {
      get
      {
        return this.tmWarnings;
      }
    }

    /// <summary>
    /// Only stores its arguments; CreateView, TMDirectEditHandler, TMInfo and errorWarningDocument
    /// are public fields that callers set separately.
    /// </summary>
    public QARunJob(ProjectDocument pDoc, Scope sc, bool includeLockedRows, bool generateReport, bool proceedToResolveTab)
    {
      this.projDoc = pDoc;
      this.scope = sc;
      this.includeLockedRows = includeLockedRows;
      this.generateReport = generateReport;
      this.proceedToResolveTab = proceedToResolveTab;
    }

    /// <summary>
    /// Called back by ScopeManager when it starts a document, so per-document progress runs from 0
    /// up to that document's segment count.
    /// </summary>
    private void docStart(TranslationDocument doc, int segmentCount, IDocumentInfo documentInfo)
    {
      this.jobInfo.MaxProgress = segmentCount;
      this.jobInfo.LogInfo(((Document) doc).Name);
      this.jobInfo.CurrentProgress = 0;
    }

    /// <summary>
    /// Called back by ScopeManager when it finishes a document. Addins run only if the addin
    /// manager reports that it can do batch checks. The segmentIndexes parameter hides the field of
    /// the same name.
    /// </summary>
    private void docEnd(TranslationDocument doc, int segmentIndexes, IDocumentInfo documentInfo)
    {
      if (!QAAddinManager.Instance.CanPerformBatchQACheck())
        return;
      this.doExecAddins(doc);
    }

    /// <summary>
    /// Removes duplicates only among the items of from, comparing with EqualsDisregardingHash, and
    /// does not compare against what to already holds. For example, from = [A, A′, B] with A′ equal
    /// to A apart from the hash gives A and B appended.
    /// </summary>
    private static void addNonDuplicates(List<SegmentCheckDisplayInfo> from, List<SegmentCheckDisplayInfo> to)
    {
      List<SegmentCheckDisplayInfo> segmentCheckDisplayInfoList = new List<SegmentCheckDisplayInfo>();
      foreach (SegmentCheckDisplayInfo segmentCheckDisplayInfo in from)
      {
        bool flag = false;
        for (int index = 0; index != segmentCheckDisplayInfoList.Count; ++index)
        {
          if (segmentCheckDisplayInfoList[index].SegmentCheckInfo.EqualsDisregardingHash(segmentCheckDisplayInfo.SegmentCheckInfo))
          {
            flag = true;
            break;
          }
        }
        if (!flag)
          segmentCheckDisplayInfoList.Add(segmentCheckDisplayInfo);
      }
      foreach (SegmentCheckDisplayInfo checkDisplayInfo in segmentCheckDisplayInfoList)
        to.Add(checkDisplayInfo);
    }

    /// <summary>
    /// Checks every TM entry stored on the client in two passes, first collecting and then
    /// processing in batches, and fills tmErrors and tmWarnings. It sets the static successful
    /// flag, which Run reads once this method returns.
    /// </summary>
    private void doExecTM()
    {
      QARunJob.successful = true;
      this.isTMCheckRunning = true;
      INonTranslationManager nonTranslationManager = (INonTranslationManager) null;
      IVeldeViklationManager veldeViklationManager = (IVeldeViklationManager) null;
      ProjectDocument currentProjectDocument = ((IClientApplication) ClientApplication.Instance).CurrentProjectDocument;
      if (currentProjectDocument != null)
      {
        // The non-translatable manager always comes from the project's first target language. The
        // other manager is used only when the TM's target language is also a target of the
        // project.
        string targetLangCode = currentProjectDocument.ProjectInfo.CoreInfo.TargetLangCodes[0];
        nonTranslationManager = currentProjectDocument.TranslationEnvironments[targetLangCode].NonTranslatableManager;
        if (currentProjectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Contains(this.TMInfo.LanguagePair.Target.LangCode))
        {
          veldeViklationManager = currentProjectDocument.TranslationEnvironments[this.TMInfo.LanguagePair.Target.LangCode].VeldeViklationManager;
        }
      }
      Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase> checkers = QAService.InitBatchOperation();
      this.jobInfo.CurrentProgress = 0;
      this.jobInfo.CurrentGlobalProgress = 0;
      this.jobInfo.LogInfo(((GlobalInfo) this.TMInfo).Name);
      // Global progress counts each entry twice, once per pass, while per-pass progress counts
      // each entry once.
      this.jobInfo.MaxGlobalProgress = this.TMDirectEditHandler.GetAllCountStoredOnClient() * 2;
      this.jobInfo.MaxProgress = this.TMDirectEditHandler.GetAllCountStoredOnClient();
      this.tmErrors = new List<SegmentCheckDisplayInfo>();
      this.tmWarnings = new List<SegmentCheckDisplayInfo>();
      // A local that only tracks the last configuration reported to telemetry; it hides the config
      // field, which is what the checks actually use.
      QAConfigurations config = (QAConfigurations) null;
      try
      {
        // The pattern store is taken only when a project is open and the TM's target language is
        // one of its targets; otherwise null is passed.
        IQANumberRecognitionPatternStore qaConfigurationManager = this.projDoc != null && this.projDoc.ProjectInfo.CoreInfo.TargetLangCodes.Contains(this.TMInfo.LanguagePair.Target.LangCode) ? (IQANumberRecognitionPatternStore) this.projDoc.TranslationEnvironments[this.TMInfo.LanguagePair.Target.LangCode].QAConfigurationManager : (IQANumberRecognitionPatternStore) null;
        int allCountStoredOnClient = this.TMDirectEditHandler.GetAllCountStoredOnClient();
        for (int index1 = 0; index1 < allCountStoredOnClient; ++index1)
        {
          IQueryWindowItem queryWindowItem = (IQueryWindowItem) TMDirectEditHelper.ReadTMEntry(this.TMDirectEditHandler, index1, true, false);
          // Packs the entry into a GUID: the loop index becomes the first int, and Key's high and
          // low 16 bits become the two shorts. For example, index 7 and Key 0x00030005 give
          // Guid(7, 3, 5, zeros). GetSegmentIndexes and the key decoding below rely on this
          // layout.
          Guid rowId = new Guid(index1, (short) (queryWindowItem.Key >> 16), (short) (queryWindowItem.Key & (int) ushort.MaxValue), new byte[8]);
          CheckableUnit unit = new CheckableUnit(queryWindowItem.Entry.SourceSegment, queryWindowItem.Entry.TargetSegment,
            (ReadOnlyCollection<Comment>) null, -1, rowId, (SubSegmentLookupInfo[]) null, TagDefinition.CreateEmpty(), index1, CheckableUnit.UnitSources.TM, (Segment) null, (Segment) null, (string) null);
          QAEnvironment qaEnvironment = new QAEnvironment(this.TMInfo.LanguagePair, this.config, nonTranslationManager, veldeViklationManager, (ITermbaseForQAProvider) null, (IProjectFuzzyLookupProvider) null, (IQARunController) this, (System.Lazy<ISpellingGrammarForQAProvider>) null, qaConfigurationManager);
          QAConfigurations newConfig = this.config;
          // An event is sent only when the configuration differs from the previous one. Because
          // this.config does not change inside the loop, at most the first entry can trigger it.
          config = this.SendTelemetryEvent(config, newConfig);
          // The collect phase lets the two-phase checkers gather information across every entry
          // before any entry gets results in the second pass.
          QAService.BatchProcessCollect(unit, Guid.Empty, qaEnvironment, checkers);
          ++this.jobInfo.CurrentGlobalProgress;
          ++this.jobInfo.CurrentProgress;
          if (this.jobInfo.IsCancelled)
            break;
        }
        // A cancellation during collection ends the run here, and the finally block then marks it
        // unsuccessful.
        if (this.jobInfo.IsCancelled)
          return;
        int num = AppConfigData.BatchSize;
        this.jobInfo.CurrentProgress = 0;
        this.jobInfo.CurrentGlobalProgress = 0;
        // Moves the TM read window back to the start before entries are read again for the second
        // pass.
        this.TMDirectEditHandler.QueryWindowBeginIndex = 0;
        // Only the second pass hands this termbase lookup provider to QAEnvironment; it is
        // disposed when the pass ends.
        using (QATBLookupProvider qatbLookupProvider = new QATBLookupProvider())
        {
          List<CheckableUnit> checkableUnitList = new List<CheckableUnit>(num);
          for (int index1 = 0; index1 < allCountStoredOnClient; ++index1)
          {
            IQueryWindowItem queryWindowItem = (IQueryWindowItem) TMDirectEditHelper.ReadTMEntry(this.TMDirectEditHandler, index1, true, true);
            Guid rowId = new Guid(index1, (short) (queryWindowItem.Key >> 16), (short) (queryWindowItem.Key & (int) ushort.MaxValue), new byte[8]);
            checkableUnitList.Add(new CheckableUnit(queryWindowItem.Entry.SourceSegment, queryWindowItem.Entry.TargetSegment, (ReadOnlyCollection<Comment>) null, -1, rowId, (SubSegmentLookupInfo[]) null, TagDefinition.CreateEmpty(), index1, CheckableUnit.UnitSources.TM, (Segment) null, (Segment) null, (string) null));
            // A batch is flushed when it is full or at the last entry. With a batch size of 100
            // and 250 entries, flushes happen at indexes 99, 199 and 249, with sizes 100, 100 and
            // 50.
            if (checkableUnitList.Count >= num || index1 == this.TMDirectEditHandler.GetAllCountStoredOnClient() - 1)
            {
              QAEnvironment qaEnvironment = new QAEnvironment(this.TMInfo.LanguagePair, this.config, nonTranslationManager, veldeViklationManager, (ITermbaseForQAProvider) qatbLookupProvider, (IProjectFuzzyLookupProvider) null, (IQARunController) this, (System.Lazy<ISpellingGrammarForQAProvider>) null, qaConfigurationManager);
              // Starts as an empty array so that when a RegexMatchException is logged the batch
              // adds no findings and the loop goes on.
              QASegmentInfoProvider.BatchProcessResult[] batchProcessResultArray = new QASegmentInfoProvider.BatchProcessResult[0];
              try
              {
                batchProcessResultArray = QAService.BatchProcessSegment(checkableUnitList.ToArray(), Guid.Empty, qaEnvironment, checkers);
              }
              catch (RegexMatchException ex)
              {
                this.jobInfo.LogError(ex.Message);
              }
              foreach (QASegmentInfoProvider.BatchProcessResult processResult in batchProcessResultArray)
              {
                List<SegmentCheckDisplayInfo> from1 = new List<SegmentCheckDisplayInfo>();
                List<SegmentCheckDisplayInfo> from2 = new List<SegmentCheckDisplayInfo>();
                byte[] byteArray = processResult.Unit.RowId.ToByteArray();
                // Rebuilds the TM key from GUID bytes 4 to 7, which hold the two shorts in
                // little-endian order. For Key 0x00030005 the bytes are 03 00 05 00, giving
                // (3<<16)+5 = 0x30005.
                int entryKey = (Convert.ToInt32(byteArray[4]) << 16) + (Convert.ToInt32(byteArray[5]) << 24) + Convert.ToInt32(byteArray[6]) + (Convert.ToInt32(byteArray[7]) << 8);
                foreach (SegmentCheckInfo segmentCheckInfo in processResult.Warnings)
                  from1.Add(new SegmentCheckDisplayInfo(segmentCheckInfo, processResult.Unit.RowId, ((GlobalInfo) this.TMInfo).Name, (string) null, ((GlobalInfo) this.TMInfo).Guid, entryKey, SegmentCheckDisplayInfo.SegmentCheckType.Warning, false));
                foreach (SegmentCheckInfo segmentCheckInfo in processResult.Errors)
                  from2.Add(new SegmentCheckDisplayInfo(segmentCheckInfo, processResult.Unit.RowId, ((GlobalInfo) this.TMInfo).Name, (string) null, ((GlobalInfo) this.TMInfo).Guid, entryKey, SegmentCheckDisplayInfo.SegmentCheckType.Error, false));
                // Duplicates are removed only within this one result's warnings or errors, not
                // across earlier results.
                QARunJob.addNonDuplicates(from1, this.tmWarnings);
                QARunJob.addNonDuplicates(from2, this.tmErrors);
                ++this.jobInfo.CurrentGlobalProgress;
                ++this.jobInfo.CurrentProgress;
              }
              checkableUnitList.Clear();
            }
            // Checked after every entry, not only after a flush, so stopping here drops any units
            // still waiting in an unflushed batch.
            if (this.IsListingLimitReached(this.tmErrors.Count + this.tmWarnings.Count) || this.jobInfo.IsCancelled)
              break;
          }
        }
      }
      catch
      {
        // An exception marks the run unsuccessful and is rethrown to Run, which then releases the
        // TM edit handler.
        QARunJob.successful = false;
        throw;
      }
      finally
      {
        // Clearing the flag here sends index lookups back to document mode no matter how the TM
        // check ended.
        isTMCheckRunning = false;
        if (jobInfo.IsCancelled)
          QARunJob.successful = false;
      }
    }

    /// <summary>
    /// Checks that there is something to run on, builds the list of codes to collect from
    /// CreateView, runs the check, and closes the resolve document if one is set. A missing
    /// document only logs an error, while a bad scope or session throws.
    /// </summary>
    public override void DoJob()
    {
      if (this.scope == Scope.Project && (this.projDoc == null || this.projDoc.TranslationInfos.Count == 0))
      {
        string qaString1 = RentaZoResourceManager.Instance.GetQAString("RunQA.NoDocumentFound.Caption", (CultureInfo) null);
        string qaString2 = RentaZoResourceManager.Instance.GetQAString("RunQA.NoDocumentFound.Text", (CultureInfo) null);
        this.jobInfo.LogError(qaString2);
      }
      else
      {
        // For selected-language runs, a current target language with no matching document info
        // counts as having no documents.
        if (this.scope == Scope.ProjectForSelectedLanguages && (this.projDoc == null || this.projDoc.TranslationInfos.Count == 0 || (this.projDoc.CurrentTargetLang != null && this.projDoc.TranslationInfos.FirstOrDefault<ProjectTranslationDocumentInfo>((Func<ProjectTranslationDocumentInfo, bool>) (i => i.TargetLangCode == this.projDoc.CurrentTargetLang.LangCode)) == null)))
        {
          string qaString1 = RentaZoResourceManager.Instance.GetQAString("RunQA.NoDocumentFound.Caption", (CultureInfo) null);
          string qaString2 = RentaZoResourceManager.Instance.GetQAString("RunQA.NoDocumentFound.Text", (CultureInfo) null);
          this.jobInfo.LogError(qaString2);
        }
        else
        {
          // The document, selection and from-cursor scopes need the active window to be a
          // translation document.
          if (!(((IAppModel) ClientApplication.Instance).WindowManager.ActiveDocument is TranslationDocument) && (this.scope == Scope.ActiveDocument || this.scope == Scope.Selection || this.scope == Scope.FromCursor))
            throw new ArgumentException("Bad scope, no active translation document present!", nameof (scope));
          if (this.scope == Scope.TM && TMDirectEditHandler == null)
            throw new ApplicationException("TM direct edit session is invalid!");
          if (this.scope != Scope.TM && this.projDoc == null)
            throw new ArgumentException("This check can only be performed when project is openned!", nameof (scope));
          // Only a TM run gets a configuration here. For other scopes null is passed, and
          // doExecDoc reads each document's configuration itself.
          QAConfigurations config = (QAConfigurations) null;
          if (this.scope == Scope.TM)
            config = QARunController.GetQAConfigForTM(this.projDoc, this.TMInfo.LanguagePair.Target);
          List<int> errorsAndWarningsToCollect = new List<int>();
          if (CreateView)
          {
            errorsAndWarningsToCollect.AddRange(new List<int>()
            {
              100,
              101,
              151,
              152,
              153

            });
          }
          else
          {
            errorsAndWarningsToCollect = null;
          }
          // Run gives false if the run was cancelled or unsuccessful.
          finishedSuccessfully = this.Run(this.scope, config, this.includeLockedRows, errorsAndWarningsToCollect);
          if (errorWarningDocument == null)
            return;
          errorWarningDocument.OnCloseDocument();
        }
      }
    }

    /// <summary>
    /// Can be called directly, without DoJob. It overwrites the job's scope, config, locked-row
    /// flag and code list, checks preconditions again, and dispatches by scope. The return value is
    /// true only if the run was not cancelled and the static successful flag is set.
    /// </summary>
    public bool Run(Scope sc, QAConfigurations config, bool includeLockedRows, List<int> errorsAndWarningsToCollect)
    {
      this.scope = sc;
      this.config = config;
      this.includeLockedRows = includeLockedRows;
      this.errorsAndWarningsToCollect = errorsAndWarningsToCollect;
      string runningBatchCheckText = RentaZoResourceManager.Instance.GetString("SegmentInfoProviderService.RunningBatchCheck");
      if (this.scope == Scope.ActiveDocument || this.scope == Scope.Selection || this.scope == Scope.FromCursor)
      {
        if (!(((IAppModel) ClientApplication.Instance).WindowManager.ActiveDocument is TranslationDocument))
          throw new ArgumentException("Document/selection/from cursor scope checking can only be performed on active translation document!", nameof (scope));
      }
      if (this.scope != Scope.TM && ((IClientApplication) ClientApplication.Instance).CurrentProjectDocument == null)
        throw new ArgumentException("Checking can only be performed when project is openned!", nameof (scope));
      if (this.scope == Scope.TM)
      {
        if (this.TMDirectEditHandler == null || this.TMInfo == null)
          throw new ArgumentException("TM check can only be performed if TM edit handler and TM project infos are initialized and set up!", nameof (scope));
      }
      // After an exception or an unsuccessful TM run, the TM direct edit handler is released.
      // After a successful run it is left initialized.
      if (this.scope == Scope.TM)
      {
        try
        {
          this.doExecTM();
        }
        catch
        {
          TMDirectEditHelper.UnInitTMDirectEditHandler(this.TMInfo, this.TMDirectEditHandler);
          throw;
        }
        if (!QARunJob.successful)
          TMDirectEditHelper.UnInitTMDirectEditHandler(this.TMInfo, this.TMDirectEditHandler);
      }
      else
        this.doExecDoc();
      // Reports the failure in the job log as well as through the return value.
      if (!QARunJob.successful)
        this.jobInfo.LogError(RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.BatchUnsuccessful", (CultureInfo) null));
      return !this.jobInfo.IsCancelled && QARunJob.successful;
    }

    /// <summary>
    /// Checks document rows in scope in two passes: a collect pass over single rows, then a batched
    /// pass that writes findings onto the rows and queues them for addins. It sets the static
    /// successful flag for Run.
    /// </summary>
    private void doExecDoc()
    {
      ProjectDocument currentProjectDocument = ClientApplication.Instance.CurrentProjectDocument;
      if (currentProjectDocument == null)
        return;
      QAConfigurations lastConfig = (QAConfigurations) null;
      // Starts as false so that a cancelled first pass leaves the run marked unsuccessful; the
      // last line sets it from the cancellation state.
      QARunJob.successful = false;
      int num1 = AppConfigData.BatchSize;
      int count = 0;
      // Passes docStart and docEnd so that ScopeManager reports document boundaries back to this
      // job.
      ScopeManagerOptions options = new ScopeManagerOptions(new ScopeManager.TranslationDocumentProcessingDelegate(this.docStart), new ScopeManager.TranslationDocumentProcessingDelegate(this.docEnd), currentProjectDocument, (List<string>) null, true, this.includeLockedRows);
      using (ScopeManager scopeManager = new ScopeManager(this.scope, options, false))
      {
        using (ProjectFuzzyLookupProvider lookupProvider = new ProjectFuzzyLookupProvider())
        {
          using (QATBLookupProvider tbLookupProvider = new QATBLookupProvider())
          {
            scopeManager.SuppressUndo(false);
            // Two passes over the same rows, so global progress is twice the number of segments in
            // scope.
            this.jobInfo.MaxGlobalProgress = scopeManager.NumberOfSegmentsInScope * 2;
            this.jobInfo.CurrentGlobalProgress = 0;
            this.jobInfo.CurrentProgress = 0;
            Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase> checkers = QAService.InitBatchOperation();
            HashSet<Guid> problematicLockedDocumentIdsFound = new HashSet<Guid>();
            foreach (ScopeManager.ScopeItem scopeItem in scopeManager)
            {
              ++this.jobInfo.CurrentProgress;
              ++this.jobInfo.CurrentGlobalProgress;
              // When locked rows are a problem, any locked row the user does not manage as project
              // manager is skipped here.
              if (areProblematicLockedRowsIncludedInCheck(currentProjectDocument) && scopeItem.Decoration.Locked && currentProjectDocument.GetDocumentAssignmentRole(scopeItem.DocumentInfo.DocumentGuid, false, new int?(scopeItem.RowIndex)) != DocumentAssignmentRoles.ProjectManager)
              {
                // HashSet.Add returns false for a GUID already seen, so the skipped-locked-rows
                // warning is logged at most once per document.
                if (problematicLockedDocumentIdsFound.Add(scopeItem.DocumentInfo.DocumentGuid))
                  this.jobInfo.LogWarning(RentaZoResourceManager.Instance.GetQAString("RunQA.SkippedLockedRowsWarning.Text", (CultureInfo) null));
                if (this.jobInfo.IsCancelled)
                  break;
              }
              else if (rowShouldBeChecked(scopeItem, currentProjectDocument, scopeItem.TranslationDocument.DocumentGuid))
              {
                CheckableUnit unit = new CheckableUnit((IDocumentAccessor) scopeItem.TranslationDocument.Accessor, scopeItem.RowIndex, scopeItem.TranslationDocument.Accessor.GetTagDefinitionForRow(scopeItem.RowIndex));
                QAEnvironment qaEnv = new QAEnvironment(scopeItem.TranslationDocument.TranslationEnv.LanguagePair, scopeItem.TranslationDocument.TranslationEnv.QAConfigurationManager.Config, (INonTranslationManager) scopeItem.TranslationDocument.TranslationEnv.NonTranslatableManager, (IVeldeViklationManager) scopeItem.TranslationDocument.TranslationEnv.VeldeViklationManager, (ITermbaseForQAProvider) null, (IProjectFuzzyLookupProvider) null, (IQARunController) this, (System.Lazy<ISpellingGrammarForQAProvider>) null, (IQANumberRecognitionPatternStore) scopeItem.TranslationDocument.TranslationEnv.QAConfigurationManager);
                QAConfigurations newConfig = scopeItem.TranslationDocument.TranslationEnv.QAConfigurationManager.Config;
                // An event is sent whenever a document's configuration differs from the last one
                // reported, for example when two documents in scope have different settings.
                lastConfig = this.SendTelemetryEvent(lastConfig, newConfig);
                QAService.BatchProcessCollect(unit, scopeItem.TranslationDocument.DocumentGuid, qaEnv, checkers);
                if (this.jobInfo.IsCancelled)
                  break;
              }
            }
            if (this.jobInfo.IsCancelled)
              return;
            // Rewinds the scope manager so the second pass sees the same rows again, this time in
            // batches.
            scopeManager.Restart();
            scopeManager.SuppressUndo(false);
            foreach (ScopeManager.ScopeItemBatch items in scopeManager.GetEnumeratorForBatch(num1))
            {
              // Progress moves forward by the full batch size even when a batch is smaller or some
              // of its rows are filtered out.
              this.jobInfo.CurrentGlobalProgress += num1;
              this.jobInfo.CurrentProgress += num1;
              // Applies the same row filter as the first pass. The locked-row warning is not
              // logged again here; those rows are simply dropped.
              CheckableUnit[] checkableUnitArray = items.ScopeItems.Where<ScopeManager.ScopeItem>((Func<ScopeManager.ScopeItem, bool>) (i => this.rowShouldBeChecked(i, currentProjectDocument, items.DocumentInfo.DocumentGuid))).Select<ScopeManager.ScopeItem, CheckableUnit>((Func<ScopeManager.ScopeItem, CheckableUnit>) (i => new CheckableUnit((IDocumentAccessor) i.TranslationDocument.Accessor, i.RowIndex, i.TranslationDocument.Accessor.GetTagDefinitionForRow(i.RowIndex)))).ToArray<CheckableUnit>();
              if (((IEnumerable<CheckableUnit>) checkableUnitArray).Any<CheckableUnit>())
              {
                // Queues each checked row for the addins under its original index, so doExecAddins
                // can send them all at the end of the document.
                foreach (CheckableUnit checkableUnit in checkableUnitArray)
                  rowsForAddinChecks.Add(new RentaZo.QA.QAAddins.TranslationRowToExport(items.TranslationDocument.Accessor.GetOriginalIndex(checkableUnit.RowIndex), items.TranslationDocument.Accessor[checkableUnit.RowIndex]));
                
                // Unlike the collect pass, this environment includes the termbase provider, the
                // project fuzzy lookup and a lazily created spelling and grammar provider for the
                // batch's target language.
                QAEnvironment qaEnvironment = new QAEnvironment(items.TranslationDocument.TranslationEnv.LanguagePair, items.TranslationDocument.TranslationEnv.QAConfigurationManager.Config, (INonTranslationManager) items.TranslationDocument.TranslationEnv.NonTranslatableManager, (IVeldeViklationManager) items.TranslationDocument.TranslationEnv.VeldeViklationManager, (ITermbaseForQAProvider) tbLookupProvider, (IProjectFuzzyLookupProvider) lookupProvider, (IQARunController) this, SpellingGrammarForQAProviderCollection.Instance.LazyGetProvider(items.DocumentInfo.TargetLangCode, currentProjectDocument.IgnoreListsResources, items.TranslationDocument.TranslationEnv.NonTranslatableManager, items.TranslationDocument.TranslationEnv.QAConfigurationManager.Config.SpellingIgnoreNonTranslatables, items.TranslationDocument.TranslationEnv.SpellingMemory), (IQANumberRecognitionPatternStore) items.TranslationDocument.TranslationEnv.QAConfigurationManager);
                QASegmentInfoProvider.BatchProcessResult[] batchProcessResultArray = new QASegmentInfoProvider.BatchProcessResult[0];
                try
                {
                  batchProcessResultArray = QAService.BatchProcessSegment(checkableUnitArray, items.TranslationDocument.DocumentGuid, qaEnvironment, checkers);
                }
                catch (RegexMatchException ex)
                {
                  this.jobInfo.LogError(ex.Message);
                }
                // Each result's errors and warnings are written onto its row through the
                // accessor's SetErrors and SetWarnings.
                foreach (QASegmentInfoProvider.BatchProcessResult processResult in batchProcessResultArray)
                {
                  items.TranslationDocument.Accessor.SetErrors(processResult.Unit.RowIndex, (IEnumerable<SegmentCheckInfo>) processResult.Errors);
                  items.TranslationDocument.Accessor.SetWarnings(processResult.Unit.RowIndex, (IEnumerable<SegmentCheckInfo>) processResult.Warnings);
                  // A row is recorded when any of its error or warning codes is in the list. For
                  // example, errors with codes 100 and 7 against the CreateView list match on 100.
                  if (errorsAndWarningsToCollect != null && processResult.Errors.Union<SegmentCheckInfo>((IEnumerable<SegmentCheckInfo>) processResult.Warnings).Join<SegmentCheckInfo, int, int, int>((IEnumerable<int>) errorsAndWarningsToCollect, (Func<SegmentCheckInfo, int>) (e => e.Code), (Func<int, int>) (c => c), (Func<SegmentCheckInfo, int, int>) ((e, c) => c)).Any<int>())
                  {
                    if (!this.RowsWithErrosAndWarnings.ContainsKey(items.DocumentInfo.TargetLangCode))
                      this.RowsWithErrosAndWarnings[items.DocumentInfo.TargetLangCode] = new List<QARunController.ErronousRowReference>();
                    this.RowsWithErrosAndWarnings[items.DocumentInfo.TargetLangCode].Add(new QARunController.ErronousRowReference(items.DocumentInfo.DocumentGuid, processResult.Unit.RowIndex, items.TranslationDocument[processResult.Unit.RowIndex]));
                  }
                  // A running total of findings across all batches, used for the listing limit.
                  count += processResult.Errors.Count + processResult.Warnings.Count;
                }
                if (this.IsListingLimitReached(count))
                  break;
                if (this.jobInfo.IsCancelled)
                  break;
              }
            }
          }
        }
      }
      QARunJob.successful = !this.jobInfo.IsCancelled;
    }

    /// <summary>
    /// Sends a settings event only when the configuration differs from the previous one under the
    /// != operator. The returned value must be passed back in as previousQAConfig on the next call.
    /// </summary>
    private QAConfigurations SendTelemetryEvent(QAConfigurations previousQAConfig, QAConfigurations currentQAConfig)
    {
      if (currentQAConfig != previousQAConfig)
      {
        RunQASettingsEvent runQaSettingsEvent = new RunQASettingsEvent() { Scope = scope.ToString(), IncludeLockedRows = includeLockedRows, ProceedToResolveTab = proceedToResolveTab, IsViewCreated = CreateView, IsReportGenerated = generateReport, QASettings = currentQAConfig };
        this.telemetryLogger.TrackEvent<RunQASettingsEvent>(runQaSettingsEvent);
      }
      previousQAConfig = currentQAConfig;
      return previousQAConfig;
    }

    /// <summary>
    /// The 10,000-finding limit applies only when the run goes on to the resolve tab without a
    /// report. A count of 10001 stops the run, and 10000 does not.
    /// </summary>
    private bool IsListingLimitReached(int number)
    {
      if (this.proceedToResolveTab && !this.generateReport)
        return number > 10000;
      return false;
    }

    /// <summary>
    /// Rows that are read-only for QA runs are always excluded. When locked rows are a problem, a
    /// locked row also needs the user to hold the project manager role for that row.
    /// </summary>
    private bool rowShouldBeChecked(ScopeManager.ScopeItem i, ProjectDocument projectDoc, Guid documentGuid)
    {
      if (this.areProblematicLockedRowsIncludedInCheck(projectDoc))
        return !i.TranslationDocument.Accessor.IsReadonlyForQARuns(i.RowIndex, new ushort?()) && (!i.Decoration.Locked || projectDoc.GetDocumentAssignmentRole(documentGuid, false, new int?(i.RowIndex)) == DocumentAssignmentRoles.ProjectManager);
      return !i.TranslationDocument.Accessor.IsReadonlyForQARuns(i.RowIndex, new ushort?());
    }

    /// <summary>
    /// Locked rows count as a problem only when they are included, the project is a local copy, and
    /// the user is not project manager in the online project.
    /// </summary>
    private bool areProblematicLockedRowsIncludedInCheck(ProjectDocument projectDoc)
    {
      if (this.includeLockedRows)
        return projectDoc.IsLocalCopyProject && !projectDoc.UserIsPMInOnlineProject;
      return false;
    }

    /// <summary>
    /// Sends all queued rows to the QA addins as one exported document and merges the returned
    /// findings into the rows' existing ones. It logs each addin exception and then clears the
    /// queue.
    /// </summary>
    private void doExecAddins(TranslationDocument doc)
    {
      if (this.rowsForAddinChecks.Count == 0)
        return;
      
      DocumentToExport documentToExport = new DocumentToExport(doc.DocumentGuid, ((Document) doc).DisplayName, new LanguagePair(((Document) doc).GetSourceLanguageCode(), ((Document) doc).GetTargetLanguageCode()), doc.DocumentInfo.FilterName, doc.DocumentInfo.GetDocumentStorageDirectoryPath(this.projDoc.ProjectDirectory), doc.DocumentInfo.StaticInfo.BirthId);
      foreach (RentaZo.QA.QAAddins.TranslationRowToExport rowsForAddinCheck in this.rowsForAddinChecks)
        documentToExport.Rows.Add(rowsForAddinCheck);
      // Returning on cancellation here leaves the queued rows in rowsForAddinChecks.
      if (this.jobInfo.IsCancelled)
        return;
      QAAddinCheckResult addinCheckResult;
      try
      {
        // Progress is indeterminate while the addins run; the finally block restores it even if
        // PerformBatchQACheck throws, and then waits 300 ms.
        this.jobInfo.IndeterminateProgress = true;
        addinCheckResult = QAAddinManager.Instance.PerformBatchQACheck(documentToExport, (IProgressContext) this.jobInfo);
      }
      finally
      {
        this.jobInfo.IndeterminateProgress = false;
        Thread.Sleep(300);
      }
      foreach (KeyValuePair<Guid, List<SegmentCheckInfo>> keyValuePair in addinCheckResult.Warnings)
      {
        Guid documentRowID = keyValuePair.Key;
        List<SegmentCheckInfo> segmentCheckInfoList = keyValuePair.Value;
        // Addin results identify rows by row ID, so each one is turned into the row's current
        // index before merging.
        int currentIndex = doc.Accessor.GetCurrentIndex(documentRowID);
        // The merged list holds the addin's warnings first and then the row's existing warnings,
        // so earlier findings are kept, not replaced.
        segmentCheckInfoList.AddRange((IEnumerable<SegmentCheckInfo>) doc.Accessor.GetWarnings(currentIndex));
        doc.Accessor.SetWarnings(currentIndex, (IEnumerable<SegmentCheckInfo>) segmentCheckInfoList);
      }
      foreach (KeyValuePair<Guid, List<SegmentCheckInfo>> keyValuePair in addinCheckResult.Errors)
      {
        Guid num = keyValuePair.Key;
        List<SegmentCheckInfo> segmentCheckInfoList = keyValuePair.Value;
        int currentIndex = doc.Accessor.GetCurrentIndex(num);
        segmentCheckInfoList.AddRange((IEnumerable<SegmentCheckInfo>) doc.Accessor.GetErrors(currentIndex));
        doc.Accessor.SetErrors(currentIndex, (IEnumerable<SegmentCheckInfo>) segmentCheckInfoList);
      }
      if (addinCheckResult.Exceptions.Count > 0)
      {
        foreach (QAAddinException addinException in addinCheckResult.Exceptions)
          this.jobInfo.LogError(addinException.PluginName + " : " + addinException.Exception.ToString());
      }
      rowsForAddinChecks.Clear();
    }

    /// <summary>
    /// Turns a segment GUID into the document and segment indexes used by GetSegmentByIndexes. Both
    /// indexes are -1 when nothing is found.
    /// </summary>
    public void GetSegmentIndexes(Guid segmentId, Guid documentId, out short docIndex, out int segmentIndex)
    {
      segmentIndex = docIndex = (short) -1;
      if (this.isTMCheckRunning)
      {
        byte[] byteArray = segmentId.ToByteArray();
        // In TM mode the first four GUID bytes are read back as a little-endian int, which gives
        // the loop index stored by doExecTM. For example, index 258 has bytes 02 01 00 00, so 2 +
        // 256 = 258. The document index is always 0.
        segmentIndex = (Convert.ToInt32(byteArray[3]) << 24) + (Convert.ToInt32(byteArray[2]) << 16) + (Convert.ToInt32(byteArray[1]) << 8) + Convert.ToInt32(byteArray[0]);
        docIndex = (short) 0;
      }
      else
      {
        if (ClientApplication.Instance.CurrentProjectDocument == null)
          throw new InvalidOperationException("Can not find segment if no project is openned!");
        TranslationDocument documentOrViewById = ClientApplication.Instance.CurrentProjectDocument.GetDocumentOrViewById(documentId, false, false);
        if (documentOrViewById == null)
          throw new InvalidOperationException("Translation document should be openned to perform this action! (If function is called prom a provider during check, document is openned.)");
        if (this.docGuidToIndexMapping.ContainsKey(documentId))
        {
          docIndex = this.docGuidToIndexMapping[documentId];
        }
        else
        {
          // The first request for a document assigns the next free index and builds its row-ID map
          // from the rows as they are at that moment; later requests reuse that map.
          docIndex = (short) this.docGuidToIndexMapping.Count;
          this.docGuidToIndexMapping[documentId] = docIndex;
          this.docIndexToGuidMapping[docIndex] = documentId;
          this.segmentIndexes[documentId] = new Dictionary<Guid, int>();
          for (int index = 0; index < documentOrViewById.RowCount; ++index)
            this.segmentIndexes[documentId][documentOrViewById.Accessor[index].RowID] = index;
        }
        // A segment GUID missing from the document's map gives segmentIndex -1, not an exception.
        if (!this.segmentIndexes[documentId].TryGetValue(segmentId, out segmentIndex))
        {
          segmentIndex = -1;
        }
      }
    }

    /// <summary>
    /// Returns the source or target segment for indexes issued by GetSegmentIndexes. In TM mode the
    /// entry is read again from the direct edit handler; in document mode it comes from the
    /// document accessor at that row index.
    /// </summary>
    public Segment GetSegmentByIndexes(short docIndex, int segmentIndex, bool source)
    {
      if (this.isTMCheckRunning && (segmentIndex > this.TMDirectEditHandler.GetAllCountStoredOnClient() || segmentIndex < 0))
        throw new ArgumentException("Segment index is out of bounds.", nameof (segmentIndex));
      if (!this.isTMCheckRunning && ClientApplication.Instance.CurrentProjectDocument == null)
        throw new InvalidOperationException("Can not find segment if no project is openned!");
      if (this.isTMCheckRunning && this.TMDirectEditHandler == null)
        throw new InvalidOperationException("Can not find a TM entry if TM direct edit handler is not initialized!");
      if (this.isTMCheckRunning)
      {
        if (source)
          return TMDirectEditHelper.ReadTMEntry(this.TMDirectEditHandler, segmentIndex, true, false).Entry.SourceSegment;
        return TMDirectEditHelper.ReadTMEntry(this.TMDirectEditHandler, segmentIndex, true, false).Entry.TargetSegment;
      }
      Guid key = Guid.Empty;
      // The document index must already have been handed out by GetSegmentIndexes in this job;
      // otherwise it is treated as an unopened document.
      if (!this.docIndexToGuidMapping.TryGetValue(docIndex, out key))
        throw new InvalidOperationException("Translation document should be openned to perform this action! (If function is called prom a provider during check, document is openned.)");
      TranslationDocument documentOrViewById = ClientApplication.Instance.CurrentProjectDocument.GetDocumentOrViewById(key, false, false);
      if (documentOrViewById == null)
        throw new InvalidOperationException("Translation document should be openned to perform this action! (If function is called prom a provider during check, document is openned.)");
      if (segmentIndex > documentOrViewById.ViewRowCount || segmentIndex < 0)
        throw new ArgumentException("Segment index is out of bounds.", nameof (segmentIndex));
      if (source)
        return documentOrViewById.Accessor[segmentIndex].Source;
      return documentOrViewById.Accessor[segmentIndex].Target;
    }

    /// <summary>
    /// Static, so every instance shares it. Run reads it right after doExecTM or doExecDoc has set
    /// it.
    /// </summary>
    private static bool successful = true;
  }
}
