/*
 * Adds heavy resources (translation memories, term bases and Muse resources, going by the type
 * checks) to the active project and removes them from it, either through ResourceProjectManager
 * for a local project or through serverProjectResourceCollection for a server project. Both
 * directions start from the grid's selected records and filter them by project state. They then
 * run a confirmation or permission step, act, and end by rebuilding the list with InitList. On the
 * server path the code tracks a primary and a master resource per target language: adding gives a
 * resource those roles only when its language has none yet, and removing a role holder first tries
 * to hand the role to another resource in the same language. Virtual hooks with fixed base results
 * let derived controls veto, filter or exclude resources.
 */
using DevExpress.XtraEditors;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.CommonControls;
using RentaZo.Controls.Application;
using RentaZo.Languages;
using RentaZo.Muse.Common;
using RentaZo.Networking;
using RentaZo.Networking.Common;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using SysExpression = System.Linq.Expressions.Expression;
using Resources = RentaZo.Controls.Properties.Resources;

namespace RentaZo.Controls.ResFx {
	/// <summary>
	/// Common ancestor of TM and TB resource control
	/// </summary>
	public partial class HeavyResourceControl : ResourceCenterPageBase {
		/// <summary>
		/// Remove records from the project
		/// </summary>
		protected void handleProjectRemove() {
			// Only records that are already part of the project take part; records not in the
			// project are skipped.
			List<DisplayedRecordBaseTMTB> recordsToRemove = SelectedRecords.Where(sr => sr.PartOfProject != ProjectState.NotAdded).ToList();
			removeFromProject(recordsToRemove);
		}

		/// <summary>
		/// The common part of removing resources from the project.
		/// </summary>
		/// <param name="recordsToRemove"></param>
		private void removeFromProject(IList<DisplayedRecordBaseTMTB> recordsToRemove) {
			// are there any selected resources?
			if (recordsToRemove == null || !recordsToRemove.Any(r => r != null)) {
				// An empty list, or one holding only nulls, gets a warning asking the user to
				// select a resource; nothing in the project or the list changes.
				string message = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Text");
				string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Caption");
				MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The base hook returns true, so removal goes ahead without asking unless a derived
			// control overrides it.
			if (!askConfirmationToRemoveResourcesFromProject(recordsToRemove)) {
				return;
			}

			// On the server path, a null or empty code means the removal applies to every target
			// language (see the check below).
			var languageCode = activeProjectInfos.CurrentTargetLangCode;
			try {
				// Select is deferred, so each later enumeration of resourceInfos calls GetInfo
				// again on every record.
				var resourceInfos = recordsToRemove.Select(r => r.GetInfo());
				if (activeProjectInfos.IsLocal) {
					ResourceProjectManager.RemoveFromProject(
						resourceInfos,
						languageCode,
						activeProjectInfos.TargetLangCodes);
				}
				else {
					// The current primary is read before anything is removed, so the code can tell
					// whether one of the removed resources held that role.
					var oldPrimary = GetPrimaryResourceGuidForServerManagement(languageCode);
					var reallyRemovedResource = resourceInfos.FirstOrDefault(info => oldPrimary == info.Guid); // might as well be null!
					// The masters are captured before removal, keyed by language; with an empty
					// language code, every project target language gets an entry.
					var languageCodeToOldMasterId = new Dictionary<string, Guid?>();
					if (string.IsNullOrEmpty(languageCode)) {
						foreach (var langCode in activeProjectInfos.TargetLangCodes) {
							languageCodeToOldMasterId[langCode] = serverProjectResourceCollection.GetMasterGuid(langCode);
						}
					}
					else {
						languageCodeToOldMasterId[languageCode] = serverProjectResourceCollection.GetMasterGuid(languageCode);
					}
					
					var removedResourceIds = resourceInfos.Select(i => i.Guid).ToList();
					// The ids excluded from succession are the removed ids plus the ids a derived
					// control marks as unable to be primary or master. For example, removing A
					// with {C} excluded gives {A, C}, so the successor is never a resource that is
					// about to go.
					var resourceIdList = removedResourceIds.Union(getResourcesCannotSetAsPrimaryMaster()).Distinct().ToList();
					// A successor primary is chosen only when the primary was among the removed
					// resources.
					if (reallyRemovedResource != null) {
						setFirstSimilarResourceToPrimaryForServerManagement(reallyRemovedResource, resourceIdList.ToList());
					}
					// For each language whose previous master is among the removed resources, a
					// replacement master is picked for that language.
					foreach (var masterResource in languageCodeToOldMasterId) {
						if (masterResource.Value != null) {
							var reallyRemovedMaster = resourceInfos.FirstOrDefault(info => info.Guid == masterResource.Value);
							if (reallyRemovedMaster != null) {
								setFirstSimilarResourceToMasterForServerManagement(masterResource.Key, reallyRemovedMaster, resourceIdList);
							}
						}
					}
					// The removal itself runs only after the roles have been reassigned, and
					// listeners are then told that the project settings changed.
					serverProjectResourceCollection.Remove(resourceInfos.Select(i => i.Guid).ToList(), languageCode, getResourcesCannotSetAsPrimaryMaster());
					activeProjectInfos.FireProjectSettingsChanged(this);
				}
			} catch (Exception ex) {
				// A failure on either path is reported through the application exception handler;
				// the cursor move and list refresh below still run.
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "HeavyResource.RemoveSelected.Text", true);
			}

			// The binding source moves to the next record unless it is already on the last one;
			// for example, with Count 5 and Position 4 it stays put.
			if (bs.Position < bs.Count - 1) {
				bs.Position++; // cursor to next record
			}

			InitList(false);
		}

