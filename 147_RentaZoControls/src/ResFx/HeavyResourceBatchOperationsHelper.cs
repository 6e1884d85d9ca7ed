/*
 * Prepares batch deletion and export of heavy resources held as remote records keyed by GUID plus
 * a list of local records, and marks each remote record as blocked or warned before the user
 * confirms. The helper checks server-level rights, asks the server for per-resource permissions
 * and project usage, and writes the results onto the records through the collection.
 * ResourceDispatching then sorts the remote records into deletable, assigned-to-project and
 * non-deletable groups, which feed the confirmation dialogs. Every query in the collection reads
 * the error and warning state stored on the records themselves.
 * PrepareToDeleteMultipleRemoteResources must get as far as building the dialog before
 * GetRemoteRecordsForDeletion or NeedExport is used, because both throw while the delete model is
 * still null.
 */
using RentaZo.Common.ResFx;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Controls.ResFx
{
    public class HeavyResourceBatchOperationsHelper
    {
        private readonly HeavyResourceTypes resourceType;
        private readonly string serverUrl;
        /// <summary>
        /// Permission code sent when per-object permissions are listed; fixed by the constructor
        /// from the resource type.
        /// </summary>
        private readonly PCREnum pcrEnum;

        private HeavyResourceRecordInfoCollection heavyResInfoCollection;
        /// <summary>
        /// Stays null until PrepareToDeleteMultipleRemoteResources builds the dialog, and the
        /// getters below rely on that to detect a call made too early.
        /// </summary>
        private BatchDeleteHandlerModel batchDeleteModel;

        public HeavyResourceBatchOperationsHelper(HeavyResourceTypes resourceType, string serverUrl, Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords, List<HeavyResourceRecordInfo> localRecords)
        {
            this.resourceType = resourceType;
            this.serverUrl = serverUrl;
            heavyResInfoCollection = new HeavyResourceRecordInfoCollection(remoteRecords, localRecords);

            // Only these four resource types are accepted; any other value throws before the
            // helper can be used, with the parameter name given as "heavyResourceType".
            switch (resourceType)
            {
                case HeavyResourceTypes.TM:
                    pcrEnum = PCREnum.TMDelete;
                    break;
                case HeavyResourceTypes.TB:
                    pcrEnum = PCREnum.TBDelete;
                    break;
                case HeavyResourceTypes.Corpus:
                    pcrEnum = PCREnum.CorpusDelete;
                    break;
                case HeavyResourceTypes.Muse:
                    pcrEnum = PCREnum.MuseDelete;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("heavyResourceType");
            }
        }

        public bool PrepareToDeleteMultipleRemoteResources(Form ParentForm)
        {
            // Server-level batch rights are checked only when remote records exist, so a selection
            // of only local records skips this check and the message.
            if (heavyResInfoCollection.AnyRemoteRecords && !hasPermissionForBatchOperation())
            {
                noBatchDeletionPersmissionError(ParentForm);
                return false;
            }

            // At this point only records that came in without an error are asked about, so records
            // already blocked, for example on another server, are not sent to the server.
            Guid[] resourceGuidsToDelete = heavyResInfoCollection.GetDeletableRemoteRecordGuids().ToArray();
            if (resourceGuidsToDelete.Length > 0)
            {
                // Deletion grants implicit rights to TmAdmin only, while export also accepts
                // RESMgr.
                Dictionary<Guid, bool> permission = getPermissionsForResources(resourceGuidsToDelete, new Role[] { Role.TmAdmin });
                foreach (KeyValuePair<Guid, bool> item in permission)
                {
                    if (!item.Value)
                    {
                        heavyResInfoCollection.SetNoPermission(item.Key);
                    }
                }
            }

            // Runs after the permission pass, so a remote record that was just refused no longer
            // counts; the dialog is skipped only when no remote record remains and there are no
            // local records at all.
            if (!heavyResInfoCollection.GetDeletableRemoteRecords().Any() && !heavyResInfoCollection.AnyLocalRecords)
            {
                noPermissionToDeleteAnyError(ParentForm);
                return false;
            }

            // Recomputed after the permission pass, so only permitted records are checked for
            // project use; for Muse resources any such record makes the check throw.
            List<Guid> guids = heavyResInfoCollection.GetDeletableRemoteRecordGuids();
            if (guids.Count > 0)
            {
                Dictionary<Guid, bool> resourcesPermissionDict = areResourcesUsedInServerProject(guids);

                foreach (KeyValuePair<Guid, bool> item in resourcesPermissionDict)
                {
                    if (item.Value)
                    {
                        heavyResInfoCollection.SetAssignedToProject(item.Key);
                    }
                }
            }

            // Must follow both marking passes, because it sorts records by the warning and error
            // they carry at this moment.
            heavyResInfoCollection.ResourceDispatching();

            batchDeleteModel = new BatchDeleteHandlerModel(heavyResInfoCollection.DeletableResources, heavyResInfoCollection.ResourcesAssignedToOnlineProjects, heavyResInfoCollection.NonDeletableRemoteRecords);
            BatchDeleteHandlerView view = new BatchDeleteHandlerView(new BatchDeleteHandlerViewModel(batchDeleteModel));

            // ShowDialog returns a nullable bool, so a dialog closed without a result counts as
            // false.
            return view.ShowDialog() == true;
        }

        public bool PrepareToExportMultipleRemoteResources(Form ownerForm)
        {
			// The export path reuses the deletion-error filter, so a record blocked for deletion
			// at creation is also left out of export.
			Guid[] resourceGuidsToExport = heavyResInfoCollection.GetDeletableRemoteRecordGuids().ToArray();
            if (resourceGuidsToExport.Length > 0)
            {
                Dictionary<Guid, bool> permission = getPermissionsForResources(resourceGuidsToExport, new Role[] { Role.TmAdmin, Role.RESMgr });
                foreach (KeyValuePair<Guid, bool> item in permission)
                {
                    if (!item.Value)
                    {
                        heavyResInfoCollection.SetNoPermission(item.Key);
                    }
                }
            }

            // No project warnings are set in this path, so each remote record lands in either the
            // deletable or the non-deletable group.
            heavyResInfoCollection.ResourceDispatching();

            List<HeavyResourceRecordInfo> nonExportableRemoteRecords = heavyResInfoCollection.NonDeletableRemoteRecords;
            if (nonExportableRemoteRecords.Any())
            {
                CannotBeExportedErrorViewModel viewModel = new CannotBeExportedErrorViewModel(nonExportableRemoteRecords);
                CannotBeExportedErrorView view = new CannotBeExportedErrorView(viewModel);
                // When some records cannot be exported, the caller gets the result of the error
                // dialog; with none it proceeds directly.
                return WpfWindowHelper.ShowDialog(view, ownerForm);
            }
            return true;
        }

        public Dictionary<Guid, HeavyResourceRecordInfo> GetExportableRemoteRecords()
        {
            return heavyResInfoCollection.GetDeletableRemoteRecords();
        }

        /// <summary>
        /// Returns a new dictionary; the records inside are the same objects the caller passed in.
        /// </summary>
        public Dictionary<Guid, HeavyResourceRecordInfo> GetRemoteRecordsForDeletion()
        {
            if (batchDeleteModel == null)
            {
                throw new Exception("Something went wrong, window was not shown yet!");
            }

            // With DeleteAlreadyAssigned set, records that are assigned to a project are included;
            // otherwise any record with a warning is dropped as well.
            if (batchDeleteModel.DeleteAlreadyAssigned)
            {
                return heavyResInfoCollection.GetDeletableRemoteRecords();
            }
            else
            {
                return heavyResInfoCollection.GetUnassignedDeletableRecords();
            }
        }

        public bool NeedExport
        {
            get
            {
                if (batchDeleteModel == null)
                {
                    throw new Exception("Something went wrong, window was not shown yet!");
                }

                return batchDeleteModel.NeedExport;
            }
        }

        private bool hasPermissionForBatchOperation()
        {
            // Newer servers answer with a single setting; older servers fall back to checking
            // whether any group of the current user allows batch deletion.
            if (ClientSessionManager.Instance.IsServerVersionMinimum(Common.ServerMinVersions.HeavyResourceBatchDelete, serverUrl))
            {
                return ClientSessionManager.Instance.IsResourceBatchDeleteEnabled(serverUrl);
            }
            else
            {
                ServerInfo info = ClientSessionManager.Instance.GetServerInfo(serverUrl);
                // Missing server info is treated as no permission rather than an error.
                if (info == null)
                {
                    return false;
                }

                var securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ClientApp);
                GroupInfoCollection groups = securityManager.ListGroupsOfUser(new Sid(info.UserSid), null);

                return groups.Any(g => g.CanBatchDeleteResources);
            }
        }

        private void noBatchDeletionPersmissionError(Form ParentForm)
        {
            string messageTitle = ResourceUI.GetMessageRT(ResourceUI.Msgs.strMessageTitleConfirmation, HeavyResourceTypeHelper.GetResourceTypeName(resourceType));
            string messageBody = ResourceUI.GetMessageRT(ResourceUI.Msgs.strMessageResourceDeleteNoPermission, HeavyResourceTypeHelper.GetResourceTypeName(resourceType));
            MessageBox.Show(ParentForm, messageBody, messageTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Returns one entry per GUID, true where deletion or export is allowed.
        /// </summary>
        private Dictionary<Guid, bool> getPermissionsForResources(Guid[] guids, params Role[] rolesWithImplicitRights)
        {
            // Holding one of the given roles grants access to every resource at once and skips the
            // per-object query.
            bool hasBulkResourcePermission = ClientSessionManager.Instance.ValidateRoleUI(serverUrl, false, rolesWithImplicitRights);
            if (hasBulkResourcePermission) 
            {
                return guids.ToDictionary(g => g, a => true);
            }
            
            // The result is read by position, so its entries must come back in the same order as
            // the guids array; guids A, B with permissions 1000, 0 give A true and B false.
            var permissions = Security.SecurityHelper.ListPermissionOfObjects(serverUrl, guids, pcrEnum);
            Dictionary<Guid, bool> res = new Dictionary<Guid, bool>();
            int i = 0;
            foreach (Guid g in guids)
            {
                // Only an entry exactly equal to 1000 marks the GUID true.
                res.Add(g, permissions[i] == 1000);
                i++;
            }
            return res;
        }

        private void noPermissionToDeleteAnyError(Form ParentForm)
        {
            string messageTitle = ResourceUI.GetMessageRT(ResourceUI.Msgs.strMessageTitleConfirmation, HeavyResourceTypeHelper.GetResourceTypeName(resourceType));
            string messageBody = ResourceUI.GetMessageRT(ResourceUI.Msgs.strMessageResourceDeleteNoPermissionForAll, HeavyResourceTypeHelper.GetResourceTypeName(resourceType));
            MessageBox.Show(ParentForm, messageBody, messageTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Returns, for each GUID, whether it is used in a server project, making one batch call on
        /// servers that support it and one call per GUID otherwise.
        /// </summary>
        private Dictionary<Guid, bool> areResourcesUsedInServerProject(List<Guid> guidList)
        {
            var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ClientApp);

            Dictionary<Guid, bool> resourcesPermissionDict = new Dictionary<Guid, bool>();

            bool supportsBatchServCall = ClientSessionManager.Instance.IsServerVersionMinimum(Common.ServerMinVersions.HeavyResourceBatchDelete, serverUrl);

            switch (resourceType)
            {
                case HeavyResourceTypes.TM:
                    if (supportsBatchServCall)
                    {
                        resourcesPermissionDict = RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ClientApp)
                            .AreTMsUsedInServerProject(guidList);
                    }
                    else
                    {
                        foreach (Guid item in guidList)
                        {
                            resourcesPermissionDict.Add(item, serverProjectManager.IsTMUsedInServerProject(item));
                        }
                    }
                    break;
                case HeavyResourceTypes.TB:
                    if (supportsBatchServCall)
                    {
                        resourcesPermissionDict = RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ClientApp)
                            .AreTBsUsedInServerProject(guidList);
                    }
                    else
                    {
                        foreach (Guid item in guidList)
                        {
                            resourcesPermissionDict.Add(item, serverProjectManager.IsTBUsedInServerProject(item));
                        }
                    }
                    break;
                case HeavyResourceTypes.Corpus:
                    if (supportsBatchServCall)
                    {
                        resourcesPermissionDict = RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ClientApp)
                            .AreRemoteCorpusesUsedInServerProject(guidList);
                    }
                    else
                    {
                        foreach (Guid item in guidList)
                        {
                            resourcesPermissionDict.Add(item, serverProjectManager.IsCorpusUsedInServerProject(item));
                        }
                    }
                    break;
                // Muse resources have no project usage check, so this method cannot be used for
                // them.
                case HeavyResourceTypes.Muse:
                    throw new Exception("Batch check is not supported for Muses.");
                default:
                    throw new Exception("Unhandled resource type.");
            }

            return resourcesPermissionDict;
        }
    }

    /// <summary>
    /// Holds the caller's dictionary and list by reference, so the marks set here change the
    /// caller's record objects.
    /// </summary>
    public class HeavyResourceRecordInfoCollection
    {
        private List<HeavyResourceRecordInfo> localRecords;
        private Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords;

        private List<Guid> deletableRemoteRecords = new List<Guid>();
        private List<Guid> nonDeletableRemoteRecords = new List<Guid>();
        private List<Guid> remoteResourcesAssignedToOnlineProjects = new List<Guid>();

        /// <summary>
        /// Local records are added without any check, so every local record is always offered for
        /// deletion.
        /// </summary>
        public List<HeavyResourceRecordInfo> DeletableResources
        {
            get
            {
                List<HeavyResourceRecordInfo> res = new List<HeavyResourceRecordInfo>();
                foreach (Guid item in deletableRemoteRecords)
                {
                    // The indexer throws KeyNotFoundException if a GUID in the list is missing
                    // from the dictionary.
                    res.Add(remoteRecords[item]);
                }
                foreach (HeavyResourceRecordInfo item in localRecords)
                {
                    res.Add(item);
                }
                return res;
            }
        }

        public List<HeavyResourceRecordInfo> ResourcesAssignedToOnlineProjects
        {
            get
            {
                List<HeavyResourceRecordInfo> res = new List<HeavyResourceRecordInfo>();
                foreach (Guid item in remoteResourcesAssignedToOnlineProjects)
                {
                    res.Add(remoteRecords[item]);
                }
                return res;
            }
        }

        public List<HeavyResourceRecordInfo> NonDeletableRemoteRecords
        {
            get
            {
                List<HeavyResourceRecordInfo> res = new List<HeavyResourceRecordInfo>();
                foreach (Guid item in nonDeletableRemoteRecords)
                {
                    res.Add(remoteRecords[item]);
                }
                return res;
            }
        }

        public bool AnyLocalRecords => localRecords.Count > 0;
        public bool AnyRemoteRecords => remoteRecords.Count > 0;

        public HeavyResourceRecordInfoCollection(Dictionary<Guid, HeavyResourceRecordInfo> RemoteRecords, List<HeavyResourceRecordInfo> local)
        {
            remoteRecords = RemoteRecords;
            localRecords = local;
        }

        /// <summary>
        /// Built fresh from the records' current error state on each call, so the result changes
        /// after SetNoPermission.
        /// </summary>
        public List<Guid> GetDeletableRemoteRecordGuids()
        {
            return remoteRecords.Where(r => !r.Value.HasDeletionError).Select(r => r.Key).ToList();
        }

        public Dictionary<Guid, HeavyResourceRecordInfo> GetDeletableRemoteRecords()
        {
            return remoteRecords.Where(r => !r.Value.HasDeletionError).ToDictionary(r => r.Key, r => r.Value);
        }

        /// <summary>
        /// Stricter than GetDeletableRemoteRecords: a record with a warning is excluded too.
        /// </summary>
        public Dictionary<Guid, HeavyResourceRecordInfo> GetUnassignedDeletableRecords()
        {
            return remoteRecords.Where(r => !r.Value.HasDeletionErrorOrWarning).ToDictionary(r => r.Key, r => r.Value);
        }

        /// <summary>
        /// An unknown GUID throws KeyNotFoundException; the same applies to SetAssignedToProject.
        /// </summary>
        public void SetNoPermission(Guid guid)
        {
            remoteRecords[guid].ErrorType = HeavyResourceOperationErrorType.HasNoPermission;
        }

        public void SetAssignedToProject(Guid guid)
        {
            remoteRecords[guid].WarningType = HeavyResourceOperationWarningType.IsAssignedToProject;
        }

        /// <summary>
        /// The three lists are appended to and never cleared, so each call adds the current records
        /// again on top of earlier results.
        /// </summary>
        public void ResourceDispatching()
        {
            foreach (KeyValuePair<Guid, HeavyResourceRecordInfo> resInfo in remoteRecords)
            {
                // The project warning is checked first, so a record with both a warning and an
                // error goes to the assigned group.
                if (resInfo.Value.WarningType == HeavyResourceOperationWarningType.IsAssignedToProject)
                {
                    remoteResourcesAssignedToOnlineProjects.Add(resInfo.Key);
                }
                else
                {
                    if (resInfo.Value.HasDeletionError)
                    {
                        nonDeletableRemoteRecords.Add(resInfo.Key);
                    }
                    else
                    {
                        deletableRemoteRecords.Add(resInfo.Key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Display data for one resource, with the error that blocks an operation and the warning that
    /// only needs confirmation.
    /// </summary>
    public class HeavyResourceRecordInfo
    {
        public DisplayedRecordBase Info { get; }
        public string Name;
        public string Location;

        public HeavyResourceOperationWarningType WarningType;
        public HeavyResourceOperationErrorType ErrorType;

        public bool HasDeletionError => ErrorType != HeavyResourceOperationErrorType.None;

        public bool HasDeletionErrorOrWarning => HasDeletionError || WarningType != HeavyResourceOperationWarningType.None;

        public HeavyResourceRecordInfo(DisplayedRecordBase info, bool onOtherServer = false, bool masterServerResource = false, bool isQTerm = false)
        {
            Info = info;
            Name = info.Name;
            // A local resource shows the folder that holds its file, while other locations show
            // PathURL unchanged.
            if (info.Location == LocationState.Local) { Location = Path.GetDirectoryName(info.PathURL); }
            else { Location = info.PathURL; }

            // Only one error is kept, in this order: with onOtherServer and isQTerm both true the
            // record gets OnOtherServer.
            if (onOtherServer) { ErrorType = HeavyResourceOperationErrorType.OnOtherServer; return; }
            if (masterServerResource) { ErrorType = HeavyResourceOperationErrorType.IsMasterServerResource; return; }
            if (isQTerm) { ErrorType = HeavyResourceOperationErrorType.IsQTerm; }
        }
    }
}
