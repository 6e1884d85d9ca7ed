/*
 * Turns a project's raw alerts into the view models shown in the project manager's dashboard alert
 * list. CreateViewModels drops alerts of unknown type and groups deadline-missed alerts by related
 * user name into one combined entry per user. Every other alert goes through
 * createSingleViewModel, which switches on the alert type to a builder for that type. Each builder
 * casts the alert's details to the class that matches the type and fills in a localized title and,
 * where needed, details text, item labels and affected documents. The finished list is sorted by
 * severity, highest first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Documents;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectList;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
  /// <summary>
  /// Stateless: every member is static, and each call works only on its arguments, so calls need no
  /// order.
  /// </summary>
  public class AlertItemViewModelFactory
  {
    /// <summary>
    /// A null alerts sequence gives an empty collection instead of an exception, and an empty
    /// sequence ends the same way. The descending sort is stable, so entries of equal severity keep
    /// the order they were added in: single alerts in input order, then the grouped missed-deadline
    /// entries.
    /// </summary>
    public static AlertItemViewModelCollection CreateViewModels(IEnumerable<AlertInfo> alerts, ProjectItemViewModel projectData)
    {
      if (alerts == null)
        return new AlertItemViewModelCollection();

      var result = new List<AlertsDetailsItemViewModel>();

      // Uses the default string comparer, so user names that differ only in letter case form
      // separate groups.
      var missedDeadlines = new Dictionary<string, AlertCollection>();

      foreach (var alertInfo in alerts)
      {
        // Unknown types are filtered out here, so they never reach the throwing default branch of
        // createSingleViewModel.
        if (!alertInfo.IsKnownType)
          continue;

        if (alertInfo.AlertType == AlertTypes.DeadlineMissed)
        {
          if (!missedDeadlines.ContainsKey(alertInfo.RelatedUserName))
            missedDeadlines.Add(alertInfo.RelatedUserName, new AlertCollection());

          missedDeadlines[alertInfo.RelatedUserName].Add(alertInfo);
          // Skipping ahead keeps a missed-deadline alert from also being built as a single entry,
          // which would throw in createSingleViewModel because it has no case for DeadlineMissed.
          continue;
        }

        result.Add(createSingleViewModel(alertInfo, projectData));
      }

      // Each group holds at least one alert, because a key is only added together with an alert,
      // and CreateMissedDeadlineViewModel relies on that when it calls First.
      foreach (string userName in missedDeadlines.Keys)
      {
        result.Add(CreateMissedDeadlineViewModel(missedDeadlines[userName], projectData));
      }

      return new AlertItemViewModelCollection(result.OrderByDescending(k => k.Severity));
    }

    /// <summary>
    /// Any type not listed, DeadlineMissed included, throws ArgumentException. Each builder casts
    /// the details with a hard cast, so details of a class that does not match the alert type raise
    /// InvalidCastException.
    /// </summary>
    private static AlertsDetailsItemViewModel createSingleViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      switch (alert.AlertType)
      {
        case AlertTypes.DocumentImportProblemAlert:
          return AlertItemViewModelFactory.CreateDocImportFailedViewModel(alert, projectData);
        case AlertTypes.FirstAcceptFailed:
          return AlertItemViewModelFactory.CreateFirstAcceptFailedViewModel(alert, projectData);
        case AlertTypes.ProjectNotCheckedOut:
          return AlertItemViewModelFactory.CreateProjectNotCheckedOutViewModel(alert, projectData);
        case AlertTypes.SlowProgress:
          return AlertItemViewModelFactory.CreateSlowProgressViewModel(alert, projectData);
        case AlertTypes.AutomationTMAlert:
          return CreateTMAutomationFailedViewModel(alert, projectData);
        case AlertTypes.AutomationTBAlert:
          return CreateTBAutomationFailedViewModel(alert, projectData);
        case AlertTypes.AutomationCorpusAlert:
          return CreateCorpusAutomationFailedViewModel(alert, projectData);
        case AlertTypes.AutomationDocumentAlert:
          return CreateDocAutomationFailedViewModel(alert, projectData);
        case AlertTypes.DocumentReadyForExport:
          return CreateDocumentReadyViewModel(alert, projectData);
        case AlertTypes.LTOnlinePmFunctionalityDeactivatedAlert:
          return CreateLTOnlinePmFunctionalityDeactivatedViewModel(alert, projectData);
        case AlertTypes.BackgroundTaskJobFailed:
          return CreateBackgroundJobFailedViewModel(alert, projectData);
        case AlertTypes.NewCustomerPortalProject:
          return CreateNewCustomerPortalProjectViewModel(alert, projectData);
        case AlertTypes.ExportDeliveredCustomerPortalFiles:
          return CreateExportDeliveredCustomerPortalFilesViewModel(alert, projectData);
        case AlertTypes.ContentConnectorDisconnected:
          return CreateContentConnectorDisconnectedViewModel(alert, projectData);
        case AlertTypes.DeliverToCustomerPortal:
          return CreateDeliverToCustomerPortalViewModel(alert, projectData);
        default:
          throw new ArgumentException("Invalid alert type.");
      }
    }

    private static AlertsDetailsItemViewModel CreateFirstAcceptFailedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (FirstAcceptFailedDetails) alert.GetDetails();

      // The title, the details label and the single affected document all come from one document
      // or division.
      var viewModel = new AlertsDetailsItemViewModel(alert, projectData)
      {
        Title = LocalizedStrings.FirstAcceptFailedTitle,
        Details = getDocumentOrDivisionString(details.Document),
        AffectedDocuments = new List<DocumentOrDivisionAlertSourceInfo> { details.Document }
      };

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateProjectNotCheckedOutViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (ProjectNotCheckedOutDetails) alert.GetDetails();

      // Passes the user's guid and false to the longer constructor, as the slow-progress builder
      // also does.
      var viewModel = new AlertsDetailsItemViewModel(alert, projectData, details.UserGuid, false)
      {
        Title = String.Format(LocalizedStrings.ProjectNotCheckedOutTitle, details.UserName),
        Details = String.Format(LocalizedStrings.FirstDeadline, details.FirstDeadline.ToShortDateString())
      };

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateSlowProgressViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (SlowProgressDetails) alert.GetDetails();

      var viewModel = new AlertsDetailsItemViewModel(alert, projectData, details.UserGuid, false)
      {
        Title = String.Format(LocalizedStrings.SlowProgressTitle, details.UserName),
        Details = String.Format(LocalizedStrings.Deadline + " | " + LocalizedStrings.RemainingWords, 
                                details.LastDeadline.ToShortDateString(), 
                                getRemainingWords(details)),
        AffectedDocuments = details.Documents
      };

      return viewModel;
    }

    /// <summary>
    /// Remaining words equal all words minus completed minus locked. For example, 1000 words with
    /// 600 completed and 150 locked gives 250. The result is not clamped at zero.
    /// </summary>
    private static int getRemainingWords(SlowProgressDetails details)
    {
      return
        details.SegmentStatistics.WordsAll - details.SegmentStatistics.WordsCompleted -
        details.SegmentStatistics.WordsLocked;
    }

    private static AlertsDetailsItemViewModel CreateDocImportFailedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (DocumentImportProblemAlertDetails)alert.GetDetails();

      // Built as ItemsAndDetailsViewModel so the file label can be added to Items.
      // getLocalizedImportAction throws ArgumentException for an action it does not recognise.
      var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
      {
        Title = String.Format(LocalizedStrings.DocImportFailedTitle, getLocalizedImportAction(details.ImportAction))
      };

      // Shows only the file name and the target codes joined by a comma with no space. For
      // example, a source path ending in guide.docx with targets en and de gives "guide.docx
      // (en,de)".
      viewModel.Items.Add(String.Format("{0} ({1})", Path.GetFileName(details.SourceFilePath), String.Join(",", details.TargetLangCodes.ToArray())));

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateDocumentReadyViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (DocumentReadyForExportDetails)alert.GetDetails();

      var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
                        {
                          Title = LocalizedStrings.DocReadyForExportTitle,
                          AffectedDocuments = details.Documents
                        };

      // The labels are deduplicated, so Items can hold fewer entries than AffectedDocuments.
      viewModel.Items.AddRange(getDocumentOrDivisionStrings(details.Documents));

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateDocAutomationFailedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (AutomationDocumentAlertDetails) alert.GetDetails();

      var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
                        {
                          Title = String.Format(LocalizedStrings.AutomationFailedTitle,
                                                getLocalizedActionType(details.ActionType), getLocalizedTrigger(details.TriggerType)),
                          AffectedDocuments = details.Documents
                        };

      viewModel.Items.AddRange(getDocumentOrDivisionStrings(details.Documents));

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateTMAutomationFailedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (AutomationTMAlertDetails)alert.GetDetails();

      // The TM, TB and corpus builders differ only in the details class, the count pattern and the
      // name they list. None of them sets AffectedDocuments.
      var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
      {
        Title = String.Format(LocalizedStrings.AutomationFailedTitle,
                              getLocalizedActionType(details.ActionType), getLocalizedTrigger(details.TriggerType)),
        AdditionalItemsPattern = LocalizedStrings.TranslationMemoryCount
      };

      viewModel.Items.AddRange(details.TMs.Select(tm => tm.TMName));

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateTBAutomationFailedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (AutomationTBAlertDetails)alert.GetDetails();

      var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
      {
        Title = String.Format(LocalizedStrings.AutomationFailedTitle,
                              getLocalizedActionType(details.ActionType), getLocalizedTrigger(details.TriggerType)),
        AdditionalItemsPattern = LocalizedStrings.TermBaseCount
      };

      viewModel.Items.AddRange(details.TBs.Select(tb => tb.TBName));

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateCorpusAutomationFailedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (AutomationCorpusAlertDetails)alert.GetDetails();

      var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
      {
        Title = String.Format(LocalizedStrings.AutomationFailedTitle,
                              getLocalizedActionType(details.ActionType), getLocalizedTrigger(details.TriggerType)),
        AdditionalItemsPattern = LocalizedStrings.CorpusCount
      };

      viewModel.Items.AddRange(details.Corpora.Select(c => c.CorpusName));

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateLTOnlinePmFunctionalityDeactivatedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
        var details = (LTOnlinePmFunctionalityDeactivatedAlertDetails)alert.GetDetails();

        var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
        {
            Title = String.Format(RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.LTOnlinePmFunctionalityDeactivated.Title"))
        };

        return viewModel;
    }
        

    private static AlertsDetailsItemViewModel CreateBackgroundJobFailedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
      var details = (JobFailedAlertDetails) alert.GetDetails();

      // The title combines the localized job type with the display name of whoever started the
      // job. Documents is enumerated twice: once into the affected list and once for the labels.
      var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
      {
        Title = String.Format(LocalizedStrings.BackgroundJobFailedTitle,
                              JobTypeIds.GetLocalizedJobType(details.JobTypeId),
                              JobTypeIds.GetStartedByUsernameForDisplay(details.InitiatorUser)),
        AffectedDocuments = details.Documents.ToList()
      };

      viewModel.Items.AddRange(getDocumentOrDivisionStrings(details.Documents));

      return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateNewCustomerPortalProjectViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
        var details = (NewCustomerPortalProjectDetails)alert.GetDetails();

        var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
        {
            Title = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.NewCustomerPortalProject.Title")
        };

        return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateExportDeliveredCustomerPortalFilesViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
        var details = (ExportDeliveredCustomerPortalFilesDetails)alert.GetDetails();

        var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
        {
            Title = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.ExportDeliveredCustomerPortalFiles.Title")
        };

        return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateDeliverToCustomerPortalViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
        var details = (DeliverToCustomerPortalDetails)alert.GetDetails();

        var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
        {
            Title = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.DeliverToCustomerPortal.Title")
        };

        return viewModel;
    }

    private static AlertsDetailsItemViewModel CreateContentConnectorDisconnectedViewModel(AlertInfo alert, ProjectItemViewModel projectData)
    {
        var details = (ContentConnectorDisconnectedDetails)alert.GetDetails();

        // The only builder that reads both its title and its details text directly from resources.
        var viewModel = new ItemsAndDetailsViewModel(alert, projectData)
        {
            Title = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.ContentConnectorDisconnected.Title"),
            Details = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.ContentConnectorDisconnected.Details")
        };

        return viewModel;
    }

    /// <summary>
    /// Casting an int to an enum accepts values outside the defined members, and such values are
    /// passed to LocalizedName unchanged.
    /// </summary>
    private static string getLocalizedActionType(int type)
    {
      var automatedActionType = (AutomatedActionTypes) type;
      return automatedActionType.LocalizedName();
    }

    private static string getLocalizedTrigger(int trigger)
    {
      var automatedActionTrigger = (AutomatedActionTriggers) trigger;
      return automatedActionTrigger.LocalizedName();
    }

    /// <summary>
    /// Merges every missed-deadline alert of one user into a single entry. Its severity is always
    /// Error, whatever the severities of the alerts. The guid, subvendor flag and the name in the
    /// title come from the first alert. Details shows the earliest deadline in the group.
    /// </summary>
    private static AlertsDetailsItemViewModel CreateMissedDeadlineViewModel(AlertCollection alerts, ProjectItemViewModel projectData)
    {
      var details = alerts.Select(s => (DeadlineMissedDetails) s.GetDetails()).ToList();

      var firstDetails = details.First();

      var viewModel = new ItemsAndDetailsViewModel(AlertSeverities.Error, AlertTypes.DeadlineMissed, projectData, alerts, firstDetails.UserOrSVGroupGuid, firstDetails.Subvendor)
      {
        Title = String.Format(LocalizedStrings.DeadlineMissedTitle, details[0].UserOrSVGroupName),
        Details = details.Min(a => a.Deadline).ToShortDateString()
      };

      // Each alert adds one document, and AffectedDocuments keeps every entry, duplicates
      // included, while Items holds only the distinct labels.
      var sourceInfos = details.Select(s => s.Document).ToList();

      viewModel.Items.AddRange(getDocumentOrDivisionStrings(sourceInfos));
      viewModel.AffectedDocuments = sourceInfos;

      return viewModel;
    }

    /// <summary>
    /// Maps the three known import action codes to their labels. Any other value throws
    /// ArgumentException naming the parameter "action".
    /// </summary>
    private static string getLocalizedImportAction(byte action)
    {
      if (action == DocumentImportProblemAlertDetails.ImportActions.ImportAsNew)
        return LocalizedStrings.Import;

      if (action == DocumentImportProblemAlertDetails.ImportActions.Reimport)
        return LocalizedStrings.Reimport;

      if (action == DocumentImportProblemAlertDetails.ImportActions.Update)
        return LocalizedStrings.Update;

      throw new ArgumentException("Unknown import action.", "action");
    }

    private static IEnumerable<string> getDocumentOrDivisionStrings(IEnumerable<DocumentOrDivisionAlertSourceInfo> sourceInfos)
    {
      // Distinct compares the formatted strings, so two sources with the same name, rows and
      // language collapse into one label.
      return sourceInfos.Select(s => getDocumentOrDivisionString(s)).Distinct();
    }
      
    /// <summary>
    /// Row indices are stored zero-based and shown one-based. FirstRowIndex 0 and LastRowIndex 9
    /// for document Manual in fr give "Manual [1-10] (fr)". Without a first row index the label is
    /// "Manual (fr)".
    /// </summary>
    private static string getDocumentOrDivisionString(DocumentOrDivisionAlertSourceInfo sourceInfo)
    {
      return sourceInfo.FirstRowIndex == null ? 
        String.Format("{0} ({1})", sourceInfo.DocumentName, sourceInfo.LanguageCode) : 
        String.Format("{0} [{1}-{2}] ({3})", sourceInfo.DocumentName, sourceInfo.FirstRowIndex + 1, sourceInfo.LastRowIndex + 1, sourceInfo.LanguageCode);
    }
  }
}
