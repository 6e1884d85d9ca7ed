/*
 * Three alternative counting units: segments, words and characters.
 */
namespace RentaZo.Project.LogicAndData.POVReports
{
    public enum ReportCalculationMode
    {
        Segments,
        Words,
        Characters
    }
}
