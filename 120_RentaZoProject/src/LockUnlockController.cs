/*
 * Locks or unlocks translation segments as a job that reports progress. Execute checks that a
 * project is open, pauses document GUI refresh events, runs the job in a progress form, then
 * resumes the events and fires one document change event. DoJob builds a ScopeManager either from
 * an explicit list of document GUIDs or from the scope in the settings, walks every segment and
 * decides for each one whether to set its lock flag. The ScopeManager calls documentProcessStarted
 * and documentProcessEnded around each document to write log lines and reset per-document
 * progress.
 */
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project
{
	public class LockUnlockController : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		private ProjectDocument projectDocument;

		/// <summary>
		/// When non-null, limits processing to the translation infos with these GUIDs; only the
		/// public constructor sets it, so a job started by Execute uses settings.Scope.
		/// </summary>
		private List<Guid> documentGuids;

		private LockUnlockSettings settings;

		/// <summary>
		/// Throws ApplicationException before any events are suspended if no project is open. The
		/// finally block resumes document events and fires one change event for the project even if
		/// the job throws, so the GUI refreshes once and not once per segment.
		/// </summary>
		public static void Execute(Form ownerForm, ProjectDocument projectDoc, LockUnlockSettings settings)
		{
			if (RentaZoApp.Instance.CurrentProject == null)
			{
				throw new ApplicationException("No open project!");
			}
			try
			{
				GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);
				LockUnlockController job = new LockUnlockController(projectDoc, settings);
				ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm, false, false);
			}
			finally
			{
				GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDoc.ProjectGuid);
			}
		}

		private LockUnlockController(ProjectDocument projectDoc, LockUnlockSettings settings)
		{
			projectDocument = projectDoc;
			this.settings = settings;
			base.JobInfo.Description = (settings.LockSegments ? RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.Lock.ProgressTitle") : RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.Unlock.ProgressTitle"));
		}

		/// <summary>
		/// Copies each listed LockSegmentsSettings field into a new LockUnlockSettings; Scope is
		/// not copied, so this path takes its scope from documentGuids.
		/// </summary>
		public LockUnlockController(ProjectDocument projectDoc, List<Guid> documentGuids, LockSegmentsSettings settings)
		{
			projectDocument = projectDoc;
			this.documentGuids = documentGuids;
			this.settings = new LockUnlockSettings
			{
				LockSegments = settings.LockSegments,
				ConditionalLock = settings.ConditionalLock,
				LockUnlockConfirmed = settings.LockUnlockConfirmed,
				LockUnlockProofread = settings.LockUnlockProofread,
				LockUnlockReviewer1Confirmed = settings.LockUnlockRev1Confirmed,
				LockUnlockPreTranslated = settings.LockUnlockPreTranslated,
				LockUnlockRepetitions = settings.LockUnlockRepetitions,
				LockUnlockNonRepetitions = settings.LockUnlockNonRepetitions,
				LockUnlockDifferentLanguage = settings.LockUnlockDifferentLanguage,
				DifferentLanguageMinSegmentLength = settings.DifferentLanguageMinSegmentLength
			};
		}

		public override void DoJob()
		{
			ScopeManagerOptions options = new ScopeManagerOptions((ScopeManager.TranslationDocumentProcessingDelegate)documentProcessStarted, (ScopeManager.TranslationDocumentProcessingDelegate)documentProcessEnded, projectDocument);
			ScopeManager scopeManager;
			if (documentGuids != null)
			{
				scopeManager = new ScopeManager(projectDocument.TranslationInfos.Where((ProjectTranslationDocumentInfo d) => documentGuids.Contains(d.DocumentGuid)).ToArray(), options)
				{
					UndoMessage = (settings.LockSegments ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.LockSegments") : RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.UnlockSegments"))
				};
			}
			else
			{
				scopeManager = new ScopeManager(settings.Scope, options);
			}
			using (ScopeManager manager = scopeManager)
			{
				// The global maximum is the segment count of the whole scope, while
				// documentProcessStarted resets CurrentProgress for each document.
				base.JobInfo.MaxGlobalProgress = manager.NumberOfSegmentsInScope;
				base.JobInfo.CurrentGlobalProgress = 0;
				base.JobInfo.CurrentProgress = 0;
				foreach (ScopeManager.ScopeItem item in manager)
				{
					// Segments in documents that cannot lock are skipped but still counted toward
					// progress.
					if (item.TranslationDocument.Accessor.CanLockSegments)
					{
						bool lockIt = true;
						bool locked = false;
						// With ConditionalLock, a segment is chosen if any enabled criterion
						// matches: one of the listed translation state codes, or its repetition
						// status. With no criterion enabled, nothing is chosen. Without
						// ConditionalLock and without the different-language option, lockIt stays
						// true and every segment is chosen.
						if (settings.ConditionalLock)
						{
							bool flag = settings.LockUnlockConfirmed && item.Decoration.TranslationState == 3000;
							bool flag2 = settings.LockUnlockProofread && item.Decoration.TranslationState == 5000;
							bool flag3 = settings.LockUnlockPreTranslated && item.Decoration.TranslationState == 1000;
							bool flag4 = settings.LockUnlockNonRepetitions && !projectDocument.TranslationDocRepetitionInfo[item.TranslationDocument.DocumentGuid, item.RowID].IsRepetition;
							bool flag5 = settings.LockUnlockRepetitions && projectDocument.TranslationDocRepetitionInfo[item.TranslationDocument.DocumentGuid, item.RowID].IsRepetition;
							bool flag6 = settings.LockUnlockReviewer1Confirmed && item.Decoration.TranslationState == 3200;
							lockIt = (flag ||
							flag2 ||
							flag3 ||
							flag4 ||
							flag5 || 
							flag6);
						}
						else if (settings.LockUnlockDifferentLanguage && !item.SourceSegment.FinalView.IsEmptyText)
						{
							// Runs only when ConditionalLock is off and the source text is
							// non-empty. A segment is chosen, and marked locked, when its source
							// does not match the project source language under the minimum length
							// setting.
							lockIt = (locked = !item.SourceSegment.MatchesLanguage(projectDocument.SourceLangCode, settings.DifferentLanguageMinSegmentLength));
						}
						// Only different-language segments reach this branch: an empty target gets
						// a copy of the source and state 2000 before the lock flag is set.
						if (locked && item.TargetSegment.FinalView.IsEmpty)
						{
							item.TranslationDocument.Accessor.SetTarget(item.RowIndex, item.SourceSegment);
							item.TranslationDocument.Accessor.SetTranslationStateNotConfirmed(item.RowIndex, 2000);
						}
						if (lockIt)
						{
							// Passes LockSegments, so in unlock mode the same selection is
							// unlocked.
							item.TranslationDocument.Accessor.SetLocked(item.RowIndex, settings.LockSegments);
						}
					}
					base.JobInfo.CurrentProgress++;
					base.JobInfo.CurrentGlobalProgress++;
					// Cancellation is checked after each segment, so the current segment finishes
					// first and the using block still disposes the manager.
					if (base.JobInfo.IsCancelled)
					{
						break;
					}
				}
			}
		}

		private void documentProcessStarted(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
		{
			// Log headings and indentation are written only for scopes other than selections, but
			// the progress maximum is reset for every document.
			if (settings.Scope != Scope.Selection && settings.Scope != Scope.SelectionAndSubsegments)
			{
				if (settings.LockSegments)
				{
					base.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.LockingSegments"), doc.Name));
				}
				else
				{
					base.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.UnlockingSegments"), doc.Name));
				}
				base.JobInfo.LogInfo(CommonProgressTexts.Indent0);
			}
			base.JobInfo.MaxProgress = segmCount;
			base.JobInfo.CurrentProgress = 0;
		}

		private void documentProcessEnded(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
		{
			// Matches the indent from documentProcessStarted under the same scope condition, so
			// the log nesting stays balanced.
			if (settings.Scope != Scope.Selection && settings.Scope != Scope.SelectionAndSubsegments)
			{
				base.JobInfo.LogInfo(CommonProgressTexts.Outdent0);
			}
		}
	}
}
