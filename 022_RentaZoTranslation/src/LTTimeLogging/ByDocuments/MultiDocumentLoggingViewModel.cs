using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Translation.LTTimeLogging.Common;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;

namespace RentaZo.Translation.LTTimeLogging.ByDocuments
{
    /// <summary>
    /// Logs time on several documents at once, one row each (written from its callers,
    /// DocumentLoggingDialogFactory and MultiDocumentLoggingView; no part holds it).
    /// </summary>
    public class MultiDocumentLoggingViewModel : DocumentLoggingViewModel
    {
        public ObservableCollection<DocumentTimelog> Documents { get; }

        public override IEnumerable<DocumentTimelog> DocumentsToSync => Documents;

        public MultiDocumentLoggingViewModel(
            IEnumerable<DocumentTimelog> documentTimelogs,
            string serverUrl,
            Guid projectGuid,
            Task<Dictionary<LTTimelogID, int>> getEditTimeTask,
            CancellationTokenSource getEditTimeCanceller
        ) : base(serverUrl, projectGuid, getEditTimeTask, getEditTimeCanceller)
        {
            Documents = new ObservableCollection<DocumentTimelog>(documentTimelogs);
            // Not awaited: the rows fill in when the logged times arrive.
            _ = DownloadAsync();
        }

        /// <summary>
        /// Null when there are no errors; otherwise the error text, a blank line and one line per
        /// rejected document with the time that failed.
        /// </summary>
        protected override string CreateRejectionMessage(IEnumerable<LTTimelogCreateError> errors)
        {
            if (!errors.Any())
                return null;

            string textMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.Text");
            string documentFailedTime = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.Document.FailedTime");

            var errorMessage = new StringBuilder();
            errorMessage.AppendLine(textMessage);
            errorMessage.AppendLine();
            foreach (var error in errors)
            {
                var doc = Documents.FirstOrDefault(d => d.EqualsOnID(error.ID));
                if (doc != null)
                    errorMessage.AppendLine($"{doc.Name}: {documentFailedTime} {doc.CurrentWorkTime.ToLocalizedString()}");
            }
            return errorMessage.ToString();
        }
    }
}
