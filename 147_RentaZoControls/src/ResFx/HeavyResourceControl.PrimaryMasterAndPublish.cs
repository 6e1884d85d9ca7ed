/*
 * Handles the resource grid's actions for making a project resource primary or master,
 * unregistering it, synchronizing or creating offline copies, and publishing or unpublishing it.
 * It also exposes the grid's selection and display settings. cyclePrimaryAndMaster reads
 * CurrentRecord and dispatches to handlePrimary or handleMaster, which call SetAsPrimary or
 * SetAsMaster. Local projects are changed through ResourceProjectManager. Server projects are
 * changed through serverProjectResourceCollection, followed by FireProjectSettingsChanged. Every
 * successful primary or master change ends with InitList(false), and several virtual hooks throw
 * until a derived class overrides them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Common.Remoting;
using RentaZo.Common;
using RentaZo.Common.Telemetry;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using RentaZo.Muse.Common;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.Activator.Common;
using Bridarix.Utils.Application;
using RentaZo.Controls.Application;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using Bridarix.Utils;
using RentaZo.Controls;
using Language = RentaZo.Languages.Language;
using ExceptionHandler = Bridarix.Utils.Application.ExceptionHandler;

namespace RentaZo.Controls.ResFx
{
    public partial class HeavyResourceControl : ResourceCenterPageBase
    {
        /// <summary>
        /// Applies to TMs only. It asks the server collection for another resource in the given
        /// language, other than the original and outside the excluded guids, and marks that
        /// resource as master. The permission check uses the original's server URL with the
        /// candidate's guid. The check runs before IsMaster is set, so an override that throws
        /// leaves the flag unchanged.
        /// </summary>
        private void setFirstSimilarResourceToMasterForServerManagement(string language, GlobalInfo original, IList<Guid> resCannotSetAsMaster)
        {
            if (myResourceType != HeavyResourceTypes.TM) return;

            HeavyResourceInfo infoForMasterInSameLanguage = serverProjectResourceCollection.GetOtherResourceInLanguage(language, original.Guid, resCannotSetAsMaster);
            // The candidate is tested against the exclusion list again here, even though the same
            // list was passed to the lookup, so an excluded guid is never made master.
            if (infoForMasterInSameLanguage != null && (!resCannotSetAsMaster.Contains(infoForMasterInSameLanguage.Guid)))
            {
                if (myResourceType == HeavyResourceTypes.TM)
                {
                    checkSetPirmaryOrMasterPermission(original.Url, infoForMasterInSameLanguage.Guid);
                }
                infoForMasterInSameLanguage.IsMaster = true;
            }
        }

        /// <summary>
        /// Encodes the selected record as a two-bit state and moves it one step. Primary adds 1 and
        /// master adds 2. Neither gives 0 and goes to primary. Primary only gives 1 and goes to
        /// master. Master only gives 2 and goes to primary. Both gives 3, which matches no case, so
        /// nothing happens. Resource types other than TM always go to handlePrimary.
        /// </summary>
        protected void cyclePrimaryAndMaster()
        {
            DisplayedRecordBaseTMTB selectedRecord = CurrentRecord;

            // Both handlers dereference CurrentRecord without checking it, so this guard is what
            // protects them when no row is current.
            if (selectedRecord == null) return;

            if (myResourceType == HeavyResourceTypes.TM)
            {
                int state = 0;
                if (selectedRecord.IsPrimary) state++;
                if (selectedRecord.IsMaster) state += 2;

                switch (state)
                {
                    case 0:
                        handlePrimary();
                        break;
                    case 1:
                        handleMaster();
                        break;
                    case 2:
                        handlePrimary();
                        break;
                }
            }
            else
            {
                handlePrimary();
            }
        }

        /// <summary>
        /// Requires a non-null CurrentRecord, as checked by cyclePrimaryAndMaster. It acts only on
        /// records already added to the project that are not yet master; otherwise it does nothing.
        /// </summary>
        protected virtual void handleMaster()
        {
            DisplayedRecordBaseTMTB selectedItem = CurrentRecord;
            if (selectedItem.PartOfProject == ProjectState.Added && !selectedItem.IsMaster)
            { SetAsMaster(selectedItem.GetInfo()); }
        }

        protected virtual void handlePrimary()
        {
            //NOTE: It is not allowed to set a primary resource explicitly if we have 2 or more primary resources (inline with the logic in Heavy Resource Selector),
            //So there's nothing the user could do to switch to another primary resource.
            bool cannotSetPrimary = myResourceType == HeavyResourceTypes.TB
                                    && primaryResourcesCount > 1
                                    && activeProjectInfos != null
                                    && activeProjectInfos.IsMultilingual
                                    && activeProjectInfos.AllLanguagesMode;
            if (cannotSetPrimary)
                return;

            // Same precondition as handleMaster. Only project members with state Added that are
            // not already primary are passed on.
            DisplayedRecordBaseTMTB selectedItem = CurrentRecord;
            if (selectedItem.PartOfProject == ProjectState.Added && !selectedItem.IsPrimary)
            { SetAsPrimary(selectedItem.GetInfo()); }
        }

        /// <summary>
        /// The base does nothing. It is called with the server URL and resource guid before each
        /// server-side primary or master change. Those callers have no catch, so an exception from
        /// an override ends the whole operation before anything is changed.
        /// </summary>
        protected virtual void checkSetPirmaryOrMasterPermission(string serverUrl, Guid resourceGuid)
        {
        }

        /// <summary>
        /// Validates the selection, then sets it as primary, either in the local project or for the
        /// matching target languages of a server project. The list is rebuilt at the end. Each
        /// failed check shows a message, or returns silently when activation is needed, and changes
        /// nothing.
        /// </summary>
        private void SetAsPrimary(GlobalInfo selectedGlobalInfo)
        {
            if (ActivationChecker.NeedsActivation(9)) // 9: edit project; 
                return;

            if (selectedGlobalInfo == null)
            {
                string mes = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Text");
                string cap = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Caption");
                MessageBox.Show(ParentForm, mes, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (myResourceType == HeavyResourceTypes.TB)
            {
                // A termbase primary is language-independent only when the project shows all
                // languages or has exactly one target. For example, targets de and fr with only de
                // shown and at most one primary give false here, so the user must confirm the
                // switch to a language-dependent primary. Cancel aborts.
                bool applyDependantPrimary = activeProjectInfos.AllLanguagesMode || (activeProjectInfos.TargetLangCodes.Count == 1);
                if (!applyDependantPrimary && primaryResourcesCount <= 1)
                {
                    string text = RentaZoResourceManager.Instance.GetString("HeavyResource.TB.ChangeToLanguageDependantPrimaryConfirm.Text");
                    string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.TB.ChangeToLanguageDependantPrimaryConfirm.Caption");
                    if (MessageBox.Show(text, caption, MessageBoxButtons.OKCancel) != DialogResult.OK)
                        return;
                }
            }
            // Eligibility is checked only after the confirmation, so a user can confirm and still
            // get the cannot-be-primary warning.
            if (!canBecomePrimaryOrMaster(selectedGlobalInfo))
            {
                string msg = RentaZoResourceManager.Instance.GetString("HeavyResource.CannotBePrimary.Text");
                string cap = RentaZoResourceManager.Instance.GetString("HeavyResource.CannotBePrimary.Caption");
                MessageBox.Show(ParentForm, msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A local project uses the current target language. In all-languages mode that value
            // is null, so a TM takes its own pair's target language instead, while other types
            // pass null on. The cast assumes the selected info is a TMGlobalInfo whenever the type
            // is TM.
            if (activeProjectInfos.IsLocal)
            {
                var tgtLang = activeProjectInfos.CurrentTargetLangCode;
                if (myResourceType == HeavyResourceTypes.TM && tgtLang == null)
                    tgtLang = ((TMGlobalInfo)selectedGlobalInfo).LangCodePair.TargetLangCode;
                ResourceProjectManager.SetPrimary(selectedGlobalInfo, tgtLang);
            }
            else
            {
                checkSetPirmaryOrMasterPermission(selectedGlobalInfo.Url, selectedGlobalInfo.Guid);

                // With no current target language, the server-side primary is applied to every
                // project target language similar to the resource's languages. For a TM this means
                // languages similar to its target. For a TB it means targets contained, by
                // similarity, in the termbase's languages. For any other type the list stays
                // empty, so nothing is set, but the settings-changed event below still fires.
                if (activeProjectInfos.CurrentTargetLangCode == null)
                {
                    var tgtLangs = new List<string>();
                    if (myResourceType == HeavyResourceTypes.TM)
                    {
                        var tmTargetLang = ((TMGlobalInfo)selectedGlobalInfo).LangCodePair.TargetLangCode;
                        tgtLangs = activeProjectInfos.TargetLangCodes.Where(l => Language.Similar(l, tmTargetLang)).ToList();
                    }
                    else if (myResourceType == HeavyResourceTypes.TB)
                    {
                        var tbLangs = ((TBGlobalInfo)selectedGlobalInfo).Languages;
                        tgtLangs = activeProjectInfos.TargetLangCodes.Where(l => Language.ContainsSimilar(tbLangs.Cast<string>(), l)).ToList();
                    }

                    foreach (var l in tgtLangs)
                        SetPrimaryResourceGuidForServerManagement(l, selectedGlobalInfo.Guid);
                }
                else
                {
                    SetPrimaryResourceGuidForServerManagement(activeProjectInfos.CurrentTargetLangCode, selectedGlobalInfo.Guid);
                }
                // Listeners are told about server-side changes only. Local changes go straight
                // through ResourceProjectManager and are not announced here.
                activeProjectInfos.FireProjectSettingsChanged(this);
            }
            InitList(false);
        }

        /// <summary>
        /// Shared by primary and master. A local project asks
        /// ResourceProjectManager.CanBecomePrimary even for the master case. A server project
        /// rejects any guid in the cannot-be-primary-or-master list.
        /// </summary>
        private bool canBecomePrimaryOrMaster(GlobalInfo selectedGlobalInfo)
        {
            if (activeProjectInfos.IsLocal)
                return ResourceProjectManager.CanBecomePrimary(selectedGlobalInfo);
            else
            {
                var resourcesCannotBeSetAsPrimary = getResourcesCannotSetAsPrimaryMaster();
                return !resourcesCannotBeSetAsPrimary.Contains(selectedGlobalInfo.Guid);
            }
        }

        /// <summary>
        /// Mirrors SetAsPrimary, except that there is no termbase confirmation and different
        /// warning texts are used. It writes master guids through
        /// serverProjectResourceCollection.SetMasterGuid.
        /// </summary>
        private void SetAsMaster(GlobalInfo selectedGlobalInfo)
        {
            if (ActivationChecker.NeedsActivation(9)) // 9: edit project; 
                return;

            if (selectedGlobalInfo == null)
            {
                string mes = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Text");
                string cap = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Caption");
                MessageBox.Show(ParentForm, mes, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!canBecomePrimaryOrMaster(selectedGlobalInfo))
            {
                string msg = RentaZoResourceManager.Instance.GetString("HeavyResource.CannotBeMaster.Text");
                string cap = RentaZoResourceManager.Instance.GetString("HeavyResource.CannotBeMaster.Caption");
                MessageBox.Show(ParentForm, msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (activeProjectInfos.IsLocal)
            {
                var tgtLang = activeProjectInfos.CurrentTargetLangCode;
                if (myResourceType == HeavyResourceTypes.TM && tgtLang == null)
                    tgtLang = ((TMGlobalInfo)selectedGlobalInfo).LangCodePair.TargetLangCode;
                ResourceProjectManager.SetMaster(selectedGlobalInfo, tgtLang);
            }
            else
            {
                checkSetPirmaryOrMasterPermission(selectedGlobalInfo.Url, selectedGlobalInfo.Guid);

                if (activeProjectInfos.CurrentTargetLangCode == null)
                {
                    // The cast to TMGlobalInfo is unconditional. Within this file SetAsMaster is
                    // reached only through handleMaster, which cyclePrimaryAndMaster calls only
                    // for TMs.
                    var tmTargetLang = ((TMGlobalInfo)selectedGlobalInfo).LangCodePair.TargetLangCode;
                    var tgtLangs = activeProjectInfos.TargetLangCodes.Where(l => Language.Similar(l, tmTargetLang));

                    foreach (var l in tgtLangs)
                    {
                        // The exclusion list is fetched again for each matching language and
                        // handed to the collection along with the new master guid.
                        serverProjectResourceCollection.SetMasterGuid(l, selectedGlobalInfo.Guid, getResourcesCannotSetAsPrimaryMaster());
                    }
                }
                else
                    serverProjectResourceCollection.SetMasterGuid(activeProjectInfos.CurrentTargetLangCode, selectedGlobalInfo.Guid, getResourcesCannotSetAsPrimaryMaster());

                activeProjectInfos.FireProjectSettingsChanged(this);
            }
            InitList(false);
        }
        /// <summary>
        /// Returns true only when the unregister call for the resource's type completes. It returns
        /// false when activation is needed, when the item is null, for local Muse resources, when
        /// the user declines, or when an exception occurs. Exceptions are reported through
        /// ExceptionHandler rather than rethrown.
        /// </summary>
        protected bool Unregister(GlobalInfo SelectedItem, bool askForConfirmation)
        {
            if (ActivationChecker.NeedsActivation(18)) // 18: delete resources; 
                return false;
            if (SelectedItem != null)
            {
                // Local Muse resources are never unregistered here and are reported as not
                // removed.
                if ((HeavyResourceTypeHelper.IsMuse(myResourceType)) && SelectedItem.Type == ResourceType.Local) return false;

                string resType = "TM";
                if (HeavyResourceTypeHelper.IsTB(myResourceType)) resType = "TB";
                else if (HeavyResourceTypeHelper.IsMuse(myResourceType)) resType = "Muse";

                #region Arrange Strings:text, caption
                string text = "";
                // Remote resources are described by URL in the confirmation. Every other type is
                // described by its directory.
                if (SelectedItem.Type == ResourceType.Remote)
                {
                    string temp = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteResourceMessageURL_Text_X, resType);
                    text = string.Format(temp, SelectedItem.Name, SelectedItem.Url);
                }
                else
                {
                    string temp = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteResourceMessageDirectory_Text_X, resType);
                    text = string.Format(temp, SelectedItem.Name, SelectedItem.Directory);
                }

                string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteResourceMessage_Caption, "AllResources");
                // When no confirmation is wanted the result is treated as Yes. Otherwise the
                // dialog defaults to No, the second button.
                DialogResult res = askForConfirmation
                    ? MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                    : DialogResult.Yes;
                #endregion

                if ((!askForConfirmation) || res == DialogResult.Yes)
                {
                    // The next row is made active only once the operation is confirmed.
                    MakeNextItemActiveAfterOperation();
                    try
                    {
                        switch (SelectedItem.Type)
                        {
                            case ResourceType.Local:
                                myResourceGlobalManager.UnregisterLocal(SelectedItem.Guid, false);
                                break;

                            // A writable offline copy is synchronized before it is unregistered.
                            // Read-only copies skip synchronizing and are unregistered directly.
                            case ResourceType.SynchronizedOffline:
                                if (!(SelectedItem.ReadOnly))
                                    myResourceGlobalManager.SynchronizeOffline(FindForm(), SelectedItem.Guid);
                                myResourceGlobalManager.UnregisterOffline(FindForm(), SelectedItem.Guid, false);
                                break;

                            case ResourceType.Remote:
                                myResourceGlobalManager.UnregisterRemote(SelectedItem.Guid);
                                break;

                            // An unrecognized type asserts in debug builds and then throws. The
                            // catch below reports it, and the method returns false.
                            default:
                                System.Diagnostics.Debug.Assert(false, "Unknown Resource Type");
                                throw new Exception("Unknown Resource Type");
                        }

                        return true;
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.Instance.ProcessExceptionWithResId(e, "Common.OperationFailed", false);
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Synchronizes a selected offline copy, or replaces a selected remote resource with a new
        /// offline copy. Local selections only get an informational message. Any exception,
        /// including one from the registration hook, is caught and reported.
        /// </summary>
        protected void handleSynchOffline()
        {
            if (ActivationChecker.NeedsActivation(94)) // 94: TM, TB: transfer resource
                return;

            try
            {
                GlobalInfo selRes = CurrentRecord.GetInfo();
                if (selRes == null || selRes.Type == ResourceType.Local)
                {
                    string msg = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.SelectOffline.Text");
                    string cap = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.SelectOffline.Caption");
                    MessageBox.Show(ParentForm, msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (selRes.Type == ResourceType.SynchronizedOffline)
                {
                    // Syncing a read-only copy needs the user's consent. Answering No aborts
                    // before anything is changed.
                    if (selRes.ReadOnly)
                    {
                        String text1 = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.SyncOffline.MakeWriteable.Text");
                        String caption1 = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.SyncOffline.MakeWriteable.Caption");
                        DialogResult dr = MessageBox.Show(ParentForm, text1, caption1, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.No)
                            return;
                    }
                    // ReadOnly is cleared only for the duration of the sync. The finally block
                    // restores the previous value even if synchronizing throws.
                    bool ro = selRes.ReadOnly;
                    try
                    {
                        selRes.ReadOnly = false;
                        myResourceGlobalManager.SynchronizeOffline(FindForm(), selRes.Guid);
                    }
                    finally
                    {
                        selRes.ReadOnly = ro;
                    }
                }
                else if (selRes.Type == ResourceType.Remote)
                {
                    // A remote resource that is not marked as available offline cannot be copied,
                    // so the user is warned and nothing happens.
                    if (!selRes.AvailableOffline)
                    {
                        string text2 = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.CannotCreateOffline.Text");
                        string caption2 = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.CannotCreateOffline.Caption");
                        MessageBox.Show(ParentForm, text2, caption2, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    string text = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ReplaceWithOffline.Text");
                    string caption = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ReplaceWithOffline.Caption");
                    var result = MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result != DialogResult.Yes)
                    {
                        return;
                    }

                    // The base RegisterOffline throws, so this branch works only in a derived
                    // class that overrides it.
                    RegisterOffline(selRes);

                    // In a local project that uses the remote resource, the project's reference
                    // moves to the new offline copy. Primary and master status for the current
                    // target language are recorded first, then the remote record is removed from
                    // the project.
                    if (activeProjectInfos != null && activeProjectInfos.IsLocal && IsResourcePartOfCurrentProject(selRes))
                    {
                        string tgtLang = (activeProjectInfos.CurrentTargetLangCode);
                        var oldPrimaryInfo = ResourceProjectManager.GetPrimaryInfo(tgtLang);
                        bool remoteResWasPrimary = oldPrimaryInfo != null && oldPrimaryInfo.Guid == selRes.Guid;
                        var oldMasterInfo = ResourceProjectManager.GetMasterInfo(tgtLang);
                        bool remoteResWasMaster = oldMasterInfo != null && oldMasterInfo.Guid == selRes.Guid;

                        removeFromProject(CurrentRecord == null ? null : new[] { CurrentRecord });
                        // The offline copy is found by its OriginalGuid pointing at the remote
                        // resource. Only the first match is added and given back its master and
                        // primary roles, with master set before primary.
                        foreach (GlobalInfo item in myResourceGlobalManager.GetGlobalList())
                        {
                            if (item.Type == ResourceType.SynchronizedOffline && item.OriginalGuid == selRes.Guid)
                            {
                                AddToProject(item, false);
                                if (remoteResWasMaster)
                                    ResourceProjectManager.SetMaster(item, tgtLang);
                                if (remoteResWasPrimary)
                                    ResourceProjectManager.SetPrimary(item, tgtLang);
                                break;
                            }
                        }
                    }

                    // The refresh and full list reload happen only in the remote branch. Syncing
                    // an existing offline copy does not rebuild the list.
                    GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Muse, myPreferredGuid, ServerURL);
                    InitList(true);
                }
            }
            catch (Exception x)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(x, "Common.OperationFailed", false);
            }
        }

        /// <summary>
        /// handlePublish and handleUnpublish do the same thing. handlePublishUnpublish decides the
        /// direction from the record's current PubState.
        /// </summary>
        protected void handlePublish()
        {
            if (CurrentRecord != null)
                handlePublishUnpublish(CurrentRecord);
        }
 
        protected void handleUnpublish()
        {
            if (CurrentRecord != null)
                handlePublishUnpublish(CurrentRecord);
        }

        /// <summary>
        /// Acts only on records from the server this control shows. Published records are
        /// unpublished after confirmation, and not-published records are published without asking.
        /// Any other publish state is ignored.
        /// </summary>
        protected virtual void handlePublishUnpublish(DisplayedRecordBaseTMTB rec)
        {
            if (rec.PathURL == ServerURL)
            {
                GlobalInfo info = rec.GetInfo();

                if (rec.PubState == PublishState.Published)
                {
                    DialogResult dr;
                    string text;
                    bool isWarningMessage = false;

                    // The warning picks its text by precedence. Use in an archive server project
                    // is checked first, and only on servers at least at the version given here,
                    // and it gets the warning icon. Use in any server project comes next, and an
                    // unused resource gets the plain text.
                    if (((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(new RentaZoVersion(2, 4, 17), ServerURL)
                            && serverManager.IsUsedInArchiveServerProject(info.Guid))
                    {
                        text = ResourceUI.GetMessageRT(ResourceUI.Msgs.UnpublishFromArchiveResource_Text, "AllResources");
                        isWarningMessage = true;
                    }
                    else if (serverManager.IsUsedInServerProject(info.Guid))
                    {
                        text = ResourceUI.GetMessageRT(ResourceUI.Msgs.UnpublishUsedResource_Text, "AllResources");
                    }
                    else
                    {
                        text = ResourceUI.GetMessageRT(ResourceUI.Msgs.UnpublishResource_Text, "AllResources");
                    }
                    text = string.Format(text, info.Name);

                    string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.UnpublishResource_Caption, "AllResources");
                    dr = MessageBox.Show(ParentForm, text, AppDefines.AppName, MessageBoxButtons.YesNo, isWarningMessage ? MessageBoxIcon.Warning : MessageBoxIcon.Question);

                    if (dr == DialogResult.Yes)
                    {
                        if (UnpublishResource(info))
                        {
                            // After a successful unpublish, a pinned record is unregistered
                            // without asking again, because the user already confirmed. Marking it
                            // unpinned afterwards keeps the row in the list as a not-published
                            // entry.
                            if (rec.Pinned == PinState.Pinned)
                            {
                                Unregister(rec.GetInfo(), false);
                                rec.Pinned = PinState.Unpinned;
                            }
                            // After the state change, the binding source is refreshed without
                            // metadata changes so the grid repaints. Command states are updated,
                            // and a change event is raised for other views.
                            rec.PubState = PublishState.NotPublished;
                            bs.ResetBindings(false);
                            UpdateCommandUI();
                            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Muse, myPreferredGuid, ServerURL);
                        }
                    }
                }
                else if (rec.PubState == PublishState.NotPublished)
                {
                    // The base PublishResource throws, so publishing works only through a derived
                    // override that returns true on success.
                    if (PublishResource(info))
                    {
                        rec.PubState = PublishState.Published;
                        bs.ResetBindings(false);
                        UpdateCommandUI();
                        GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Muse, myPreferredGuid, ServerURL);
                    }
                }
            }
        }
        /// <summary>
        /// Used for every local-project primary and master read and write in this file. It must be
        /// assigned before those paths run.
        /// </summary>
        public IHeavyResourceProjectManager ResourceProjectManager { get; set; }

        /// <summary>
        /// Keeps one wrapped security manager and replaces it whenever the requested URL differs
        /// from the cached one. For example, calls for A, A, B, A create a manager three times.
        /// </summary>
        protected ISecurityManager getSecurityManager(string serverUrl)
        {

            if (securityManager == null || urlOfSecurityManager != serverUrl)
            {
                securityManager = new LocalizedSecurityManagerWrapper(RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.NonModal));
                urlOfSecurityManager = serverUrl;
            }
            return securityManager;
        }

        /// <summary>
        /// Returns null when the client URL is local. Otherwise it creates a manager lazily for TM,
        /// TB or, for any other type, the global resource manager. It is created only while the
        /// field is null.
        /// </summary>
        protected ServerHeavyResourceManager ServerManager
        {
            get
            {
                if (IsLocalClientInURL) return null;

                if (serverManager == null)
                {
                    if (myResourceType == HeavyResourceTypes.TM)
                        serverManager = new ServerHeavyResourceManager(RemotingObjectFactory.GetServerTranslationMemoryManager(ServerURL, RemotingGuiBehavior.NonModal), HeavyResourceTypes.TM, ServerURL);
                    else if (myResourceType == HeavyResourceTypes.TB)
                        serverManager = new ServerHeavyResourceManager(RemotingObjectFactory.GetServerTermbaseManager(ServerURL, RemotingGuiBehavior.NonModal), HeavyResourceTypes.TB, ServerURL);
                    else
                        serverManager = new ServerHeavyResourceManager(myResourceGlobalManager, HeavyResourceTypes.DocumentResource, ServerURL);
                    // Creating a new manager clears the cached global list and project infos, so
                    // both are fetched again through the new manager.
                    globallist = null; projectInfos = null;
                }

                return serverManager;
            }
        }

        /// <summary>
        /// Builds a new, uncached manager on every call. The remoting object is taken from the
        /// given URL, while ServerURL is passed as the manager's URL argument. Types that are not
        /// TM, TB or Muse throw InvalidOperationException.
        /// </summary>
        protected ServerHeavyResourceManager getServerManagerForUrl(string url)
        {
            if (HeavyResourceTypeHelper.IsTM(myResourceType))
                return new ServerHeavyResourceManager(RemotingObjectFactory.GetServerTranslationMemoryManager(url, RemotingGuiBehavior.NonModal), HeavyResourceTypes.TM, ServerURL);
            if (HeavyResourceTypeHelper.IsTB(myResourceType))
                return new ServerHeavyResourceManager(RemotingObjectFactory.GetServerTermbaseManager(url, RemotingGuiBehavior.NonModal), HeavyResourceTypes.TB, ServerURL);
            if (HeavyResourceTypeHelper.IsMuse(myResourceType))
                return new ServerHeavyResourceManager(myResourceGlobalManager, HeavyResourceTypes.DocumentResource, ServerURL);
            throw new InvalidOperationException();
        }

        /// <summary>
        /// A project connected to a server is looked up by its guid. Otherwise the manager's
        /// general project list is used.
        /// </summary>
        protected ProjectInfoCollection getProjectInfos()
        {
            if (ServerProjectGuid.HasValue)
                return ServerManager.GetProjectInfosForServerConnectedProject(ServerProjectGuid.Value);
            else
                return ServerManager.GetProjectInfos();
        }

        /// <summary>
        /// This hook and those below it throw until a derived class overrides them. Any path that
        /// reaches them in the base, such as RegisterOffline during offline creation, fails.
        /// </summary>
        protected virtual bool RegisterRemote(GlobalInfo info)
        {
            throw new InvalidOperationException("Derived class must implement this method.");
        }

        protected virtual bool RegisterOffline(GlobalInfo info)
        {
            throw new InvalidOperationException("Derived class must implement this method.");
        }

        /// <summary>
        /// Creates a grid record for one resource. Rank defaults to 0, and masterGuids and
        /// usedInAnyProject default to null when the caller has none.
        /// </summary>
        protected virtual DisplayedRecordBaseTMTB AddNewRecord(GlobalInfo myinfo, PublishState st, PinState pin, ProjectState projectState, List<Guid> primaryGuid, int rank = 0, List<Guid> masterGuids = null, bool? usedInAnyProject = null)
        {
            throw new InvalidOperationException("Derived class must implement this method.");
        }

        /// <summary>
        /// this method initialize the 'Languages,IsReversible' filters to generate available language filter based on the ResourceType
        /// </summary>
        /// <remarks>
        /// please provide custom implementation in the base classes
        /// </remarks>
        protected virtual void InitSpecificFilters(GlobalInfo gInfo)
        {
            throw new InvalidOperationException("Derived class must implement this method.");
        }

        /// <summary>
        /// this method matches specific filters with the ResourceType
        /// </summary>
        /// <remarks>
        /// please provide custom implementation in the base classes
        /// </remarks>
        protected virtual bool MatchesSpecificFilters(GlobalInfo gInfo, HeavyResourceGUIFilter guiFilter)
        {
            throw new InvalidOperationException("Derived class must implement this method.");
        }


        protected virtual bool PublishResource(GlobalInfo gInfo)
        {
            throw new InvalidOperationException("Derived class must implement this method.");
        }

        /// <summary>
        /// Valid only if InitList has been called at least once.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DisplayModes DisplayMode
        {
            get { return displayMode; }
            set { displayMode = value; }
        }

        public event EventHandler ListRefreshed;

        /// <summary>
        /// Valid only if InitList has been called at least once.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ProjectWizardMode { get { return displayMode == DisplayModes.NewProjectWizard; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FilterVisible
        {
            get { return filterVisible; }
            set { filterVisible = value; }
        }

        /// <summary>
        /// Collects a ResourceRef for each grid row whose record has Selected set. The last
        /// argument is always false. Each row's bound item is expected to be a
        /// DisplayedRecordBaseTMTB.
        /// </summary>
        public List<ResourceRef> SelectedRows
        {
            get
            {
                List<ResourceRef> resList = new List<ResourceRef>();

                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    DisplayedRecordBaseTMTB rec = row.DataBoundItem as DisplayedRecordBaseTMTB;

                    if (rec.Selected)
                        resList.Add(new ResourceRef(rec.GetInfo().Url, rec.GetInfo().Guid, rec.IsPrimary, rec.Name, false));
                }

                return resList;
            }
        }

        /// <summary>
        /// Selects every row whose guid and URL match a requested ref and never deselects rows. It
        /// returns the requested refs that are missing from the list of all rows. That presence
        /// test relies on ResourceRef's equality, which may compare more fields than the guid and
        /// URL used for matching.
        /// </summary>
        public List<ResourceRef> SetSelectedRows(List<ResourceRef> resList)
        {
            var notContainedRefs = new List<ResourceRef>();
            var alreadySelectedRefs = new List<ResourceRef>();

            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                DisplayedRecordBaseTMTB rec = row.DataBoundItem as DisplayedRecordBaseTMTB;
                alreadySelectedRefs.Add(new ResourceRef(rec.GetInfo().Url, rec.GetInfo().Guid, rec.IsPrimary, rec.Name, false));
            }

            foreach (ResourceRef res in resList)
            {
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    DisplayedRecordBaseTMTB rec = row.DataBoundItem as DisplayedRecordBaseTMTB;
                    if (rec.GetInfo().Guid == res.Guid && rec.GetInfo().Url == res.Url)
                    {
                        rec.Selected = true;
                    }
                }
                if (!alreadySelectedRefs.Contains(res))
                    notContainedRefs.Add(res);
            }

            return notContainedRefs;
        }

        /// <summary>
        /// Set language filter for source column
        /// </summary>
        /// <remarks>>
        /// please call this method before InitList()
        /// </remarks>

        public RentaZo.Languages.Language FilterSourceLanguage
        {
            get;
            set;
        }

        /// <summary>
        /// Set language filter for target column
        /// </summary>
        /// <remarks>
        /// please call this method before InitList()
        /// </remarks>
        public RentaZo.Languages.Language FilterTargetLanguage
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the description box height from before its last collapse. It starts at 0, so
        /// showing a box that already has height 0 before any collapse leaves it at 0.
        /// </summary>
        private int expandedDescriptionHeight;

        public bool ResourceDetailsBoxVisible
        {
            get
            {
                // The getter reports true when the description box is not collapsed. The setter
                // collapses it or restores the height it had before collapsing.
                return rtbDescription.Height != 0;
            }
            set
            {
                if (value)
                {
                    if (rtbDescription.Height == 0)
                        rtbDescription.Height = expandedDescriptionHeight;
                }
                else
                {
                    // The height is saved only when the box is actually open. Collapsing twice
                    // therefore keeps the first, real height instead of overwriting it with 0.
                    if (rtbDescription.Height != 0)
                        expandedDescriptionHeight = rtbDescription.Height;
                    rtbDescription.Height = 0;
                }
            }
        }
        public void SetHeaderText(string text)
        {
            lblHeaderText.Text = text;
        }

        /// <summary>
        /// Gathers primary resource guids for the project. TMs and TBs contribute each target
        /// language's primary in all-languages mode, or only the current language's primary.
        /// Languages without a primary are skipped, and duplicates are kept. For example, de and fr
        /// both using X give [X, X]. Other types contribute at most the single primary stored under
        /// a null language.
        /// </summary>
        protected virtual List<Guid> GetPrimaryResourceGuids()
        {
            var newPrimaryGuids = new List<Guid>();

            // Without an active project the result is an empty list rather than null, so callers
            // can iterate it directly.
            if (activeProjectInfos == null) return newPrimaryGuids;

            if (myResourceType == HeavyResourceTypes.TM || myResourceType == HeavyResourceTypes.TB)
            {
                foreach (var key in activeProjectInfos.TargetLangCodes)
                {
                    if ((activeProjectInfos.AllLanguagesMode) || (activeProjectInfos.CurrentTargetLangCode == key))
                    {
                        var primaryInfo = ResourceProjectManager.GetPrimaryInfo(key);
                        if (primaryInfo != null)
                            newPrimaryGuids.Add(primaryInfo.Guid);
                    }
                }
            }
            else
            {
                if (ResourceProjectManager.GetPrimaryInfo(null) != null)
                    newPrimaryGuids.Add(ResourceProjectManager.GetPrimaryInfo(null).Guid);
            }
            return newPrimaryGuids;
        }
    }
}
