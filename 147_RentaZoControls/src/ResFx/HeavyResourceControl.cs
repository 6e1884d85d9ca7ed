/*
 * Supplies the shared list-page behaviour for translation memories, termbases and Muse resources.
 * It picks resource strings by resource type and sets which commands are visible for the hosting
 * context. On each UI update it decides which commands are enabled for the current grid selection.
 * handleUpdateCommandUI sets captions and safe defaults first, then, when a record is selected,
 * hands off to updateCommandsHasSelection. That method branches to a multi-row path or a
 * single-row path, and the single-row path splits again into local/offline and remote-server
 * helpers that overwrite the defaults. Every path reads the same shared state: myResourceType,
 * activeProjectInfos, ServerURL, CurrentRecord and SelectedRecords, plus dataList under
 * dataListCriticalSection for ranking checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Resources;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Grids;
using RentaZo.Controls.Settings;
using RentaZo.Controls.WPF.Common.DatePicker;
using RentaZo.Licensing.Common;
using RentaZo.Muse.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Controls.ResFx
{
    /// <summary>
    /// Base class for controls that show lists of heavy resources
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    [DesignerCategory("UserControl")]
    public partial class HeavyResourceControl : ResourceCenterPageBase
    {
        protected ServerHeavyResourceInfoCollection serverProjectResourceCollection;
        /// <summary>
        /// Selects the per-type resource suffixes and gates the TM-only and termbase-only commands;
        /// nearly every enable and visibility rule below branches on it.
        /// </summary>
        protected HeavyResourceTypes myResourceType;

        protected readonly IHeavyResourceGlobalManager myResourceGlobalManager;

        /// <summary>
        /// Nullable Guid of the server project; null when none is assigned.
        /// </summary>
        public Guid? ServerProjectGuid;

        private ISecurityManager securityManager;
        private string urlOfSecurityManager;

        protected ServerHeavyResourceManager serverManager;
        protected ProjectSettingInfos activeProjectInfos;

        protected List<Guid> primaryResourceGuids;
        protected List<Guid> masterResourceGuids;
        /// <summary>
        /// Read by the SetPrimary rule: a termbase in light (multilingual all-languages) project
        /// mode can become primary only while this count is at most 1.
        /// </summary>
        protected int primaryResourcesCount;

        protected DisplayModes displayMode;
        Dictionary<int, DisplayedRecordBaseTMTB> prevSelectedRowsIndexes; // key: grid row index, value: record
        private ResourceListStatusDisplayControl rdc;
        bool retrainMuseMode = false;
        private bool doingLayout;

        /// <summary>
        /// Returns a resource string for the specified command. The resource is located
        /// based on resource type.
        /// </summary>
        protected override string getLinkString(string commandName)
        {
            // Any type that is neither TranslationMemory nor Termbase falls through to "Muse". For
            // example, Edit on a termbase looks up "HeavyResourceControl.Link.Edit.TB".
            string suffix = myResourceType == HeavyResourceTypes.TranslationMemory ? "TM"
                          : myResourceType == HeavyResourceTypes.Termbase ? "TB"
                          : "Muse";

            return RentaZoResourceManager.Instance.GetResFxString("HeavyResourceControl.Link." + commandName + "." + suffix);
        }

        /// <summary>
        /// Returns a resource string for the specified command. The resource is located
        /// based on resource type.
        /// </summary>
        protected override string getMenuString(string commandName)
        {
            string suffix = myResourceType == HeavyResourceTypes.TranslationMemory ? "TM"
                          : myResourceType == HeavyResourceTypes.Termbase ? "TB"
                          : "Muse";

            // Same suffix choice as the link strings, but looked up under the "Commands." prefix,
            // e.g. "Commands.Delete.TM".
            string data = RentaZoResourceManager.Instance.GetTrickyString("Commands." + commandName + "." + suffix);
            // Menu captions must fit on one line, so embedded line breaks are flattened to single
            // spaces.
            return data.Replace(Environment.NewLine, " ");
        }

        /// <summary>
        /// RowCount and SelectedRows of this grid decide whether SelectAll is offered and whether
        /// the multi-row command path is taken.
        /// </summary>
        protected RentaZo.Controls.Grids.DataGridViewEx dataGridView1;
        private TableLayoutPanel tlpContent;
        private TableLayoutPanel tlpDescpritionPropListStatus;
        private ResourceDetailsBox rtbDescription;
        protected TableLayoutPanel pnlFilter;
        private Label lblFilterProject;
        protected TextBox txtNameDescFilter;
        private Label lblFilterClient;
        protected Label lblNameDescFilter;
        private Label lblFilterDomain;
        protected ComboBox cbFilterTarget;
        private ComboBox cbFilterClient;
        protected ComboBox cbFilterSource;
        protected Label lblFilterTarget;
        private ComboBox cbFilterDomain;
        private Label lblFilterSubject;
        protected Label lblFilterSource;
        private ComboBox cbFilterSubject;
        private ComboBox cbFilterProject;
        protected Label lblFilterSize;
        private TextBox tbFilterEntriesMin;
        private Label lblLine;
        private Label lblFilterEntries;
        private TextBox tbFilterEntriesMax;
        protected TableLayoutPanel pnlFilterSize;
        protected Label lblFilterLastModified;
        protected ComboBox cbFilterLastModified;
        protected Label lblFilterLastUsed;
        protected ComboBox cbFilterLastUsed;
        protected Label lblFilterUsedInProject;
        protected ComboBox cbFilterUsedInProject;
        private RentaZo.Controls.WPF.Common.DatePicker.DatePickerView datePickerViewLastUsed;
        private RentaZo.Controls.WPF.Common.DatePicker.DatePickerViewModel datePickerViewModelLastUsed;
        private RentaZo.Controls.WPF.Common.DatePicker.DatePickerView datePickerViewLastModified;
        private RentaZo.Controls.WPF.Common.DatePicker.DatePickerViewModel datePickerViewModelLastModified;

        protected LinkCommandControl linkCommandControl1;
        private Panel panelMuseOnly;
        private LinkLabelEx linkLabelExShowHideFilters;
        private Label lblHeaderText;

        private BindingSource bs;
        private bool listRefreshSuspended;
        private bool anyPendingRefreshDuringInvisibility;
        private bool reloadServerItemsAfterShow;
        protected DisplayedRecordBase forceLastselection;

        private GlobalInfoCollection globallist;
        private HashSet<Guid> resourcesUsedInAnyServerProjects;
        protected ProjectInfoCollection projectInfos;

        protected string ShowAll;
        protected string Empty;
        protected string ShowProjectTargetLangs;

        private int lastSortingCol = 1;

        /// <summary>
        /// Set the enabled state of a command
        /// </summary>
        protected void setCommandEnabled(string commandId, bool enabled)
        {
            commandBindingHelper.SetEnabled(commandId, enabled);
        }

        /// <summary>
        /// Set the captions for menu items and link labels
        /// </summary>
        protected void setCommandCaptions(string commandId, string menuText, string linkText)
        {
            commandBindingHelper.SetCaption(commandId, menuText, linkText);
        }

        /// <summary>
        /// Set the tooltip for ribbon buttons
        /// </summary>
        protected void setCommandTooltip(string commandId, string tooltip, string tooltipTitle = "")
        {
            commandBindingHelper.SetRibbonTooltip(commandId, tooltip, tooltipTitle);
        }

        /// <summary>
        /// Set the icons for toolbar buttons
        /// </summary>
        protected void setCommandIcons(string commandId, Image large, Image small)
        {
            commandBindingHelper.SetCommandIcons(commandId, large, small);
        }

        /// <summary>
        /// Sets which commands exist at all for the hosting context: resource console, project
        /// manager or new-project wizard. Enable state is decided separately in
        /// handleUpdateCommandUI, which must run afterwards to refine it.
        /// </summary>
        protected virtual void setCommandVisibility(CommandVisibility viz)
        {
            bool hideLinksForMqInternalTermbase = false;
            // Any open project that is not local marks the page as showing a non-local project.
            // That hides RegisterLocal and SynchOffline and keeps RepairResource only for TMs.
            if (activeProjectInfos != null && !activeProjectInfos.IsLocal)
            {
                hideLinksForMqInternalTermbase = true;
            }
            // && binds tighter than ||, so links show if the project is non-local, or the context
            // is not ProjectManager while retrain mode is off, or showLinks is set. In
            // ProjectManager with a local project and showLinks false, the links are hidden.
            linkCommandControl1.Visible = hideLinksForMqInternalTermbase || viz != CommandVisibility.ProjectManager && !RetrainMuseMode || showLinks;

            commandBindingHelper.SetVisible(ResourceCommands.New, viz == CommandVisibility.ResourceConsole);
            commandBindingHelper.SetVisible(ResourceCommands.Permissions, viz == CommandVisibility.ResourceConsole);
            commandBindingHelper.SetVisible(ResourceCommands.RemoveFromServer, viz == CommandVisibility.ResourceConsole);
            commandBindingHelper.SetVisible(ResourceCommands.ShareOnServer, viz == CommandVisibility.ResourceConsole);
            // Clone is a TM-only command and is unavailable in the new-project wizard.
            commandBindingHelper.SetVisible(HeavyResourceCommands.Clone, (viz != CommandVisibility.NewProjectWizard) && (myResourceType == HeavyResourceTypes.TranslationMemory));
            commandBindingHelper.SetVisible(HeavyResourceCommands.UseNew, viz != CommandVisibility.NewProjectWizard);
            commandBindingHelper.SetVisible(HeavyResourceCommands.SetPrimary, viz != CommandVisibility.NewProjectWizard);
            commandBindingHelper.SetVisible(HeavyResourceCommands.SetMaster, viz != CommandVisibility.NewProjectWizard && myResourceType == HeavyResourceTypes.TranslationMemory);
            commandBindingHelper.SetVisible(HeavyResourceCommands.MoveUpRanking, viz != CommandVisibility.NewProjectWizard && myResourceType == HeavyResourceTypes.Termbase);
            commandBindingHelper.SetVisible(HeavyResourceCommands.MoveDownRanking, viz != CommandVisibility.NewProjectWizard && myResourceType == HeavyResourceTypes.Termbase);
            // Settings appears only for TMs inside the project manager.
            commandBindingHelper.SetVisible(HeavyResourceCommands.Settings, viz == CommandVisibility.ProjectManager && myResourceType == HeavyResourceTypes.TranslationMemory);
            commandBindingHelper.SetVisible(ResourceCommands.ProjectUse, viz != CommandVisibility.NewProjectWizard);
            commandBindingHelper.SetVisible(ResourceCommands.ProjectRemove, viz != CommandVisibility.NewProjectWizard);

            commandBindingHelper.SetVisible(HeavyResourceCommands.ReTrainMuse, false);

            commandBindingHelper.SetVisible(ResourceCommands.Edit, viz != CommandVisibility.NewProjectWizard);
            commandBindingHelper.SetVisible(ResourceCommands.Delete, viz != CommandVisibility.NewProjectWizard);
            commandBindingHelper.SetVisible(ResourceCommands.Export, viz != CommandVisibility.NewProjectWizard);
            commandBindingHelper.SetVisible(HeavyResourceCommands.RepairResource, viz != CommandVisibility.NewProjectWizard && (!hideLinksForMqInternalTermbase || myResourceType == HeavyResourceTypes.TranslationMemory));
            commandBindingHelper.SetVisible(ResourceCommands.Import, true);
            commandBindingHelper.SetVisible(HeavyResourceCommands.RegisterLocal, !hideLinksForMqInternalTermbase);
            commandBindingHelper.SetVisible(HeavyResourceCommands.SynchOffline, !hideLinksForMqInternalTermbase);
            commandBindingHelper.SetVisible(ResourceCommands.Publish, viz == CommandVisibility.ResourceConsole);
            commandBindingHelper.SetVisible(ResourceCommands.Unpublish, viz == CommandVisibility.ResourceConsole);

            // Delete starts disabled; only the selection-based update paths enable it for suitable
            // records.
            commandBindingHelper.SetEnabled(ResourceCommands.Delete, false);

            // The layout is rebuilt after all visibility flags change so the link panel reflects
            // them, and the control registers itself as the handler for link clicks.
            linkCommandControl1.UpdateLayout();
            linkCommandControl1.CommandHandler = this;
        }

        /// <summary>
        /// Recomputes every command's caption and enabled state from the current record. General
        /// defaults are set first; then either the selection paths or the no-selection block below
        /// override them, so their order matters.
        /// </summary>
        protected override void handleUpdateCommandUI()
        {
            // Unlike the link and menu lookups, only two suffixes are used here: any type other
            // than TranslationMemory, Muse included, gets "TB".
            string suffix = myResourceType == HeavyResourceTypes.TranslationMemory ? "TM" : "TB";

            // Each common command gets its caption and ribbon tooltip from keys such as
            // "Commands.Export.TM" and "Commands.Export.TM.Tooltip".
            foreach (string commandName in HeavyResourceCommands.CommonResourceCommands)
            {
                commandBindingHelper.SetCaption(commandName, RentaZoResourceManager.Instance.GetTrickyString(string.Format("Commands.{0}.{1}", commandName, suffix)), "");
                commandBindingHelper.SetRibbonTooltip(commandName, RentaZoResourceManager.Instance.GetTrickyString(string.Format("Commands.{0}.{1}.Tooltip", commandName, suffix)), "");
            }

            DisplayedRecordBaseTMTB record = CurrentRecord;
            bool isServerAccessible = !Defines.IsMyComputerUrl(ServerURL) && ClientSessionManager.Instance.HasValidActiveSession(ServerURL);
            bool anyRecordSelected = record != null;
            // Light project mode means a TM page inside a multilingual project that is in
            // all-languages mode; it blocks UseNew and RegisterLocal.
            bool lightProjectMode = myResourceType == HeavyResourceTypes.TranslationMemory && activeProjectInfos != null && activeProjectInfos.IsMultilingual && activeProjectInfos.AllLanguagesMode;
            GlobalInfo info = record?.GetInfo();
            TMGlobalInfo tmInfo = myResourceType == HeavyResourceTypes.TranslationMemory ? info as TMGlobalInfo : null;
            // A TM whose database schema is HigherVersion is treated as offline, so Properties is
            // disabled for it.
            bool isTMOffline = tmInfo != null && tmInfo.DBSchemaState == DBSchemaState.HigherVersion;
            bool recordIsQTerm = anyRecordSelected && myResourceType == HeavyResourceTypes.Termbase && (info as TBGlobalInfo).IsQTerm;
            // A record with a MasterServerUrl is a remote master copy, and most editing commands
            // are withheld from it.
            bool isRemoteMaster = anyRecordSelected && !string.IsNullOrEmpty(info.MasterServerUrl);
            // With no record, tmInfo is null and isTMOffline is false, so this is true. With a
            // record, it is false while the record is training or its TM schema is HigherVersion.
            bool recordIsUntrainedTM = !isTMOffline && ((record == null ? true : record.OpState != OperationState.Training));

            setCommandEnabled(HeavyResourceCommands.UseNew, !lightProjectMode);
            // RegisterLocal is offered only when the page is bound to the literal "local client"
            // URL.
            setCommandEnabled(HeavyResourceCommands.RegisterLocal, !lightProjectMode && ServerURL == "local client");

            setCommandEnabled(ResourceCommands.New, true);
            setCommandEnabled(ResourceCommands.Properties, anyRecordSelected && !recordIsQTerm && !isRemoteMaster && !isTMOffline);

            // Only forces ShareOnServer off for training or offline-schema records; otherwise the
            // value set by earlier code stays until the selection paths decide it.
            if (recordIsUntrainedTM == false)
            {
                setCommandEnabled(ResourceCommands.ShareOnServer, false);
            }

            setCommandEnabled(HeavyResourceCommands.RepairResource, anyRecordSelected && !isRemoteMaster);

            // all are disabled by default: multiple row selection doesn't make sense,
            // so only updateCommandsOnlyOneSelected enables them
            setCommandEnabled(HeavyResourceCommands.SetPrimary, false);
            setCommandEnabled(HeavyResourceCommands.SetMaster, false);
            setCommandEnabled(HeavyResourceCommands.MoveUpRanking, false);
            setCommandEnabled(HeavyResourceCommands.MoveDownRanking, false);
            // Settings does not depend on single selection, so unlike the ranking commands it is
            // enabled here for any selected non-QTerm record.
            setCommandEnabled(HeavyResourceCommands.Settings, anyRecordSelected && !recordIsQTerm);

            // SelectAll is disabled once every row is selected. For example, 5 rows with 5
            // selected disables it, and an empty grid (0 == 0) also disables it.
            setCommandEnabled(HeavyResourceCommands.SelectAll, !(this.dataGridView1.RowCount == this.dataGridView1.SelectedRows.Count));

            // The selection paths set the remaining commands and refresh the links themselves, so
            // returning here skips the no-selection block entirely.
            if (anyRecordSelected)
            {
                updateCommandsHasSelection();
                return;
            }

            // no selection
            setCommandEnabled(ResourceCommands.Permissions, false);
            setCommandEnabled(ResourceCommands.RemoveFromServer, false);
            setCommandEnabled(ResourceCommands.ShareOnServer, false);
            setCommandEnabled(HeavyResourceCommands.SynchOffline, false);
            setCommandEnabled(ResourceCommands.Properties, false);
            setCommandEnabled(ResourceCommands.Delete, false);
            setCommandEnabled(ResourceCommands.Export, false);
            setCommandEnabled(ResourceCommands.Import, false);
            setCommandEnabled(ResourceCommands.Edit, false);
            setCommandEnabled(ResourceCommands.ProjectUse, false);
            setCommandEnabled(ResourceCommands.ProjectRemove, false);
            setCommandEnabled(ResourceCommands.Publish, false);
            setCommandEnabled(ResourceCommands.Unpublish, false);
            setCommandEnabled(HeavyResourceCommands.Clone, false);
            setCommandEnabled(HeavyResourceCommands.ConvertToNGTM, false);
            setCommandEnabled(HeavyResourceCommands.DowngradeNGTM, false);
            // With nothing selected, ConvertToNGTM is shown (disabled) and DowngradeNGTM is
            // hidden, the same default the selection paths fall back to.
            commandBindingHelper.SetVisible(HeavyResourceCommands.ConvertToNGTM, true);
            commandBindingHelper.SetVisible(HeavyResourceCommands.DowngradeNGTM, false);

            if (showLinks)
            {
                linkCommandControl1.UpdateLayout();
            }
        }

        /// <summary>
        /// Derived pages can override this to lock ranking; it decides whether MoveUpRanking and
        /// MoveDownRanking may be enabled once the rank checks pass.
        /// </summary>
        protected virtual bool CanRankingBeChanged()
        {
            return true;
        }

        /// <summary>
        /// Routes by the grid's selected row count: more than one row goes to the multi-row rules,
        /// otherwise to the single-record rules.
        /// </summary>
        private void updateCommandsHasSelection()
        {
            bool isMultipleRowSelected = (this.dataGridView1.SelectedRows.Count > 1);

            if (isMultipleRowSelected)
            {
                updateCommandsMultipleRowSelected();
            }
            else
            {
                updateCommandsOnlyOneSelected();
            }
        }

        /// <summary>
        /// Applies the rules for a single selected record: ranking and primary/master first, then
        /// Clone, then the location-specific helper for local/offline or remote-server records.
        /// </summary>
        private void updateCommandsOnlyOneSelected()
        {
            DisplayedRecordBaseTMTB record = CurrentRecord;
            // If the one SelectedRecords entry is not the CurrentRecord, the two disagree, and the
            // multi-row rules are applied instead of trusting CurrentRecord.
            if (SelectedRecords != null && SelectedRecords.Count == 1 && record != SelectedRecords[0])
            {
                updateCommandsMultipleRowSelected();
                return;
            }

            LocationState location = record.Location;

            bool lightProjectMode = activeProjectInfos != null && activeProjectInfos.IsMultilingual && activeProjectInfos.AllLanguagesMode;
            bool recordIsALightProjectForTM = myResourceType == HeavyResourceTypes.TranslationMemory && lightProjectMode;

            bool recordIsQTerm = myResourceType == HeavyResourceTypes.Termbase && (record.GetInfo() as TBGlobalInfo).IsQTerm;
            bool recordIsOffline = myResourceType == HeavyResourceTypes.TranslationMemory && (record.GetInfo() as TMGlobalInfo).TMType == TMType.Offline;
            TMGlobalInfo tmInfo = myResourceType == HeavyResourceTypes.TranslationMemory ? record.GetInfo() as TMGlobalInfo : null;

            bool anyProjectOpen = activeProjectInfos != null;
            bool isTMOffline = tmInfo != null && tmInfo.DBSchemaState == DBSchemaState.HigherVersion;
            bool recordIsUntrainedTM = !isTMOffline && record.OpState != OperationState.Training;
            // True when the record is NotAdded; it is passed to the helpers as isDeletable, so
            // only records outside the project can be deleted.
            bool recordIsPartOfProject = record.PartOfProject == ProjectState.NotAdded;
            bool remoteMasterResource = !string.IsNullOrEmpty(record.GetInfo().MasterServerUrl);

            // primary/master/ranking buttons
            if (recordIsUntrainedTM && record.PartOfProject == ProjectState.Added)
            {
                // For a termbase in light project mode, SetPrimary needs primaryResourcesCount <=
                // 1. With a count of 2 it stays disabled; with 1, a non-primary, non-remote-master
                // record can become primary.
                bool enableSetPrimaryCommand = !record.IsPrimary
                    && !remoteMasterResource
                    && (myResourceType != HeavyResourceTypes.Termbase || !lightProjectMode || this.primaryResourcesCount <= 1);
                setCommandEnabled(HeavyResourceCommands.SetPrimary, enableSetPrimaryCommand);
                setCommandEnabled(HeavyResourceCommands.SetMaster, !record.IsMaster && !remoteMasterResource);

                // Ranking is skipped for TMs in light project mode; SetPrimary and SetMaster may
                // still be enabled there.
                if (!recordIsALightProjectForTM)
                {
                    // A rank above 1 means some record is ranked ahead of this one, so it can move
                    // up. Rank 1 leaves MoveUpRanking disabled from the default.
                    if (record.GetRank() > 1)
                    {
                        setCommandEnabled(HeavyResourceCommands.MoveUpRanking, CanRankingBeChanged());
                    }

                    if (myResourceType == HeavyResourceTypes.Termbase)
                    {
                        // dataList is scanned under dataListCriticalSection. MoveDownRanking is
                        // enabled as soon as one added, non-image record ranks lower (a higher
                        // rank number) than the selection; the loop then stops.
                        lock (dataListCriticalSection)
                        {
                            foreach (DisplayedRecordBaseTMTB r in dataList)
                            {
                                if (r.GetRank() > record.GetRank() && r.GetInfo().Type != ResourceType.Image && r.PartOfProject == ProjectState.Added)
                                {
                                    setCommandEnabled(HeavyResourceCommands.MoveDownRanking, CanRankingBeChanged());
                                    break;
                                }
                            }
                        }
                    }
                }
            }


            // Clone stays off for light-project TMs, remote masters and newer-schema TMs; its
            // visibility already limits it to TMs.
            setCommandEnabled(HeavyResourceCommands.Clone, !recordIsALightProjectForTM && !remoteMasterResource && !isTMOffline);

            // local or offline record selected
            if (location == LocationState.Local || location == LocationState.Offline)
            {
                // Local and Offline share one helper, which itself tells them apart for
                // SynchOffline and ShareOnServer.
                updateCommandsOnlyOneSelectedLocal(recordIsPartOfProject, recordIsQTerm, recordIsUntrainedTM, recordIsOffline, anyProjectOpen);
            }

            // server record selected
            if (location == LocationState.RemoteServer)
            {
                updateCommandsOnlyOneSelectedRemote(recordIsPartOfProject, recordIsQTerm, recordIsUntrainedTM, recordIsOffline, anyProjectOpen, isTMOffline);
            }
        }

        /// <summary>
        /// Sets the commands for a single record on a remote server. Most actions need the record
        /// to be published and not a remote master, and Delete additionally needs the record's
        /// PathURL to equal ServerURL.
        /// </summary>
        private void updateCommandsOnlyOneSelectedRemote(bool isDeletable, bool TBIsQTerm, bool isHealthy, bool TMIsOffline, bool isProjectMode, bool isHigherVersion)
        {
            DisplayedRecordBaseTMTB record = CurrentRecord;
            bool isOwner = (record.PathURL == ServerURL);
            bool isPublished = record.PubState == PublishState.Published;
            bool remoteMasterResource = !string.IsNullOrEmpty(record.GetInfo().MasterServerUrl);
            // Despite its name, this is true when the record is in the project, which enables
            // ProjectRemove and disables ProjectUse.
            var partOfProjectNotInPorject = record.PartOfProject != ProjectState.NotAdded;
            // NGTM conversion on the server needs an active session and a server version of at
            // least ServerMinVersions.NGTM.
            var isNGTM = ClientSessionManager.Instance.HasValidActiveSession(ServerURL) && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.NGTM, ServerURL);

            // isDeletable carries the NotAdded state, so a server record is deletable only if it
            // belongs to this server, is outside the project, and is neither a QTerm nor a remote
            // master.
            setCommandEnabled(ResourceCommands.Delete, isOwner && isDeletable && !TBIsQTerm && !remoteMasterResource);
            setCommandEnabled(ResourceCommands.Permissions, isPublished && !remoteMasterResource);
            setCommandEnabled(ResourceCommands.Properties, !TBIsQTerm && isPublished && !remoteMasterResource && !isHigherVersion);
            setCommandEnabled(ResourceCommands.ShareOnServer, false);
            setCommandEnabled(ResourceCommands.Publish, !isPublished && !TBIsQTerm && !remoteMasterResource);
            setCommandEnabled(ResourceCommands.Unpublish, isPublished && !TBIsQTerm && !remoteMasterResource);

            // isHealthy is the not-training, not-newer-schema flag; when it is false, every
            // data-changing command here is forced off.
            if (isHealthy)
            {
                setCommandEnabled(ResourceCommands.Edit, isPublished && !remoteMasterResource);
                setCommandEnabled(ResourceCommands.Export, isPublished && !TBIsQTerm && !remoteMasterResource);
                setCommandEnabled(ResourceCommands.Import, isPublished && !TBIsQTerm && !TMIsOffline && !remoteMasterResource);

                // ProjectUse and ProjectRemove are touched only when a project is open, so
                // otherwise they keep the disabled defaults from handleUpdateCommandUI.
                if (isProjectMode)
                {
                    setCommandEnabled(ResourceCommands.ProjectUse, !partOfProjectNotInPorject);
                    setCommandEnabled(ResourceCommands.ProjectRemove, partOfProjectNotInPorject);
                }
                setCommandEnabled(ResourceCommands.RemoveFromServer, isPublished && !TBIsQTerm && !remoteMasterResource);
                setCommandEnabled(HeavyResourceCommands.SynchOffline, isPublished && !TBIsQTerm && !remoteMasterResource);
            }
            else
            {
                setCommandEnabled(ResourceCommands.Edit, false);
                setCommandEnabled(ResourceCommands.Export, false);
                setCommandEnabled(ResourceCommands.Import, false);
                setCommandEnabled(ResourceCommands.RemoveFromServer, false);

                if (isProjectMode)
                {
                    setCommandEnabled(ResourceCommands.ProjectUse, false);
                    setCommandEnabled(ResourceCommands.ProjectRemove, false);
                }
                setCommandEnabled(HeavyResourceCommands.SynchOffline, false);
            }

            setCommandEnabled(ResourceCommands.ShareOnServer, false);
            // A null cast result (non-TM records) leaves both convert and downgrade flags false.
            TMGlobalInfo info = record.GetInfo() as TMGlobalInfo;
            var CanConvertToNGTM = info != null && info.TMEngineType == TMEngineType.OldTMEngine;
            var CanDowngradeTM = info != null && info.TMEngineType == TMEngineType.NGTMEngine;

            setCommandEnabled(HeavyResourceCommands.ConvertToNGTM, !remoteMasterResource && CanConvertToNGTM && isNGTM);
            setCommandEnabled(HeavyResourceCommands.DowngradeNGTM, !remoteMasterResource && CanDowngradeTM && isNGTM);

            // For TMs, Repair is offered only on old-engine TMs; termbases can always be repaired.
            setCommandEnabled(HeavyResourceCommands.RepairResource, myResourceType != HeavyResourceTypes.Termbase ? CanConvertToNGTM : true);

            // DEMO schema states swap which conversion command is shown: DowngradeNGTM appears and
            // ConvertToNGTM is hidden. Any other state shows ConvertToNGTM.
            if ((info != null && info.DBSchemaState == DBSchemaState.DEMO) || (info != null && info.DBSchemaState == DBSchemaState.DEMO_AND_CONFIG_CHANGED))
            {
                commandBindingHelper.SetVisible(HeavyResourceCommands.ConvertToNGTM, false);
                commandBindingHelper.SetVisible(HeavyResourceCommands.DowngradeNGTM, true);
            }
            else
            {
                commandBindingHelper.SetVisible(HeavyResourceCommands.ConvertToNGTM, true);
                commandBindingHelper.SetVisible(HeavyResourceCommands.DowngradeNGTM, false);
            }

            if (showLinks)
            {
                linkCommandControl1.UpdateLayout();
            }
        }

        /// <summary>
        /// Sets the commands for a single local or offline record. Server-only actions
        /// (Permissions, RemoveFromServer, Publish, Unpublish) are always disabled. Conversion
        /// depends only on the TM engine type, without the server session check used for remote
        /// records.
        /// </summary>
        private void updateCommandsOnlyOneSelectedLocal(bool isDeletable, bool TBIsQTerm, bool isHealthy, bool TMIsOffline, bool isProjectMode)
        {
            LocationState state = CurrentRecord.Location;
            TMGlobalInfo info = CurrentRecord.GetInfo() as TMGlobalInfo;
            var CanConvertToNGTM = info != null && info.TMEngineType == TMEngineType.OldTMEngine;
            var CanDowngradeTM = info != null && info.TMEngineType == TMEngineType.NGTMEngine;

            setCommandEnabled(ResourceCommands.Delete, isDeletable && !TBIsQTerm);
            setCommandEnabled(ResourceCommands.Edit, isHealthy && !TBIsQTerm);
            setCommandEnabled(ResourceCommands.Export, isHealthy && !TBIsQTerm);
            setCommandEnabled(ResourceCommands.Import, isHealthy && !TBIsQTerm && !TMIsOffline);
            setCommandEnabled(ResourceCommands.Permissions, false);
            setCommandEnabled(ResourceCommands.RemoveFromServer, false);
            // SynchOffline applies only to Offline records that are healthy and not QTerms.
            setCommandEnabled(HeavyResourceCommands.SynchOffline, state == LocationState.Offline && isHealthy && !TBIsQTerm);
            // Sharing needs a real server page, not "local client", plus a Local record that is
            // healthy and not a QTerm.
            setCommandEnabled(ResourceCommands.ShareOnServer, ServerURL != "local client" && state == LocationState.Local && !TBIsQTerm && isHealthy);

            // True for any PartOfProject value other than NotAdded, i.e. the record is in the
            // project.
            bool partOfProjectNotInProject = !(CurrentRecord.PartOfProject == ProjectState.NotAdded);
            if (isProjectMode)
            {
                setCommandEnabled(ResourceCommands.ProjectUse, isHealthy && !partOfProjectNotInProject);
                setCommandEnabled(ResourceCommands.ProjectRemove, isHealthy && partOfProjectNotInProject);
            }

            setCommandEnabled(ResourceCommands.Publish, false);
            setCommandEnabled(ResourceCommands.Unpublish, false);

            setCommandEnabled(HeavyResourceCommands.ConvertToNGTM, CanConvertToNGTM);
            setCommandEnabled(HeavyResourceCommands.DowngradeNGTM, CanDowngradeTM);

            setCommandEnabled(HeavyResourceCommands.RepairResource, myResourceType != HeavyResourceTypes.Termbase ? CanConvertToNGTM : true);


            // Same DEMO-state rule as for remote records: DowngradeNGTM is shown in place of
            // ConvertToNGTM.
            if ((info != null && info.DBSchemaState == DBSchemaState.DEMO) || (info != null && info.DBSchemaState == DBSchemaState.DEMO_AND_CONFIG_CHANGED))
            {
                commandBindingHelper.SetVisible(HeavyResourceCommands.ConvertToNGTM, false);
                commandBindingHelper.SetVisible(HeavyResourceCommands.DowngradeNGTM, true);
            }
            else
            {
                commandBindingHelper.SetVisible(HeavyResourceCommands.ConvertToNGTM, true);
                commandBindingHelper.SetVisible(HeavyResourceCommands.DowngradeNGTM, false);
            }

            if (showLinks)
            {
                linkCommandControl1.UpdateLayout();
            }
        }

        /// <summary>
        /// Sets the commands for a multi-row selection by folding per-record flags over
        /// SelectedRecords. Single-record-only commands such as Clone, Edit and Properties are
        /// disabled.
        /// </summary>
        private void updateCommandsMultipleRowSelected()
        {
            LocationState state = CurrentRecord.Location;

            // We assume true in the appropriate cases, and check for counter-evidence
            bool areAllSelectedRemoteServer = true;
            bool areAllSelectedHealthy = true;
            bool areAllSelectedLocalMyComputer = true;
            bool canSelectedBeConvertedToNGTM = false;
            bool anySelectedHasChangedSchema = false;
            bool canSelectedBeDowngradedToOldTM = true;
            bool anySelectedCanBeRepaired = true;

            foreach (DisplayedRecordBaseTMTB r in SelectedRecords)
            {
                // Despite the names, areAllSelectedRemoteServer means all records share the
                // current record's path, areAllSelectedHealthy means all are in the project, and
                // areAllSelectedLocalMyComputer means none is in the project.
                areAllSelectedRemoteServer &= (r != null && r.PathURL.Equals(CurrentRecord.PathURL));
                areAllSelectedHealthy &= (r != null && r.PartOfProject != ProjectState.NotAdded);
                areAllSelectedLocalMyComputer &= (r != null && r.PartOfProject == ProjectState.NotAdded);

                bool isRemoteMaster = !string.IsNullOrEmpty(r.GetInfo().MasterServerUrl);

                var tmInfo = r.GetInfo() as TMGlobalInfo;
                var recordIsOldTM = tmInfo != null && tmInfo.TMEngineType == TMEngineType.OldTMEngine;
                // ANDed across the selection, so it ends true only when every record qualifies.
                // For TM pages that means every record is old-engine; for termbases it always
                // holds.
                anySelectedCanBeRepaired &= myResourceType != HeavyResourceTypes.Termbase ? recordIsOldTM : true;
                var recordIsNGTM = tmInfo != null && tmInfo.TMEngineType == TMEngineType.NGTMEngine;
                anySelectedHasChangedSchema = anySelectedHasChangedSchema || tmInfo != null && (tmInfo.DBSchemaState == DBSchemaState.DEMO || tmInfo.DBSchemaState == DBSchemaState.DEMO_AND_CONFIG_CHANGED || tmInfo.DBSchemaState == DBSchemaState.CONFIG_CHANGED);
                // One CONFIG_CHANGED TM anywhere in the selection rules out downgrade for the
                // whole selection.
                canSelectedBeDowngradedToOldTM = canSelectedBeDowngradedToOldTM && (tmInfo == null || tmInfo.DBSchemaState != DBSchemaState.CONFIG_CHANGED);
                var healthyNGTM = ClientSessionManager.Instance.HasValidActiveSession(ServerURL) && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.NGTM, ServerURL);

                if (myResourceType == HeavyResourceTypes.TranslationMemory)
                {
                    if (r.Location == LocationState.Local)
                    {
                        // Local TMs need no server check. A single old-engine record makes
                        // conversion possible, but every local record must be NGTM for downgrade
                        // to remain possible.
                        canSelectedBeConvertedToNGTM |= recordIsOldTM;
                        canSelectedBeDowngradedToOldTM &= recordIsNGTM;
                    }
                    else if (r.Location == LocationState.RemoteServer)
                    {
                        // Remote TMs additionally need a valid NGTM-capable session and must not
                        // be remote masters, for both convert and downgrade.
                        canSelectedBeConvertedToNGTM = canSelectedBeConvertedToNGTM || (!isRemoteMaster && recordIsOldTM && healthyNGTM);
                        canSelectedBeDowngradedToOldTM = canSelectedBeDowngradedToOldTM && !isRemoteMaster && recordIsNGTM && healthyNGTM;
                    }
                    else
                    {
                        // Offline (or any other non-local, non-remote) TMs can never be downgraded
                        // as part of a selection.
                        canSelectedBeDowngradedToOldTM = false;
                    }
                }
                else
                {
                    canSelectedBeDowngradedToOldTM = false;
                }
            }

            // Downgrade also needs at least one DEMO, DEMO_AND_CONFIG_CHANGED or CONFIG_CHANGED
            // schema. Because of the earlier CONFIG_CHANGED check, that means a DEMO state.
            // Example: two local NGTM records, one in DEMO and one unchanged, enable downgrade.
            canSelectedBeDowngradedToOldTM &= anySelectedHasChangedSchema;

            setCommandEnabled(HeavyResourceCommands.Clone, false);

            if (myResourceType == HeavyResourceTypes.Termbase || myResourceType == HeavyResourceTypes.TranslationMemory)
            {
                // Multi-delete is offered only when no selected record is in the
                // project; the tooltip explains this rule.
                var allSelectedArePartOfProject = SelectedRecords.All(rec => rec.PartOfProject == ProjectState.NotAdded);
                setCommandEnabled(ResourceCommands.Delete, allSelectedArePartOfProject);
                // The tooltip is set whether or not Delete ends up enabled, so users see the rule
                // that records in the project block multi-delete.
                setCommandTooltip(ResourceCommands.Delete, ResourceUI.GetMessageRT(ResourceUI.Msgs.RectDeleteInProjectHint_Str, HeavyResourceTypeHelper.GetResourceTypeName(myResourceType)));
            }
            else
            {
                setCommandEnabled(ResourceCommands.Delete, false);
            }

            setCommandEnabled(ResourceCommands.Edit, false);

            if (myResourceType == HeavyResourceTypes.TranslationMemory || myResourceType == HeavyResourceTypes.Termbase)
            {
                setCommandEnabled(ResourceCommands.Export, true);
                setCommandTooltip(ResourceCommands.Export, ResourceUI.GetMessageRT(ResourceUI.Msgs.RectExportHint_Str, HeavyResourceTypeHelper.GetResourceTypeName(myResourceType)));
            }
            else
            {
                setCommandEnabled(ResourceCommands.Export, false);
            }

            setCommandEnabled(ResourceCommands.Properties, false);
            setCommandEnabled(HeavyResourceCommands.RepairResource, anySelectedCanBeRepaired);
            setCommandEnabled(ResourceCommands.RemoveFromServer, false);
            setCommandEnabled(HeavyResourceCommands.SynchOffline, false);

            if (myResourceType == HeavyResourceTypes.TranslationMemory)
            {
                // Multi-row import is disabled only for TMs; for other types Import keeps whatever
                // state it had before this method ran.
                setCommandEnabled(ResourceCommands.Import, false);
            }

            // ProjectUse stays available unless every selected record is already in the project.
            // ProjectRemove stays available unless none of them is.
            setCommandEnabled(ResourceCommands.ProjectUse, !areAllSelectedHealthy);
            setCommandEnabled(ResourceCommands.ProjectRemove, !areAllSelectedLocalMyComputer);

            // Permissions need all selected records to share the current record's path. Remote
            // selections must also all be published, and other locations leave it at its default.
            if (state == LocationState.Local)
            {
                setCommandEnabled(ResourceCommands.Permissions, areAllSelectedRemoteServer);
            }
            else if (state == LocationState.RemoteServer)
            {
                bool allSelectedPublished = SelectedRecords.All(r => r.PubState == PublishState.Published);
                setCommandEnabled(ResourceCommands.Permissions, allSelectedPublished && areAllSelectedRemoteServer);
            }

            setCommandEnabled(HeavyResourceCommands.ConvertToNGTM, canSelectedBeConvertedToNGTM);
            setCommandEnabled(HeavyResourceCommands.DowngradeNGTM, canSelectedBeDowngradedToOldTM);

            // The visibility swap follows the computed downgrade flag rather than a single
            // record's schema state, unlike the single-record paths.
            if (canSelectedBeDowngradedToOldTM)
            {
                commandBindingHelper.SetVisible(HeavyResourceCommands.ConvertToNGTM, false);
                commandBindingHelper.SetVisible(HeavyResourceCommands.DowngradeNGTM, true);
            }
            else
            {
                commandBindingHelper.SetVisible(HeavyResourceCommands.ConvertToNGTM, true);
                commandBindingHelper.SetVisible(HeavyResourceCommands.DowngradeNGTM, false);
            }

            if (showLinks)
            {
                linkCommandControl1.UpdateLayout();
            }
        }
    }
}
