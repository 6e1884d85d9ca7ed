/*
 * Runs the registered checkers over segments in two modes. ProcessSegment checks one unit
 * interactively and appends results to the caller's lists; it runs simple checkers, then batch
 * checkers, then add-in checks. Batch mode needs a fixed order: InitBatchOperation, then
 * BatchProcessCollect for the units, then BatchProcessSegment. The collect phase fills the shared
 * batch infos that the two-phase checkers read later. Each checker gets its own
 * ErrorWarningRecorder tied to its registry and the configured severities.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.QA.QAAddins;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.QA
{
	public class QASegmentInfoProvider
	{
		#region Private instance fields
		
		/// <summary>
		/// The set of checker instances used by every call on this provider.
		/// </summary>
		private readonly QAChecksRegistry qaCheckers = new QAChecksRegistry();
		#endregion

		#region Information

		public Dictionary<string, string> GetProblemCodesAndNames()
		{
			return qaCheckers.GetProblemCodesAndNames();
		}
		#endregion

		#region ProcessSegment

		public void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ref List<SegmentCheckInfo> errors, ref List<SegmentCheckInfo> warnings, bool onlyFastProviders)
		{
			// Segments whose source or target text exceeds 5000 characters get no checks at all,
			// and the lists stay untouched. A length of 5001 is skipped, while 5000 is checked.
			if (unit.Source.FinalText.Length > 5000 || unit.Target.FinalText.Length > 5000)
			{
				return;
			}

			//run simple checkers
			foreach (QAChecksRegistry.CheckerWithProblemNameReg<QACheckerBase> checker in qaCheckers.EnumerateSimpleCheckers())
			{
				// Slow checkers are skipped only when the caller asks for fast providers only.
				if (!onlyFastProviders || checker.Checker.FastProvider)
				{
					if (checker.Checker.Enabled(ie.Config))
					{

						// A fresh recorder per checker binds that checker's registry. Every
						// recorder still appends to the same shared errors and warnings lists.
						ErrorWarningRecorder ewr = new ErrorWarningRecorder(errors, warnings, checker.ProblemNameReg, ie.Config.SeverityConfig);

						checker.Checker.ProcessSegment(unit, ie, ewr);
					}
				}
			}

			//run batch processors
			foreach (QAChecksRegistry.CheckerWithProblemNameReg<QABatchCheckerBase> checker in qaCheckers.EnumerateBatchCheckers())
			{
				if (!onlyFastProviders || checker.Checker.FastProvider)
				{
					if (checker.Checker.Enabled(ie.Config))
					{
						ErrorWarningRecorder ewr = new ErrorWarningRecorder(errors, warnings, checker.ProblemNameReg, ie.Config.SeverityConfig);
						checker.Checker.ProcessSegment(unit, ie, ewr);
					}
				}
			}

			//run the addin-implemented checkers
			bool isInteractiveEnvironment = !Bridarix.Utils.AppDefines.RunningInNonInteractiveEnvironment;
			// Add-in checks run only in an interactive environment and only when the add-in
			// manager can check segment by segment. Add-in results are keyed by row, and only the
			// entries for this unit's RowId are appended.
			if (isInteractiveEnvironment && QAAddinManager.Instance.CanPerformSegmentBySegmentQACheck())
			{
				QAAddinCheckResult addinCheckResult = QAAddinManager.Instance.PerformSegmentQACheck(unit, ie.LanguagePair.Source.LangCode);
				if (addinCheckResult.Errors.ContainsKey(unit.RowId))
				{
					errors.AddRange(addinCheckResult.Errors[unit.RowId]);
				}
				if (addinCheckResult.Warnings.ContainsKey(unit.RowId))
				{
					warnings.AddRange(addinCheckResult.Warnings[unit.RowId]);
				}
			}
		}

		/// <summary>
		/// The dictionary must come from InitBatchOperation. A missing entry for an enabled checker
		/// makes the indexer throw KeyNotFoundException.
		/// </summary>
		public void BatchProcessCollect(CheckableUnit unit, Guid documentId, QAEnvironment ie, Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase> batchInfosByChecker)
		{
			foreach (QAChecksRegistry.CheckerWithProblemNameReg<QATwoPhaseCheckerBase> checker in qaCheckers.EnumerateTwoPhaseCheckers())
			{
				if (checker.Checker.Enabled(ie.Config))
				{
					checker.Checker.CollectBatchInformation(unit.Source, unit.Target, unit.RowId, documentId, ie, batchInfosByChecker[checker.Checker]);
				}
			}
		}

		/// <summary>
		/// For each unit, the simple checkers run, then the two-phase checkers. After all units,
		/// each batch checker runs once over the whole array. onlyFastProviders filtering and
		/// add-in checks do not apply in this path, and results go into per-unit lists instead of
		/// the caller's.
		/// </summary>
		public BatchProcessResult[] BatchProcessSegment(CheckableUnit[] units, Guid documentId, QAEnvironment ie, Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase> batchInfosByChecker)
		{
			if (units == null) throw new ArgumentNullException(nameof(units));
			if (ie == null) throw new ArgumentNullException(nameof(ie));

			if (units.Length == 0) throw new ArgumentException("units of zero length");

			List<BatchProcessResult> ret = new List<BatchProcessResult>(units.Select(unit => new BatchProcessResult(unit)));

			QASeverityConfiguration severityConfig = ie.Config.SeverityConfig;
			foreach (var row in ret)
			{
				//run single-segment checkers
				foreach (QAChecksRegistry.CheckerWithProblemNameReg<QACheckerBase> checker in qaCheckers.EnumerateSimpleCheckers())
				{
					if (checker.Checker.Enabled(ie.Config))
					{
						// Matched by type name. ConfigValidity is skipped when no document ID is
						// given.
						if (checker.Checker.GetType().Name == nameof(QA.XmlCheckers.ConfigValidity) && documentId == Guid.Empty)
						{
							continue;
						}

						ErrorWarningRecorder ewr = new ErrorWarningRecorder(row.Errors, row.Warnings, checker.ProblemNameReg, ie.Config.SeverityConfig);

						checker.Checker.ProcessSegment(row.Unit, ie, ewr);
					}
				}

				//run segment processors of two-phase checkers
				foreach (QAChecksRegistry.CheckerWithProblemNameReg<QATwoPhaseCheckerBase> checker in qaCheckers.EnumerateTwoPhaseCheckers())
				{
					if (checker.Checker.Enabled(ie.Config))
					{
						ErrorWarningRecorder ewr = new ErrorWarningRecorder(row.Errors, row.Warnings, checker.ProblemNameReg, ie.Config.SeverityConfig);
						checker.Checker.ProcessSegment(row.Unit, ie, ewr, batchInfosByChecker[checker.Checker]);
					}
				}
			}

			//run multiple-segment checkers
			foreach (QAChecksRegistry.CheckerWithProblemNameReg<QABatchCheckerBase> checker in qaCheckers.EnumerateBatchCheckers())
			{
				if (checker.Checker.Enabled(ie.Config))
				{
					// The units array and the recorders array are built from ret in the same
					// order, so recorder i writes into the lists of unit i.
					checker.Checker.ProcessSegments(ret.Select(q => q.Unit).ToArray(), ie, ret.Select(q => new ErrorWarningRecorder(q.Errors, q.Warnings, checker.ProblemNameReg, ie.Config.SeverityConfig)).ToArray());
				}
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Creates a batch info for every two-phase checker, enabled or not, so the lookups in the
		/// later phases find a key.
		/// </summary>
		public Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase> InitBatchOperation()
		{
			Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase> ret = new Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase>();
			foreach (var checker in qaCheckers.EnumerateTwoPhaseCheckers())
			{
				ret[checker.Checker] = checker.Checker.Init();
			}
			return ret;
		}

		/// <summary>
		/// Holds one unit together with the errors and warnings its checks produced during
		/// BatchProcessSegment.
		/// </summary>
		public class BatchProcessResult
		{
			public readonly CheckableUnit Unit;

			public readonly List<SegmentCheckInfo> Errors = new List<SegmentCheckInfo>();
			public readonly List<SegmentCheckInfo> Warnings = new List<SegmentCheckInfo>();

			public BatchProcessResult(CheckableUnit unit)
			{
				Unit = unit;
			}
		}
		#endregion
	}
}
