/*
 * Commands a TransPDF task view can issue, each taking that task's view model. Cancel, discard and
 * OCR payment are asynchronous, and only PayForOcrAsync yields a bool result.
 */
using System.Threading.Tasks;

namespace RentaZo.Controls.TransPDF.Ui
{
    public interface ITransPDFTaskCommandHandler

    {
        void AddToProject(TransPDFTaskViewModel viewModel);
        Task CancelAsync(TransPDFTaskViewModel viewModel);
        Task DiscardAsync(TransPDFTaskViewModel viewModel);
        Task<bool> PayForOcrAsync(TransPDFTaskViewModel viewModel);
        void SaveComparisonPdf(TransPDFTaskViewModel viewModel);
        void SaveFinalPdf(TransPDFTaskViewModel viewModel);
        void SavePreviewPdf(TransPDFTaskViewModel viewModel);
        void ShowDetails(TransPDFTaskViewModel viewModel);
    }
}
