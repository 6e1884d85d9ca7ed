/*
 * Shows a server's term bases in a grid and lets the administrator publish or unpublish them with
 * the checkbox column, filter them by two languages, client and project, and run the link commands
 * (permissions, offline access, export, import, create, delete, properties) on the selected row.
 * onInit first reads which server versions allow delete and properties, then RefreshData loads the
 * full and published lists from the server and merges them into mergedList, and RefreshView
 * filters, sorts and rebinds that list and rebuilds the four filter combos. The publish state kept
 * in projectInfos is what onApply sends to the server. The suspendViewRefresh flag stops combo
 * rebinding from re-entering RefreshView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Data;
using RentaZo.Common.Localizer;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Activator.Common;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Client.Security;
using System.Linq;
using RentaZo.Languages;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Termbase.GUI.Export;
using Bridarix.Utils.Threading;

using StringCollection = System.Collections.Specialized.StringCollection;
using PermissionForm = RentaZo.Controls.Security.PermissionForm; // 160's older RentaZo.Networking.Client.Security.PermissionForm is built too
using TBExporter = RentaZo.Termbase.GUI.Export.TBExporter; // 044's older RentaZo.Termbase.TBExporter is built too

namespace RentaZo.Networking.Client.Termbase
{
    [RentaZoLocalized]
    public partial class TermBaseManagementControlEx : SAConfigPageBase
    {
        #region members

        /// <summary>
        /// Cached remote term base manager, created on first use by the serverTBManager property
        /// and reused afterwards.
        /// </summary>
        private IServerTermbaseManager m_ServerTBManager = null;
        /// <summary>
        /// Every term base on the server, published or not, as loaded by listServerTBs(false).
        /// </summary>
        TBGlobalInfoCollection globalInfos;
        /// <summary>
        /// One project info per published term base, with empty client and project; adding to or
        /// removing from this collection is how publishing and unpublishing are recorded before
        /// onApply sends them.
        /// </summary>
        TBProjectInfoCollection projectInfos;

        /// <summary>
        /// Rows built from globalInfos and projectInfos by GetMergedList; RefreshView filters this
        /// list into the grid's binding source.
        /// </summary>
        SortableBindingList<TBInfoGUI> mergedList;
        /// <summary>
        /// Set by ChangeDataSource while a combo's list is swapped, so the SelectedIndexChanged
        /// events that the swap raises don't start a nested RefreshView.
        /// </summary>
        bool suspendViewRefresh = false;
        /// <summary>
        /// Sort column, direction and selected row index are carried across RefreshView calls so
        /// rebinding the grid keeps the user's sort and selection.
        /// </summary>
        DataGridViewColumn sortCol;
        ListSortDirection sortDir;
        int selRowIndex;

        /// <summary>
        /// Server capability flags set in onInit from the server version: delete needs 2.4.0,
        /// viewing properties 3.0.25, and editing properties 3.2.0.
        /// </summary>
        bool serverVersionAllowsDelete;
        bool serverVersionAllowsProperties;
        bool serverVersionAllowsPropertiesUpdate;

        #endregion

        /// <summary>
        /// After the designer setup, all control texts are replaced with localized ones from this
        /// assembly, so texts set in the designer are only defaults.
        /// </summary>
        public TermBaseManagementControlEx()
        {
            InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            dgvTBs.AutoGenerateColumns = false;
        }

        #region properties

        /// <summary>
        /// Lazily fetches the remote ServerTermbaseManager object for ServerURL once and keeps it
        /// in m_ServerTBManager.
        /// </summary>
        private IServerTermbaseManager serverTBManager
        {
            get
            {
                if ( m_ServerTBManager == null )
                    m_ServerTBManager = (IServerTermbaseManager)RemotingClientHelper.Instance.GetObject( typeof( IServerTermbaseManager ), ServerURL, "ServerTermbaseManager" );
                return m_ServerTBManager;
            }
        }

        // The server's project manager, which tells whether a term base is used in a server project.
        private IServerProjectManager serverProjectManager
        {
            // Unlike serverTBManager, this asks RemotingClientHelper for the object on every
            // access and doesn't cache it.
            get { return (IServerProjectManager)RemotingClientHelper.Instance.GetObject(typeof(IServerProjectManager), ServerURL, "ServerProjectManager"); }
        }
        #endregion

        #region SetupServerForm overrides

        /// <summary>
        /// Runs again after create and delete, so the version flags and all data are reloaded
        /// against the current server each time; it always reports success.
        /// </summary>
        protected override bool onInit()
        {
            serverVersionAllowsDelete = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 4, 0), ServerURL);
            serverVersionAllowsProperties = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 0, 25), ServerURL);
            serverVersionAllowsPropertiesUpdate = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 0), ServerURL);

            // RefreshData must run before RefreshView, because RefreshView iterates mergedList,
            // which only RefreshData builds here.
            RefreshData();
            RefreshView();
            return true;
        }

        private void RefreshData()
        {
            // Makes two server calls: one for all term bases and one for the published ones only.
            globalInfos = listServerTBs(false);
            // The published term bases are the project infos of this list.
            projectInfos = new TBProjectInfoCollection();
            // Each published term base becomes a project info with empty client and project, so a
            // row's Published flag depends only on whether a project info exists for it.
            foreach (TBGlobalInfo published in listServerTBs(true))
                projectInfos.Add(TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", published, null));
            mergedList = GetMergedList();
        }

        /// <summary>
        /// The server's term bases (all, or only the published ones), each marked as a term base on this page's server.
        /// </summary>
        private TBGlobalInfoCollection listServerTBs(bool onlyPublished)
        {
            // Marks every returned info as a remote term base at ServerURL, so later code that
            // reads TBType or Url sees this page's server.
            TBGlobalInfoCollection infos = TBFunctions.ListRemoteTBs(ServerURL, new HeavyResourceFilterInfo { OnlyPublished = onlyPublished }).GlobalInfos;
            foreach (TBGlobalInfo info in infos)
            {
                info.TBType = TBType.Remote;
                info.Url = ServerURL;
            }
            return infos;
        }

        /// <summary>
        /// Creates a merged list.
        /// The list contains all the GlobalInfos and one ProjectInfo for each GlobalInfo.
        /// </summary>
        /// <returns></returns>
        private SortableBindingList<TBInfoGUI> GetMergedList()
        {
            // Also assigns the mergedList field itself as well as returning the list. Example:
            // globals A and B with published A and C give rows A (published), B (unpublished) and
            // C (published).
            mergedList = new SortableBindingList<TBInfoGUI>();
            TBProjectInfoCollection usedProjectInfos = new TBProjectInfoCollection();
            foreach (TBGlobalInfo globalInfo in globalInfos)
            {
                TBInfoGUI newTBInfoGUI = new TBInfoGUI(globalInfo);
                newTBInfoGUI.Published = false;
                // A global info counts as published when any project info points at the same
                // physical database; the loop stops at the first match, and only that match is
                // recorded as used.
                foreach (TBProjectInfo projectInfo in projectInfos)
                {
                    if (TBGlobalInfo.IsSamePhysicalDB(projectInfo.GlobalInfo, globalInfo))
                    {
                        newTBInfoGUI.Published = true;
                        usedProjectInfos.Add(projectInfo);
                        break;
                    }
                }
                mergedList.Add(newTBInfoGUI);
            }

            // Published term bases that matched no global info are still listed, as published rows
            // built from their own global info.
            foreach (TBProjectInfo projectInfo in projectInfos)
            {
                if (!usedProjectInfos.Contains(projectInfo))
                {
                    TBInfoGUI newTBInfoGUI = new TBInfoGUI(projectInfo.GlobalInfo);
                    newTBInfoGUI.Published = true;
                    mergedList.Add(newTBInfoGUI);
                }
            }
            return mergedList;
        }

        private void RefreshView()
        {
            // Skipped while ChangeDataSource swaps a combo's items, to avoid nested rebuilds.
            if (suspendViewRefresh)
            {
                return;
            }

            // On the first call there is no sort yet, so the grid starts sorted by name ascending
            // with the first row selected; later calls read the sort and selection back from the
            // grid before it is rebound.
            if (sortCol == null)
            {
                sortCol = dgvTBs.Columns["colName"];
                sortDir = ListSortDirection.Ascending;
                selRowIndex = 0;
            }
            else
            {
                sortCol = dgvTBs.SortedColumn;
                if (dgvTBs.SortOrder == SortOrder.Ascending)
                {
                    sortDir = ListSortDirection.Ascending;
                }
                else
                {
                    sortDir = ListSortDirection.Descending;
                }
                // With no selected row the previous selRowIndex is kept and reused below.
                if (dgvTBs.SelectedRows.Count > 0)
                {
                    selRowIndex = dgvTBs.SelectedRows[0].Index;
                }
            }

            SortableBindingList<TBInfoGUI> tmp = new SortableBindingList<TBInfoGUI>();

            Dictionary<string, string> l1list = new Dictionary<string, string>();
            Dictionary<string, string> l2list = new Dictionary<string, string>();
            Dictionary<string, string> clientList = new Dictionary<string, string>();
            Dictionary<string, string> projectList = new Dictionary<string, string>();

            // Each item goes into the grid only if it passes every filter; separately, each
            // combo's choices are taken from the items that pass all the other filters, with that
            // combo's own filter left out via the cbException argument, so a combo never hides its
            // own alternatives.
            foreach (TBInfoGUI item in mergedList)
            {
                if (SuitsForFilters(item, null))
                {
                    tmp.Add(item);
                }
                string lang2;
                // Index 0 is the "---------" entry that ConvertDictToList puts first, meaning no
                // filter; the chosen second language is also stored on the item as its preferred
                // language 2.
                if (cbFilterLang2.SelectedIndex == 0)
                {
                    lang2 = null;
                    item.PreferedLanguage2Short = null;
                }
                else
                {
                    lang2 = (string)cbFilterLang2.SelectedValue;
                    item.PreferedLanguage2Short = (string)cbFilterLang2.SelectedValue;
                }
                if (SuitsForFilters(item, cbFilterLang1))
                {
                    // The language chosen in the second combo is left out of the first combo's
                    // choices, so the same language can't be picked twice; the second combo gets
                    // the same treatment below with the first language.
                    AddToDictIfNotContained(item.GlobalInfo.Languages, lang2, l1list);
                }

                string lang1;
                if (cbFilterLang1.SelectedIndex == 0)
                {
                    lang1 = null;
                    item.PreferedLanguage1Short = null;
                }
                else
                {
                    lang1 = (string)cbFilterLang1.SelectedValue;
                    item.PreferedLanguage1Short = (string)cbFilterLang1.SelectedValue;
                }
                if (SuitsForFilters(item, cbFilterLang2))
                {
                    AddToDictIfNotContained(item.GlobalInfo.Languages, lang1, l2list);
                }

                if (SuitsForFilters(item, cbFilterClient))
                {
                    AddToDictIfNotContained(item.Client, clientList);
                }

                if (SuitsForFilters(item, cbFilterProject))
                {
                    AddToDictIfNotContained(item.Project, projectList);
                }
            }
            SortableBindingList<NameValueItem> l1displaySource = ConvertDictToList(l1list, true);
            SortableBindingList<NameValueItem> l2displaySource = ConvertDictToList(l2list, true);
            SortableBindingList<NameValueItem> clientDisplaySource = ConvertDictToList(clientList, false);
            SortableBindingList<NameValueItem> projectDisplaySource = ConvertDictToList(projectList, false);

            // The grid is focused and rebound to the filtered list, then sorted with the saved
            // column and direction.
            dgvTBs.Select();
            tBInfoGUIBindingSource.DataSource = tmp;
            dgvTBs.Sort(sortCol, sortDir);

            int index;

            if (dgvTBs.Rows.Count > 0)
            {
                // Clamps the saved selection to the last row. Example: selRowIndex 5 with only 3
                // filtered rows selects row 2.
                index = (selRowIndex > dgvTBs.Rows.Count - 1) ? dgvTBs.Rows.Count - 1 : selRowIndex;
                dgvTBs.Rows[index].Selected = true;
            }

            // The combos are rebound after the grid, from the lists gathered in the loop above.
            ChangeDataSource(cbFilterLang1, l1displaySource);
            ChangeDataSource(cbFilterLang2, l2displaySource);
            ChangeDataSource(cbFilterClient, clientDisplaySource);
            ChangeDataSource(cbFilterProject, projectDisplaySource);

            // Language 2 can only be filtered once language 1 is; resetting it to index 0 raises
            // its SelectedIndexChanged when the index actually changes, which runs RefreshView
            // again.
            if (cbFilterLang1.SelectedIndex == 0)
            {
                cbFilterLang2.Enabled = false;
                cbFilterLang2.SelectedIndex = 0;
            }
            else
            {
                cbFilterLang2.Enabled = true;
            }
            
            // Link states follow whichever row ended up selected after rebinding.
            setLinkStatuses();
        }

        /// <summary>
        /// Swaps the items behind a combo's BindingSource and tries to restore the previous
        /// selection by value, with suspendViewRefresh set so that the selection events raised here
        /// don't call RefreshView.
        /// </summary>
        private void ChangeDataSource(ComboBox combo, SortableBindingList<NameValueItem> displaySource)
        {
            suspendViewRefresh = true;
            string selectedL1 = (string)combo.SelectedValue;
            if ( combo.DataSource != null )
                ((BindingSource)combo.DataSource).DataSource = displaySource;
            // A null previous value means nothing was selected, so the selection from the
            // rebinding is left as it is.
            if (selectedL1 != null)
            {
                combo.SelectedValue = selectedL1;
            }
            suspendViewRefresh = false;
        }

        /// <summary>
        /// A combo filters only when it has a real choice: index 0 (the dash entry) and -1 (no
        /// selection) both mean no filter. The combo passed as cbException is ignored, which lets
        /// RefreshView work out what that combo could offer.
        /// </summary>
        private bool SuitsForFilters(TBInfoGUI tbInfo, ComboBox cbException)
        {
            if (cbException != this.cbFilterLang1 && cbFilterLang1.SelectedIndex != 0 && this.cbFilterLang1.SelectedIndex != -1)
            {
                if (!tbInfo.ContainsLanguage((string)cbFilterLang1.SelectedValue))
                {
                    return false;
                }
            }
            if (cbException != this.cbFilterLang2 && cbFilterLang2.SelectedIndex != 0 && this.cbFilterLang2.SelectedIndex != -1)
            {
                if (!tbInfo.ContainsLanguage((string)cbFilterLang2.SelectedValue))
                {
                    return false;
                }
            }

            if (cbException != this.cbFilterClient && cbFilterClient.SelectedIndex != 0 && this.cbFilterClient.SelectedIndex != -1)
            {
                // Client and project are compared as exact strings against the combo's value.
                if ((string)cbFilterClient.SelectedValue != tbInfo.Client)
                {
                    return false;
                }
            }

            if (cbException != this.cbFilterProject && cbFilterProject.SelectedIndex != 0 && this.cbFilterProject.SelectedIndex != -1)
            {
                if ((string)cbFilterProject.SelectedValue != tbInfo.Project)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Keys are all that matter here; values are always null, so the dictionary acts as a set
        /// of distinct names.
        /// </summary>
        private void AddToDictIfNotContained(string item, Dictionary<string, string> dict)
        {
            if (!dict.ContainsKey(item))
            {
                dict.Add(item, null);
            }
        }

        /// <summary>
        /// Adds each language of a term base once, leaving out omitLang; a null omitLang leaves
        /// nothing out.
        /// </summary>
        private void AddToDictIfNotContained(StringCollection items, string omitLang, Dictionary<string, string> dict)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != omitLang && !dict.ContainsKey(items[i]))
                {
                    dict.Add(items[i], null);
                }
            }
        }

        /// <summary>
        /// Builds a combo's item list: a leading "---------" entry for "no filter", then one entry
        /// per key with the key as its value.
        /// </summary>
        private SortableBindingList<NameValueItem> ConvertDictToList(Dictionary<string, string> dict, bool convertToLongLangNames)
        {
            SortableBindingList<NameValueItem> ret = new SortableBindingList<NameValueItem>();

            ret.Add(new NameValueItem("---------"));
            string processedName;
            foreach (string item in dict.Keys)
            {
                // An empty client or project is shown as a localized placeholder in angle
                // brackets, while the item's value stays the empty string so filtering still
                // matches it.
                if (item == "")
                {
                    processedName = String.Format("<{0}>", RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Server.ServerAdministratorForm.EmptyClientOrProject"));
                }
                else if (convertToLongLangNames)
                {
                    // Language keys are shown by their long name, but the key stays the value so
                    // filters compare the short form.
                    processedName = (new Language(item)).LongName;
                }
                else
                {
                    processedName = item;
                }

                ret.Add(new NameValueItem(processedName, item));
            }

            return ret;
        }

        protected override bool onApply()
        {
            bool error = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The whole project info collection is sent, so every publish or unpublish in
                // memory is committed together: the term bases with a project info are published,
                // the others unpublished.
                serverTBManager.PublishTBs(projectInfos.Cast<TBProjectInfo>().Select(info => info.GlobalInfo.Guid).ToArray());
                // Every term base without a project info is sent for unpublishing, looked up by
                // its Guid.
                serverTBManager.UnpublishTBs(globalInfos.Cast<TBGlobalInfo>().Where(info => projectInfos.FindTBProjectInfos(info.Guid).Count == 0).Select(info => info.Guid).ToArray());
            }
            catch (ExclusionException)
            {
                MessageBox.Show(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Server.TB.Publish.AlreadyOpen"), AppDefines.AppName);
                error = true;
            }
            catch (Exception e)
            {
                ExceptionHandler.Instance.Process(e);
                error = true;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

            // On failure, the data and view are reloaded from the server so the grid again shows
            // the server's publish state instead of the in-memory changes that failed.
            if (error)
            {
                RefreshData();
                RefreshView();
            }

            return !error;
        }

        private void dgvTBs_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the checkbox column is handled. Unchecking (unpublishing) asks for confirmation
            // first, while checking is applied directly.
            if (e.ColumnIndex == 0) //checkbox
            {
                DataGridViewCheckBoxCell cb = (DataGridViewCheckBoxCell)dgvTBs.Rows[e.RowIndex].Cells[0];
                bool oldVal = ((bool)cb.Value);
                if (oldVal)
                {
                    TBInfoGUI tbInfo = (TBInfoGUI)dgvTBs.Rows[e.RowIndex].DataBoundItem;
                    String messageToDisplay;
                    bool isImportant = false;
                    // The message depends on use: for servers from 2.4.17 on, use in an archive
                    // server project gets a warning icon; otherwise use in any server project or
                    // no use gets a question.
                    if (RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 4, 17), ServerURL) &&
                        serverProjectManager.IsTBUsedInArchiveServerProject(tbInfo.GlobalInfo.Guid))
                    {
                        messageToDisplay = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TMTB.Unregister.ProblemsAssignedArchiveProject");
                        isImportant = true;
                    }
                    else if (serverProjectManager.IsTBUsedInServerProject(tbInfo.GlobalInfo.Guid))
                    {
                        messageToDisplay = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TMTB.Unregister.ProblemsAssigned");
                    }
                    else
                    {
                        messageToDisplay = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TMTB.Unregister.Assigned");
                    }

                    if (DialogResult.Yes != MessageBox.Show(messageToDisplay
                                                          , AppDefines.AppName, MessageBoxButtons.YesNo,
                                                          isImportant ? MessageBoxIcon.Warning : MessageBoxIcon.Question))
                    {
                        // On No, RefreshEdit discards the pending checkbox edit and the cell value
                        // isn't changed, so CellValueChanged doesn't fire.
                        dgvTBs.RefreshEdit();
                        return;
                    }
                }
                // Setting the value raises CellValueChanged, which then publishes or unpublishes
                // the row.
                cb.Value = !oldVal;
            }
        }

        /// <summary>
        /// published<->unpublished change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvTBs_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Row -1 is the header row, which has no bound item.
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                TBInfoGUI tbInfo = (TBInfoGUI)dgvTBs.Rows[e.RowIndex].DataBoundItem;
                if (tbInfo.Published)
                {
                    PublishTB(tbInfo);
                }
                else
                {
                    UnpublishTB(tbInfo);
                }
            }
        }

        /// <summary>
        /// Creates a new projectInfo baased on the given globalInfo
        /// and adds it to the ProjectInfoCollection
        /// </summary>
        /// <param name="tbInfo"></param>
        private void PublishTB(TBInfoGUI tbInfo)
        {
            // Published term bases get empty client and project, the same as those loaded in
            // RefreshData.
            string client = "";
            string project = "";
            // A moderated term base isn't published unless the server auth code for 4200 is 1; the
            // user gets the localized message and nothing is added.
            if (tbInfo.GlobalInfo.IsModerated && AuthCodeHandler.GetServerAuthCode(4200, ServerURL) != 1)
            {
                string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.NoModeratedTBLicence.Text");
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.NoModeratedTBLicence.Caption");
                MessageBox.Show(msg, caption);
                return;
            }
            // offline availability licence is optional
            if (AuthCodeHandler.GetServerAuthCode(4400, ServerURL) != 1)
            {
                tbInfo.GlobalInfo.AvailableOffline = false;
            }
            TBProjectInfo newProjectInfo = TBProjectInfo.CreateNewBasedOnGlobalInfo(client, project, tbInfo.GlobalInfo, null);

            // The page is marked changed and Apply is called at once, then the link states are
            // updated for the new publish state.
            projectInfos.Add(newProjectInfo);
            setChanged();
            Apply();
            setLinkStatuses();
        }

        /// <summary>
        /// Removes the corresponding projectinfo from the ProjectInfoCollection
        /// </summary>
        /// <param name="tbInfo"></param>
        private void UnpublishTB(TBInfoGUI tbInfo)
        {
            // Looks up the term base's project info by Guid and type and removes the first match.
            TBProjectInfo pInfo = projectInfos.FindTBProjectInfos(tbInfo.GlobalInfo.Guid, tbInfo.GlobalInfo.Type).FirstOrDefault();
            projectInfos.Remove(pInfo);
            setChanged();
            Apply();
            setLinkStatuses();
        }

        private void dgvTBs_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // Header cells (row -1) have no bound item, so they get no tooltip.
            if (e.RowIndex > -1)
            {
                TBInfoGUI tbInfo = (TBInfoGUI)dgvTBs.Rows[e.RowIndex].DataBoundItem;
                e.ToolTipText = CreateTooltipText(tbInfo);
            }
        }

        private string CreateTooltipText(TBInfoGUI tbInfo)
        {
            return new TBListGlobalInfo(tbInfo.GlobalInfo).ToString();
        }

        private void dgvTBs_CurrentCellChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Changes the linklables available commands corresponding to the current selected row.
        /// </summary>
        private void setLinkStatuses()
        {
            // With no selected row, the links keep whatever state they had.
            if (dgvTBs.SelectedRows.Count > 0)
            {
                TBInfoGUI tbInfo = (TBInfoGUI)dgvTBs.SelectedRows[0].DataBoundItem;
                bool isPublished = tbInfo.Published;
                TBGlobalInfo.StatusEnum tbStatus = tbInfo.GlobalInfo.Status;

                // Export, import, offline access and permissions need a published term base;
                // delete also needs server version 2.4.0 or later and a term base still registered
                // on the server.
                lblOfflineAccess.Enabled = isPublished;
                lblExport.Enabled = isPublished;
                lblDelete.Enabled = isPublished && serverVersionAllowsDelete && (tbStatus != TBGlobalInfo.StatusEnum.NoLongerRegisteredOnServer);
                lblImport.Enabled = isPublished;
                llSetPermissions.Enabled = isPublished;
                // Properties don't depend on publishing, only on server version 3.0.25 or later
                // and registration.
                lblProperties.Enabled = serverVersionAllowsProperties && (tbStatus != TBGlobalInfo.StatusEnum.NoLongerRegisteredOnServer);
            }
        }
        #endregion

        #region LinkButtons

        /// <summary>
        /// All four filter combos share this handler; -1 comes up while a combo's list is being
        /// replaced, and that isn't a real choice.
        /// </summary>
        private void cbFilterClient_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((ComboBox)sender).SelectedIndex != -1)
            {
                RefreshView();
            }
        }

        private void llSetPermissions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TBGlobalInfo global = GetSelectedGlobalInfo();
            if (global != null)
            {
                // Opens the shared permission dialog for this one term base, keyed by its Guid
                // with its name.
                PermissionForm dlg = new PermissionForm(ServerURL, new Dictionary<Guid, string> { { global.Guid, global.Name } }, PCREnum.Termbase, true);
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Returns the global info of the first selected row, or null when no row is selected.
        /// </summary>
        private TBGlobalInfo GetSelectedGlobalInfo()
        {
            if (dgvTBs.SelectedRows.Count > 0)
            {
                return ((TBInfoGUI)dgvTBs.SelectedRows[0].DataBoundItem).GlobalInfo;
            }
            else
            {
                return null;
            }
        }
        private void lblExport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TBGlobalInfo global = GetSelectedGlobalInfo();
            if (global == null)
            {
                string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Text");
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Caption");
                MessageBox.Show(msg, caption);
                return;
            }

            // Export runs on the selected term base with saForm as owner.
            TBExporter.ExportTB(this.saForm, global, null, false);
        }

        private void lblImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TBGlobalInfo global = GetSelectedGlobalInfo();
            if (global == null)
            {
                string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Text");
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Caption");
                MessageBox.Show(msg, caption);
                return;
            }

            // After import the whole page is reloaded, since the import may change what the server
            // reports.
            TBImporter.Import(saForm, global);

            RefreshData();
            RefreshView();
        }

        #endregion

        #region methods

        private void lblCreateAddNew_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            createAndAddNew();
        }

        private void createAndAddNew()
        {
            // Starts from a blank remote term base on this server with a fresh Guid, which the
            // create dialog fills in.
            TBGlobalInfo globalInfo = new TBGlobalInfo(ResourceType.Remote, "", "", ServerURL, "", "", "", "", "", "", false, false, true, false);
            globalInfo.TBType = TBType.Remote;
            globalInfo.Guid = Guid.NewGuid();
            TBCreateForm dlg = new TBCreateForm();
            dlg.LocalMode = false;
            // The dialog calls handleCommit to create the term base on the server; the 4200 auth
            // code decides the dialog's second flag.
            dlg.HandleCommit += new TBCreateForm.CommitDelegate(handleCommit);
            dlg.ShowDialog(false ,AuthCodeHandler.GetServerAuthCode(4200, ServerURL) == 1, globalInfo, LanguageData.Languages, null);

            // onInit reloads version flags and data so a newly created term base appears.
            onInit();
        }

        /// <summary>
        /// Returns true when the server created the term base and false when it threw, after the
        /// error has been reported.
        /// </summary>
        private bool handleCommit(TBCreateForm dlg)
        {
            string caption;

            try
            {
                // Servers older than 2.1.0 get term base version 2.
                if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 1, 0), ServerURL))
                {
                    dlg.Info.Version = 2;
                }

                serverTBManager.CreateAndAddNew(new TBCreateServerInfo(dlg.Info, null, null, null));
            }
            catch (Exception e)
            {
                caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.ErrorCreatingTBOnServer.Text");
                ExceptionHandler.Instance.WrapAndProcess(e, caption);

                // Only a name clash highlights the name field; other errors are just reported.
                if (e is ResouceAlreadyExistsException) //we want to highlight only if the resource already exists! There are more reasons why an exception might be thrown here than the resource exists.
                    dlg.HighlightName();
                return false;
            }
            return true;
        }


        private void lblOfflineAccess_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TBGlobalInfo globalInfo = GetSelectedGlobalInfo();
            if (globalInfo == null) { return; }

            // The dialog's second flag is true when the term base is offline now but auth code
            // 4400 isn't 1.
            OfflineAvailabilityForm dlg = new OfflineAvailabilityForm(false, (globalInfo.AvailableOffline && AuthCodeHandler.GetServerAuthCode(4400, ServerURL) != 1));
            dlg.AvailableOffline = globalInfo.AvailableOffline;
            if (dlg.ShowDialog() != DialogResult.OK) { return; }
            // Cancelling, or confirming without a change, sends nothing to the server.
            if (globalInfo.AvailableOffline == dlg.AvailableOffline) { return; }

            // Turning offline access on needs auth code 4400 equal to 1; turning it off is always
            // sent.
            if (dlg.AvailableOffline && AuthCodeHandler.GetServerAuthCode(4400, ServerURL) != 1)
            {
                string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.SetOfflineModeError.Text");
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.SetOfflineModeError.Caption");
                MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            serverTBManager.EnableOfflineMode(globalInfo.Guid, dlg.AvailableOffline);

            // Only the full list is reloaded, and the merged list is bound to the grid directly
            // rather than through RefreshView, so filters and sort aren't reapplied here.
            globalInfos = listServerTBs(false);
            mergedList = GetMergedList();
            tBInfoGUIBindingSource.DataSource = mergedList;
        }

        private void lblDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TBGlobalInfo globalInfo = GetSelectedGlobalInfo();
            if (globalInfo != null)
            {
                String messageToDisplay;
                bool isImportant = false;
                if (RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 4, 17), ServerURL) &&
                    serverProjectManager.IsTBUsedInArchiveServerProject(globalInfo.Guid))
                {
                    messageToDisplay = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Server.ServerAdministratorForm.DeleteTB.TextAssignedToArchiveProject");
                    isImportant = true;
                }
                else if (serverProjectManager.IsTBUsedInServerProject(globalInfo.Guid))
                {
                    messageToDisplay = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Server.ServerAdministratorForm.DeleteTB.TextAssignedToProject");
                }
                else
                {

                    messageToDisplay = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Server.ServerAdministratorForm.DeleteTMTB.Text");
                }
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Server.ServerAdministratorForm.DeleteTMTB.Caption");
                // The message is formatted with the name and directory, and No is the default
                // button, so pressing Enter doesn't delete.
                if (DialogResult.Yes == MessageBox.Show(string.Format(messageToDisplay, globalInfo.Name, globalInfo.Directory), caption,
                                                        MessageBoxButtons.YesNo,
                                                        isImportant ? MessageBoxIcon.Warning : MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    serverTBManager.DeleteTB(globalInfo.Guid);
                }
            }

            // Runs even when nothing was selected or the user chose No, reloading the whole page.
            onInit();
        }

        #endregion

        private void dgvTBs_SelectionChanged(object sender, EventArgs e)
        {
            setLinkStatuses();
        }

        private void lblProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // get selected term base info
                TBGlobalInfo globalInfo = GetSelectedGlobalInfo();
                // From server 3.2.10 on, the info is fetched fresh from the server; a null result
                // means the term base is gone and shows the not-available warning.
                if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 10), SAController.ServerAddress))
                {
                    globalInfo = globalInfo == null ? null : TBFunctions.GetInfo(SAController.ServerAddress, globalInfo.Guid);
                }
                if (globalInfo == null)
                {
                    MessageBox.Show(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TermBase.NotAvailableOnServer"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                TBCreateForm dlgProps = new TBCreateForm();
                // Servers from 3.2.0 on allow editing: on OK the edited info is sent, and the page
                // reloads whether or not the update succeeded; older servers only get a read-only
                // view.
                if (serverVersionAllowsPropertiesUpdate)
                {
                    if (dlgProps.ShowDialog(true, AuthCodeHandler.GetServerAuthCode(4200, ServerURL) == 1, globalInfo, LanguageData.Languages, null) == DialogResult.OK)
                    {
                        // something changed -> save
                        try
                        {
                            serverTBManager.UpdateProperties(globalInfo);
                        }
                        catch (ExclusionException)
                        {
                            string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TBProperties.ExclusionError");
                            string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TBProperties.Caption");
                            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        catch (Exception ex)
                        {
                            string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Termbase.ErrorUpdatingTB.Text");
                            ExceptionHandler.Instance.WrapAndProcess(ex, caption);
                        }
                        finally
                        {
                            RefreshData();
                            RefreshView();
                        }
                    }
                }
                else
                {
                    dlgProps.ShowDialogReadonly(globalInfo, LanguageData.Languages, null);
                }
            }
            catch (Exception ex)
            {
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Common.OperationFailed");
                ExceptionHandler.Instance.WrapAndProcess(ex, caption, false);
            }
        }
    }
}
