/*
 * Routes files handed to the application, one path or several, to an action chosen by file
 * extension: open a project, reconnect to the server project named in a .mqdf export, restore a
 * .mqarch archive, import a package, or start a new project from plain files and folders. The
 * package imports share one sequence: activation check, default the server address to the one
 * selected on the main window, close the open project, take the path from the caller or a file
 * dialog, run a local or server import controller, then let finishPackageImport open the result or
 * fall back to the dashboard. Defines.IsMyComputerUrl on the server address decides at each step
 * whether the local or the server branch runs. All members are static and work only through the
 * ClientApplication, MainWindowManager and UserApplicationData singletons, so the handler itself
 * keeps no state between calls.
 */
using RentaZo.Activator.Common;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.Dialogs;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.LogicAndData.SDLPackage;
using RentaZo.Project.LogicAndData.TIPPPackage;
using RentaZo.Project.LogicAndData.WorldserverPackage;
using RentaZo.Project.ServerProject.ConnectServerProject;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.Project.ServerProject.ArchiveProject;
using RentaZo.Project.ServerProject.PackageHub;
using RentaZo.Project.ServerProject.Transit;
using RentaZo.Project.ServerProject.SDLPackage;
using RentaZo.Project.ServerProject.WorldserverPackage;
using RentaZo.Project.TabDocuments.Dashboard;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using EditionType = RentaZo.Activator.Common.Edition.EditionTypes;

namespace RentaZo.Project
{
    /// <summary>
    /// Stateless dispatcher; each public or internal entry point can be called on its own, and each
    /// one does its own activation and close-project checks before importing.
    /// </summary>
    public class FileOpenHandler
    {
        /// <summary>
        /// Called when the user clicks a project file in Explorer or Outlook, or it gets sent by SendTo.
        /// (If rentaZo is already running, only one instance gets started and the used uses the top
        /// one to handle the arguments.)
        /// Here we check the file and decide what to do with it.
        /// </summary>
        /// <param name="filePath">Path to the file.</param>
		public static bool OpenFile(string filePath)
        {
            // Wraps the single path in a one-element array so single-file opens go through exactly
            // the same checks as multi-file opens.
            return OpenFiles(new string[] { filePath });
        }

        /// <summary>
        /// Only the first file decides the project, .mqdf, .mqback and .mqarch cases, and any other
        /// files are ignored there; for example ["a.mqdf", "b.sdlppx"] imports a.mqdf only and
        /// returns true. These four cases return true even when the helper was cancelled, because
        /// the helpers return nothing.
        /// </summary>
        public static bool OpenFiles(string[] files)
        {
            // Rejects null or empty input before files[0] is read, which also keeps
            // areAllArgsExistingFiles from ever seeing an empty array.
            if (files == null || files.Length == 0)
            {
                return false;
            }

            string firstFile = files[0];

            if (FileTypeHelper.IsProjectFile(firstFile))
            {
                ClientApplication.Instance.OpenProject(firstFile);

                return true;
            }

            if (FileTypeHelper.IsFileOfType(firstFile, ".mqdf"))
            {
                // a project export
                importProjectMqdf(firstFile);

                return true;
            }

            // A backup file is not opened here; the method only makes sure the dashboard shows
            // when no project is open, and reports the file as handled either way.
            if (FileTypeHelper.IsFileOfType(firstFile, ".mqback"))
            {
                if (ClientApplication.Instance.CurrentProjectDocument == null)
                {
                    // this here should be a project backup file - but we only recognize it by the file name
                    ClientApplication.Instance.ShowDashboard();
                }

                return true;
            }

            if (FileTypeHelper.IsFileOfType(firstFile, ".mqarch"))
            {
                restoreArchivedServerProject(firstFile);

                return true;
            }

            // Must run before the single-package check: with two or more files, any package shows
            // an error dialog and aborts, but .xlz and .wsxz files are left out of that test, so
            // several of them fall through and are treated as source files for a new project.
            if (hasPackageInMultipleSourceFiles(files))
            {
                return false; // this is not supported
            }

            // Read once and passed down, so every later step uses the server that was selected
            // when the files arrived.
            string selectedServer = ClientApplication.Instance.SelectedServerOnMainWindow;

            // Only a lone package is imported; a package among several files has already been
            // rejected above.
            if (files.Length == 1 && FileTypeHelper.IsPackage(firstFile))
            {
                return FileOpenHandler.OpenPackage(firstFile, selectedServer);
            }

            // Every argument must exist as a file or a folder; a single missing path makes the
            // whole call fall through to the unknown case and return false.
            if (areAllArgsExistingFiles(files))
            {
                // assume it's a source file or folder
                return newProjectFromFiles(files, selectedServer); // Local project or Online project
            }

            // Unknown case
            return false;
        }

