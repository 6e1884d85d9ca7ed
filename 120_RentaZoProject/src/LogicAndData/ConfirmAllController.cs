/*
 * Confirms translation rows across a set of documents, writes each confirmed source/target pair
 * into a translation memory in batches, and records results per language and per document. There
 * are two ways in. The static ExecuteConfirmTranslation shows a settings dialog, runs the job
 * under a progress form and then refreshes the open views. The public constructor takes document
 * GUIDs and settings and shows no dialog. The base job calls these overrides in order:
 * CreateScopeManager, which wires documentProcessingStart, documentProcessingEnd and
 * targetLanguageChanged as callbacks, then BeforeExecuteConfirm, then a per-row filter and
 * batching, then ApplyBatch. The callbacks set translationDoc and currentLangPair, and
 * AddItemToBatchContainer and ApplyBatch read them for the current document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project.LogicAndData;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.Translation;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Application;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.LogicAndData
{
	public class ConfirmAllController : ConfirmAllJobBase<IGuiContextProgressForm>
	{
		private ConfirmTranslationSettings confirmSettings;
		private ProjectDocument projectDocument;

		private List<Guid> documentGuids;

		private TranslationDocument translationDoc;
		private LanguagePair currentLangPair;

		/// <summary>
		/// Casts the base class's scopeManager field to the concrete ScopeManager so
		/// TargetLanguages, GuidsOfDocuments and UndoMessage can be reached. It yields null if the
		/// field holds some other IScopeManager.
		/// </summary>
		private ScopeManager ScopeManager => scopeManager as ScopeManager;

		public static void ExecuteConfirmTranslation(Form ownerForm, ProjectDocument projectDocument)
		{
			if (projectDocument == null)
			{
				throw new ArgumentNullException("projectLevel");
			}
			try
			{
				// Document refresh events stay suspended while the dialog and the job run. The
				// finally block resumes them and fires one Document change for the project, so
				// views refresh once even if the constructor throws.
				GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);
				// The constructor does all the work and the instance is not kept.
				ConfirmAllController confirmAllController = new ConfirmAllController(ownerForm, projectDocument);
			}
			finally
			{
				GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDocument.ProjectGuid, null);
			}
		}

		private ConfirmAllController(Form ownerForm, ProjectDocument projectDocument)
		{
			using (ConfirmTranslationForm confirmTranslationForm = new ConfirmTranslationForm())
			{
				confirmTranslationForm.GUImode = TMCustomPropertyValuesControl.GUIModes.AllInternal;
				confirmTranslationForm.Settings = new ConfirmTranslationSettings
				{
					Status = (ConfirmAndUpdateEnums.Statuses)UserApplicationData.Instance.StatusOfSegmentsToUpdate
				};
				confirmTranslationForm.ShowDialog(ownerForm);
				if (confirmTranslationForm.DialogResult == DialogResult.Cancel)
				{
					// On cancel nothing is copied and no job runs, so projectDocument stays null
					// in this instance.
					return;
				}
				scope = confirmTranslationForm.Scope;
				confirmSettings = confirmTranslationForm.Settings;
				UserApplicationData.Instance.StatusOfSegmentsToUpdate = (int)confirmSettings.Status;
				this.projectDocument = projectDocument;

				languagesWithoutTMPermission = confirmTranslationForm.LanguagesWithoutTMPermission;
			}

			// Pending edits in the active translation editor are flushed and saved first, so the
			// job reads the current row content.
			var document = ((IAppModel)ClientApplication.Instance).WindowManager.ActiveDocument;
			if (document is TranslationDocument)
			{
				TranslationControl translationControl = document.DocumentControl as TranslationControl;
				translationControl.FlushAndSave();
			}

			ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm, false, false);

			// For the ActiveDocument scope only the document captured above is refreshed, and the
			// casts assume it was a TranslationDocument. Otherwise every project translation
			// document that is open with a control gets its errors recomputed and its view
			// updated.
			if (scope == Scope.ActiveDocument)
			{
				TranslationDocument doc = document as TranslationDocument;
				doc.RefreshAllErrorsFast();
				var translationControl = (TranslationControl)document.DocumentControl;
				translationControl.UpdateView();
			}
			else
			{
				foreach (ProjectTranslationDocumentInfo docInfo in projectDocument.TranslationInfos)
				{
					if (docInfo.Document != null && docInfo.Document.DocumentControl != null)
					{
						docInfo.Document.RefreshAllErrorsFast();
						var translationControl = (TranslationControl)docInfo.Document.DocumentControl;
						translationControl.UpdateView();
					}
				}
			}
		}

		/// <summary>
		/// Builds a controller without a dialog. Setting documentGuids makes CreateScopeManager
		/// restrict the scope to those documents. The TM custom properties come from the project
		/// defaults instead of from user input.
		/// </summary>
		public ConfirmAllController(ProjectDocument projectDocument, List<Guid> documentGuids, ConfirmAndUpdateSettings settings)
		{
			this.projectDocument = projectDocument;
			this.documentGuids = documentGuids;


			confirmSettings = new ConfirmTranslationSettings
			{
				Status = settings.Status,
				UpdateTMBehavior = settings.UpdateTMBehavior,
				UserNameBehavior = settings.UserNameBehavior,
				DocumentRoleToUse = settings.DocumentRoleToUse,
				DefaultUserName = settings.DefaultUserName,
				TMCustomProperties = projectDocument.TMMetaDefaultProps,
				RoleForConfirmation = settings.RoleForConfirmation
			};
		}

		protected override IScopeManager CreateScopeManager()
		{
			// The options carry the two per-document callbacks, so each document's start and end
			// reaches this class.
			ScopeManagerOptions scopeManagerOptions = new ScopeManagerOptions(documentProcessingStart, documentProcessingEnd, projectDocument, null, false, true);
			if (documentGuids != null)
			{
				// Only project documents whose GUID appears in documentGuids are used. GUIDs that
				// are not in the project are ignored, and a GUID listed twice still yields the
				// document once.
				scopeManager = new ScopeManager(projectDocument.TranslationInfos.Where(d => documentGuids.Contains(d.DocumentGuid)
				).ToArray(), scopeManagerOptions, false)
				{
					TargetLanguageChangedCallback = targetLanguageChanged
				};

			}
			else
			{
				scopeManager = new ScopeManager(scope, scopeManagerOptions, false)
				{
					TargetLanguageChangedCallback = targetLanguageChanged
				};
			}
			ScopeManager.UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Confirm");
			return scopeManager;
		}

		/// <summary>
		/// Returns false to abort the run when the scope holds no documents, or when the chosen TM
		/// behaviour needs a master or primary TM that a target language lacks. For example, with
		/// UpdatePrimary and targets de and fr, where only de has a primary TM, the message names
		/// fr and the run stops.
		/// </summary>
		protected override bool BeforeExecuteConfirm()
		{
			if (scopeManager.NumberOfDocuments == 0)
			{
				return false;
			}

			ConfirmAndUpdateEnums.UpdateTMBehaviors updateTMBehavior = confirmSettings.UpdateTMBehavior;
			foreach (string targetLanguage in ScopeManager.TargetLanguages)
			{
				if (updateTMBehavior == ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdateMaster && ProjectTMManager.Instance.GetMasterInfo(targetLanguage) == null)
				{
                    GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, global::RentaZo.Common.RentaZoResourceManager.Instance.GetString("Translation.NoMasterTM.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    return false;
				}
				if (updateTMBehavior == ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdatePrimary && ProjectTMManager.Instance.GetPrimaryInfo(targetLanguage) == null)
				{
					GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Translation.NoPrimaryTMWithLang.Text"), RentaZo.Languages.Language.GetLongName(targetLanguage)), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

					return false;
				}
			}

			// When a confirmation role is set, each document's user role is compared with it.
			// Roles 127 and 4 are skipped, and the first other mismatch ends the scan.
			if (confirmSettings.RoleForConfirmation.HasValue)
			{
				var projectContext = projectDocument.GetTranslationDocumentProjectContext();
				bool invalid = false;
				foreach (Guid guid in ScopeManager.GuidsOfDocuments)
				{
					var role = projectContext.UserRoleForDocument(guid, false);
					if (role == 127 || role == 4)
						continue;
					// If the role of the target role for confirmation does not match, the documents cannot be used in confirmation.
					if (role != confirmSettings.RoleForConfirmation)
					{
						invalid = true;
						break;
					}
				}

				// A mismatch only produces a warning, and the method still returns true below.
				if (invalid)
				{
					var msg = RentaZoResourceManager.Instance.GetString("ConfirmAllController.StatusNotAllowed.Caption");
					var caption = RentaZoResourceManager.Instance.GetString("ConfirmAllController.StatusNotAllowed.Message");
					MessageBox.Show(GuiContext.OwnerForm, caption, msg, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			// Resets the count that markBatchContainerItemsConfirmed increments for each confirmed
			// row.
			confirmedRowsCount = 0;
			return true;
		}

		/// <summary>
		/// Status is a flag set. For an unlocked row, the AnyStatus bit accepts the row at once.
		/// Otherwise TranslationState must pair with a chosen flag: 2000 with Translated, 3000 with
		/// NeedsRevision1, 3200 with Rejected, 5000 with Confirmed, and 1000 with Untranslated only
		/// when MatchRate is at least 100. For example, with Status = Translated|Rejected, a row in
		/// state 3200 passes and a row in state 3000 does not.
		/// </summary>
		protected override bool TranslationStatusIsOk(RowDecoration decoration)
		{
			if (!decoration.Locked)
			{
				if ((confirmSettings.Status & ConfirmAndUpdateEnums.Statuses.AnyStatus) > ConfirmAndUpdateEnums.Statuses.None)
				{
					return true;
				}
				if (decoration.TranslationState == 2000 && (confirmSettings.Status & ConfirmAndUpdateEnums.Statuses.Translated) > ConfirmAndUpdateEnums.Statuses.None)
				{
					return true;
				}
				if (decoration.TranslationState == 3000 && (confirmSettings.Status & ConfirmAndUpdateEnums.Statuses.NeedsRevision1) > ConfirmAndUpdateEnums.Statuses.None)
				{
					return true;
				}
				if (decoration.TranslationState == 3200 && (confirmSettings.Status & ConfirmAndUpdateEnums.Statuses.Rejected) > ConfirmAndUpdateEnums.Statuses.None)
				{
					return true;
				}
				if (decoration.TranslationState == 5000 && (confirmSettings.Status & ConfirmAndUpdateEnums.Statuses.Confirmed) > ConfirmAndUpdateEnums.Statuses.None)
				{
					return true;
				}
				if ((decoration.TranslationState == 1000 && decoration.MatchRate >= 100) && (confirmSettings.Status & ConfirmAndUpdateEnums.Statuses.Untranslated) > ConfirmAndUpdateEnums.Statuses.None)
				{
					return true;
				}
			}
			else if ((confirmSettings.Status & ConfirmAndUpdateEnums.Statuses.Locked) == ConfirmAndUpdateEnums.Statuses.Locked)
			{
				// A locked row ignores its TranslationState and passes only when every bit of the
				// Locked flag is set in Status.
				return true;
			}
			return false;
		}

		protected override bool ItemIsReadonly(IScopeItem item)
		{
			// Assumes the scope items are ScopeManager.ScopeItem, because the read-only check
			// needs the item's own TranslationDocument.
			return (item as ScopeManager.ScopeItem).TranslationDocument.Accessor.IsReadonly(item.RowIndex);
		}

		protected override bool ItemSourceEqualTargetForConfirm(IScopeItem item)
		{
			// When the user setting is off, rows are never reported as source-equals-target, so
			// the prompt below never appears.
			if (!UserApplicationData.Instance.WarnConfirmingSourceEqualsTargetSegments)
			{
				return false;
			}
			return ConfirmChecker.SourceEqualTarget(item.SourceSegment, item.TargetSegment, UserApplicationData.Instance.ConfirmSourceEqTargetOnlyContentWords, UserApplicationData.Instance.ConfirmSourceEqTargetIgnoreFormatting);
		}

		/// <summary>
		/// Turns the user's choice into one of the base class flags: confirm anyway, skip equal
		/// rows, or stop. Any other choice leaves all three flags unchanged.
		/// </summary>
		protected override void ConfirmSourceEqTarget()
		{
			SourceEqTargetConfirmForm sourceEqTargetConfirmForm = new SourceEqTargetConfirmForm();
			GuiContextHelper.ShowDialogFromBackgroundThread(GuiContext, sourceEqTargetConfirmForm);
			switch (sourceEqTargetConfirmForm.Choice)
			{
			case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Confirm:
				confirmSourceEqTarget = true;
				break;
			case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.ConfirmWhereDiffernent:
				skipTargetEqSource = true;
				break;
			case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Stop:
				stop = true;
				break;
			}
		}

		protected override void AddItemToBatchContainer(IScopeItem item)
		{
			// The TM entry info user name is the default. With UseOriginal, the committer for the
			// role chosen in DocumentRoleToUse replaces it. If that name is empty, or no role
			// matched and the default name was empty, DefaultUserName is used.
			string userName = ProjectTMManager.Instance.EntryInfo.UserName;
			if (confirmSettings.UserNameBehavior == ConfirmAndUpdateEnums.UserNameBehaviors.UseOriginal)
			{
				if (confirmSettings.DocumentRoleToUse == DocumentAssignmentRole.Translator)
				{
					userName = item.Decoration.GetTranslatorCommitUserName();
				}
				else if (confirmSettings.DocumentRoleToUse == DocumentAssignmentRole.Reviewer1)
				{
					userName = item.Decoration.GetReviewer1CommitUserName();
				}
				else if (confirmSettings.DocumentRoleToUse == DocumentAssignmentRole.Reviewer2)
				{
					userName = item.Decoration.GetReviewer2CommitUserName();
				}
				if (string.IsNullOrEmpty(userName))
				{
					userName = confirmSettings.DefaultUserName;
				}
			}
			Roles role = Roles.None;
			// With a confirmation role set, the row's role comes from the accessor and is mapped
			// to Roles. Without one, the project's confirm role is used.
			if (confirmSettings.RoleForConfirmation.HasValue)
			{
				var roleId = translationDoc.Accessor.UserRoleForConfirmAll(item.RowIndex, confirmSettings.RoleForConfirmation.Value);
				role = convertDocAssignmentRoleToRoles(roleId);
			}
			else
			{
				role = projectDocument.RoleForConfirm;
			}
			// Creation and modification both get the same UTC time and user. Preceding and
			// following source text give the entry its context, and subject, domain, client and
			// project come from the current TM entry info.
			TMEntry entry = new TMEntry(item.SourceSegment, item.TargetSegment, false, false, role, DateTime.UtcNow, userName, DateTime.UtcNow, userName, ProjectTMManager.Instance.EntryInfo.Subject, ProjectTMManager.Instance.EntryInfo.Domain, ProjectTMManager.Instance.EntryInfo.ClientID, ProjectTMManager.Instance.EntryInfo.ProjectID, translationDoc.Accessor.GetDocumentFullPathForRow(item.RowIndex), translationDoc.Accessor.GetPrecedingSource(item.RowIndex), translationDoc.Accessor.GetFollowingSource(item.RowIndex), item.Meta.ContextId, confirmSettings.TMCustomProperties);
			// Tagging the item with the document GUID and currentLangPair lets ApplyBatch pass
			// them to the MT handler.
			ConfirmedItem item2 = new ConfirmedItem(item.DocumentInfo.DocumentGuid, entry, item.SourceSegment, item.TargetSegment, currentLangPair);
			// The row index is stored beside the item so confirmed entries can be mapped back to
			// rows.
			entryBatchContainer.Add(item2, item.RowIndex);
		}

		/// <summary>
		/// An empty batch does nothing. Otherwise all entries go to the TM in one call, and the
		/// per-entry results go to the base class to note which rows to confirm. The MT handler
		/// then stores the source/target pairs, using the language pair and document GUID of the
		/// first item for the whole batch. The container is cleared so the next batch starts empty.
		/// </summary>
		protected override void ApplyBatch()
		{
			if (entryBatchContainer.Count == 0)
			{
				return;
			}
			int[] batchAddResult = ProjectTMManager.Instance.BatchAddEntry(entryBatchContainer.Objects.Select((ConfirmedItem ci) => ci.TMEntry).ToArray());
			RememberBatchContainerItemsConfirmed(batchAddResult);
			Segment[] sourceSegments = entryBatchContainer.Objects.Select((ConfirmedItem ci) => ci.SourceSegment).ToArray();
			Segment[] targetSegments = entryBatchContainer.Objects.Select((ConfirmedItem ci) => ci.TargetSegment).ToArray();
			var firstConfirmedEntry = entryBatchContainer.Objects.First();
			((IMTManagerCommon)translationDoc.MTHandler).StoreTranslationResult(firstConfirmedEntry.LanguagePair, firstConfirmedEntry.DocumentGuid, sourceSegments, targetSegments);
			entryBatchContainer.Clear();
		}

		protected override void EndBatchAddEntry()
		{
			ProjectTMManager.Instance.EndBatchAddEntry();
		}

		/// <summary>
		/// The results dialog is shown only when results exist and a GUI context is present. It
		/// runs on the progress form's thread with the current thread's parent form as owner.
		/// </summary>
		protected override void AfterExecuteConfirm()
		{
			if (result != null && GuiContext != null)
			{
				GuiContext.InvokeOnProgressForm(delegate
				{
					using (ConfirmAllResultForm confirmAllResultForm = new ConfirmAllResultForm(result))
					{
						ThreadParentFormHelper.CurrentThreadsParentForm.SetAsOwner(confirmAllResultForm);
						confirmAllResultForm.ShowDialog();
					}
				});
			}
		}

		/// <summary>
		/// Called as each document begins. It sets the progress maximum to the document's segment
		/// count, makes the document current for batching, and starts a fresh per-document result.
		/// </summary>
		private void documentProcessingStart(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
		{
			base.JobInfo.MaxProgress = segmCount;
			base.JobInfo.LogInfo(doc.Name);
			translationDoc = doc;

			perDocResult = new ConfirmAllResultPerDocInfo
			{
				DocumentName = doc.Name
			};
		}

		/// <summary>
		/// Called as each document ends. It flushes the rest of the batch, confirms the rows noted
		/// for this document, and clears that list so rows never carry over to the next document.
		/// </summary>
		private void documentProcessingEnd(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
		{
			docEndReached = true;
			ApplyBatch();
			markBatchContainerItemsConfirmed();
			rememberedConfirmationItems.Clear();
			perLangResult.PerDocResults.Add(perDocResult);
		}

		/// <summary>
		/// Called when the scope moves to a new target language. The open TM batch session is ended
		/// first, and the flag is cleared before the call so a failed end is logged and not
		/// retried. A new session opens on the primary or master TM unless updating is off or the
		/// language lacks TM permission. Per-language results are stored by language code, so a run
		/// of de, fr, de picks up the earlier de entry again.
		/// </summary>
		private void targetLanguageChanged(TranslationDocument translationDocument, LanguagePair newLangPair)
		{
			currentLangPair = newLangPair;

			if (hasTMBatchSession)
			{
				try
				{
					hasTMBatchSession = false;
					ProjectTMManager.Instance.EndBatchAddEntry();
				}
				catch (Exception ex)
				{
					Log.WriteError("ConfirmAllController: EndBatchAddEntry threw in targetLanguageChanged (invoked by ScopeManager)", ex);
				}
			}

			ConfirmAndUpdateEnums.UpdateTMBehaviors updateTMBehavior = confirmSettings.UpdateTMBehavior;
			if (updateTMBehavior != ConfirmAndUpdateEnums.UpdateTMBehaviors.None && !languagesWithoutTMPermission.Contains(newLangPair.Target.LangCode))
			{
                // Assumes the TM exists, which BeforeExecuteConfirm checked for each target
                // language.
                var tmInfo = updateTMBehavior == ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdatePrimary ? ProjectTMManager.Instance.GetPrimaryInfo(newLangPair.Target.LangCode) as TMProjectInfo : ProjectTMManager.Instance.GetMasterInfo(newLangPair.Target.LangCode) as TMProjectInfo;
				ProjectTMManager.Instance.BeginBatchAddEntry(tmInfo.GlobalInfo, TMBatchAddReason.BatchConfirmSession);
				hasTMBatchSession = true;
				string item;
				if (tmInfo.IsMaster && tmInfo.IsPrimary)
				{
					item = RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateResult.TMType.WorkingMaster");
				}
				else if (tmInfo.IsPrimary)
				{
					item = RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateResult.TMType.Working");
				}
				else
				{
					item = RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateResult.TMType.Master");
				}
				updatedTMs.Add(tmInfo.GlobalInfo.Name + " (" + item + ")");
			}
			if (perLangResult != null)
			{
				result.PerLangResults[perLangResult.Language] = perLangResult;
			}
			if (result.PerLangResults.ContainsKey(newLangPair.Target.LangCode))
			{
				perLangResult = result.PerLangResults[newLangPair.Target.LangCode];
			}
			else
			{
				perLangResult = new ConfirmAllResultPerLangInfo
				{
					PerDocResults = new List<ConfirmAllResultPerDocInfo>(),
					Language = newLangPair.Target.LangCode,
				};
			}
		}

		private void markBatchContainerItemsConfirmed(int itemCountAdded)
		{
			for (int i = 0; i < itemCountAdded; i++)
			{

                if (!translationDoc.Accessor.IsReadonly(rememberedConfirmationItems[i]))
				{
					translationDoc.ConfirmEntry(entryBatchContainer.Indices[i], false, false);
					rememberedConfirmationItems.Add(entryBatchContainer.Indices[i]);
				}
			}
		}

		/// <summary>
		/// Confirms the noted rows and skips read-only ones. Each row's TranslationState maps to a
		/// role: 3000 to Translator, 3200 to Reviewer1, 5000 to Reviewer2, and anything else to
		/// 127. When a confirmation role is set and differs from the accessor's role for the row,
		/// the row is confirmed again with that role. Every row that is not read-only adds one to
		/// confirmedRowsCount.
		/// </summary>
		private void markBatchContainerItemsConfirmed()
		{
			for (int i = 0; i < rememberedConfirmationItems.Count; i++)
			{
                var rowIndex = rememberedConfirmationItems[i];
				if (translationDoc.Accessor.IsReadonly(rowIndex))
				{
					continue;
				}
				ushort docAssignmentRole;
				switch (translationDoc.Accessor[rowIndex].Decoration.TranslationState)
				{
					case 3000:
						docAssignmentRole = DocumentAssignmentRole.Translator;
						break;
					case 3200:
						docAssignmentRole = DocumentAssignmentRole.Reviewer1;
						break;
					case 5000:
						docAssignmentRole = DocumentAssignmentRole.Reviewer2;
						break;
					default:
						docAssignmentRole = 127;
						break;
				}
				var roleForConfirmAll = translationDoc.Accessor.UserRoleForConfirmAll(rowIndex, confirmSettings.RoleForConfirmation);
				var autoLocked = (confirmSettings.RoleForConfirmation.HasValue) && (docAssignmentRole != roleForConfirmAll);
				if (autoLocked)
					translationDoc.ConfirmEntry(rowIndex, false, false, roleForConfirmAll);
				confirmedRowsCount++;

			}

		}

		/// <summary>
		/// Translator, Reviewer1 and Reviewer2 map one to one. Any other value gives Roles.None.
		/// </summary>
		private Roles convertDocAssignmentRoleToRoles(ushort docAssignmentRole)
		{
			var role = Roles.None;
			switch (docAssignmentRole)
			{
				case DocumentAssignmentRole.Translator:
					role = Roles.Translator;
					break;
				case DocumentAssignmentRole.Reviewer1:
					role = Roles.Reviewer1;
					break;
				case DocumentAssignmentRole.Reviewer2:
					role = Roles.Reviewer2;
					break;
			}
			return role;
		}

		/// <summary>
		/// With UpdateTMBehavior set to None, the base class skips writing to the TM.
		/// </summary>
		protected override bool DoNotUpdateTM => confirmSettings.UpdateTMBehavior == ConfirmAndUpdateEnums.UpdateTMBehaviors.None;
	}
}
