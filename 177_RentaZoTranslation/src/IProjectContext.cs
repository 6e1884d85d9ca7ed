using RentaZo.CoreStructures;
using static RentaZo.Activator.Common.Edition;
using RentaZo.Translation.Storage;
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures.Versioning;

namespace RentaZo.Translation
{
    /// <summary>
    /// Project-wide state: user roles, assignments, storage, synchronization and versions, keyed by
    /// document guid.
    /// </summary>
    public interface IProjectContext : IKnowRepetitions
    {
        string UserName { get; }

        /// <summary>
        /// rowIndex refers to the document identified by documentGuid.
        /// </summary>
        bool IsUserProofreaderForRow(Guid documentGuid, int rowIndex);

        bool IsRowReadonly(Guid documentGuid, int rowIndex);

        /// <summary>
        /// Is false for rows outside the divisions assigned to the user.
        /// </summary>
        bool IsRowInAssignedRegion(Guid documentGuid, int rowIndex);
        bool CanLockRows { get; }

        string OnlineDocumentServerUrl { get; }

        Guid OnlineDocumentProjectGuid { get; }

        /// <summary>
        /// considerAssignmentForPM also counts division assignments when the user is a project
        /// manager.
        /// </summary>
        ushort UserRoleForDocument(Guid documentGuid, bool considerAssignmentForPM = false);

        ushort GetDivisionAssignmentRole(Guid documentGuid, Guid divisionGuid, bool considerAssignmentsForPM = false);

        IReadOnlyDictionary<ushort, bool> RolesAssigned(Guid documentGuid);

        ushort UserRoleForDocumentForConfirm(Guid documentGuid, int rowIndex);

        /// <summary>
        /// defaultRole is used when no role follows from the assignment.
        /// </summary>
        ushort UserRoleForConfirmAll(Guid documentGuid, int rowIndex, ushort? defaultRole);

        /// <summary>
        /// determine the role of the user for a given row
        /// </summary>
        /// <param name="documentGuid">the guid of the requested document</param>
        /// <param name="rowIndex">the requested row index</param>
        /// <returns>the role</returns>
        ushort UserRoleForDocumentOrChosenRole(Guid documentGuid, int rowIndex);
        ushort UserRoleForChangeTrackingSettings(Guid documentGuid, int? rowIndex = null);

        ushort PreferredConfirmStatus(Guid documentGuid, int rowIndex);

        bool NoSplitJoin(Guid documentGuid);

        /// <summary>
        /// Gives the repetition data of one document, as opposed to the project-wide lookup.
        /// </summary>
        IKnowRepetitions RepDetectDocument(Guid documentGuid);

        bool DocumentHasVersionHistory(Guid documentGuid);

        ISqlCeStorageService StorageService { get; }

        string ProjectDirectory { get; }
        #region IProjectLite impl

        LockedRowSpellingErrorAction LockedRowSpellingErrorAction { get; set; }

        bool SpellcheckLockedRows { get; set; }

        bool SpellcheckWrapAround { get; set; }

        bool IsLocalProject { get; }

        ushort RoleForLocalProject { get; }

        bool IsLocalCopyProject { get; }

        bool LocalCopyAutoSyncToServer { get; }

        /// <summary>
        /// forceFullSynch asks for a full transfer even when a quick sync would do. The result
        /// tells which kind actually ran.
        /// </summary>
        SyncResult SyncDocuments(List<Guid> docGuids, bool forceFullSynch = false);

        // save the divisioninfos of a document that have divisions assigned to users who have never synced their copies
        void SaveChangedDivisionInfos(Guid documentGuid, SavePreferences savePref);

        IDocumentSliceInfo[] GetDocumentDivisionInfos(Guid documentGuid);

        bool IsProjectClosing { get; } //to check if the project is closing (in the middle of an OnClose call)

        void CreateDocumentMinor(Guid documentGuid, MinorVersionCreateParams createParams);

        /// <summary>
        /// Discards every change made after the given minor version.
        /// </summary>
        void RevertToMinorVersion(Guid documentGuid, int minorVersionToRevertTo);

        MajorVersionInfo GetDocumentCurrentVersion(Guid DocumentGuid);

        /// <summary>
        /// Loads a stored version without changing the current document.
        /// </summary>
        TranslationDocumentCore LoadDocumentMinorVersion(Guid documentGuid, int majorVersion, int minorVersion);

        List<TranslationRow> GetRowVersionHistory(Guid documentGuid, Guid rowId);

       DocumentInfo GetDocumentInfo(Guid documentGuid);
        string GetDocumentQualifiedName(Guid documentGuid);

        string RelativePathBase { get; }

        void OpenDocumentAndJumpToRow(Guid documentGuid, int rowIndex);

        string SourceLangCode { get; }

        #endregion

        /// <summary>
        /// Determine the role of the user for a given row. Returns changeable = false when the role in question comes from filtering or when the document was already confirmed.
        /// </summary>
        Roles UserRoleForTM(Guid documentGuid, int rowIndex, out bool changeable);

        /// <summary>
        /// When the current user is a proofreader in a two-step proofreading project, this property tells if the user is
        /// in the first proofreading pass (returns rentaZo.CoreStructures.Roles.Proofreader) or in the second (returns rentaZo.CoreStructures.Roles.Proofreader2).
        /// </summary>
        Roles RoleForConfirm { get; set; }

        /// <summary>
        /// Gets the active edition value when the project has been opened.
        /// </summary>
        EditionTypes StrongestEditionAtOpen { get; }

        /// <summary>
        /// Creates and subscribes handlers for this project's segmentation library.
        /// </summary>
        /// <param name="targetLangCode"></param>
        void InitSegmentationHandlers(string targetLangCode);

        bool IsProjectNotFoundOrArchived { get; }

        bool SourceTextEditingIsAllowed { get; }
    }
    /// <summary>
    /// Both ranges cover the same text, counted in local rows and in received segments.
    /// </summary>
    public struct SplitJoinRegion
    {
        public Bridarix.Utils.IntRange LocalDocument, ReceivedSegments;
    }
}
