/*
 * Launches an external preview tool from a startup command, keeps its process, and owns a fresh
 * operation queue that callers read through OperationQueue. When the process exits by itself,
 * PreviewToolClosed is raised. Dispose detaches from the exit event first, so a tool stopped
 * through Dispose does not raise that event.
 */
using System;
using System.Diagnostics;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    internal class PreviewToolAutoStartupContext : IDisposable
    {
        private readonly Guid previewToolId;
        private readonly string previewPartIdRegex;
        private readonly Process previewToolProcess;
        private readonly PreviewToolOperationQueue<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter> operationQueue;

        public event EventHandler PreviewToolClosed;

        public PreviewToolAutoStartupContext(
            Guid previewToolId, string previewPartIdRegex, string autoStartupCommand)
        {
            this.previewToolId = previewToolId;
            this.previewPartIdRegex = previewPartIdRegex;

            this.previewToolProcess = Process.Start(autoStartupCommand);
            // Without this the Process never raises Exited, so PreviewToolClosed would never fire.
            this.previewToolProcess.EnableRaisingEvents = true;
            this.previewToolProcess.Exited += onPreviewToolProcessExited;

            this.operationQueue = new PreviewToolOperationQueue<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter>();
        }

        public Guid PreviewToolId
        {
            get { return previewToolId; }
        }

        public PreviewToolOperationQueue<PreviewToolOperationBase, IProtocolWrapperForOperationExecuter> OperationQueue
        {
            get { return operationQueue; }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Passing false releases the Process handle but leaves the tool running. The HasExited
        /// check avoids calling Kill on a process that is already gone.
        /// </summary>
        public void Dispose(bool stopPreviewTool)
        {
            previewToolProcess.Exited -= onPreviewToolProcessExited;

            if (stopPreviewTool && !previewToolProcess.HasExited)
            {
                previewToolProcess.Kill();
            }

            previewToolProcess.Dispose();
        }

        private void onPreviewToolProcessExited(object sender, EventArgs e)
        {
            this.PreviewToolClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
