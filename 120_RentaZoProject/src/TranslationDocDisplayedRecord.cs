/*
 * Supplies the row data behind a project's document grid, where one record stands for one or more
 * translation documents or for one division of a document. The constructors chain toward a longer
 * overload, and the division constructor then marks the record as a division. Once that flag is
 * set, the status getters, GetWorkflowStatus and GetGuidOfDocumentOriDivision read the first doc
 * info's AssignedDivisions entry at divisionIndex instead of the record's own fields. The static
 * helpers read the current project document and the strongest activated edition to choose header
 * texts, context-menu labels and default column layouts. SetDataGridViewRowColors takes the record
 * bound to a grid row and paints its cells from the same workflow status and the stored deadlines.
 * The Contains and IsAll properties fold flags over every entry of TranslationDocInfos.
 */
using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Bridarix.Utils;

    using RentaZo.Activator.Common;
    using RentaZo.Application;
    using RentaZo.Common;
    using RentaZo.Common.Activation;
    using RentaZo.Common.Job;
    using RentaZo.Common.Model;
    using RentaZo.Common.Telemetry;
    using RentaZo.Controls;
   
    using RentaZo.Controls.Application.UserSettings;
    using RentaZo.CoreStructures;
    using RentaZo.Networking.Client;
    using RentaZo.Security;
    using RentaZo.Security.Model;
    using RentaZo.TranslationEnvironment;
    using RentaZo.TranslationEnvironment.Common;
    using RentaZo.TranslationEnvironment.GUI;


    /// <summary>
    /// A class which describes the data to display for one translation document or document division.
    /// </summary>
    public partial class TranslationDocDisplayedRecord : TranslationDisplayedRecordBase, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Only the values 0, 1 and 2 have a Status image (not started, in progress, completed);
        /// any other value makes the Status getter throw. GetDocumentStatus returns the raw byte.
        /// </summary>
        private byte translationStatus;
        /// <summary>
        /// The record-level workflow status. It is used by WorkflowStatus and GetWorkflowStatus
        /// unless this is a division record whose first doc info has a non-null AssignedDivisions
        /// array, in which case the division's own status wins.
        /// </summary>
        private ushort workflowStatus;

        /// <summary>
        /// Shown as-is in the ImportPath column. The division constructor passes string.Empty for
        /// the export path down the chain.
        /// </summary>
        private string importPath;
        private string exportPath;

        /// <summary>
        /// The numeric document role of the current user. It is rendered through RoleToStringShort
        /// in the UserRole column, and in SetDataGridViewRowColors it chooses which of the three
        /// role branches colors the row. The second constructor always passes 127.
        /// </summary>
        private ushort userRole;
        /// <summary>
        /// Texts for the Users and local-copy role columns, returned unchanged by their getters.
        /// </summary>
        private string users;
        private string localCopyTranslator;
        private string localCopyReviewer1;
        private string localCopyReviewer2;
        /// <summary>
        /// Per-role deadlines that SetDataGridViewRowColors tests against DateTime.Now, after
        /// checking each one for null first. The second constructor passes TimeStamp.MinValue for
        /// all three.
        /// </summary>
        private TimeStamp localCopyTrDeadline;
        private TimeStamp localCopyR1Deadline;
        private TimeStamp localCopyR2Deadline;

        /// <summary>
        /// A major version of -1 means "no version": the Version column then shows a localized text
        /// and ignores minorVersion. The first constructor passes -1 for both parts.
        /// </summary>
        private int majorVersion;
        private int minorVersion;

        /// <summary>
        /// Set to true in the shown code only by the division constructor. It switches several
        /// getters to read the division entry at divisionIndex.
        /// </summary>
        private bool isDivision;
        /// <summary>
        /// Index into TranslationDocInfos[0].AssignedDivisions. It is only dereferenced when
        /// isDivision is true and that array is non-null, and it must then be within the array's
        /// bounds or the getters throw.
        /// </summary>
        private int divisionIndex;
        /// <summary>
        /// The division map handed to the first constructor and exposed unchanged through
        /// Divisions.
        /// </summary>
        private Dictionary<string, DocDivisionInfo[]> divisions;

        /// <summary>
        /// Builds a whole-document record without per-role status bytes or topic. It forwards 0 for
        /// each role status, false for hasTopic and -1/-1 as the version, so Version shows the
        /// no-version text.
        /// </summary>
        public TranslationDocDisplayedRecord(
            string name,
            int segmentNumber,
            double statusConfirmedPercent,
            double statusRev1ConfirmedPercent,
            double statusRev2ConfirmedPercent,
            TimeStamp deadline,
            string translator,
            string reviewer1,
            string reviewer2,
            TimeStamp lastChanged,
            string targetLanguage,
            string importPath,
            string exportPath,
            ProjectTranslationDocumentInfo[] translationDocInfos,
            Dictionary<string, DocDivisionInfo[]> divisions)
            :
            this(
            name, segmentNumber,
            statusConfirmedPercent,
            statusRev1ConfirmedPercent,
            statusRev2ConfirmedPercent,
            deadline,
            translator, 0,
            reviewer1, 0,
            reviewer2, 0, lastChanged, targetLanguage,
            false,
            importPath, exportPath, translationDocInfos, -1, -1)
        {
            // Assigned after the chained call because no overload further down the chain has a
            // parameter for the division map.
            this.divisions = divisions;
        }

        /// <summary>
        /// Adds per-role status bytes, a topic flag and a version. It forwards with workflow status
        /// 0, TimeStamp.MinValue for every role deadline and the fixed user role 127.
        /// </summary>
        public TranslationDocDisplayedRecord(
            string name,
            int segmentNumber,
            double statusConfirmedPercent,
            double statusRev1ConfirmedPercent,
            double statusRev2ConfirmedPercent,
            TimeStamp deadline,
            string translator, byte translatorHoStatus,
            string reviewer1, byte reviewer1HoStatus,
            string reviewer2, byte reviewer2HoStatus,
            TimeStamp lastChanged,
            string targetLanguage,
            bool hasTopic,
            string importPath,
            string exportPath,
            ProjectTranslationDocumentInfo[] translationDocInfos,
            int majorVersion, int minorVersion)
            :
            this(0, name, segmentNumber,
            statusConfirmedPercent,
            statusRev1ConfirmedPercent,
            statusRev2ConfirmedPercent,
            deadline,
            translator, TimeStamp.MinValue, translatorHoStatus,
            reviewer1, TimeStamp.MinValue, reviewer1HoStatus,
            reviewer2, TimeStamp.MinValue, reviewer2HoStatus,
            lastChanged,
            targetLanguage,
            hasTopic,
            importPath,
            exportPath,
            translationDocInfos,
            127,
            majorVersion, minorVersion)
        {
        }

        /// <summary>
        /// Builds a record for one division of a document. It takes per-role deadlines and the
        /// user's role, forwards 0 for every role status byte, false for topic and an empty export
        /// path, and then flags the record as a division.
        /// </summary>
        public TranslationDocDisplayedRecord(
            ushort workflowStatus,
            string name,
            int segmentNumber,
            double statusConfirmedPercent,
            double statusRev1ConfirmedPercent,
            double statusRev2ConfirmedPercent,
            TimeStamp deadline,
            string translator,
            TimeStamp translatorDeadline,
            string reviewer1,
            TimeStamp reviewer1Deadline,
            string reviewer2,
            TimeStamp reviewer2Deadline,
            TimeStamp lastChanged,
            string targetLanguage,
            string importPath,
            ProjectTranslationDocumentInfo[] translationDocInfos,
            ushort userRole,
            int majorVersion,
            int minorVersion,
            int divisionIndex)
            :
            this(workflowStatus, name, segmentNumber,
            statusConfirmedPercent,
            statusRev1ConfirmedPercent,
            statusRev2ConfirmedPercent,
            deadline,
            translator,
            translatorDeadline,
            0,
            reviewer1,
            reviewer1Deadline,
            0,
            reviewer2,
            reviewer2Deadline,
            0,
            lastChanged,
            targetLanguage,
            false,
            importPath,
            string.Empty,
            translationDocInfos,
            userRole,
            majorVersion,
            minorVersion)
        {
            // From here on, Status, WorkflowStatus, GetWorkflowStatus and
            // GetGuidOfDocumentOriDivision consult AssignedDivisions[divisionIndex] of the first
            // doc info whenever that array is non-null.
            isDivision = true;
            this.divisionIndex = divisionIndex;
        }

        /// <summary>
        /// Picks one image by precedence: division assignment, then bidding, then
        /// translationStatus. Every branch reads TranslationDocInfos[0], so the record needs at
        /// least one doc info.
        /// </summary>
        [GridColumn(ColumnType.Image, true, false)]
        public override Image Status
        {
            get
            {
                // Checked first, so a division row with assigned divisions always shows the
                // in-assignment image, even when the user could bid or the translation is
                // complete.
                if (isDivision && TranslationDocInfos[0].AssignedDivisions != null)
                {
                    return ImageProviderProxy.GetImage(ImageName.SmallInAssignment);
                }
                // Bidding outranks the translation status. A bid-eligible document in progress
                // still shows the bidding image.
                if (TranslationDocInfos[0].WorkflowInfo.UserCanBid())
                {
                    return ImageProviderProxy.GetImage(ImageName.SmallBidding);
                }
                // Maps the byte directly: 0 is not started, 1 is in progress and 2 is completed.
                if (translationStatus == 0)
                {
                    return ImageProviderProxy.GetImage(ImageName.SmallNotStarted);
                }
                else if (translationStatus == 1)
                {
                    return ImageProviderProxy.GetImage(ImageName.SmallInProgress);
                }
                else if (translationStatus == 2)
                {
                    return ImageProviderProxy.GetImage(ImageName.SmallCompleted);
                }
                // Any other byte, for example 3, throws while the grid asks for the cell value,
                // and the message includes the offending number.
                throw new System.InvalidOperationException("Forgotten document status: " + translationStatus);
            }
        }

        /// <summary>
        /// Shows one image per user workflow status. For a division it uses the division's status,
        /// otherwise the record's own workflowStatus field.
        /// </summary>
        [GridColumn(ColumnType.Image, true, false)]
        public override Image WorkflowStatus
        {
            get
            {
                // Example: with isDivision true, AssignedDivisions non-null and divisionIndex 2,
                // the image follows AssignedDivisions[2].BasicWorkflowInfo.WorkFlowStatus. With a
                // null array the code falls back to this.workflowStatus, even for a division
                // record.
                ushort ws = isDivision && TranslationDocInfos[0].AssignedDivisions != null
                                ? TranslationDocInfos[0].AssignedDivisions[divisionIndex].BasicWorkflowInfo.WorkFlowStatus
                                : this.workflowStatus;
                // Covers eight statuses, from the senior translator stage through reviewer 2
                // delivery, and each one maps to its own image.
                switch (ws)
                {
                    // PWorkflow_Status
                    // (P) senior translator has not processed the file
                    case Networking.Common.ServerProject.UserWorkflowStatus.StT_NotProcessed:
                        return ImageProviderProxy.GetImage(ImageName.ST_NotProcessed);
                    // (P) senior translator has processed the file, but it is current for translator localteams
                    case Networking.Common.ServerProject.UserWorkflowStatus.StT_Processed:
                        return ImageProviderProxy.GetImage(ImageName.ST_Processed);
                    // (P) translator is processing the file
                    case Networking.Common.ServerProject.UserWorkflowStatus.Translator_InProgress:
                        return ImageProviderProxy.GetImage(ImageName.Translator_InProgress);
                    // (P) user delivered the file but reviewer1 didn't claim it
                    case Networking.Common.ServerProject.UserWorkflowStatus.Translator_Delivered:
                        return ImageProviderProxy.GetImage(ImageName.Translator_Delivered);
                    // (P) user delivered the file reviewer1 is working on it
                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_InProgress:
                        return ImageProviderProxy.GetImage(ImageName.Reviewer1_InProgress);
                    // (P) user delivered the file but reviewer2 didn't claim it
                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_Delivered:
                        return ImageProviderProxy.GetImage(ImageName.Reviewer1_Delivered);
                    // (P) user delivered the file and its processed by reviewer2
                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer2_InProgress:
                        return ImageProviderProxy.GetImage(ImageName.Reviewer2_InProgress);
                    // Final stage: the second reviewer has delivered.
                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer2_Delivered:
                        return ImageProviderProxy.GetImage(ImageName.Reviewer2_Delivered);
                }
                // A status outside the eight cases throws instead of leaving the cell empty, so
                // adding a workflow status needs a new case here and in SetDataGridViewRowColors.
                throw new InvalidOperationException("Forgotten workflow status: " + ws);
            }
        }

        [GridColumn(ColumnType.TextBox, true)]
        public override string Users
        {
            get { return this.users; }
        }

        [GridColumn(ColumnType.TextBox, true)]
        public override string LocalCopyTranslator
        {
            get { return this.localCopyTranslator; }
        }

        [GridColumn(ColumnType.TextBox, true)]
        public override string LocalCopyReviewer1
        {
            get { return this.localCopyReviewer1; }
        }

        [GridColumn(ColumnType.TextBox, true)]
        public override string LocalCopyReviewer2
        {
            get { return this.localCopyReviewer2; }
        }

        [GridColumn(ColumnType.TextBox, true)]
        public override string ImportPath
        {
            get { return this.importPath; }
        }

        [GridColumn(ColumnType.TextBox, true)]
        public override string ExportPath
        {
            get { return this.exportPath; }
        }

        /// <summary>
        /// Shows the short text form of the numeric role. The header for this column is
        /// deliberately empty in GetHeaderName.
        /// </summary>
        [GridColumn(ColumnType.TextBox, true, false)]
        public override string UserRole
        {
            get { return Networking.Common.ServerProject.DocumentUserRoles.RoleToStringShort(this.userRole); }
        }

        /// <summary>
        /// Example: majorVersion 2 and minorVersion 5 give "2.5", while majorVersion -1 gives the
        /// localized no-version text whatever minorVersion holds.
        /// </summary>
        [GridColumn(ColumnType.TextBox, true, true)]
        public override string Version
        {
            get
            {
                if (this.majorVersion == -1)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentVersion.NoVersion");
                }
                else
                {
                    string result = string.Format("{0}.{1}", this.majorVersion, this.minorVersion);
                    return result;
                }
            }
        }

        /// <summary>
        /// The raw role number, for callers that compare roles numerically instead of reading the
        /// display text.
        /// </summary>
        public ushort UserRoleValue
        {
            get
            {
                return this.userRole;
            }
        }

        /// <summary>
        /// Get the header name in function of the language mode
        /// </summary>
        /// <param name="propertyName"></param>
        public static new string GetHeaderName(string propertyName)
        {
            // Because the method is declared static new, it hides the base method only for calls
            // made through this type. A call through TranslationDisplayedRecordBase gets the base
            // header texts.
            switch (propertyName)
            {
                // Status, WorkflowStatus and UserRole return empty headers.
                case "Status":
                    return "";

                case "WorkflowStatus":
                    return "";

                // The remaining columns of this record take localized headers from the
                // source-files-control resource keys.
                case "Users":
                    {
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Users");
                    }

                case "LocalCopyTranslator":
                    {
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator");
                    }

                case "LocalCopyReviewer1":
                    {
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1");
                    }

                case "LocalCopyReviewer2":
                    {
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2");
                    }

                case "ImportPath":
                    {
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.ImportPath");
                    }

                case "ExportPath":
                    {
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.ExportPath");
                    }

                case "UserRole":
                    {
                        return "";
                    }

                case "Version":
                    {
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Version");
                    }
            }

            // Every other property, such as Name or Deadline, is handled by the base class.
            return TranslationDisplayedRecordBase.GetHeaderName(propertyName);
        }

        /// <summary>
        /// The map given to the first constructor. Nothing in the shown code reads it except this
        /// getter.
        /// </summary>
        public Dictionary<string, DocDivisionInfo[]> Divisions
        {
            get { return this.divisions; }
        }

        public int DivisionIndex
        {
            get { return this.divisionIndex; }
        }

        /// <summary>
        /// Get the context menu item name in function of the language mode
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="mode"></param>
        public static new string GetContextMenuItemName(string propertyName, LanguageMode mode)
        {
            // All three project flags stay false when there is no current project document or its
            // DocumentControl or Document is null, which hides every column that needs a
            // local-copy or PM context.
            bool isLocalCopyProject = false;
            bool userIsPMInOnlineProject = false;
            bool sourceConnected = false;

            if (ClientApplication.Instance.CurrentProjectDocument != null
                && ClientApplication.Instance.CurrentProjectDocument.DocumentControl != null
                && ClientApplication.Instance.CurrentProjectDocument.DocumentControl.Document != null)
            {
                // Unlike GetDefaultColumnSettings, which derives local-copy status from the
                // project type, this reads the document's own IsLocalCopyProject flag.
                isLocalCopyProject = ClientApplication.Instance.CurrentProjectDocument.DocumentControl.Document.IsLocalCopyProject;
                userIsPMInOnlineProject = ClientApplication.Instance.CurrentProjectDocument.DocumentControl.Document.UserIsPMInOnlineProject;
                sourceConnected = ClientApplication.Instance.CurrentProjectDocument.DocumentControl.Document.ProjectInfo.IsSourceConnected;
            }
            // strongestIsEnterprise is true only for an edition type numerically above
            // Professional, so an edition exactly equal to Professional gives false. isPlusEdition
            // needs a type above Fundamentals. With no activated edition both are false.
            Edition strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient));
            bool strongestIsEnterprise = strongestEdition != null && (int)strongestEdition.EditionType > (int)Edition.EditionTypes.Professional;
            bool isPlusEdition = strongestEdition != null && (int)strongestEdition.EditionType > (int)Edition.EditionTypes.Fundamentals;

            // In selected-language mode, each column either gets a localized label or the literal
            // "NA", depending on the project kind, the user's PM status and the edition.
            if (mode == LanguageMode.SelectedLang)
            {
                switch (propertyName)
                {
                    case "Status":
                        return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Status");

                    // Workflow status is offered only in local-copy projects.
                    case "WorkflowStatus":
                        if (isLocalCopyProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.WorkflowStatus");
                        }
                        else
                        {
                            return "NA";
                        }

                    // The Users column is offered to local-copy project users who are not the PM.
                    // The PM instead gets the three LocalCopy role columns below.
                    case "Users":
                        if (isLocalCopyProject && !userIsPMInOnlineProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Users");
                        }
                        else
                        {
                            return "NA";
                        }

                    // The assignment columns for Translator and the reviewers belong to
                    // non-local-copy projects on an edition above Professional, and their labels
                    // come from the base class.
                    case "Translator":
                        if (!isLocalCopyProject && strongestIsEnterprise)
                        {
                            return TranslationDisplayedRecordBase.GetContextMenuItemName(propertyName, mode);
                        }
                        else
                        {
                            return "NA";
                        }

                    // The local-copy role columns need both a local-copy project and a user who is
                    // PM in the online project.
                    case "LocalCopyTranslator":
                        if (isLocalCopyProject && userIsPMInOnlineProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Translator");
                        }
                        else
                        {
                            return "NA";
                        }

                    case "Reviewer1":
                        if (!isLocalCopyProject && strongestIsEnterprise)
                        {
                            return TranslationDisplayedRecordBase.GetContextMenuItemName(propertyName, mode);
                        }
                        else
                        {
                            return "NA";
                        }

                    case "LocalCopyReviewer1":
                        if (isLocalCopyProject && userIsPMInOnlineProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer1");
                        }
                        else
                        {
                            return "NA";
                        }

                    case "Reviewer2":
                        if (!isLocalCopyProject && strongestIsEnterprise)
                        {
                            return TranslationDisplayedRecordBase.GetContextMenuItemName(propertyName, mode);
                        }
                        else
                        {
                            return "NA";
                        }

                    case "LocalCopyReviewer2":
                        if (isLocalCopyProject && userIsPMInOnlineProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Reviewer2");
                        }
                        else
                        {
                            return "NA";
                        }

                    // The import path is offered only outside local-copy projects.
                    case "ImportPath":
                        if (!isLocalCopyProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.ImportPath");
                        }
                        else
                        {
                            return "NA";
                        }

                    // The export path also requires a project that is not source-connected, which
                    // matches GetDefaultColumnSettings hiding ExportPath for source-connected
                    // projects.
                    case "ExportPath":
                        if (!isLocalCopyProject && !sourceConnected)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.ExportPath");
                        }
                        else
                        {
                            return "NA";
                        }

                    // User role is offered only in local-copy projects.
                    case "UserRole":
                        if (isLocalCopyProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.UserRole");
                        }
                        else
                        {
                            return "NA";
                        }

                    // Example: a PM in the online project gets the Version label even in a
                    // local-copy project with no activated edition. A non-PM needs a
                    // non-local-copy project and isPlusEdition.
                    case "Version":
                        if ((!isLocalCopyProject && isPlusEdition) || userIsPMInOnlineProject)
                        {
                            return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.ShowHideHeaderMenu.Version");
                        }
                        else
                        {
                            return "NA";
                        }
                }

                // Any property not listed above, such as Name, is left to the base class.
                return TranslationDisplayedRecordBase.GetContextMenuItemName(propertyName, mode);
            }
            else
            {
                // In any other mode these five columns are always "NA", whatever the project or
                // edition.
                switch (propertyName)
                {
                    case "Status":
                        return "NA";

                    case "ImportPath":
                        return "NA";

                    case "ExportPath":
                        return "NA";

                    case "UserRole":
                        return "NA";

                    case "Version":
                        return "NA";
                }

                // All other properties defer to the base class in that mode as well.
                return TranslationDisplayedRecordBase.GetContextMenuItemName(propertyName, mode);
            }
        }

        /// <summary>
        /// Get the default column settings of a column in function of the language mode
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="gridWidth"></param>
        /// <param name="mode"></param>
        /// <param name="maxEditableDocumentAssignmentRole"></param>
        /// <param name="isInWizardMode"></param>
        public static new DataGridViewColumnSettings GetDefaultColumnSettings(string propertyName, int gridWidth, LanguageMode mode, ushort maxEditableDocumentAssignmentRole, bool isInWizardMode, bool onlineDocumentProject, bool userIsPMInOnlineProject)
        {
            // The following variables determine the column widths.
            int nameColumnWidth = Math.Max(gridWidth / 5, 180);

            // Fixed widths shared by several columns. The version column reuses
            // hostatusColumnWidth (30) and the comments column reuses workflowStatusColumnWidth
            // (25). The name width is gridWidth / 5 but at least 180, so 1200 gives 240 and 800
            // gives 180.
            const int statusColumnWidth = 25;
            const int workflowStatusColumnWidth = 25;
            const int segmentsColumnWidth = 40;
            const int hostatusColumnWidth = 30;
            const int progressColumnWidth = 60;
            // Filled in per branch as the width left after the fixed columns, split evenly with
            // integer division among the flexible columns of that layout.
            int otherColumnsWidth;

            bool isLocalCopyProject = false;
            bool sourceConnected = false;

            if (ClientApplication.Instance.CurrentProjectDocument != null)
            {
                // Counts as local copy when the project type is MTMono or LocalCopy. With no
                // current project document both flags stay false.
                isLocalCopyProject =
                    ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.Type ==
                    RentaZo.TranslationEnvironment.ProjectType.MTMono
                    || ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.Type ==
                    RentaZo.TranslationEnvironment.ProjectType.LocalCopy;
                sourceConnected = ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.IsSourceConnected;
            }
            Edition strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient));
            bool strongestIsEnterprise = strongestEdition != null && (int)strongestEdition.EditionType > (int)Edition.EditionTypes.Professional;
            bool isPlusEdition = strongestEdition != null && (int)strongestEdition.EditionType > (int)Edition.EditionTypes.Fundamentals;

            // The wizard layout shows only Name, ImportPath and ExportPath. Example: for gridWidth
            // 1000 the name gets 200 and each path gets (1000 - 200) / 2 = 400.
            if (isInWizardMode)
            {
                otherColumnsWidth = (gridWidth - nameColumnWidth) / 2;
                switch (propertyName)
                {
                    case "Name":
                        return new DataGridViewColumnSettings(0, true, nameColumnWidth);

                    case "ImportPath":
                        return new DataGridViewColumnSettings(1, true, otherColumnsWidth);

                    case "ExportPath":
                        return new DataGridViewColumnSettings(2, true, otherColumnsWidth);

                    default:
                        // Settings of (-1, false, 0) hide a column. This default is used in every
                        // layout for properties outside that layout.
                        return new DataGridViewColumnSettings(-1, false, 0);
                }
            }
            else
            {
                int numOfColumns;
                // Each layout below returns settings whose first argument orders the column,
                // together with a visibility flag and a width.
                if (mode == LanguageMode.SelectedLang)
                {
                    // Layout for document projects that are not online: the flexible columns are
                    // shared out according to the assignment columns in use.
                    if (!onlineDocumentProject)
                    {
                        // - Status         25
                        // - Name           180
                        // - Version        30
                        // - Comments       25
                        // - Segments       40
                        // - Progress       60
                        // - Deadline
                        // - Translator
                        // - Reviewer1
                        // - Reviewer2
                        // - Last changed
                        // - HOStatus       25
                        // - Import path
                        // - Export path

                        if (strongestIsEnterprise)
                        {
                            // Three more columns for assignments.
                            numOfColumns = 1;           // Deadline
                            // The >= checks treat DocumentUserRoles as ordered: an editable role
                            // of Reviewer1 counts Translator and Reviewer1 but not Reviewer2,
                            // giving numOfColumns 3. The result ranges from 1 to 4.
                            if (maxEditableDocumentAssignmentRole >= DocumentUserRoles.Translator)
                                numOfColumns++;         // Translator
                            if (maxEditableDocumentAssignmentRole >= DocumentUserRoles.Reviewer1)
                                numOfColumns++;         // Reviewer1
                            if (maxEditableDocumentAssignmentRole >= DocumentUserRoles.Reviewer2)
                                numOfColumns++;         // Reviewer2

                            // Example: gridWidth 1200 (name 240), numOfColumns 4, not a local
                            // copy, not source-connected: (1200 - 100 - 240 - 30 - 60) / 6 = 770 /
                            // 6 = 128. The divisor is 7 in local copy because Deadline is then
                            // visible. It drops by one per missing role column and by one more
                            // when source-connected, and it never goes below 2.
                            otherColumnsWidth = (gridWidth - numOfColumns * statusColumnWidth - nameColumnWidth - hostatusColumnWidth - progressColumnWidth) /
                                (isLocalCopyProject ? 7 - (4 - numOfColumns) - (sourceConnected ? 1 : 0) : 6 - (4 - numOfColumns) - (sourceConnected ? 1 : 0));
                        }
                        else
                        {
                            // No assignments.
                            otherColumnsWidth = (gridWidth - statusColumnWidth - workflowStatusColumnWidth - nameColumnWidth - segmentsColumnWidth - progressColumnWidth) /
                                ((isLocalCopyProject ? 2 : 3) - (sourceConnected ? 1 : 0));
                        }

                        switch (propertyName)
                        {
                            case "Status":
                                return new DataGridViewColumnSettings(0, true, statusColumnWidth);

                            case "Name":
                                return new DataGridViewColumnSettings(1, true, nameColumnWidth);

                            case "Version":
                                // The version column is visible only with an edition above
                                // Fundamentals.
                                return new DataGridViewColumnSettings(2, isPlusEdition, hostatusColumnWidth);

                            case "Comments":
                                return new DataGridViewColumnSettings(3, true, workflowStatusColumnWidth);

                            case "SegmentNumber":
                                return new DataGridViewColumnSettings(4, true, segmentsColumnWidth);

                            case "StatusPercent":
                                return new DataGridViewColumnSettings(5, true, progressColumnWidth);

                            case "Deadline":
                                // Deadline is visible only in local-copy projects, which is why
                                // the enterprise divisor above is one larger for them.
                                return new DataGridViewColumnSettings(6, isLocalCopyProject, otherColumnsWidth);

                            case "Translator":
                                // Uses the same enterprise-and-role test that added Translator to
                                // numOfColumns, so visibility and the width division agree. The
                                // matching status-byte column shares this test.
                                return new DataGridViewColumnSettings(7, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Translator), otherColumnsWidth);
                            case "TranslatorHoStatus":
                                return new DataGridViewColumnSettings(8, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Translator), statusColumnWidth);

                            case "Reviewer1":
                                return new DataGridViewColumnSettings(9, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Reviewer1), otherColumnsWidth);
                            case "Reviewer1HoStatus":
                                return new DataGridViewColumnSettings(10, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Reviewer1), statusColumnWidth);

                            case "Reviewer2":
                                return new DataGridViewColumnSettings(11, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Reviewer2), otherColumnsWidth);
                            case "Reviewer2HoStatus":
                                return new DataGridViewColumnSettings(12, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Reviewer2), statusColumnWidth);

                            case "LastChanged":
                                return new DataGridViewColumnSettings(13, true, otherColumnsWidth);

                            case "ImportPath":
                                return new DataGridViewColumnSettings(14, true, otherColumnsWidth);

                            case "ExportPath":
                                // A source-connected project hides ExportPath, matching the one
                                // subtracted from the divisors above.
                                return sourceConnected ? new DataGridViewColumnSettings(-1, false, 0) : new DataGridViewColumnSettings(15, true, otherColumnsWidth);

                            default:
                                return new DataGridViewColumnSettings(-1, false, 0);
                        }
                    }
                    else
                    {
                        // Layouts for online document projects. The PM sees the local-copy role
                        // columns, and other users see deadline, last-changed and users columns.
                        int userRoleColumnWidth = 30;
                        if (userIsPMInOnlineProject)
                        {
                            // - Status              25
                            // - WorkflowStatus      25
                            // - Name                180
                            // - Version             30
                            // - Segments            40
                            // - Comments            25
                            // - User Role           30
                            // - Progress            60
                            // -LocalCopyTranslator
                            // -LocalCopyReviewer1
                            // -LocalCopyReviewer2
                            otherColumnsWidth = (gridWidth - 2 * statusColumnWidth - nameColumnWidth - segmentsColumnWidth - userRoleColumnWidth - progressColumnWidth) / 3;

                            // Example: gridWidth 1200 gives (1200 - 50 - 240 - 40 - 30 - 60) / 3 =
                            // 260 for each of the three local-copy role columns.
                            switch (propertyName)
                            {
                                case "Status":
                                    return new DataGridViewColumnSettings(0, true, statusColumnWidth);

                                case "WorkflowStatus":
                                    return new DataGridViewColumnSettings(1, true, statusColumnWidth);

                                case "Name":
                                    return new DataGridViewColumnSettings(2, true, nameColumnWidth);

                                case "Version":
                                    return new DataGridViewColumnSettings(3, true, hostatusColumnWidth);

                                case "SegmentNumber":
                                    return new DataGridViewColumnSettings(4, true, segmentsColumnWidth);

                                case "Comments":
                                    return new DataGridViewColumnSettings(5, true, workflowStatusColumnWidth);

                                case "UserRole":
                                    return new DataGridViewColumnSettings(6, true, userRoleColumnWidth);

                                case "StatusPercent":
                                    return new DataGridViewColumnSettings(7, true, progressColumnWidth);

                                case "LocalCopyTranslator":
                                    // The local-copy role columns use the same edition and role
                                    // tests as the assignment columns, but the width divisor stays
                                    // 3 even when some of them are hidden.
                                    return new DataGridViewColumnSettings(8, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Translator), otherColumnsWidth);

                                case "LocalCopyReviewer1":
                                    return new DataGridViewColumnSettings(9, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Reviewer1), otherColumnsWidth);

                                case "LocalCopyReviewer2":
                                    return new DataGridViewColumnSettings(10, strongestIsEnterprise && !(maxEditableDocumentAssignmentRole < DocumentUserRoles.Reviewer2), otherColumnsWidth);

                                default:
                                    return new DataGridViewColumnSettings(-1, false, 0);
                            }
                        }
                        else
                        {
                            // - Status              25
                            // - WorkflowStatus      25
                            // - Name                180
                            // - Segments            40
                            // - User Role           30
                            // - Progress            60
                            // - Comments            25
                            // - Deadline
                            // - LastChanged
                            // - Users

                            otherColumnsWidth = (gridWidth - 2 * statusColumnWidth - nameColumnWidth - segmentsColumnWidth - userRoleColumnWidth - progressColumnWidth) / 3;

                            // Same width formula as the PM layout. Deadline, LastChanged and Users
                            // are always visible here.
                            switch (propertyName)
                            {
                                case "Status":
                                    return new DataGridViewColumnSettings(0, true, statusColumnWidth);

                                case "WorkflowStatus":
                                    return new DataGridViewColumnSettings(1, true, statusColumnWidth);

                                case "Name":
                                    return new DataGridViewColumnSettings(2, true, nameColumnWidth);

                                case "SegmentNumber":
                                    return new DataGridViewColumnSettings(3, true, segmentsColumnWidth);

                                case "UserRole":
                                    return new DataGridViewColumnSettings(4, true, userRoleColumnWidth);

                                case "StatusPercent":
                                    return new DataGridViewColumnSettings(5, true, progressColumnWidth);

                                case "Comments":
                                    return new DataGridViewColumnSettings(6, true, workflowStatusColumnWidth);

                                case "Deadline":
                                    return new DataGridViewColumnSettings(7, true, otherColumnsWidth);

                                case "LastChanged":
                                    return new DataGridViewColumnSettings(8, true, otherColumnsWidth);

                                case "Users":
                                    return new DataGridViewColumnSettings(9, true, otherColumnsWidth);

                                default:
                                    return new DataGridViewColumnSettings(-1, false, 0);
                            }
                        }
                    }
                }
                else if (mode == LanguageMode.AllLangs)
                {
                    // Non-online, all-languages layout. Example: gridWidth 1200 gives (1200 - 60 -
                    // 240 - 40) / 2 = 430, or / 3 = 286 in a local copy, where Deadline is visible
                    // as a third flexible column.
                    if (!onlineDocumentProject)
                    {
                        // 6 columns altogether:
                        // - Name       180
                        // - Segments   40
                        // - Progress   60
                        // - Deadline
                        // - LastChanged
                        // - TargetLanguage
                        otherColumnsWidth = (gridWidth - progressColumnWidth - nameColumnWidth - segmentsColumnWidth) / (isLocalCopyProject ? 3 : 2);

                        switch (propertyName)
                        {
                            case "Name":
                                return new DataGridViewColumnSettings(0, true, nameColumnWidth);

                            case "SegmentNumber":
                                return new DataGridViewColumnSettings(1, true, segmentsColumnWidth);

                            case "StatusPercent":
                                return new DataGridViewColumnSettings(2, true, progressColumnWidth);

                            case "Deadline":
                                return new DataGridViewColumnSettings(3, isLocalCopyProject, otherColumnsWidth);

                            case "LastChanged":
                                return new DataGridViewColumnSettings(4, true, otherColumnsWidth);

                            case "TargetLanguage":
                                return new DataGridViewColumnSettings(5, true, otherColumnsWidth);

                            default:
                                return new DataGridViewColumnSettings(-1, false, 0);
                        }
                    }
                    else
                    {
                        // 4 columns altogether:
                        // - Name       180
                        // - Segments   40
                        // - Progress   60
                        // - TargetLanguage
                        otherColumnsWidth = (gridWidth - progressColumnWidth - nameColumnWidth - segmentsColumnWidth);

                        // Online, all-languages layout. TargetLanguage is the only flexible column
                        // and takes all the width left after Name, Segments and Progress.
                        switch (propertyName)
                        {
                            case "Name":
                                return new DataGridViewColumnSettings(0, true, nameColumnWidth);

                            case "SegmentNumber":
                                return new DataGridViewColumnSettings(1, true, segmentsColumnWidth);

                            case "StatusPercent":
                                return new DataGridViewColumnSettings(2, true, progressColumnWidth);

                            case "TargetLanguage":
                                return new DataGridViewColumnSettings(3, true, otherColumnsWidth);

                            default:
                                return new DataGridViewColumnSettings(-1, false, 0);
                        }
                    }
                }
            }
            // Reached outside wizard mode when the mode is neither SelectedLang nor AllLangs. It
            // returns null, not a hidden setting, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Is there any document that doesn't have the skeleton?
        /// </summary>
        public bool ContainsAbstractDocument
        {
            get
            {
                // True as soon as one doc info has no skeleton, and false for an empty array.
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    if (!tdd.HasSkeleton)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Is there any Transit document?
        /// </summary>
        public bool ContainsTransitDocument
        {
            get
            {
                // Any over an empty array yields false, as it does in the other Contains
                // properties that use Any.
                return TranslationDocInfos.Any(tdd => tdd.IsTransitDocument);
            }
        }

        public bool ContainsSDLPackageDocument
        {
            get
            {
                return TranslationDocInfos.Any(tdd => tdd.IsSDLPackageDocument);
            }
        }

        public bool ContainsTIPPPackageDocument
        {
            get
            {
                return TranslationDocInfos.Any(tdd => tdd.IsTIPPPackageDocument);
            }
        }

        public bool ContainsHandoffDocument
        {
            get
            {
                // Returns true on the first handoff-type document and false for an empty array.
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    if (tdd.TranslationDocumentType == ProjectTranslationDocumentType.HandoffDocument)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsAllDocHandoffDocument
        {
            get
            {
                // Vacuously true for an empty array, as are the other IsAll properties and
                // UserCanBidAllDocs.
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    if (tdd.TranslationDocumentType != ProjectTranslationDocumentType.HandoffDocument)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Is there any document that is image type?.
        /// </summary>
        public bool ContainsImageDocument
        {
            get
            {
                return TranslationDocInfos.Any(tdd => tdd.IsImage);
            }
        }

        /// <summary>
        /// Is there any document that is embedded image type?.
        /// </summary>
        public bool ContainsEmbeddedImageDocument
        {
            get
            {
                // An image document counts as embedded when its ExportPath is null.
                return TranslationDocInfos.Any(tdd => tdd.IsImage && tdd.ExportPath == null);
            }
        }

        public bool ContainsOnlineDocument
        {
            get
            {
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    // Both online and online-live types count here, whereas
                    // ContainsOnlineLiveDocument checks only the live type.
                    if (tdd.TranslationDocumentType == ProjectTranslationDocumentType.OnlineDocument || tdd.TranslationDocumentType == ProjectTranslationDocumentType.OnlineLiveDocument)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsAllDocOnlineDocument
        {
            get
            {
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    // Fails on the first document that is neither online nor online-live.
                    if (tdd.TranslationDocumentType != ProjectTranslationDocumentType.OnlineDocument && tdd.TranslationDocumentType != ProjectTranslationDocumentType.OnlineLiveDocument)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool ContainsOnlineLiveDocument
        {
            get
            {
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    if (tdd.TranslationDocumentType == ProjectTranslationDocumentType.OnlineLiveDocument)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsAllDocOnlineLiveDocument
        {
            get
            {
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    if (tdd.TranslationDocumentType != ProjectTranslationDocumentType.OnlineLiveDocument)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool ContainsDocumentRange
        {
            get
            {
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    // A document counts only when AssignedDivisions is non-null and non-empty.
                    if (tdd.AssignedDivisions != null && tdd.AssignedDivisions.Length > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Can the user bid on all documents?
        /// </summary>
        public bool UserCanBidAllDocs
        {
            get
            {
                foreach (ProjectTranslationDocumentInfo tdd in TranslationDocInfos)
                {
                    // One document without bidding rights makes the whole record non-biddable.
                    if (!tdd.WorkflowInfo.UserCanBid())
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool CanImportMonolingReview
        {
            get
            {
                // Applies to a single document only. An empty array passes this check but then
                // fails at TranslationDocInfos[0].
                if (this.TranslationDocInfos.Length > 1)
                {
                    return false;
                }

                ProjectTranslationDocumentInfo dia = this.TranslationDocInfos[0];
                if (dia.IsTransitDocument)
                {
                    return false;
                }
                // Mono review is not for XLIFFs or muli files
                if (dia.DocumentInfo.FilterName == "RentaZo.DocConverters.XLIFF.XLIFFConverter")
                {
                    return false;
                }
                if (dia.DocumentInfo.FilterName == "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter")
                {
                    return false;
                }
                if (dia.DocumentInfo.FilterName == "RentaZo.DocConverters.MuLiXML.MuLiXMLConverter")
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Colors one grid row from the record bound to it. For a PM in an online project it colors
        /// the three local-copy role cells by workflow progress, letting an overdue color win. For
        /// other users it colors the Status, WorkflowStatus and Name cells by the user's own role.
        /// </summary>
        public static void SetDataGridViewRowColors(DataGridView grid, int rowIndex, bool userIsPMInOnlineProject)
        {
            DataGridViewRow row = grid.Rows[rowIndex];

            // The row must be bound to a record of this type with at least one data item.
            // Otherwise disp or pdi is null and the next dereference throws.
            TranslationDocDisplayedRecord disp = row.DataBoundItem as TranslationDocDisplayedRecord;
            ProjectTranslationDocumentInfo pdi = disp.DataItem[0] as ProjectTranslationDocumentInfo;

            // Same division selection as the WorkflowStatus getter, except that a non-division
            // record falls back to the doc info's WorkflowStatus instead of the record field.
            ushort ws = disp.isDivision && pdi.AssignedDivisions != null ? pdi.AssignedDivisions[disp.divisionIndex].BasicWorkflowInfo.WorkFlowStatus : pdi.WorkflowStatus;

            if (userIsPMInOnlineProject) // PM in online document project: local copy columns must be colored
            {
                bool overdueTranslator = false;
                bool overdueReviewer1 = false;
                bool overdueReviewer2 = false;

                // The overdue tests rely on UserWorkflowStatus values rising in workflow order.
                // Example: at Translator_InProgress with a translator deadline in the past, the
                // translator cell turns the overdue color. Once the status reaches
                // Translator_Delivered it no longer does.
                if (disp.localCopyTrDeadline != null && disp.localCopyTrDeadline.AsLocalDateTime() < DateTime.Now && ws < Networking.Common.ServerProject.UserWorkflowStatus.Translator_Delivered)
                {
                    row.Cells["LocalCopyTranslator"].Style.BackColor = cOverdue;
                    overdueTranslator = true;
                }
                if (disp.localCopyR1Deadline != null && disp.localCopyR1Deadline.AsLocalDateTime() < DateTime.Now && ws < Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_Delivered)
                {
                    row.Cells["LocalCopyReviewer1"].Style.BackColor = cOverdue;
                    overdueReviewer1 = true;
                }
                if (disp.localCopyR2Deadline != null && disp.localCopyR2Deadline.AsLocalDateTime() < DateTime.Now && ws < Networking.Common.ServerProject.UserWorkflowStatus.Reviewer2_Delivered)
                {
                    row.Cells["LocalCopyReviewer2"].Style.BackColor = cOverdue;
                    overdueReviewer2 = true;
                }

                // Each case colors only the cells not already marked overdue, so the overdue color
                // above is never overwritten.
                switch (ws)
                {
                    case Networking.Common.ServerProject.UserWorkflowStatus.StT_NotProcessed:
                        {
                            if (!overdueTranslator)
                            {
                                row.Cells["LocalCopyTranslator"].Style.BackColor = cUndef;
                            }
                            if (!overdueReviewer1)
                            {
                                row.Cells["LocalCopyReviewer1"].Style.BackColor = cUndef;
                            }
                            if (!overdueReviewer2)
                            {
                                row.Cells["LocalCopyReviewer2"].Style.BackColor = cUndef;
                            }
                            break;
                        }

                    // The translator's turn is next: translator not started, reviewers untouched
                    // (white).
                    case Networking.Common.ServerProject.UserWorkflowStatus.StT_Processed:
                        {
                            if (!overdueTranslator)
                            {
                                row.Cells["LocalCopyTranslator"].Style.BackColor = cNotStarted;
                            }
                            if (!overdueReviewer1)
                            {
                                row.Cells["LocalCopyReviewer1"].Style.BackColor = cNone;
                            }
                            if (!overdueReviewer2)
                            {
                                row.Cells["LocalCopyReviewer2"].Style.BackColor = cNone;
                            }
                            break;
                        }

                    case Networking.Common.ServerProject.UserWorkflowStatus.Translator_InProgress:
                        {
                            if (!overdueTranslator)
                            {
                                row.Cells["LocalCopyTranslator"].Style.BackColor = cProgress;
                            }
                            if (!overdueReviewer1)
                            {
                                row.Cells["LocalCopyReviewer1"].Style.BackColor = cNone;
                            }
                            if (!overdueReviewer2)
                            {
                                row.Cells["LocalCopyReviewer2"].Style.BackColor = cNone;
                            }
                            break;
                        }

                    // The translator is done and the first reviewer is up next.
                    case Networking.Common.ServerProject.UserWorkflowStatus.Translator_Delivered:
                        {
                            if (!overdueTranslator)
                            {
                                row.Cells["LocalCopyTranslator"].Style.BackColor = cReady;
                            }
                            if (!overdueReviewer1)
                            {
                                row.Cells["LocalCopyReviewer1"].Style.BackColor = cNotStarted;
                            }
                            if (!overdueReviewer2)
                            {
                                row.Cells["LocalCopyReviewer2"].Style.BackColor = cNone;
                            }
                            break;
                        }

                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_InProgress:
                        {
                            if (!overdueTranslator)
                            {
                                row.Cells["LocalCopyTranslator"].Style.BackColor = cReady;
                            }
                            if (!overdueReviewer1)
                            {
                                row.Cells["LocalCopyReviewer1"].Style.BackColor = cProgress;
                            }
                            if (!overdueReviewer2)
                            {
                                row.Cells["LocalCopyReviewer2"].Style.BackColor = cNone;
                            }
                            break;
                        }

                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_Delivered:
                        {
                            if (!overdueTranslator)
                            {
                                row.Cells["LocalCopyTranslator"].Style.BackColor = cReady;
                            }
                            if (!overdueReviewer1)
                            {
                                row.Cells["LocalCopyReviewer1"].Style.BackColor = cReady;
                            }
                            if (!overdueReviewer2)
                            {
                                row.Cells["LocalCopyReviewer2"].Style.BackColor = cNotStarted;
                            }
                            break;
                        }

                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer2_InProgress:
                        {
                            if (!overdueTranslator)
                            {
                                row.Cells["LocalCopyTranslator"].Style.BackColor = cReady;
                            }
                            if (!overdueReviewer1)
                            {
                                row.Cells["LocalCopyReviewer1"].Style.BackColor = cReady;
                            }
                            if (!overdueReviewer2)
                            {
                                row.Cells["LocalCopyReviewer2"].Style.BackColor = cProgress;
                            }
                            break;
                        }

                    // No overdue guard is needed here: at the final status none of the
                    // below-delivered checks above can have matched. Statuses without a case leave
                    // the cells with only their overdue colors, if any.
                    case Networking.Common.ServerProject.UserWorkflowStatus.Reviewer2_Delivered:
                        {
                            row.Cells["LocalCopyTranslator"].Style.BackColor = cReady;
                            row.Cells["LocalCopyReviewer1"].Style.BackColor = cReady;
                            row.Cells["LocalCopyReviewer2"].Style.BackColor = cReady;
                            break;
                        }
                }
            }
            else   // Online document project: actual document rows will be colored
            {
                // Three independent role checks. A userRole matching none of Translator, Reviewer1
                // or Reviewer2 leaves the cells unchanged.
                Color rowColor;
                if (disp.userRole == Networking.Common.ServerProject.DocumentUserRoles.Translator)
                {
                    // Past the translator's stage gives delivered; the translator's own stage
                    // gives overdue or current depending on the deadline; anything earlier, such
                    // as StT_NotProcessed, gives pending.
                    if (ws > Networking.Common.ServerProject.UserWorkflowStatus.Translator_InProgress)
                    {
                        DataGridViewCellStyle t = row.Cells["Status"].Style;
                        // The chained assignment sets the Name cell, copies that color into
                        // rowColor and the WorkflowStatus cell, and the next line gives the Status
                        // cell the same color. The same pattern repeats in every branch.
                        row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserDelivered;
                        t.BackColor = rowColor;
                    }
                    else if (ws == Networking.Common.ServerProject.UserWorkflowStatus.StT_Processed || ws == Networking.Common.ServerProject.UserWorkflowStatus.Translator_InProgress)
                    {
                        if (disp.localCopyTrDeadline != null && disp.localCopyTrDeadline.AsLocalDateTime() < DateTime.Now)
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserOverdue;
                            t.BackColor = rowColor;
                        }
                        else
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserCurrent;
                            t.BackColor = rowColor;
                        }
                    }
                    else
                    {
                        DataGridViewCellStyle t = row.Cells["Status"].Style;
                        row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserPending;
                        t.BackColor = rowColor;
                    }
                }

                // Same scheme for the first reviewer, keyed to Translator_Delivered and
                // Reviewer1_InProgress.
                if (disp.userRole == Networking.Common.ServerProject.DocumentUserRoles.Reviewer1)
                {
                    if (ws > Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_InProgress)
                    {
                        DataGridViewCellStyle t = row.Cells["Status"].Style;
                        row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserDelivered;
                        t.BackColor = rowColor;
                    }
                    else if (ws == Networking.Common.ServerProject.UserWorkflowStatus.Translator_Delivered || ws == Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_InProgress)
                    {
                        if (disp.localCopyR1Deadline != null && disp.localCopyR1Deadline.AsLocalDateTime() < DateTime.Now)
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserOverdue;
                            t.BackColor = rowColor;
                        }
                        else if (pdi.UnderBidding)
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserPending;
                            t.BackColor = rowColor;
                        }
                        else
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserCurrent;
                            t.BackColor = rowColor;
                        }
                    }
                    else
                    {
                        DataGridViewCellStyle t = row.Cells["Status"].Style;
                        row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserPending;
                        t.BackColor = rowColor;
                    }
                }

                // Same scheme for the second reviewer, keyed to Reviewer1_Delivered and
                // Reviewer2_InProgress.
                if (disp.userRole == Networking.Common.ServerProject.DocumentUserRoles.Reviewer2)
                {
                    if (ws > Networking.Common.ServerProject.UserWorkflowStatus.Reviewer2_InProgress)
                    {
                        DataGridViewCellStyle t = row.Cells["Status"].Style;
                        row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserDelivered;
                        t.BackColor = rowColor;
                    }
                    else if (ws == Networking.Common.ServerProject.UserWorkflowStatus.Reviewer1_Delivered || ws == Networking.Common.ServerProject.UserWorkflowStatus.Reviewer2_InProgress)
                    {
                        if (disp.localCopyR2Deadline != null && disp.localCopyR2Deadline.AsLocalDateTime() < DateTime.Now)
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserOverdue;
                            t.BackColor = rowColor;
                        }
                        else if (pdi.UnderBidding)
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserPending;
                            t.BackColor = rowColor;
                        }
                        else
                        {
                            DataGridViewCellStyle t = row.Cells["Status"].Style;
                            row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserCurrent;
                            t.BackColor = rowColor;
                        }
                    }
                    else
                    {
                        DataGridViewCellStyle t = row.Cells["Status"].Style;
                        row.Cells["WorkflowStatus"].Style.BackColor = rowColor = row.Cells["Name"].Style.BackColor = cUserPending;
                        t.BackColor = rowColor;
                    }
                }
            }
        }

        /// <summary>
        /// The raw number behind the WorkflowStatus image, using the same division selection.
        /// </summary>
        public ushort GetWorkflowStatus()
        {
            if (!isDivision || TranslationDocInfos[0].AssignedDivisions == null)
            {
                return this.workflowStatus;
            }
            return TranslationDocInfos[0].AssignedDivisions[this.divisionIndex].BasicWorkflowInfo.WorkFlowStatus;
        }

        public byte GetDocumentStatus()
        {
            return this.translationStatus;
        }

        /// <summary>
        /// A division record yields a one-element array with the division's GUID. Any other record
        /// yields every document GUID in TranslationDocInfos order.
        /// </summary>
        public Guid[] GetGuidOfDocumentOriDivision()
        {
            return isDivision && TranslationDocInfos[0].AssignedDivisions != null
                       ? new[]{TranslationDocInfos[0].AssignedDivisions[this.divisionIndex].DivisionGuid}
                       : TranslationDocInfos.Select(x => x.DocumentGuid).ToArray();
        }

        /// <summary>
        /// Colors for the PM's local-copy cells. Undefined and not-started share the same gray.
        /// </summary>
        private static readonly System.Drawing.Color cUndef = System.Drawing.Color.LightGray;
        private static readonly System.Drawing.Color cReady = System.Drawing.Color.LightGreen;
        private static readonly System.Drawing.Color cNone = System.Drawing.Color.White;
        private static readonly System.Drawing.Color cProgress = System.Drawing.Color.LightBlue;
        private static readonly System.Drawing.Color cNotStarted = System.Drawing.Color.LightGray;
        private static readonly System.Drawing.Color cOverdue = System.Drawing.Color.FromArgb(246, 147, 147);

        /// <summary>
        /// Colors for the online user's own row. They match the local-copy colors: pending gray,
        /// current blue, the same overdue color and delivered green.
        /// </summary>
        private static readonly System.Drawing.Color cUserPending = System.Drawing.Color.LightGray;
        private static readonly System.Drawing.Color cUserCurrent = System.Drawing.Color.LightBlue;
        private static readonly System.Drawing.Color cUserOverdue = System.Drawing.Color.FromArgb(246, 147, 147);
        private static readonly System.Drawing.Color cUserDelivered = System.Drawing.Color.LightGreen;
    }
}