		protected virtual bool askConfirmationToRemoveResourcesFromProject(IList<DisplayedRecordBaseTMTB> resources) {
			return true;
		}

		/// <summary>
		/// Add records to the project
		/// </summary>
		protected void handleProjectUse() {
			// Only records not yet in the project are taken, in index order, so the resources are
			// added in the order they appear in the list.
			List<DisplayedRecordBaseTMTB> recordsToAdd = SelectedRecordsOrderedByIndex.Where(sr => sr.PartOfProject == ProjectState.NotAdded).ToList();
			addToProject(recordsToAdd);
		}

		protected void addToProject(IList<DisplayedRecordBaseTMTB> recordsToAdd) {
			if (!checkAddProjectPermissions()) {
				// The list shows again what the project holds: the click's tick goes.
				InitList(false);
				return;
			}

			// valideInfoFromResourceManager returns the records that cannot be added, and each one
			// is dropped from globalInfos by matching Guid.
			var globalInfos = recordsToAdd.Select(r => r.GetInfo()).ToList();
			var resourcesCannotBeAdded = valideInfoFromResourceManager(recordsToAdd);
			foreach (var resCannotBeAdded in resourcesCannotBeAdded) {
				var indexToRemove = globalInfos.FindIndex(r => r.Guid == resCannotBeAdded.Guid);
				globalInfos.RemoveAt(indexToRemove);
			}
			
			// The warning text depends on the resource type: the translation memory text by
			// default, with its own texts for term bases and Muse.
			if (resourcesCannotBeAdded.Any()) {
				string message = RentaZoResourceManager.Instance.GetString("HeavyResource.TM.UnableAddResourcesToProject.Text");
				if (myResourceType == HeavyResourceTypes.TermBase) {
					message = RentaZoResourceManager.Instance.GetString("HeavyResource.TB.UnableAddResourcesToProject.Text");
				} else if (myResourceType == HeavyResourceTypes.Muse) {
					message = RentaZoResourceManager.Instance.GetString("HeavyResource.Muse.UnableAddResourcesToProject.Text");
				}
				string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.UnableAddToProject.Caption");
				MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// A false result aborts the whole add without refreshing the list; otherwise the
			// resources the hook names are taken out of globalInfos.
			bool validated = checkResourcesBeforeAddingToProject(globalInfos, out var resourcesToSkip);
			if (!validated) {
				return;
			}
			foreach(var resToSkip in resourcesToSkip) {
				globalInfos.Remove(resToSkip);
				resourcesCannotBeAdded.Add(resToSkip);
			}

			// InitList gets true when at least one of the added resources is a cloud resource.
			if (globalInfos.Any()) {
				AddToProjectCore(globalInfos);
				InitList(globalInfos.Any(r => r.Type == ResourceType.Cloud));
			}
			else {
				InitList(false);
			}
		}

		/// <summary>
		/// A resource can be added when it is a term base in all-languages mode, or when it is not
		/// yet in the project for the current target language. An outdated local legacy resource
		/// (one whose MatchesCurrentVersion is false) is rejected either way; for example, a term
		/// base already present in all-languages mode still passes, while an outdated legacy
		/// resource fails.
		/// </summary>
		protected bool canAddToProject(GlobalInfo info) {
			bool result = (activeProjectInfos.AllLanguagesMode && myResourceType == HeavyResourceTypes.TermBase) || !resourcesInCurrentProject.ContainsResource(activeProjectInfos.CurrentTargetLangCode, info);
			result &= !(info.Type == ResourceType.RentaZoLocalLegacy && !info.MatchesCurrentVersion());
			return result;
		}

		/// <summary>
		/// The base version never aborts; it skips every resource that canAddToProject rejects.
		/// </summary>
		protected virtual bool checkResourcesBeforeAddingToProject(IList<GlobalInfo> globalInfos, out List<GlobalInfo> resourcesToSkip) {
			resourcesToSkip = globalInfos.Where(gi => !canAddToProject(gi)).ToList();
			return true;
		}

		/// <summary>
		/// Passes only when the strongest desktop translator edition is Professional or higher. If
		/// no edition is found or it is lower, a configured permanent CAL lets the user try the
		/// reclaim form, and the edition is read again afterwards; with no permanent CAL
		/// configured, a demo warning is shown and the check fails.
		/// </summary>
		protected bool checkAddProjectPermissions() {
			//check CAL Acctivation
			Activator.Common.Edition edition = RentaZo.Common.Activation.ActivationHandler.GetStrongestEdition(new Activator.Common.Product(Activator.Common.Product.ProductTypes.RentaZoDesktopTranslatorProduct));
			if ((edition == null) || (edition.EditionType < Activator.Common.Edition.EditionTypes.Professional)) {
				//not activated or not activated for CAL
				if (ActivationChecker.PermanentCALConfigured) {
					//try to reclaim CAL license if former LM server is configured, but no connection with it
					if (ActivationChecker.ShowReclaimCALLicenseForm()) {
						edition = RentaZo.Common.Activation.ActivationHandler.GetStrongestEdition(new Activator.Common.Product(Activator.Common.Product.ProductTypes.RentaZoDesktopTranslatorProduct));
						if ((edition == null) || (edition.EditionType < Activator.Common.Edition.EditionTypes.Professional)) {
							return false;
						}
					} else {
						return false;
					}
				} else {
					string message = RentaZoResourceManager.Instance.GetString("Project.DemoBadProjectOpen.Text");
					string caption = RentaZoResourceManager.Instance.GetString("Project.DemoBadProjectOpen.Caption");
					MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The method called before a heavy resource can be added to the project.
		/// </summary>
		/// <param name="selectedGlobalInfo">The global info for the selected state.</param>
		/// <param name="alreadyAddedForSomeLanguages">True if the selected resource is already added to the project 
		/// for at least one language; otherwise false. This parameter is important in db project because we only 
		/// want to call handleQACheckEvent method a single time.</param>
		/// <returns></returns>
		protected virtual bool CheckResourceBeforeAddingToProject(GlobalInfo selectedGlobalInfo, bool alreadyAddedForSomeLanguages) {
			return true;
		}

		/// <summary>
		/// Allows for the QA check to stop the project from being created
		/// </summary>
		/// <returns></returns>
		protected virtual bool handleQACheckEvent() {
			return false;
		}

		/// <summary>
		/// Adds the selected global info to the project
		/// </summary>
		/// <param name="selectedGlobalInfo">The global info for the selected state.</param>
		/// <param name="alreadyAddedForSomeLanguages">True if the selected resource is already added to the project 
		/// for at least one language; otherwise false. This parameter is important in db project because we only 
		/// want to call handleQACheckEvent method a single time.</param>
		protected void AddToProject(GlobalInfo selectedGlobalInfo, bool alreadyAddedForSomeLanguages = false) {
			// The single-resource path checks in this order: permissions, null selection, already
			// added, outdated legacy resource, the two hooks, and then the core add.
			if (!checkAddProjectPermissions()) {
				return;
			}

			if (selectedGlobalInfo == null) {
				string message = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Text");
				string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.SelectOneResource.Caption");
				MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			try {
				// The already-added check is skipped for term bases in all-languages mode, the
				// same rule canAddToProject uses.
				if (!activeProjectInfos.AllLanguagesMode || myResourceType != HeavyResourceTypes.TermBase) {
					if (resourcesInCurrentProject.ContainsResource(activeProjectInfos.CurrentTargetLangCode, selectedGlobalInfo)) {
						string message = RentaZoResourceManager.Instance.GetString("HeavyResource.ResourceAlreadyAdded.Text");
						string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.CannotAddResource.Caption");
						MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}

				if (selectedGlobalInfo.Type == ResourceType.RentaZoLocalLegacy && !selectedGlobalInfo.MatchesCurrentVersion()) {
					string message = RentaZoResourceManager.Instance.GetString("HeavyResource.CanNotAddOfflineLegacy.Text");
					string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.CannotAddResource.Caption");
					MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// The && short-circuits, so CheckResourceVersion runs only when the first hook
				// accepts the resource.
				if(CheckResourceBeforeAddingToProject(selectedGlobalInfo, alreadyAddedForSomeLanguages) && CheckResourceVersion(selectedGlobalInfo)) {
					AddToProjectCore(selectedGlobalInfo);
				}
			} catch (Bridarix.Utils.Threading.ExclusionException) {
				string message = RentaZoResourceManager.Instance.GetString("HeavyResource.AddToProject.AlreadyInUse");
				if (Activator.Common.DeploymentMode.MultiUserDeploymentMode == Activator.Common.MultiUserDeploymentModes.TerminalServices) {
					message = RentaZoResourceManager.Instance.GetString("HeavyResource.AddToProject.AlreadyInUseTS");
				}
				MessageBox.Show(ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (Exception ex) {
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "HeavyResource.ProjectSettingsControl.CannotAddSelected", false);
			}
			// The refresh follows both success and handled exceptions, but not the early returns
			// above.
			InitList(selectedGlobalInfo.Type == ResourceType.Cloud);
		}

		/// <summary>
		/// The method called before a heavy resource can be added to the project.
		/// </summary>
		/// <param name="selectedGlobalInfo">The global info for the selected state.</param>
		/// <returns></returns>
		protected virtual bool CheckResourceVersion(GlobalInfo selectedGlobalInfo) {
			return true;
		}

		/// <summary>
		/// The list is forwarded in one call for a local project; for a server project each
		/// resource is added to the collection by addToServerProject.
		/// </summary>
		protected virtual void AddToProjectCore(IList<GlobalInfo> globalInfos) {
			if (activeProjectInfos.IsLocal) {
				ResourceProjectManager?.AddToProject(globalInfos, activeProjectInfos.CurrentTargetLangCode, activeProjectInfos.TargetLangCodes);
			}
			else {
				addToServerProject(globalInfos);
			}
		}

		protected virtual void AddToProjectCore(GlobalInfo selectedGlobalInfo) {
			if (activeProjectInfos.IsLocal) {
				ResourceProjectManager?.AddToProject(selectedGlobalInfo, activeProjectInfos.CurrentTargetLangCode);
			}
			else {
				addToServerProject(selectedGlobalInfo);
			}
		}			

		/// <summary>
		/// For each resource, the current language's primary and master are looked up again, so a
		/// resource added earlier in the loop already counts as holding a role.
		/// </summary>
		private void addToServerProject(IList<GlobalInfo> globalInfos) {
			foreach (var selectedGlobalInfo in globalInfos) {
				var currentTargetLangCode = activeProjectInfos.CurrentTargetLangCode;
				var primaryGuidForLang = GetPrimaryResourceGuidForServerManagement(activeProjectInfos.CurrentTargetLangCode);
				var masterGuidForLang = serverProjectResourceCollection.GetMasterGuid(activeProjectInfos.CurrentTargetLangCode);
				// A translation memory added while no target language is selected is mapped onto a
				// project target. If its pair matches the project directly, its target is used; if
				// reverse lookup is allowed and the pair matches the other way round, its source
				// is used; if neither matches, it is skipped. For example, with a project en→de
				// and a reversible memory de→en, the code resolves to de.
				if (myResourceType == HeavyResourceTypes.TranslationMemory && currentTargetLangCode is null) {
					TMGlobalInfo tmInfo = (TMGlobalInfo)selectedGlobalInfo;
					if (Language.Similar(activeProjectInfos.SourceLangCode, tmInfo.LangCodePair.SourceLangCode) &&
						activeProjectInfos.TargetLangCodes.Any(tl => Language.Similar(tl, tmInfo.LangCodePair.TargetLangCode))) {
						currentTargetLangCode = tmInfo.LangCodePair.TargetLangCode;
					} else if (tmInfo.AllowReverseLookup && Language.Similar(activeProjectInfos.SourceLangCode, tmInfo.LangCodePair.TargetLangCode) &&
						activeProjectInfos.TargetLangCodes.Any(tl => Language.Similar(tl, tmInfo.LangCodePair.SourceLangCode))) {
						currentTargetLangCode = tmInfo.LangCodePair.SourceLangCode;
					} else {
						continue;
					}
					// The memory is added once for each project target similar to the resolved
					// code, each time with that language's own primary and master state.
					var languagesToApply = activeProjectInfos.TargetLangCodes.Where(l => Language.Similar(l, currentTargetLangCode));
					foreach (var langCode in languagesToApply) {
						primaryGuidForLang = GetPrimaryResourceGuidForServerManagement(langCode);
						masterGuidForLang = serverProjectResourceCollection.GetMasterGuid(langCode);
						addToProjectResourceCollection(selectedGlobalInfo, langCode, primaryGuidForLang.HasValue, masterGuidForLang.HasValue);
					}
				}
				else {
					addToProjectResourceCollection(selectedGlobalInfo, currentTargetLangCode, primaryGuidForLang.HasValue, masterGuidForLang.HasValue);
				}
			}
			// Ranks are recalculated once, after all the additions, and then a single change
			// notification is raised.
			serverProjectResourceCollection.RecalculateRanks(getResourcesCannotSetAsPrimaryMaster());
			activeProjectInfos.FireProjectSettingsChanged(this);
		}

		private void addToProjectResourceCollection(GlobalInfo info, string targetLangCode, bool hasPrimaryRes, bool hasMasterRes) {
			// Each role is considered only when the language has no holder yet; otherwise the new
			// entry gets neither role.
			bool isPrimary = !hasPrimaryRes ? setPrimaryBeforeAddingToServerProject(info, targetLangCode) : false;
			bool isMaster = !hasMasterRes ? setMasterBeforeAddingToServerProject(info, targetLangCode) : false;
			var hri = new HeavyResourceInfo(info.Guid, isPrimary, isMaster, targetLangCode, false);
			serverProjectResourceCollection.Add(hri);
		}

		private void addToServerProject(GlobalInfo selectedGlobalInfo) {
			var languageCode = activeProjectInfos.CurrentTargetLangCode;
			// Unlike the list path, there is no pre-check here, because the two setters themselves
			// return false when the language already has a holder.
			var isPrimary = setPrimaryBeforeAddingToServerProject(selectedGlobalInfo, languageCode);
			var isMaster = setMasterBeforeAddingToServerProject(selectedGlobalInfo, languageCode);
			var hri = new HeavyResourceInfo(selectedGlobalInfo.Guid, isPrimary, isMaster, languageCode, false);
			serverProjectResourceCollection.Add(hri);
			serverProjectResourceCollection.RecalculateRanks(getResourcesCannotSetAsPrimaryMaster());
			activeProjectInfos.FireProjectSettingsChanged(this);
		}

		/// <summary>
		/// Derived controls return ids that must never become primary or master; the base returns
		/// an empty list.
		/// </summary>
		protected virtual List<Guid> getResourcesCannotSetAsPrimaryMaster() {
			return new List<Guid>();
		}

		/// <summary>
		/// Returns false for resources with a master server URL, for Muse, and when the language
		/// already has a primary. A term base otherwise becomes primary. A translation memory
		/// becomes primary only when its source is similar to the project source and its target
		/// fits the current target, or any project target when none is selected. Translation
		/// memories look up the passed language code; other types use the current target.
		/// </summary>
		protected bool setPrimaryBeforeAddingToServerProject(GlobalInfo selectedGlobalInfo, string projectTargetLangCode = "") {
			if (!string.IsNullOrEmpty(selectedGlobalInfo.MasterServerUrl)) {
				return false;
			}
			if (myResourceType == HeavyResourceTypes.Muse) {
				return false;
			}
			Guid? primaryGuid;
			if (myResourceType == HeavyResourceTypes.TranslationMemory) {
				primaryGuid = GetPrimaryResourceGuidForServerManagement(projectTargetLangCode);
			}
			else {
				primaryGuid = GetPrimaryResourceGuidForServerManagement(activeProjectInfos.CurrentTargetLangCode);
			}
			if (primaryGuid != null) {
				return false; // we already had a primary
			}

			if (myResourceType == HeavyResourceTypes.TermBase) {
				checkSetPirmaryOrMasterPermission(selectedGlobalInfo.Url, selectedGlobalInfo.Guid);
				return true;
			}
			if (myResourceType == HeavyResourceTypes.TranslationMemory) {
				TMGlobalInfo tmGlobalInfo = (TMGlobalInfo)selectedGlobalInfo;
				bool isTargetLangappropriate = activeProjectInfos.CurrentTargetLangCode == null ? 
					activeProjectInfos.TargetLangCodes.Any(tl => Language.Similar(tl, tmGlobalInfo.LanguagePair.Target.LangCode)) 
					: Language.Similar(activeProjectInfos.CurrentTargetLangCode, tmGlobalInfo.LanguagePair.Target.LangCode);
				if (Language.Similar(tmGlobalInfo.LanguagePair.Source.LangCode, activeProjectInfos.SourceLangCode) && isTargetLangappropriate) {
					checkSetPirmaryOrMasterPermission(selectedGlobalInfo.Url, selectedGlobalInfo.Guid);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only translation memories without a master server URL can become master. The source is
		/// compared by major language, not with Language.Similar as the primary check does.
		/// </summary>
		private bool setMasterBeforeAddingToServerProject(GlobalInfo selectedGlobalInfo, string projectTargetLangCode = "") {
			if (myResourceType != HeavyResourceTypes.TranslationMemory) {
				return false;
			}
			if (!string.IsNullOrEmpty(selectedGlobalInfo.MasterServerUrl)) {
				return false;
			}

			Guid? masterGuid;
			if (myResourceType == HeavyResourceTypes.TranslationMemory) {
				masterGuid = serverProjectResourceCollection.GetMasterGuid(projectTargetLangCode);
			}
			else {
				masterGuid = serverProjectResourceCollection.GetMasterGuid(activeProjectInfos.CurrentTargetLangCode);
			}
			if (masterGuid != null) {
				return false; // we already had a master
			}
			var tmGlobalInfo = (TMGlobalInfo)selectedGlobalInfo;
			bool isTargetLangappropriate = activeProjectInfos.CurrentTargetLangCode == null ?
					activeProjectInfos.TargetLangCodes.Any(tl => Language.Similar(tl, tmGlobalInfo.LanguagePair.Target.LangCode))
					: Language.Similar(activeProjectInfos.CurrentTargetLangCode, tmGlobalInfo.LanguagePair.Target.LangCode);

			// The permission check runs before true is returned, for the same resource that is
			// being made master.
			if (tmGlobalInfo.LanguagePair.Source.MajorLang == Language.GetMajorLang(activeProjectInfos.SourceLangCode) && isTargetLangappropriate) {
				checkSetPirmaryOrMasterPermission(selectedGlobalInfo.Url, selectedGlobalInfo.Guid);
				return true;
			}
			return false;
		}

		protected Guid? GetPrimaryResourceGuidForServerManagement(string langcode) {
			return serverProjectResourceCollection.GetPrimaryGuid(langcode);				
		}

		private void SetPrimaryResourceGuidForServerManagement(string langcode, Guid newPrimary) {
			serverProjectResourceCollection.SetPrimaryGuid(langcode, newPrimary, getResourcesCannotSetAsPrimaryMaster());
		}
		
		/// <summary>
		/// Does nothing on an empty collection. Otherwise it looks in the current target language
		/// for a resource other than the original and outside the excluded ids, and marks it
		/// primary, after a permission check for translation memories and term bases. If no such
		/// resource exists, the language is left without a primary.
		/// </summary>
		private void setFirstSimilarResourceToPrimaryForServerManagement(GlobalInfo original, IList<Guid> resourcesCannotSetAsPrimary) {
			if (serverProjectResourceCollection.Count == 0) {
				return;
			}
			HeavyResourceInfo newPrimary = null;
			if (myResourceType != HeavyResourceTypes.TranslationMemory) {
				newPrimary = serverProjectResourceCollection[0]; // only one value for all languages!
			}
			newPrimary = serverProjectResourceCollection.GetOtherResourceInLanguage(activeProjectInfos.CurrentTargetLangCode, original.Guid, resourcesCannotSetAsPrimary);
			if (newPrimary != null && !resourcesCannotSetAsPrimary.Contains(newPrimary.Guid)) {
				if (myResourceType == HeavyResourceTypes.TranslationMemory || myResourceType == HeavyResourceTypes.TermBase) {
					checkSetPirmaryOrMasterPermission(original.Url, newPrimary.Guid);
				}
				newPrimary.IsPrimary = true;
			}
		}
	}
}
