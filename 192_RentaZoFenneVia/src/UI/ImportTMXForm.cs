/*
 * Modal progress dialog that uploads a TMX file into a memory on a background worker. Showing the
 * form starts the worker, which gzips the file into a temporary file, starts an import job and
 * then polls it every two seconds. Each report switches the bar from marquee to blocks and shows
 * the percentage. On completion, the dialog result is OK on success, Abort when an ApiException
 * was caught into ThrownException, and Cancel for any other error. The temporary file is deleted
 * in every case.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using RentaZo.FenneVia.Core;
using RentaZo.FenneVia.Core.Api;
using RentaZo.FenneVia.Core.Model;

using Bridarix.Utils;

namespace RentaZo.FenneVia.UI;

 public partial class ImportTMXForm : Form
{
    private readonly ServiceApi Api;
    private readonly Memory Memory;
    private readonly string TmxFile;

    /// <summary>
    /// Written on the worker thread and read by the caller after the dialog closes; it stays null
    /// unless a service call threw ApiException.
    /// </summary>
    public ApiException ThrownException;

    public ImportTMXForm(ServiceApi api, Memory memory, string tmxFile)
    {
        // Hooked to Shown so that work begins only once the window is visible, not during
        // construction.
        Shown += ImportTMXForm_Shown;
        Api = api;
        Memory = memory;
        TmxFile = tmxFile;

        InitializeComponent();

        lbl_Message.Text = "Import file into memory \"" + memory.Name + "\"";

        BackgroundWorker.DoWork += BackgroundWorker_DoWork;
        BackgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
        BackgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
    }

    private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            Logger.Write("Import failed, Memory=" + Memory.Id + ", Error=" + e.Error, null);
            DialogResult = DialogResult.Cancel;
        }
        else
        {
            DialogResult = ThrownException == null ? DialogResult.OK : DialogResult.Abort;
        }
        Close();
    }

    private void ImportTMXForm_Shown(object sender, EventArgs e)
    {
        BackgroundWorker.RunWorkerAsync();
    }

    private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        if (progressBar.Style == ProgressBarStyle.Marquee)
        {
            progressBar.Style = ProgressBarStyle.Blocks;
        }

        lbl_Status.Text = e.ProgressPercentage + "% complete";
        // ProgressBar.Value must lie between Minimum and Maximum (0 to 100 by default), or setting
        // it throws.
        progressBar.Value = e.ProgressPercentage;
    }

    private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        var tmxZipped = TempPathHelper.GetTempFileNameC(null);

        try
        {
            Logger.Write("Starting, Memory=" + Memory.Id + ", File=" + TmxFile, null);

            // The using blocks close the gzip stream before the upload, which writes out the
            // complete compressed data.
            using (var rawFile = File.OpenRead(TmxFile))
            using (var fileStream = File.OpenWrite(tmxZipped))
            using (var gzipStream = new GZipStream(fileStream, CompressionMode.Compress))
            {
                rawFile.CopyTo(gzipStream);
            }

            Logger.Write("Compression completed, Memory=" + Memory.Id, null);

            var job = Api.ImportIntoMemoryContent(Memory.Id, tmxZipped, true);
            BackgroundWorker.ReportProgress(job.PercentProgress);

            Logger.Write("File upload completed, Memory=" + Memory.Id, null);

            // Keeps polling until the job's Progress reaches 1; a job that never gets there keeps
            // the worker busy.
            while (job.Progress < 1)
            {
                Thread.Sleep(2000);
                job = Api.GetImportJob(job.Id);
                BackgroundWorker.ReportProgress(job.PercentProgress);
            }

            Logger.Write("Import job completed, Memory=" + Memory.Id, null);

            // wait for the service to execute the import job
            Thread.Sleep(1000);
        }
        catch (ApiException exception)
        {
            // Other exception types escape the worker and reach the completion handler as e.Error,
            // which gives a Cancel result.
            ThrownException = exception;
        }
        finally
        {
            // Runs whether the work succeeded or failed, so the compressed copy never outlives the
            // worker.
            if (File.Exists(tmxZipped))
            {
                File.Delete(tmxZipped);
            }
        }
    }
}
