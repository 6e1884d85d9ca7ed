/*
 * Report settings for LQA statistics that add a settable grouping choice to the base settings.
 */
using System;
using RentaZo.Project.POVReports;
using RentaZo.Project.ProjectOperations;

namespace RentaZo.Project.Reports
{
  [Serializable]
  public class LqaStatisticsReportSettings : ReportSettings
  {
    public LqaStatisticsReportSettings(short wordCountMode, bool resultPerDocument, GroupingSelection grouping)
      : base(0, 0, false, wordCountMode, false, 0, 0, false, resultPerDocument)
    {
      this.Grouping = grouping;
    }

    public GroupingSelection Grouping { get; set; }
  }
}
