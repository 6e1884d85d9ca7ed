using System;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
    /// <summary>
    /// The members that ProjectDocument's base class and interfaces require and that none of its
    /// first-commit files holds: the project's kind, and its discussion context (only a local copy of
    /// an online project has a server to discuss on).
    /// </summary>
    public partial class ProjectDocument
    {
        public override bool HasAnyDocument => TranslationInfos.Count > 0;

        /// <summary>
        /// Restores a logically deleted document (written from DeletedDocumentsControl): the logical delete exported it to
        /// "Deleted Documents\&lt;guid&gt;\&lt;name&gt;.mqxlz" and removed it from the database, so it is imported again from
        /// there. False when that file is gone or the import added no document.
        /// </summary>
        public bool RestoreDeletedDocument(ProjectTranslationDocumentInfo deletedInfo)
        {
            string path = Path.Combine(ProjectDirectory, "Deleted Documents", deletedInfo.DocumentGuid.ToString(), deletedInfo.Name + ".mqxlz");
            if (!File.Exists(path))
                return false;
            int before = TranslationInfos.Count;
            ImportDocuments(new[] { path });
            if (TranslationInfos.Count == before)
                return false;
            DeletedTranslationInfos.Remove(deletedInfo);
            AutoSave();
            return true;
        }

        /// <summary>The project file in a project's folder (SaveProjectInfo always writes "project.mprx").</summary>
        public static string GetProjectFilePath(string projectDirectory) => Path.Combine(projectDirectory, "project.mprx");

        public string GetProjectFilePath() => GetProjectFilePath(ProjectDirectory);

        /// <summary>Where older versions kept the project file: named after the project.</summary>
        public static string GetOldProjectFilePath(string projectDirectory, string projectName) => Path.Combine(projectDirectory, projectName + FileTypeHelper.MPRX);

        public override bool IsCCConnected => ProjectInfo.IsSourceConnected;

        public override bool IsSDLPackageProject()
        {
            foreach (ProjectTranslationDocumentInfo info in TranslationInfos)
                if (info.IsSDLPackageDocument)
                    return true;
            return false;
        }

        public override WeightConfig ProjectWeightConfig => ProjectInfo.ProjectWeightConfig;

        /// <summary>A project made from a package (handoff).</summary>
        public bool IsPackageProject => ProjectInfo.CoreInfo.Type == ProjectType.Handoff;

        /// <summary>The connection info is kept only for local copies of online projects.</summary>
        public override bool IsLocalCopyProject => ProjectInfo.ServerProjectConnectInfo != null;

        public override Guid? ServerProjectGuid => IsLocalCopyProject ? ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid : (Guid?)null;

        /// <summary>The server of a local copy (written from its callers: the sync jobs, delivery, settings pages).</summary>
        public override string ServerURLForServerProject => IsLocalCopyProject ? ProjectInfo.ServerProjectConnectInfo.ServerName : null;

        public override IProjectDiscussionContext ProjectDiscussionContext => this;

        /// <summary>The project's resource manager, made when first asked for (term extraction reads the project's resources through it).</summary>
        IProjectResourceManager IRentaZoProject.ProjectResourceManager => localProjectResourceManager ?? (localProjectResourceManager = new LocalProjectResourceManager(this));

        #region IProjectDiscussionContext

        public string ServerUrl => IsLocalCopyProject ? ProjectInfo.ServerProjectConnectInfo.ServerName : null;

        Guid IProjectDiscussionContext.ServerProjectGuid => ServerProjectGuid ?? Guid.Empty;

        /// <summary>The user logged in to the project's server (asked once).</summary>
        public Guid ActualUserGuid
        {
            get
            {
                if (actualUserGuid == null)
                    actualUserGuid = ClientSessionManager.Instance.GetServerInfo(ServerUrl).UserSid;
                return actualUserGuid.Value;
            }
        }

        /// <summary>No part holds the server's licence query, so the licence is not taken as granted.</summary>
        public bool ServerHasWebTransLicence => false;

        public bool ProjectContainsDocument(Guid documentGuid) => TranslationInfos[documentGuid] != null;

        public bool TryGetDocument(Guid documentGuid, out string documentName, out string targetLang)
        {
            return TranslationInfos.Contains(documentGuid, out documentName, out targetLang);
        }

        public bool OpenDocumentAndJumpToRow(Guid documentGuid, Guid rowGuid)
        {
            ProjectTranslationDocumentInfo info = TranslationInfos[documentGuid];
            if (info == null || !ShowTranslationDocument(info))
                return false;
            int rowIndex = ((RentaZo.Translation.TranslationDocument)info.Document).Accessor.GetRowIndex(rowGuid);
            if (rowIndex < 0)
                return false;
            ((RentaZo.Translation.TranslationControl)info.Document.DocumentControl).JumpToRow(rowIndex);
            return true;
        }

        public bool ProjectAndDocDiscussionsAreDisabled() => !IsLocalCopyProject || ProjectInfo.ServerProjectConnectInfo.ProjectAndDocDiscussionsAreDisabled;

        public bool QTermDiscussionsAreDisabled(string serverUrl) => !IsLocalCopyProject || ProjectInfo.ServerProjectConnectInfo.QTermDiscussionsAreDisabled;

        public bool UserCanDeleteAnyComment() => UserIsPMInOnlineProject;

        #endregion
    }
}
