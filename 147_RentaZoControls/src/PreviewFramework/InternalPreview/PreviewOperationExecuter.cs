using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    /// <summary>
    /// Runs one document's preview operations on its preview control, one at a time and in order, on a thread of its own,
    /// and reports each outcome (the exception it threw, if any) through OperationExecutionFinished. A queued update takes
    /// in the labels of an update added after it; a queued highlight change is replaced by a newer one. Stop drops what is
    /// queued; HasWork is true while something is queued or running.
    /// (In no part of the first commit: written from IPreviewOperationExecuter, PreviewOperationExecuterFactory and the
    /// operations.)
    /// </summary>
    internal class PreviewOperationExecuter : IPreviewOperationExecuter
    {
        private readonly Guid documentGuid;
        private readonly IPreviewControl previewControl;
        private readonly LinkedList<PreviewOperationBase> queue = new LinkedList<PreviewOperationBase>();
        private readonly object syncRoot = new object();
        private bool running;
        private bool stopped;

        public event OperationExecutionFinishedDelegate OperationExecutionFinished;

        public PreviewOperationExecuter(Guid documentGuid, IPreviewControl previewControl)
        {
            this.documentGuid = documentGuid;
            this.previewControl = previewControl;
        }

        public bool HasWork
        {
            get
            {
                lock (syncRoot)
                    return running || queue.Count > 0;
            }
        }

        public void AddOperation(PreviewOperationBase operation)
        {
            lock (syncRoot)
            {
                if (stopped)
                    return;
                PreviewOperationBase last = queue.LastOrDefault();
                if (last is UpdateOperation && operation is UpdateOperation)
                    ((UpdateOperation)last).Merge((UpdateOperation)operation);
                else if (last != null && last.OperationType == PreviewOperationType.UpdateHighlight && operation.OperationType == PreviewOperationType.UpdateHighlight)
                    queue.Last.Value = operation;
                else
                    queue.AddLast(operation);
                if (!running)
                {
                    running = true;
                    ThreadPool.QueueUserWorkItem(state => work());
                }
            }
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                stopped = true;
                queue.Clear();
            }
        }

        private void work()
        {
            while (true)
            {
                PreviewOperationBase operation;
                lock (syncRoot)
                {
                    if (queue.Count == 0)
                    {
                        running = false;
                        return;
                    }
                    operation = queue.First.Value;
                    queue.RemoveFirst();
                }
                Exception exception = null;
                try
                {
                    operation.Execute(previewControl);
                }
                catch (Exception e)
                {
                    exception = e;
                }
                OperationExecutionFinished?.Invoke(new OperationExecutionResult(operation, documentGuid, exception));
            }
        }
    }
}
