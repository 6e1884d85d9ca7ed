/*
 * Handles the result of a report calculation job. It takes the info of the first report present in
 * the result and opens the server project at that report's ID, or shows an error box when no
 * report is present. A result of any other type is ignored.
 */
using RentaZo.Project.POVReports;
using System;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;

#nullable disable
namespace RentaZo.Project.LogicAndData.POVReports;

#nullable disable
public class SPReportResultHandler : IJobResultHandler
{
  public void HandleResult(object result, string serverUrl)
  {
    CalculateReportJobResult reportJobResult = result as CalculateReportJobResult;
    if (reportJobResult == null)
      return;
    // Reports are checked in a fixed order, analysis first and change tracking last, so when
    // several are present only the first one's info is used.
    ReportInfo reportInfo = (ReportInfo) null;
    if (reportJobResult.AnalysisReport != null)
      reportInfo = reportJobResult.AnalysisReport.Info;
    else if (reportJobResult.PostTranReport != null)
      reportInfo = reportJobResult.PostTranReport.Info;
    else if (reportJobResult.EditDistanceReport != null)
      reportInfo = reportJobResult.EditDistanceReport.Info;
    else if (reportJobResult.EditTimeReport != null)
      reportInfo = reportJobResult.EditTimeReport.Info;
    else if (reportJobResult.ReviewerChangeReport != null)
      reportInfo = reportJobResult.ReviewerChangeReport.Info;
    else if (reportJobResult.ProgressReport != null)
      reportInfo = reportJobResult.ProgressReport.Info;
    else if (reportJobResult.ChangeTrackReport != null)
      reportInfo = reportJobResult.ChangeTrackReport.Info;
    // Reached when every report is null, or when the report picked above has no info.
    if (reportInfo == null)
    {
      MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Jobs.TaskTrackerView.Error.ResultNotFound"), RentaZoResourceManager.Instance.GetString("MessageBox.Error.Caption"));
    }
    else
    {
      IClientApplication instance = ClientApplication.Instance;
      Guid id = reportInfo.ID;
      instance.OnOpenServerProject(serverUrl, reportInfo.ProjectId, null, new Guid?(id));
    }
  }
}
