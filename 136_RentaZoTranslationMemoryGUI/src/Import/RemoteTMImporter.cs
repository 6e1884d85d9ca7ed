using System;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.TranslationMemory.Common;
using System.Collections.Generic;
using RentaZo.Controls.Utils;
using RentaZo.TranslationMemory.Import;
using Bridarix.Utils;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.GUI.Import;

/// <summary>
///  Class to import translation memories through a remote server
/// </summary>
public class RemoteTMImporter : TMImporterBase<IGuiContextProgressForm>
{
    /// <summary>
    /// List of entries to import. Used to pass entries from the Importing module to the Exporting module.
    /// By using it instead of a ZIP in such process, producing and consuming bottlenecks are avoided, 
    /// getting better transfer rates.
    /// </summary>
    private List<TMEntry> entries = new List<TMEntry>(ResourceExporterToZip<TMEntry>.batchSizeOfExport);

    /// <summary>
    /// Flag to handle the addition of entries to the list of entries to import.
    /// </summary>
    private int entriesAdded = 0;

    /// <summary>
    /// Handler for the zip file used to imported entries.
    /// </summary>
    private ZipOutputStream localTempZip;
    
    /// <summary>
    /// Kept from the import start event and passed to the server import, since the server applies
    /// the storage behavior, not this client.
    /// </summary>
    private TMStorageBehavior storageBehavior;

    public RemoteTMImporter(TMGlobalInfo info, string fileToImport, TranslationMemory.Import.ITMParser tmParser) : base(info, fileToImport, tmParser)
    {
        // Two extra phases: the upload to the server, then the load and import there.
        phases += 2;
    }

    //This need to be overriden because we don't control when the operations ends (the entries are reviewed and correct while the stop is signal are being serialized, parsed and sent)
    protected override void tmImporter_ImportStarted(object sender, TMStorageBehavior storageBehavior)
    {
        this.storageBehavior = storageBehavior;
    }

    protected override void tmImporter_ImportFinished(object sender)
    {
        if (entries.Count > 0)
        {
            serializeEntries();
        }
    }

    /// <summary>
    /// The entry key is set to its position in the source file, so server results can point back to
    /// the source file.
    /// </summary>
    protected override void tmImporter_EntryImported(object sender, TMEntry entry, int positionInSourceFile)
    {
        entry.Key = positionInSourceFile;
        entries.Add(entry);
        entriesAdded++;

        // The list is created with the export batch size as capacity, so a full batch is written
        // as one zip entry and the list is cleared.
        if (entries.Count >= entries.Capacity)
        {
            serializeEntries();
        }
    }

    protected override void onParserPreprocessingFinished()
    {
        if (GuiContext != null)
        {
            GuiContext.MakeProgressFormHideable();
        }
    }

    /// <summary>
    /// Function to serialize temporary the entries of the TM before send them to import.
    /// </summary>
    private void serializeEntries()
    {
        //New entry in the zip file
        localTempZip.PutNextEntry(new ZipEntry(entriesAdded.ToString()));

        //Serialization of the entries in place
        byte[] buffer = ByteBuffer.CompactSaveArrayAndGetBytes(entries, false);

        // Each zip entry is named after the running total of entries at that point, so entry names
        // grow and stay unique.
        localTempZip.Write(buffer, 0, buffer.Length);

        entries.Clear();

        return;
    }

    public override void DoJob()
    {
        JobInfo.HasNonGradualGlobalProgress = true;
        JobInfo.MaxGlobalProgress = phases;
        JobInfo.CurrentGlobalProgress = 0;

        try
        {
            var srv = RemotingObjectFactory.GetServerTranslationMemoryManager(info.Url, RemotingGuiBehavior.Silent);

            var serverJMan = ServerJobManagerFactory.GetServerJobManager(info.Url, RemotingGuiBehavior.Silent);

            //Begin uploading the zip file with the serialized TM entries
            Guid uploadJobId = JobInfo.JobId;
            string tempZipFileName;
            // The temp zip is removed at the end of this scope, so the upload must finish inside
            // it.
            using (TempPathHelper.GetTempFileForScope(out tempZipFileName))
            {
                using (var fileStream = new FileStream(tempZipFileName, FileMode.Create, FileAccess.Write))
                {
                    using (localTempZip = new ZipOutputStream(fileStream))
                    {
                        // Zip64 is turned off, so the archive uses the classic zip format.
                        localTempZip.UseZip64 = UseZip64.Off;
                        localTempZip.SetLevel(9);
                        // Parsing fires the entry events that fill localTempZip, so the stream
                        // must be open before this call and closed after it.
                        tmParser.Import();
                        localTempZip.Flush();
                        localTempZip.Finish();
                        localTempZip.Close();
                    }
                }

                // With nothing parsed, the job ends without upload or server import.
                if (entriesAdded == 0)
                {
                    return;
                }

                if (JobInfo.IsCancelled) return;

                JobInfo.CurrentGlobalProgress = phases - 2;

                JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Server, "TM.Import.RemoteTM.Step2");

                JobInfo.LogInfo(CommonProgressTexts.None);

                // The upload uses this job's id; the server import below names the same id to find
                // the uploaded zip.
                ClientUploaderDownloader.UploadFile(info.Url, uploadJobId, tempZipFileName, JobInfo);

                JobInfo.LogInfo(CommonProgressTexts.Done);

                JobInfo.CurrentProgress = 0;
                JobInfo.CurrentGlobalProgress++;
            }
            
            JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Server, "TM.Import.RemoteTM.Step3");

            Guid assureTMLoadJobId = srv.BeginAssureTMLoaded(info.Guid);

            // The memory must be loaded on the server before the import from zip is started.
            ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, info.Url, assureTMLoadJobId, false, false, false);

            Guid importJobId = srv.BeginImportFromZip(info.Guid, uploadJobId, new TMImportParams() { TMStorageBehavior = this.storageBehavior });
            // The resource use is reported as ended in the finally block, so it is cleared even if
            // the import throws.
            HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, true);
            object importResult = null;
            try
            {
                importResult = ClientJobExecuterForEmbedded.RegisterServerJobAsFinishableWithoutClient(this, info.Url, importJobId, true, false);
            }
            finally
            {
                // A cancelled job or a result of another type is not merged into ImportResult.
                if (!JobInfo.IsCancelled && importResult != null && importResult is TMImportResult)
                {
                    ImportResult.Merge((TMImportResult)importResult);
                }
                HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, false);
            }

            if (JobInfo.IsCancelled) return;    //it would be good to unload this TM from the server, but this can break job/id communication between servers

            JobInfo.CurrentGlobalProgress++;

            String parserLocalLog = tmParser.GetFinalMessage(true, null);
            JobInfo.LogInfo(parserLocalLog);
            WriteLogToFile(parserLocalLog);

            JobInfo.HasWarning = ImportResult.ErrorsWarnings.Count > 0;
        }
        catch (Exception e)
        {
            // On failure the parser log is still written, then the exception is rethrown to the
            // job runner.
            String parserLocalLog = tmParser.GetFinalMessage(false, e);
            JobInfo.LogInfo(parserLocalLog);
            WriteLogToFile(parserLocalLog);

            throw;
        }
    }

    private void WriteLogToFile(String log)
    {
        // We don't have a log file
        if (String.IsNullOrEmpty(tmParser.LogFilePath))
            return;

        // The log file is overwritten, not appended to.
        using (StreamWriter sw = new StreamWriter(tmParser.LogFilePath, false))
        {
            sw.Write(log);
        }
    }
}
