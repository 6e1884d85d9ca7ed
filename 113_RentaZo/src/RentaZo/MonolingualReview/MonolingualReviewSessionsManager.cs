/*
 * Keeps a project's list of monolingual review sessions in an MRProjectInfo object and persists it
 * as XML in the project directory. LoadProjectMRInfo or SetProject must set the directory first;
 * until then SaveProjectMRInfo writes nothing. Registering and deleting sessions change the list
 * and save it at once. Session data directories come from the project directory, the data folder
 * name and the session's document GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.MonolingualReview
{ 
    /// <summary>
    /// Manages Monolingual Review sessions for a project and stores their list in the project's info file.
    /// </summary>
    public class MonolingualReviewSessionsManager
    {
        public const string InfoFileName = "MonolingualReview.xml";
        public const string DataDirName = "MonolingualReview";

        /// <summary>
        /// Starts empty so the properties work before any load; LoadProjectMRInfo replaces it.
        /// </summary>
        MRProjectInfo info = new MRProjectInfo();
        /// <summary>
        /// Null until SetProject or LoadProjectMRInfo runs, and while null no save happens.
        /// </summary>
        string projectDirectory;

        public IEnumerable<MRSessionInfo> Sessions
        {
            get
            {
                return info.Sessions;
            }
        }
        public int SessionCount
        {
            get
            {
                return info.Sessions.Count;
            }
        }

        /// <summary>
        /// Nullable!
        /// </summary>
        public RentaZo.ReferenceDocuments.Common.CorpusInfo ReviewDocCorpusInfo
        {
            get { return info.ReviewDocCorpusInfo; }
            set { info.ReviewDocCorpusInfo = value; }
        }
        /// <summary>
        /// Linear search by DocumentGuid that returns null when nothing matches; RegisterNew keeps
        /// the GUIDs unique.
        /// </summary>
        public MRSessionInfo this[Guid sessionId]
        {
            get
            {
                foreach (MRSessionInfo s in this.Sessions)
                {
                    if (s.DocumentGuid == sessionId)
                        return s;
                }
                return null;
            }
        }

        public static string GetProjectInfoFilePath(string projectDirectory)
        {
            // An empty string is rejected just like null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(projectDirectory))
                throw new ArgumentNullException("projectDirectory");

            return Path.Combine(projectDirectory, InfoFileName);
        }
        public static string GetMRSessionDir(string projectDirectory, MRSessionInfo sessionInfo)
        {
            if (string.IsNullOrEmpty(projectDirectory))
                throw new ArgumentNullException("projectDirectory");

            if (sessionInfo == null)
                throw new ArgumentNullException("sessionInfo");

            // For project directory P the result is P\MonolingualReview\ followed by the session
            // GUID in its default string form.
            return Path.Combine(Path.Combine(projectDirectory, DataDirName), sessionInfo.DocumentGuid.ToString());
        }
        public void SetProject(string projectDirectory)
        {
            if (string.IsNullOrEmpty(projectDirectory))
                throw new ArgumentNullException("projectDirectory");
            // Sets only the directory and leaves the loaded session list as it is.
            this.projectDirectory = projectDirectory;
        }
        public void LoadProjectMRInfo(string projectDirectory)
        {
            if (string.IsNullOrEmpty(projectDirectory))
                throw new ArgumentNullException("projectDirectory");

            this.projectDirectory = projectDirectory;
            string filePath = GetProjectInfoFilePath(projectDirectory);
            // A missing info file is not an error, and the manager continues with an empty list.
            if (File.Exists(filePath))
            {
                info = SerializationHelper.DeserializeXML<MRProjectInfo>(filePath);
                if (info.ReviewDocCorpusInfo != null)
                {
                    string reviewDocPath = Path.Combine(projectDirectory, DataDirName);
                    // This is an ordinal string comparison, so any difference, even in case or a
                    // trailing separator, rewrites the corpus path to the project's data folder
                    // and saves straight away.
                    if (reviewDocPath != info.ReviewDocCorpusInfo.FullPath)
                    {
                        //Since we are just moving and deleting directories and not renaming these,
                        //the paths will be broken. So let's just update this to be safe.
                        info.ReviewDocCorpusInfo.FullPath = reviewDocPath;
                        this.SaveProjectMRInfo();
                    }
                }
            }
            else
            {
                info = new MRProjectInfo();
            }
        }
        public void SaveProjectMRInfo()
        {
            if (projectDirectory != null)
                SerializationHelper.SerializeXML(info, GetProjectInfoFilePath(projectDirectory));
        }

        /// <summary>
        /// Only the first session with the GUID is cleaned up and removed. AssertNotOpen runs
        /// before cleanup, so if it throws, nothing is removed or saved. The list is saved even
        /// when no session matched.
        /// </summary>
        public void DeleteSession(Guid guid, ProjectMRCorpusManager mrCorpusManager)
        {
            for (int i = 0; i < info.Sessions.Count; i++)
            {
                if (info.Sessions[i].DocumentGuid == guid)
                {
                    MonolingReviewDocument.AssertNotOpen(guid);
                    MonolingReviewDocument.OnCleanup(projectDirectory, info.Sessions[i], mrCorpusManager);
                    info.Sessions.RemoveAt(i);
                    break;
                }
            }
            SaveProjectMRInfo();
        }
        public void RegisterNew(MRSessionInfo mrSessionInfo)
        {
            if (mrSessionInfo == null)
                throw new ArgumentNullException("mrSessionInfo");
            // A duplicate DocumentGuid is refused before adding, which keeps the indexer's lookup
            // unique.
            if (info.Sessions.Find(delegate (MRSessionInfo x) { return x.DocumentGuid == mrSessionInfo.DocumentGuid; }) != null)
                throw new InvalidOperationException("");

            info.Sessions.Add(mrSessionInfo);

            SaveProjectMRInfo();
        }
    }
}
