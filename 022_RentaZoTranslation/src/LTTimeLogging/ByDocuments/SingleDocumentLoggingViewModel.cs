/*
 * View model for logging time against exactly one document. Setting the document starts its
 * download, and the sync set is a one-element array holding that document. When a create request
 * returns errors, the rejection message shows this document's current work time and does not use
 * the error details.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Translation.LTTimeLogging.Common;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace RentaZo.Translation.LTTimeLogging.ByDocuments
{
    public class SingleDocumentLoggingViewModel : DocumentLoggingViewModel
    {
        private DocumentTimelog document;

        public DocumentTimelog Document
        {
            get => document;
            private set
            {
                document = value;
                // Not awaited; the only assignment is in the constructor, so the download starts
                // during construction, after the base constructor has run.
                DownloadAsync();
            }
        }

        public override IEnumerable<DocumentTimelog> DocumentsToSync
        {
            get => new[] { Document };
        }

        public SingleDocumentLoggingViewModel(
            DocumentTimelog documentTimelog,
            string serverUrl,
            Guid projectGuid,
            Task<Dictionary<LTTimelogID, int>> getEditTimeTask,
            CancellationTokenSource getEditTimeCanceller
        ) : base(serverUrl, projectGuid, getEditTimeTask, getEditTimeCanceller)
        {
            // Checked before assignment, so DownloadAsync never starts for a null document.
            if (documentTimelog == null)
                throw new System.InvalidOperationException("Document cannot be null!");

            Document = documentTimelog;
        }

        protected override string CreateRejectionMessage(IEnumerable<LTTimelogCreateError> errors)
        {
            // No errors means no message: null is returned rather than an empty string.
            if (errors.Count() == 0)
            {
                return null;
            }

            string textMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.Text");
            string documentFailedTime = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.Document.FailedTime");

            StringBuilder errorMessage = new StringBuilder();
            errorMessage.AppendLine(textMessage);
            errorMessage.AppendLine();
            // Only the error count is used; the text always shows the document's current work
            // time.
            errorMessage.AppendLine($"{documentFailedTime} {Document.CurrentWorkTime.ToLocalizedString()}");

            return errorMessage.ToString();
        }
    }
}
