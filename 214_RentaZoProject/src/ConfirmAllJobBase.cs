/*
 * Confirms every translation with an accepted status and a non-empty target in a scope, either
 * batching it for a translation-memory update or only remembering its row, and totals rows, words
 * and characters. DoJob creates the scope manager, stops early when BeforeExecuteConfirm returns
 * false, resets the batch state, walks the scope and calls AfterExecuteConfirm, disposing the
 * scope manager in every case. The loop shares protected flags with the derived hooks, rereading
 * stop and skipTargetEqSource after ConfirmSourceEqTarget. The base class ends the memory batch
 * session when hasTMBatchSession is set.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.Common.Application;
using System;
using System.Linq;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
	/// <summary>
	/// OptionalField lets data serialized without these fields still deserialize, leaving the
	/// nullable counts null.
	/// </summary>
	[System.Serializable]
	[JobResultType]
	public class ConfirmAllResultInfo
	{
		public int FullRowCount;
		[System.Runtime.Serialization.OptionalField]
		public int? RowsConfirmed;
		[System.Runtime.Serialization.OptionalField]
		public int? RowsUpdated;
		[System.Runtime.Serialization.OptionalField]
		public string UpdatedTM;
		public int FullWordCount;
		public int FullCharCount;
		/// <summary>
		/// Keyed by target language; storing a language again replaces its earlier entry.
		/// </summary>
		public Dictionary<string, ConfirmAllResultPerLangInfo> PerLangResults;
	}

	[System.Serializable]
	public class ConfirmAllResultPerLangInfo
	{
		public string Language;
		public List<ConfirmAllResultPerDocInfo> PerDocResults;
	}

	[System.Serializable]
	public class ConfirmAllResultPerDocInfo
	{
		public string DocumentName;
		public int FullRowCount;
		public int FullWordCount;
		public int FullCharCount;
	}

	public abstract class ConfirmAllJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
	{
		/// <summary>
		/// Target languages whose confirmed rows are remembered instead of being sent to the
		/// memory.
		/// </summary>
		protected List<string> languagesWithoutTMPermission = new List<string>();

		/// <summary>
		/// Holds items waiting for a memory update, up to AppConfigData.BatchSize; ApplyBatch
		/// writes them out.
		/// </summary>
		protected ObjectBatchContainer<ConfirmedItem> entryBatchContainer;
		protected Scope scope;
		protected IScopeManager scopeManager;
		protected bool hasTMBatchSession;

		/// <summary>
		/// Row indices of confirmed items that were not written to a memory.
		/// </summary>
		protected List<int> rememberedConfirmationItems;

		protected bool confirmSourceEqTarget;
		protected bool skipTargetEqSource;
		/// <summary>
		/// Once set, the remaining items are skipped, and docEndReached decides whether the loop
		/// breaks or keeps skipping.
		/// </summary>
		protected bool stop;
		protected ConfirmAllResultInfo result;

		protected ConfirmAllResultPerLangInfo perLangResult;
		protected ConfirmAllResultPerDocInfo perDocResult;
		protected bool docEndReached;

		protected int confirmedRowsCount;
		protected List<string> updatedTMs;

		protected ConfirmAllJobBase()
		{
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Translation.ConfirmTranslation");
		}
		
		abstract protected IScopeManager CreateScopeManager();

		public override void DoJob()
		{
			// Stored in the field so the hooks can use it, and kept in a local so the finally
			// block disposes this instance.
			IScopeManager scopeManager = this.scopeManager = CreateScopeManager();
			try
			{
				if (!BeforeExecuteConfirm())
				{
					return;
				}

				entryBatchContainer = new ObjectBatchContainer<ConfirmedItem>(AppConfigData.BatchSize);
				rememberedConfirmationItems = new List<int>();
				confirmedRowsCount = 0;
				updatedTMs = new List<string>();

				confirmTranslationForScope();

				AfterExecuteConfirm();
			}
			finally
			{
				if (scopeManager != null)
				{
					scopeManager.Dispose();
				}
			}
		}

		private void confirmTranslationForScope()
		{
			int emptySegments = 0;
			int updatedSegments = 0;

			result = new ConfirmAllResultInfo();
			result.PerLangResults = new Dictionary<string, ConfirmAllResultPerLangInfo>();

			JobInfo.MaxGlobalProgress = scopeManager.NumberOfSegmentsInScope;

			try
			{
				confirmSourceEqTarget = false;
				skipTargetEqSource = false;
				stop = false;
				// Progress advances for every item, including the ones that are then skipped.
				foreach (IScopeItem scopeItem in scopeManager)
				{
					if (stop)
					{
						if (docEndReached)
						{
							break;
						}
						else
						{
							continue;
						}
					}

					++JobInfo.CurrentGlobalProgress;
					++JobInfo.CurrentProgress;

					if (JobInfo.IsCancelled)
					{
						break;
					}

					// Only items with an acceptable status and non-empty target text are
					// confirmed. Empty targets are counted in emptySegments, and everything else
					// is skipped silently.
					if (TranslationStatusIsOk(scopeItem.Decoration) && !scopeItem.TargetSegment.FinalView.IsEmpty)
					{
						if (ItemSourceEqualTargetForConfirm(scopeItem))
						{
                            if (skipTargetEqSource)
                            {
                                continue;
                            }

							if (!confirmSourceEqTarget)
							{
								ConfirmSourceEqTarget();

								if (stop)
								{
									docEndReached = false;
									continue;
								}
								if (skipTargetEqSource)
								{
									continue;
								}
							}
						}

						// With memory updates off or no permission for the language, only the row
						// index is kept; otherwise the item joins the batch and counts as updated.
						if (DoNotUpdateTM || languagesWithoutTMPermission.Contains(scopeItem.DocumentInfo.TargetLangCode))
						{
							rememberedConfirmationItems.Add(scopeItem.RowIndex);
						}
						else
						{
							updatedSegments++;
							AddItemToBatchContainer(scopeItem);
						}

						// Totals use the source word and character counts, and include both
						// remembered and batched rows.
						result.FullRowCount++;
						result.FullWordCount += scopeItem.Decoration.SourceWordCount;
						result.FullCharCount += scopeItem.Decoration.SourceCharCount;

						// perDocResult must already be set by derived code before the first item
						// is counted here.
						perDocResult.FullRowCount++;
						perDocResult.FullWordCount += scopeItem.Decoration.SourceWordCount;
						perDocResult.FullCharCount += scopeItem.Decoration.SourceCharCount;

						if (entryBatchContainer.IsFull())
						{
							ApplyBatch();
						}
					}
					else if (scopeItem.TargetSegment.FinalView.IsEmpty)
					{
						emptySegments++;
					}
				}

				// Only the per-language result still pending at the end is stored here.
				if (perDocResult != null)
				{
					result.PerLangResults[perLangResult.Language] = perLangResult;
				}

				ApplyBatch();
				result.RowsConfirmed = confirmedRowsCount;
				result.RowsUpdated = updatedSegments;
				result.UpdatedTM = DoNotUpdateTM ? RentaZoResourceManager.Instance.GetString("ConfirmAndUpdateResult.NA") : string.Join(Environment.NewLine, updatedTMs);
				// The flag is cleared before ending the session so the finally block does not end
				// it a second time; a failure is logged, not rethrown.
				if (hasTMBatchSession)
				{
					try
					{
						hasTMBatchSession = false;
						EndBatchAddEntry();
					}
					catch (Exception ex)
					{
						Bridarix.Utils.Log.WriteError("ConfirmAllController: EndBatchAddEntry threw after operation finished entire scope", ex);
					}
				}
			}
			catch (TMReadOnlyException)
			{
				// A read-only or exclusive-open failure ends the loop with a warning. The final
				// flush and the counts are skipped, so RowsConfirmed and RowsUpdated stay null.
				JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMReadonly"));
			}
			catch (TBReadOnlyException)
			{
				JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBReadonly"));
			}
			catch (TMExclusionException)
			{
                JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMExclusiveOpen"));
			}
			catch (TBExclusionException)
			{
                JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBExclusiveOpen"));
			}
			finally
			{
				if (hasTMBatchSession)
				{
					hasTMBatchSession = false;
					try
					{
						EndBatchAddEntry();
					}
					catch (Exception ex)
					{
						Bridarix.Utils.Log.WriteError("ConfirmAllController: EndBatchEntry threw in finally block", ex);
					}
				}
			}

			if (JobInfo.IsCancelled)
			{
				return;
			}
			
			// The confirmed count is FullRowCount, which includes remembered rows as well as rows
			// sent to a memory.
			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Translation.NumOfConfirmedSegments") + result.FullRowCount.ToString() + "\r\n" + RentaZoResourceManager.Instance.GetString("Translation.NumOfEmptySegments") + emptySegments.ToString());
		}

		/// <summary>
		/// Turns positions within the current batch into the values kept in
		/// entryBatchContainer.Indices and records them as confirmed.
		/// </summary>
		protected void RememberBatchContainerItemsConfirmed(int[] indicesAdded)
		{
			foreach (int index in indicesAdded)
			{
				rememberedConfirmationItems.Add(entryBatchContainer.Indices[index]);
			}
		}
		
		abstract protected bool BeforeExecuteConfirm();

		abstract protected bool TranslationStatusIsOk(RowDecoration decoration);

		abstract protected bool ItemIsReadonly(IScopeItem item);
		
		abstract protected bool ItemSourceEqualTargetForConfirm(IScopeItem item);

		abstract protected void ConfirmSourceEqTarget();

		abstract protected void AddItemToBatchContainer(IScopeItem item);

		abstract protected void ApplyBatch();

		abstract protected void EndBatchAddEntry();

		abstract protected void AfterExecuteConfirm();

		abstract protected bool DoNotUpdateTM { get; }

		/// <summary>
		/// Holds one batched confirmation: its document, memory entry, source and target segments
		/// and language pair, all fixed at construction.
		/// </summary>
		protected class ConfirmedItem
		{
			public readonly Guid DocumentGuid;
			public readonly TMEntry TMEntry;
			public readonly Segment SourceSegment;
			public readonly Segment TargetSegment;
			public readonly LanguagePair LanguagePair;


			public ConfirmedItem(
				Guid documentGuid,
				TMEntry tmEntry,
				Segment sourceSegment,
				Segment targetSegment,
				LanguagePair languagePair
			)
			{
				DocumentGuid = documentGuid;
				TMEntry = tmEntry;
				SourceSegment = sourceSegment;
				TargetSegment = targetSegment;
				LanguagePair = languagePair;
			}
		}
	}
}
