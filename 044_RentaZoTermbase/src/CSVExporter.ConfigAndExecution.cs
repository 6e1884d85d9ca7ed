using System.IO;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    /// <summary>
    /// What 044's older TBExporter (and its TBExporterJobState) asks of the CSV exporter beyond the built one's members
    /// (209's CSVExporter on 044's CSVExporter&lt;,&gt;; the older non-generic one of OlderCSVExporter.cs is out as its repeat):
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

        /// <summary>
        /// Written from 237's HandoffHubHandoffCreateJob (out): the configuration and the writer the export writes to (a zip
        /// entry's stream); the export flushes the given writer and leaves it open.
        /// </summary>
        public void SetExportConfig(CSVExportConfiguration exportConfig, StreamWriter writer)
        {
            config = exportConfig;
            this.writer = writer;
        }

        /// <summary>
        /// Written from 237's HandoffHubHandoffCreateJob (out), which runs the export as a local job that is not resumed after a
        /// restart: setting it gives the export a resumable context that keeps no state (true) or one that does (false).
        /// </summary>
        public bool JobIsNotResumable
        {
            get { return ResumableContext == null || ResumableContext.JobIsNotResumable; }
            set { ResumableContext = new ResumableContext(this, runAsResumable: !value); }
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

namespace RentaZo.Termbase
{
    /// <summary>
    /// Written from 237's HandoffHubHandoffCreateJob (out), which writes a termbase's CSV into a zip entry through a writer it
    /// gives the exporter: the writer is not to be closed (that would close the zip). The built export never closes a writer it
    /// is given (it closes only one it opens on the configuration's File), so the flag records what the export does anyway.
    /// </summary>
    public partial class CSVExportConfiguration
    {
        [System.Xml.Serialization.XmlIgnore]
        public bool DontCloseWriter;
    }
}
