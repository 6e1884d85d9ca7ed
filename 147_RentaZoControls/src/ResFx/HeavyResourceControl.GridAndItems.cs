using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Data;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Grids;
using Bridarix.Utils;
using RentaZo.Muse.Common.ResourceConsole;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using RentaZo.CoreStructures;
using Bridarix.Utils.Threading;
using RentaZo.Common.Job;
using RentaZo.Common.Activation;
using RentaZo.Utils.Gui;
using Newtonsoft.Json;

using RentaZo.Controls.EditBox;
using System.Collections;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Model;
using System.Net.Http;

namespace RentaZo.Controls.ResFx
{
	public partial class HeavyResourceControl : RentaZo.Common.ResFx.ResourceCenterPageBase
	{
		protected virtual GlobalInfo getInfo(GlobalInfoCollection globalinfos, Guid guid, ResourceType type)
		{
			return null;
		}

		/// <summary>
		/// Asks the resource manager for the updated infos of the given resources and sets them on the records.
		/// 
		/// Return value is the invalid infos, ie. those that are not valid for resource manager anymore and shouldn't be use anywhere else. e.g. to unregister
		/// </summary>
		private List<GlobalInfo> valideInfoFromResourceManager(IList<DisplayedRecordBaseTMTB> resources)
		{
			// The returned list holds resources the refresh no longer knows about, followed by
			// remote ones found without view permission.
			List<GlobalInfo> invalidInfos = new List<GlobalInfo>();
			IEnumerable<GlobalInfo> oldgis = resources.Select(r => r.GetInfo());
			GlobalInfoCollection newgis = myResourceGlobalManager.RefreshInfos(oldgis);

			// this is used for getting access infos in one batch
			Dictionary<string, List<GlobalInfo>> remoteResources = new Dictionary<string, List<GlobalInfo>>();


			foreach (var r in resources)
			{
				var oldgi = r.GetInfo();
				// A null result means RefreshInfos did not return this guid and type, so the old
				// info is reported as invalid and the record keeps its old info.
				var newgi = getInfo(newgis, oldgi.Guid, oldgi.Type);
				if (newgi == null) // resource refresh didn't return this resource
				{
					invalidInfos.Add(oldgi);
				}
				else
				{
					r.SetInfo(newgi);
					// if the oldgi is a remote resource, we need to check the access rights (TMs/TBs only)
					if (oldgi.Type == ResourceType.RemoteResource)
					{
						List<GlobalInfo> listgi;
						// add it to the list for later access check
						if (remoteResources.TryGetValue(oldgi.Url, out listgi))
						{
							// Remote resources are grouped by server URL so
							// getResourcesWithoutAccess makes one permission call per server.
							listgi.Add(oldgi);
						}
						else
						{
							remoteResources[oldgi.Url] = new List<GlobalInfo>() { oldgi };
						}
					}

				}

			}

			// get access and replace resources
			var resourcesWithoutAccess = getResourcesWithoutAccess(remoteResources);
			invalidInfos.AddRange(resourcesWithoutAccess);	
			
			return invalidInfos;
		}

