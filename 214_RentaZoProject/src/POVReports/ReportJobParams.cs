/*
 * Input of a report job: languages, documents, report types, creation method and optional
 * settings.
 */
using RentaZo.CoreStructures;
using RentaZo.Common.Project;

namespace RentaZo.Project.POVReports;
public class ReportJobParams
{
    public string? Note;
    public string[]? Languages;
    public IDocumentInfo[]? Documents;

    public ReportTypes ReportTypes;
    public ReportCreationMethod CreationMethod;

    public ReportSettings? Settings;
	public AnalysisReportSettings? AnalysisSettings;
    public PreTransFilter? ResourceFilter;
}
