using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
	/// <summary>
	/// Threaded processing of a list of items (files, documents) one by one under one progress form: the base of 120's
	/// document import, export, delivery and corpus controllers. No part holds it: written from those subclasses.
	/// A subclass fills <see cref="items"/>, then calls <see cref="run"/>.
	/// </summary>
	public abstract class MultiFileAsyncProcessingBase<T> : AsyncProcessingBase
	{
		/// <summary>
		/// The items to process, in order.
		/// </summary>
		protected List<T> items;

		/// <summary>
		/// Items processed without a noncritical error. Each item is counted before it is processed and taken off
		/// again if it fails (a subclass that skips an item lowers it itself).
		/// </summary>
		protected int successFileCount;

		/// <summary>
		/// Per item (same index): whether it was processed without a noncritical error.
		/// </summary>
		protected bool[] successPerFiles;

		/// <summary>
		/// A noncritical error of one item stops the whole run (otherwise it is logged and the next item follows).
		/// </summary>
		protected bool stopOnNoncriticalError;

		/// <summary>
		/// (An older member, set by 237's ServerProjectTranslationDocExportOnServerController, which exports on the server
		/// with no user.) <see cref="run"/> processes the items in the caller's thread with no progress form: the steps of
		/// the threaded run in the same order; a failure reaches the caller as an exception (a cancelled preparation as
		/// ProcessingCancelledException). Off by default: the threaded run with its progress form.
		/// </summary>
		public bool ExecInCallersThread;

		protected MultiFileAsyncProcessingBase(Bridarix.Utils.IParentForm ownerForm)
			: base(ownerForm)
		{
		}

		protected MultiFileAsyncProcessingBase(System.Windows.Forms.Form ownerForm)
			: base(ownerForm)
		{
		}

		/// <summary>
		/// The final message of the progress form: {0} the items done, {1} all items.
		/// </summary>
		protected abstract string summaryTemplate { get; }

		/// <summary>
		/// The line logged after the last item.
		/// </summary>
		protected abstract string footerTemplate { get; }

		protected abstract void processFile(int fileIndex, T item);

		/// <summary>
		/// The progress one item counts for.
		/// </summary>
		protected virtual long getFileProgress(int fileIndex, T item)
		{
			return 1;
		}

		/// <summary>
		/// The progress of all items.
		/// </summary>
		protected virtual long calculateMaxProgress()
		{
			long max = 0;
			for (int i = 0; i < items.Count; i++)
				max += getFileProgress(i, items[i]);
			return max;
		}

		/// <summary>
		/// Runs on the UI thread before the progress form is shown; false stops the run.
		/// </summary>
		protected virtual bool prepareOperationInMainThread()
		{
			return true;
		}

		protected virtual void prepareOperationInBackgroundThread()
		{
		}

		/// <summary>
		/// Processes all items in one step where the subclass can (e.g. one file for all documents); true when it did.
		/// </summary>
		protected virtual bool ProcessItemsInBatch()
		{
			return false;
		}

		protected virtual void finalizeOperationInBackgroundThread()
		{
		}

		/// <summary>
		/// Runs on the UI thread after the background part ended (also after a cancel or an error).
		/// </summary>
		protected virtual void finalizeOperationInMainThread()
		{
		}

		protected virtual void run()
		{
			if (!prepareOperationInMainThread())
				return;
			successFileCount = 0;
			successPerFiles = new bool[items.Count];
			if (ExecInCallersThread)
				execInCallersThread();
			else
				execInBackgroundWithProgress(processItems, progressCaption);
			finalizeOperationInMainThread();
		}

		private void execInCallersThread()
		{
			cancelled = false;
			try
			{
				if (prepareOperationInMainThreadWithProgressFormShown())
					throw new ProcessingCancelledException();
				processItems();
			}
			catch (Exception ex)
			{
				hasError = true;
				processingException = ex;
				throw;
			}
			finally
			{
				handleFinish();
			}
		}

		private void processItems()
		{
			prepareOperationInBackgroundThread();
			int total = items.Count;
			setMaxProgressForAll((int)calculateMaxProgress());
			// A batch step handles every item at once (it may empty the list first) and marks every result successful.
			if (ProcessItemsInBatch())
				successFileCount = total;
			else
			{
				long done = 0;
				for (int i = 0; i < items.Count; i++)
				{
					if (IsCancelled)
						throw new ProcessingCancelledException();
					long fileProgress = getFileProgress(i, items[i]);
					setMaxProgress((int)fileProgress);
					resetProgress(false);
					successFileCount++;
					successPerFiles[i] = true;
					try
					{
						processFile(i, items[i]);
					}
					catch (ProcessingNoncriticalException e)
					{
						successFileCount--;
						successPerFiles[i] = false;
						if (stopOnNoncriticalError)
							throw;
						warningCount++;
						signalWarning(e.Message);
					}
					done += fileProgress;
					setBothProgresses((int)fileProgress, (int)done, true);
				}
			}
			finalizeOperationInBackgroundThread();
			finalMessage = string.Format(summaryTemplate, successFileCount, total);
			if (!string.IsNullOrEmpty(footerTemplate))
				appendProgressLine(footerTemplate);
		}
	}
}
