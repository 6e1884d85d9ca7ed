using RentaZo.Common.Job;

namespace RentaZo.Termbase.GUI.Export
{
    /// <summary>
    /// 044's older TBExporterJobState rebuilds a MultiTerm export from its saved state as a resumable job
    /// (createJobPrototypeWithThisState returns an IResumableJob): the built MultiTerm exporter's state is its termbase
    /// and its configuration, which that job state holds. Written from that call.
    /// </summary>
    public partial class MultiTermExporter : IResumableJob
    {
        ResumableJobStateBase IResumableJob.CreateJobState()
        {
            return new RentaZo.Termbase.TBExporterJobState { TBInfo = tbInfo, MultiTermExportConfig = config };
        }

        public ResumableContext ResumableContext { get; set; }
    }
}
