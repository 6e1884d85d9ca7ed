using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    /// <summary>
    /// What 044's older TBExporter (and its TBExporterJobState) asks of the CSV exporter beyond the built one's members
    /// (209's CSVExporter on 044's CSVExporter&lt;,&gt;; the older non-generic one of CSVExporter.2.cs is out as its repeat):
    /// the owner form, setting the export configuration after the settings dialog, and running it in the background
    /// (listed in the jobs list, resumable) or under a progress form. Written from those calls.
    /// </summary>
    public partial class CSVExporter
    {
        private Form ownerForm;

        public CSVExporter(Form owner, TBGlobalInfo globalInfo, ITBExportHandler handler)
            : this(globalInfo, null, handler)
        {
            ownerForm = owner;
        }

        public void SetExportConfig(CSVExportConfiguration exportConfig)
        {
            config = exportConfig;
        }

        /// <summary>Starts the export as a background job shown in the jobs list; the caller opens the list on it.</summary>
        public void BeginExecute()
        {
            ResumableContext = new ResumableContext(this, runAsResumable: true);
            JobInfo.UnattendedJob = true;
            ClientJobManager.Instance.RegisterLocalJob(this, true);
        }

        /// <summary>Runs the export under a progress form owned by the owner form, returning when the form closes.</summary>
        public void ExecuteWithProgressForm()
        {
            ResumableContext = new ResumableContext(this, runAsResumable: false);
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);
        }
    }
}