		private List<GlobalInfo> getResourcesWithoutAccess (Dictionary<string, List<GlobalInfo>> remoteResources)
		{
			List<GlobalInfo> resourcesWithoutAccess = new List<GlobalInfo>();
			// MUSE resources carry no permissions, so nothing is reported for them.
			if (myResourceType == HeavyResourceTypes.MUSE)
			{
				// muse doesn't have permissions yet.
				return resourcesWithoutAccess;
			}
			// Permissions are queried once per server URL with all of its guids, so one failing
			// server does not stop the check of the others.
			foreach (var serverResource in remoteResources)
			{
				try
				{
					string serverPath = serverResource.Key;
					// Guids are taken in dictionary-value order, so permissions[i] and
					// serverResource.Value[i] refer to the same resource; keep both indexed from
					// the same list.
					Guid[] guids = serverResource.Value.Select(r => r.Guid).ToArray();
					int[] permissions = null;
					int neededPermission = 0;
					// When this role check succeeds for the server, its resources skip the
					// permission query and are never reported as lacking access.
					if (((ClientSessionManagerLogic)ClientSessionManager.Instance).ValidateRoleUI(serverPath, false, new Role[1]))
					{
						continue;
					}
					if (myResourceType == HeavyResourceTypes.TM)
					{
						permissions = ((IAuthorizationManager)getSecurityManager(serverPath)).ListPermissionOfObjects(guids, PCREnum.TranslationMemory);
						neededPermission = Convert.ToInt32(TranslationMemoryPCR.Permissions.view_tm);
					}
					else
					{
						permissions = ((IAuthorizationManager)getSecurityManager(serverPath)).ListPermissionOfObjects(guids, PCREnum.Termbase);
						neededPermission = Convert.ToInt32(TermbasePCR.Permissions.view_tb);
					}
					// check each result
					for (int i = 0; i < guids.Length; ++i)
					{
						int permission = permissions[i];
						// Permission levels are compared as integers, so any level at or above
						// view_tm or view_tb counts as access.
						bool hasRight = permission >= neededPermission;
						if (!hasRight)
						{
							resourcesWithoutAccess.Add(serverResource.Value[i]);
						}
					}
				}
				catch (Exception ex)
				{
					// unless it's a communication error, the resources are treated as having no access
					if (!ExceptionHandlerHelper.IsServerCommunicationError(ex, true, false))
					{
						// On a non-communication failure every resource of that server is treated
						// as inaccessible; a communication error leaves them all in the list as
						// accessible.
						resourcesWithoutAccess.AddRange(serverResource.Value);
					}
				}
			}

			return resourcesWithoutAccess;
		}

