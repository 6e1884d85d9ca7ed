/*
 * Lets a long-running preview creation report its progress and check for cancellation.
 */
namespace RentaZo.DocConverters.RegexText
{
    public interface IPreviewCreationProcessFormController
    {
        long GetCurrentProgress();
        void SetCurrentProgress(long progress);
        bool IsCancelling();
    }
}
