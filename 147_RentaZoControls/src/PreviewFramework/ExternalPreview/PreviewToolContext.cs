/*
 * Binds one preview tool id to a protocol wrapper and to an executer that runs operations from the
 * supplied queue through that wrapper. Operations can be added at any time, but execution starts
 * only once StartOperationExecuter hands the wrapper to the executer. The executer's
 * unavailability signal is re-raised as PreviewToolBecameUnavailable, with this context as sender.
 */
using System;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    internal class PreviewToolContext : IDisposable
    {
        private readonly Guid previewToolId;
        private readonly ProtocolWrapperBase protocolWrapper;
        private readonly PreviewToolOperationExecuter<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter> operationExecuter;

        public event EventHandler PreviewToolBecameUnavailable;

        public PreviewToolContext(Guid previewToolId,
                                  ProtocolWrapperBase protocolWrapper,
                                  PreviewToolOperationQueue<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter> operationQueue)
        {
            this.previewToolId = previewToolId;
            this.protocolWrapper = protocolWrapper;
            this.operationExecuter = new PreviewToolOperationExecuter<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter>(
                operationQueue);

            this.operationExecuter.PreviewToolBecameUnavailable += onPreviewToolBecameUnavailable;
        }

        public Guid PreviewToolId
        {
            get { return previewToolId; }
        }

        public void StartOperationExecuter()
        {
            this.operationExecuter.Start(this.protocolWrapper);
        }

        public void AddOperation(PreviewToolOperationBase operation)
        {
            this.operationExecuter.AddOperation(operation);
        }

        public void Dispose()
        {
            // Unsubscribing before StopExecution means any unavailability reported while stopping
            // is not passed on. The wrapper is told last, with the tool id, once execution has
            // been asked to stop.
            this.operationExecuter.PreviewToolBecameUnavailable -= onPreviewToolBecameUnavailable;

            this.operationExecuter.StopExecution();
            this.protocolWrapper.OnPreviewToolContextDisposed(this.previewToolId);
        }

        private void onPreviewToolBecameUnavailable(object sender, EventArgs e)
        {
            this.PreviewToolBecameUnavailable?.Invoke(this, EventArgs.Empty);
        }
    }
}
