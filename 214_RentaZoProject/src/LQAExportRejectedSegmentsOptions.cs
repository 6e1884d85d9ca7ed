using RentaZo.Project;

namespace RentaZo.Project
{
    /// <summary>
    /// Holds user preferences when exporting rejected segments after an LQA job.
    /// </summary>
    public class LQAExportRejectedSegmentsOptions
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LQAExportRejectedSegmentsOptions()
        {
            // SerializeResult is the only option given a non-default start value; the others keep
            // their enum defaults.
            SerializeResult = true;
        }

        public Scope ActualScope;
        public ExportReportMode ActualExportMode;
        public ExportReportFormat ActualExportFormat;
        public bool SerializeResult;
    }
}
