using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import;

/// <summary>
/// (In no part; written from its caller, TMImportExecuter's batch import, and the batch wizard's item models.)
/// Imports the files the batch wizard lists, one after the other, each through the importer a single import uses
/// (LocalTMImporter or RemoteTMImporter over the item's parser). Where the wizard chose a new memory (one for all files,
/// or one per file), the memory is created before its first file: locally, or on the server when a server was chosen.
/// </summary>
public class TMBatchImportExecuter<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
{
    private readonly string serverUrl;
    private readonly ImportMode importMode;
    private readonly List<ImportTMFilesListItemModelBase> models;
    /// <summary>The memories this job created, by the folder (or, on a server, the name) the wizard gave them.</summary>
    private readonly Dictionary<string, TMGlobalInfo> createdTMs = new Dictionary<string, TMGlobalInfo>();

    public TMBatchImportExecuter(string serverUrl, ImportMode importMode, List<ImportTMFilesListItemModelBase> models)
    {
        this.serverUrl = serverUrl;
        this.importMode = importMode;
        this.models = models;

        base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("TM.Import.Caption");
        base.JobInfo.JobTypeId = JobTypeIds.ImportTM;
    }

    protected override void onGUIContextAttached()
    {
        (GuiContext as IGuiContextProgressForm)?.MakeProgressFormHideable();

        base.onGUIContextAttached();
    }

    public override void DoJob()
    {
        JobInfo.MaxGlobalProgress = models.Count;
        bool hadError = false;
        foreach (ImportTMFilesListItemModelBase model in models)
        {
            ProgressForOneItem progressForFile = new ProgressForOneItem(JobInfo, string.Format("{0}: ", model.Name));
            JobInfo.Subtasks.AddNewSubtask(progressForFile);
            try
            {
                TMGlobalInfo info = getTargetTM(model.TmInfo);
                TMImporterBase<IGuiContextProgressForm> importer;
                if (!info.IsLocal())
                {
                    importer = new RemoteTMImporter(info, model.Name, model.Parser);
                }
                else
                {
                    importer = new LocalTMImporter(info, model.Name, model.Parser);
                }
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importer, progressForFile);
                if (importer.JobInfo.HasWarning)
                {
                    JobInfo.HasWarning = true;
                }
            }
            catch (Exception e)
            {
                // One file that fails does not stop the others.
                hadError = true;
                progressForFile.LogError(RentaZoResourceManager.Instance.GetString("TranslationMemory.TMXImporter.Import.Text"));
                Log.WriteError("Failed to import one of the selected files (" + model.Name + ")", e);
            }
            ensureFinished(progressForFile);
            JobInfo.CurrentGlobalProgress++;
        }
        if (hadError)
        {
            JobInfo.HasWarning = true;
        }
    }

    /// <summary>
    /// The memory an item's file goes into: the selected one as it is, or a new one, created here for the first file
    /// that names it. The item's info (which its parser holds) gets the new memory's Guid.
    /// </summary>
    private TMGlobalInfo getTargetTM(TMGlobalInfo info)
    {
        if (importMode == ImportMode.ImportIntoSelected)
        {
            return info;
        }

        string key = string.IsNullOrEmpty(serverUrl) ? info.Directory : info.Name;
        if (!createdTMs.TryGetValue(key, out TMGlobalInfo created))
        {
            if (string.IsNullOrEmpty(serverUrl))
            {
                TMFunctions.CreateLocal(info);
                created = info;
            }
            else
            {
                // A server memory is created without a client-side folder.
                info.Directory = null;
                Guid guid = TMFunctions.CreateRemoteAndPublish(serverUrl, info);
                created = TMFunctions.GetInfo(serverUrl, guid);
            }
            createdTMs[key] = created;
        }
        info.Guid = created.Guid;
        return created;
    }

    private static void ensureFinished(ProgressForOneItem progressForFile)
    {
        // A zero maximum is raised to 100 so that setting current to maximum shows a full bar.
        if (progressForFile.MaxGlobalProgress == 0)
        {
            progressForFile.MaxGlobalProgress = 100;
        }
        if (progressForFile.MaxProgress == 0)
        {
            progressForFile.MaxProgress = 100;
        }
        progressForFile.CurrentGlobalProgress = progressForFile.MaxGlobalProgress;
        progressForFile.CurrentProgress = progressForFile.MaxProgress;
    }
}
