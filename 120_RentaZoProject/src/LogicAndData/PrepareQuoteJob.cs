/*
 * Sends a project's statistics to the LanguageTerminal service and opens the page the service
 * returns. The constructor reserves a temporary file path, one of the SaveStatistics overloads
 * writes the statistics into it, and DoJob uploads that file through the content service and
 * reports it to the linked project with projectAnalysisFileUploaded. IsLTProjectEntryExists checks
 * the same stored project link outside the job. Like DoJob, it clears the link and saves the
 * document when the project is missing on the server, but it tells the user with a message box
 * instead of throwing.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LTService;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData
{
    class PrepareQuoteJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Temporary file path written by both SaveStatistics overloads and read by DoJob. It is
        /// fixed at construction, so every call on one instance uses the same file.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Document whose LTConnectedProjectInfo link is read, and which is cleared and saved when
        /// the linked project turns out to be missing.
        /// </summary>
        private ProjectDocument projectDocument;

        public PrepareQuoteJob(ProjectDocument projectDocument)
            : base()
        {
            this.fileName = TempPathHelper.GetTempFileNameC();
            this.projectDocument = projectDocument;
        }

        public override void DoJob()
        {
            // Sets the scale for overall progress; the steps below advance CurrentGlobalProgress
            // one at a time.
            JobInfo.MaxGlobalProgress = 5;

            // The service client is disposed at the end of the using block, including when one of
            // the catch clauses has handled an error.
            using (RentazoWSClientEx clientEx = LTServiceProvider.GetEVService(false))
            {
                try
                {
                    // Get LTProject GUID
                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PrepareQuote.JobInfo.ConnectingLT"));
                    this.JobInfo.CurrentGlobalProgress++;

                    // Login is ensured before any of the service calls that follow.
                    LTLoginManager.Instance.EnsureLoggedIn();

                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PrepareQuote.JobInfo.GettingProjectInformation"));
                    projectCreateInfo ltProjectInfo = new projectCreateInfo();
                    ltProjectInfo.description = this.projectDocument.Description;
                    ltProjectInfo.projectName = this.projectDocument.ProjectName;
                    ltProjectInfo.srcLang = this.projectDocument.SourceLangCode;
                    ltProjectInfo.targetLang = this.projectDocument.TargetLangCodes[0]; //just the first one is enough, cause we don't need the TMs etc. contentService is able to find the proper project only by project name.

                    projectInfo project = null;

                    // Without a stored link there is nothing to look up. The ApplicationException
                    // thrown here is caught by the general catch at the end of this try, not by
                    // the caller of DoJob.
                    if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                    {
                        throw new ApplicationException("LanguageTerminal project entry could not be found.");
                    }

                    Guid pjGuid = this.projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId;

                    // An empty GUID, or one the server does not know, marks the link as stale. It
                    // is cleared and the document auto-saved before throwing, so a later run fails
                    // at the null check above without calling the server again.
                    if (pjGuid == Guid.Empty || !clientEx.projectExists(pjGuid.ToString()))
                    {
                        this.projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
                        this.projectDocument.AutoSave();
                        throw new ApplicationException("LanguageTerminal project entry could not be found.");
                    }
                    else
                    {
                        project = clientEx.getProject(pjGuid.ToString());
                    }

                    // A null result from getProject is treated like a missing project: the same
                    // cleanup and the same error.
                    if (project == null)
                    {
                        this.projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
                        this.projectDocument.AutoSave();
                        throw new ApplicationException("LanguageTerminal project entry could not be found.");
                    }

                    // Stores the GUID as the server returned it. new Guid throws FormatException
                    // for a malformed string, and the general catch handles that.
                    this.projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId = new Guid(project.guid);
                    this.JobInfo.CurrentGlobalProgress++;

                    //Upload file
                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PrepareQuote.JobInfo.UploadingStatistics"));
                    this.JobInfo.CurrentGlobalProgress++;
                    var contentService = LTContentServiceProvider.GetContentService(null);
                    // Uploads the temporary file written by SaveStatistics; the returned name is
                    // used below as both the file name and the URI of the analysis record.
                    string uploadedFileName = contentService.UploadFromFile(this.fileName, JobInfo, true);

                    //Setup Analysys info and call projectAnalysisFileUploaded WS command
                    projectAnalysisFile paf = new projectAnalysisFile();
                    paf.fileName = uploadedFileName;
                    paf.projectId = project.guid;
                    paf.uri = uploadedFileName;

                    // The service returns a URL for the uploaded analysis. Process.Start hands it
                    // to the shell, which opens it with the default handler for that kind of
                    // address.
                    string url = clientEx.projectAnalysisFileUploaded(paf);
                    //Open url in browser
                    System.Diagnostics.Process.Start(url);

                    this.JobInfo.CurrentGlobalProgress++;
                }
                catch (FaultException<ProjectNotFoundException>)
                {
                    this.JobInfo.LogError(RentaZoResourceManager.Instance.GetString("PrepareQuote.JobInfo.Failed"));
                }
                catch (Exception e)
                {
                    // All other errors, including the ApplicationExceptions thrown above, are
                    // passed to the application exception handler.
                    RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(e, true);
                }
            }
        }

        /// <summary>
        /// Returns false after showing a message box when the document has no link, or when the
        /// linked project is missing on the server. In the second case the link is first cleared
        /// and the document saved to its project directory. Exceptions from projectExists are not
        /// caught here and reach the caller.
        /// </summary>
        public bool IsLTProjectEntryExists()
        {
            if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
            {
                showErrorMessage(string.Format(RentaZoResourceManager.Instance.GetString("PrepareQuote.NoLTProjectEntry"), 
                                                this.projectDocument.ProjectName));
                return false;
            }

            using (RentazoWSClientEx clientEx = LTServiceProvider.GetEVService(false))
            {
                Guid pjGuid = this.projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId;
                if (pjGuid == Guid.Empty || !clientEx.projectExists(pjGuid.ToString()))
                {
                    this.projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
                    this.projectDocument.OnSaveDocument(this.projectDocument.ProjectDirectory, false, false, false);
                    showErrorMessage(string.Format(RentaZoResourceManager.Instance.GetString("PrepareQuote.NoLTProjectEntry"),
                                                this.projectDocument.ProjectName));
                    return false;
                }
            }
            return true;
        }

        public void SaveStatistics(StatisticsResultHandler resultHandler)
        {
            // Turns on the handler's separator setting, then writes the statistics in the
            // CSV_RentaZo format to the temporary file that DoJob uploads.
            resultHandler.setSeparator(true);
            resultHandler.TransformAndSaveAsCSV(this.fileName, StatisticsResultHandler.SaveFormat.CSV_RentaZo);
        }

        public void SaveStatistics(ReportInfo reportInfo)
        {
            // Exports the report for the document's current target language into the same
            // temporary file.
            this.projectDocument.ReportController.ExportReport(reportInfo, this.projectDocument, projectDocument.CurrentTargetLangCode, this.fileName);
        }

        private void showErrorMessage(string message)
        {
            // When a main form exists it owns the box; otherwise the null-conditional gives a null
            // owner.
            System.Windows.Forms.MessageBox.Show(RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm?.AsForm(), message,
                                                                    AppDefines.AppName,
                                                                    MessageBoxButtons.OK,
                                                                    MessageBoxIcon.Exclamation);
        }
    }
}
