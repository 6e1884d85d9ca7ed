/*
 * Three report states: calculated, never calculated, or various times.
 */
namespace RentaZo.Project.LogicAndData.POVReports
{
    public enum ReportStatus
    {
        Calculated,
        NeverCalculated,
        VariousTimes
    }
}
