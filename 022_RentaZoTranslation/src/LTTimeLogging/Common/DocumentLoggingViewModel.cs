using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Translation.LTTimeLogging.Common.Communication;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;

namespace RentaZo.Translation.LTTimeLogging.Common
{
    /// <summary>
    /// Base of the view models that log time on documents: loads the time already logged and the
    /// edit time of each document, proposes the time to log, and uploads the entered times
    /// (written from SingleDocumentLoggingViewModel, MultiDocumentLoggingViewModel and their views; no part holds it).
    /// </summary>
    public abstract class DocumentLoggingViewModel : LoggingViewModel
    {
        private readonly Task<Dictionary<LTTimelogID, int>> getEditTimeTask;
        private readonly CancellationTokenSource getEditTimeCanceller;

        protected DocumentLoggingViewModel(string serverUrl, Guid projectGuid, Task<Dictionary<LTTimelogID, int>> getEditTimeTask, CancellationTokenSource getEditTimeCanceller)
            : base(serverUrl, projectGuid)
        {
            this.getEditTimeTask = getEditTimeTask;
            this.getEditTimeCanceller = getEditTimeCanceller;
        }

        /// <summary>The documents whose times are shown and sent.</summary>
        public abstract IEnumerable<DocumentTimelog> DocumentsToSync { get; }

        /// <summary>True when the edit time of the documents is calculated (a task for it was given).</summary>
        public bool EditRecordingIsEnabled => getEditTimeTask != null;

        protected override IEnumerable<LTTimelog> Timelogs => DocumentsToSync.Select(d => d.CreateTimelog());

        /// <summary>The message shown when the server rejected some timelogs; null when nothing is to be shown.</summary>
        protected abstract string CreateRejectionMessage(IEnumerable<LTTimelogCreateError> errors);

        /// <summary>
        /// Waits for the edit times and sets them on the documents. Without edit recording the edit
        /// time counts as zero, so the proposal only waits for the logged time.
        /// </summary>
        public async Task GetEditTimeAsync()
        {
            if (getEditTimeTask == null)
            {
                foreach (var doc in DocumentsToSync)
                    doc.SetTotalEditTimeFromMinutes(0);
                return;
            }

            Dictionary<LTTimelogID, int> editTimes;
            try
            {
                editTimes = await getEditTimeTask;
            }
            catch (OperationCanceledException)
            {
                return;
            }

            foreach (var doc in DocumentsToSync)
            {
                var entry = editTimes.FirstOrDefault(kv => doc.EqualsOnID(kv.Key));
                doc.SetTotalEditTimeFromMinutes(entry.Key == null ? 0 : entry.Value);
            }
        }

        /// <summary>Loads from the server the time the user has logged so far on each document.</summary>
        protected async Task DownloadAsync()
        {
            var docs = DocumentsToSync.Where(d => d != null).ToArray();
            var ids = docs.Select(d => d.CreateTimelogID()).ToArray();
            LTTimelogDownloadResult downloaded;
            try
            {
                downloaded = await Task.Run(() =>
                {
                    IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Auto);
                    return spm.GetDocumentTimelogs(ids);
                }).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                RentaZo.Common.Application.ExceptionHandler.Instance.ProcessException(ex, false);
                return;
            }

            foreach (var doc in docs)
            {
                int minutes = downloaded.logs.Where(l => doc.EqualsOnID(l.ID)).Sum(l => l.Minutes);
                doc.SetTotalLoggedTimeFromMinutes(minutes);
            }
        }

        /// <summary>
        /// Sends the documents' times. "Success" (and "PseudoSuccess") yield no message, "PartialSuccess"
        /// lists the rejected documents, every other result goes through ErrorMessageManager.
        /// </summary>
        protected override async Task<UploadResult> ExecuteUpload()
        {
            var uploader = new LTTimelogUploader(serverUrl, Timelogs);
            LTTimelogUploadResult result = await uploader.RunUploadAsync();

            if (!TimeLoggingErrors.IsError(result.Result))
            {
                string message = CreateRejectionMessage(result.RejectedLogs ?? new LTTimelogCreateError[0]);
                return new UploadResult(message == null, message);
            }
            return new UploadResult(false, ErrorMessageManager.GetErrorMessage(result.Result));
        }

        public override void Cancel()
        {
            getEditTimeCanceller?.Cancel();
        }
    }
}
