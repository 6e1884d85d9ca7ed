/*
 * Keeps the locally known project records in memory and persists them as XML in a file under the
 * user's application data folder, alongside the single attached local project and a set of
 * attached server projects. The static constructor builds the file path and loads the list.
 * AddProject and Remove rewrite the whole file on each change and update the local resource cache.
 * Attach and Detach track one local project ID, refreshing an opened online project window's
 * checkout button when the record has local copy info. Attached server project IDs live only in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
    /// <summary>
    /// A static class that keeps the list of projects that are known
    /// by the local app.
    /// </summary>
    public static class ProjectRegisty
    {
        /// <summary>
        /// Public and mutable, so callers can change it directly; such changes reach the file only
        /// on the next SaveList.
        /// </summary>
        public static List<ProjectAdminInfoBlock> projectList;
        static string myFileName;
        static Guid attachedProjectID;
        static List<Guid> attachedServerProjectIDs;

        public static Guid AttachedProjectID { get { return attachedProjectID; } }
        public static List<Guid> AttachedServerProjectIDs { get { return attachedServerProjectIDs; } }
        
        static ProjectRegisty()
        {
            attachedProjectID = Guid.Empty;
            attachedServerProjectIDs = new List<Guid>();
            // The file path is the application data folder, then AppDefines.ClientAppDirName, then
            // ProjectRegistry.dat.
            myFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
            myFileName = Path.Combine(myFileName, "ProjectRegistry.dat");
            LoadList();
        }

        public static void LoadList()
        {
            if (SafeSaveLoadFileStream.FileExists(myFileName))
            {
                projectList = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<List<ProjectAdminInfoBlock>>(myFileName, true);
                // Server-project records are stripped on every load. A loaded list therefore holds
                // only local projects, though ones added later are written by SaveList while in
                // memory.
                DeleteRemoteItems();
            }
            else
                projectList = new List<ProjectAdminInfoBlock>();
        }

        /// <summary>
        /// Online projects should not be stored.
        /// </summary>
        private static void DeleteRemoteItems()
        {
            // Builds a new list instead of removing inside the foreach, since changing a List
            // while enumerating it throws.
            List<ProjectAdminInfoBlock> tmp = new List<ProjectAdminInfoBlock>();
            foreach (ProjectAdminInfoBlock cibl in projectList)
                if (cibl.CoreInfo.Type != ProjectType.ServerProject)
                    tmp.Add(cibl);
            projectList = tmp;
        }

        public static void SaveList()
        {
            SerializationHelper.SerializeXML(projectList, myFileName);
        }

        public static void AddProject(ProjectAdminInfoBlock paid)
        {
            // Delete the project with the same ID
            ProjectAdminInfoBlock toDelete = null;
            // Matches on CoreInfo.ID and stops at the first hit, so if duplicates exist only the
            // first is replaced.
            foreach (ProjectAdminInfoBlock cibl in projectList)
                if (cibl.CoreInfo.ID == paid.CoreInfo.ID)
                {
                    toDelete = cibl;
                    break;
                }

            if (toDelete != null)
            {
                projectList.Remove(toDelete);
                // The incoming AuthoritativeLocalCopy is always overwritten by the old record's
                // value when an older record with the same ID exists.
                paid.AuthoritativeLocalCopy = toDelete.AuthoritativeLocalCopy; // keep the local location from the old project
            }
            projectList.Add(paid);
            SaveList();

            // Runs after saving, so the cache is updated even though the file already holds the
            // new record.
            LogicAndData.AppModel.LocalResourceUsedInProjectCache.Instance.UpdateResourceInfos(paid);
        }

        public static void Attach(ProjectAdminInfoBlock paid)
        {
            if (paid.RemoteProjectInfo != null)
                throw new ApplicationException("Use the the AttachServerProject function for online projects.");

            AddProject(paid);
            // Only one local project can be attached. A second Attach replaces the ID without
            // detaching the previous project.
            attachedProjectID = paid.CoreInfo.ID;

            if (paid.LocalCopyInfo != null)
            {
                if (ManageOnlineProjectManager.Instance.OnlineProjectIsOpened(paid.LocalCopyInfo.ServerProjectGuid))
                    ManageOnlineProjectManager.Instance.RefreshOnlineProjectWindowCheckoutButton(paid.LocalCopyInfo.ServerProjectGuid);
            }
        }

        public static void AttachServerProject(Guid serverProjectGuid)
        {
            // Keeps the list free of duplicates, so attaching the same Guid twice leaves one
            // entry.
            if (!attachedServerProjectIDs.Contains(serverProjectGuid))
                attachedServerProjectIDs.Add(serverProjectGuid);
        }

        public static void Detach(Guid pid)
        {
            // Nothing attached makes Detach a no-op for any pid, including one that would
            // otherwise throw below.
            if (attachedProjectID == Guid.Empty)
                return;

            if (pid != attachedProjectID)
            {
                string msg = "You are trying to detach a project that is not the currently attached one.\r\n\r\n";

                msg += "Current: " + attachedProjectID.ToString() + "\r\n";
                msg += "To detach: " + pid.ToString();

                throw new Exception(msg);
            }

            // Cleared before the lookup, so the project counts as detached even if no record with
            // that ID is found.
            attachedProjectID = Guid.Empty;

            foreach (ProjectAdminInfoBlock cibl in projectList)
                if (cibl.CoreInfo.ID.Equals(pid))
                {
                    // Both the break and the return end the method; the window is refreshed only
                    // when local copy info exists and its online project is opened.
                    if (cibl.LocalCopyInfo == null || !ManageOnlineProjectManager.Instance.OnlineProjectIsOpened(cibl.LocalCopyInfo.ServerProjectGuid))
                        break;

                    ManageOnlineProjectManager.Instance.RefreshOnlineProjectWindowCheckoutButton(cibl.LocalCopyInfo.ServerProjectGuid);
                    return;
                }
        }

        public static void DetachServerProject(Guid pid)
        {
            if (!attachedServerProjectIDs.Contains(pid))
                return;
            attachedServerProjectIDs.Remove(pid);
        }

        public static void Remove(ProjectAdminInfoBlock paid)
        {
            ProjectAdminInfoBlock toDelete = null;
            foreach (ProjectAdminInfoBlock cibl in projectList)
                if (cibl.CoreInfo.ID == paid.CoreInfo.ID)
                {
                    toDelete = cibl;
                    break;
                }

            if (toDelete != null)
            {
                // Removing the record leaves attachedProjectID untouched, even when it is the
                // attached project.
                projectList.Remove(toDelete);
                SaveList();

                LogicAndData.AppModel.LocalResourceUsedInProjectCache.Instance.Remove(toDelete.CoreInfo.ID);

                if (toDelete.LocalCopyInfo != null)
                {
                    if (ManageOnlineProjectManager.Instance.OnlineProjectIsOpened(toDelete.LocalCopyInfo.ServerProjectGuid))
                        ManageOnlineProjectManager.Instance.RefreshOnlineProjectWindowCheckoutButton(toDelete.LocalCopyInfo.ServerProjectGuid);
                }
            }
        }
    }
}
