/*
 * Ties the viewer process's lifetime to the preview tool manager. Start runs a background wait on
 * either the stop signal or a system-wide named event. When the named event fires and a process
 * named Rigi.Viewer is found, the wrapper creates the service adapter, reports Connect and watches
 * for the process to exit. On exit it disconnects, disposes the adapter and waits again, so
 * connections repeat for each viewer launch until Stop. Content and highlight requests from the
 * manager are forwarded to the current adapter.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.Rigi
{
    internal class RigiProtocolWrapper : ProtocolWrapperBase
    {
        /// <summary>
        /// Manual-reset, so once Stop sets it, every later wait returns at once.
        /// </summary>
        private readonly ManualResetEvent stopSignal;

        /// <summary>
        /// Created on each viewer start and set back to null on exit or Stop.
        /// </summary>
        private RigiPreviewServiceAdapter serviceAdapter;

        public RigiProtocolWrapper(IPreviewToolManagerForWrappers previewToolManager, string settingsFilePath) : base(previewToolManager, settingsFilePath)
        {
            this.stopSignal = new ManualResetEvent(false);
        }

        /// <summary>
        /// async void: errors thrown inside the task, such as a failed Subscribe, are not seen by
        /// the caller, so they are logged here.
        /// </summary>
        private async void waitForRigiToStart()
        {
            try
            {
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // https://msdn.microsoft.com/en-US/library/vstudio/system.threading.eventwaithandle.aspx
                EventWaitHandle[] handles = new[] { this.stopSignal, new EventWaitHandle(false, EventResetMode.AutoReset, "RigiViewerEventWaitHandle") };
                var signaledHandleIndex = EventWaitHandle.WaitAny(handles);
                var signaledHandle = handles[signaledHandleIndex];

                if (signaledHandle == this.stopSignal)
                {
                    return;
                }

                // Takes the first process with that name; if none is found, nothing connects and
                // this wait ends.
                var viewerProcess = Process.GetProcessesByName("Rigi.Viewer").FirstOrDefault();
                if (viewerProcess != null)
                {
                    viewerProcess.Exited += this.onViewerProcessExited;
                    // The Exited handler is attached before EnableRaisingEvents so that no exit
                    // event is missed.
                    viewerProcess.EnableRaisingEvents = true;

                    // Runs on the background task, so an exception from the adapter constructor
                    // reaches the catch below through the await.
                    this.onViewerProcessStarted();
                }
            });
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError("Waiting for the Rigi viewer failed.", ex);
            }
        }

        private void onViewerProcessStarted()
        {
            // The adapter subscribes in its constructor, so Connect is reported only after the
            // subscription succeeded.
            this.serviceAdapter = new RigiPreviewServiceAdapter(this.PreviewToolManager);
            this.PreviewToolManager.Connect(RigiHelper.RigiPreviewToolId, ProtocolWrapperTypes.Rigi);
        }

        private void onViewerProcessExited(object sender, EventArgs e)
        {
            // Exited is raised on a worker thread; the manager is told first, then the pipe is
            // closed, and then a new wait is started for the next launch.
            this.PreviewToolManager.Disconnect(RigiHelper.RigiPreviewToolId);

            if (this.serviceAdapter != null)
            {
                this.serviceAdapter.Dispose();
                this.serviceAdapter = null;
            }

            this.waitForRigiToStart();
        }

        #region Abstract overrides

        public override void Start()
        {
            this.waitForRigiToStart();
        }

        public override void Stop()
        {
            // The adapter is disposed before the stop signal is set, which ends any wait still
            // pending.
            if (this.serviceAdapter != null)
            {
                this.serviceAdapter.Dispose();
                this.serviceAdapter = null;
            }
            this.stopSignal.Set();
        }

        public override ProtocolWrapperBaseAddress GetBaseAddress()
        {
            // Has no base address; UpdateBaseAddress below is not supported.
            return null;
        }

        public override void UpdateBaseAddress(string newBaseAddress)
        {
            throw new NotSupportedException();
        }

        protected override void HandleOnConnectionEstablished(Guid previewToolId, bool newRegistration)
        {
        }

        protected override void HandleUpdateContent(Guid previewToolId, PreviewPart[] previewParts)
        {
            this.serviceAdapter.UpdateContentInPreviewTool(previewParts);
        }

        protected override void HandleChangeHighlight(Guid previewToolId, PreviewPartWithFocusedRange[] activePreviewParts)
        {
            // Only the first active part is forwarded, and an empty array is ignored.
            if (activePreviewParts.Length != 0)
            {
                this.serviceAdapter.ChangeHighlightInPreviewTool(activePreviewParts[0]);
            }
        }

        protected override void HandleUpdatePreviewPartIds(Guid previewToolId, string[] previewPartIds)
        {
        }

        protected override void LoadSettings()
        {
        }

        #endregion
    }
}
