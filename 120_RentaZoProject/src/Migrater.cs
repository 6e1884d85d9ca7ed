/*
 * Checks whether term bases, translation memories, translation documents and alignment documents
 * are older than the versions the application uses, asks the user for consent, and runs a
 * background conversion with a progress window. The two public entry points,
 * CorrectVersionsForApplication and CorrectVersionsForProject, collect what needs converting and
 * build a private Migrater through asyncConvert. asyncConvert stores the lists via addTBTM and,
 * for projects, addTDAD, then asyncConvertStart runs convert in the background and waits for the
 * progress form to close. Errors written during the run clear the shared success flag, which
 * together with cancellation decides the returned result. MigraterLogEntry records one memory or
 * term base as a localized text block, and createLog writes such entries to a numbered file on the
 * desktop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Project;

using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record, as the newer Migration.Migrater names it
namespace RentaZo.Project.Legacy
{
    public partial class Migrater : AsyncProcessingBase
    {
        /// <summary>
        /// Resources to convert, filled by addTBTM before the background run starts.
        /// </summary>
        List<TBGlobalInfo> tbinfos = null;
        List<TMGlobalInfo> tminfos = null;
        /// <summary>
        /// These stay null unless addTDAD is also called, which only the project overload of
        /// asyncConvert does.
        /// </summary>
        List<TranslationDocInfo> tdinfos = null;
        List<AlignmentDocInfo> adinfos = null;
        ProjectInfo projectInfo = null;
        string projectDirectory = null;

        /// <summary>
        /// Starts true and is cleared only by writeError; asyncConvertStart reports success only if
        /// it is still true and the run was not cancelled.
        /// </summary>
        bool success = true;
        #region Init & Cleanup...
        /// <summary>
        /// Private, so instances are created only through the asyncConvert overloads, which fill
        /// the resource lists before the run.
        /// </summary>
        private Migrater(Form owner) : base(owner)
        {
            simpleProgressMode = false;
        }

        ~Migrater()
        {
            GC.SuppressFinalize(this);
        }

        private void addTBTM(List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos)
        {
            this.tbinfos = tbinfos;
            this.tminfos = tminfos;
        }

        private void addTDAD(List<TranslationDocInfo> tdinfos, List<AlignmentDocInfo> adinfos, ProjectInfo projectInfo, string projectDirectory)
        {
            this.tdinfos = tdinfos;
            this.adinfos = adinfos;
            this.projectInfo = projectInfo;
            this.projectDirectory = projectDirectory;

        }

        #endregion
        #region Displaying Progress and Erors...
        /// <summary>
        /// Sets the local progress.
        /// </summary>
        protected void setProgress(int newProgress)
        {
            // Passes the current GlobalProgress back unchanged, so only the local value moves.
            setBothProgresses(newProgress, GlobalProgress, false);
        }

        /// <summary>
        /// Increments progress by one percent.
        /// </summary>
        protected void stepProgress()
        {
            stepProgress(false);
        }

        /// <summary>
        /// Replaces the form's last line with the text in red, then appends an empty line so the
        /// next message gets its own line; the success flag is cleared only when a progress form
        /// exists.
        /// </summary>
        private void writeError(string text)
        {
            if (progressForm != null)
            {
                progressForm.SafeSetLastLineText(text, Color.Red);
                progressForm.SafeAppendLine("");
                success = false;
            }
        }

        /// <summary>
        /// Same layout as writeError but in blue; a warning only raises warningCount and leaves the
        /// success flag alone.
        /// </summary>
        private void writeWarning(string text)
        {
            if (progressForm != null)
            {
                progressForm.SafeSetLastLineText(text, Color.Blue);
                progressForm.SafeAppendLine("");
                ++warningCount;
            }
        }

        /// <summary>
        /// Same layout in the default colour, with no effect on the success flag or the counters.
        /// </summary>
        private void writeStatus(string text)
        {
            if (progressForm != null)
            {
                progressForm.SafeSetLastLineText(text);
                progressForm.SafeAppendLine("");
            }
        }
        #endregion
        #region Writing log file...
        #region createLog
        /// <summary>
        /// Writes each entry's ToString text followed by two blank lines to a text file on the
        /// desktop, choosing a name that no listed .txt file there uses, and then launches the
        /// finished file.
        /// </summary>
        private void createLog(List<MigraterLogEntry> log)
        {
            DirectoryInfo desktopDi = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            // The listing is taken once, so files created on the desktop after this point are not
            // seen by the name search below.
            FileInfo[] fis = desktopDi.GetFiles("*.txt");

            // Localized base name; with base L, if L.txt exists the loop tries L (1).txt, then L
            // (2).txt, and so on until no listed file matches.
            string logFileName = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.LogName") + ".txt";
            bool bSpike = false;
            int wrgcnt = 1;
            do
            {
                bSpike = false;
                // Names are compared with an exact, case-sensitive string match.
                for(int i = 0;i < fis.Length;i++)
                    if (fis[i].Name == logFileName)
                    {
                        bSpike = true;
                        break;
                    }

                if (bSpike)
                {
                    // wrgcnt starts at 1 and increases after each clash, so each retry uses the
                    // next number.
                    logFileName = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.LogName") + " (" + wrgcnt.ToString() +  ").txt";
                    ++wrgcnt;
                }
            } while(bSpike);


            // false means overwrite rather than append, though the name chosen above matches no
            // listed file.
            StreamWriter logSw = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + logFileName, false);

            // ToString throws while an entry's result is still none, so every entry must have its
            // result set before the log is written.
            for (int i = 0; i < log.Count; i++)
            {
                logSw.WriteLine(log[i].ToString());
                logSw.WriteLine();
                logSw.WriteLine();
            }
            logSw.Close();

            // Launches the written log file as the process target once it is closed.
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + logFileName);
            System.Diagnostics.Process prc = new System.Diagnostics.Process();
            prc.StartInfo = psi;
            prc.Start();
        }
        #endregion
        #endregion
        #region Converting resources...
        /// <summary>
        /// Conversion for application-wide memories and term bases only; the document lists and the
        /// project record stay null.
        /// </summary>
        private static bool asyncConvert(Form owner, List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos)
        {
            Migrater m = new Migrater(owner);
            m.addTBTM(tbinfos, tminfos);
            return asyncConvertStart(m, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migration.ProgressForm.CaptionTBTM"));
        }

        /// <summary>
        /// Project conversion; also stores the document lists, the project record and its directory
        /// before the run.
        /// </summary>
        private static bool asyncConvert(Form owner, List<TBGlobalInfo> tbinfos, List<TMGlobalInfo> tminfos, List<TranslationDocInfo> tdinfos, List<AlignmentDocInfo> adinfos, ProjectInfo projectInfo, string projectDirectory)
        {
            Migrater m = new Migrater(owner);
            m.addTBTM(tbinfos, tminfos);
            m.addTDAD(tdinfos, adinfos, projectInfo, projectDirectory);

            return asyncConvertStart(m, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migration.ProgressForm.CaptionProject"));
        }

        /// <summary>
        /// Blocks the caller: convert runs in the background behind a progress form, and the method
        /// returns only after that form is closed.
        /// </summary>
        private static bool asyncConvertStart(Migrater m, string caption)
        {
            m.execInBackgroundWithProgress(m.convert, caption);
            m.waitForClosingProgressForm();
            // False if any error was written during the run or the user cancelled.
            return (m.success && (!m.cancelled));
        }
        #endregion
        #region CorrectVersionsForApplication...
        /// <summary>
        /// Returns true at once when nothing needs converting, false when the user declines,
        /// otherwise the result of the background conversion.
        /// </summary>
        public static bool CorrectVersionsForApplication(Form owner)
        {
            bool bNeedCreating = false;
            List<TBGlobalInfo> tbinfos = new List<TBGlobalInfo>();
            TBGlobalInfoCollection tbginfos = TBFunctions.Registry.GetLocalInfos();
            foreach (TBGlobalInfo info in tbginfos)
            {
                // Offline term bases are never queued; Local and Remote ones are queued when their
                // recorded version is below the current one.
                if (info.TBType == TBType.Offline) continue;
                else
                {
                    // Only lower versions are collected here; a newer term base is left alone.
                    if (info.Version < TBGlobalInfo.CurrentVersion)
                    {
                        tbinfos.Add(info);
                        bNeedCreating = true;
                    }
                }
            }
            
            List<TMGlobalInfo> tminfos = new List<TMGlobalInfo>();
            TMGlobalInfoCollection tmginfos = TMFunctions.Registry.GetLocalInfos();
            foreach (TMGlobalInfo info in tmginfos)
            {
                if (info.TMType == TMType.Offline) continue;
                else
                {
                    if (info.Version < TMVersions.CurrentVersion)
                    {
                        tminfos.Add(info);
                        bNeedCreating = true;
                    }
                }
            }

            // The early exit keeps the splash screen and skips the question when every non-offline
            // resource is current.
            if (!bNeedCreating)
                return true;            

            // The splash is stopped before the message box so the question is not hidden behind
            // it.
            Splash.StopSplash(RentaZo.Application.RentaZoApp.Instance.MainWindow);

            string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.Migration.Caption");
            string question = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.MigrationApplication.Text");

            if (MessageBox.Show(question, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return false;

            return asyncConvert(owner, tbinfos, tminfos);
        }
        #endregion
        #region CorrectVersionForProject...
        /// <summary>
        /// Returns false when the user declines a question or the project's translation-document
        /// store is too new; otherwise it removes unusable memories and term bases from projectInfo
        /// and either converts or returns true. Recorded versions of local resources whose files
        /// are already current are raised in place, even when false is returned later.
        /// </summary>
        public static bool CorrectVersionsForProject(Form owner, ProjectInfo projectInfo, string projectDirectory)
        {
            bool bNeedCreatingTM = false;
            bool bNeedCreatingTD = false;
            bool tmfuture = false;

            #region TermBaseCheck...
            //1. TB-k
            List<TBGlobalInfo> tbinfos = new List<TBGlobalInfo>();
            List<TBProjectInfo> tbfutureinfos = new List<TBProjectInfo>();
            List<TBProjectInfo> tbnullinfos = new List<TBProjectInfo>();
            foreach (TBProjectInfo tbprojinfo in projectInfo.TBProjectInfos)
            {
                switch (tbprojinfo.GlobalInfo.TBType)
                {
                    case TBType.Local:
                        // The recorded version can lag behind the files: with current version 3
                        // and recorded 2, the term base on disk is read, and if it already reports
                        // 3 only the record is raised to 3, while a reading of 2 queues it for
                        // conversion.
                        if (tbprojinfo.GlobalInfo.Version < TBGlobalInfo.CurrentVersion)
                        {
                            TBGlobalInfo tbginfo = null;
                            try
                            {
                                tbginfo = RentaZo.TBEngineWrapper.TermBase.GetInfo(tbprojinfo.GlobalInfo.Directory);
                            }
                            catch (Exception)
                            {
                                // A term base whose info cannot be read is queued for conversion;
                                // the break leaves the switch case.
                                tbinfos.Add(tbprojinfo.GlobalInfo);
                                // Term bases set the same flag as memories, so either kind brings
                                // up the migration question.
                                bNeedCreatingTM = true;
                                break;
                            }
                            if (tbginfo.Version != TBGlobalInfo.CurrentVersion)
                            {
                                tbinfos.Add(tbprojinfo.GlobalInfo);
                                bNeedCreatingTM = true;
                            }
                            else
                            {
                                tbprojinfo.GlobalInfo.Version = TBGlobalInfo.CurrentVersion;
                            }
                        }
                        else if (tbprojinfo.GlobalInfo.Version > TBGlobalInfo.CurrentVersion)
                        {
                            // A newer term base is queued for removal and raises tmfuture, which
                            // brings up the removal question.
                            tbfutureinfos.Add(tbprojinfo);
                            tmfuture = true;
                        }
                        break;
                    // Remote term bases match no case and are left untouched; offline ones with
                    // any other version are queued for removal by Guid.
                    case TBType.Offline:
                        if (tbprojinfo.GlobalInfo.Version != TBGlobalInfo.CurrentVersion)
                        {
                            tbnullinfos.Add(tbprojinfo);
                        }
                        break;
                }
            }
            #endregion
            #region TranslationMemoryCheck...
            //2. TM-k
            List<TMGlobalInfo> tminfos = new List<TMGlobalInfo>();            
            List<TMProjectInfo> tmofflineinfos = new List<TMProjectInfo>();
            List<TMProjectInfo> tmfutureinfos = new List<TMProjectInfo>();
            foreach (TMProjectInfo tmprojinfo in projectInfo.TMProjectInfos)
            {
                switch (tmprojinfo.GlobalInfo.TMType)
                {
                    case TMType.Local:
                        // Same scheme as for term bases, reading the memory's info from its
                        // directory.
                        if (tmprojinfo.GlobalInfo.Version < TMVersions.CurrentVersion)
                        {
                            TMInfo tminfo = null;
                            try
                            {
                                tminfo = RentaZo.TMEngineWrapper.TranslationMemory.GetInfo(tmprojinfo.GlobalInfo.Directory);
                            }
                            catch (Exception)
                            {
                                // A memory whose info cannot be read is queued for removal
                                // together with the newer ones rather than converted, and tmfuture
                                // stays unchanged.
                                tmfutureinfos.Add(tmprojinfo);
                                break;
                            }
                            if (tminfo.Version != TMVersions.CurrentVersion)
                            {
                                tminfos.Add(tmprojinfo.GlobalInfo);
                                bNeedCreatingTM = true;
                            }
                            else
                            {
                                tmprojinfo.GlobalInfo.Version = TMVersions.CurrentVersion;
                            }
                        }
                        else if (tmprojinfo.GlobalInfo.Version > TMVersions.CurrentVersion)
                        {
                            tmfutureinfos.Add(tmprojinfo);
                            tmfuture = true;
                        }
                        break;
                    // Remote memories match no case; offline ones with another version are queued
                    // for removal.
                    case TMType.Offline:
                        if (tmprojinfo.GlobalInfo.Version != TMVersions.CurrentVersion)
                        {
                            tmofflineinfos.Add(tmprojinfo);
                        }
                        break;
                }
            }
            #endregion
            #region TranslationDocument...
            //3. TD-k
            List<TranslationDocInfo> tdinfos = new List<TranslationDocInfo>();
            foreach (TranslationDocInfo tdinfo in projectInfo.TranslationInfos)
            {
                // Any difference counts, newer documents included; all of them go to the
                // conversion list.
                if (tdinfo.Version != TranslationDocInfo.CurrentVersion)
                {
                    tdinfos.Add(tdinfo);
                    bNeedCreatingTD = true;
                }
            }


            // A translation-document store in the project's "Translation Documents" folder that
            // reports itself as from a newer release stops the whole check before anything is
            // removed from the project.
            if (File.Exists(Path.Combine(Path.Combine(projectDirectory, "Translation Documents"), "TranslationDocData.sdf"))
                && RentaZo.Migration.Document.LegacyTranslationDocData.IsFutureProject(System.IO.Path.Combine(projectDirectory, "Translation Documents")))
            {
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.Migrate.TranslationDocumentBadVersion.Caption");
                string question = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.Migrate.TranslationDocumentBadVersion.Text");

                MessageBox.Show(question, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                return false;
            }
            #endregion
            #region AlignmentDocumentCheck...
            //4. AD-k
            List<AlignmentDocInfo> adinfos = new List<AlignmentDocInfo>();
            // Alignment documents share the document flag with translation documents.
            foreach (AlignmentDocInfo adinfo in LegacyProjectRecord.AlignmentInfos(projectInfo))
            {
                if (adinfo.Version != AlignmentDocInfo.CurrentVersion)
                {
                    adinfos.Add(adinfo);
                    bNeedCreatingTD = true;
                }
            }
            #endregion
            // Asked before the migration question; declining either one returns false before any
            // memory or term base is removed from the project.
            if(tmfuture)
            {
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.Migration.Caption");
                string question = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.MigrationProject.RemoveFutureResource.Text");

                if (MessageBox.Show(question, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
                    return false;
            }
            #region AskWarning...                
            // Only memory and term base conversions ask for consent; document conversions alone
            // proceed without a question.
            if (bNeedCreatingTM)
            {
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.Migration.Caption");
                string question = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.MigrationProject.Text");

                if (MessageBox.Show(question, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
                    return false;
            }
            #endregion
            #region RemoveMissingTM...
            // tmfuture forces this branch, so term bases in tbfutureinfos need removing only here;
            // the else branch can skip them because any entry there would have set tmfuture.
            if (bNeedCreatingTM || bNeedCreatingTD || tmfuture)
            {
                // Offline memories and term bases with another version, newer memories and newer
                // term bases are taken out.
                foreach (TMProjectInfo tmi in tmofflineinfos)
                    projectInfo.TMProjectInfos.Remove(tmi);
                // This list also holds memories whose info could not be read.
                foreach (TMProjectInfo tmi in tmfutureinfos)
                    projectInfo.TMProjectInfos.Remove(tmi);
                foreach (TBProjectInfo tbi in tbfutureinfos)
                    projectInfo.TBProjectInfos.Remove(tbi);
                // Offline term bases are removed by Guid, the others by their project record.
                foreach (TBProjectInfo tbi in tbnullinfos)
                    projectInfo.TBProjectInfos.Remove(tbi.Guid);




                return asyncConvert(owner, tbinfos, tminfos, tdinfos, adinfos, projectInfo, projectDirectory);
            }
            else
            {
                // Nothing to convert: here tmfutureinfos can hold only unreadable memories, and
                // these, offline memories and offline term bases are still dropped from the
                // project before the check succeeds.
                foreach (TMProjectInfo tmi in tmofflineinfos)
                    projectInfo.TMProjectInfos.Remove(tmi);
                foreach (TMProjectInfo tmi in tmfutureinfos)
                    projectInfo.TMProjectInfos.Remove(tmi);
                foreach (TBProjectInfo tbi in tbnullinfos)
                    projectInfo.TBProjectInfos.Remove(tbi.Guid);

                return true;
            }
            #endregion
        }
        #endregion
    }
    #region MigraterLogEntry...
    /// <summary>
    /// One memory or term base as shown in the migration log; the result field is public so the
    /// outcome can be recorded after construction.
    /// </summary>
    class MigraterLogEntry
    {
        enum Resource
        {
            TM,
            TB
        }

        enum ResourceType
        {
            Local,
            Remote,
            Offline
        }

        /// <summary>
        /// The Unt values mark resources left untouched and why; none means no outcome has been set
        /// yet.
        /// </summary>
        public enum MigrationResult
        {
            Success,
            Failed,
            NotAvailable,
            UntRemote,
            UntOffline,
            UntCurrent,
            UntHigher,
            none
        }

        Resource resource;
        ResourceType restype;
        public MigrationResult migres;

        System.String name = null;
        System.String location = null;
        System.Guid guid;

        /// <summary>
        /// Maps the memory's type, takes its directory as location when local and its URL
        /// otherwise, and presets the result for cases that are not converted.
        /// </summary>
        public MigraterLogEntry(TMGlobalInfo info)
        {
            switch(info.TMType)
            {
                case TMType.Local:
                    restype = ResourceType.Local;
                    break;
                case TMType.Offline:
                    restype = ResourceType.Offline;
                    break;
                case TMType.Remote:
                    restype = ResourceType.Remote;
                    break;
                default:
                    // Any type other than the three known ones is rejected.
                    throw new Exception("Unknown resourcetype!");
            }

            if (restype == ResourceType.Local)
                location = info.Directory;
            else
                location = info.Url;

            name = info.Name;
            resource = Resource.TM;
            guid = info.Guid;

            // Later checks override earlier ones, so a version check wins over the type: a remote
            // memory at the current version ends as UntCurrent, while a local one with a lower
            // version stays none until its result is set.
            migres = MigrationResult.none;
            if (restype == ResourceType.Offline)
                migres = MigrationResult.UntOffline;
            if (restype == ResourceType.Remote)
                migres = MigrationResult.UntRemote;
            if (info.Version == TMVersions.CurrentVersion)
                migres = MigrationResult.UntCurrent;
            if (info.Version > TMVersions.CurrentVersion)
                migres = MigrationResult.UntHigher;
        }

        /// <summary>
        /// Same mapping as the memory constructor, compared against the term base current version.
        /// </summary>
        public MigraterLogEntry(TBGlobalInfo info)
        {
            switch (info.TBType)
            {
                case TBType.Local:
                    restype = ResourceType.Local;
                    break;
                case TBType.Offline:
                    restype = ResourceType.Offline;
                    break;
                case TBType.Remote:
                    restype = ResourceType.Remote;
                    break;
                default:
                    throw new Exception("Unknown resourcetype!");
            }

            if (restype == ResourceType.Local)
                location = info.Directory;
            else
                location = info.Url;

            name = info.Name;
            resource = Resource.TB;
            guid = info.Guid;

            migres = MigrationResult.none;
            if (restype == ResourceType.Offline)
                migres = MigrationResult.UntOffline;
            if (restype == ResourceType.Remote)
                migres = MigrationResult.UntRemote;
            if (info.Version == TBGlobalInfo.CurrentVersion)
                migres = MigrationResult.UntCurrent;
            if (info.Version > TBGlobalInfo.CurrentVersion)
                migres = MigrationResult.UntHigher;

        }

        /// <summary>
        /// Builds a block of CRLF-ended lines: resource kind, name, type, local path or remote URL,
        /// and result, each prefixed with a localized label.
        /// </summary>
        public override string ToString()
        {
            // Enforces the precondition that the result was set; an entry still at none cannot be
            // rendered.
            if (migres == MigrationResult.none)
                throw new Exception("Something is wrong eith the migrationresult of a resource.");

            StringBuilder ret = new StringBuilder();
            
            ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Resource") + " ");
            
            switch (resource)
            {
                case Resource.TB:
                    ret.Append( RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.TermBase") + "\r\n" );                    
                    break;
                case Resource.TM:
                    ret.Append( RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.TranslationMemory") + "\r\n");
                    break;
            }

            ret.Append( RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Name") + " ");
            ret.Append(name + "\r\n");
            ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.ResourceType") + " ");
            switch (restype)
            {
                case ResourceType.Local:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Local") + "\r\n");
                    break;
                case ResourceType.Offline:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Offline") + "\r\n");
                    break;
                case ResourceType.Remote:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Remote") + "\r\n");
                    break;
            }
            // Local resources are labelled with a path, offline and remote ones with a URL,
            // matching how the constructors chose location.
            if (restype == ResourceType.Local)
                ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.LocalPath") + " ");
            else
                ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.RemoteURL") + " ");
            
            ret.Append(location + "\r\n");
            ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Result") + " ");

            // Every value except none has a label, and none was rejected above.
            switch (migres)
            {
                case MigrationResult.Failed:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Fail") + "\r\n");
                    break;
                case MigrationResult.NotAvailable:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.NotAvailable") + "\r\n");
                    break;
                case MigrationResult.Success:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.Success") + "\r\n");
                    break;
                case MigrationResult.UntCurrent:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.UntouchedCurrentVersion") + "\r\n");
                    break;
                case MigrationResult.UntHigher:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.UntouchedHigherVersion") + "\r\n");
                    break;
                case MigrationResult.UntOffline:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.UntouchedOffline") + "\r\n");
                    break;
                case MigrationResult.UntRemote:
                    ret.Append(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Migrater.UntouchedRemote") + "\r\n");
                    break;
            }

            return ret.ToString();
        }
    }
    #endregion
}
