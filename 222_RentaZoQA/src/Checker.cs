/*
 * Defines the checker hierarchy that the QA runner drives. Every checker reports whether it is
 * enabled for a configuration and whether it is fast, and it processes one segment into an
 * ErrorWarningRecorder. Two-phase checkers are used in order: Init creates a batch info,
 * CollectBatchInformation is fed each segment, and then the batch-info overload of ProcessSegment
 * checks segments. Batch checkers take parallel arrays of units and recorders. A single segment
 * sent to a batch checker is wrapped as one-element arrays.
 */
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.QA.QAAddins;
using RentaZo.TranslationEnvironment.Common;
using Bridarix.Utils;
using System;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA
{
	#region Checker interfaces and abstract base classes

	internal abstract class QATwoPhaseCheckerBase : QACheckerBase, IQATwoPhaseChecker
	{
		public abstract void CollectBatchInformation(Segment sourceSeg, Segment targetSeg, Guid rowId, Guid documentId, QAEnvironment ie, QACheckerBatchInfoBase batchInfo);
		public abstract QACheckerBatchInfoBase Init();

		public abstract void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr, QACheckerBatchInfoBase batchInfo);
		/// <summary>
		/// Sealed to throw, so a two-phase checker can only run through the overload that carries
		/// batch info, and only after Init and the collect phase.
		/// </summary>
		public sealed override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			throw new NotSupportedException("This method should not be called on a two-phase checker. Use ProcessSegment with batch info instead.");
		}
	}

	/// <summary>
	/// Casts the untyped batch info to TBatchInfo. Passing an object produced by a different
	/// checker's Init throws InvalidCastException.
	/// </summary>
	internal abstract class QATwoPhaseCheckerBase<TBatchInfo> : QATwoPhaseCheckerBase
		where TBatchInfo : QACheckerBatchInfoBase
	{
		protected abstract void CollectBatchInformation(Segment sourceSeg, Segment targetSeg, Guid rowId, Guid documentId, QAEnvironment ie, TBatchInfo batchInfo);
		protected abstract TBatchInfo InitBatchInfo();

		protected abstract void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr, TBatchInfo batchInfo);

		public sealed override void CollectBatchInformation(Segment sourceSeg, Segment targetSeg, Guid rowId, Guid documentId, QAEnvironment ie, QACheckerBatchInfoBase batchInfo)
		{
			CollectBatchInformation(sourceSeg, targetSeg, rowId, documentId, ie, (TBatchInfo)batchInfo);
		}

		public sealed override QACheckerBatchInfoBase Init()
		{
			return InitBatchInfo();
		}

		public sealed override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr, QACheckerBatchInfoBase batchInfo)
		{
			ProcessSegment(unit, ie, ewr, (TBatchInfo)batchInfo);
		}
	}

	internal abstract class QABatchCheckerBase : QACheckerBase
	{
		public abstract void ProcessSegments(CheckableUnit[] unit, QAEnvironment ie, ErrorWarningRecorder[] ewr);
		
		/// <summary>
		/// unit[0] pairs with ewr[0]. Implementations must keep the two arrays index-aligned.
		/// </summary>
		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			ProcessSegments(new[] { unit }, ie, new[] { ewr });
		}
	}

	internal abstract class QACheckerBase
	{
		public abstract void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr);
		/// <summary>
		/// Defaults to true. When QASegmentInfoProvider.ProcessSegment is called with
		/// onlyFastProviders, it skips checkers that override this to false.
		/// </summary>
		public virtual bool FastProvider => true;

		public abstract bool Enabled(QAConfigurations qaConfig);
	}

	#endregion Checker interfaces and abstract base classes
}