		protected bool ValidateInfoFromResourceManagager (DisplayedRecordBaseTMTB dr, string resourceKeyBase)
		{
			bool alreadyOpen = false;
			bool usedByAnotherProcess = false;
			bool removed = false;
			bool published = false;
			// A null refresh result makes the record unusable without any message.
			GlobalInfo newGi = RefreshInfo(dr.GetInfo(), out alreadyOpen, out usedByAnotherProcess, out removed, out published);
			if (newGi == null)
			{
				return false;
			}
			dr.SetInfo(newGi);
			// update all informations
			if (newGi.Type == ResourceType.RemoteResource)
			{
				// reinit info in all datalist elements to make files valid
				foreach (var item in dataList)
				{
					// Several rows can show the same remote resource, so every row with this guid
					// gets the refreshed info, not only the clicked one.
					if ((item as DisplayedRecordBaseTMTB).GetInfo().Guid == newGi.Guid)
					{
						(item as DisplayedRecordBaseTMTB).SetInfo(newGi);
					}
				}

			}
			bool hasRight = true;
			// Outside project mode the published flag is overridden because viewing allows
			// operations on unpublished resources.
			if (!isProjectMode) 
			{
				published = true; // we don't care about it (operations are allowed without publish if we are only viewing) 
			}
			else if (newGi.Type == ResourceType.RemoteResource)
			{
				if (myResourceType == HeavyResourceTypes.TM)
				{
					hasRight = ((IAuthorizationManager)getSecurityManager(newGi.Url)).HasRight(newGi.Guid, TranslationMemoryPCR.Permissions.view_tm);
				}
				else
				{
					hasRight = ((IAuthorizationManager)getSecurityManager(newGi.Url)).HasRight(newGi.Guid, TermbasePCR.Permissions.view_tb);
				}
			}

			if (!hasRight)
			{
				return false;
			}

			string resourceUnusable = null;
			// Only the first matching reason is shown: already open wins over used by another
			// process, which wins over removed.
			if (alreadyOpen)
			{
				resourceUnusable = RentaZoResourceManager.Instance.GetString(resourceKeyBase + ".AlreadyOpen.Text");
			}
			else if (usedByAnotherProcess)
			{
				resourceUnusable = RentaZoResourceManager.Instance.GetString(resourceKeyBase + ".UsedByAnotherProcess.Text");
			}
			else if (removed)
			{
				resourceUnusable = RentaZoResourceManager.Instance.GetString(resourceKeyBase + ".Removed.Text");
			}

			if (!string.IsNullOrEmpty(resourceUnusable))
			{
				// Texts are looked up as resourceKeyBase plus a fixed suffix, so every caller's
				// key base needs the AlreadyOpen, UsedByAnotherProcess, Removed and Caption
				// entries.
				string resourceUnusableCaption = RentaZoResourceManager.Instance.GetString(resourceKeyBase + ".Caption");
				MessageBox.Show(this.ParentForm, resourceUnusable, resourceUnusableCaption,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		protected virtual GlobalInfo RefreshInfo(GlobalInfo gi, out bool alreadyOpen, out bool usedByAnotherProcess, out bool removed, out bool published)
		{
            return myResourceGlobalManager.RefreshInfo(gi, out alreadyOpen, out usedByAnotherProcess, out removed, out published);
		}


		protected override void OnServerUrlChanged()
		{
			// resource manager has changed its url, so let it reload the infos
			serverManager = null;
			InitList(true);
		}

		public override void OnActivated()
		{
			// The handler is added on activation and removed on deactivation, so only the visible
			// page reacts to usage status changes; the two must stay paired.
			HeavyResourceUsageStatus.Instance.ResourceUsageStatusChanged += resourceUsageStatusChanged;
			UpdateCommandUI();
		}

		public override void OnDeactivated()
		{
			HeavyResourceUsageStatus.Instance.ResourceUsageStatusChanged -= resourceUsageStatusChanged;
		}


		private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (dataGridView1.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.NotSortable)
			{
				// because sorting is lost after server and account refresh, we need to remember it and reforce it at binding complete
				SortOrder sortingOrder = dataGridView1.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
				if (sortingOrder == SortOrder.Ascending)
				{
					sortingOrder = SortOrder.Descending;
				}
				else
				{
					sortingOrder = SortOrder.Ascending;
				}

				for (int i = 0; i < dataGridView1.ColumnCount; ++i)
				{
					dataGridView1.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
				}

				// there's no need to check if this is locked or not. we can sort (unlike refreshing the view by account refresh) 
				filteredSortedDataList.CustomSort<DisplayedRecordBase>(new DisplayedRecordComparer<DisplayedRecordBase>(ServerURL, e.ColumnIndex, sortingOrder));
				dataGridView1.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = sortingOrder;

				// The column and direction are kept so the sort can be applied again after a
				// server or account refresh rebinds the grid.
				lastSortingCol = e.ColumnIndex;
				lastSortingDir = sortingOrder;
			}

			// check if user reclicked on the Project Checkbox Header

			if (e.ColumnIndex == DisplayedRecordBase.ProjectColumnIdx && !HeavyResourceTypeHelper.IsMuse(myResourceType))
			{
				// get all datasource records
				List<DisplayedRecordBaseTMTB> datasourceList = new List<DisplayedRecordBaseTMTB>();
				foreach (DataGridViewRow row in dataGridView1.Rows)
				{
					datasourceList.Add(row.DataBoundItem as DisplayedRecordBaseTMTB);
				}
				// Clicks on the project header have already toggled the rows' PartOfProject, so
				// the check state of the header decides whether the changed rows are added or
				// removed.
				List<DisplayedRecordBaseTMTB> activeRows = datasourceList.Where(sr => sr.PartOfProject == ProjectState.Added).ToList();
				// if the header isn't checked and some of them are in the project, add the project ones
				if ((dataGridView1.Columns[e.ColumnIndex].HeaderCell as DatagridViewCheckBoxHeaderCell).IsChecked != CheckState.Checked && activeRows.Count > 0)
				{
					var checkedrows = datasourceList.Where(sr => sr.PartOfProject != ProjectState.NotAdded).ToList();
					addToProject(checkedrows);
				}
				else
				{
					// otherwise remove the ones that are not in the project
					var uncheckedrows = datasourceList.Where(sr => sr.PartOfProject != ProjectState.Added).ToList();
					removeFromProject(uncheckedrows);
				}
			}
		}

		private void dataGridView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			dataGridView1.Rows[0].AccessibilityObject.Name = "asdgfadsf";
			DisplayedRecordBase.dgv_ColorLines(sender as DataGridView, e, this.ServerURL);
			DisplayedRecordBase.dgv_SetResourceLocation(sender as DataGridView, e);
		}

		private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Ctrl or Shift can be pressed along other clicks, we should avoid hadling these situations
			if (Form.ModifierKeys == Keys.Control || Form.ModifierKeys == Keys.Shift) return;

			DisplayedRecordBaseTMTB currentRecord = this.CurrentRecord;
			// Header clicks give a negative row index; CurrentRecord is read before this check but
			// not used until after it.
			if (e.RowIndex < 0) return; // Can be clicking on headers

			// !!! CAREFUL !!!: datagridview has got a currentitem funtion, Using this just reset all bindings
			// because it's overridden funtion with contains no options... bs.ResetBing cause the same behavior

			if (e.ColumnIndex == DisplayedRecordBase.PinnedColumnIdx)
			{
				// although hidden, you can deselect in multiselect mode, and enable on server list... so disable it when we have the readyonly tmtb
				if (currentRecord.Location == LocationState.Local && !currentRecord.CanUnregisterLocal) return;
				// A resource that is not on this server is only unregistered, and the list is
				// rebuilt because the row disappears.
				if (currentRecord.PubState == PublishState.Local || currentRecord.PathURL != ServerURL)
				{
					if (this.Unregister(currentRecord.GetInfo(), true))
                    {
                        // This is ok because we removed the resource from the local list ...
						InitList(true);
					}
				} else if (currentRecord.Pinned == PinState.Pinned)
				{
					if (this.Unregister(currentRecord.GetInfo(), true))
					{
						currentRecord.Pinned = PinState.Unpinned;
						bs.ResetBindings(false);
					}
				} else if (currentRecord.PubState == PublishState.RemotePublished && RegisterRemote(currentRecord.GetInfo()))
				{
					currentRecord.Pinned = PinState.Pinned ;
					bs.ResetBindings(false);
				}

			}
			else if (e.ColumnIndex == DisplayedRecordBase.PublishedColumnIdx)
			{
				handlePublishUnpublish(currentRecord);
			}
			else if (e.ColumnIndex == DisplayedRecordBase.ProjectColumnIdx && !activeProjectInfos.IsSubvendorMode)
			{
				DisplayedRecordBaseTMTB clickedRow = (dataGridView1.Rows[e.RowIndex].DataBoundItem as DisplayedRecordBaseTMTB);
				// The column is read-only to the grid, whose check box does not toggle it: the click sets the row's value (Checked:
				// added, Unchecked: not added), which the branches below act on; a disabled check box does not toggle.
				if (!(dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewDisableCheckBoxCell box) || box.Enabled)
					clickedRow.ProjectStateImage = clickedRow.ProjectStateImage == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
				// With several rows selected, the clicked row's new state is applied to all
				// selected rows in the same state.
				if (selectedRowsIndexes.Count > 1)
				{
					if (clickedRow.PartOfProject == ProjectState.Added)
					{
						List<DisplayedRecordBaseTMTB> addedToTheList = selectedRowsIndexes.Values.Where(sr => sr.PartOfProject == ProjectState.Added).ToList();
						addToProject(addedToTheList);
					}
					else
					{
						List<DisplayedRecordBaseTMTB> removedFromTheList = selectedRowsIndexes.Values.Where(sr => sr.PartOfProject != ProjectState.Added).ToList();
						removeFromProject(removedFromTheList);
					}
				}
				else
				{
					// prevSelectedRowsIndexes is needed because when you unselect a row with ctrl, the next time you have 2 selected rows
					// and when selecting a third one, with ctrl - you expect the all the rows to be selected.
					if (!prevSelectedRowsIndexes.ContainsKey(e.RowIndex))
					{
						if (clickedRow.PartOfProject == ProjectState.Added)
						{
							// add to the project.
							addToProject(new DisplayedRecordBaseTMTB[] { clickedRow });
						}
						else
						{
							// remove from the project.
							removeFromProject(new DisplayedRecordBaseTMTB[] { clickedRow });
						}
					}
					else
					{
						if (clickedRow.PartOfProject == ProjectState.Added)
						{
							List<DisplayedRecordBaseTMTB> addedToTheList = prevSelectedRowsIndexes.Values.Where(sr => sr.PartOfProject == ProjectState.Added).ToList();
							addToProject(addedToTheList); // Add back all the previous selected rows
						}
						else
						{
							List<DisplayedRecordBaseTMTB> removedFromTheList = prevSelectedRowsIndexes.Values.Where(sr => sr.PartOfProject != ProjectState.Added).ToList();
							removeFromProject(removedFromTheList);
						}
					}

				}
			}
			else if (e.ColumnIndex == DisplayedRecordBase.IsPrimaryColumnIdx && !activeProjectInfos.IsSubvendorMode)
			{
				cyclePrimaryAndMaster();
			}
			else if (e.ColumnIndex == DisplayedRecordBase.UsedForQAColumnIdx)
			{
				if (handleQACheckEvent())
				{
					// Only server projects are notified about QA setting changes here.
					if (!activeProjectInfos.IsLocal)
					{
						activeProjectInfos.FireProjectSettingsChanged(this);
					}
				}
			}
		}

