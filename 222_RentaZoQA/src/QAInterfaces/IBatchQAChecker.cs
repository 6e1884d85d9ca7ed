using System;
using System.IO;

namespace RentaZo.QAInterfaces
{
	/// <summary>
	/// A QA add-in's checker for a whole document: the program writes the exported document into the request stream,
	/// the add-in answers with a stream in the same format, and is told when the answer has been read.
	/// </summary>
	public interface IBatchQAChecker : IDisposable
	{
		Stream GetStreamForDocument(int segmentCount);
		Stream PerformCheck(Stream request, int segmentCount, string format);
		void FinishedProcessingAnswer(Stream response);
	}
}
