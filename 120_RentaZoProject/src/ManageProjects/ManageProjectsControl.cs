/*
 * Lists translation projects from one of three sources chosen in serverConnectControl: the local
 * project registry, a remote project server, or an LT address. It also runs project commands on
 * the selected rows. setServerURL stores the chosen address, checks that the server and client
 * point versions match, and calls InitList. InitList refills dataList from AddLocalItems,
 * AddServerItems or AddLTItems, rebuilds the filter boxes, copies the matching records into
 * filteredSortedDataList (the list bound to the grid through bs) and re-evaluates every command.
 * Commands exist twice: as link and menu entries on linkCommandControl1 (AddCommands) and as
 * CommandBindings (InitCommandTable). UpdateLinkButtonActiveness and UpdateCommandActiveness
 * enable or hide both sets from the selection, the edition and the server. SetGridLook has to run
 * before any list appears, because InitList and RefreshList return at once while mySettings is
 * null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;


using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.GUI;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Grids;
using RentaZo.Migration;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.Project.Dialogs;
using RentaZo.Project.Dialogs.ArchiveProject;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Project.ManageProjects;
using RentaZo.Project.RestoreFromBackupWizard;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.PackageHub;
using RentaZo.Project.ServerProject.PublishProject;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;

using Bridarix.Utils;
using Bridarix.Utils.GUI;

using RentaZo.TranslationMemory.Common;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
using RentaZo.Common.Activation;
using EditionType = RentaZo.Activator.Common.Edition.EditionTypes;
using DashboardControl = RentaZo.Project.TabDocuments.Dashboard.DashboardControl;
using ProjectCreateFormOpenContext = RentaZo.Project.LogicAndData.LanguageTerminal.LTImportFormOpenContext;

namespace RentaZo.Project.ManageProjects {
    /// <summary>
    /// Keeps two record lists. dataList holds every record loaded for the current source.
    /// filteredSortedDataList holds the records that pass the filter boxes, in the chosen sort
    /// order. Only filteredSortedDataList is bound to the grid, so filtering and sorting never
    /// touch dataList.
    /// </summary>
    [RentaZoLocalized]
    public class ManageProjectsControl : CommandControl {
        /// <summary>
        /// Submenu appended to the grid context menu with three checkable children, one per
        /// progress mode. setProgressCalculationMode keeps their Checked state in step with
        /// UserApplicationData.Instance.ProgressCalculationMode.
        /// </summary>
        private ToolStripMenuItem progressCalculationModeMenuItem;
        private ToolStripMenuItem baseOnSegmentsMenuItem;
        private ToolStripMenuItem baseOnWordsMenuItem;
        private ToolStripMenuItem baseOnCharsMenuItem;
        private DashboardControl dashboard;
        private ContextMenuStrip gridContextMenu;
        private ContextMenuStrip gridLTContextMenu;
        private ContextMenuStrip cmHeader;
        /// <summary>
        /// Grid column layout and sort state. It stays null until SetGridLook, and while it is null
        /// InitList and RefreshList do nothing. ParentForm_FormClosing or SaveDashboardGridSettings
        /// writes it back to user data.
        /// </summary>
        private DataGridViewSettings mySettings;
        /// <summary>
        /// Binding source over filteredSortedDataList. Its Current is CurrentRecord, and its
        /// CurrentItemChanged event re-runs UpdateLinkButtonActiveness. Dispose sets it to null.
        /// </summary>
        private BindingSource bs;
        /// <summary>
        /// The form that hosted the control in OnLoad. Dispose unhooks FormClosing from this same
        /// form, even if ParentForm has changed or become null since then.
        /// </summary>
        private Form parentFormAtLoad;
        /// <summary>
        /// Set by setServerURL. It is false when the connected server's point version is newer or
        /// older than the client's, and AddServerItems then returns true without loading any server
        /// projects.
        /// </summary>
        private bool serverCompatibleWithClient;
        /// <summary>
        /// These three header-menu items are taken from cmHeader. Their Checked state drives the
        /// visibility of grid columns 8, 6 and 2 in InitList. getColumnSettings also uses it to
        /// override the saved visibility of those columns when the source is not MyComputerUrl.
        /// </summary>
        private ToolStripMenuItem lastAccessedContextMenuItem;
        private ToolStripMenuItem creationDateContextMenuItem;
        private ToolStripMenuItem segmentNumberContextMenuItem;
        /// <summary>
        /// Localized entry inserted at index 0 of every filter combo box. A box whose Text equals
        /// it places no restriction in MatchesCurrentFilterSettings.
        /// </summary>
        protected string ShowAll;
        /// <summary>
        /// Every record loaded for the current source; cleared and refilled on each InitList or
        /// RefreshList.
        /// </summary>
        protected SortableBindingList<ProjectDislayedRecord> dataList = new SortableBindingList<ProjectDislayedRecord>();
        /// <summary>
        /// Records from dataList that pass the filters, sorted in place by CustomSort. This is the
        /// DataSource of bs, so row indices in the grid refer to this list.
        /// </summary>
        protected SortableBindingList<ProjectDislayedRecord> filteredSortedDataList = new SortableBindingList<ProjectDislayedRecord>();

        /// <summary>
        /// Link caption looked up under the prefix "ManageProjectsControl.Commands.Link." plus the
        /// command name.
        /// </summary>
        private string getLinkString(string commandName) {
            return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.Commands.Link." + commandName);
        }
        /// <summary>
        /// Menu caption from the "Commands." key. Line breaks in the resource text become spaces,
        /// so a caption with line breaks shows on one menu line.
        /// </summary>
        private string getMenuString(string commandName) {
            string ret = RentaZoResourceManager.Instance.GetTrickyString("Commands." + commandName);
            ret = ret.Replace(System.Environment.NewLine, " ");
            return ret;
        }

        /// <summary>
        /// Registers each link/menu command under an id, with a link caption, a menu caption and a
        /// target column. The id is the key that UpdateLinkButtonActiveness later uses in
        /// linkCommandControl1.Commands[...]. Some ids differ from their CommandBindingTable keys,
        /// for example "NewProject" here against "CreateLocal" there. AddMenuSeparator calls split
        /// the menu into groups in the order the commands are added.
        /// </summary>
        protected void AddCommands() {
            // Must come first: gridContextMenu is already the grid's ContextMenuStrip (set in the
            // constructor), so every command added here and the progress submenu below also appear
            // on right-click in the grid.
            linkCommandControl1.ContextMenu = gridContextMenu; 
            linkCommandControl1.Commands.IconFolderNames = new string[] { "Project" };
            linkCommandControl1.Commands.AddCommand("OpenManage", getLinkString("OpenManage"), getMenuString("OpenManage"), LinkCommandControl.CommandColumn.Column1);
            linkCommandControl1.Commands.AddCommand("Rename", getLinkString("Rename"), getMenuString("Rename"), LinkCommandControl.CommandColumn.Column3);
            linkCommandControl1.Commands.AddCommand("Hide", getLinkString("Hide"), getMenuString("Hide"), LinkCommandControl.CommandColumn.Column1);
            linkCommandControl1.Commands.AddMenuSeparator();
            linkCommandControl1.Commands.AddCommand("MoveToRecycleBin", getLinkString("MoveToRecycleBin"), getMenuString("MoveToRecycleBin"), LinkCommandControl.CommandColumn.Column1);
            linkCommandControl1.Commands.AddCommand(AppCommands.WrapUp, null, getMenuString(AppCommands.WrapUp), LinkCommandControl.CommandColumn.Column1);
            linkCommandControl1.Commands.AddMenuSeparator();
            linkCommandControl1.Commands.AddCommand("NewProjectFromTemplate", getLinkString("CreateLocalFromTemplate"), getMenuString("CreateLocalFromTemplate"), LinkCommandControl.CommandColumn.Column3);
            linkCommandControl1.Commands.AddCommand("NewProject", getLinkString("CreateLocal"), getMenuString("CreateLocal"), LinkCommandControl.CommandColumn.Column3);
            linkCommandControl1.Commands.AddCommand("CreateRemoteFromTemplate", getLinkString("CreateRemoteFromTemplate"), getMenuString("CreateRemoteFromTemplate"), LinkCommandControl.CommandColumn.Column3);
            linkCommandControl1.Commands.AddCommand("CreateRemote", getLinkString("CreateRemote"), getMenuString("CreateRemote"), LinkCommandControl.CommandColumn.Column3);
            linkCommandControl1.Commands.AddCommand("ImportPackage", getLinkString("ImportPackage"), getMenuString("ImportPackage"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("CheckoutServerProject", getLinkString("CheckoutServerProject"), getMenuString("CheckoutServerProject"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("ReadOnlyCheckOut", null, getMenuString("ReadOnlyCheckOut"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("PublishOnServer", getLinkString("PublishOnServer"), getMenuString("PublishOnServer"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("CloneProject", getLinkString("Clone"), getMenuString("CloneProject"), LinkCommandControl.CommandColumn.Column3);
            linkCommandControl1.Commands.AddMenuSeparator();            
            linkCommandControl1.Commands.AddCommand("ImportHandoffPackage", getLinkString("ImportHandoffPackage"), getMenuString("ImportHandoffPackage"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("ImportTransitProject", getLinkString("ImportTransitProject"), getMenuString("ImportTransitProject"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("ImportSDLPackage", getLinkString("ImportSDLPackage"), getMenuString("ImportSDLPackage"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("ImportTIPPPackage", getLinkString("ImportTIPPPackage"), getMenuString("ImportTIPPPackage"), LinkCommandControl.CommandColumn.Column2);
            linkCommandControl1.Commands.AddCommand("ViewRecycleBin", getLinkString("ViewRecycleBin"), getMenuString("ViewRecycleBin"), LinkCommandControl.CommandColumn.Column1);
            linkCommandControl1.Commands.AddCommand("BackupSelected", getLinkString("BackupSelected"), getMenuString("BackupSelected"), LinkCommandControl.CommandColumn.Column1);
            linkCommandControl1.Commands.AddCommand("RestoreFromBackup", getLinkString("RestoreFromBackup"), getMenuString("RestoreFromBackup"), LinkCommandControl.CommandColumn.Column1);
            linkCommandControl1.Commands.AddMenuSeparator();
            
            
            // The progress submenu is built after the last separator, so it ends the menu. It is
            // added to linkCommandControl1.ContextMenu, which is gridContextMenu.
            this.progressCalculationModeMenuItem = new ToolStripMenuItem( RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn") );
            this.baseOnSegmentsMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Segments"));
            this.baseOnSegmentsMenuItem.Click += new EventHandler( baseOnSegmentsMenuItem_Click );
            this.baseOnWordsMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Words"));
            this.baseOnWordsMenuItem.Click += new EventHandler( baseOnWordsMenuItem_Click );
            this.baseOnCharsMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Chars"));
            this.baseOnCharsMenuItem.Click += new EventHandler( baseOnCharsMenuItem_Click );
            this.progressCalculationModeMenuItem.DropDownItems.Add( this.baseOnSegmentsMenuItem );
            this.progressCalculationModeMenuItem.DropDownItems.Add( this.baseOnWordsMenuItem );
            this.progressCalculationModeMenuItem.DropDownItems.Add( this.baseOnCharsMenuItem );
            this.linkCommandControl1.ContextMenu.Items.Add( this.progressCalculationModeMenuItem );
            // Checks the child that matches the stored mode as soon as the menu is built.
            this.setProgressCalculationMode();
        }

        /// <summary>
        /// Maps command names to handlers. Each lambda runs its handler and returns true, so the
        /// binding always reports the command as handled. WrapUp is bound to handleWrapUp directly,
        /// which also returns true. DeliverAll gets a delegate that does nothing but return true.
        /// </summary>
        protected override void InitCommandTable() {
            CommandBindingTable["OpenManage"] = new CommandBinding("OpenManage", () => { handleOpenManage(); return true; });
            CommandBindingTable["MoveToRecycleBin"] = new CommandBinding("MoveToRecycleBin", () => { handleMoveToRecycleBin(); return true; });
            CommandBindingTable["ViewRecycleBin"] = new CommandBinding("ViewRecycleBin", () => { handleViewRecycleBin(); return true; });
            CommandBindingTable["CreateProject"] = new CommandBinding("CreateProject", () => { handleCreateProject(); return true; });
            CommandBindingTable["CreateProjectFromTemplate"] = new CommandBinding("CreateProjectFromTemplate", () => { handleCreateProjectFromTemplate(); return true; });
            CommandBindingTable["CreateLocal"] = new CommandBinding("CreateLocal", () => { handleNewProject(); return true; });
            CommandBindingTable["CreateLocalFromTemplate"] = new CommandBinding("CreateLocalFromTemplate", () => { handleNewProjectFromTemplate(); return true; });
            CommandBindingTable["CreateRemote"] = new CommandBinding("CreateRemote", () => { handleCreateRemote(); return true; });
            CommandBindingTable["CreateRemoteFromTemplate"] = new CommandBinding("CreateRemoteFromTemplate", ()=> { handleCreateRemoteFromTemplate(); return true;});
            CommandBindingTable["PublishOnServer"] = new CommandBinding("PublishOnServer", () => { handlePublishOnServer(); return true; });
            CommandBindingTable["CloneProject"] = new CommandBinding("CloneProject", () => { handleCloneProject(); return true; });
            CommandBindingTable["Rename"] = new CommandBinding("Rename", () => { handleRename(); return true; });
            CommandBindingTable["ReadOnlyCheckOut"] = new CommandBinding("ReadOnlyCheckOut", () => { handleReadOnlyCheckOut(); return true; });
            CommandBindingTable["BackupSelected"] = new CommandBinding("BackupSelected", () => { handleBackupSelected(); return true; });
            CommandBindingTable["RestoreFromBackup"] = new CommandBinding("RestoreFromBackup", () => { handleRestoreFromBackup(); return true; });
            CommandBindingTable["ReadOnlyCheckOut"] = new CommandBinding("ReadOnlyCheckOut", () => { handleReadOnlyCheckOut(); return true; });
            CommandBindingTable[AppCommands.WrapUp] = new CommandBinding(AppCommands.WrapUp, handleWrapUp);
            CommandBindingTable[AppCommands.DeliverAll] = new CommandBinding(AppCommands.DeliverAll, delegate() { return true; });

        }

        /// <summary>
        /// Sets the state of the link commands. It first calls UpdateCommandActiveness for the
        /// bindings, then repeats the same rules for linkCommandControl1. Order: evaluate edition
        /// and selection, hand LT records to updateLTContextMenu, disable everything, stop for LT
        /// or logged-out servers, then enable per rule. Example: one Local project selected on
        /// MyComputerUrl with an enterprise server edition enables OpenManage, Hide, Rename and
        /// PublishOnServer, while CreateRemote stays off because the URL is MyComputerUrl.
        /// </summary>
        public void UpdateLinkButtonActiveness() 
        {
            UpdateCommandActiveness();

            //need this for disabling the RestoreFromBackup Button
            Edition serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
            // The edition enum is compared as an int, so any edition ranked above TeamLocal
            // counts. No server edition gives false.
            bool enterpriseServerAvailable = serverEdition != null && ((int)serverEdition.EditionType) > (int)EditionType.TeamLocal;

            List<ProjectDislayedRecord> list = SelectedRecords;
            bool hasSelection = list.Count > 0;
            bool multiselection = list.Count > 1;
            // Stays Local when nothing or several rows are selected, so the type-based rules below
            // treat that case like a local project. The explicit !multiselection terms keep
            // single-item commands off.
            RentaZo.TranslationEnvironment.ProjectType selectedProjectType = RentaZo.TranslationEnvironment.ProjectType.Local;
            if (hasSelection && !multiselection)
                selectedProjectType = list[0].GetInfo().CoreInfo.Type;

            // hasSelection means SelectedRecords found a non-null bs.Current, so CurrentRecord is
            // not null here. When that record carries LT info, only the LT menu is updated and the
            // link commands keep their previous state.
            if (hasSelection && updateLTContextMenu())
                return;

            // Everything starts disabled, so each early return below leaves every link command
            // off.
            linkCommandControl1.Commands["BackupSelected"].Enabled = false;
            linkCommandControl1.Commands["CheckoutServerProject"].Enabled = false;
            linkCommandControl1.Commands["CloneProject"].Enabled = false;
            linkCommandControl1.Commands["NewProject"].Enabled = false;
            linkCommandControl1.Commands["NewProjectFromTemplate"].Enabled = false;
            linkCommandControl1.Commands["CreateRemote"].Enabled = false;
            linkCommandControl1.Commands["CreateRemoteFromTemplate"].Enabled = false;
            linkCommandControl1.Commands["Hide"].Enabled = false;
            linkCommandControl1.Commands["ImportHandoffPackage"].Enabled = false;
            linkCommandControl1.Commands["ImportSDLPackage"].Enabled = false;
            linkCommandControl1.Commands["ImportTIPPPackage"].Enabled = false;
            linkCommandControl1.Commands["ImportTransitProject"].Enabled = false;
            linkCommandControl1.Commands["OpenManage"].Enabled = false;
            linkCommandControl1.Commands["MoveToRecycleBin"].Enabled = false;
            linkCommandControl1.Commands["PublishOnServer"].Enabled = false;
            linkCommandControl1.Commands["ReadOnlyCheckOut"].Enabled = false;
            linkCommandControl1.Commands["Rename"].Enabled = false;
            linkCommandControl1.Commands["RestoreFromBackup"].Enabled = false;
            linkCommandControl1.Commands["ViewRecycleBin"].Enabled = false;
            // Visibility follows the user's RibbonShowLinks setting. It is set before the early
            // returns, so it applies for every source.
            linkCommandControl1.Commands["Hide"].Visible = UserApplicationData.Instance.RibbonShowLinks;
            linkCommandControl1.Commands["ImportHandoffPackage"].Visible = UserApplicationData.Instance.RibbonShowLinks;
            linkCommandControl1.Commands["ImportTransitProject"].Visible = UserApplicationData.Instance.RibbonShowLinks;
            linkCommandControl1.Commands["ImportSDLPackage"].Visible = UserApplicationData.Instance.RibbonShowLinks;
            linkCommandControl1.Commands["ImportTIPPPackage"].Visible = UserApplicationData.Instance.RibbonShowLinks;
            // For LT addresses all link commands stay disabled; the LT context menu handles those
            // records.
            if (Defines.IsLanguageTerminalUrl(ServerURL))
                return;
            // A server URL with no server info (no login) also leaves everything disabled. Past
            // this point GetServerInfo(ServerURL) is non-null for every address other than
            // MyComputerUrl.
            if (ServerURL != Defines.MyComputerUrl && ClientSessionManager.Instance.GetServerInfo(ServerURL) == null)//not logged in
                return;

            linkCommandControl1.Commands["CheckoutServerProject"].Enabled = true;
            linkCommandControl1.Commands["ImportHandoffPackage"].Enabled = true;
            linkCommandControl1.Commands["ImportSDLPackage"].Enabled = true;
            // TIPP import and restore are switched off here and set again from the URL further
            // down.
            linkCommandControl1.Commands["ImportTIPPPackage"].Enabled = false;
            linkCommandControl1.Commands["ImportTransitProject"].Enabled = true;
            linkCommandControl1.Commands["RestoreFromBackup"].Enabled = false;

            // True on a remote server where the user's UserSubVendorType is not None. It blocks
            // creating remote projects. recycleDraft applies the same session test to a selected
            // Remote project and blocks MoveToRecycleBin. The && short-circuit keeps GetServerInfo
            // from running on MyComputerUrl for draftOrOffline.
            bool draftOrOffline = ServerURL != Defines.MyComputerUrl && ClientSessionManager.Instance.GetServerInfo(ServerURL).UserSubVendorType != SubVendorType.None;
            bool recycleDraft = selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote && 
                ClientSessionManager.Instance.GetServerInfo(ServerURL).UserSubVendorType != SubVendorType.None;

            // Sets both the link and the menu caption to "Manage" for a Remote project and to
            // "Open" for every other type, including when there is no selection.
            linkCommandControl1.Commands["OpenManage"].SetCaptions(
                selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote ? 
                RentaZoResourceManager.Instance.GetString("ManageProjectsControl.Commands.Link.Manage") : RentaZoResourceManager.Instance.GetString("ManageProjectsControl.Commands.Link.Open"),
                selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote ?
                RentaZoResourceManager.Instance.GetTrickyString("Commands.Manage") : RentaZoResourceManager.Instance.GetTrickyString("Commands.Open"));
            // Hide needs exactly one row on MyComputerUrl. Its caption flips to UnHide when that
            // row is a Remote project whose RemoteProjectInfo.TimeClosed has a value.
            linkCommandControl1.Commands["Hide"].Enabled = (hasSelection && !multiselection && ServerURL == Defines.MyComputerUrl);
            if (hasSelection && !multiselection && ServerURL == Defines.MyComputerUrl) {
                bool unhide = selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote && list[0].GetInfo().RemoteProjectInfo.TimeClosed.HasValue;
                linkCommandControl1.Commands["Hide"].SetCaptions(unhide ? RentaZoResourceManager.Instance.GetString("ManageProjectsControl.Commands.Link.UnHide") : RentaZoResourceManager.Instance.GetString("ManageProjectsControl.Commands.Link.Hide"), unhide ? RentaZoResourceManager.Instance.GetTrickyString("Commands.UnHide") : RentaZoResourceManager.Instance.GetTrickyString("Commands.Hide"));
            }

            // The binding is also gated here, so OpenManage from either the link or the binding
            // needs exactly one selected row.
            CommandBindingTable["OpenManage"].IsEnabled = hasSelection && !multiselection;
            linkCommandControl1.Commands["OpenManage"].Enabled = hasSelection && !multiselection;
            linkCommandControl1.Commands["NewProject"].Enabled = true;
            linkCommandControl1.Commands["NewProjectFromTemplate"].Enabled = true;
            // Remote creation needs a server edition above TeamLocal, a server address and a
            // session whose UserSubVendorType is None.
            linkCommandControl1.Commands["CreateRemote"].Enabled = enterpriseServerAvailable && (ServerURL != Defines.MyComputerUrl) && !draftOrOffline;
            linkCommandControl1.Commands["CreateRemoteFromTemplate"].Enabled = enterpriseServerAvailable && (ServerURL != Defines.MyComputerUrl) && !draftOrOffline;


            // Publishing applies to one selected Local, Handoff or TmJson project, and only with a
            // server edition above TeamLocal.
            linkCommandControl1.Commands["PublishOnServer"].Enabled = hasSelection && enterpriseServerAvailable == true && (
                selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Local ||
                selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Handoff || selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.TmJson) && !multiselection;
            linkCommandControl1.Commands["Rename"].Enabled = hasSelection && !multiselection;

            // Cloning needs one Remote project and a server at version 4.2.0 or later. The version
            // is read for serverConnectControl.ServerAddress, not ServerURL.
            linkCommandControl1.Commands["CloneProject"].Enabled = (hasSelection && selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote && ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 2, 0), this.serverConnectControl.ServerAddress) && !multiselection);
            linkCommandControl1.Commands["MoveToRecycleBin"].Enabled = hasSelection && !recycleDraft;
            linkCommandControl1.Commands["ViewRecycleBin"].Enabled = true;

            // True only when the connect control's address is the literal "local client". Backup
            // then also needs at least one selected row.
            bool server = (serverConnectControl.ServerAddress == "local client");
            linkCommandControl1.Commands["BackupSelected"].Enabled = hasSelection ? server : false;
            // TIPP import and restore are offered only for MyComputerUrl, and read-only checkout
            // only for other addresses.
            linkCommandControl1.Commands["ImportTIPPPackage"].Enabled = ServerURL == Defines.MyComputerUrl;
            linkCommandControl1.Commands["RestoreFromBackup"].Enabled = ServerURL == Defines.MyComputerUrl;
            linkCommandControl1.Commands["ReadOnlyCheckOut"].Enabled = ServerURL != Defines.MyComputerUrl;


            // Backup and restore are visible only when a server edition exists and it ranks at
            // least Server_Single.
            linkCommandControl1.Commands["BackupSelected"].Visible = linkCommandControl1.Commands["RestoreFromBackup"].Visible = serverEdition != null && !((int)serverEdition.EditionType < (int)EditionType.Server_Single);
            linkCommandControl1.Commands["CreateRemote"].Visible = enterpriseServerAvailable;
            linkCommandControl1.Commands["CreateRemoteFromTemplate"].Visible = enterpriseServerAvailable;
            linkCommandControl1.Commands["PublishOnServer"].Visible = enterpriseServerAvailable;
            linkCommandControl1.Commands["CloneProject"].Visible = enterpriseServerAvailable;
            // WrapUp needs one selected Remote project whose state is not AssignResources. The
            // state is read from CurrentRecord.
            linkCommandControl1.Commands[AppCommands.WrapUp].Enabled = hasSelection && !multiselection && selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote &&
                CurrentRecord.GetInfo().CoreInfo.ProjectState != RentaZo.Networking.Common.ServerProject.ProjectState.AssignResources;
        }

        /// <summary>
        /// Applies the same rules as UpdateLinkButtonActiveness to CommandBindingTable and also
        /// sets IsHidden. Captions and tooltips here depend on whether ServerURL is MyComputerUrl,
        /// not on the selected project's type.
        /// </summary>
        public void UpdateCommandActiveness() {
            //need this for disabling the RestoreFromBackup Button
            Edition serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
            bool enterpriseServerAvailable = serverEdition != null && ((int)serverEdition.EditionType) > (int)EditionType.TeamLocal;

            List<ProjectDislayedRecord> list = SelectedRecords;
            bool hasSelection = list.Count > 0;
            bool multiselection = list.Count > 1;
            RentaZo.TranslationEnvironment.ProjectType selectedProjectType = RentaZo.TranslationEnvironment.ProjectType.Local;
            if (hasSelection && !multiselection)
                selectedProjectType = list[0].GetInfo().CoreInfo.Type;

            // An LT record as current record leaves the bindings unchanged; updateLTContextMenu
            // has already set the LT menu.
            if (hasSelection && updateLTContextMenu())
                return;

            CommandBindingTable["BackupSelected"].IsEnabled = false;
            CommandBindingTable["CloneProject"].IsEnabled = false;
            CommandBindingTable["CreateProject"].IsEnabled = false;
            CommandBindingTable["CreateProjectFromTemplate"].IsEnabled = false;
            CommandBindingTable["CreateLocal"].IsEnabled = false;
            CommandBindingTable["CreateLocalFromTemplate"].IsEnabled = false;
            CommandBindingTable["CreateRemote"].IsEnabled = false;
            CommandBindingTable["CreateRemoteFromTemplate"].IsEnabled = false;
            CommandBindingTable["OpenManage"].IsEnabled = false;
            CommandBindingTable["MoveToRecycleBin"].IsEnabled = false;
            CommandBindingTable["PublishOnServer"].IsEnabled = false;
            CommandBindingTable["ReadOnlyCheckOut"].IsEnabled = false;
            CommandBindingTable["Rename"].IsEnabled = false;
            CommandBindingTable["RestoreFromBackup"].IsEnabled = false;
            CommandBindingTable["ViewRecycleBin"].IsEnabled = false;
            // Publishing is hidden away from MyComputerUrl, and DeliverAll is always hidden,
            // whatever the state.
            CommandBindingTable["PublishOnServer"].IsHidden = !Defines.IsMyComputerUrl(ServerURL);
            CommandBindingTable["DeliverAll"].IsHidden = true;

            if (Defines.IsLanguageTerminalUrl(ServerURL))
                return;
            // Bindings stay disabled for a server without a login session, as with the link
            // commands.
            if (ServerURL != Defines.MyComputerUrl && ClientSessionManager.Instance.GetServerInfo(ServerURL) == null)//not logged in
                return;

            CommandBindingTable["RestoreFromBackup"].IsEnabled = false;

            // Same session test as in UpdateLinkButtonActiveness: a UserSubVendorType other than
            // None blocks remote creation, and for a selected Remote project it blocks the recycle
            // bin.
            bool draftOrOffline = ServerURL != Defines.MyComputerUrl && ClientSessionManager.Instance.GetServerInfo(ServerURL).UserSubVendorType != SubVendorType.None;
            bool recycleDraft = selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote && 
                ClientSessionManager.Instance.GetServerInfo(ServerURL).UserSubVendorType != SubVendorType.None;

            // On MyComputerUrl the binding reads "Open" with the OpenManage tooltip; elsewhere it
            // reads "Manage" with the Manage tooltip.
            CommandBindingTable["OpenManage"].SetCaption(
                Defines.IsMyComputerUrl(ServerURL) ? 
                RentaZoResourceManager.Instance.GetTrickyString("Commands.Open") : RentaZoResourceManager.Instance.GetTrickyString("Commands.Manage"));
            CommandBindingTable["OpenManage"].SetTooltip(
                Defines.IsMyComputerUrl(ServerURL) ?
                RentaZoResourceManager.Instance.GetTrickyString("Commands.OpenManage.Tooltip") : RentaZoResourceManager.Instance.GetTrickyString("Commands.Manage.Tooltip"), "");

            CommandBindingTable["OpenManage"].IsEnabled = hasSelection && !multiselection;
            CommandBindingTable["CreateProject"].IsEnabled = true;
            CommandBindingTable["CreateProjectFromTemplate"].IsEnabled = true;
            CommandBindingTable["CreateLocal"].IsEnabled = true;
            CommandBindingTable["CreateLocalFromTemplate"].IsEnabled = true;
            // Uses Defines.IsMyComputerUrl here, whereas the link version compares with
            // Defines.MyComputerUrl directly.
            CommandBindingTable["CreateRemote"].IsEnabled = enterpriseServerAvailable && !Defines.IsMyComputerUrl(ServerURL) && !draftOrOffline;
            CommandBindingTable["CreateRemoteFromTemplate"].IsEnabled = enterpriseServerAvailable && !Defines.IsMyComputerUrl(ServerURL) && !draftOrOffline;
            CommandBindingTable["PublishOnServer"].IsEnabled = hasSelection && enterpriseServerAvailable == true && (
                selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Local ||
                selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Handoff || selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.TmJson) && !multiselection;
            CommandBindingTable["Rename"].IsEnabled = hasSelection && !multiselection;
            CommandBindingTable["CloneProject"].IsEnabled = (hasSelection && selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote && ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 2, 0), this.serverConnectControl.ServerAddress) && !multiselection);
            CommandBindingTable["MoveToRecycleBin"].IsEnabled = hasSelection && !recycleDraft;
            CommandBindingTable["ViewRecycleBin"].IsEnabled = true;

            bool server = (serverConnectControl.ServerAddress == "local client");
            CommandBindingTable["BackupSelected"].IsEnabled = hasSelection ? server : false;
            CommandBindingTable["RestoreFromBackup"].IsEnabled = ServerURL == Defines.MyComputerUrl;
            CommandBindingTable["ReadOnlyCheckOut"].IsEnabled = ServerURL != Defines.MyComputerUrl;

            // Backup and restore are hidden when there is no server edition, when the edition
            // ranks below Server_Single, or when the source is not MyComputerUrl.
            CommandBindingTable["BackupSelected"].IsHidden = CommandBindingTable["RestoreFromBackup"].IsHidden =
                serverEdition == null || (int)serverEdition.EditionType < (int)EditionType.Server_Single || !Defines.IsMyComputerUrl(ServerURL) ? true : false;
            CommandBindingTable["CreateRemote"].IsHidden = !enterpriseServerAvailable;
            CommandBindingTable["CreateRemoteFromTemplate"].IsHidden = !enterpriseServerAvailable;
            CommandBindingTable["PublishOnServer"].IsHidden = !enterpriseServerAvailable || !Defines.IsMyComputerUrl(ServerURL);
            // Cloning is hidden without an enterprise server edition, when the connect control
            // shows "local client" or an LT address, or when the server is older than 4.2.0.
            CommandBindingTable["CloneProject"].IsHidden = !enterpriseServerAvailable || server || Defines.IsLanguageTerminalUrl(serverConnectControl.ServerAddress) || !ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 2, 0), this.serverConnectControl.ServerAddress);
            CommandBindingTable[AppCommands.WrapUp].IsEnabled = hasSelection && !multiselection && selectedProjectType == RentaZo.TranslationEnvironment.ProjectType.Remote &&
                CurrentRecord.GetInfo().CoreInfo.ProjectState != RentaZo.Networking.Common.ServerProject.ProjectState.AssignResources;
        }

        /// <summary>
        /// Returns false when the current record has no LT info or buildLTContextMenu has not yet
        /// created the menu; the callers then go on with their normal rules. Otherwise it disables
        /// all LT items, always enables OpenInLT, and enables further items by LT type. Example: a
        /// RecentlyImported record whose source type is not IndividualDocs ends with only OpenInLT
        /// and ImportWithoutTemplate enabled.
        /// </summary>
        private bool updateLTContextMenu()
        {
            ProjectDisplayedLTRecord dispLtRec = CurrentRecord.GetInfoLT();
            if (dispLtRec == null || this.gridLTContextMenu == null)
                return false;

            // Items are looked up by the Name keys given in buildLTContextMenu, so those names
            // must match the strings used here.
            for (int ctr = 0; ctr < this.gridLTContextMenu.Items.Count; ctr++)
            {
                this.gridLTContextMenu.Items[ctr].Enabled = false;
            }

            this.gridLTContextMenu.Items["OpenInLT"].Enabled = true;

            if (dispLtRec.Type == ProjectDisplayedLTRecord.LTProjectType.LocalCounterpart)
            {
                this.gridLTContextMenu.Items["OpenLocalCopy"].Enabled = true;
            }
            else if (dispLtRec.Type == ProjectDisplayedLTRecord.LTProjectType.RecentlyImported)
            {
                this.gridLTContextMenu.Items["Import"].Enabled = dispLtRec.SourceType == ProjectDisplayedLTRecord.LTProjectSourceType.IndividualDocs;
                this.gridLTContextMenu.Items["ImportWithoutTemplate"].Enabled = true;
            }
            else if (dispLtRec.Type == ProjectDisplayedLTRecord.LTProjectType.OnlineCounterpart)
            {
                this.gridLTContextMenu.Items["ManageOnServer"].Enabled = true;
            }

            return true;
        }

        /// <summary>
        /// Returns the project file path under the current naming, or else the old naming that uses
        /// rec.Name. If neither file exists, it asks whether to drop the entry. On Yes the entry is
        /// removed and the list rebuilt. It returns null for either answer, so every caller stops.
        /// </summary>
        private string GetNameIfProjectExists(ProjectDislayedRecord rec) {
            string path = ProjectDocument.GetProjectFilePath(rec.GetInfo().ProjectFolderFullPath);
            if (File.Exists(path))
                return path;
            string oldPath = ProjectDocument.GetOldProjectFilePath(rec.GetInfo().ProjectFolderFullPath, rec.Name);
            if (File.Exists(oldPath))
                return oldPath;
            string msg = RentaZoResourceManager.Instance.GetString("ProjectManager.AutoRemoveFromList.Text");
            if (MessageBox.Show(this.ParentForm, msg, rec.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                RemoveProjectFromList(rec);
                InitList();
            }
            return null;
        }

        /// <summary>
        /// MakeNextItemActiveAfterOperation runs first so that forceLastselection is taken from the
        /// position before the removal. The record then leaves the registry and dataList, and
        /// bs.RemoveCurrent takes the current item out of the bound filtered list.
        /// </summary>
        private void RemoveProjectFromList(ProjectDislayedRecord rec) {
            MakeNextItemActiveAfterOperation();
            ProjectRegisty.Remove(rec.GetInfo());
            this.dataList.Remove(rec);
            if (this.bs.Current != null)
                this.bs.RemoveCurrent();
        }
        /// <summary>
        /// Opens or manages whatever row bs reports as current; double-click and the OpenManage
        /// command both come here.
        /// </summary>
        private void handleOpenManage() {
            ProjectDislayedRecord rec = CurrentRecord;
            openManage(rec);
        }

        /// <summary>
        /// For LT records, only RecentlyImported starts an import without template; every other LT
        /// type does nothing. If the record is the project already open, the host form simply
        /// closes. OldServerBadVersion gets a warning. Remote projects need an exact point-version
        /// match before OnOpenServerProject runs. Local projects resolve their file through
        /// GetNameIfProjectExists and open it. On success the host closes; on failure with no host
        /// form the dashboard is shown.
        /// </summary>
        private void openManage(ProjectDislayedRecord rec) {
            ProjectDisplayedLTRecord ltRec = rec.GetInfoLT();
            if (ltRec != null)
            {
                if (ltRec.Type == ProjectDisplayedLTRecord.LTProjectType.RecentlyImported)
                    this.importLTProjectWithoutTemplate();
                return;
            }

            Guid currectProj = Guid.Empty;
            if (RentaZo.Application.RentaZoApp.Instance.CurrentProject != null)
                currectProj = RentaZo.Application.RentaZoApp.Instance.CurrentProject.ProjectInfo.CoreInfo.ID;
            // Compares the open project's ID with the record's ID. When they match there is
            // nothing to open, so the host form just closes.
            if (currectProj == rec.GetInfo().CoreInfo.ID) {
                if (this.IsDisposed == false)
                    this.ParentForm.Close();
                return;
            }
            if (rec.GetInfo().CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.OldServerBadVersion) {
                MessageBox.Show(RentaZoResourceManager.Instance.GetString("Project.Open.BadVersion.Text"), RentaZoResourceManager.Instance.GetString("Project.Open.BadVersion.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (rec.GetInfo().CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.Remote) {
                // Makes sure a session exists (modal login UI if needed) before versions are read.
                ClientSessionManager.Instance.ValidateAndGetUserSession(this.serverConnectControl.ServerAddress, RentaZo.Common.Remoting.RemotingGuiBehavior.Modal);
                RentaZoVersion srvVersion = ClientSessionManager.Instance.GetServerVersion(this.serverConnectControl.ServerAddress);
                RentaZoVersion clientVersion = ActivationHandler.GetMainProductVersion();
                // Opening is refused when the server's point version is newer or older than the
                // client's. Both messages show the server's Major.Minor.
                if (srvVersion.IsPointVersionGratherThan(clientVersion)) {
                    string title = RentaZoResourceManager.Instance.GetString("Project.ServerProject.Checkout.ServerPointVersion.Caption");
                    string msg = string.Format(
                        RentaZoResourceManager.Instance.GetString("Project.ServerProject.ManageOpen.ServerPointVersionNewer"),
                        srvVersion.Major + "." + srvVersion.Minor);
                    MessageBox.Show(ParentForm, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (srvVersion.IsPointVersionLessThan(clientVersion)) {
                    string title = RentaZoResourceManager.Instance.GetString("Project.ServerProject.Checkout.ServerPointVersion.Caption");
                    string msg = string.Format(
                        RentaZoResourceManager.Instance.GetString("Project.ServerProject.ManageOpen.ServerPointVersionOlder"),
                        srvVersion.Major + "." + srvVersion.Minor);
                    MessageBox.Show(ParentForm, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The finally block restores the arrow cursor even when opening throws. The list
                // is rebuilt only while the control is still alive, since opening can tear it
                // down.
                try {
                    Cursor = Cursors.WaitCursor;
                    RentaZo.Application.RentaZoApp.Instance.OnOpenServerProject(rec.PathURL, rec.GetInfo().CoreInfo.ID);
                    if (this.IsDisposed == false)
                        InitList();
                }
                finally {
                    Cursor = Cursors.Arrow;
                }
                // Only a ManageProjectsForm host closes; a control embedded in another form stays
                // open.
                if (this.ParentForm is ManageProjectsForm)
                    this.ParentForm.Close();
            }
            else {
                string name = GetNameIfProjectExists(rec);
                if (name == null)
                    return;
                // On success the host form closes. On failure the dashboard is shown only when the
                // control has no parent form.
                if (RentaZo.Application.RentaZoApp.Instance.OpenProjectWithResult(name))
                {
                    if (this.IsDisposed == false)
                        this.ParentForm.Close();
                }                 
                else if(this.ParentForm == null)
                    RentaZo.Application.RentaZoApp.Instance.ShowDashboard();
            }
        }

        /// <summary>
        /// Archives the admin info of every selected row in one call, then rebuilds the list.
        /// </summary>
        private void handleMoveToRecycleBin()
        {
            ArchiveProjectController.Archive(SelectedRecords.Select(r => r.GetInfo()).ToList(), this.ParentForm, true);
            InitList();
        }

        /// <summary>
        /// Shows the recycle bin modally. The selection is copied after the dialog closes and
        /// before InitList clears the lists, then re-applied by project ID. Each ID's row index
        /// comes from filteredSortedDataList, which is the list bound to the grid rows.
        /// </summary>
        private void handleViewRecycleBin()
        {
            using (RecycleBinForm recycleBinForm = new RecycleBinForm(this.ServerURL))
            {
                recycleBinForm.ShowDialog();
            }

            //Make sure that the items selected before will get selected again
            var selRecords2 = new ProjectDislayedRecord[SelectedRecords.Count];
            SelectedRecords.CopyTo(selRecords2, 0);
            InitList();
            dataGridView1.ClearSelection();
            foreach (ProjectDislayedRecord rec in selRecords2)
            {
                var records = filteredSortedDataList;
                var item = records.FirstOrDefault(p => p.GetInfo().CoreInfo.ID == rec.GetInfo().CoreInfo.ID);
                var index = filteredSortedDataList.IndexOf(item);
                dataGridView1.Rows[index].Selected = true;            
            }
        }

        /// <summary>
        /// Asks for confirmation once per selected non-Remote record and removes each confirmed one
        /// through RemoveProjectFromList. Remote records are skipped. Answering No ends the loop,
        /// so records later in the selection stay.
        /// </summary>
        private void handleHide() {
            List<ProjectDislayedRecord> selRecords = new List<ProjectDislayedRecord>();
            selRecords = this.SelectedRecords;
            if (selRecords.Count == 0)
                return;
            foreach (ProjectDislayedRecord rec in selRecords) {
                if (rec.GetInfo().CoreInfo.Type != TranslationEnvironment.ProjectType.Remote) {
                    string msg = RentaZoResourceManager.Instance.GetString("ProjectManager.HideProject.AreYouSure");
                    string caption = RentaZoResourceManager.Instance.GetString("ProjectManager.HideProject.Caption");
                    if (DialogResult.Yes != MessageBox.Show(this.ParentForm, msg,
                        caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                        return;

                    RemoveProjectFromList(rec);
                }
            }
        }

        /// <summary>
        /// The false argument to NewProjectWithResult is the without-template variant; the host
        /// form closes only on success and only while the control is not disposed.
        /// </summary>
        private void handleNewProject() {
            if (RentaZo.Application.RentaZoApp.Instance.NewProjectWithResult(false) && this.IsDisposed == false)
                this.ParentForm.Close();
        }

        /// <summary>
        /// Same as handleNewProject with true passed to NewProjectWithResult, the template variant.
        /// </summary>
        private void handleNewProjectFromTemplate() {
            if (RentaZo.Application.RentaZoApp.Instance.NewProjectWithResult(true) && this.IsDisposed == false)
                this.ParentForm.Close();
        }

        private void handleCreateRemote() {
            createOnlineProject(ServerURL);
        }

        private void handleCreateRemoteFromTemplate() {
            createOnlineProjectFromTemplate(ServerURL);
        }

        /// <summary>
        /// Chooses remote creation under the same conditions that enable CreateRemote: a server
        /// edition above TeamLocal, an address that is neither MyComputerUrl nor LT, and a session
        /// with UserSubVendorType None. Every other case creates a local project.
        /// </summary>
        private void handleCreateProject() {
            bool draftOrOffline = ServerURL != Defines.MyComputerUrl && ClientSessionManager.Instance.GetServerInfo(ServerURL).UserSubVendorType != SubVendorType.None;
            var serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
            bool enterpriseServerAvailable = serverEdition != null && ((int)serverEdition.EditionType) > (int)EditionType.TeamLocal;
            if (enterpriseServerAvailable && !Defines.IsMyComputerUrl(ServerURL) && !draftOrOffline && !Defines.IsLanguageTerminalUrl(ServerURL))
                handleCreateRemote();
            else
                handleNewProject();
        }

        /// <summary>
        /// Template counterpart of handleCreateProject, with the same conditions for choosing the
        /// remote path.
        /// </summary>
        private void handleCreateProjectFromTemplate() {
            bool draftOrOffline = ServerURL != Defines.MyComputerUrl && ClientSessionManager.Instance.GetServerInfo(ServerURL).UserSubVendorType != SubVendorType.None;
            var serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
            bool enterpriseServerAvailable = serverEdition != null && ((int)serverEdition.EditionType) > (int)EditionType.TeamLocal;
            if (enterpriseServerAvailable && !Defines.IsMyComputerUrl(ServerURL) && !draftOrOffline && !Defines.IsLanguageTerminalUrl(ServerURL))
                handleCreateRemoteFromTemplate();
            else
                handleNewProjectFromTemplate();
        }

        /// <summary>
        /// Needs a current record whose project file exists. CreateFormWithVersionCheck returns
        /// null on a version problem, which ends the command. The list refreshes only when the
        /// publish dialog returns OK.
        /// </summary>
        private void handlePublishOnServer() 
        {
            ProjectDislayedRecord rec = CurrentRecord;
            if (CurrentRecord == null)
                return;
            string projectFilePath = GetNameIfProjectExists(rec);
            if (projectFilePath == null)
                return;
            using (PublishProjectForm form = PublishProjectForm.CreateFormWithVersionCheck(projectFilePath))
            {
                if (form == null)
                    return; // version error
                form.ShowDialog(this);
                if (form.DialogResult == DialogResult.OK)
                    this.RefreshList();
            }
        }

        private void handleImportPackage() {
            RentaZo.Application.RentaZoApp.Instance.OnImportPackage(this.ServerURL);
        }
        /// <summary>
        /// For the literal "local client" the package opens locally, and the host closes on
        /// success. Otherwise the package is imported on the server, the list rebuilt, and bs
        /// stepped from position 0 until the current record has the returned ID. Opening then
        /// follows when OpenOnlineProjectAfterCreatingIt is set.
        /// </summary>
        private void handleImportHandoffPackage() {
            if (ServerURL == "local client") {
                if (FileOpenHandler.openHandoffPackageWithResult(null, ServerURL) && this.IsDisposed == false)
                    this.ParentForm.Close();
            }
            else
            {
                Guid? srvProjectId = HandoffPackageImportOnServerController.Import(this.ParentForm, this.ServerURL, null);
                if (srvProjectId != null)
                {
                    this.InitList();
                    this.bs.Position = 0;
                    for (int ctr = 0; ctr < this.bs.Count; ctr++)
                    {
                        if (this.CurrentRecord.GetInfo().CoreInfo.ID == srvProjectId.Value)
                            break;
                        this.bs.MoveNext();
                    }

                    if (UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt)
                        this.handleOpenManage();
                }
            }
        }

        /// <summary>
        /// Transit import passes the field serverURL; on success the host form closes.
        /// </summary>
        private void handleImportTransitProject() {
            if (FileOpenHandler.openTransitProjectWithPath(null, serverURL) && this.IsDisposed == false)
                this.ParentForm.Close();
        }

        /// <summary>
        /// false requests a normal checkout; handleReadOnlyCheckOut passes true. The host closes
        /// only when the connection succeeds.
        /// </summary>
        private void handleCheckoutServerProject() {
            if (RentaZo.Application.RentaZoApp.Instance.ConnectServerProjectWithResult(false) && this.IsDisposed == false) {
                this.ParentForm.Close();
            }
        }

        private void handleReadOnlyCheckOut() {
            if (RentaZo.Application.RentaZoApp.Instance.ConnectServerProjectWithResult(true) && this.IsDisposed == false)
            {
                this.ParentForm.Close();
            }
        }

        /// <summary>
        /// Reads the server-side info by the record's remote Guid from that record's own server
        /// URL, shows the clone dialog for it and rebuilds the list on OK.
        /// </summary>
        private void handleCloneProject() {
            if (this.CurrentRecord != null) {
                ServerProjectInfo info = RemotingObjectFactory.GetServerProjectManager(this.CurrentRecord.GetInfo().CoreInfo.ServerURL).GetServerProjectInfo(this.CurrentRecord.GetInfo().RemoteProjectInfo.Guid);
                using (CloneServerProjectForm f = new CloneServerProjectForm(info, this.CurrentRecord.GetInfo().CoreInfo.ServerURL)) {
                    if (f.ShowDialog() == DialogResult.OK) {
                        this.InitList();
                    }
                }
            }
        }

        /// <summary>
        /// SDL import, which, like the transit import, receives the current serverURL.
        /// </summary>
        private void handleImportSDLPackage() {
            if (FileOpenHandler.openSDLProjectWithPath(null, serverURL) && this.IsDisposed == false)
                this.ParentForm.Close();
        }

        /// <summary>
        /// TIPP import takes no server address.
        /// </summary>
        private void handleImportTIPPPackage() {
            if (FileOpenHandler.openTIPPPackageWithPath(null) && this.IsDisposed == false)
                this.ParentForm.Close();
        }
        ///<summary>
        ///Creates a backup, and sets the name of the project in the backup dialog
        ///</summary>
        private void handleBackupSelected()
        {
            // Both the current record and the selection list must exist before any check runs.
            ProjectDislayedRecord rec = CurrentRecord;
            List<ProjectDislayedRecord> selRecords = new List<ProjectDislayedRecord>();
            selRecords = this.SelectedRecords;
            if (selRecords == null) {
                return;
            }
            if (rec == null) {
                return;
            }
            // One ServerProject, Remote or Handoff project anywhere in the selection cancels the
            // whole backup, with a message naming the reason.
            foreach (ProjectDislayedRecord recL in selRecords)
            {
                if (recL.GetInfo().CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.ServerProject || recL.GetInfo().CoreInfo.Type == TranslationEnvironment.ProjectType.Remote)
                {
                    MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.LocalCopyorRemoteProblem"), RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.LocalCopyorRemoteProblem.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                else if (recL.GetInfo().CoreInfo.Type == RentaZo.TranslationEnvironment.ProjectType.Handoff)
                {
                    MessageBox.Show(this.ParentForm, String.Format(RentaZoResourceManager.Instance.GetString("BackupProjectController.HandoffProject"),recL.Name), RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.LocalCopyorRemoteProblem.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
              
            }
            
            // Backup cannot run while a project is open. OK asks the application to close it;
            // Cancel ends the command.
            if (RentaZo.Application.RentaZoApp.Instance.CurrentProject != null) {
                if (MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.NoBackupUntilClosing"),
                                RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.NoBackupUntilClosing.Caption"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    RentaZo.Application.RentaZoApp.Instance.TryCloseCurrentlyOpenProject();
                else
                    return;
            }

            // Every selected folder must contain a project.mprx that passes the version check. The
            // first one that fails ends the command with no backup.
            foreach (ProjectDislayedRecord recL in selRecords) 
            {
                string projectPath = recL.GetInfo().ProjectFolderFullPath;
                
                string projectOpenFileName = Path.Combine(projectPath, "project.mprx");
                //check post-conversion for old projects 
                if (!ProjectDocument.IsProjectFoundAndVersionValid(projectOpenFileName)) return;
            }

            // With all resources ready, the dialog collects path and options, and a
            // BackupProjectJob runs with a progress form. Otherwise one message lists the
            // resources that are not ready.
            if (BackupHelper.ResourcesAreReady(selRecords))
            {
                using (BackupDialog dialog = new BackupDialog(selRecords.Select(r => r.GetInfo()).ToList())) {
                    if (dialog.ShowDialog() == DialogResult.OK) {
                        BackupProjectJob proj = new BackupProjectJob(selRecords.Select(r => r.GetInfo()).ToList(), dialog.SelectedPath, dialog.BackupDialogOptions, dialog.BackupFileNameForEV);
                        
                        proj.BeginExecuteWithProgressForm(true);

                    }
                }
            }
            else
            {
                string probResources = createStringOfProbResources(selRecords);
               
                MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("ManageProjectControl.Commands.MissingResources") + String.Format(RentaZoResourceManager.Instance.GetString("ManageProjectControl.Commands.MissingResourcesNames"), probResources), RentaZoResourceManager.Instance.GetString("ManageProjectControl.Commands.MissingResources.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
           
        }

        /// <summary>
        /// Builds the resource list for the backup message: a leading newline, at most five names,
        /// the first four each followed by a newline and the last by a space, then an "others" line
        /// with the count beyond five. Example: 7 names gives order 5, names 0 to 3 on their own
        /// lines, name 4, and the others caption formatted with 2. One name gives just a newline,
        /// that name and a space.
        /// </summary>
        private static string createStringOfProbResources(List<ProjectDislayedRecord> listSelectedRecords)
        {
            StringBuilder prResources = new StringBuilder();
            prResources.Append("\n");
            List<string> recsNotReady = BackupHelper.GetProblematicResourceNames(listSelectedRecords);
            int order = Math.Min(recsNotReady.Count, 5);
            if (order > 1)
            {
                for (int i = 0; i < order - 1; i++)
                {
                    prResources.Append(recsNotReady[i]);
                    prResources.Append("\n");
                }
            }
            prResources.Append(recsNotReady[order - 1] + " ");
            if (recsNotReady.Count > 5)
                prResources.AppendLine(String.Format(RentaZoResourceManager.Instance.GetString("ManageProjectControl.Commands.MissingResourcesOtherCaption"), (recsNotReady.Count - 5)));


            return prResources.ToString();
        }

        /// <summary>
        /// Remote or local rename is chosen by ServerURL. Invalidate repaints the grid so the new
        /// name shows without a rebuild.
        /// </summary>
        private void handleRename() {
            if (this.CurrentRecord != null) {
                if (ServerURL != Defines.MyComputerUrl) {
                    RenameProjectsController.RenameRemoteProject(this.ParentForm, this.CurrentRecord.GetInfo());
                }
                else {
                    RenameProjectsController.RenameLocalProject(this.ParentForm, this.CurrentRecord.GetInfo());
                }
                this.dataGridView1.Invalidate();
            }
        }
       
      
        /// <summary>
        /// A restore cannot start while a project is open. OK closes it first; Cancel ends the
        /// command.
        /// </summary>
        private void handleRestoreFromBackup()
        {
            //no project may be open while restoring
            if (RentaZo.Application.RentaZoApp.Instance.CurrentProject != null)
            {
                if (MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.NoRestoreUntilClosing"), RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.NoRestoreUntilClosing.Caption"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    RentaZo.Application.RentaZoApp.Instance.TryCloseCurrentlyOpenProject();
                else
                    return;
            }
     
            createRestoreBackupController();
        }

        /// <summary>
        /// The wizard is modal and owned by the host form. On OK with transfer data, a controller
        /// receives the wizard's temp path and data and runs RestoreInBackground, and the list
        /// refreshes after that. The finally block deletes the wizard's temporary files whenever
        /// TempPath was set, including on cancel.
        /// </summary>
        private void createRestoreBackupController()
        {
            using (RestoreFromBackupWizardForm wizardForm = new RestoreFromBackupWizardForm())
            {
            try
            {
                wizardForm.Owner = this.ParentForm;
                wizardForm.ShowDialog();
                if (wizardForm.DialogResult == DialogResult.OK)
                {
                    TransferDataFromRestoreWizard transferData = new TransferDataFromRestoreWizard();
                    transferData = wizardForm.TransferData;
                    if (transferData != null)
                    {
                        RestoreFromBackupController controller = new RestoreFromBackupController(this.ParentForm);
                        controller.TemporaryLocation = wizardForm.TempPath;
                        controller.SetRestoreInformationFroWizard(wizardForm.TransferData);
                        controller.RestoreInBackground();
                        RefreshList();
                    }
                }
            }
            finally
            {
                if (wizardForm.TempPath != null)
                    UnzipProjectHelper.RemoveTemporaryFiles(wizardForm.TempPath);
            }
            }
        }

        /// <summary>
        /// After a Yes, it opens the selected remote project as a server project document on the
        /// current ServerURL, calls WrapUpProject on it, disables the WrapUp binding and refreshes.
        /// The finally block always closes that document. Returns true for either answer.
        /// </summary>
        private bool handleWrapUp() {
            string title = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Caption");
            string msg = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Message");
            if (MessageBox.Show(this.ParentForm, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                ProjectDislayedRecord rec = CurrentRecord;
                ServerProjectOpenInfo openInfo = new ServerProjectOpenInfo(rec.GetInfo().RemoteProjectInfo.Guid, ServerURL);
                ServerProjectDocument srvProj = (ServerProjectDocument)RentaZo.Application.RentaZoApp.Instance.WindowManager.OnOpenDocument(RentaZoDocTypeManager.DocTypeExtensionForServerProject, openInfo);
                try {
                    srvProj.ProjectManager.WrapUpProject(srvProj.ServerProjectInfo.Guid);
                    CommandBindingTable["WrapUp"].IsEnabled = false;
                    RefreshList();
                }
                finally {
                    RentaZo.Application.RentaZoApp.Instance.WindowManager.OnCloseDocument(srvProj);
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the LT grid menu with five items. Each item's Name is the key that
        /// updateLTContextMenu uses to enable it. When the shared renderer exists it is also
        /// applied to cmHeader.
        /// </summary>
        private void buildLTContextMenu()
        {
            this.gridLTContextMenu = new System.Windows.Forms.ContextMenuStrip();
            this.gridLTContextMenu.Name = "gridLTContextMenu";

            if (RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer != null)
            {
                this.gridLTContextMenu.Renderer = RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer;

                this.cmHeader.Renderer = RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer;
            }

            ToolStripMenuItem openInLTItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ManageProjectsControl.GridLTContextMenu.OpenInLT"), (Image)null, new EventHandler(this.handleLTOpen), "OpenInLT");
            this.gridLTContextMenu.Items.Add(openInLTItem);

            ToolStripMenuItem openLocalItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ManageProjectsControl.GridLTContextMenu.OpenLocalCopy"), (Image)null, new EventHandler(this.handleLTOpenLocalCopy), "OpenLocalCopy");
            this.gridLTContextMenu.Items.Add(openLocalItem);

            ToolStripMenuItem manageOnServerItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ManageProjectsControl.GridLTContextMenu.ManageOnServer"), (Image)null, new EventHandler(this.handleLTManageOnServer), "ManageOnServer");
            this.gridLTContextMenu.Items.Add(manageOnServerItem);

            ToolStripMenuItem importItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ManageProjectsControl.GridLTContextMenu.Import"), (Image)null, new EventHandler(this.handleLTImport), "Import");
            this.gridLTContextMenu.Items.Add(importItem);

            ToolStripMenuItem importWithoutTemplateItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ManageProjectsControl.GridLTContextMenu.ImportWithoutTemplate"), (Image)null, new EventHandler(this.handleLTImportWithoutTemplate), "ImportWithoutTemplate");
            this.gridLTContextMenu.Items.Add(importWithoutTemplateItem);
        }

        /// <summary>
        /// Starts an import without template for the current record's LT project. The ID is turned
        /// into a string here and parsed back into a Guid in phase 1.
        /// </summary>
        private void importLTProjectWithoutTemplate()
        {
            if (this.CurrentRecord == null)
                return;
            ProjectDisplayedLTRecord ltRec = this.CurrentRecord.GetInfoLT();
            if (ltRec == null)
                return;
            this.startLTProjectImportPhase1(((object)ltRec.LTProjectId).ToString(), true);
        }

        /// <summary>
        /// Uses invitation details cached by AddLTItems when present; otherwise fetches the project
        /// info. Null info ends the import, and projects from a handoff package are refused with a
        /// message. Otherwise ImportLTProjectForm opens, and it receives startLTProjectImportPhase2
        /// as its continuation.
        /// </summary>
        private void startLTProjectImportPhase1(string ltProjectId, bool withoutTemplate)
        {
            projectInfo ltProjectInfo = null;
            // new Guid(string) throws on text that is not a valid Guid.
            if (!ltProjectIdInvitationDetailsMapping.TryGetValue(new Guid(ltProjectId), out ltProjectInfo))
                ltProjectInfo = LTClientCommon.GetProjectInfoAsync(ltProjectId, this.ParentForm);

            if (ltProjectInfo == null)
                return;

            if (ltProjectInfo.projectSourceType == projectSourceType.handoffPackage)
            {
                MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("LanguageTerminal.CannotImportPackages.Message"),
                    RentaZoResourceManager.Instance.GetString("LanguageTerminal.CannotImportPackages.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            ImportLTProjectForm importForm = new ImportLTProjectForm(ltProjectInfo, withoutTemplate, this.startLTProjectImportPhase2);
            importForm.ShowDialog();
        }

        /// <summary>
        /// Four cases. No template and no server: local LT import. No template with a server:
        /// createOnlineProject with the context. Template and no server: NewProjectWithResult(true,
        /// null, context). Template with a server: createOnlineProjectFromTemplate. The host closes
        /// only after a successful local result.
        /// </summary>
        private void startLTProjectImportPhase2(string serverAddress, bool withoutTemplate, ProjectCreateFormOpenContext context)
        {
            if (withoutTemplate)
            {
                if (serverAddress == null)
                {
                    if (RentaZo.Application.RentaZoApp.Instance.OnImportLTProject(context) && this.IsDisposed == false)
                        this.ParentForm.Close();
                }
                else
                    createOnlineProject(serverAddress, context);
            }
            else if (serverAddress == null)
            {
                if (RentaZo.Application.RentaZoApp.Instance.NewProjectWithResult(true, null, context) && this.IsDisposed == false)
                    this.ParentForm.Close();
            }
            else
                createOnlineProjectFromTemplate(serverAddress, context);
        }

        /// <summary>
        /// Same as importLTProjectWithoutTemplate but with withoutTemplate false, so phase 2 goes
        /// through a template.
        /// </summary>
        private void handleLTImport(object sender, EventArgs e)
        {
            if (this.CurrentRecord == null)
                return;
            ProjectDisplayedLTRecord ltRec = this.CurrentRecord.GetInfoLT();
            if (ltRec == null)
                return;
            this.startLTProjectImportPhase1(((object)ltRec.LTProjectId).ToString(), false);
        }

        private void handleLTImportWithoutTemplate(object sender, EventArgs e)
        {
            this.importLTProjectWithoutTemplate();
        }

        /// <summary>
        /// Only records with RemoteProjectInfo can be managed; AddLTItems creates that only for
        /// OnlineCounterpart records. The cursor is restored in finally, and only a
        /// ManageProjectsForm host closes afterwards.
        /// </summary>
        private void handleLTManageOnServer(object sender, EventArgs e)
        {
            if (this.CurrentRecord == null)
                return;
            if (this.CurrentRecord.GetInfo().RemoteProjectInfo == null)
                return;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                RentaZo.Application.RentaZoApp.Instance.OnOpenServerProject(this.CurrentRecord.GetInfo().CoreInfo.ServerURL, this.CurrentRecord.GetInfo().CoreInfo.ID);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }

            if (!(this.ParentForm is ManageProjectsForm))
                return;
            this.ParentForm.Close();
        }

        /// <summary>
        /// Opens the LT project page for the current record's LT project ID.
        /// </summary>
        private void handleLTOpen(object sender, EventArgs e) 
        {
            if (this.CurrentRecord == null)
                return;

            ProjectDisplayedLTRecord ltRec = this.CurrentRecord.GetInfoLT();
            if (ltRec == null)
                return;

            LTClientCommon.OpenWebPage(ltRec.LTProjectId);
        }

        /// <summary>
        /// Only records without RemoteProjectInfo qualify, and an LT record must be a
        /// LocalCounterpart. The registry entry whose LTInfo Guid equals the LT project ID is
        /// opened from project.mprx in its folder. SingleOrDefault throws if two registry entries
        /// share that Guid.
        /// </summary>
        private void handleLTOpenLocalCopy(object sender, EventArgs e)
        {
            if (this.CurrentRecord == null || this.CurrentRecord.GetInfo().RemoteProjectInfo != null)
                return;

            ProjectDisplayedLTRecord ltRec = this.CurrentRecord.GetInfoLT();
            if (ltRec != null && ltRec.Type != ProjectDisplayedLTRecord.LTProjectType.LocalCounterpart) 
                return;

            ProjectAdminInfoBlock info = ProjectRegisty.projectList.SingleOrDefault(p => 
                p.LTInfo != null && p.LTInfo.LTProjectGuid == (new Guid(ltRec.LTProjectId)));

            if (info == null)
                return;

            RentaZo.Application.RentaZoApp.Instance.OpenProject(Path.Combine(info.ProjectFolderFullPath, "project.mprx"));
        }

        #region Progress Calculation Mode

        /// <summary>
        /// Each of the three click handlers acts only when the chosen mode differs from the stored
        /// one. It saves the mode, re-syncs the check marks and announces the change.
        /// </summary>
        private void baseOnSegmentsMenuItem_Click( object sender, EventArgs e )
        {
            if( UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.BaseOnSegments )
            {
                UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.BaseOnSegments;
                this.setProgressCalculationMode();

                this.progressCalculationModeChanged();
            }
        }

        private void baseOnWordsMenuItem_Click( object sender, EventArgs e )
        {
            if( UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.BasedOnWords )
            {
                UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.BasedOnWords;
                this.setProgressCalculationMode();

                this.progressCalculationModeChanged();
            }
        }

        private void baseOnCharsMenuItem_Click(object sender, EventArgs e)
        {
            if (UserApplicationData.Instance.ProgressCalculationMode != ProgressCalculationMode.BasedOnChars)
            {
                UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.BasedOnChars;
                this.setProgressCalculationMode();

                this.progressCalculationModeChanged();
            }
        }

        /// <summary>
        /// Clears all three checks, then checks the one that matches the stored mode. A mode
        /// outside the three cases leaves none checked.
        /// </summary>
        private void setProgressCalculationMode()
        {
            this.baseOnSegmentsMenuItem.Checked = false;
            this.baseOnWordsMenuItem.Checked = false;
            this.baseOnCharsMenuItem.Checked = false;

            switch( UserApplicationData.Instance.ProgressCalculationMode )
            {
            case ProgressCalculationMode.BaseOnSegments:
                this.baseOnSegmentsMenuItem.Checked = true;
                break;

            case ProgressCalculationMode.BasedOnWords:
                this.baseOnWordsMenuItem.Checked = true;
                break;

            case ProgressCalculationMode.BasedOnChars:
                this.baseOnCharsMenuItem.Checked = true;
                break;
            }
        }

        /// <summary>
        /// Fires the Dashboard refresh category. The constructor subscribes this control to that
        /// category, so OnHandleUpdateGUIEvent rebuilds the list as well.
        /// </summary>
        private void progressCalculationModeChanged()
        {
            GUIChangeTracker.Instance.FireGUIChangedEvent( GUIRefreshCategories.Dashboard );
        }

        #endregion
        /// <summary>
        /// Returns silently for MyComputerUrl or LT addresses. It then validates the session and
        /// requires an exact point-version match. It requires GetServerAuthCode(4600, ...) to
        /// return 1, and the ProjectManager or Admin role, throwing UserException otherwise. With
        /// an LT context the dialog opens at the context's StartLocation and runs its OnShown
        /// callback. After OK the two paths differ, as described below. The form is disposed in
        /// finally.
        /// </summary>
        private void createOnlineProject(string serverAddress, ProjectCreateFormOpenContext ltImportFormOpenContext = null)
        {
            if (serverAddress == Defines.MyComputerUrl || Defines.IsLanguageTerminalUrl(serverAddress))
                return;
            RentaZoVersion serverVersion;
            RentaZoVersion clientVersion;
            ClientSessionManager.Instance.ValidateAndGetUserSession(serverAddress, RentaZo.Common.Remoting.RemotingGuiBehavior.Modal);
            serverVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);
            clientVersion = ActivationHandler.GetMainProductVersion();
            if (serverVersion.IsPointVersionGratherThan(clientVersion)) {
                string title = RentaZoResourceManager.Instance.GetString("Project.ServerProject.Checkout.ServerPointVersion.Caption");
                string msg = string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.ServerProject.CreateNew.ServerPointVersionNewer"),
                    serverVersion.Major + "." + serverVersion.Minor);
                MessageBox.Show(this.ParentForm, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (serverVersion.IsPointVersionLessThan(clientVersion)) {
                string title = RentaZoResourceManager.Instance.GetString("Project.ServerProject.Checkout.ServerPointVersion.Caption");
                string msg = string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.ServerProject.CreateNew.ServerPointVersionOlder"),
                    serverVersion.Major + "." + serverVersion.Minor);
                MessageBox.Show(this.ParentForm, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Any return value other than 1 stops creation with the license message.
            if (RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode(4600, serverAddress) != 1) {
                MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("ServerProject.NoOnlineServerProjectLicense.CanNotCreateOnlineProject"),
                    RentaZo.Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Unlike the version and license checks above, missing rights end the method with an
            // exception instead of a message box.
            bool hasRights = ClientSessionManager.Instance.ValidateRoleUI(serverAddress, false, Role.ProjectManager, Role.Admin);
            if (!hasRights)
                throw new UserException(ExceptionMessageSources.Resource, "Common.ExceptionHandler.NotEnoughRights");


            CreateServerProjectForm form = null;

            try
            {
                if (ltImportFormOpenContext != null)
                {
                    form = new CreateServerProjectForm(serverAddress, ltImportFormOpenContext.LTProjectInfo);
                    form.Location = ltImportFormOpenContext.StartLocation;
                    form.StartPosition = FormStartPosition.Manual;

                    if (ltImportFormOpenContext.OnShown != null)
                    {
                        form.Shown += delegate { ltImportFormOpenContext.OnShown(); };
                    }
                }
                else
                {
                    form = new CreateServerProjectForm(serverAddress); 
                }

                if (form.ShowDialog(RentaZo.Application.RentaZoApp.Instance.MainWindow) == DialogResult.OK)
                {
                    this.InitList();
                    // Without an LT context, bs is walked from position 0 until a row's Name
                    // equals the created name. If OpenOnlineProjectAfterCreatingIt is set, the
                    // first dataList record with that name opens through openManage.
                    if (ltImportFormOpenContext == null)
                    {
                        this.bs.Position = 0;
                        for (int ctr = 0; ctr < this.bs.Count; ctr++)
                        {
                            if (this.CurrentRecord.Name == form.CreatedProjectName)
                                break;
                            this.bs.MoveNext();
                        }

                        if (UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt)                        
                        {                            
                            foreach (ProjectDislayedRecord rec in dataList)
                            {
                                if (rec.Name == form.CreatedProjectName)
                                {
                                    openManage(rec);
                                    break;
                                }
                            }                            
                        }
                    }
                    else
                    {
                        try
                        {
                            // Detaches the new project from the registry. Any exception is
                            // swallowed so that opening and closing below still run.
                            ProjectRegisty.DetachServerProject(form.CreatedProjectGuid);
                        }
                        catch
                        {
                            //Suppress
                        }

                        if (UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt)                       
                        {
                            try
                            {
                                this.Cursor = Cursors.WaitCursor;
                                RentaZo.Application.RentaZoApp.Instance.OnOpenServerProject(serverAddress, form.CreatedProjectGuid);
                            }
                            finally
                            {
                                this.Cursor = Cursors.Arrow;
                            }
                        }                        

                        // With an LT context, only a ManageProjectsForm host closes after
                        // creation.
                        if (!(this.ParentForm is ManageProjectsForm))
                            return;
                        this.ParentForm.Close();
                    }
                }
            }
            finally
            {
                if (form != null)
                    form.Dispose();
            }
        }

        /// <summary>
        /// Also returns silently for MyComputerUrl and LT addresses. After OK the dialog's values
        /// become CreateServerProjectFromTemplateParams, and
        /// CreateServerProjectFromTemplateJob.Execute runs. On success the list is rebuilt, and the
        /// record with remote info, no LT info and the returned Guid opens through openManage. If
        /// no such record is listed, the server project opens directly. UpdateRecentFilesCommandUI
        /// runs whether or not the dialog returned OK.
        /// </summary>
        private void createOnlineProjectFromTemplate(string serverAddress, ProjectCreateFormOpenContext ltImportFormOpenContext = null)
        {
            if (serverAddress == Defines.MyComputerUrl || Defines.IsLanguageTerminalUrl(serverAddress))
                return;
            NewProjectFromTemplateForm form = null;
            try
            {
                if (ltImportFormOpenContext != null)
                {
                    form = new NewProjectFromTemplateForm(serverAddress, ltImportFormOpenContext.LTProjectInfo);
                    form.Location = ltImportFormOpenContext.StartLocation;
                    form.StartPosition = FormStartPosition.Manual;

                    if (ltImportFormOpenContext.OnShown != null)
                    {
                        form.Shown += delegate { ltImportFormOpenContext.OnShown(); };
                    }
                }
                else
                {
                    form = new NewProjectFromTemplateForm(serverAddress); 
                }

                if (form.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    CreateServerProjectFromTemplateParams param = new CreateServerProjectFromTemplateParams(form.CreateProjectParams.ProjectName,
                    form.CreateProjectParams.Client, form.CreateProjectParams.Project, form.CreateProjectParams.Subject, form.CreateProjectParams.Domain, form.CreateProjectParams.Description,
                    form.CreateProjectParams.SourceLanguage, form.CreateProjectParams.TargetLanguages, form.DocSourceParams.ContentSourceConnectionInfo,
                    form.CreateProjectParams.TemplateResource.Name, form.CreateProjectParams.TemplateData, TimeZoneInfo.Local, 
                    Defines.IsMyComputerUrl(form.CreateProjectParams.TemplateResource.Url) ? null : (Guid?)form.CreateProjectParams.TemplateResource.Guid,
                    form.CreateProjectParams.LTServerProjectModificationInfo, false);
                    Guid? projectGuid;
                    if (RentaZo.Project.ServerProject.CreateServerProjectFromTemplateJob.Execute(this.ParentForm, serverAddress, param, form.DocSourceParams, RentaZo.Networking.Common.ServerProject.ProjectCreationType.ProjectTemplate, out projectGuid))
                    {
                        this.InitList();

                        ProjectDislayedRecord projectDisplayedRecord = dataList.SingleOrDefault(p => p.GetInfo().RemoteProjectInfo != null && 
                            p.GetInfoLT() == null && p.GetInfo().RemoteProjectInfo.Guid.Equals(projectGuid.Value));

                        if (projectDisplayedRecord != null)
                            openManage(projectDisplayedRecord);
                        else
                            RentaZo.Application.RentaZoApp.Instance.OnOpenServerProject(serverAddress, projectGuid.Value);
                    }
                }
                RentaZo.Application.RentaZoApp.Instance.UpdateRecentFilesCommandUI();
            }
            finally
            {
                if (form != null)
                    form.Dispose();
            }
        }

        /// <summary>
        /// Current source address. Besides setServerURL, AddServerItems overwrites it with "local
        /// client" when fetching the server list fails.
        /// </summary>
        private string serverURL;
        public string ServerURL {
            get { return serverURL; }
        }

        
        /// <summary>
        /// Stores the address and resets compatibility to true. For a server address it tries to
        /// validate a session; a failed login is swallowed and skips the version check. A
        /// point-version mismatch either way marks the server incompatible, with a message unless
        /// duringInit is set. Returns InitList's result: false when the server or LT list could not
        /// be fetched.
        /// </summary>
        private bool setServerURL(string value, bool duringInit) {
            serverURL = value;
            serverCompatibleWithClient = true;
            if (value != Defines.MyComputerUrl && !Defines.IsLanguageTerminalUrl(value)) {
                bool serverLoginValid = false;
                try {
                    // The session and version are taken for serverConnectControl.ServerAddress.
                    // Every caller passes that same address as value.
                    ClientSessionManager.Instance.ValidateAndGetUserSession(this.serverConnectControl.ServerAddress, RentaZo.Common.Remoting.RemotingGuiBehavior.Modal);
                    serverLoginValid = true;
                }
                catch { }
                if (serverLoginValid) {
                    RentaZoVersion srvVersion = ClientSessionManager.Instance.GetServerVersion(this.serverConnectControl.ServerAddress);
                    RentaZoVersion clientVersion = ActivationHandler.GetMainProductVersion();
                    if (srvVersion.IsPointVersionGratherThan(clientVersion)) {
                        if (!duringInit)
                        {
                            string title = RentaZoResourceManager.Instance.GetString("Project.ServerProject.Checkout.ServerPointVersion.Caption");
                            string msg = string.Format(
                                RentaZoResourceManager.Instance.GetString("Project.ServerProject.Manage.ServerPointVersionNewer"),
                                srvVersion.Major + "." + srvVersion.Minor);
                            MessageBox.Show(this.ParentForm, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        serverCompatibleWithClient = false;
                    }
                    else if (srvVersion.IsPointVersionLessThan(clientVersion)) {
                        if (!duringInit)
                        {
                            string title = RentaZoResourceManager.Instance.GetString("Project.ServerProject.Checkout.ServerPointVersion.Caption");
                            string msg = string.Format(
                                RentaZoResourceManager.Instance.GetString("Project.ServerProject.Manage.ServerPointVersionOlder"),
                                srvVersion.Major + "." + srvVersion.Minor);
                            MessageBox.Show(this.ParentForm, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        serverCompatibleWithClient = false;
                    }
                }
            }
            return this.InitList();
        }

        #region infos for LT invitation project magic
        /// <summary>
        /// Maps LT project Guids to their invitation details. AddLTItems clears and refills it on
        /// each load, and startLTProjectImportPhase1 reads it to avoid fetching the project info
        /// again.
        /// </summary>
        Dictionary<Guid, RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectInfo> ltProjectIdInvitationDetailsMapping =
            new Dictionary<Guid, Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectInfo>();
        #endregion

        #region filter visibility

        private bool filterVisible = true;

        /// <summary>
        /// Visibiliy of the metainfo filter panels.
        /// </summary>        
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Browsable( true )]
        [Description( "Visiblity of metainfo filters at the top" )]
        [Category("Appearance")]
        public bool FilterVisible
        {
            get
            {
                return filterVisible;
            }
            set
            {
                // Skips the work when the value is unchanged. Otherwise it shows or hides the line
                // and both filter panels together.
                if (this.filterVisible == value)
                {
                    return;
                }
                this.filterVisible = value;

                this.horizontalLine1.Visible = this.filterVisible;
                this.pnlMetaFilter.Visible = this.filterVisible;
                this.pnlOtherFilter.Visible = this.filterVisible;
            }
        }

        /// <summary>
        /// Straight pass-through to the help button's Visible; hidden from the designer and not
        /// serialized.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public bool HelpVisible
        {
            get
            {
                return this.btnHelp.Visible;
            }
            set
            {
                this.btnHelp.Visible = value;
            }
        }

        #endregion
        #region Control methods

       
        /// <summary>
        /// In the designer, setup stops after localization. An edition at or below TeamLocal
        /// disables remote choice; an edition below TeamLocal, or none, also hides LT. AddCommands
        /// must precede InitCommandTable, and UpdateCommandActiveness indexes bindings that
        /// InitCommandTable creates. setServerURL runs with duringInit true, but InitList returns
        /// early because mySettings is null until SetGridLook. The LT menu is built last.
        /// </summary>
        public ManageProjectsControl() {
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            if (Bridarix.Utils.DesignHelper.IsDesigning())
                return;

            Edition serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
            if (serverEdition == null || (int)serverEdition.EditionType <= (int)EditionType.TeamLocal) {
                serverConnectControl.RemoteEnabled = false;
                serverConnectControl.Enabled = false;
                if (serverEdition == null || (int)serverEdition.EditionType < (int)EditionType.TeamLocal)
                    serverConnectControl.ShowLanguageTerminal = false;
            }            

            serverConnectControl.ServerSelected += new ServerConnectControl.ServerSelectedDelegate( serverConnectControl_ServerSelected );
            serverConnectControl.ServerAddress = RentaZo.Application.RentaZoApp.Instance.SelectedServerOnMainWindow;


            this.gridContextMenu = new ContextMenuStrip();
            this.gridContextMenu.Name = "gridContextMenu";
            this.gridContextMenu.Size = new Size(153, 26);
            this.dataGridView1.ContextMenuStrip = gridContextMenu;

            //hide/show columns
            this.cmHeader = new ContextMenuStrip();
            this.cmHeader.Name = "gridHeaderContextMenu";
            this.cmHeader.Size = new Size(153, 26);

            if (RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer != null)
            {
                this.gridContextMenu.Renderer = RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer;

                this.cmHeader.Renderer = RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer;
            }
            ShowAll = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ShowAll");

            // bs wraps the filtered list, not dataList, so rows shown are always the filtered and
            // sorted subset.
            bs = new BindingSource();
            this.bs.DataSource = this.filteredSortedDataList;
            this.bs.CurrencyManager.CurrentItemChanged += new EventHandler(this.onCurrentItemChanged);

            DataGridViewHelper.SetGridDoubleBuffered(this.dataGridView1);
            this.dataGridView1.AutoGenerateColumns = true;
            this.dataGridView1.DataSource = bs;
            this.dataGridView1.ReadOnly = true;

            // Column adaptation happens after binding with AutoGenerateColumns, so the generated
            // columns exist to adapt.
            ProjectDislayedRecord.AdaptGridViewColumns(dataGridView1);

            AddCommands();
            InitCommandTable();

            this.dataGridView1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.OnColumnHeaderMouseClick);

            this.setServerURL(serverConnectControl.ServerAddress, true);
            // The LicensesUpdated subscription is removed again in RemoveEventHandlers, which
            // Dispose calls.
            RentaZo.Application.RentaZoApp.Instance.WindowManager.LicensesUpdated += new EventHandler( this.onLicensesUpdated );
            StartListening(GUIRefreshCategories.Dashboard, Guid.Empty);

            this.buildLTContextMenu();
        }

        /// <summary>
        /// Undoes the constructor and OnLoad: unbinds the grid, unhooks CurrentItemChanged,
        /// disposes bs and empties both lists. It then unhooks ServerSelected, FormClosing on
        /// parentFormAtLoad and LicensesUpdated. Removing with a new delegate works because
        /// delegates compare by target and method.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                this.dataGridView1.DataSource = null;
                this.bs.CurrencyManager.CurrentItemChanged -= new EventHandler(this.onCurrentItemChanged);
                bs.DataSource = null;
                bs.Dispose();
                bs = null;
                this.dataList.Clear();
                this.filteredSortedDataList.Clear();
                if( components != null )
                    components.Dispose();
                serverConnectControl.ServerSelected -= new ServerConnectControl.ServerSelectedDelegate( serverConnectControl_ServerSelected );
                if (parentFormAtLoad != null) parentFormAtLoad.FormClosing -= new FormClosingEventHandler(ParentForm_FormClosing);
                if (cmHeader != null) cmHeader.Dispose();
                this.RemoveEventHandlers();
            }
            base.Dispose( disposing );
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            this.arrangeGrid();
        }

        /// <summary>
        /// Does nothing in the designer. OnLoad keeps the layout in step with the link control's
        /// size and remembers the host form so its closing can save column settings. It shows the
        /// sort glyph from mySettings, so SetGridLook must have run by now for SortColumnName to
        /// name a real column.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if (Bridarix.Utils.DesignHelper.IsDesigning())
                return;
            this.linkCommandControl1.SizeChanged += new EventHandler(linkCommandControl1_SizeChanged);
            this.llManageLogins.Width= this.llManageLogins.PreferredWidth;
            this.arrangeGrid();
            if (this.ParentForm != null) {
                this.parentFormAtLoad = this.ParentForm;
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
            }
            this.dataGridView1.Columns[this.mySettings.SortColumnName].HeaderCell.SortGlyphDirection = this.mySettings.SortOrder;
            if (RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer != null)
            {
                this.cmHeader.Renderer = RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer;
            }
        }

        private void linkCommandControl1_SizeChanged(object sender, EventArgs e) {
            this.arrangeGrid();
        }

        /// <summary>
        /// The main table spans the full width. It reaches down to the top of the link control when
        /// that is visible, otherwise to the bottom of the control. The logins link is
        /// right-aligned with a 4-pixel margin. Example: Width 840 and a preferred link width of
        /// 100 give Left 736.
        /// </summary>
        private void arrangeGrid() {
            tblMainLayout.Width = this.Width;

            if (this.linkCommandControl1.Visible)
                tblMainLayout.Height = linkCommandControl1.Top - tblMainLayout.Top;
            else
                tblMainLayout.Height = this.Height - tblMainLayout.Top;

            llManageLogins.Width = llManageLogins.PreferredWidth;
            llManageLogins.Left = this.Width - llManageLogins.Width - 4;
        }

        public void ShowHideLinks(bool visible) {
            this.linkCommandControl1.Visible = visible;
            this.arrangeGrid();
        }

        private void llManageLogins_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            using( RentaZo.Project.Dialogs.ManageLoginsForm f = new Dialogs.ManageLoginsForm() )
            {
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Stores the current column settings. They are written to the user's
        /// ManageProjectsGridSetting only when nothing was saved yet or the settings differ.
        /// </summary>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e) {
            this.mySettings.ColumnSettingsList = getColumnSettings();
            DataGridViewSettings old = UserApplicationData.Instance.ManageProjectsGridSetting;
            if (old==null || !this.mySettings.Equals(old))
                UserApplicationData.Instance.ManageProjectsGridSetting = mySettings;
        }

        /// <summary>
        /// Same save logic as ParentForm_FormClosing, but into DashboardProjectsGridSetting, for a
        /// control hosted on the dashboard.
        /// </summary>
        public void SaveDashboardGridSettings() {
            this.mySettings.ColumnSettingsList = getColumnSettings();
            DataGridViewSettings old = UserApplicationData.Instance.DashboardProjectsGridSetting;
            if (old == null || !this.mySettings.Equals(old))
                UserApplicationData.Instance.DashboardProjectsGridSetting = mySettings;
        }

        /// <summary>
        /// Away from MyComputerUrl, InitList forces some of columns 8, 6 and 2 hidden. Saving the
        /// grid as it stands would store those forced states, so their entries take the matching
        /// header-menu item's Checked value instead. toSave is indexed by column Index.
        /// </summary>
        private List<DataGridViewColumnSettings> getColumnSettings() {
            List<DataGridViewColumnSettings> toSave = DataGridViewColumnSettings.GetSettings(dataGridView1);
            if (ServerURL != Defines.MyComputerUrl) {
                var lastAccessedColumn = this.dataGridView1.Columns[8];

                if (lastAccessedColumn != null) {
                    toSave[lastAccessedColumn.Index].Visible = this.lastAccessedContextMenuItem.Checked;
                }
                var creationDateColumn = this.dataGridView1.Columns[6];

                if (creationDateColumn != null) {
                    toSave[creationDateColumn.Index].Visible = this.creationDateContextMenuItem.Checked;
                }

                var segmentNumberColumn = this.dataGridView1.Columns[2];

                if (segmentNumberColumn != null) {
                    toSave[segmentNumberColumn.Index].Visible = this.segmentNumberContextMenuItem.Checked;
                }
            }
            return toSave;
        }



        private void btnHelp_Click(object sender, EventArgs e) {
            RentaZo.Controls.HelpHelper.ShowHelp("manage_projects.html");
        }


        /// <summary>
        /// Row to reselect after a removal, set by MakeNextItemActiveAfterOperation. RefreshList
        /// uses it instead of the current record, and both InitList and RefreshList clear it once
        /// read.
        /// </summary>
        protected ProjectDislayedRecord forceLastselection = null;
        public void setDashboardControl(DashboardControl dashboard) {
            this.dashboard = dashboard;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Adds registry entries that are not of type Remote and whose ServerURL differs from the
        /// current serverURL.
        /// </summary>
        private void AddLocalItems() {
            foreach (ProjectAdminInfoBlock info in ProjectRegisty.projectList) {
                if (info.CoreInfo.Type != RentaZo.TranslationEnvironment.ProjectType.Remote && info.CoreInfo.ServerURL != this.serverURL)
                    dataList.Add(new ProjectDislayedRecord(info));
            }
        }

        /// <summary>
        /// Adds LT items to the project list
        /// </summary>
        /// <returns>false if the projects couldn't be obtained from LT</returns>
        private bool AddLTItems()
        {
            //clear the invitation mapping here, since some LT projects can appear and disappear
            ltProjectIdInvitationDetailsMapping.Clear();

            // Clearing the invitation cache before the fetch means a failed fetch leaves it empty.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Edition serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
                // With a server edition at or below TeamLocal, LT projects with more than one
                // target language are skipped below.
                bool lightServer = serverEdition != null && (int)serverEdition.EditionType <= (int)EditionType.TeamLocal;

                projectInfo[] projects = null;
                using (AuthenticatedRentazoProjectServiceClient client = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
                {
                    projects = client.getProjectsAndInvitations();
                }

                if (projects == null)
                    return false;

                foreach (projectInfo ltpInfo in projects)
                {
                    if (lightServer && ltpInfo.targetLanguages.Length > 1)
                        continue; // network only server does not support multiple targets, yet.

                    Guid id = new Guid(ltpInfo.guid);

                    ProjectAdminInfoBlock adminInfo = new ProjectAdminInfoBlock();
                    // Builds a registry-style info block from the LT fields. The LT Guid serves as
                    // both CoreInfo.ID and LTInfo.LTProjectGuid, and the folder path is fixed
                    // text, not a real path.
                    adminInfo.Deadline = new TimeStamp(ltpInfo.deadline);
                    adminInfo.CoreInfo = new ProjectAdminInfoBlock.ProjectRegistryCoreInfo();
                    adminInfo.CoreInfo.ClientID = ltpInfo.client;
                    adminInfo.CoreInfo.Description = ltpInfo.description;
                    adminInfo.CoreInfo.Name = ltpInfo.projectName;
                    adminInfo.CoreInfo.ID = id;
                    adminInfo.CoreInfo.SourceLangCode = ltpInfo.srcLang;
                    adminInfo.CoreInfo.TargetLangCodes = ltpInfo.targetLanguages;
                    adminInfo.LTInfo = new ProjectAdminInfoBlock.ProjectLTInfoBlock();
                    adminInfo.LTInfo.LTProjectGuid = id; // when I get the info from LT, the id is always the LT Guid
                    adminInfo.ProjectFolderFullPath = "Language Terminal";

                    ProjectDisplayedLTRecord ltRec = new ProjectDisplayedLTRecord(ltpInfo);

                    string serverUrl;
                    // An online counterpart found on the local server is listed under "localhost";
                    // every other project uses the server URL the LT data reports.
                    if (ltRec.Type == ProjectDisplayedLTRecord.LTProjectType.OnlineCounterpart && ltRec.FoundOnLocalServer)
                        serverUrl = "localhost";
                    else
                        serverUrl = ltpInfo.rentazoServerUrl;

                    adminInfo.CoreInfo.ServerURL = serverUrl;

                    ProjectAdminInfoBlock.ProjectRegistryServerProjectInfo srvInfo = null;

                    // Only OnlineCounterpart records get RemoteProjectInfo. The others keep it
                    // null, and handleLTManageOnServer and handleLTOpenLocalCopy test for exactly
                    // that.
                    if (ltRec.Type == ProjectDisplayedLTRecord.LTProjectType.OnlineCounterpart)
                    {
                        srvInfo = new ProjectAdminInfoBlock.ProjectRegistryServerProjectInfo();
                        srvInfo.Guid = id;
                        srvInfo.ServerURL = serverUrl;
                    }

                    adminInfo.RemoteProjectInfo = srvInfo;

                    ProjectDislayedRecord rec = new ProjectDislayedRecord(adminInfo, ltRec);
                  
                    dataList.Add(rec);

                    if (ltpInfo.isInvitation)
                    {
                        ltProjectIdInvitationDetailsMapping.Add(id, ltpInfo);
                    }
                }
            }            
            catch (Exception)
            {                
                return false;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
            return true;
        }

        /// <summary>
        /// Adds online projects to the project list
        /// </summary>
        /// <returns>false if the projects couldn't be obtained from the server</returns>
        private bool AddServerItems() {
            // Returns true without adding anything for "local client", an incompatible server, or
            // an edition at or below TeamLocal, so none of those count as a failure.
            if (this.ServerURL == "local client")
                return true;
            if (!serverCompatibleWithClient)
                return true;
            Edition serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
            if (serverEdition == null || (int)serverEdition.EditionType <= (int)EditionType.TeamLocal)
                return true;
            ServerProjectInfoCollecion serverProjects = null;
            try {
                IServerProjectManager proxy = RemotingObjectFactory.GetServerProjectManager(this.ServerURL);
                serverProjects = proxy.ListServerProjectForManagement(false);
            }
            catch (Exception x) {
                // On failure the address falls back to "local client", so later calls stop at the
                // first check. It returns false, which setServerURL passes up through InitList.
                Log.WriteVerbose("Failed to get project list", x);
                this.serverURL = "local client";
                return false;
            }
            foreach (ServerProjectInfo info in serverProjects)
                dataList.Add(new ProjectDislayedRecord(new ProjectAdminInfoBlock(info, ServerURL)));
            return true;
        }

        /// <summary>
        /// Builds the projects list
        /// </summary>
        private bool InitList()
        {
            // Steps: return while mySettings is null, clear forceLastselection, restore the normal
            // grid menu, reload dataList from the source, and set column and header-menu
            // visibility for that source. Then it reattaches header menus, refills filters,
            // filters and sorts, and updates commands. Local reloads always return true. LT and
            // server reloads return their Add method's result.
            bool ret = true;


            if (this.mySettings == null)
                return ret;
            var forRefresh = CurrentRecord;
            if (this.forceLastselection != null) {
                forRefresh = this.forceLastselection;
                this.forceLastselection = null;
            }
            this.dataGridView1.ContextMenuStrip = gridContextMenu;
            this.dataList.Clear();

            if (ServerURL == Defines.MyComputerUrl) {
                AddLocalItems();
                // Locally the three optional columns follow their header-menu checks. LT hides all
                // three and their menu items. A server hides only column 8 and its item.
                this.dataGridView1.Columns[8].Visible = this.lastAccessedContextMenuItem.Checked;
                this.dataGridView1.Columns[6].Visible = this.creationDateContextMenuItem.Checked;
                this.dataGridView1.Columns[2].Visible = this.segmentNumberContextMenuItem.Checked;

                // The fields are re-fetched from cmHeader by key, so they point at the items
                // SetGridLook added.
                if (this.cmHeader.Items.ContainsKey("LastAccessed"))
                {
                    this.lastAccessedContextMenuItem = this.cmHeader.Items["LastAccessed"] as ToolStripMenuItem;
                    this.lastAccessedContextMenuItem.Visible = true;
                }
                if (this.cmHeader.Items.ContainsKey("CreationDate"))
                {
                    this.creationDateContextMenuItem = this.cmHeader.Items["CreationDate"] as ToolStripMenuItem;
                    this.creationDateContextMenuItem.Visible = true;
                }
                if (this.cmHeader.Items.ContainsKey("SegmentNumber"))
                {
                    this.segmentNumberContextMenuItem = this.cmHeader.Items["SegmentNumber"] as ToolStripMenuItem;
                    this.segmentNumberContextMenuItem.Visible = true;
                }
            } else if (Defines.IsLanguageTerminalUrl(ServerURL))
            {
                ret = AddLTItems();
                // LT records get their own context menu in place of gridContextMenu; the next
                // InitList for another source switches back.
                this.dataGridView1.ContextMenuStrip = this.gridLTContextMenu;
                this.dataGridView1.Columns[6].Visible = false;
                this.dataGridView1.Columns[8].Visible = false;
                this.dataGridView1.Columns[2].Visible = false;
                if (this.cmHeader.Items.ContainsKey("LastAccessed"))
                {
                    this.lastAccessedContextMenuItem = this.cmHeader.Items["LastAccessed"] as ToolStripMenuItem;
                    this.lastAccessedContextMenuItem.Visible = false;
                }
                if (this.cmHeader.Items.ContainsKey("CreationDate"))
                {
                    this.creationDateContextMenuItem = this.cmHeader.Items["CreationDate"] as ToolStripMenuItem;
                    this.creationDateContextMenuItem.Visible = false;
                }
                if (this.cmHeader.Items.ContainsKey("SegmentNumber"))
                {
                    this.segmentNumberContextMenuItem = this.cmHeader.Items["SegmentNumber"] as ToolStripMenuItem;
                    this.segmentNumberContextMenuItem.Visible = false;
                }
            }
            else {
                ret = AddServerItems();
                this.dataGridView1.Columns[8].Visible = false;
                if (this.cmHeader.Items.ContainsKey("LastAccessed"))
                {
                    this.lastAccessedContextMenuItem = this.cmHeader.Items["LastAccessed"] as ToolStripMenuItem;
                    this.lastAccessedContextMenuItem.Visible = false;
                }
            }

            foreach (DataGridViewColumn col in dataGridView1.Columns)
            {
                col.HeaderCell.ContextMenuStrip = cmHeader;
            }

            this.InitFilterBoxes();
            this.ApplyFiltersOnDataList();
            this.UpdateLinkButtonActiveness();
            return ret;
        }
		// InitList is triggered by GUI events; this builds the data list on request.
        public void InitializeProjects(string selectedProjectName = null)
        {
            // After the rebuild, bs is stepped from position 0 until a record's Name matches.
            // Without a match it stops on the last row.
            this.InitList();
            if (!string.IsNullOrEmpty(selectedProjectName))
            {
                this.bs.Position = 0;
                for (int ctr = 0; ctr < this.bs.Count; ctr++)
                {
                    if (this.CurrentRecord.Name == selectedProjectName)
                        break;
                    this.bs.MoveNext();
                }
            }
        }

        /// <summary>
        /// Reloads the data without touching column or menu visibility. The row to keep is
        /// forceLastselection if set, else the current record. It is found again by Name plus
        /// LocationImage, since the rebuilt list holds new record objects. The Add methods' results
        /// are ignored here.
        /// </summary>
        public void RefreshList() {

            if (this.mySettings == null)
                return;
            ProjectDislayedRecord toRefresh = CurrentRecord;
            if (this.forceLastselection != null) {
                toRefresh = this.forceLastselection;
                this.forceLastselection = null;
            }
            this.dataList.Clear();
            if (ServerURL == Defines.MyComputerUrl)
                AddLocalItems();
            else if (Defines.IsLanguageTerminalUrl(ServerURL))
                AddLTItems();
            else
                AddServerItems();

            this.InitFilterBoxes();
            this.ApplyFiltersOnDataList();

            if (toRefresh != null) {
                for (int i = 0; i < bs.Count; i++) {
                    ProjectDislayedRecord item = (ProjectDislayedRecord)bs[i];
                    if (item.Name == toRefresh.Name && item.LocationImage == toRefresh.LocationImage) {
                        bs.Position = i;
                        break;
                    }
                }

            }
            this.UpdateLinkButtonActiveness();
        }

        /// <summary>
        /// Takes the server selected on the main window and applies it with messages enabled
        /// (duringInit false).
        /// </summary>
        public void RefreshSelectedServer() {
            serverConnectControl.ServerAddress = RentaZo.Application.RentaZoApp.Instance.SelectedServerOnMainWindow;
            setServerURL(serverConnectControl.ServerAddress, false);
        }

        /// <summary>
        /// Returns setServerURL's result, so the connect control learns whether the list loaded.
        /// </summary>
        private bool serverConnectControl_ServerSelected( string serverAddress )
        {
            return setServerURL( serverConnectControl.ServerAddress, false );
        }

        #endregion

        #region Filter handling

        /// <summary>
        /// Selects the first item whose ToString equals the stored text. Returns false when none
        /// matches, and the caller then falls back to ShowAll.
        /// </summary>
        private bool RestoreSettings(ComboBox cb, string oldselection) {
            foreach (object o in cb.Items) {
                if (o.ToString() == oldselection) {
                    cb.SelectedItem = o;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty string when nothing is selected; RestoreSettings then matches only an item whose
        /// text is empty.
        /// </summary>
        private string StoreSettings(ComboBox cb) {
            if (cb.SelectedItem == null)
                return "";
            return cb.SelectedItem.ToString();
        }

        /// <summary>
        /// Saves each box's selection and clears it. It refills the box from dataList while Sorted
        /// is on, then turns sorting off so ShowAll can go to index 0 and stay first. Finally it
        /// restores each old selection or selects ShowAll. Example: a client filter set to a client
        /// no longer in the list falls back to ShowAll.
        /// </summary>
        protected void InitFilterBoxes() {
            string oldSourceSel = this.StoreSettings(this.cbFilterProject);
            string oldTargetSel = this.StoreSettings(this.cbFilterClient);
            string oldDomainSel = this.StoreSettings(this.cbFilterDomain);
            string oldSubjectSel = this.StoreSettings(this.cbFilterSubject);
            string oldCompanySel = this.StoreSettings(this.cbFilterSource);
            string oldCreatorSel = this.StoreSettings(this.cbFilterTarget);

            this.cbFilterProject.Items.Clear();
            this.cbFilterProject.Sorted = true;

            this.cbFilterClient.Items.Clear();
            this.cbFilterClient.Sorted = true;
            this.cbFilterDomain.Items.Clear();
            this.cbFilterDomain.Sorted = true;
            this.cbFilterSubject.Items.Clear();
            this.cbFilterSubject.Sorted = true;
            this.cbFilterSource.Items.Clear();
            this.cbFilterSource.Sorted = true;
            this.cbFilterTarget.Items.Clear();
            this.cbFilterTarget.Sorted = true;

            foreach (ProjectDislayedRecord rec in dataList) {
                ProjectAdminInfoBlock info = rec.GetInfo();
                // Empty or null values are left out, and Contains keeps each value once per box.
                if (info.CoreInfo.ProjectID != "" && info.CoreInfo.ProjectID != null && !this.cbFilterProject.Items.Contains(info.CoreInfo.ProjectID))
                    this.cbFilterProject.Items.Add(info.CoreInfo.ProjectID);
                if (info.CoreInfo.ClientID != "" && info.CoreInfo.ClientID != null && !this.cbFilterClient.Items.Contains(info.CoreInfo.ClientID))
                    this.cbFilterClient.Items.Add(info.CoreInfo.ClientID);
                if (info.CoreInfo.Domain != "" && info.CoreInfo.Domain != null && !this.cbFilterDomain.Items.Contains(info.CoreInfo.Domain))
                    this.cbFilterDomain.Items.Add(info.CoreInfo.Domain);
                if (info.CoreInfo.Subject != "" && info.CoreInfo.Subject != null && !this.cbFilterSubject.Items.Contains(info.CoreInfo.Subject))
                    this.cbFilterSubject.Items.Add(info.CoreInfo.Subject);
                if (info.CoreInfo.SourceLanguage.ToString() != "" && !this.cbFilterSource.Items.Contains(info.CoreInfo.SourceLanguage.ToString()))
                    this.cbFilterSource.Items.Add(info.CoreInfo.SourceLanguage.ToString());
                // Every target language of a project is offered separately, so a multi-target
                // project contributes several entries.
                foreach (RentaZo.Languages.Language lang in info.CoreInfo.TargetLanguages)
                    if (!this.cbFilterTarget.Items.Contains(lang.ToString()))
                        this.cbFilterTarget.Items.Add(lang.ToString());
            }
            this.cbFilterSource.Sorted = false;
            cbFilterSource.Items.Insert(0, this.ShowAll);
            cbFilterTarget.Sorted = false;
            cbFilterTarget.Items.Insert(0, this.ShowAll);
            this.cbFilterProject.Sorted = false;
            this.cbFilterProject.Items.Insert(0, this.ShowAll);
            this.cbFilterClient.Sorted = false;
            this.cbFilterClient.Items.Insert(0, this.ShowAll);
            this.cbFilterDomain.Sorted = false;
            this.cbFilterDomain.Items.Insert(0, this.ShowAll);
            this.cbFilterSubject.Sorted = false;
            this.cbFilterSubject.Items.Insert(0, this.ShowAll);

            if (!this.RestoreSettings(this.cbFilterProject, oldSourceSel))
                cbFilterProject.SelectedIndex = 0;
            if (!this.RestoreSettings(this.cbFilterClient, oldTargetSel))
                cbFilterClient.SelectedIndex = 0;
            if (!this.RestoreSettings(this.cbFilterDomain, oldDomainSel))
                cbFilterDomain.SelectedIndex = 0;
            if (!this.RestoreSettings(this.cbFilterSubject, oldSubjectSel))
                cbFilterSubject.SelectedIndex = 0;
            if( !this.RestoreSettings( this.cbFilterSource, oldCompanySel ) )
                cbFilterSource.SelectedIndex = 0;
            if( !this.RestoreSettings( this.cbFilterTarget, oldCreatorSel ) )
                cbFilterTarget.SelectedIndex = 0;
        }

        /// <summary>
        /// All active filters must match. Target matches if any of the project's target languages
        /// equals the chosen one. The text filter is a lower-cased substring search in the name or
        /// the description. Example: "med" matches the name "Medical Manual".
        /// </summary>
        private bool MatchesCurrentFilterSettings(ProjectDislayedRecord rec) {
            ProjectAdminInfoBlock info = rec.GetInfo();
            if (this.cbFilterProject.Text != ShowAll && info.CoreInfo.ProjectID != this.cbFilterProject.Text)
                return false;
            if (this.cbFilterClient.Text != ShowAll && info.CoreInfo.ClientID != this.cbFilterClient.Text)
                return false;
            if (this.cbFilterDomain.Text != ShowAll && info.CoreInfo.Domain != this.cbFilterDomain.Text)
                return false;
            if (this.cbFilterSubject.Text != ShowAll && info.CoreInfo.Subject != this.cbFilterSubject.Text)
                return false;
            if (this.cbFilterSource.Text != ShowAll && info.CoreInfo.SourceLanguage.ToString() != this.cbFilterSource.Text)
                return false;
            if(this.cbFilterTarget.Text != ShowAll)
            {
                bool match = false;
                foreach (RentaZo.Languages.Language lang in info.CoreInfo.TargetLanguages)
                    if (lang.ToString() == this.cbFilterTarget.Text)
                    {
                        match = true;
                        break;
                    }
                if (!match) return false;
            }
            if (this.txtNameDescFilter.Text == "")
                return true;
            string filterText = this.txtNameDescFilter.Text.ToLower();
            if (info.CoreInfo.Name.ToLower().IndexOf(filterText) >= 0 ||
                (info.CoreInfo.Description != null && info.CoreInfo.Description.ToLower().IndexOf(filterText) >= 0))
                return true;
            return false;
        }

        /// <summary>
        /// Rebuilds the filtered list from dataList, then checks that SortColumnName agrees with
        /// SortColumnIdx. SortColumnIdx is stored without the status column, so values at or above
        /// StatusColumnIdx are shifted by one. Example: if StatusColumnIdx were 3, a stored 4 would
        /// mean grid column 5. Column 0's visibility is saved first and restored at the end.
        /// </summary>
        private void ApplyFiltersOnDataList() {
            bool visibleLockCol = this.dataGridView1.Columns[0].Visible;
            this.filteredSortedDataList.Clear();
            foreach (ProjectDislayedRecord rec in dataList) {
                if (this.MatchesCurrentFilterSettings(rec))
                    this.filteredSortedDataList.Add(rec);
            }
            if (string.IsNullOrEmpty(this.mySettings.SortColumnName)) {
                this.mySettings.SortColumnName = ProjectDislayedRecord.GetColumnName(this.mySettings.SortColumnIdx >= ProjectDislayedRecord.StatusColumnIdx ? this.mySettings.SortColumnIdx + 1 : this.mySettings.SortColumnIdx);
            }
            else {
                int indexTest = this.mySettings.SortColumnIdx >= ProjectDislayedRecord.StatusColumnIdx ? this.mySettings.SortColumnIdx + 1 : this.mySettings.SortColumnIdx;
                if (!ProjectDislayedRecord.GetColumnIndex(this.mySettings.SortColumnName).Equals( indexTest)) {
                    this.mySettings.SortColumnName = ProjectDislayedRecord.GetColumnName(indexTest);
                }
            }

            // Sorting happens in the bound list itself, and the header glyph is set to match.
            filteredSortedDataList.CustomSort(new ProjectDisplayedRecordComparer<ProjectDislayedRecord>(ServerURL, ProjectDislayedRecord.GetColumnIndex(this.mySettings.SortColumnName), this.mySettings.SortOrder));
            this.dataGridView1.Columns[this.mySettings.SortColumnName].HeaderCell.SortGlyphDirection = this.mySettings.SortOrder;
            this.dataGridView1.Columns[0].Visible = visibleLockCol;
        }

        #endregion

        #region DataGridView and List handling
        /// <summary>
        /// Null when bs is empty or has no position.
        /// </summary>
        protected ProjectDislayedRecord CurrentRecord
        {
            get
            {
                return (ProjectDislayedRecord)this.bs.Current;
            }
        }

        /// <summary>
        /// Empty whenever bs has no current item. Otherwise it lists the data-bound items of the
        /// grid's selected rows, in SelectedRows order. An IndexOutOfRangeException while the grid
        /// lags behind the bound list skips that row.
        /// </summary>
        protected List<ProjectDislayedRecord> SelectedRecords
        {
            get
            {
                List<ProjectDislayedRecord> selected = new List<ProjectDislayedRecord>();
                if (this.bs.Current != null)
                {
                    foreach (DataGridViewRow dvr in dataGridView1.SelectedRows)
                    {
                        try {
                            if( dvr.DataBoundItem != null )
                            {
                                selected.Add( dvr.DataBoundItem as ProjectDislayedRecord );
                            }
                        }
                        catch (System.IndexOutOfRangeException) {
                            /* we are not updated */
                        }
                    }
                }
                return selected;
            }
        }

        /// <summary>
        /// Row colouring is delegated only when bs has rows, and it receives the current ServerURL.
        /// </summary>
        private void dataGridView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
            if (this.bs.Count > 0)
            {
                ProjectDislayedRecord.dgv_ColorLines(sender as DataGridView, e, this.ServerURL);
            }
        }

        /// <summary>
        /// Applies only to sortable columns. Ascending becomes Descending, and any other glyph
        /// (including None) becomes Ascending. All glyphs are cleared, then the column name, order
        /// and status-free index go into mySettings so ApplyFiltersOnDataList keeps the same sort.
        /// The bound list is sorted directly.
        /// </summary>
        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            if (this.dataGridView1.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.NotSortable) {

                SortOrder order = this.dataGridView1.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
                if (order == SortOrder.Ascending)
                    order = SortOrder.Descending;
                else
                    order = SortOrder.Ascending;
                for (int i = 0; i < this.dataGridView1.ColumnCount; i++) {
                    this.dataGridView1.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
                }


                this.mySettings.SortColumnName = ProjectDislayedRecord.GetColumnName(e.ColumnIndex);
                this.mySettings.SortOrder = order;
                mySettings.SortColumnIdx = e.ColumnIndex > ProjectDislayedRecord.StatusColumnIdx ? e.ColumnIndex - 1 : e.ColumnIndex;

                filteredSortedDataList.CustomSort(new ProjectDisplayedRecordComparer<ProjectDislayedRecord>(ServerURL, e.ColumnIndex, order));
                this.dataGridView1.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = order;
            }
        }

        

        /// <summary>
        /// Row index -1 is the header row; a double-click there must not open anything.
        /// </summary>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex < 0)
                return;
            handleOpenManage();
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e) {
            var rec = CurrentRecord;
            var rowI = e.RowIndex;
        }

        /// <summary>
        /// Picks the row after the current one, or the current one when it is last. Example: Count
        /// 5 and Position 4 give idx 5, which equals Count, so idx becomes 4. An empty list clears
        /// the choice.
        /// </summary>
        protected void MakeNextItemActiveAfterOperation() {
            if (this.bs.Count == 0) {
                this.forceLastselection = null;
                return;
            }
            int idx = this.bs.Position + 1;
            if (idx == this.bs.Count)
                idx--;
            this.forceLastselection = this.bs[idx] as ProjectDislayedRecord;
        }
        /// <summary>
        /// Also wired to the name/description box's TextChanged, so typing re-filters at once
        /// without reloading data.
        /// </summary>
        private void cbFilter_SelectionChangeCommitted(object sender, EventArgs e) {
            this.ApplyFiltersOnDataList();
        }

        private void onCurrentItemChanged(object sender, EventArgs e) {
            this.UpdateLinkButtonActiveness();
        }

        protected void FillInDescriptionBox(RichTextBox rtb, ProjectAdminInfoBlock info) {
            rtb.Text = info.CoreInfo.Name + ":  " + info.CoreInfo.Description;
        }

        #endregion

        #region Refresh handling
        /// <summary>
        /// Rebuilds the list and progress checks when an update arrived while the control was
        /// hidden. The layout is re-arranged on every visibility change.
        /// </summary>
        private void ManageProjectsControl_VisibleChanged( object sender, EventArgs e )
        {
            if( this.Visible && this.updateNeeded )
            {
                InitList();
                this.setProgressCalculationMode();
            }
            arrangeGrid();
        }

        private void chk_ShowHiddenItems_CheckedChanged(object sender, EventArgs e) {
            this.InitList();
        }



        /// <summary>
        /// Applies saved settings or creates defaults sorted by LastAccessed descending. The
        /// default SortColumnIdx is that column's index minus one, the form that excludes the
        /// status column. It adds one header-menu item per column except Name, with localized text
        /// and Checked from the column's visibility, and keeps references to three of them.
        /// InitList then performs the first real fill, since mySettings is now set.
        /// </summary>
        public void SetGridLook(DataGridViewSettings param) {

            mySettings = param;
            if (this.mySettings != null)
                DataGridViewColumnSettings.ApplySettingsToDataGridView(this.dataGridView1, mySettings);
            else {
                mySettings = new DataGridViewSettings(DataGridViewColumnSettings.GetSettingsFromDataGridView(this.dataGridView1),ProjectDislayedRecord.GetColumnName(ProjectDislayedRecord.LastAccessedColumnIdx),SortOrder.Descending);
                mySettings.SortColumnIdx = ProjectDislayedRecord.GetColumnIndex(mySettings.SortColumnName) - 1;
            }

            foreach (DataGridViewColumn col in this.dataGridView1.Columns) {
                if (col.Name == "Name")
                    continue;
                ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(col.Name);
                string text = col.Name;

                if(col.Name == "StatusImage")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.Status");
                else if (col.Name == "SegmentNumber")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.SegmentNumber");
                else if (col.Name == "Progress")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.Progress");
                else if (col.Name == "LocationImage")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.Location");
                else if (col.Name == "PathURL")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.PathURL");
                else if (col.Name == "CreationDate")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.Created");
                else if (col.Name == "Deadline")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.Deadline");
                else if (col.Name == "LastAccessed")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.LastAccessed");
                else if (col.Name == "Languages")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.Languages");
                else if (col.Name == "Description")
                    text = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.ShowHideColumnsMenu.Description");

                toolStripMenuItem.Name = col.Name;
                toolStripMenuItem.Text = text;
                toolStripMenuItem.Checked = col.Visible;
                toolStripMenuItem.Click += new EventHandler(visibilityMenuItem_Click);
                if (col.Name == "LastAccessed")
                {
                    this.lastAccessedContextMenuItem = toolStripMenuItem;
                }
                if (col.Name == "CreationDate")
                {
                    this.creationDateContextMenuItem = toolStripMenuItem;
                }
                if (col.Name == "SegmentNumber")
                {
                  this.segmentNumberContextMenuItem = toolStripMenuItem;
                }
                this.cmHeader.Items.Add(toolStripMenuItem);
            }
            InitList();
           
            foreach (DataGridViewColumn col in this.dataGridView1.Columns) {
                col.HeaderCell.ContextMenuStrip = cmHeader;
            }

        }

        /// <summary>
        /// The item is looked up again in cmHeader by name before its check is toggled, and the
        /// column's visibility follows the new Checked value. Every header cell then gets cmHeader
        /// again, with the shared renderer when one exists.
        /// </summary>
        private void visibilityMenuItem_Click(object sender, EventArgs e) {
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            DataGridViewColumn col = this.dataGridView1.Columns[toolStripMenuItem.Name];
            toolStripMenuItem = this.cmHeader.Items[toolStripMenuItem.Name] as ToolStripMenuItem;
            toolStripMenuItem.Checked = !toolStripMenuItem.Checked;
            col.Visible = toolStripMenuItem.Checked;
            foreach (DataGridViewColumn exCol in this.dataGridView1.Columns) {
                exCol.HeaderCell.ContextMenuStrip = cmHeader;
                if (RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer != null)
                {
                    exCol.HeaderCell.ContextMenuStrip.Renderer = RentaZo.Common.GUI.RentaZoMenuStripRenderer.TheRenderer;
                }
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the commands when selection has changed
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateLinkButtonActiveness();
        }

        /// <summary>
        /// Called for the Dashboard category this control listens to. When visible, the list and
        /// progress checks are rebuilt at once; otherwise updateNeeded defers the work to
        /// ManageProjectsControl_VisibleChanged.
        /// </summary>
        public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg) {
            if (this.Visible) {
                this.InitList();
                this.setProgressCalculationMode();
            }
            else
                this.updateNeeded = true;
        }

        /// <summary>
        /// Unhooks LicensesUpdated from the application's window manager. Dispose calls it, and it
        /// can also be called directly.
        /// </summary>
        public void RemoveEventHandlers() {
            RentaZo.Application.RentaZoApp.Instance.WindowManager.LicensesUpdated -= new EventHandler(this.onLicensesUpdated);
        }

        /// <summary>
        /// After a license change it recomputes the server edition, enables or disables the connect
        /// control for editions above TeamLocal, and refreshes commands and layout.
        /// </summary>
        private void onLicensesUpdated(object sender, EventArgs e) {
            var serverEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.Server));
            this.serverConnectControl.RemoteEnabled = serverEdition != null && ((int)serverEdition.EditionType) > (int)EditionType.TeamLocal;
            this.serverConnectControl.Enabled = serverEdition != null && ((int)serverEdition.EditionType) > (int)EditionType.TeamLocal;
            this.UpdateLinkButtonActiveness();
            linkCommandControl1.UpdateLayout();
            arrangeGrid();
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private RentaZo.Controls.Grids.DataGridViewEx dataGridView1;
        private System.Windows.Forms.TextBox txtNameDescFilter;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbFilterDomain;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbFilterSubject;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbFilterProject;
        private System.Windows.Forms.Label lblFilterProject;
        private System.Windows.Forms.ComboBox cbFilterClient;
        private System.Windows.Forms.Label lblFilterClient;
        protected System.Windows.Forms.ComboBox cbFilterTarget;
        private System.Windows.Forms.Label lblFilterTarget;
        protected System.Windows.Forms.ComboBox cbFilterSource;
        private System.Windows.Forms.Label lblFilterSource;
        private System.Windows.Forms.LinkLabel llManageLogins;
        private RentaZo.Controls.ServerConnectControl serverConnectControl;
        private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine1;
        private RentaZo.Controls.LinkCommandControl linkCommandControl1;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Panel pnlOtherFilter;
        private System.Windows.Forms.Panel pnlMetaFilter;
        private System.Windows.Forms.TableLayoutPanel tblMainLayout;

        /// <summary>
        /// Builds the two filter panels and the grid inside a two-column, three-row table; the grid
        /// spans both columns in the last row. The name/description box's TextChanged shares the
        /// filter handler. linkCommandControl1 gets this control as its CommandHandler and is
        /// docked at the bottom, and arrangeGrid sizes the table against it.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new RentaZo.Controls.Grids.DataGridViewEx();
            this.txtNameDescFilter = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbFilterDomain = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbFilterSubject = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbFilterProject = new System.Windows.Forms.ComboBox();
            this.lblFilterProject = new System.Windows.Forms.Label();
            this.cbFilterClient = new System.Windows.Forms.ComboBox();
            this.lblFilterClient = new System.Windows.Forms.Label();
            this.cbFilterTarget = new System.Windows.Forms.ComboBox();
            this.lblFilterTarget = new System.Windows.Forms.Label();
            this.cbFilterSource = new System.Windows.Forms.ComboBox();
            this.lblFilterSource = new System.Windows.Forms.Label();
            this.llManageLogins = new System.Windows.Forms.LinkLabel();
            this.serverConnectControl = new RentaZo.Controls.ServerConnectControl();
            this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.btnHelp = new System.Windows.Forms.Button();
            this.pnlMetaFilter = new System.Windows.Forms.Panel();
            this.pnlOtherFilter = new System.Windows.Forms.Panel();
            this.tblMainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.linkCommandControl1 = new RentaZo.Controls.LinkCommandControl();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.pnlMetaFilter.SuspendLayout();
            this.pnlOtherFilter.SuspendLayout();
            this.tblMainLayout.SuspendLayout();
            this.SuspendLayout();

            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tblMainLayout.SetColumnSpan(this.dataGridView1, 2);
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.GridColor = System.Drawing.Color.Lavender;
            this.dataGridView1.Location = new System.Drawing.Point(3, 118);
            this.dataGridView1.Name = "dataGridView1";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(834, 317);
            this.dataGridView1.TabIndex = 54;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridView1_RowPrePaint);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);

            this.txtNameDescFilter.Location = new System.Drawing.Point(0, 72);
            this.txtNameDescFilter.Name = "txtNameDescFilter";
            this.txtNameDescFilter.Size = new System.Drawing.Size(384, 20);
            this.txtNameDescFilter.TabIndex = 53;
            this.txtNameDescFilter.TextChanged += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);

            this.label3.Location = new System.Drawing.Point(0, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(304, 16);
            this.label3.TabIndex = 52;
            this.label3.Text = "&Name/description";

            this.cbFilterDomain.DisplayMember = "Name";
            this.cbFilterDomain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterDomain.FormattingEnabled = true;
            this.cbFilterDomain.Location = new System.Drawing.Point(168, 48);
            this.cbFilterDomain.Name = "cbFilterDomain";
            this.cbFilterDomain.Size = new System.Drawing.Size(184, 21);
            this.cbFilterDomain.Sorted = true;
            this.cbFilterDomain.TabIndex = 51;
            this.cbFilterDomain.ValueMember = "Value";
            this.cbFilterDomain.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);

            this.label1.Location = new System.Drawing.Point(0, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 16);
            this.label1.TabIndex = 50;
            this.label1.Text = "&Domain";

            this.cbFilterSubject.DisplayMember = "Name";
            this.cbFilterSubject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterSubject.FormattingEnabled = true;
            this.cbFilterSubject.Location = new System.Drawing.Point(168, 72);
            this.cbFilterSubject.Name = "cbFilterSubject";
            this.cbFilterSubject.Size = new System.Drawing.Size(184, 21);
            this.cbFilterSubject.Sorted = true;
            this.cbFilterSubject.TabIndex = 49;
            this.cbFilterSubject.ValueMember = "Value";
            this.cbFilterSubject.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);

            this.label2.Location = new System.Drawing.Point(0, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(168, 16);
            this.label2.TabIndex = 48;
            this.label2.Text = "S&ubject";

            this.cbFilterProject.DisplayMember = "Name";
            this.cbFilterProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterProject.FormattingEnabled = true;
            this.cbFilterProject.Location = new System.Drawing.Point(168, 0);
            this.cbFilterProject.Name = "cbFilterProject";
            this.cbFilterProject.Size = new System.Drawing.Size(184, 21);
            this.cbFilterProject.Sorted = true;
            this.cbFilterProject.TabIndex = 47;
            this.cbFilterProject.ValueMember = "Value";
            this.cbFilterProject.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);

            this.lblFilterProject.Location = new System.Drawing.Point(0, 4);
            this.lblFilterProject.Name = "lblFilterProject";
            this.lblFilterProject.Size = new System.Drawing.Size(168, 16);
            this.lblFilterProject.TabIndex = 46;
            this.lblFilterProject.Text = "&Project";

            this.cbFilterClient.DisplayMember = "Name";
            this.cbFilterClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterClient.FormattingEnabled = true;
            this.cbFilterClient.Location = new System.Drawing.Point(168, 24);
            this.cbFilterClient.Name = "cbFilterClient";
            this.cbFilterClient.Size = new System.Drawing.Size(184, 21);
            this.cbFilterClient.Sorted = true;
            this.cbFilterClient.TabIndex = 45;
            this.cbFilterClient.ValueMember = "Value";
            this.cbFilterClient.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);

            this.lblFilterClient.Location = new System.Drawing.Point(0, 28);
            this.lblFilterClient.Name = "lblFilterClient";
            this.lblFilterClient.Size = new System.Drawing.Size(168, 16);
            this.lblFilterClient.TabIndex = 44;
            this.lblFilterClient.Text = "C&lient";

            this.cbFilterTarget.DisplayMember = "Name";
            this.cbFilterTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterTarget.FormattingEnabled = true;
            this.cbFilterTarget.Location = new System.Drawing.Point(160, 24);
            this.cbFilterTarget.Name = "cbFilterTarget";
            this.cbFilterTarget.Size = new System.Drawing.Size(224, 21);
            this.cbFilterTarget.Sorted = true;
            this.cbFilterTarget.TabIndex = 43;
            this.cbFilterTarget.ValueMember = "Value";
            this.cbFilterTarget.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);

            this.lblFilterTarget.Location = new System.Drawing.Point(0, 28);
            this.lblFilterTarget.Name = "lblFilterTarget";
            this.lblFilterTarget.Size = new System.Drawing.Size(160, 16);
            this.lblFilterTarget.TabIndex = 42;
            this.lblFilterTarget.Text = "&Target language";

            this.cbFilterSource.DisplayMember = "Name";
            this.cbFilterSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterSource.FormattingEnabled = true;
            this.cbFilterSource.Location = new System.Drawing.Point(160, 0);
            this.cbFilterSource.Name = "cbFilterSource";
            this.cbFilterSource.Size = new System.Drawing.Size(224, 21);
            this.cbFilterSource.Sorted = true;
            this.cbFilterSource.TabIndex = 40;
            this.cbFilterSource.ValueMember = "Value";
            this.cbFilterSource.SelectionChangeCommitted += new System.EventHandler(this.cbFilter_SelectionChangeCommitted);

            this.lblFilterSource.Location = new System.Drawing.Point(0, 4);
            this.lblFilterSource.Name = "lblFilterSource";
            this.lblFilterSource.Size = new System.Drawing.Size(160, 16);
            this.lblFilterSource.TabIndex = 39;
            this.lblFilterSource.Text = "&Source language";

            this.llManageLogins.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llManageLogins.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llManageLogins.BackColor = System.Drawing.Color.Transparent;
            this.llManageLogins.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llManageLogins.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llManageLogins.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.llManageLogins.LinkArea = new System.Windows.Forms.LinkArea(0, 10);
            this.llManageLogins.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llManageLogins.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llManageLogins.Location = new System.Drawing.Point(681, 8);
            this.llManageLogins.Name = "llManageLogins";
            this.llManageLogins.Size = new System.Drawing.Size(156, 20);
            this.llManageLogins.TabIndex = 56;
            this.llManageLogins.TabStop = true;
            this.llManageLogins.Text = "Manage logins";
            this.llManageLogins.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.llManageLogins.UseCompatibleTextRendering = true;
            this.llManageLogins.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llManageLogins_LinkClicked);

            this.serverConnectControl.Location = new System.Drawing.Point(0, 0);
            this.serverConnectControl.Name = "serverConnectControl";
            this.serverConnectControl.RemoteEnabled = true;
            this.serverConnectControl.RemoteEnabledForFreeEdition = false;
            this.serverConnectControl.ShowLanguageTerminal = true;
            this.serverConnectControl.ShowMyComputer = true;
            this.serverConnectControl.Size = new System.Drawing.Size(466, 38);
            this.serverConnectControl.TabIndex = 57;

            this.tblMainLayout.SetColumnSpan(this.horizontalLine1, 2);
            this.horizontalLine1.Dock = System.Windows.Forms.DockStyle.Top;
            this.horizontalLine1.Location = new System.Drawing.Point(3, 3);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(834, 4);
            this.horizontalLine1.TabIndex = 58;

            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.BackColor = System.Drawing.SystemColors.Control;
            this.btnHelp.Location = new System.Drawing.Point(386, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 61;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);

            this.pnlMetaFilter.Controls.Add(this.lblFilterProject);
            this.pnlMetaFilter.Controls.Add(this.lblFilterClient);
            this.pnlMetaFilter.Controls.Add(this.cbFilterClient);
            this.pnlMetaFilter.Controls.Add(this.cbFilterProject);
            this.pnlMetaFilter.Controls.Add(this.label2);
            this.pnlMetaFilter.Controls.Add(this.cbFilterSubject);
            this.pnlMetaFilter.Controls.Add(this.label1);
            this.pnlMetaFilter.Controls.Add(this.cbFilterDomain);
            this.pnlMetaFilter.Location = new System.Drawing.Point(3, 13);
            this.pnlMetaFilter.Name = "pnlMetaFilter";
            this.pnlMetaFilter.Size = new System.Drawing.Size(352, 96);
            this.pnlMetaFilter.TabIndex = 62;

            this.pnlOtherFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOtherFilter.Controls.Add(this.lblFilterSource);
            this.pnlOtherFilter.Controls.Add(this.btnHelp);
            this.pnlOtherFilter.Controls.Add(this.cbFilterSource);
            this.pnlOtherFilter.Controls.Add(this.lblFilterTarget);
            this.pnlOtherFilter.Controls.Add(this.cbFilterTarget);
            this.pnlOtherFilter.Controls.Add(this.label3);
            this.pnlOtherFilter.Controls.Add(this.txtNameDescFilter);
            this.pnlOtherFilter.Location = new System.Drawing.Point(361, 13);
            this.pnlOtherFilter.Name = "pnlOtherFilter";
            this.pnlOtherFilter.Size = new System.Drawing.Size(476, 99);
            this.pnlOtherFilter.TabIndex = 63;

            this.tblMainLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tblMainLayout.ColumnCount = 2;
            this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMainLayout.Controls.Add(this.horizontalLine1, 0, 0);
            this.tblMainLayout.Controls.Add(this.pnlOtherFilter, 1, 1);
            this.tblMainLayout.Controls.Add(this.pnlMetaFilter, 0, 1);
            this.tblMainLayout.Controls.Add(this.dataGridView1, 0, 2);
            this.tblMainLayout.Location = new System.Drawing.Point(0, 31);
            this.tblMainLayout.Name = "tblMainLayout";
            this.tblMainLayout.RowCount = 3;
            this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblMainLayout.Size = new System.Drawing.Size(840, 438);
            this.tblMainLayout.TabIndex = 64;

            this.linkCommandControl1.CommandHandler = this;
            this.linkCommandControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.linkCommandControl1.Location = new System.Drawing.Point(0, 550);
            this.linkCommandControl1.Name = "linkCommandControl1";
            this.linkCommandControl1.Size = new System.Drawing.Size(840, 0);
            this.linkCommandControl1.TabIndex = 59;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tblMainLayout);
            this.Controls.Add(this.linkCommandControl1);
            this.Controls.Add(this.llManageLogins);
            this.Controls.Add(this.serverConnectControl);
            this.Name = "ManageProjectsControl";
            this.Size = new System.Drawing.Size(840, 550);
            this.VisibleChanged += new System.EventHandler(this.ManageProjectsControl_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.pnlMetaFilter.ResumeLayout(false);
            this.pnlOtherFilter.ResumeLayout(false);
            this.pnlOtherFilter.PerformLayout();
            this.tblMainLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
