/*
 * Serves server-side project operations to remote clients through one process-wide instance, which
 * CreateInstance builds at startup and the Instance property returns. Many calls first check the
 * caller's project right with AssertRight and then delegate to ServerProjectDAL, often inside a
 * TransactionAndConnectionScope that commits only when CompleteTran is reached. Long operations,
 * namely saving a project, statistics, pre-translation, reports, adding languages and
 * distribution, are wrapped as jobs started on ServerJobManager, and the job id goes back to the
 * client. Uploads run through UploadFileStart, UploadFileBytes and UploadFileEnd, which keep an
 * open FileStream in the caller's session state between calls, while downloads read blocks
 * directly from the project folder under ProjectDataPath. Paths built from client input are
 * resolved through GetPathWithinFolder so they stay inside their folder.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Transactions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using GenuineChannels;
using GenuineChannels.Remoting;

using RentaZo.DocConverterFramework;

using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Job;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;

using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.TranslationMemory;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.EMailNotification;

using RentaZo.Networking.DAL;
using RentaZo.Networking.BLL.Security;
using RentaZo.Networking.BLL.JobManagement;
using RentaZo.Security;
using RentaZo.Security.Server;
using RentaZo.Networking.BLL.ServerDocument;
using RentaZo.Networking.BLL.TranslationMemory;
using RentaZo.Networking.BLL.ReferenceDocuments;
using RentaZo.Networking.BLL.ResFx;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.Networking.BLL.EMailNotification;
using RentaZo.MTInterfaces;
using RentaZo.Project;
using RentaZo.Common.ResFx;
// The namespaces RentaZo.DocConverterFramework.Converters.RTF/.TTX/.FOX/.WebPage, RentaZo.Networking.Common.Resources/.Translation/
// .ReferenceDocuments and RentaZo.Networking.BLL.Helpers/.Translation it named are in no part (what it takes from them is in no part either).
using ServerProjectAddLanguageParams = RentaZo.Networking.Common.ServerProject.ServerProjectAddLanguagesParams; // the older name of 062's
using StatisticsOptions = RentaZo.Networking.Common.ServerProject.StatisticsOptions; // 062's (the server's); 120's RentaZo.Project one is the client's
using JobFailedException = RentaZo.Networking.BLL.JobManagement.JobFailedException; // the server's own (ThrowOrEncapsulateAndThrow), not 105's
using NotificationMessageTypes = RentaZo.Networking.BLL.EMailNotification.NotificationMessageTypes; // the server's own mail types, not 105's
using Bridarix.Utils; // Log and TextTools are Bridarix.Utils'
using RentaZo.Generic; // Distribution (src/EMailNotification/Distribution.cs)
using ServerProjectModificationJob = RentaZo.Networking.BLL.JobManagement.ServerProjectModificationJob; // the server's own, not 120's client job

namespace RentaZo.Networking.BLL.ServerProject
{
    /// <summary>
    /// Class for managing server projects. 
    /// This class is not remoted itself but its instance is, as it is one of the remote service.
    /// </summary>
    // 062's IServerProjectManager, IServerProjectMTManager, IOnlineProjectFilesystemManager, IProjectArchiveManager and IWebPMManager are
    // another version of the server's project service contract (196 members of the current ones are missing: WrapUpProject,
    // ListServerProjectTranslationDocs2, ListHandoffPackages, the CG/autopilot/automation, pricing, archive, filesystem and MT calls ...,
    // whose host is not in the first commit, and its List* calls return the older collections): this older implementation keeps its
    // own members and does not declare that interface.
    public class ServerProjectManager : MarshalByRefObject, IDisposable
    {
        private const string sourceForLog = "Server Project manager";

        /// <summary>
        /// Collection with the logged in user's accepted UI languages
        /// </summary>
        private StringCollection languages;

        #region Singleton
        /// <summary>
        /// Set only by CreateInstance, and each call to it replaces the previous instance. Until
        /// the first call, reading Instance throws ApplicationException instead of returning null.
        /// </summary>
        private static ServerProjectManager _instance;

        /// <summary>
        /// One and only instance of this singleton
        /// </summary>
        public static ServerProjectManager Instance
        {
            get 
            {
                if (_instance == null)
                {
                    throw new ApplicationException("ServerProjectManager singleton instance not created.");
                }

                return _instance; 
            }
        }
        
        /// <summary>
        /// Creates the singleton instance.
        /// 
        /// It is created in RentaZo ServerBootstrapper.
        /// </summary>        
        public static ServerProjectManager CreateInstance(StringCollection supportedLanguages)
        {
            _instance = new ServerProjectManager(supportedLanguages);
            return _instance;
        }

        #endregion

        /// <summary>
        /// Read from the server configuration singleton on each access rather than cached in this
        /// object, so every folder path below is built from the current configured value.
        /// </summary>
        private string ProjectDataPath
        {
            get
            {
                return ServerConfig.Instance.ProjectDataPath;
            }
        }

        #region singleton helper methods

        /// <summary>
        /// called on server initialization
        /// </summary>
        /// <param name="supportedLanguages">The languages the UI supports (e.g. "en" "hu")</param>
        private ServerProjectManager(StringCollection supportedLanguages)
        {
            // At design time nothing is set up: languages stays null, no folder is created and no
            // migration runs. At run time all three happen once, when CreateInstance builds the
            // instance.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                languages = supportedLanguages;

                // make sure the required dirs exist
                if (!Directory.Exists(ProjectDataPath))
                {
                    // Creates the root folder under which each project's folder lives. Every
                    // project folder is named after its project and sits directly beneath this
                    // root.
                    Directory.CreateDirectory(ProjectDataPath);
                }

                // Runs after the folder check and before the instance is returned from
                // CreateInstance, so it has finished before any remote call can reach this object.
                ServerProjectDAL.Migrate();
            }
        }

        /// <summary>
        /// Called by the remoting framework if this object is released and disposed by the FCL.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Returning null gives the remoted instance an unlimited lease, so the remoting runtime
        /// does not discard the singleton while the server runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion

        #region IServerProjectManager Members

        /// <summary>
        /// When a user chooses a project for editing, the Server needs to figure out with which Global Resources
        /// the user can work with in conjunction with this project.
        /// </summary>
        public void ConnectProject(Guid projectGuid)
        {
            // The access check comes first, so a caller without basic access to the project has
            // nothing recorded in their session.
            ServerDocumentManager.CheckBasicAccessToProjectForOnlineProject(projectGuid);

            ServerProjectDAL.GetServerProject(projectGuid);

            // The resource ids assigned to the project are sorted ascending before they are
            // stored, so the session info holds them in a fixed order whatever order the DAL
            // returned them in.
            Guid[] resourceIds = ServerProjectDAL.GetResourcesAssignedToProject(projectGuid);
            Array.Sort(resourceIds);

            // The role is stored as its int value. GetUserRoleInServerProject gives -1 for a
            // caller who is not a member of the project, and that value is stored as is.
            Session.Current.AddProjectInfo(new ServerProjectSessionInfo(
                projectGuid,
                (int)GetUserRoleInServerProject(projectGuid, Session.Current.UserSid),
                resourceIds));
        }

        /// <summary>
        /// when a user disposes a form editing a project, the Server must forget the accessible Global Resources for that project
        /// </summary>
        public void DisconnectProject()
        {
            // Removes only the session's current project info, the entry an earlier ConnectProject
            // in the same session added.
            Session.Current.RemoveCurrentProjectInfo();
        }

        /// <returns>Information about server projects</returns>
        public ServerProjectInfoCollecion ListServerProject(bool includeClosed)
        {
            // Not filtered by caller; includeClosed alone decides whether closed projects appear
            // in the list.
            return ServerProjectDAL.ListServerProjects(includeClosed);
        }

        /// <summary>
        /// List projects when a user connects to a project.
        /// </summary>
        public ServerProjectInfoCollecion ListServerProjectOfCallingUserForConnect()
        {
            return ServerProjectDAL.ListServerProjectsOfUser(Session.Current.UserSid);
        }

        /// <summary>
        /// List projects when managing project server.
        /// </summary>
        public ServerProjectInfoCollecion ListServerProjectForManagement(bool includeClosed)
        {
            // System administrators get every project. Anyone else gets only the projects the DAL
            // returns as manageable for their user id, with the same includeClosed rule.
            if (RolePermissionValidator.IsInRole(Role.Admin))
            {
                return ServerProjectDAL.ListServerProjects(includeClosed);
            }
            else
            {
                return ServerProjectDAL.ListServerProjectsForManagement(includeClosed, Session.Current.UserSid);
            }
        }

        /// <summary>
        /// Set the closed state of a project.
        /// </summary>
        public void SetServerProjectClosedStatus(Guid serverProjectGuid, ServerProjectStatus status)
        {
            // Needs the project Admin permission. AssertRight waives this check for system
            // administrators when the BC2008 security mode is configured.
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);
            
            ServerProjectDAL.SetServerProjectClosedStatus(serverProjectGuid, status);
        }

        /// <summary>
        /// Remove project with all it's information from the database.
        /// </summary>
        public void DeleteProject(Guid serverProjectGuid)
        {
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);

            // The project row is read before anything is deleted, because its name is needed after
            // the database deletion to find the folder on disk.
            ServerProjectInfo spi = ServerProjectDAL.GetServerProject(serverProjectGuid);
            if (spi == null)
            {
                // A project that no longer exists goes to SqlHelper.ThrowRecordDeletedException
                // before any document or row is touched.
                SqlHelper.ThrowRecordDeletedException();
            }
            
            // Document data and the project row are removed in one transaction with a ten-minute
            // timeout, documents first. If either step throws, CompleteTran is never reached and
            // the scope is disposed without committing.
            using (TransactionAndConnectionScope tcs = new TransactionAndConnectionScope(
                new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 10, 0))))
            {
                // delete project from DAL (do this in a transaction of it's own)
                ServerDocumentManager.Instance.DeleteProject(serverProjectGuid);

                ServerProjectDAL.DeleteServerProject(serverProjectGuid);
                
                tcs.CompleteTran();
            }

            // The folder is removed only after the commit, outside the transaction, and any error
            // while deleting it is swallowed. The database deletion therefore stands even when
            // files remain on disk.
            if (Directory.Exists(GetProjectDir(spi.Name)))
            {
                try
                {
                    Directory.Delete(GetProjectDir(spi.Name), true);
                }
                catch
                {
                }
            }
        }

        public string GetUniqueNameForServerProjectClone(Guid serverProjectGuid)
        {
            using (new TransactionAndConnectionScope())
            {
                // Passes null as the name. CloneProject instead passes the requested name, to
                // check it against the names already in use.
                return ServerProjectDAL.GetUniqueNameForServerProjectClone(serverProjectGuid, null);
            }
        }

        /// <summary>
        /// Clones the given project. 
        /// </summary>
        public bool CloneProject(ServerProjectCloneSettings settings)
        {
            // Empty names, and names that TextTools rejects for invalid characters or reserved
            // names, are refused before any right check or database access.
            if (string.IsNullOrEmpty(settings.ProjectName) || TextTools.HasInvalidCharsOrReservedNames(settings.ProjectName))
            {
                throw new UserException(ExceptionMessageSources.Common_Exception, "Project.InvalidName");
            }

            // Only who manages the project (its project managers, 1000 on it) takes its users and resources into a copy.
            AssertRight(settings.OldServerProjectGuid, ServerProjectPCR.Permissions.Admin);

            // Loads the whole original: info, users, documents, resources and TM defaults. The
            // fields and lists of the clone are then copied from this object.
            ServerProjectDetailedInfo projectInfo = GetProjectDetailedInfo(settings.OldServerProjectGuid);

            // ID and Name are set separately here.
            ServerProjectDetailedInfo newProject = new ServerProjectDetailedInfo();
            // The clone gets a new GUID and the current time. Languages, deadline, closing time,
            // subject, domain, client and project ids, description, flags, project type and
            // distribution flag are copied. The forum GUID is kept only when communication is
            // enabled. The caller's SID, an empty GUID, three zeros and a Clean status are new
            // values, not copies.
            newProject.ServerProjectInfo = new ServerProjectInfo(
                Guid.NewGuid(),
                settings.ProjectName,
                DateTime.Now,
                projectInfo.ServerProjectInfo.SourceLangCode,
                projectInfo.ServerProjectInfo.TargetLangCodes,
                projectInfo.ServerProjectInfo.Deadline,
                projectInfo.ServerProjectInfo.TimeClosed,
                projectInfo.ServerProjectInfo.Subject,
                projectInfo.ServerProjectInfo.Domain,
                projectInfo.ServerProjectInfo.ClientID,
                projectInfo.ServerProjectInfo.ProjectID,
                projectInfo.ServerProjectInfo.Description, // 062's 23-argument constructor (238's row order) takes the description after the project id
                settings.EnableCommunication ? settings.ForumGuid : Guid.Empty,
                settings.EnableCommunication,
                projectInfo.ServerProjectInfo.Flags,
                Session.Current.UserSid,
                Guid.Empty, 
                0, 0, 0,
                RentaZo.Common.DocumentStatus.Clean, // the older None: no document status yet
                projectInfo.ServerProjectInfo.ProjectType, // the 23-argument constructor also takes the project type: the clone's is the original's
                projectInfo.ServerProjectInfo.IsDistributed);

            // When notifications are not cloned, both project-manager notifications are switched
            // on. When they are cloned, both flags are copied from the original.
            if (!settings.CloneEmailNotifications)
            {
                newProject.ServerProjectInfo.NotifyPMOnDocumentStatusChange = true;
                newProject.ServerProjectInfo.NotifyPMOnProjectStatusChange = true;
            }
            else
            {
                newProject.ServerProjectInfo.NotifyPMOnDocumentStatusChange = projectInfo.ServerProjectInfo.NotifyPMOnDocumentStatusChange;
                newProject.ServerProjectInfo.NotifyPMOnProjectStatusChange = projectInfo.ServerProjectInfo.NotifyPMOnProjectStatusChange;
            }

            // Everything from the name check to the permission update shares one scope. The early
            // return and any exception leave the scope uncompleted, so no part of the clone is
            // committed.
            using (var tcs = new TransactionAndConnectionScope())
            {
                // The DAL is asked for a unique clone name based on the requested one, and the two
                // are compared ignoring case. For example, requesting "Alpha" and getting "alpha"
                // back proceeds; any other returned name is treated as a clash, and the method
                // returns false.
                string uniqueName = ServerProjectDAL.GetUniqueNameForServerProjectClone(settings.OldServerProjectGuid, settings.ProjectName);
                if (!uniqueName.ToLower(CultureInfo.InvariantCulture).Equals(settings.ProjectName.ToLower(CultureInfo.InvariantCulture)))
                {
                    return false;
                }

                // The project row is written before the user, resource and notification rows that
                // carry its GUID.
                ServerProjectDAL.ApplyServerProjectChange(newProject.ServerProjectInfo);

                newProject.ServerURL = ServerConfig.Instance.ClientConnectAddressApplied;
                // When users are not cloned, the caller becomes the clone's only user, with the
                // project manager role.
                if (settings.CloneUsers)
                {
                    newProject.ServerProjectUsers = this.ListServerProjectUsers(settings.OldServerProjectGuid);
                }
                else
                {
                    newProject.ServerProjectUsers = new ServerProjectUserInfoCollection();
                    newProject.ServerProjectUsers.Add(new ServerProjectUserInfo(new Sid(Session.Current.UserSid), ServerProjectRoles.ProjectManager, true));
                }

                if (newProject.ServerProjectUsers != null)
                {
                    ServerProjectDAL.ApplyServerProjectUserChanges(newProject.ServerProjectUsers, newProject.ServerProjectInfo.Guid);
                }

                // TMs are passed as (GUID, language) pairs, and the primary ones again as a
                // language-to-GUID map. For example, a primary German TM T1 and a French TM T2
                // give the pairs (T1, de) and (T2, fr) and the primary map de→T1.
                if (settings.CloneTMsAndTBs)
                {
                    // TM
                    newProject.ServerProjectTMs = this.ListServerProjectTMs(settings.OldServerProjectGuid);
                    if (newProject.ServerProjectTMs != null && newProject.ServerProjectTMs.Count > 0)
                    {
                        ServerProjectDAL.SetProjectTMs(newProject.ServerProjectInfo.Guid, newProject.ServerProjectTMs.Select(o => new KeyValuePair<Guid, string>(o.Guid, o.LanguageCode)), newProject.ServerProjectTMs.Where(o => o.IsPrimary).Select(o => new KeyValuePair<string, Guid>(o.LanguageCode, o.Guid)));
                    }

                    // TB
                    newProject.ServerProjectTBs = this.ListServerProjectTBs(settings.OldServerProjectGuid);
                    if (newProject.ServerProjectTBs != null && newProject.ServerProjectTBs.Count > 0)
                    {
                        // Maps each TB GUID to its filter GUID. A TB listed twice would make
                        // Dictionary.Add throw, which ends the clone with nothing committed.
                        Dictionary<Guid, Guid> tbFilterDictionary = new Dictionary<Guid, Guid>();
                        foreach (HeavyResourceInfo hri in newProject.ServerProjectTBs)
                        {
                            tbFilterDictionary.Add(hri.Guid, hri.FilterGuid);
                        }

                        // The third argument names the primary TBs by GUID alone; unlike TMs, they
                        // are not keyed by language.
                        ServerProjectDAL.SetProjectTBs(
                            newProject.ServerProjectInfo.Guid,
                            newProject.ServerProjectTBs.Select(o => o.Guid),
                            tbFilterDictionary,
                            newProject.ServerProjectTBs.Where(o => o.IsPrimary).Select(o => o.Guid));
                    }
                }

                if (settings.CloneCorpora)
                {
                    // RD
                    newProject.ServerProjectRDs = this.ListServerProjectRDs(settings.OldServerProjectGuid);
                    if (newProject.ServerProjectRDs != null && newProject.ServerProjectRDs.Count > 0)
                    {
                        // Reference documents are copied by GUID only, with no language or primary
                        // flag.
                        ServerProjectDAL.SetProjectRDs(newProject.ServerProjectInfo.Guid, newProject.ServerProjectRDs.Select(o => o.Guid));
                    }
                }

                // Lightweight resources.
                if (settings.CloneLightResources)
                {
                    // Collects each distinct resource type name once. For example, rows of types
                    // SegRules, QASettings and QASettings give [SegRules, QASettings]. The DAL
                    // receives this list together with the rows, as the set of types they apply
                    // to.
                    newProject.ServerProjectResources = this.ListServerProjectResources(settings.OldServerProjectGuid);
                    List<string> typename = new List<string>();
                    foreach (ServerProjectResourceInfo spri in newProject.ServerProjectResources)
                    {
                        if (!typename.Contains(spri.ResourceTypeName))
                        {
                            typename.Add(spri.ResourceTypeName);
                        }
                    }

                    // When the original has no light resources, nothing is written for them.
                    if (typename.Count > 0)
                    {
                        ServerProjectDAL.ApplyServerProjectLightResourceChanges(
                            new ServerProjectResourceInfoCollection(newProject.ServerProjectResources), // 062's older list is a List of the rows (the typed collection is 147's)
                            typename,
                            newProject.ServerProjectInfo.Guid);
                    } 
                }

                if (settings.CloneEmailNotifications)
                {
                    // The stored notification settings are copied in the database from the
                    // original's GUID to the clone's GUID, inside the same transaction.
                    ServerProjectDAL.CloneServerProjectNotificationSettings(projectInfo.ServerProjectInfo.Guid, newProject.ServerProjectInfo.Guid);
                }

                // The TM default metadata is set only on the in-memory object, which
                // ApplyPermissionChanges receives next.
                newProject.TMDefaultMetaValues = projectInfo.TMDefaultMetaValues;

                // Sets access permissions for the clone's users through the static routine of the
                // project modification job, still inside this transaction, so a failure here also
                // discards the clone.
                ServerProjectModificationJob.ApplyPermissionChanges(newProject, this);
                
                tcs.CompleteTran();

                return true;
            }
        }

        /// <summary>
        /// When a client uploads a file (e.g. TM, TB), this method is called.
        /// The filename should be like: projectguid_langcode.tm
        /// </summary>
        public Guid UploadFileStart(Guid serverProjectGuid, string projectName, string docname)
        {
            // Resolves projectName below ProjectDataPath. A name that leads out of it, such as
            // ..\x, throws here before any right is checked.
            string dir = GetPathWithinFolder(ProjectDataPath, projectName);
            // The file lands in the folder the name resolves to. The client uploads a new project's documents before it saves
            // the project, so a project not saved yet needs the right to create projects, a saved one the right to change it
            // (as the save that takes the files in). The folder has to be a project folder directly under ProjectDataPath
            // that no other project has: this project's own, or a name no project holds yet.
            string folderName = Path.GetFileName(dir);
            // Whether the project already exists decides which right is checked: the project Admin
            // right for a stored project, or the system admin or project manager role for one not
            // yet saved.
            ServerProjectInfo spi = ServerProjectDAL.GetServerProject(serverProjectGuid);
            if (spi != null)
            {
                AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);
            }
            else if (!RolePermissionValidator.IsInRole(Role.Admin) && !RolePermissionValidator.IsInRole(Role.ProjectManager))
            {
                throw new UnauthorizedAccessException("Only a project manager can upload the files of a new project.");
            }
            // Two conditions reject the folder. First, a name that resolves deeper than a direct
            // child: projectName "A\B" gives folderName "B", whose direct path differs from
            // ...\A\B. Second, a folder name that another project already holds.
            if (!string.Equals(GetPathWithinFolder(ProjectDataPath, folderName), dir, StringComparison.OrdinalIgnoreCase)
                || ((spi == null || !string.Equals(spi.Name, folderName, StringComparison.OrdinalIgnoreCase)) && ServerProjectDAL.CheckIfProjectExistsWithName(folderName)))
            {
                throw new UnauthorizedAccessException("The folder does not belong to the given project.");
            }
            // docname is resolved inside the project folder, so a name pointing outside it throws
            // before any folder or file is created.
            string filePath = GetPathWithinFolder(dir, docname);
            
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // FileMode.Create creates the file or truncates an existing one. The open stream is
            // kept in the caller's session under ServerProjectFileUpload, the key that
            // UploadFileBytes and UploadFileEnd look up.
            SessionManager.Instance.SetSessionState(Session.Current, "ServerProjectFileUpload", 
                new SessionStateCapableObject<FileStream>(new FileStream(filePath, FileMode.Create)));

            // Return the new session key value.
            return Session.Current.SessionKey.GetGuid();
        }

        /// <summary>
        /// Uploads a block of file
        /// </summary>
        public void UploadFileBytes(Guid uploadSessionId, byte[] data, int numBytes, long offset)
        {
            // The upload is found through the session key that UploadFileStart returned, not
            // through the session of the current call.
            Session session = SessionManager.Instance.GetSession(SessionKey.FromGuid(uploadSessionId), true);
            using (SessionStateAccess ssa = SessionManager.Instance.GetSessionState(session, "ServerProjectFileUpload"))
            {
                SessionStateCapableObject<FileStream> ssco = ssa.SessionState as SessionStateCapableObject<FileStream>;
                if (ssco == null)
                {
                    // Raised when that session holds no upload stream under the expected key, for
                    // example when UploadFileStart was never called for it.
                    throw new InvalidSessionException("");
                }

                FileStream stream = ssco.SessionState;

                // opened for writing?
                if (stream.CanWrite)
                {
                    // Each block is written at its own absolute offset, so blocks need not arrive
                    // in order. For example, offset 65536 with numBytes 1000 fills bytes 65536 to
                    // 66535. A stream that cannot write is skipped without an error.
                    stream.Seek(offset, SeekOrigin.Begin);
                    stream.Write(data, 0, numBytes);
                }
            }
        }

        /// <summary>
        /// If uploading of a file is complete, this method is called.
        /// </summary>
        public void UploadFileEnd(Guid uploadSessionId)
        {
            Session session = SessionManager.Instance.GetSession(SessionKey.FromGuid(uploadSessionId), true);
            // Ends the upload by having the session manager dispose and clear the state stored
            // under the same key that UploadFileBytes reads.
            SessionManager.Instance.DisposeAndClearSessionState(session, "ServerProjectFileUpload");
        }
     
        /// <summary>
        /// Returns client connect address.
        /// It is StartArgs.ExternalAddress if it is specified, otherwise the machine's name is returned.
        /// </summary>
        public string GetClientConnectAddress()
        {
            return ServerConfig.Instance.ClientConnectAddressApplied;
        }
        /// <summary>
        /// Checks if a project with provided name exists on the server.        
        /// </summary>
        public bool CheckIfProjectExistsWithName(string name)
        {
            // Pass-through to the DAL; UploadFileStart uses the same DAL check to keep a folder
            // from being shared between projects.
            return ServerProjectDAL.CheckIfProjectExistsWithName(name);
        }
        #region ListProject... methods

        public ServerProjectUserInfoCollection ListServerProjectUsers(Guid serverProjectGuid)
        {
            return ServerProjectDAL.ListServerProjectUsers(serverProjectGuid);
        }

        public ServerProjectTranslationDocInfoCollection ListServerProjectTranslationDocs(Guid serverProjectGuid)
        {
            return ServerProjectDAL.ListServerProjectTranslationDocs(serverProjectGuid);
        }

        public HeavyResourceInfoCollection ListServerProjectTMs(Guid serverProjectGuid)
        {
            return ServerProjectDAL.ListServerProjectTMs(serverProjectGuid);
        }

        public HeavyResourceInfoCollection ListServerProjectTBs(Guid serverProjectGuid)
        {
            return ServerProjectDAL.ListServerProjectTBs(serverProjectGuid);
        }

        public HeavyResourceInfoCollection ListServerProjectRDs(Guid serverProjectGuid)
        {
            return ServerProjectDAL.ListServerProjectRDs(serverProjectGuid);
        }

        public ServerProjectResourceInfoCollection ListServerProjectResources(Guid serverProjectGuid)
        {
            // Passes null as the type filter. The overload below passes a type name such as
            // SegRules or TMSettings, as GetProjectSegmentationRulesData and
            // GetProjectTMSettingsWithOverrides do.
            return ServerProjectDAL.ListServerProjectLightResources(serverProjectGuid, null);
        }

        public ServerProjectResourceInfoCollection ListServerProjectResources(Guid serverProjectGuid, string resourceTypeString)
        {
            return ServerProjectDAL.ListServerProjectLightResources(serverProjectGuid, resourceTypeString);
        }

        /// <summary>
        /// Returns the documents in a server project created in the last 30 days, or 10 most recent if the project has fewer than 10 documents in that time.
        /// </summary>
        public DocumentHistoryInfoCollection ListServerProjectDocumentHistory(Guid serverProjectGuid)
        {
            return ServerProjectDAL.ListServerProjectDocumentHistory(serverProjectGuid);
        }

        /// <summary>
        /// Worker method.
        /// </summary>
        internal TMEntryMetadata GetProjectTMMetaDefaultProperties(Guid serverProjectGuid)
        {
            return ServerProjectDAL.GetProjectTMMetaDefaultProperties(serverProjectGuid);
        }

        public ServerProjectInfo GetServerProjectInfo(Guid serverProjectGuid)
        {
            ServerProjectInfo spi = ServerProjectDAL.GetServerProject(serverProjectGuid);
            if (spi != null)
            {
                // ResetChanged clears change tracking on the freshly read object, so it starts
                // with no pending edits. A missing project yields null.
                spi.ResetChanged();                
            }

            return spi;
        }
        
        public ServerProjectDetailedInfo GetProjectDetailedInfo(Guid serverProjectGuid)
        {
            ServerProjectDetailedInfo projectInfo = new ServerProjectDetailedInfo();
            projectInfo.ServerProjectInfo = ServerProjectDAL.GetServerProject(serverProjectGuid);
            if (projectInfo.ServerProjectInfo == null)
            {
                // A missing project yields null instead of a partly filled object.
                return null;
            }
            
            // Each part is read by a separate DAL call. The translation docs and the project info
            // have their change tracking reset, so the returned object matches the stored state.
            projectInfo.ServerURL = ServerConfig.Instance.ClientConnectAddressApplied;
            projectInfo.ServerProjectUsers = ListServerProjectUsers(serverProjectGuid);
            projectInfo.ServerProjectTranslationDocs = ListServerProjectTranslationDocs(serverProjectGuid);
            projectInfo.ServerProjectTranslationDocs.ResetChanges();
            projectInfo.ServerProjectTMs = ListServerProjectTMs(serverProjectGuid);
            projectInfo.ServerProjectTBs = ListServerProjectTBs(serverProjectGuid);
            projectInfo.ServerProjectRDs = ListServerProjectRDs(serverProjectGuid);
            projectInfo.ServerProjectResources = ListServerProjectResources(serverProjectGuid);
            projectInfo.ServerProjectDocumentHistory = ListServerProjectDocumentHistory(serverProjectGuid);
            
            projectInfo.TMDefaultMetaValues = GetProjectTMMetaDefaultProperties(serverProjectGuid);

            projectInfo.ServerProjectInfo.ResetChanged();

            return projectInfo;
        }

        /// <summary>
        /// Returns the role of the given user in the given project, or -1 if the user isn't user of that project.
        /// </summary>
        public ServerProjectRoles GetUserRoleInServerProject(Guid serverProjectGuid, Guid userId)
        {
            return ServerProjectDAL.GetUserRoleInServerProject(serverProjectGuid, userId);
        }

        /// <summary>
        /// Returns the translation docs assgned to the calling user within the given project.
        /// </summary>
        public ServerProjectTranslationDocInfoCollection ListServerProjectTranslationDocsAssignedToUser(Guid projectGuid)
        {
            ServerProjectRoles userRole = GetUserRoleInServerProject(projectGuid, Session.Current.UserSid);

            // A caller who is not a member of the project gets an empty collection rather than an
            // error.
            if ((int)userRole == -1)
            {
                return new ServerProjectTranslationDocInfoCollection();
            }

            if (ServerProjectRoleHelper.IsProjectManager(userRole))
            {
                // PM sees all docs of a project
                return ListServerProjectTranslationDocs(projectGuid);
            }
            else
            {
                // Other members get only the documents that the collection reports as assigned to
                // their SID.
                return ListServerProjectTranslationDocs(projectGuid).GetDocsAssignedToUser(new Sid(Session.Current.UserSid));
            }
        }

        public bool IsTranslationDocAccessibleToCaller(Guid projectGuid, Guid documentGuid)
        {
            ServerProjectRoles userRole = GetUserRoleInServerProject(projectGuid, Session.Current.UserSid);

            if ((int)userRole == -1)
            {
                return false;
            }

            // For project managers, the answer depends only on whether the document exists in the
            // project.
            if (ServerProjectRoleHelper.IsProjectManager(userRole))
            {
                // PM can access all docs in a project
                return ServerProjectDAL.DocumentExists(projectGuid, documentGuid); // TranslationDocumentDAL.DocumentExitsWithinProject (238, out there): the built DAL's check
            }
            else
            {
                // Other members get true only when they are assigned to the document.
                return IsDocumentAssignedToUser(projectGuid, documentGuid, Session.Current.UserSid); // TranslationDocumentDAL.IsDocumentAssignedToUserWithinProject (238, out there): this class's own check
            }
        }

        internal bool IsDocumentAssignedToUser(Guid projectGuid, Guid documentGuid, Guid userSid)
        {
            // Scans every translation doc of the project. A document counts as assigned when the
            // user is its translator, first reviewer or second reviewer and its GUID matches
            // documentGuid.
            ServerProjectTranslationDocInfoCollection projectDocs = ListServerProjectTranslationDocs(projectGuid);

            foreach (ServerProjectTranslationDocInfo docInfo in projectDocs)
            {
                if (!(docInfo.TranslatorId == userSid || docInfo.Reviewer1Id == userSid || docInfo.Reviewer2Id == userSid))
                {
                    continue;
                }

                if (docInfo.DocumentGuid == documentGuid)
                {
                    return true;
                }
            }

            return false;
        }

        public StringCollection GetSupportedLanguages()
        {
            // Returns the collection given to CreateInstance; it is null for an instance created
            // at design time.
            return languages;
        }

        #endregion

        public long GetFileSize(Guid serverProjectGuid, string fileName)
        {
            ServerProjectInfo projectInfo = ServerProjectDAL.GetServerProject(serverProjectGuid);
            
            // Download needs only the Connect right on the project.
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            // The folder is ProjectDataPath followed directly by the project name, and fileName
            // has to stay inside that folder or the call throws.
            string filePath = GetPathWithinFolder(this.ProjectDataPath + projectInfo.Name, fileName);
            FileInfo fi = new FileInfo(filePath);            
            // FileInfo.Length throws FileNotFoundException when no file exists at the resolved
            // path.
            return fi.Length;
        }

        /// <summary>
        /// Reads at most count bytes from offset into the caller's buffer, which has to hold at
        /// least count bytes. The return value is the number actually read: fewer near the end of
        /// the file, 0 at or past it.
        /// </summary>
        public int GetFileBytes(Guid serverProjectGuid, string fileName, ref byte[] buffer, long offset, int count)
        {
            ServerProjectInfo projectInfo = ServerProjectDAL.GetServerProject(serverProjectGuid);
            
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            string filePath = GetPathWithinFolder(this.ProjectDataPath + projectInfo.Name, fileName);

            FileStream stream = null;
            try
            {
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                stream.Seek(offset, SeekOrigin.Begin);
                int retval = stream.Read(buffer, 0, count);

                stream.Close();

                return retval;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        public int GetFileBytes2(Guid serverProjectGuid, string fileName, out byte[] buffer, long offset, int count)
        {
            ServerProjectInfo projectInfo = ServerProjectDAL.GetServerProject(serverProjectGuid);
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            string filePath = GetPathWithinFolder(this.ProjectDataPath + projectInfo.Name, fileName);

            FileStream stream = null;
            try
            {
                // Unlike GetFileBytes, allocates a new buffer of count bytes. Bytes past the
                // returned count stay zero; for example, count 4096 with 1000 bytes left returns
                // 1000 and a 4096-byte buffer.
                buffer = new byte[count];
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                stream.Seek(offset, SeekOrigin.Begin);
                int retval = stream.Read(buffer, 0, count);

                stream.Close();

                return retval;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Unregisters all TMs in the input list from their projects on the server (DEPRECATED: or TBs).
        /// 
        /// We need this method because unregistering a TM from a server project is not possible otherwise
        /// when the server runs with a different SQL user than the client: in such a case, the TM resource is 
        /// manageble from the client (create index transactions, etc.), but the unregister operation is not 
        /// allowed to the client because the client doesn't have privilages to set the GUID_Project NULL
        /// in the ProjectTranslationMemoryTB table.
        /// Thus, the client needs to remote this operation to the server, which will have proper rights to do so.
        /// 
        /// </summary>
        public void ApplyGlobalTMChanges(List<Guid> tmsToUnregister)
        {
            // An empty list returns at once, without reading any project.
            if (tmsToUnregister.Count == 0)
            {
                return;
            }
            
            // Scans every project ListServerProject(true) returns, closed ones included, since a
            // TM to unregister may be assigned to any of them.
            foreach (ServerProjectInfo serverProjectInfo in ListServerProject(true))
            {
                HeavyResourceInfoCollection tmsOfProject = ListServerProjectTMs(serverProjectGuid : serverProjectInfo.Guid);
                // Change tracking is reset, so only the removals below count as changes when the
                // collection is applied.
                tmsOfProject.ResetChanges();
                bool shouldApply = false;
                // The index advances only when nothing was removed, because a removal shifts the
                // next item into the same slot. For example, [A, B, C] with A and B to unregister
                // removes A at 0, then B at 0, keeps C and stops at 1.
                for (int i = 0; i < tmsOfProject.Count; )
                {
                    if (tmsToUnregister.Contains(tmsOfProject[i].Guid))
                    {
                        tmsOfProject.Remove(tmsOfProject[i].Guid);
                        shouldApply = true;
                        continue;
                    }
                    i++;
                }

                // Projects that keep all their TMs are not written to.
                if (shouldApply)
                {
                    ServerProjectDAL.ApplyServerProjectTMChanges(tmsOfProject, serverProjectInfo.Guid);
                }
            }
        }

        /// <summary>
        /// Unregisters all TBs in the input list from their projects on the server.
        /// 
        /// The client remotes this operation to the server, which has the proper rights to do so.
        /// 
        /// </summary>
        public void ApplyGlobalTBChanges(List<Guid> tbsToUnregister)
        {
            if (tbsToUnregister.Count == 0)
            {
                return;
            }
            
            // Same scan as ApplyGlobalTMChanges, applied to the TBs of every listed project,
            // closed ones included.
            foreach (ServerProjectInfo serverProjectInfo in ListServerProject(true))
            {
                HeavyResourceInfoCollection tbsOfProject = ListServerProjectTBs(serverProjectGuid : serverProjectInfo.Guid);
                tbsOfProject.ResetChanges();
                bool shouldApply = false;
                for (int i = 0; i < tbsOfProject.Count; )
                {
                    if (tbsToUnregister.Contains(tbsOfProject[i].Guid))
                    {
                        tbsOfProject.Remove(tbsOfProject[i].Guid, null );
                        shouldApply = true;
                        continue;
                    }
                    i++;
                }

                // Only projects that lost at least one TB are written back.
                if (shouldApply)
                {
                    ServerProjectDAL.ApplyServerProjectTBChanges(tbsOfProject, serverProjectInfo.Guid);
                }
            }
        }

        public bool ServiceCanReadAndWriteDirectory(string path)
        {
            // Probes the folder by creating, writing, reading and deleting a file named test.txt.
            // Any file of that name already in the folder is removed first.
            string testFilePath = Path.Combine(path, "test.txt");
            
            try
            {
                if (File.Exists(testFilePath)) { File.Delete(testFilePath); }
                File.CreateText(testFilePath).Close();

                using (TextWriter output = new StreamWriter(testFilePath))
                {
                    output.WriteLine("test");
                    output.Close();
                }

                using (TextReader input = new StreamReader(testFilePath))
                {
                    input.ReadLine();
                    input.Close();
                }

                if (File.Exists(testFilePath)) { File.Delete(testFilePath); }

            }
            catch (Exception)
            {
                // A failure in any step above gives false, after one more attempt to remove the
                // probe file.
                if (File.Exists(testFilePath)) { File.Delete(testFilePath); }
                return false;
            }

            return true;
        }

        public bool ServerProjectsDirectoryExistsAndIsEmpty(string path)
        {
            // A missing folder gives false, and so does a folder holding any file or subfolder.
            if (Directory.Exists(path) && 
                Directory.GetDirectories(path).Length == 0 && 
                Directory.GetFiles(path).Length == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public Dictionary<string, string[]> GetServerProjectFolderStructure(string path)
        {
            Dictionary<string, string[]> projectFolders = new Dictionary<string, string[]>();
            if (!Directory.Exists(path))
            {
                return projectFolders;
            }

            // Only subfolders of path become keys, as full paths. Each value lists the files and
            // folders directly inside that subfolder. Files lying directly in path are left out,
            // and a missing path gives an empty dictionary.
            string[] directories = Directory.GetFileSystemEntries(path);
            foreach (string item in directories)
            {
                if (Directory.Exists(item))
                {
                    projectFolders.Add(item,
                        Directory.GetFileSystemEntries(item));
                }
            }
            return projectFolders;
        }

        public bool CopyServerProjectFile(string source, string destination, string fileName)
        {
            // Only system administrators may copy; anyone else gets UnauthorizedAccessException
            // before any file is touched.
            if (!RolePermissionValidator.IsInRole(Role.Admin))
            {
                throw new UnauthorizedAccessException("Only a system administrator can copy server project files.");
            }
            try
            {
                // The destination's parent folder is created if needed, so destination is the full
                // target path, not a folder to copy into.
                if (!Directory.Exists(Path.GetDirectoryName(destination)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                }

               
                if (File.Exists(Path.Combine(source, fileName)))
                {
                    // File.Copy here does not overwrite. An existing destination file makes it
                    // throw, and the catch below turns that into false.
                    File.Copy(Path.Combine(source, fileName), destination);
                    return true;
                }
                else if (Directory.Exists(Path.Combine(source, fileName)))
                {
                    // A folder source becomes a new folder at destination. Only its top-level
                    // files are copied; its subfolders are not.
                    string sourceFolder = Path.Combine(source, fileName);
                    string destinationFolder = destination;

                    Directory.CreateDirectory(destinationFolder);
                    DirectoryInfo info = new DirectoryInfo(sourceFolder);
                    FileInfo[] fileInfoList = info.GetFiles();
                    foreach (FileInfo file in fileInfoList)
                    {
                        File.Copy(file.FullName, Path.Combine(destinationFolder, file.Name));
                    }
                    return true;
                }
                // Neither a file nor a folder of that name exists under source.
                return false;
            }
            catch (Exception)
            {
                // Any IO or access error is reported as false instead of being thrown to the
                // client.
                return false;
            }
        }

        public void DeleteFilesInServerProjectFolder(string path)
        {
            // Only system administrators may delete; anyone else gets UnauthorizedAccessException.
            if (!RolePermissionValidator.IsInRole(Role.Admin))
            {
                throw new UnauthorizedAccessException("Only a system administrator can delete server project files.");
            }
            // Empties the folder but keeps the folder itself. Subfolders are deleted recursively,
            // and a missing path does nothing.
            if(Directory.Exists(path))
            {
                string[] directories = Directory.GetFileSystemEntries(path);
                foreach (string item in directories)
                {
                    if (Directory.Exists(item))
                    {
                        Directory.Delete(item, true);
                    }
                    else
                    {
                        File.Delete(item);
                    }
                }
            }
        }
        
        public Guid BeginAddLanguage(Guid serverProjectGuid, ServerProjectAddLanguageParams options)
        {
            Log.WriteInfo(string.Format("{{{0}}} BeginCalculateReport called (project '{1}').", Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", serverProjectGuid), "ServerProjectManager.BeginCalculateReport", Session.Current != null ? Session.Current.UserName : "");
            // Adding a language needs only the Connect right on the project.
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            IJob sub = null;
            Guid retVal;
            try
            {
                sub = new ServerProjectAddLanguageJob(serverProjectGuid, options);
                // The returned GUID is the id the job manager gives the started job, which is
                // bound to the caller's session key.
                retVal = ServerJobManager.Instance.StartJob(sub, Session.Current.SessionKey); // 105's StartJob gives the job's id
            }
            catch (Exception ex)
            {
                // If building or starting the job throws, the job is disposed before the error
                // goes to ThrowOrEncapsulateAndThrow. retVal becomes Guid.Empty only should that
                // helper return.
                if (sub != null) ((IDisposable)sub).Dispose();
                JobFailedException.ThrowOrEncapsulateAndThrow("Report", ex);
                retVal = Guid.Empty;
            }
            return retVal;
        }

        public void RemoveLanguage(Guid serverProjectGuid, string langCode)
        {
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);
            using (TransactionAndConnectionScope tcs = new TransactionAndConnectionScope())
            {
                // The language is removed from the database in a transaction of its own. The
                // report cache is told only after the commit, by project name.
                ServerProjectDAL.RemoveLanguageFromProject(serverProjectGuid, langCode);                
                tcs.CompleteTran();
            }
            ServerProjectReportCache.OnLanguageRemovedFromProject(GetServerProjectInfo(serverProjectGuid).Name, langCode);
        }

        public void SetNotificationSettings(NotificationSettings notificationSettings, Guid projectGuid)
        {
            NotificationUtils.SetNotificationSettings(notificationSettings, projectGuid);
        }

        public NotificationSettings GetNotificationSettings(Guid serverProjectGuid)
        {
            return NotificationUtils.GetNotificationSettings(serverProjectGuid);
        }

        public bool IsDistributed(Guid projectGuid)
        {
            return NotificationUtils.IsDistributed(projectGuid);
        }

        public void DistributeProject(Guid projectGuid)
        {
            // Runs the distribution on the calling thread. BeginDistributeProject instead starts a
            // ServerProjectDistributeProjectJob and returns at once with its id.
            Distribution distribution = new Distribution(projectGuid, ServerConfig.Instance.ClientConnectAddressApplied);
            distribution.Start();
        }

        public Guid BeginDistributeProject(Guid projectGuid)
        {
            IJob sub = null;

            try
            {
                sub = new ServerProjectDistributeProjectJob(projectGuid, ServerConfig.Instance.ClientConnectAddressApplied);
                return ServerJobManager.Instance.StartJob(sub, Session.Current.SessionKey); // 105's StartJob gives the job's id
            }
            catch (Exception ex)
            {
                // Same failure handling as BeginAddLanguage; the return after the helper is
                // reached only if the helper does not throw.
                if (sub != null) ((IDisposable)sub).Dispose();
                JobFailedException.ThrowOrEncapsulateAndThrow("Report", ex);

                return Guid.Empty;
            }
        }

        public List<InvalidEmail> GetUsersWithInvalidEmail(Guid serverProjectGuid)
        {
            return NotificationUtils.GetUsersWithInvalidEmails(serverProjectGuid);
        }

        public DistributionErrors GetDistributionErrors(Guid serverProjectGuid)
        {
            return NotificationUtils.GetDistributionErrors(serverProjectGuid);
        }

        public void ClearNotificationHistory(Guid serverProjectGuid)
        {
            NotificationUtils.ClearNotificationHistory(serverProjectGuid);
        }

        public void SendOutEmails(Guid serverProjectGuid)
        {
            NotificationUtils.AddProjectEmailsToQueue(serverProjectGuid);
        }

        public void SendOutEmail(Guid emailGuid)
        {
            NotificationUtils.AddEmailToQueue(emailGuid);
        }

        public EMailHistoryInfo GetEmailDetails(Guid emailGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                // Subject and body are rebuilt from the message's stored XML, which is parsed once
                // for each of the two fields. First throws InvalidOperationException when no
                // message has emailGuid.
                return (from e in dtx.EMailMessages
                        where e.Guid.Equals(emailGuid)
                        select new EMailHistoryInfo
                        {
                            EMailGuid = e.Guid,
                            Subject = NotificationMessageBase.GetObjectFromXml(e.MessageXML).CreateSubject(),
                            Message = NotificationMessageBase.GetObjectFromXml(e.MessageXML).CreateMessageBody(),
                            MessageTypeCode = e.MessageType,
                            MessageTypeString = NotificationUtils.GetMessageTypeString((NotificationMessageTypes)e.MessageType),
                            SendDate = e.SendDate,
                            Recipients = e.EMailRecipients.Select(x => new RecipientInfo
                            {
                                EMailAddress = x.User.Email,
                                IsCC = x.IsCC,
                                Role = x.RecipientRole,
                                UserGuid = x.UserGuid,
                                UserName = x.User.UserName
                            }).ToList(),
                            ServerProjectGuid = e.ServerProjectGuid,
                            HasAttachment = e.EMailAttachments.Count() > 0 ? true : false
                        }).First();
            }
        }

        public List<EMailHistoryInfo> GetEmailHistoryInfoList(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                // Pairs each message with its parsed XML, so one parse serves both subject and
                // body. The rows are then filtered by project and ordered by send date before
                // being mapped.
                List<EMailHistoryInfo> retVal = (from e in dtx.EMailMessages
                                                 select new
                                                 {
                                                     e = e,
                                                     messagexml = NotificationMessageBase.GetObjectFromXml(e.MessageXML)
                                                 }).Where(h => h.e.ServerProjectGuid.Equals(serverProjectGuid)).OrderBy(h => h.e.SendDate)
                                                 .Select(x => new EMailHistoryInfo
                                                 {
                                                     EMailGuid = x.e.Guid,
                                                     Subject = x.messagexml.CreateSubject(),
                                                     Message = x.messagexml.CreateMessageBody(),
                                                     MessageTypeCode = x.e.MessageType,
                                                     MessageTypeString = NotificationUtils.GetMessageTypeString((NotificationMessageTypes)x.e.MessageType),
                                                     SendDate = x.e.SendDate,
                                                     Recipients = x.e.EMailRecipients.Select(y => new RecipientInfo
                                                     {
                                                         EMailAddress = y.User.Email,
                                                         IsCC = y.IsCC,
                                                         Role = y.RecipientRole,
                                                         UserGuid = y.UserGuid,
                                                         UserName = y.User.UserName
                                                     }).ToList(),
                                                     ServerProjectGuid = x.e.ServerProjectGuid,
                                                     HasAttachment = x.e.EMailAttachments.Any() ? true : false
                                                 }).ToList();
                //Sort list here because it is a remote object, and linq ordering doesn't work well with nullable values
                retVal.Sort((e1, e2) =>
                    {
                        // Undated messages come first, and dated ones follow in ascending date
                        // order. Ties, meaning equal dates or two undated messages, are ordered by
                        // message type code. For example, (none, 3), (d1, 2), (d1, 1) becomes
                        // (none, 3), (d1, 1), (d1, 2).
                        if (e1.SendDate == null && e2.SendDate != null)
                        {
                            return -1;
                        }
                        else if (e1.SendDate != null && e2.SendDate == null)
                        {
                            return 1;
                        }
                        else if (e1.SendDate != null && e2.SendDate != null)
                        {
                            if (e1.SendDate != e2.SendDate)
                            {
                                return Comparer<DateTime>.Default.Compare(e1.SendDate.Value, e2.SendDate.Value);
                            }
                            else
                            {
                                return Comparer<byte>.Default.Compare(e1.MessageTypeCode, e2.MessageTypeCode);
                            }
                        }
                        else
                        {
                            return Comparer<byte>.Default.Compare(e1.MessageTypeCode, e2.MessageTypeCode);
                        }
                    });
                return retVal;
            }
        }

        public void VerifyServerProjectLightResources(ServerProjectInfo spi)
        {
            // Takes the GUID, source language and target languages from the given
            // ServerProjectInfo.
            VerifyServerProjectLightResources(spi.Guid, spi.SourceLangCode, spi.TargetLangCodes);
        }

        public void VerifyServerProjectLightResources(Guid serverProjectGuid, string sourceLangCode, IEnumerable<string> targetLangCodes)
        {
            // Makes sure the project holds each resource type in ProjectMustHaveResourceTypes.
            // Gaps are filled with the installed default that the type's InstalledDefaultSelector
            // picks for the missing object id.
            ServerProjectResourceInfoCollection newResources = new ServerProjectResourceInfoCollection();
            ServerProjectResourceInfoCollection oldResources = this.ListServerProjectResources(serverProjectGuid);

            // Collects each type that gained a default; only rows of these types are written at
            // the end.
            List<string> modifiedTypes = new List<string>();

            // Assemble the list of the present types in the server project.
            foreach (string typeName in ProjectResourceHelper.ProjectMustHaveResourceTypes)
            {
                // A continue inside a case moves on to the next type, so that type stays out of
                // modifiedTypes. A type name without a case reaches default and throws.
                switch (typeName)
                {
                    case "SegRules":
                        {
                            #region Segmentation rules

                            // Segmentation rules are keyed by the source language code. An
                            // existing entry for that code leaves the type untouched.
                            if (oldResources.Any(x => x.ResourceTypeName == "SegRules" && x.ObjectId == sourceLangCode))
                            {
                                // We shouldn't add a new SegRules resource.
                                continue;
                            }
                            Func<string, Predicate<ResourceInfo>> selector = ResourceManager.Instance.GetResourceType("SegRules").InstalledDefaultSelector;

                            // Find another one.
                            ResourceRef resourceRef = ResourceManager.Instance.GetDeployedDefaultResource("SegRules", selector.Invoke(sourceLangCode));
                            
                            newResources.Add(new ServerProjectResourceInfo(resourceRef, sourceLangCode, "SegRules"));
                            modifiedTypes.Add("SegRules");

                            #endregion

                            break;
                        }
                    case "TMSettings":
                        {
                            #region TMSettings

                            // Keyed by the fixed object id "project". When that entry is missing,
                            // the TMSettings rows already present are carried into newResources
                            // next to the new project-level default.
                            if (oldResources.Any(x => x.ResourceTypeName == "TMSettings" && x.ObjectId == "project"))
                            {
                                // We shouldn't add a new TMSettings resource.
                                continue;
                            }
                            Func<string, Predicate<ResourceInfo>> selector = ResourceManager.Instance.GetResourceType("TMSettings").InstalledDefaultSelector;

                            // Find another one.
                            ResourceRef resourceRef = ResourceManager.Instance.GetDeployedDefaultResource("TMSettings", selector.Invoke("project"));
                            
                            // Add all the settings of TMs added earlier.
                            newResources.AddRange(oldResources.Where(x => x.ResourceTypeName == "TMSettings"));

                            newResources.Add(new ServerProjectResourceInfo(resourceRef, "project", "TMSettings"));
                            modifiedTypes.Add("TMSettings");

                            #endregion

                            break;
                        }
                    case "CorpusSettings":
                        {
                            #region CorpusSettings

                            // Handled like TMSettings: the project-level entry is keyed "project",
                            // and existing CorpusSettings rows are carried over when a default is
                            // added.
                            if (oldResources.Any(x => x.ResourceTypeName == "CorpusSettings" && x.ObjectId == "project"))
                            {
                                // We shouldn't add a new CorpusSettings resource.
                                continue;
                            }
                            Func<string, Predicate<ResourceInfo>> selector = ResourceManager.Instance.GetResourceType("CorpusSettings").InstalledDefaultSelector;

                            // Find another one.
                            ResourceRef resourceRef = ResourceManager.Instance.GetDeployedDefaultResource("CorpusSettings", selector.Invoke("project"));

                            // Add all the settings of Corpora added earlier.
                            newResources.AddRange(oldResources.Where(x => x.ResourceTypeName == "CorpusSettings"));

                            newResources.Add(new ServerProjectResourceInfo(resourceRef, "project", "CorpusSettings"));

                            modifiedTypes.Add("CorpusSettings");

                            #endregion

                            break;
                        }
                    case "PathRules":
                        {
                            #region PathRules

                            // Path rules need one entry for File and one for Folder. An existing
                            // entry is kept, a missing one gets the default for its path type, and
                            // the type is written only if at least one default was added.
                            string[] pathTypes = new string[] { "File", "Folder" };

                            Func<string, Predicate<ResourceInfo>> pathFunc = ResourceManager.Instance.GetResourceType("PathRules").InstalledDefaultSelector;

                            List<ServerProjectResourceInfo> newPathRules = new List<ServerProjectResourceInfo>();
                            bool addedAnyPathRules = false;


                            foreach (string pathType in pathTypes)
                            {
                                ServerProjectResourceInfo spri = oldResources.Find(x => x.ResourceTypeName == "PathRules" && x.ObjectId == pathType);
                                if (spri == null)
                                {
                                    // Find another one.
                                    ResourceRef resourceRef = ResourceManager.Instance.GetDeployedDefaultResource("PathRules", pathFunc.Invoke(pathType));

                                    newPathRules.Add(new ServerProjectResourceInfo(resourceRef, pathType, "PathRules"));

                                    addedAnyPathRules = true;
                                }
                                else
                                {
                                    newPathRules.Add(spri);
                                }
                            }

                            if (!addedAnyPathRules) 
                            { 
                                continue; 
                            }

                            newResources.AddRange(newPathRules);

                            modifiedTypes.Add("PathRules");

                            #endregion

                            break;
                        }

                        case "QASettings":
                        {
                            #region QASettings

                            Func<string, Predicate<ResourceInfo>> qaFunc = ResourceManager.Instance.GetResourceType("QASettings").InstalledDefaultSelector;

                            List<ServerProjectResourceInfo> newQAResources = new List<ServerProjectResourceInfo>();

                            bool addedAnyQAResource = false;
                         
                            // One QA settings entry per target language. For example, targets de
                            // and fr with only de present give [existing de, default fr] and mark
                            // the type modified; with both present, nothing changes.
                            foreach (string langCode in targetLangCodes)
	                        {
		                        ServerProjectResourceInfo spri = oldResources.Find(x => x.ResourceTypeName == "QASettings" && x.ObjectId == langCode);
                                if (spri == null)
                                {
                                    // Find another one.
                                    ResourceRef resourceRef = ResourceManager.Instance.GetDeployedDefaultResource("QASettings", qaFunc.Invoke(langCode));

                                    newQAResources.Add(new ServerProjectResourceInfo(resourceRef, langCode, "QASettings"));

                                    addedAnyQAResource = true;
                                }
                                else
                                {
                                    newQAResources.Add(spri);
                                }
	                        }

                            if (!addedAnyQAResource) { continue; }
                            
                            newResources.AddRange(newQAResources);

                            modifiedTypes.Add("QASettings");

                            #endregion
                            
                            break;
                        }
                    default:
                        throw new ApplicationException("unhandled resource type");
                }                
            }

            // Nothing is written when no type needed a default.
            if (modifiedTypes.Count > 0)
            {
                ServerProjectDAL.ApplyServerProjectLightResourceChanges(newResources, modifiedTypes, serverProjectGuid);
            }
        }

        public void RemoveLightResourceFromAllProjects(Guid resourceGuid)
        {
            using (TransactionAndConnectionScope tcs = new TransactionAndConnectionScope())
            {
                // The DAL removes the resource from every project and returns the affected ones.
                // Each is verified again in the same transaction, so a removed required resource
                // is replaced by its default before the commit.
                List<Guid> affectedProjectsGuids = ServerProjectDAL.RemoveLightResourceFromAllProjects(resourceGuid);

                foreach (Guid projectGuid in affectedProjectsGuids)
                {
                    this.VerifyServerProjectLightResources(this.GetServerProjectInfo(projectGuid));
                }
                tcs.CompleteTran();
            }
        }

        public void RemoveCorpusFromAllProjects(Guid corpusGuid)
        {
            using (TransactionAndConnectionScope tcs = new TransactionAndConnectionScope())
            {
                // A single DAL call, committed when it returns without throwing.
                ServerProjectDAL.RemoveCorpusFromAllProjects(corpusGuid);

                tcs.CompleteTran();
            }
        }

        #endregion

        #region internal helper methods

        /// <summary>
        /// Asserts the caller has the given permission in the given project
        /// </summary>
        internal static void AssertRight(Guid serverProjectGuid, ServerProjectPCR.Permissions requiredPerm)
        {
            // System admin is always permitted if ServerProjectAdminSecurityModel == BC2008
            if (AppDefines.ServerProjectAdminSecurityMode == AppDefines.ServerProjectAdminSecurityModeEnum.BC2008 
                && RolePermissionValidator.IsInRole(Role.Admin))
            {
                return;
            }

            // When the mode or the role condition is not met, AuthorizationManager decides, for
            // administrators as for everyone else.
            AuthorizationManager.AssertRight(serverProjectGuid, requiredPerm);
        }

        public byte GetDocumentAssignmentRole(Guid serverProjectGuid, Guid documentGuid, Guid userGuid)
        {
            return ServerProjectDAL.GetDocumentAssignmentRole(serverProjectGuid, documentGuid, userGuid);
        }

        public bool IsProofreaderForConfirmation(Guid serverProjectGuid, Guid documentGuid, bool preferenceOfUserIsProofreader)
        {
            Guid userGuid = Session.Current.UserSid;
            // Uses the caller's SID from the session, so the answer always concerns the calling
            // user's assignment to the document.
            return ServerProjectRoleHelper.IsProofreaderForConfirmation(Instance.GetDocumentAssignmentRole(serverProjectGuid, documentGuid, userGuid), preferenceOfUserIsProofreader);
        }

        public SegmentationRulesData GetProjectSegmentationRulesData(Guid serverProjectGuid)
        {
            var li = this.ListServerProjectResources(serverProjectGuid, "SegRules") ;
            // Exactly one SegRules resource has to be assigned; zero or more than one throws
            // before any rule data is read.
            if (li.Count > 1)
            {
                throw new Exception("More than one segmentation rule is assigned to the server project: " + serverProjectGuid);
            }
            if (li.Count == 0)
            {
                throw new Exception("No segmentation rule is assigned to the server project: " + serverProjectGuid);
            }
            return (SegmentationRulesData)ServerResourceManager.Instance.GetAtomicDataForRead("SegRules", li[0].ResourceGuid);
        }

        /// <summary>
        /// Returns the project-level TMSettings and the TMSetting overrides assigned to the given server project.
        /// </summary>
        public ProjectTMSettingsWithOverrides GetProjectTMSettingsWithOverrides(Guid serverProjectGuid)
        {
            var tmLight = this.ListServerProjectResources(serverProjectGuid, "TMSettings");
            ProjectTMSettingsWithOverrides retVal = new ProjectTMSettingsWithOverrides();

            // SingleOrDefault throws InvalidOperationException if more than one project-level
            // entry exists. No entry gives null, which the check below turns into an exception.
            var projLevelSettings = tmLight.SingleOrDefault(s => s.ObjectId == "project");
            if (projLevelSettings == null)
            {
                throw new Exception("No project level TMSettins was found.");
            }

            retVal.ProjectTMSettings = (TMSettings)ServerResourceManager.Instance.GetAtomicDataForRead("TMSettings", projLevelSettings.ResourceGuid);

            foreach (ServerProjectResourceInfo setting in tmLight)
            {
                if (setting.ObjectId == "project") { continue; }
                // Every other entry's ObjectId is parsed as a GUID and used as the key of a per-TM
                // override. new Guid throws FormatException for a non-GUID ObjectId, and a
                // repeated GUID overwrites the earlier override.
                retVal.TMSettingsForTMs[new Guid(setting.ObjectId)] = (TMSettings)ServerResourceManager.Instance.GetAtomicDataForRead("TMSettings", setting.ResourceGuid);
            }

            return retVal;
        }

        /// <summary>
        /// Throws an exception if the given project is deleted or closed.
        /// </summary>
        /// <param name="projectGuid">Project GUID</param>
        /// <param name="throwIfClosed">If the project has the given state, the exception is thrown.</param>
        /// <param name="checkConnectRight">If true, the called is checked for the ConnectToProject PCR. If he has not that, AccessDeniedException is thrown.</param>
        public static void ValidateProject(Guid projectGuid, bool throwIfClosed, bool checkConnectRight)
        {
            bool isClosed;
            // Checks run in a fixed order: existence, then the closed state if throwIfClosed is
            // set, then the Connect right if checkConnectRight is set.
            bool exists = ServerProjectDAL.ProjectExists(projectGuid, out isClosed);

            if (!exists)
            {
                ServerProjectDAL.ThrowProjectDeletedException();
            }

            if (throwIfClosed)
            {
                if (isClosed)
                {
                    ServerProjectDAL.ThrowProjectClosedException();
                }
            }

            if (checkConnectRight)
            {
                AssertRight(projectGuid, ServerProjectPCR.Permissions.Connect);
            }
        }

        public string GetProjectDir(string projectName)
        {
            // DeleteProject uses this to locate the folder of the project it removes.
            return Path.Combine(this.ProjectDataPath, projectName);
        }

        /// <summary>
        /// Combines the folder with the relative path and makes sure the result stays within the folder.
        /// </summary>
        private static string GetPathWithinFolder(string folder, string relativePath)
        {
            // An empty or null folder means the current working directory. Both paths are made
            // absolute, so .. segments are resolved before the comparison.
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            string fullPath = Path.GetFullPath(Path.Combine(fullBase, relativePath));
            // The prefix ends with a separator, so a sibling such as C:\Data2 does not pass as
            // being inside C:\Data.
            string basePrefix = fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) ? fullBase : fullBase + Path.DirectorySeparatorChar;

            // The second test accepts the folder itself, and case is ignored. With folder C:\Data:
            // a\b.tm gives C:\Data\a\b.tm (allowed), . gives C:\Data (allowed), and ..\x gives
            // C:\x (rejected).
            if (!fullPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(fullPath + Path.DirectorySeparatorChar, basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The path is outside of the project folder.");
            }

            return fullPath;
        }

        #endregion // internal helper methods

        #region Permissions

        public void UpdateGlobalPermissions_OnProject(Guid spGuid, ServerProjectUserInfoCollection spUsers)
        {
            // Project-wide permissions use the project GUID as the object and pass no project
            // GUID. The TM, TB and forum variants use the resource's GUID and pass the project's
            // GUID with it.
            updateResourcePermissions(spGuid, null, spUsers, ServerProjectPermissionProvider.GetServerProjectGlobalPerm);
        }

        public void UpdatePermissions_OnProjectTM(Guid spGuid, ServerProjectUserInfoCollection spUsers, Guid tmGuid)
        {
            updateResourcePermissions(tmGuid, spGuid, spUsers, ServerProjectPermissionProvider.GetTMPerm);
        }

        public void UpdatePermissions_OnProjectTB(Guid spGuid, ServerProjectUserInfoCollection spUsers, Guid tbGuid)
        {
            updateResourcePermissions(tbGuid, spGuid, spUsers, ServerProjectPermissionProvider.GetTBPerm);
        }

        public void UpdatePermissions_OnProjectForum(Guid spGuid, ServerProjectUserInfoCollection spUsers, Guid forumGuid)
        {
            updateResourcePermissions(forumGuid, spGuid, spUsers, ServerProjectPermissionProvider.GetForumPerm);
        }

        private void updateResourcePermissions(Guid resId, Guid? spGuid, ServerProjectUserInfoCollection spUsers,
            Func<ServerProjectRoles, int> getPermForRoleDelegate)
        {
            ObjectPermissionDetailsCollection collection = new ObjectPermissionDetailsCollection();

            foreach (ServerProjectUserInfo userInfo in spUsers)
            {
                // Maps each user's project roles to an int permission through the provider passed
                // in. The result is one entry per user.
                int userPerm = getPermForRoleDelegate(userInfo.ProjectRoles);

                ObjectPermissionDetails objPermDetails = new ObjectPermissionDetails(userInfo.UserSid, userPerm, null);

                collection.Add(objPermDetails);
            }

            // Hands the whole set to SecurityManager through the variant that does not check the
            // caller's own permissions.
            SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(resId, spGuid, collection);
        }

        #endregion

        #region IServerProjectManager Members

        public Guid BeginSetDetailedProjectInfo(ServerProjectDetailedInfo spdi)
        {
            Log.WriteInfo(string.Format("{{{0}}} BeginSetDetailedProjectInfo called (project '{1}').", Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", spdi.ServerProjectInfo.Guid), "ServerProjectManager.BeginSetDetailedPrjectInfo", Session.Current != null ? Session.Current.UserName : "");
            // Only changes to an existing project require the Admin right; a project still marked
            // New skips the check.
            if (spdi.ServerProjectInfo.InfoState != InfoState.New)
            {
                AssertRight(spdi.ServerProjectInfo.Guid, ServerProjectPCR.Permissions.Admin);
            }

            ServerProjectModificationJob sub = null;
            Guid retVal;
            try
            {
                // The job gets the whole detailed info and this manager. Start failures are
                // handled as in BeginAddLanguage.
                sub = new ServerProjectModificationJob(spdi, this);
                retVal = ServerJobManager.Instance.StartJob(sub, Session.Current.SessionKey); // 105's StartJob gives the job's id
            }
            catch (Exception ex)
            {
                if (sub != null) sub.Dispose();
                JobFailedException.ThrowOrEncapsulateAndThrow("SetDetailedProjectInfo", ex);
                retVal = Guid.Empty;
            }
            return retVal;
        }

        public Guid BeginStatistics(Guid serverProjectGuid, ServerProjectTranslationDocInfo[] documentInfos, StatisticsOptions options)
        {
            Log.WriteInfo(string.Format("{{{0}}} BeginStatistics called (project '{1}').", Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", serverProjectGuid), "ServerProjectManager.BeginStatistics", Session.Current != null ? Session.Current.UserName : "");
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            ServerStatisticsJob sub = null;
            Guid retVal;
            try
            {
                // The job gets a snapshot of the project read at this point by
                // GetProjectDetailedInfo, along with the documents and options the caller chose.
                sub = new ServerStatisticsJob(GetProjectDetailedInfo(serverProjectGuid), documentInfos, options);
                retVal = ServerJobManager.Instance.StartJob(sub, Session.Current.SessionKey); // 105's StartJob gives the job's id
            }
            catch (Exception ex)
            {
                if (sub != null) sub.Dispose();
                JobFailedException.ThrowOrEncapsulateAndThrow("Statistics", ex);
                retVal = Guid.Empty;
            }
            return retVal;
        }

        /// <summary>
        /// Returns true, if any of the given language pairs are supported by any of the installed MT engines on the server.
        /// </summary>
        /// <param name="languagePairs"></param>
        /// <returns></returns>
        public bool MTIsSupportedForPreTranslation(List<LanguagePair> languagePairs)
        {
	        // A new MT manager is created and initialised on every call. The result is true if at
	        // least one of the given language pairs is supported.
	        ServerMTManager mtManager = new ServerMTManager();
	        mtManager.Init();
	        return mtManager.AtLeastOneLanguagePairSupported(languagePairs);
        }

        public Guid BeginPreTranslation(Guid serverProjectGuid, ServerProjectTranslationDocInfo[] documents, PretranslateOptions options)
        {
            Log.WriteInfo(string.Format("{{{0}}} BeginPreTranslation called (project '{1}').", Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", serverProjectGuid), "ServerProjectManager.BeginPreTranslation", Session.Current != null ? Session.Current.UserName : "");
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            ServerPretranslateJob sub = null;
            Guid retVal;
            try
            {
                // Same pattern as BeginStatistics: Connect right, a project snapshot taken now,
                // and the started job's id returned.
                sub = new ServerPretranslateJob(GetProjectDetailedInfo(serverProjectGuid), documents, options);
                retVal = ServerJobManager.Instance.StartJob(sub, Session.Current.SessionKey); // 105's StartJob gives the job's id
            }
            catch (Exception ex)
            {
                if (sub != null) sub.Dispose();
                JobFailedException.ThrowOrEncapsulateAndThrow("Pre-Translate", ex);
                retVal = Guid.Empty;
            }
            return retVal;
        }

        public Guid BeginCalculateReport(Guid serverProjectGuid, ServerProjectCalculateReportOptions options)
        {
            Log.WriteInfo(string.Format("{{{0}}} BeginCalculateReport called (project '{1}').", Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", serverProjectGuid), "ServerProjectManager.BeginCalculateReport", Session.Current != null ? Session.Current.UserName : "");
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            IJob sub = null;
            Guid retVal;
            try
            {
                // Same pattern again, for the report job; its failure handling matches
                // BeginAddLanguage.
                sub = new ServerProjectReportsJob(GetProjectDetailedInfo(serverProjectGuid), options);
                retVal = ServerJobManager.Instance.StartJob(sub, Session.Current.SessionKey); // 105's StartJob gives the job's id
            }
            catch (Exception ex)
            {
                if (sub != null) ((IDisposable)sub).Dispose();
                JobFailedException.ThrowOrEncapsulateAndThrow("Report", ex);
                retVal = Guid.Empty;
            }
            return retVal;
        }

        public object GetCachedReport(Guid serverProjectGuid, ServerProjectGetReportOptions options)
        {
            Log.WriteInfo(string.Format("{{{0}}} GetCachedReport called (project '{1}').", Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", serverProjectGuid), "ServerProjectManager.GetCachedReport", Session.Current != null ? Session.Current.UserName : "");
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Connect);

            // A project that no longer exists gives null. Otherwise the cache is looked up by
            // project name, the key RemoveLanguage also uses.
            ServerProjectInfo info = GetServerProjectInfo(serverProjectGuid);
            if (info == null)
            {
                return null;
            }
            return ServerProjectReportCache.GetReportForProject(info.Name, options);
        }

		public void ChangeWorkflowStatus(ServerProjectTranslationDocInfo[] docInfos, Guid serverProjectGuid)
		{
			// The Admin right is checked here and again for each document in the overload below.
			// All documents share one transaction, so a failure on any of them leaves none
			// committed.
			AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);
			
			// For all the docs, in transaction
            using (TransactionAndConnectionScope tcs = new TransactionAndConnectionScope())
            {
                foreach (ServerProjectTranslationDocInfo docInfo in docInfos)
                {
                    ChangeWorkflowStatus(serverProjectGuid, docInfo.DocumentGuid, docInfo.WorkflowStatus, docInfo.NewWorkflowStatus);
                }

                tcs.CompleteTran();
            }
		}

        public void ChangeWorkflowStatus(Guid serverProjectGuid, Guid documentGuid, byte workflowStatus, byte newWorkflowStatus)
        {
            // Called alone, this overload opens no transaction. Its steps run in order: the
            // WorkflowStatusChanged notification, the database update, then the history entry
            // recording the old and new status.
            AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);

            // --if it throws, transaction is the responsibility of the caller
            new WorkflowStatusChanged(documentGuid, newWorkflowStatus).Start();
            
            // --set in DB
            ServerProjectDAL.SetDocumentWorkflowStatus(serverProjectGuid, documentGuid, newWorkflowStatus);
            
            // history logging
            ServerDocumentHistoryManager.ManualWorkflowStatusChange(serverProjectGuid, documentGuid, workflowStatus, newWorkflowStatus);
        }

        #endregion


        internal RentaZo.TranslationMemory.Common.TMGlobalInfoCollection GetTMsInProjectForLang(ServerProjectDetailedInfo projectInfo, string targetLang)
        {
            bool isExpensive;
            // Picks the project's TMs whose language code equals the target language and returns
            // their global infos; the isExpensive output is discarded.
            return ServerTranslationMemoryManager.Instance.GetGlobalInfos(
                projectInfo.ServerProjectTMs.Where(x => x.LanguageCode == targetLang).Select(x => x.Guid).ToArray(), out isExpensive);
        }

        internal List<RentaZo.ReferenceDocuments.Common.CorpusInfo> GetCorporaInProjectForLang(ServerProjectDetailedInfo projectInfo, string trgLang)
        {
            // Keeps only the reference corpora that have an index for the project's source
            // language and the given target language, then returns their infos.
            return ServerCorpusManager.Instance.GetCorpusInfos(projectInfo.ServerProjectRDs.Where(i =>
               ServerCorpusManager.Instance.HasIndexForLangPairInternal(i.Guid, projectInfo.ServerProjectInfo.SourceLangCode, trgLang, false)).Select(i => i.Guid));
        }
    } //end of class
} //end of namespace
