using System;
using System.IO;

namespace RentaZo.QAInterfaces
{
	/// <summary>
	/// A QA add-in's checker for one segment, used the same way as IBatchQAChecker.
	/// </summary>
	public interface ISegmentLevelQAChecker : IDisposable
	{
		Stream GetStreamForSegment();
		Stream PerformCheck(Stream request, string format);
		void FinishedProcessingAnswer(Stream response);
	}
}