		protected void CurrentItemChanged(object sender, EventArgs e)
		{
			DisplayedRecordBaseTMTB rec = CurrentRecord;
			// The description box and command UI are updated on the control's thread because this
			// event may arrive from another one.
			InvokeHelper.SyncInvoke(rtbDescription, () => { FillInDescriptionBox(rtbDescription, rec?.GetInfo()); UpdateCommandUI(); } );
		}

		/// <summary>
		/// Unpublish triggered by unpublish button
		/// </summary>
		private bool UnpublishResource(GlobalInfo gInfo)
		{
			if (serverManager == null)
			{
				return false;
			}
			// remove registration
			List<ResourceProjectInfo> removeProjectsInfo = projectInfos.Find(gInfo.Guid, gInfo.Type);
			// A resource with no project registration is not unpublished.
			if (!removeProjectsInfo.Any())
			{
				return false;
			}
			removeProjectsInfo.ForEach(pi => projectInfos.Remove(pi));
			bool success = false;
			try
			{
				CursorChanger cc = new CursorChanger(Cursors.WaitCursor);
				using (cc)
				{
					serverManager.Unpublish(gInfo.Guid);
				}
				success = true;
			}
			catch (ExclusionException)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Publish.AlreadyOpen"), AppDefines.AppName);
			}
			catch (Exception ex)
			{
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
			}
			if (!success)
			{
				projectInfos = getProjectInfos(); 
			}
			return success;
		}

