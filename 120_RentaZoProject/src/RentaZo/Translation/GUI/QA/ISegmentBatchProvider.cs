using System;
using RentaZo.Common;
using RentaZo.Project;

namespace RentaZo.Translation.GUI.QA
{
	/// <summary>
	/// A provider that checks a whole scope in two passes (collecting, then processing), as
	/// SegmentInfoProviderService.HandleBatchChecking runs it. Written from that caller (no part
	/// holds it): the members it calls.
	/// </summary>
	public interface ISegmentBatchProvider : ISegmentInfoProvider
	{
		void InitBatchOperation();

		void BatchProcessSegment(ISegmentInfoCheckableUnit unit, string trDocName, Guid documentId, IInfoProviderEnvironment ie,
			SegmentInfoCollection errors, SegmentInfoCollection warnings, BatchCheckType checkType);

		void FinishBatchOperation();
	}
}
