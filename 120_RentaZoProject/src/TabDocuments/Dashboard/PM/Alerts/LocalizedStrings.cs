/*
 * Holds the localized texts for the dashboard alerts, each read once from the shared resource
 * manager by its key. The fields are static readonly, so each one keeps whatever GetString
 * returned when the class was first used. The factory uses them as plain labels or as format
 * patterns.
 */
using RentaZo.Common;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
  internal static class LocalizedStrings
  {
    public static readonly string DocImportFailedTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.DocumentImportFailed.Title");
    public static readonly string FirstAcceptFailedTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.FirstAcceptFailed.Title");
    public static readonly string ProjectNotCheckedOutTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.ProjectNotCheckedOut.Title");
    public static readonly string SlowProgressTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.SlowProgress.Title");
    public static readonly string DocReadyForExportTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.DocumentsReadyForExport.Title");
    public static readonly string DeadlineMissedTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.DeadlineMissed.Title");
    /// <summary>
    /// Used as a pattern with two arguments: the localized automated action type, then the
    /// localized trigger.
    /// </summary>
    public static readonly string AutomationFailedTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.AutomationFailed.Title");
    public static readonly string FirstDeadline = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.FirstDeadline.Text");
    /// <summary>
    /// Deadline and RemainingWords are joined into one pattern by the slow-progress builder, so
    /// Deadline must use {0} and RemainingWords {1}.
    /// </summary>
    public static readonly string Deadline = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.Deadline.Text");
    public static readonly string RemainingWords = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.RemainingWords.Text");
    /// <summary>
    /// The TM, TB and corpus count texts are assigned as AdditionalItemsPattern for their
    /// automation-failed entries.
    /// </summary>
    public static readonly string TranslationMemoryCount = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.TranslationMemoryCount.Text");
    public static readonly string TermBaseCount = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.TermBaseCount.Text");
    public static readonly string CorpusCount = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.CorpusCount.Text");
    /// <summary>
    /// These three labels serve getLocalizedImportAction for the document import problem title,
    /// even though their keys sit under DocExportFailed.
    /// </summary>
    public static readonly string Import = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.DocExportFailed.ImportTypes.Import");
    public static readonly string Reimport = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.DocExportFailed.ImportTypes.Reimport");
    public static readonly string Update = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.DocExportFailed.ImportTypes.Update");
    public static readonly string BackgroundJobFailedTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.BackgroundJobFailed.Title");
    public static readonly string NewCustomerPortalProjectTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Alerts.NewCustomerPortalProject.Title");
  }
}
