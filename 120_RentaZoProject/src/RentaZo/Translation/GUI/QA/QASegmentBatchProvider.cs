using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.QA;

namespace RentaZo.Translation.GUI.QA
{
	/// <summary>
	/// In no part: 222's QA module registers its checker registry (QASegmentInfoProvider) with SegmentInfoProviderService
	/// as a segment-change listener and batch processor, and its run controller hands it to HandleBatchChecking. The
	/// service runs ISegmentBatchProvider objects, so the registry is run through this provider: the service's unit and
	/// environment are handed to the registry as its own CheckableUnit and QAEnvironment, and its findings are added to
	/// the service's collections. A unit whose environment carries no QA configuration is not checked.
	/// </summary>
	internal class QASegmentBatchProvider : ISegmentBatchProvider
	{
		private readonly QASegmentInfoProvider registry;
		private Dictionary<IQATwoPhaseChecker, QACheckerBatchInfoBase> batchInfos;

		public QASegmentBatchProvider(QASegmentInfoProvider registry)
		{
			this.registry = registry ?? throw new ArgumentNullException(nameof(registry));
		}

		public bool TurnedOn => true;

		public bool FastProvider => true;

		public IEnumerable<int> ProviderIDs => new[] { (int)ErrorWarningProviderID.QAProviderID };

		public bool Enabled => true;

		public void ProcessSegment(ISegmentInfoCheckableUnit unit, string trDocName, Guid documentId, IInfoProviderEnvironment ie,
			SegmentInfoCollection errors, SegmentInfoCollection warnings, bool onlyFastProviders, bool onlyErrors)
		{
			if (!(ie is QAEnvironment qaEnv) || qaEnv.Config == null)
				return;
			var qaErrors = new List<SegmentCheckInfo>();
			var qaWarnings = new List<SegmentCheckInfo>();
			registry.ProcessSegment(toQAUnit(unit), qaEnv, ref qaErrors, ref qaWarnings, onlyFastProviders);
			add(errors, qaErrors);
			if (!onlyErrors)
				add(warnings, qaWarnings);
		}

		public void InitBatchOperation()
		{
			batchInfos = registry.InitBatchOperation();
		}

		public void BatchProcessSegment(ISegmentInfoCheckableUnit unit, string trDocName, Guid documentId, IInfoProviderEnvironment ie,
			SegmentInfoCollection errors, SegmentInfoCollection warnings, BatchCheckType checkType)
		{
			if (!(ie is QAEnvironment qaEnv) || qaEnv.Config == null)
				return;
			if (checkType == BatchCheckType.InfoCollecting)
			{
				registry.BatchProcessCollect(toQAUnit(unit), documentId, qaEnv, batchInfos);
				return;
			}
			foreach (QASegmentInfoProvider.BatchProcessResult result in registry.BatchProcessSegment(new[] { toQAUnit(unit) }, documentId, qaEnv, batchInfos))
			{
				add(errors, result.Errors);
				add(warnings, result.Warnings);
			}
		}

		public void FinishBatchOperation()
		{
			batchInfos = null;
		}

		private static CheckableUnit toQAUnit(ISegmentInfoCheckableUnit unit)
		{
			return new CheckableUnit(unit.Source, unit.Target, new ReadOnlyCollection<Comment>(new List<Comment>()), unit.MaxLength, unit.RowId,
				null, null, -1, CheckableUnit.UnitSources.Document);
		}

		private static void add(SegmentInfoCollection to, IEnumerable<SegmentCheckInfo> found)
		{
			if (to == null)
				return;
			foreach (SegmentCheckInfo info in found)
				to.Add(new SegmentInfo { GeneratorId = (int)info.GeneratorId, Code = info.Code, ProblemName = info.ProblemName_NotLocalized });
		}
	}
}
