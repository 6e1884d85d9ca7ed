using System;
using System.Threading.Tasks;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Creates a Document instance in a background task.
	/// </summary>
	public class LazyDocumentLoader
	{
		private readonly Task<Document> loaderTask;

		private Document myDocument;
		private bool isResultStored;

		public LazyDocumentLoader(Func<Document> docProducerFunction)
		{
			// LongRunning gives the load a dedicated thread, not a thread-pool worker.
			loaderTask = Task.Factory.StartNew<Document>(() =>
					{
						return docProducerFunction();
					}, TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// IsCompleted is also true when the task faulted or was cancelled, so true does not mean a
		/// document is available.
		/// </summary>
		public bool IsDocumentValid { get { return loaderTask.IsCompleted; } }
		
		/// <summary>
		/// Returns the <see cref="Document" /> instance when it's ready.
		/// </summary>
		public Document Document
		{
			get
			{
				if (!isResultStored)
				{
					// Blocks the caller until loading finishes. A failure in the loader is
					// rethrown as AggregateException on each access, because the result is stored
					// only after success.
					myDocument = loaderTask.Result;
					isResultStored = true;
				}
				return myDocument;
			}
		}
	}
}
