using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;

namespace RentaZo.Translation.LTTimeLogging.Common
{
    /// <summary>
    /// Base of the time logging view models: the timelogs to send and their upload to the server of
    /// the project (written from its derived view models and the logging windows; no part holds it).
    /// </summary>
    public abstract class LoggingViewModel : ViewModelBase
    {
        protected readonly string serverUrl;
        protected readonly Guid projectGuid;

        protected LoggingViewModel(string serverUrl, Guid projectGuid)
        {
            this.serverUrl = serverUrl;
            this.projectGuid = projectGuid;
        }

        /// <summary>The timelogs the upload sends.</summary>
        protected abstract IEnumerable<LTTimelog> Timelogs { get; }

        private LTSyncStates syncState = LTSyncStates.Idle;
        public LTSyncStates SyncState
        {
            get { return syncState; }
            private set { Set(nameof(SyncState), ref syncState, value); }
        }

        /// <summary>Sends the timelogs and reports whether the server took them all.</summary>
        protected abstract Task<UploadResult> ExecuteUpload();

        /// <summary>
        /// Runs the upload once at a time; a failure of the connection is reported as an unsuccessful
        /// result with the general error text.
        /// </summary>
        public async Task<UploadResult> UploadAsync()
        {
            SyncState = LTSyncStates.Started;
            UploadResult result;
            try
            {
                result = await ExecuteUpload();
            }
            catch (Exception ex)
            {
                RentaZo.Common.Application.ExceptionHandler.Instance.ProcessException(ex, false);
                result = new UploadResult(false, RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.General.Unknown"));
            }
            SyncState = result.Success ? LTSyncStates.Succeeded : LTSyncStates.Failed;
            return result;
        }

        /// <summary>Stops what the view model still runs in the background (the window was closed).</summary>
        public virtual void Cancel()
        {
        }
    }
}
