using System.IO;

namespace RentaZo.Project.Reports;
/// <summary>
/// Represents an object that can write a report file.
/// </summary>
public interface IReportExporter
{
    /// <summary>
    /// Write the report to the given <paramref name="writer"/>.
    /// </summary>
    void Export(TextWriter writer);
}