        /// <summary>
        /// Allows browsing for a package file. This handles getting the types for both comments and handoffs, and returns the path
        /// of the chosen file (or null if no choice was made).
        /// </summary>
        /// <param name="path">The path of the chosen package file.</param>
        /// <returns>True if a package file was chosen, false if the dialog was canceled.</returns>
        public static bool BrowsePackage(out string path, bool handoffOnly = false)
        {
            // Assigned first so the out parameter is defined when the dialog is cancelled.
            path = null;
            using (OpenFileDialog ofdPackage = new OpenFileDialog())
            {
                ofdPackage.InitialDirectory = UserApplicationData.Instance.DocumentPath;
                ofdPackage.Multiselect = false;
                ofdPackage.CheckFileExists = true;
                ofdPackage.CheckPathExists = true;
                ofdPackage.RestoreDirectory = true;
                ofdPackage.ShowHelp = false;
                ofdPackage.DereferenceLinks = true;
                StringBuilder sb = new StringBuilder();
                // The Filter string is a run of description|pattern pairs joined by '|'; with
                // handoffOnly there is one pair, so FilterIndex 1 picks it.
                if (handoffOnly)
                {
                    sb.Append(string.Format("{0} (*{1})|*{1}",
                        RentaZoResourceManager.Instance.GetString("Project.HandoffPackage.FileTypeString"),
                        ".mqout"));
                    ofdPackage.FilterIndex = 1;
                }
                else
                {
                    // Six pairs follow, each but the last ending in '|'; FilterIndex is one-based,
                    // so 6 preselects the combined entry that lists every package extension.
                    sb.Append(RentaZoResourceManager.Instance.GetString("Project.SDLStudioPackage.Filter.ImportPackage"));
                    sb.Append(" (*.sdlppx)|*.sdlppx|");
                    sb.Append(RentaZoResourceManager.Instance.GetString("Project.CompleteProject.Transit"));
                    sb.Append(" (*.pxf;*.ppf)|*.pxf;*.ppf|");
                    sb.Append(RentaZoResourceManager.Instance.GetString("Project.TIPPPackage.Filter.ImportPackage"));
                    sb.Append("(*.tipp)|*.tipp|");
                    sb.Append(string.Format("{0} (*{1})|*{1}|",
                        RentaZoResourceManager.Instance.GetString("Project.HandoffPackage.FileTypeString"),
                        ".mqout"));
                    sb.Append(RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.Filter.ImportPackage"));
                    sb.Append("(*.xlz;*.wsxz)|*.xlz;*.wsxz|");
                    sb.Append(RentaZoResourceManager.Instance.GetString("Project.PackageImport.FileTypeString"));
                    sb.Append(" (*.mqout;*.pxf;*.ppf;*.sdlppx;*.tipp;*.xlz;*.wsxz)|*.mqout;*.pxf;*.ppf;*.sdlppx;*.tipp;*.xlz;*.wsxz");
                    ofdPackage.FilterIndex = 6;
                }
                ofdPackage.Filter = sb.ToString();
                // Only an OK result yields a path; any other result leaves path null and returns
                // false.
                if (ofdPackage.ShowDialog() == DialogResult.OK)
                {
                    path = ofdPackage.FileName;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Order matters: activation, then the server default, then the version check against that
        /// server, then the browse dialog, then closing the open project, and only then dispatch by
        /// extension. An empty path shows the full package browse dialog, and an extension not
        /// listed below returns false.
        /// </summary>
        public static bool OpenPackage(string path, string serverAddress)
        {
            if (ActivationChecker.NeedsActivation(90))
            {
                return false;
            }

            if (string.IsNullOrEmpty(serverAddress))
            {
                serverAddress = ClientApplication.Instance.SelectedServerOnMainWindow;
            }
            // The client/server version check is made only for a remote server; importing on this
            // computer skips it.
            if (!Defines.IsMyComputerUrl(serverAddress))
            {
                // check versions incompatibility
                if (!ClientApplication.Instance.CheckClientServerPMCompatibility(serverAddress, PMCompatibilityVersionChecker.Operation.ImportToServer))
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(path))
            {
                if (!BrowsePackage(out string browsePath))
                {
                    return false;
                }

                path = browsePath;
            }

            // The open project is closed before dispatch; each per-type method below repeats this
            // call before it imports.
            if (!confirmAndCloseProjectBeforeImport(serverAddress))
            {
                return false;
            }

            if (FileTypeHelper.IsFileOfType(path, ".mqout"))
            {
                return openHandoffPackageWithResult(path, serverAddress);
            }
            else if (FileTypeHelper.IsFileOfType(path, ".pxf") || FileTypeHelper.IsFileOfType(path, ".ppf"))
            {
                // For now we suppose that every .pxf or .ppf file is a full transit project

                return openTransitProjectWithPath(path, serverAddress);
            }
            else if (FileTypeHelper.IsFileOfType(path, ".sdlppx"))
            {
                return openSDLProjectWithPath(path, serverAddress);
            }
            else if(FileTypeHelper.IsFileOfType(path, ".tipp"))
            {
                // .tipp packages take no server address and are always imported locally.
                return openTIPPPackageWithPath(path);
            }
            else if (FileTypeHelper.IsFileOfType(path, ".xlz") || FileTypeHelper.IsFileOfType(path, ".wsxz"))
            {
                // .xlz - LRM
                // .wsxz - Worldserver

                return openWorldServerProjectWithPath(path, serverAddress);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when a project really ended up open for the local case; for a server
        /// the result of the template call is passed back as is.
        /// </summary>
        private static bool newProjectFromFiles(string[] files, string serverAddress)
        {
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                // The dashboard is closed before the local wizard runs, so the new project takes
                // its place.
                if (MainWindowManager.Instance.DashboardDocument != null)
                {
                    MainWindowManager.Instance.OnCloseDocument(MainWindowManager.Instance.DashboardDocument, false);
                }

                var success = ClientApplication.Instance.NewProjectWithResult(true, files);
                return success && ClientApplication.Instance.CurrentProjectDocument != null;
            }
            else
            {
                var result = ClientApplication.Instance.OnNewOnlineProjectFromTemplate(serverAddress, files);
                // When the online wizard leaves neither a project nor the dashboard open, the
                // dashboard is shown again so the main window is not left empty.
                if (ClientApplication.Instance.CurrentProjectDocument == null && MainWindowManager.Instance.DashboardDocument == null)
                {
                    ClientApplication.Instance.ShowDashboard();
                }
                return result;
            }
        }

        /// <summary>
        /// Returns false for null, empty or single-file input; with more files, the first package
        /// found shows the error form modally over the current thread's parent form and returns
        /// true, which tells OpenFiles to stop.
        /// </summary>
        private static bool hasPackageInMultipleSourceFiles(string[] filesToImport)
        {
            if (filesToImport != null && filesToImport.Length > 1)
            {
                var havePackages = filesToImport.Any(f => FileTypeHelper.IsPackage(f) && !FileTypeHelper.IsFileOfType(f, ".wsxz") && !FileTypeHelper.IsFileOfType(f, ".xlz"));
                if (havePackages)
                {
                    using (PackageImportErrorForm piEF = new PackageImportErrorForm())
                    {
                        piEF.ShowDialog(RentaZo.Controls.ThreadParentFormHelper.CurrentThreadsParentForm);
                    }

                    return true;
                }
            }

            return false;
        }

        internal static bool openHandoffPackageWithResult(string handoffPackageFileName, string serverUrl)
        {
            // The edition test treats a null edition as too weak and accepts Professional or any
            // higher edition value.
            if (!ActivationChecker.EditionIsStrongEnough(ed => {
                return ed != null && ed.EditionType >= EditionType.Professional;
            }))
            {
                return true;
            }

            if (!confirmAndCloseProjectBeforeImport(serverUrl))
            {
                return false;
            }

            // The local branch needs an exact match with "local client"; any other value,
            // including null or empty, takes the server branch.
            if (serverUrl == "local client")
            {
                if (string.IsNullOrEmpty(handoffPackageFileName))
                {
                    using (OpenFileDialog ofd = new OpenFileDialog())
                    {
                        ofd.CheckFileExists = true;
                        ofd.DefaultExt = ".mqout";
                        ofd.Filter = string.Format("{0} (*{1})|*{1}", RentaZoResourceManager.Instance.GetString("Project.HandoffPackage.FileTypeString"), ".mqout");
                        ofd.InitialDirectory = UserApplicationData.Instance.DocumentPath;
                        ofd.Multiselect = false;

                        // Cancelling the dialog returns to the dashboard and reports failure.
                        if (ofd.ShowDialog() != DialogResult.OK)
                        {
                            ClientApplication.Instance.ShowDashboard();
                            return false;
                        }

                        handoffPackageFileName = ofd.FileName;
                    }
                }

                if (MainWindowManager.Instance.DashboardDocument != null)
                {
                    MainWindowManager.Instance.OnCloseDocument(MainWindowManager.Instance.DashboardDocument, false);
                }

                try
                {
                    // Remembers the package folder as the next dialog start folder; set before the
                    // import, so it is kept even if the import throws.
                    UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(handoffPackageFileName);

                    string projectLocation = HandoffController.ImportHandoffPackage(handoffPackageFileName);

                    // A null location means nothing was imported, and control falls through to
                    // return false after the finally block.
                    if (projectLocation != null)
                    {
                        // Opens the imported project only if it is not already the current one,
                        // comparing the full project file paths.
                        if (ClientApplication.Instance.CurrentProjectDocument == null
                            || !ClientApplication.Instance.CurrentProjectDocument.GetProjectFilePath().Equals(projectLocation))
                        {
                            ClientApplication.Instance.OpenProject(projectLocation);
                        }
                        return true;
                    }
                }
                finally
                {
                    // Runs on every exit from the try, including the successful return and
                    // exceptions, and brings back the dashboard whenever no project document is
                    // open afterwards.
                    if (MainWindowManager.Instance.ProjectDocument == null)
                    {
                        ClientApplication.Instance.ShowDashboard();
                    }
                }
            }
            else
            {
                // The server import returns a project id, or null when nothing was created, which
                // leads to return false.
                Guid? serverProject = HandoffPackageImportOnServerController.Import(ThreadParentFormHelper.ApplicationMainForm.AsForm(), serverUrl, handoffPackageFileName);

                if (serverProject.HasValue)
                {
                    ClientApplication.Instance.OnOpenServerProject(serverUrl, serverProject.Value, null);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same sequence as OpenPackage, repeated here because the method can also be called
        /// directly, for example with an empty path and no server.
        /// </summary>
        internal static bool openTransitProjectWithPath(string path, string serverAddress)
        {
            if (ActivationChecker.NeedsActivation(90))
            {
                return false;
            }

            if (string.IsNullOrEmpty(serverAddress))
            {
                serverAddress = ClientApplication.Instance.SelectedServerOnMainWindow;
            }

            if (!confirmAndCloseProjectBeforeImport(serverAddress))
            {
                return false;
            }

            string filter = RentaZoResourceManager.Instance.GetString("Project.CompleteProject.Transit") +
                "(*.pxf;*.ppf)|*.pxf;*.ppf";
            path = getPackageFilePath(path, filter, serverAddress);

            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string packageName = path;
            // Derives the bare file name from the path, for example C:\Jobs\alpha.pxf becomes
            // C:\Jobs\alpha and then alpha. This relies on the path having an extension, as the
            // dialog filter and the extension check in OpenPackage provide; with no backslash,
            // LastIndexOf gives -1 and nothing is removed from the front.
            packageName = packageName.Remove(packageName.LastIndexOf('.'), packageName.Length - packageName.LastIndexOf('.'));
            packageName = packageName.Remove(0, packageName.LastIndexOf('\\') + 1);
            string projectFilePath = null;
            Guid serverProject = Guid.Empty;

            bool canceled = false;

            // The local controller fills only projectFilePath, while the server controller fills
            // serverProject and may set canceled; the other out value keeps its default.
            bool importOK = Defines.IsMyComputerUrl(serverAddress) ?
                LocalTransitPackageImportController.ImportWithGUI(path, packageName, UserApplicationData.Instance.ProjectsPath,
                        out projectFilePath) : ServerTransitPackageImportController.ImportWithGUI(path, packageName, serverAddress,
                        out serverProject, ref canceled);

            // A server-side cancel returns the raw result and skips finishPackageImport, so
            // nothing is opened and the dashboard is not touched.
            if (!canceled)
            {
                return finishPackageImport(importOK, projectFilePath, serverAddress, serverProject);
            }
            else
            {
                return importOK;
            }
        }

        /// <summary>
        /// Same flow as the .pxf/.ppf import, but the wizards take only the path, with no package
        /// name.
        /// </summary>
        internal static bool openSDLProjectWithPath(string path, string serverAddress)
        {
            if (ActivationChecker.NeedsActivation(90))
            {
                return false;
            }

            if (string.IsNullOrEmpty(serverAddress))
            {
                serverAddress = ClientApplication.Instance.SelectedServerOnMainWindow;
            }

            if (!confirmAndCloseProjectBeforeImport(serverAddress))
            {
                return false;
            }

            string filter = RentaZoResourceManager.Instance.GetString("Project.SDLStudioPackage.Filter.ImportPackage") +
                "(*.sdlppx)|*.sdlppx";
            path = getPackageFilePath(path, filter, serverAddress);

            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string projectFilePath = null;
            Guid serverProject = Guid.Empty;

            bool cancel = false;

            // Local imports write the project file path; server imports write the new project id
            // and can report a cancel through the ref flag.
            bool importOK = Defines.IsMyComputerUrl(serverAddress) ?
                LocalSDLPackageImportController.BeginWizard(path, out projectFilePath) :
                ServerSDLPackageImportController.BeginWizard(path, serverAddress, out serverProject, ref cancel);

            if (!cancel)
            {
                return finishPackageImport(importOK, projectFilePath, serverAddress, serverProject);
            }
            else
            {
                return importOK;
            }
        }

        /// <summary>
        /// Always uses "local client" for closing, browsing and finishing, so a cancelled dialog
        /// brings back the dashboard.
        /// </summary>
        internal static bool openTIPPPackageWithPath(string path)
        {
            if (ActivationChecker.NeedsActivation(90))
            {
                return false;
            }

            if (!confirmAndCloseProjectBeforeImport("local client"))
            {
                return false;
            }

            string filter = RentaZoResourceManager.Instance.GetString("Project.TIPPPackage.Filter.ImportPackage") +
                "(*.tipp)|*.tipp";
            path = getPackageFilePath(path, filter, "local client");

            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string packageName = path;
            packageName = packageName.Remove(packageName.LastIndexOf('.'), packageName.Length - packageName.LastIndexOf('.'));
            packageName = packageName.Remove(0, packageName.LastIndexOf('\\') + 1);
            string projectFilePath = null;
            // The wizard receives the bare file name, derived above the same way as for .pxf/.ppf
            // packages.
            bool importOK = TIPPPackageImportController.BeginWizard(path, packageName, out projectFilePath);

            // no local/server/handoff selection

            return finishLocalPackageImport(importOK, projectFilePath);
        }

        /// <summary>
        /// Same flow as the .sdlppx import; .xlz and .wsxz files share one pair of controllers.
        /// </summary>
        private static bool openWorldServerProjectWithPath(string path, string serverAddress)
        {
            if (ActivationChecker.NeedsActivation(90))
            {
                return false;
            }

            if (string.IsNullOrEmpty(serverAddress))
            {
                serverAddress = ClientApplication.Instance.SelectedServerOnMainWindow;
            }

            if (!confirmAndCloseProjectBeforeImport(serverAddress))
            {
                return false;
            }

            string filter = RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.Filter.ImportPackage") +
                "(*.xlz;*.wsxz)|*.xlz;*.wsxz";
            path = getPackageFilePath(path, filter, serverAddress);

            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string projectFilePath = null;
            Guid serverProject = Guid.Empty;

            bool canceled = false;

            bool importOK = Defines.IsMyComputerUrl(serverAddress) ?
                WorldserverPackageLocalImportController.BeginWizard(path, out projectFilePath) :
                WorldserverPackageServerImportController.BeginWizard(path, serverAddress, out serverProject, ref canceled);
            // As in the other imports, a cancel skips opening the project and returns the result
            // unchanged.
            if (!canceled)
            {
                return finishPackageImport(importOK, projectFilePath, serverAddress, serverProject);
            }
            else
            {
                return importOK;
            }
        }

        /// <summary>
        /// Shortcut for local results: passes "local client" and an empty project id, which the
        /// local branch of finishPackageImport never reads.
        /// </summary>
        internal static bool finishLocalPackageImport(bool importOK, string finalProjectPath)
        {
            return finishPackageImport(importOK, finalProjectPath, "local client", Guid.Empty);
        }

        /// <summary>
        /// On success, a local import opens the project file and saves all, and a server import
        /// refreshes the dashboard project lists for that URL and then opens the server project by
        /// id. On failure, only the local case reacts, showing the dashboard when no project is
        /// open.
        /// </summary>
        private static bool finishPackageImport(bool importOK, string finalProjectPath, string serverAddress, Guid projectId)
        {
            if (importOK)
            {
                if (Defines.IsMyComputerUrl(serverAddress))
                {
                    try
                    {
                        ClientApplication.Instance.OpenProject(finalProjectPath);
                        // Saving right after opening writes the freshly imported project to disk
                        // at once.
                        ClientApplication.Instance.OnSaveAll();
                    }
                    catch
                    {
                        ClientApplication.Instance.ShowDashboard();
                        // The dashboard is shown before the exception is rethrown, so the window
                        // is not left empty; throw; keeps the original stack trace.
                        throw;
                    }
                }
                else
                {
                    DashboardRegistry.Instance.RefreshProjectListsWithSameUrl(serverAddress, null);
                    ClientApplication.Instance.OnOpenServerProject(serverAddress, projectId, null);
                }
                return true;
            }
            else
            {
                if (Defines.IsMyComputerUrl(serverAddress) && ClientApplication.Instance.CurrentProjectDocument == null)
                {
                    ClientApplication.Instance.ShowDashboard();
                }
                return false;
            }
        }

        /// <summary>
        /// A non-empty path is returned unchanged, without checking that it exists; only an empty
        /// path shows the dialog with the given filter.
        /// </summary>
        private static string getPackageFilePath(string path, string filter, string serverAddress)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return path;
            }

            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.InitialDirectory = UserApplicationData.Instance.DocumentPath;
                ofd.Multiselect = false;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                ofd.RestoreDirectory = true;
                ofd.ShowHelp = false;
                ofd.DereferenceLinks = true;
                ofd.Filter = filter;

                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    // On cancel, the dashboard comes back only for local imports, and the caller
                    // gets null and stops.
                    if (Defines.IsMyComputerUrl(serverAddress))
                    {
                        ClientApplication.Instance.ShowDashboard();
                    }
                    return null;
                }

                return ofd.FileName;
            }
        }

        /// <summary>
        /// A false result stops every import that calls this method; the server address argument is
        /// not read.
        /// </summary>
        private static bool confirmAndCloseProjectBeforeImport(string serverAddress)
        {
            return ClientApplication.Instance.TryCloseCurrentlyOpenProject();
        }

        private static bool areAllArgsExistingFiles(string[] args)
        {
            // A path counts when it exists either as a file or as a directory, so folders can be
            // source input.
            return args.All(x => File.Exists(x) || Directory.Exists(x));
        }

        /// <summary>
        /// Returns quietly if activation is needed or the open project cannot be closed; after
        /// that, the dashboard is closed before the export file is read.
        /// </summary>
        private static void importProjectMqdf(string path)
        {
            if (ActivationChecker.NeedsActivation(29))
            {
                return;
            }

            if (!ClientApplication.Instance.TryCloseCurrentlyOpenProject())
            {
                return;
            }

            if (MainWindowManager.Instance.DashboardDocument != null)
            {
                MainWindowManager.Instance.OnCloseDocument(MainWindowManager.Instance.DashboardDocument, false);
            }

            // A missing file ends the method with nothing done, although the project and the
            // dashboard have already been closed by then.
            if (File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the loader does not fetch external DTDs or entities referenced
                // by the file.
                doc.XmlResolver = null;
                doc.Load(path);

                // Each of the three elements must exist and have a text child; a missing element
                // makes the indexer return null and the read throw, and malformed Guid text makes
                // the constructor throw FormatException.
                Guid serverProjectGuid = new Guid(doc.DocumentElement.GetElementsByTagName("ServerProjectGuid")[0].FirstChild.Value);
                string serverAddress = doc.DocumentElement.GetElementsByTagName("ServerAddress")[0].FirstChild.Value;
                string userName = doc.DocumentElement.GetElementsByTagName("UserName")[0].FirstChild.Value;

                // An export with an empty server address is ignored and nothing is reopened.
                if (!string.IsNullOrEmpty(serverAddress))
                {
                    ConnectServerProjectFormParams dlgParams =
                        new ConnectServerProjectFormParams(serverAddress, serverProjectGuid, userName, false);

                    bool result = ClientApplication.Instance.ConnectServerProjectWithResult(dlgParams);

                    // When the connection fails, the dashboard is shown and the command states are
                    // refreshed, because the earlier project close changed which commands apply.
                    if (!result)
                    {
                        ClientApplication.Instance.ShowDashboard();
                        ClientApplication.Instance.AppLevelCommandHandler.UpdateCommandUI();
                    }
                }
            }
        }

        private static void restoreArchivedServerProject(string filename)
        {
            using (RestoreArchiveServerSelectorForm dlg = new RestoreArchiveServerSelectorForm())
            {
                DialogResult dialogResult = dlg.ShowDialog();
                // A cancel returns at once, which also skips the dashboard check below.
                if (dialogResult != DialogResult.OK)
                    return;

                // The archive is read from this computer at the given path and restored to the
                // server chosen in the dialog.
                RestoreProjectArchiveSettings restoreProjectArchiveSettings = new RestoreProjectArchiveSettings
                {
                    ArchiveFileLocation = RestoreProjectArchiveSettings.RestoringArchiveFileLocation.ThisComputer,
                    ArchiveFilePath = filename,
                    ServerURL = dlg.ServerURL
                };

                RestoreServerProjectArchiveHelper.Execute(restoreProjectArchiveSettings);
            }

            // After the restore, the dashboard is shown if no project is open, so the main window
            // has content.
            if (ClientApplication.Instance.CurrentProjectDocument == null)
            {
                ClientApplication.Instance.ShowDashboard();
            }
        }
    }
}
