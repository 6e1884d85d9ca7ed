/*
 * Internal contract for reading and setting a long progress value and checking for cancellation.
 */
namespace RentaZo.DocConverters.XML
{
    internal interface IXmlTaglistUpdateProcessFormController
    {
        long GetCurrentProgress();
        void SetCurrentProgress(long progress);
        bool IsCancelling();
    }
}
