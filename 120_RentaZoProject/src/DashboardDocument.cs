/*
 * Document whose save, open, new, close and cleanup hooks do no work of their own beyond the base
 * close and reporting success on save and new; its one role is forwarding dashboard results to
 * whichever handler is assigned to DashbordResultCallback.
 */
using RentaZo.ApplicationFramework;
using DashboardResult = RentaZo.Application.RentaZoApp.DashboardResult;

namespace RentaZo.Project {
    public class DashboardDocument : Document {

        public delegate void DashboardResultCallbackHandler(DashboardResult dr);
        public DashboardResultCallbackHandler DashbordResultCallback;

        /// <summary>
        /// The delegate is invoked without a null check, so a handler must be assigned to
        /// DashbordResultCallback before any result arrives.
        /// </summary>
        internal void DashboardResult(DashboardResult dr) {
            DashbordResultCallback(dr);
        }

        public override bool OnSaveDocument(string filePath) {
            return true;
        }

        public override void OnOpenDocument(object openParam) {
            // do nothing
        }

        public override void OnCloseDocument() {
            base.OnCloseDocument();
        }

        public override bool OnNewDocument(string name) {
            return true;
        }

        public override void OnCleanup(string workingDirectory) {
            // no operation
       }

    }
}
