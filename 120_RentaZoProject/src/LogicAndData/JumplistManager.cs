/*
 * Builds and keeps up to date the Windows taskbar jump list of the running executable. Initialize
 * runs only on Windows 7 or later (OS version 6.1 and up); it creates a WPF JumpList, appends five
 * fixed tasks, then one "Open recent" task per entry in the user's recent-projects list, and
 * applies the result. Until Initialize has created the list, jumpListObject is null and the public
 * recent-list methods return without effect. Otherwise each of them moves to the UI thread, edits
 * the "Open recent" tasks and calls Apply again. Every task starts the entry assembly with "/jl "
 * plus its arguments and takes its icon by index from the resource DLL found in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using System.Windows.Shell;
using System.IO;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.TranslationEnvironment;
using System.Reflection;


namespace RentaZo.Project.LogicAndData
{
    public class JumplistManager
    {
        #region --- Public Methods ---

        /// <summary>
        /// The one shared instance, created by the static field initializer; its private
        /// constructor sets globalIconPath before Initialize can use it.
        /// </summary>
        public static JumplistManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Must run before any other member does useful work, since it is the only place that
        /// creates the jump list.
        /// </summary>
        public static void Initialize()
        {
            // On Windows Vista or older, jumpListObject stays null, so the public recent-list
            // methods later return at once.
            if (!isWinSevenOrAbove())
                return;

            // The list has to exist before the tasks are added, because every addJumpTask overload
            // inserts into jumpList.JumpItems.
            Instance.jumpList = new JumpList();

            JumpList jump_list = Instance.jumpList;
            string appPath = Assembly.GetEntryAssembly().Location;

            // The fixed tasks carry no category and are appended at the end in this order:
            // resource console, server administrator, task tracker, dashboard, exit.
            Instance.addJumpTask(RentaZoResourceManager.Instance.GetString("Jumplist.ResourceConsole"), "resource", IconIndex.ResourceCenter);
            Instance.addJumpTask(RentaZoResourceManager.Instance.GetString("Jumplist.ServerAdministrator"), "SA", IconIndex.ServerAdministrator);
            Instance.addJumpTask(RentaZoResourceManager.Instance.GetString("Jumplist.TaskTracker"), "tracker", IconIndex.TaskTracker);

            Instance.addJumpTask(RentaZoResourceManager.Instance.GetString("MainWindow.DashboardCaption"), "mainwindow", IconIndex.Default);

            Instance.addJumpTask(RentaZoResourceManager.Instance.GetString("Jumplist.ExitRentaZo"), "exit", IconIndex.Exit);

            // Recent projects go after the fixed tasks in the order of
            // UserApplicationData.Instance.RecentProjects.
            Instance.addRecentList();

            // Nothing reaches the taskbar until Apply is called; the edits above only change the
            // in-memory item list.
            jump_list.Apply();
        }

        #region Recentlist

        /// <summary>
        /// Rebuilds every "Open recent" task from the stored recent-projects list; does nothing if
        /// Initialize never created the list.
        /// </summary>
        public void RefreshRecentlist()
        {
            if (jumpListObject == null)
                return;
            refreshRecentlist();
        }

        private void refreshRecentlist()
        {

            // on UI thread!
            if (ThreadParentFormHelper.CurrentThreadsParentForm.InvokeRequired)
            {
                // Off the UI thread, the public method is run synchronously on the UI thread and
                // this call returns, so the list is only edited on that thread.
                ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
                {
                    RefreshRecentlist();
                });
                return;
            }

            // Matching tasks are gathered first and removed in a second loop, because removing
            // items from JumpItems while it is being enumerated would break the foreach.
            List<JumpItem> addedRecents = new List<JumpItem>();
            foreach (JumpItem item in jumpList.JumpItems)
            {
                JumpTask task = item as JumpTask;
                if (task != null)
                {
                    if (task.CustomCategory == "Open recent")
                    {
                        addedRecents.Add(task);
                    }
                }
            }

            foreach(JumpItem item in addedRecents)
            {
                jumpList.JumpItems.Remove(item);
            }

            // The stored list is appended again after all old recent tasks are gone, so the
            // taskbar shows it exactly once.
            addRecentList();
            jumpList.Apply();
        }


        /// <summary>
        /// Puts a project at the top of the recent tasks, keeping at most seven of them; returns at
        /// once if the list was never created.
        /// </summary>
        public void AddRecentProject(string projectinfo)
        {
            if (jumpListObject == null)
                return;
            addRecentProject(projectinfo);
        }

        private void addRecentProject(string projectinfo)
        {
            // on UI thread!
            if (ThreadParentFormHelper.CurrentThreadsParentForm.InvokeRequired)
            {
                ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
                {
                    AddRecentProject(projectinfo);
                });
                return;
            }

            // Removing an existing entry for the same project first keeps it from appearing twice
            // and moves it to the top.
            RemoveRecentProject(projectinfo);

            // New entries go in at index 0, so the last recent task is the oldest. With seven
            // present, one is removed and the insert brings the count back to seven.
            if (jumpList.JumpItems.Count(item => item.CustomCategory == "Open recent") >= 7)//insert before limit is reached
            {
                jumpList.JumpItems.Remove(jumpList.JumpItems.Last(item => item.CustomCategory == "Open recent"));
            }

            IconIndex iconindex = getProjectIcon(projectinfo);
            // The project info is wrapped in quotes here, so after addJumpTask adds the "/jl "
            // prefix the arguments match the text removeRecentProject compares against.
            addJumpTask(RecentProjectManager.Instance.GetProjectName(projectinfo), String.Format("\"{0}\"", projectinfo), iconindex, 0, category: "Open recent");

            jumpList.Apply();
        }


        /// <summary>
        /// Removes every "Open recent" entry whose arguments refer to exactly this projectinfo.
        /// </summary>
        public void RemoveRecentProject(string projectinfo)
        {
            if (jumpListObject == null)
                return;
            removeRecentProject(projectinfo);
        }

        private void removeRecentProject(string projectinfo)
        {
            // on UI thread!
            if (ThreadParentFormHelper.CurrentThreadsParentForm.InvokeRequired)
            {
                ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
                {
                    RemoveRecentProject(projectinfo);
                });
                return;
            }

            List<JumpItem> removed_items = new List<JumpItem>();
            foreach(JumpItem item in jumpList.JumpItems)
            {
                JumpTask task = item as JumpTask;
                if (task != null)
                {
                    // Arguments hold "/jl \"<info>\"", so they are compared with that exact text.
                    if (task.CustomCategory == "Open recent" && task.Arguments == string.Format("/jl \"{0}\"", projectinfo))
                    {
                        removed_items.Add(task);
                    }
                }
            }

            foreach(JumpItem item in removed_items)
            {
                jumpList.JumpItems.Remove(item);
            }

            // Apply is called even when nothing matched.
            jumpList.Apply();
        }

        /// <summary>
        /// Implemented as remove plus add, so the renamed project ends up as the newest recent
        /// task.
        /// </summary>
        public void RenameRecentProject(string oldinfo, string newinfo)
        {
            // on UI thread!
            if (ThreadParentFormHelper.CurrentThreadsParentForm.InvokeRequired)
            {
                ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
                {
                    RenameRecentProject(oldinfo, newinfo);
                });
                return;
            }

            RemoveRecentProject(oldinfo);
            AddRecentProject(newinfo);
        }


        #endregion

        #endregion

        #region --- Private Methods ---

        /// <summary>
        /// The icons are taken by index from RentaZo.Resources.dll next to the executable; the
        /// IconIndex values must follow that DLL's icon order.
        /// </summary>
        private JumplistManager()
        {
            // The icon DLL is looked up in the folder of the entry assembly, not in the current
            // working directory.
            string exeDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            globalIconPath = Path.Combine(exeDir, "RentaZo.Resources.dll"); ;
        }

        /// <summary>
        /// Appends a task at the end of the list and takes its icon from the resource DLL.
        /// </summary>
        private void addJumpTask(string title, string arguments, IconIndex iconIndex, string category = "")
        {
            string appPath = Assembly.GetEntryAssembly().Location;
            addJumpTask(title, arguments, (int)iconIndex, globalIconPath, category);
        }

        /// <summary>
        /// Same as the overload above, but inserts at insertIndex; AddRecentProject passes 0 to put
        /// a project first.
        /// </summary>
        private void addJumpTask(string title, string arguments, IconIndex iconIndex, int insertIndex, string category = "")
        {
            string appPath = Assembly.GetEntryAssembly().Location;
            addJumpTask(title, arguments, (int)iconIndex, globalIconPath, insertIndex, category);
        }


        private void addJumpTask(string title, string arguments, int iconIndex, string iconPath, string category = "")
        {
            // Using the current item count as the insert index means appending.
            addJumpTask(title, arguments, iconIndex, iconPath, jumpList.JumpItems.Count, category);
        }

        /// <summary>
        /// Every task starts the entry assembly with arguments "/jl " plus the given text. For
        /// example, "exit" becomes "/jl exit". The title also serves as the description.
        /// </summary>
        private void addJumpTask(string title, string arguments, int iconIndex, string iconPath, int insertIndex, string category = "")
        {
            JumpTask jumpTask = new JumpTask();
            string appPath = Assembly.GetEntryAssembly().Location;

            jumpTask.Title = title;
            jumpTask.Arguments = string.Format("/jl {0}", arguments);
            jumpTask.ApplicationPath = appPath;
            jumpTask.IconResourcePath = iconPath;
            jumpTask.IconResourceIndex = iconIndex;
            // An empty category leaves CustomCategory unset; this is how the fixed tasks differ
            // from the "Open recent" ones.
            if (!string.IsNullOrEmpty(category) )
                jumpTask.CustomCategory = category;
            jumpTask.Description = title;

            jumpList.JumpItems.Insert(insertIndex, jumpTask);
        }

        private void addRecentList()
        {
            // This guard lets both Initialize and refreshRecentlist call it safely, even if the
            // list was never created.
            if (jumpList == null)
                return;

            string appPath = Assembly.GetEntryAssembly().Location;

            for (int i = 0; i < UserApplicationData.Instance.RecentProjects.Count; i++)
            {
                string projectinfo = UserApplicationData.Instance.RecentProjects.Strings[i];

                IconIndex iconindex = getProjectIcon(projectinfo);

                addJumpTask(RecentProjectManager.Instance.GetProjectName(projectinfo), String.Format("\"{0}\"", projectinfo), iconindex, category: "Open recent");
            }
        }

        /// <summary>
        /// Picks the icon for a server project. Connected (content or CG) and template-based gives
        /// TypeOnlineCCTemplate (19); connected only gives TypeOnlineCC (18); template-based only
        /// gives TypeOnlineTemplate (20); otherwise TypeOnline (17).
        /// </summary>
        public int GetIconIndex(ProjectAdminInfoBlock serverProject)
        {
            if (serverProject.RemoteProjectInfo.IsContentConnected || serverProject.RemoteProjectInfo.IsCGConnected)
            {
                if (serverProject.TemplateBased == true)
                    return (int)IconIndex.TypeOnlineCCTemplate;
            }

            if (serverProject.RemoteProjectInfo.IsContentConnected || serverProject.RemoteProjectInfo.IsCGConnected)
                return (int)IconIndex.TypeOnlineCC;

            if (serverProject.TemplateBased == true)
                return (int)IconIndex.TypeOnlineTemplate;

            return (int)IconIndex.TypeOnline;
        }

        /// <summary>
        /// Chooses the icon for a recent-project entry. Remote entries carry the icon number
        /// themselves; local entries are looked up in the project registry.
        /// </summary>
        private static IconIndex getProjectIcon(string projectinfo)
        {
            IconIndex iconindex;
            if (RecentProjectManager.IsRemoteProject(projectinfo))
            {
                // The text after the last '$' is taken as the icon number. For example, a remote
                // entry ending in "$18" gets TypeOnlineCC, and one whose last part is not an
                // integer falls back to TypeOnline.
                string[] parts = projectinfo.Split('$');

                int iconInt;
                if (Int32.TryParse(parts[parts.Count() - 1], out iconInt))
                {
                    iconindex = (IconIndex)iconInt;
                }
                else
                {
                    iconindex = IconIndex.TypeOnline;
                }
            }
            else
            {
                // local project
                ProjectAdminInfoBlock projectInfo = null;
                // For a local project, the registry entry is the one whose folder equals the
                // directory part of projectinfo; the strings must match exactly.
                string projectDir = System.IO.Path.GetDirectoryName(projectinfo);
                for (int i = 0; i < ProjectRegisty.projectList.Count; i++)
                {
                    ProjectAdminInfoBlock info = ProjectRegisty.projectList[i];
                    if (info.ProjectFolderFullPath == projectDir)
                    {
                        projectInfo = info;
                        break;
                    }
                }

                // The checks are ordered. A project not found in the registry is plain local.
                // Otherwise the first match wins: local copy (server or desktop documents),
                // handoff, server handoff, source connection, template, and finally plain local.
                if (projectInfo == null)
                {
                    iconindex = IconIndex.TypeLocal;
                }
                else if (projectInfo.LocalCopyInfo != null)
                {
                    if (projectInfo.LocalCopyInfo.ServerDocumentProject)
                    {
                        iconindex = IconIndex.TypeLocalCopyServerDocs;
                    }
                    else
                    {
                        iconindex = IconIndex.TypeLocalCopyDesktopDocs;
                    }
                }
                else if (projectInfo.CoreInfo.Type == ProjectType.Handoff)
                {
                    iconindex = IconIndex.TypeLocalHandoff;
                }
                else if (projectInfo.CoreInfo.Type == ProjectType.ServerHandoff)
                {
                    iconindex = IconIndex.TypeLocalHandoffOnline;
                }
                else if (projectInfo.SourceConnectionInfo != null)
                {
                    iconindex = IconIndex.TypeLocalCC;
                }
                else if (projectInfo.TemplateBased)
                {
                    iconindex = IconIndex.TypeLocalTemplate;
                }
                else
                {
                    iconindex = IconIndex.TypeLocal;
                }
            }
            return iconindex;
        }

        #region Windows 7 or Above Check

        /// <summary>
        /// Windows 7 is version 6.1. So 6.0 gives false, while 6.1 and any major version above 6
        /// (for example 10.0) give true.
        /// </summary>
        static bool isWinSevenOrAbove()
        {
            bool isWinSevenOrAbove = false;
            if (Environment.OSVersion.Version.Major > 6)
            {
                isWinSevenOrAbove = true;
            }
            else if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1)
            {
                isWinSevenOrAbove = true;
            }
            return isWinSevenOrAbove;
        }

        #endregion

        #endregion

        #region --- Private Enums ---

        /// <summary>
        /// Cast to int for IconResourceIndex; getProjectIcon also casts numbers parsed from remote
        /// entries back into this type.
        /// </summary>
        private enum IconIndex
        {
            Default = 0,
            Exit = 1,
            ResourceCenter = 2,
            ServerAdministrator = 3,
            TaskTracker = 4,
            TypeLocal = 5,
            TypeLocalCC = 6,
            TypeLocalCopyDesktopDocs = 7,
            TypeLocalHandoff = 8,
            TypeLocalHandoffOnline = 9,
            TypeLocalLtConnected = 10,
            TypeLocalLtImported = 11,
            TypeLocalTemplate = 12,
            TypeLtConnected = 13,
            TypeLtForeignCopy = 14,
            TypeLtLocalCopy = 15,
            TypeLtOnlineCopy = 16,
            TypeOnline = 17,
            TypeOnlineCC = 18,
            TypeOnlineCCTemplate = 19,
            TypeOnlineTemplate = 20,
            TypeLocalCopyServerDocs = 21,
        }


        #endregion

        #region --- Private variables ---
        /// <summary>
        /// Singleton
        /// </summary>
        private static JumplistManager instance = new JumplistManager();
        /// <summary>
        /// Jumplist
        /// </summary>
        private JumpList jumpList { get { return (JumpList)jumpListObject; } set { jumpListObject = value; } }
        /// <summary>
        /// The list as a plain object: the jump list is WPF's, so where WPF is not installed (Mono) this class still loads,
        /// and the public methods return before the methods that use the list.
        /// </summary>
        private object jumpListObject;
        /// <summary>
        /// Path of the resource dll containing the icons.
        /// </summary>
        private static string globalIconPath;
        #endregion
    }
}