		protected void MakeNextItemActiveAfterOperation()
		{
			if (bs.Count == 0)
			{
				forceLastselection = null;
				return;
			}
			int newpos = bs.Position + 1;
			// After an operation the next row is selected, or the previous one when the last row
			// was active; an empty list clears the forced selection.
			if (newpos == bs.Count)
			{
				--newpos;
			}
			forceLastselection = bs[newpos] as DisplayedRecordBase;
		}

		protected virtual void FillInDescriptionBox(RichTextBox rtb, GlobalInfo info)
		{
			rtb.Text = "";
		}

		private void DataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			OnDatagridViewRefreshed();
		}

		protected virtual void OnDatagridViewRefreshed()
		{
		}


		/// <summary>
		/// Gets the local resources, when activeproject used to get the Notepad
		/// </summary>
		protected virtual void AddLocalItems()
		{
			GlobalInfoCollection gCol = myResourceGlobalManager.GetGlobalList();
			var usedInAProject = myResourceGlobalManager.GetResourcesUsedInProjects();

			foreach (GlobalInfo gi in gCol)
			{
				if (gi.Type == ResourceType.LocalTM || gi.Type == ResourceType.LocalTB)
				{
					// A local resource restricted to a project is listed only when that project is
					// active, or when no project is active.
					if (activeProjectInfos == null 
						|| gi.RestrictedProjectId == Guid.Empty || gi.RestrictedProjectId == activeProjectInfos.ProjectId
						)
					{
						AddNewRecordsWithRank(gi, PublishState.Local, PinState.Pinned, usedInAProject?.Contains(gi.Guid));
					}
				}
				// notepad visible only while editing
				if ( gi.Type == ResourceType.Notepad && activeProjectInfos != null)
				{
					AddNewRecordsWithRank(gi, PublishState.Local, PinState.Unpinned, usedInAProject?.Contains(gi.Guid));
				}
			}
		}

		protected void UpdateDescriptionInLocalCache(GlobalInfo newGi)
		{
			// save it to the xmls ....
			ResourceProjectManager.RefreshThisGlobalInfoInAllProjectInfos(newGi);
			// actualize global info
			if (globallist != null)
			{
				foreach (GlobalInfo gi in globallist)
				{
					if (gi.Guid == newGi.Guid)
					{
						gi.Description = newGi.Description;
					}
				}
			}
			// The list is rebuilt from cached data, which is enough to show the new description
			// without reloading the server.
			InitList(false); // needed so that the updated description is shown

		}

		protected virtual void AddServerItems(bool reloadServerItems)
		{
			if (this.IsLocalClientInURL)
			{
				return;
			}
			CursorChanger cc = new CursorChanger(Cursors.WaitCursor);
			using (cc)
			{
				// A server reload happens when asked or when no server list is cached; otherwise
				// the cached list is reused.
				if (reloadServerItems || globallist == null)
				{
					globallist = null;
					HeavyResourceServerInfos heavyInfos = null;
					try
					{
						string slc = "";
						if (activeProjectInfos != null)
						{
							// filter could have been used for loading the xml relations as well... but we're happy to save updated infos in open projects as well!
							slc = activeProjectInfos.SourceLangCode;
						}
						heavyInfos = ServerManager.GetServerInfos(new HeavyResourceFilterInfo() { SourceLangCode = slc, TargetLangCode = "", LazyLanguageCheck = true, OnlyPublished = RetrainMuseMode }, ServerProjectGuid);
					}
					catch (Exception)
					{
						// we can leave... but cannot modify local stuff...
						serverManager = null;
						return;
					}

					globallist = heavyInfos.GlobalInfos;
					resourcesUsedInAnyServerProjects = heavyInfos.UsedInProject;

					// Only published resources get a project info; AddServerItems later uses these
					// infos to tell published from unpublished rows.
					HashSet<Guid> publishedIds = heavyInfos.Published.ToHashSet<Guid>();
					if (myResourceType == HeavyResourceTypes.TM)
					{
						projectInfos = new TMProjectInfoCollection();

						foreach (TMGlobalInfo gi in globallist)
						{
							if (publishedIds.Contains(gi.Guid))
							{
								TMProjectInfo pi = new TMProjectInfo();
								pi.GlobalInfo = gi;
								projectInfos.Add(pi);
							}
						}
					}
					else if (HeavyResourceTypeHelper.IsTB(myResourceType))
					{
						projectInfos = new Termbase.Common.TBProjectInfoCollection();

						foreach (Termbase.Common.TBGlobalInfo gi in globallist)
						{
							if (publishedIds.Contains(gi.Guid))
							{
								Termbase.Common.TBProjectInfo pi = new Termbase.Common.TBProjectInfo();
								pi.GlobalInfo = gi;
								projectInfos.Add(pi);
							}
						}
					}
					else if (HeavyResourceTypeHelper.IsMuse(myResourceType))
					{
						projectInfos = new Muse.Common.ResourceConsole.MuseProjectInfoCollection();

						foreach (MuseGlobalInfo gi in globallist)
						{
							if (publishedIds.Contains(gi.Guid))
							{
								MuseProjectInfo pi = new MuseProjectInfo(gi);
								projectInfos.Add(pi);
							}
						}
					}
				}

				// even if server list is from cache, we need to fix registrations
				List<ResourceProjectInfo> projectInfosCopy = new List<ResourceProjectInfo>();
				foreach (ResourceProjectInfo pi in projectInfos)
				{
					projectInfosCopy.Add(pi);
				}

				GlobalInfoCollection gCol = myResourceGlobalManager.GetGlobalList();

				if (globallist != null)
				{
					bool globalListModified = false;

					foreach (GlobalInfo iter in globallist)
					{
						// Every server entry is marked remote, and an empty URL is filled with the
						// current server.
						iter.Type = ResourceType.RemoteResource;
						if (iter.Url == "") iter.Url = this.ServerURL;

						// Compare registration locations
						bool foundInUnregistrationProjects = false;
						ResourceProjectInfo foundProjectInfo = null;
						foreach (ResourceProjectInfo rpi in projectInfosCopy)
						{
							if (rpi.GenericGlobalInfo.Guid == iter.Guid)
							{
								foundInUnregistrationProjects = true;
								foundProjectInfo = rpi;
								break;
							}
						}

						PinState gfound = PinState.Unpinned;
						if (foundInUnregistrationProjects)
						{
							projectInfosCopy.Remove(foundProjectInfo);

							foreach (GlobalInfo giInner in gCol)
							{
								// A resource counts as pinned when the local global list
								// already holds a remote entry with the same URL and name.
								if (!giInner.IsLocal() && giInner.Url == iter.Url && giInner.Name == iter.Name)
								{
									gfound = PinState.Pinned;
									break;
								}
							}
						}

						// Update intact state in the global list:
						foreach (GlobalInfo gi in gCol)
						{
							if (!gi.IsLocal() && gi.Url == iter.Url && gi.Name == iter.Name)
							{
								// The global list is saved only when an intact flag really
								// changed, so an unchanged list causes no write.
								if (gi.IsIntact == iter.IsIntact)
								{
									break;
								}

								gi.IsIntact = iter.IsIntact;
								globalListModified = true;
								break;
							}

						}
						PublishState pState = PublishState.RemoteUnpublished;
						if (foundInUnregistrationProjects)
						{
							pState = PublishState.RemotePublished;
						}

						// In project mode only registered resources, or server resources already
						// part of a server project, are listed.
						if (activeProjectInfos == null || foundInUnregistrationProjects)
						{
							AddNewRecordsWithRank(iter, pState, gfound, resourcesUsedInAnyServerProjects?.Contains(iter.Guid));
						}
						else if (!activeProjectInfos.IsLocal && IsResourcePartOfCurrentProject(iter))
						{
							DisplayedRecordBase dr = AddNewRecordsWithRank(iter, PublishState.RemoteUnpublished, gfound, resourcesUsedInAnyServerProjects?.Contains(iter.Guid));
							if (dr != null)
							{
								dr.OpState = OperationState.NotPublished;
							}
						}
					}

					if (globalListModified)
					{
						myResourceGlobalManager.SetGlobalList(gCol);
					}

					// Show the remaining project infos
					if (activeProjectInfos == null)
					{
						foreach (ResourceProjectInfo pi in projectInfosCopy)
						{
							PinState gfound = PinState.Unpinned;

							pi.GenericGlobalInfo.Type = ResourceType.RemoteResource;
							// Leftover infos always take the current server URL and the name from
							// a local entry with the same guid, so name comparisons work.
							pi.GenericGlobalInfo.Url = this.ServerURL;

							// Set this info's name to be useful for comparing with other resources in GlobalList
							foreach (GlobalInfo gi in gCol)
							{
								if (gi.Guid == pi.GenericGlobalInfo.Guid)
								{
									pi.GenericGlobalInfo.Name = gi.Name;
									gfound = PinState.Pinned;
									break;
								}
							}
							DisplayedRecordBase dr = AddNewRecordsWithRank(pi.GenericGlobalInfo, PublishState.RemotePublished, gfound, resourcesUsedInAnyServerProjects?.Contains(pi.Guid));
							if (dr != null)
							{
								dr.OpState = OperationState.NotPublished;
							}
						}
					}
				}

			} // using (cc)
		}


		protected virtual void AddPinnedItems()
		{

			GlobalInfoCollection gCol = myResourceGlobalManager.GetGlobalList();
			foreach (GlobalInfo gi in gCol)
			{
				// Remote resources of other servers are added only once and never in MUSE retrain
				// mode.
				if (gi.IsRemote() && gi.Url != this.ServerURL)
				{
					bool found = false;
					// we should not add it again it already in the list.
					foreach (DisplayedRecordBaseTMTB iter in dataList)
					{
						if (iter.GetInfo().Guid == gi.Guid)
						{
							found = true;
							break;
						}
					}
					if (!found && !RetrainMuseMode)
					{
						// add as unpublished on serverlist
						AddNewRecordsWithRank(gi, PublishState.RemotePublished, PinState.Pinned);
					}
				}
			}
		}
    }
}
