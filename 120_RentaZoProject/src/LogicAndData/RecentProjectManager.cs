/*
 * Maintains the user's recent-project list, which UserApplicationData stores and saves. Each entry
 * is either a local project file path or an encoded "$remote$" key for a server project. Every
 * add, remove or rename changes the list and the jump list in step, then saves and refreshes the
 * UI. The refresh enables or disables the OpenRecent command, updates each registered ribbon menu
 * on its own form, and updates the first three application-menu gallery items on the main form.
 * Initilaize must run before Instance is read.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraBars;
using System.Collections.Concurrent;
using System.Collections.Specialized;

using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;
using System.IO;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Project.LogicAndData.RecycleBin;
using System.Linq;
using RentaZo.Common.Model;

namespace RentaZo.Project.LogicAndData
{
    public class RecentProjectManager
    {
        /// <summary>
        /// Throws ApplicationException until Initilaize has created the instance; nothing is
        /// created lazily here.
        /// </summary>
        public static RecentProjectManager Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new ApplicationException("RecentProjectManager should be initialized first");
                }

                return instance;
            }
        }

        private RecentProjectManager(GalleryItem[] appMenuList)
        {
            ribbonMenuItems = new ConcurrentDictionary<Form, List<BarButtonItem>>();
            this.appMenuList = appMenuList;
        }

        /// <summary>
        /// Replaces any earlier instance and refreshes the UI at once. appMenuList needs at least
        /// MainRecentFilesItemNum (3) items, because refreshAppMenuList indexes 0 to 2
        /// unconditionally.
        /// </summary>
        public static void Initilaize(GalleryItem[] appMenuList)
        {
            instance = new RecentProjectManager(appMenuList);
            instance.updateRecentFilesUI();
        }

        /// <summary>
        /// A null or empty list is ignored. Registering the same form again replaces its list, and
        /// the menu is filled only on the next UI refresh.
        /// </summary>
        public void RegisterRibbonMenu(Form parentForm, List<BarButtonItem> ribbonMenuList)
        {
            if (ribbonMenuList == null || ribbonMenuList.Count == 0)
            {
                return;
            }
            ribbonMenuItems[parentForm] = ribbonMenuList;
        }

        /// <summary>
        /// Removing a form that was never registered does nothing.
        /// </summary>
        public void UnregisterRibbonMenu(Form parentForm)
        {
            List<BarButtonItem> dummy;
            ribbonMenuItems.TryRemove(parentForm, out dummy);
        }

        /// <summary>
        /// Read from UserApplicationData on every access; nothing is cached in this class.
        /// </summary>
        public StringRecentList RecentProjects
        {
            get
            {
                return UserApplicationData.Instance.RecentProjects;
            }
        }

        public void AddRecentProject(ProjectDocument project)
        {
            string sPath = RentaZo.ApplicationFramework.DocTypeManager.GetDocumentPath(project, project.ProjectDirectory);
            this.AddRecentProject(sPath);
        }

        /// <summary>
        /// The icon index is part of the key, so a later remove or rename only matches while
        /// GetIconIndex returns the same value for this project.
        /// </summary>
        public void AddRecentServerProject(ProjectAdminInfoBlock projectInfo)
        {
            string filePath = getRemoteFilePath(
                projectInfo.CoreInfo.Name,
                projectInfo.RemoteProjectInfo.ServerURL,
                projectInfo.RemoteProjectInfo.Guid,
                JumplistManager.Instance.GetIconIndex(projectInfo));
            AddRecentProject(filePath);

        }

        /// <summary>
        /// Decides if recentProject is a remote one.
        /// </summary>
        public static bool IsRemoteProject(string recentProject)
        {
            // Only the prefix is checked; any other string counts as a local file path.
            return recentProject.StartsWith("$remote$");
        }

        /// <summary>
        /// Non-remote entries return empty strings and Guid.Empty instead of throwing.
        /// </summary>
        public void GetRecentServerProjectInfos(string recentProject, out string serverProjectName, out string serverAdress, out Guid serverProjectId)
        {
            if (!IsRemoteProject(recentProject))
            {
                serverProjectName = string.Empty;
                serverAdress = string.Empty;
                serverProjectId = Guid.Empty;
                return;
            }

            // For example, "$remote$A|B$srv$<guid>$2" splits into "", "remote", "A|B", "srv",
            // "<guid>" and "2". The name is then restored to "A$B", and the icon index is not
            // returned.
            string[] parts = recentProject.Split('$');
            serverProjectName = parts[2].Replace('|', '$');
            serverAdress = parts[3];
            serverProjectId = Guid.Parse(parts[4]);
        }

        /// <summary>
        /// A remote entry gives "name [server]". A local path gives its folder's name, so
        /// C:\Projects\Alpha\Alpha.proj gives "Alpha".
        /// </summary>
        public string GetProjectName(string projectFilePath)
        {
            if (IsRemoteProject(projectFilePath))
            {
                string serverProjectName, serverAdress;
                Guid serverProjectId;
                GetRecentServerProjectInfos(projectFilePath, out serverProjectName, out serverAdress, out serverProjectId);
                return string.Format("{0} [{1}]", serverProjectName, serverAdress);
            } 
            
            return Path.GetFileName(Path.GetDirectoryName(projectFilePath));
        }

        /// <summary>
        /// Updates the list, then the jump list, then saves; save also refreshes the menus.
        /// </summary>
        public void AddRecentProject(string projectFilePath)
        {
            this.RecentProjects.AddAndSetLast(projectFilePath);
            JumplistManager.Instance.AddRecentProject(projectFilePath);
            save();
        }

        public void RemoveRecentServerProject(ProjectAdminInfoBlock projectInfo)
        {
            string filePath = getRemoteFilePath(
                projectInfo.CoreInfo.Name,
                projectInfo.RemoteProjectInfo.ServerURL,
                projectInfo.RemoteProjectInfo.Guid,
                JumplistManager.Instance.GetIconIndex(projectInfo));
            RemoveRecentProject(filePath);
        }

        /// <summary>
        /// Entries not in the list return early, so the jump list and the saved data are left
        /// untouched.
        /// </summary>
        public void RemoveRecentProject(string projectFilePath)
        {
            if (!RecentProjects.Strings.Contains(projectFilePath))
            {
                return;
            }

            RecentProjects.Remove(projectFilePath);
            JumplistManager.Instance.RemoveRecentProject(projectFilePath);
            save();
        }

        /// <summary>
        /// Static, so it works before Initilaize. Only local entries whose file is missing are
        /// dropped, and remote entries are always kept. Removals are collected first because
        /// removing inside the foreach would change Strings while it is enumerated. It saves only
        /// when something was removed and does not refresh the UI.
        /// </summary>
        public static void RemoveNonExistingProjectsFromUserProfile()
        {
            StringCollection collectionToRemove = new StringCollection();
            foreach (string recentProject in UserApplicationData.Instance.RecentProjects.Strings)
            {
                if (!IsRemoteProject(recentProject))
                {
                    if (File.Exists(recentProject))
                    {
                        continue;
                    }

                    collectionToRemove.Add(recentProject);
                }
            }

            foreach (string collectionItemToRemove in collectionToRemove)
            {
                UserApplicationData.Instance.RecentProjects.Remove(collectionItemToRemove);
            }

            if (collectionToRemove.Count > 0)
            {
                UserApplicationData.Instance.saveUserAppData();
            }
        }

        /// <summary>
        /// Non-server projects are ignored. oldName defaults to the current CoreInfo.Name, so pass
        /// it explicitly when the project info already carries the new name. Both keys share URL,
        /// GUID and icon index.
        /// </summary>
        public void RenameRecentProject(ProjectAdminInfoBlock projectInfo, string newName, string oldName = null)
        {
            if (projectInfo.CoreInfo.Type != ProjectType.ServerProject)
            {
                return;
            }
            Guid guid = projectInfo.RemoteProjectInfo.Guid;
            string url = projectInfo.RemoteProjectInfo.ServerURL;
            int icon = JumplistManager.Instance.GetIconIndex(projectInfo);
            oldName = oldName ?? projectInfo.CoreInfo.Name;
            string oldFilePath = getRemoteFilePath(oldName, url, guid, icon);
            string newFilePath = getRemoteFilePath(newName, url, guid, icon);
            RenameRecentProject(oldFilePath, newFilePath);
        }

        /// <summary>
        /// Does nothing when oldFilePath is absent. Otherwise the new key is added through
        /// AddAndSetLast, the same call AddRecentProject uses, and the jump list is renamed to
        /// match.
        /// </summary>
        public void RenameRecentProject(string oldFilePath, string newFilePath)
        {
            if (!RecentProjects.Strings.Contains(oldFilePath))
            {
                return;
            }

            RecentProjects.Remove(oldFilePath);
            RecentProjects.AddAndSetLast(newFilePath);
            JumplistManager.Instance.RenameRecentProject(oldFilePath, newFilePath);
            save();
        }

        public void RefreshCommandUI()
        {
            this.updateRecentFilesUI();
        }

        /// <summary>
        /// Persists first, then refreshes the UI from the saved list.
        /// </summary>
        private void save()
        {
            UserApplicationData.Instance.saveUserAppData();
            this.updateRecentFilesUI();
        }
        
        /// <summary>
        /// With no edition, or one below OfflineLimited, OpenRecent is disabled and the menus are
        /// left as they are. Otherwise the command is enabled only when the list is non-empty.
        /// </summary>
        private void updateRecentFilesUI()
        {
            Edition theEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
            if (theEdition == null || theEdition.EditionType < RentaZo.Activator.Common.Edition.EditionTypes.OfflineLimited)
            {
                ((IAppModel)ClientApplication.Instance).AppLevelCommandHandler
                        .CommandBindingTable[AppCommands.OpenRecent].IsEnabled = false;
                return;
            }
            UserApplicationData appData = UserApplicationData.Instance;
            StringRecentList recentProjects = appData.RecentProjects;
            ((IAppModel)ClientApplication.Instance).AppLevelCommandHandler
                .CommandBindingTable[AppCommands.OpenRecent].IsEnabled = recentProjects.Count > 0;

            foreach (var item in ribbonMenuItems)
            {
                Form parentForm = item.Key;
                List<BarButtonItem> buttons = item.Value;
                // buttons is declared inside the loop, so each queued call refreshes its own
                // form's list on that form's thread.
                parentForm.AsyncInvoke(() => this.refreshRibbonMenuList(buttons));
            }
            UIThreadInvokeService.ApplicationMainForm.AsyncInvoke(refreshAppMenuList);
        }

        /// <summary>
        /// With two recent projects, gallery items 0 and 1 get captions and are shown, while item 2
        /// is hidden.
        /// </summary>
        private void refreshAppMenuList()
        {
            StringRecentList recentProjects = UserApplicationData.Instance.RecentProjects;
            for (int i = 0; i < MainRecentFilesItemNum; i++)
            {
                if (recentProjects.Count > i)
                {
                    appMenuList[i].Visible = true;
                    appMenuList[i].Caption = getRecentItemCaption(i);
                    appMenuList[i].ResetSuperTip();
                }
                else
                {
                    appMenuList[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// The number of registered buttons sets how many entries are shown; extra buttons beyond
        /// the list length are hidden.
        /// </summary>
        private void refreshRibbonMenuList(List<BarButtonItem> menuList)
        {
            StringRecentList recentProjects = UserApplicationData.Instance.RecentProjects;
            for (int i = 0; i < menuList.Count; i++)
            {
                BarButtonItem recentItem = menuList[i];

                if (recentProjects.Count > i)
                {
                    recentItem.Visibility = BarItemVisibility.Always;
                    recentItem.Caption = getRecentItemCaption(i);
                }
                else
                {
                    recentItem.Visibility = BarItemVisibility.Never;
                }
            }
        }

        /// <summary>
        /// Builds the caption the same way GetProjectName does, for the entry at index.
        /// </summary>
        private string getRecentItemCaption(int index)
        {
            StringRecentList recentProjects = UserApplicationData.Instance.RecentProjects;
            if (IsRemoteProject(recentProjects.Strings[index]))
            {
                string serverProjectName, serverAdress;
                Guid serverProjectId;
                GetRecentServerProjectInfos(recentProjects.Strings[index], out serverProjectName, out serverAdress, out serverProjectId);
                return string.Format("{0} [{1}]", serverProjectName, serverAdress);
            }
            else
            {
                return Path.GetFileName(Path.GetDirectoryName(recentProjects.Strings[index]));
            }
        }

        /// <summary>
        /// Any '$' in the name becomes '|' so the name stays one field when the key is split on
        /// '$'. GetRecentServerProjectInfos reverses this.
        /// </summary>
        private string getRemoteFilePath(string projectName, string serverUrl, Guid projectGuid, int iconIndex)
        {
            return string.Format("$remote${0}${1}${2}${3}",
                projectName.Replace('$', '|'),
                serverUrl,
                projectGuid,
                iconIndex);
        }

        /// <summary>
        /// Number of application-menu gallery slots refreshed; appMenuList must be at least this
        /// long.
        /// </summary>
        private const int MainRecentFilesItemNum = 3;

        private static RecentProjectManager instance;
        /// <summary>
        /// Keyed by form, so each window registers at most one button list.
        /// </summary>
        private readonly ConcurrentDictionary<Form, List<BarButtonItem>> ribbonMenuItems;
        private GalleryItem[] appMenuList;
    }
}
