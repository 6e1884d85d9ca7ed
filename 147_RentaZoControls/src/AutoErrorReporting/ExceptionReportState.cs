/*
 * Records whether an exception report is to be sent; NotSet is 0, so it is the default.
 */
namespace RentaZo.Controls.AutoErrorReporting
{
    public enum ExceptionReportState
    {
        NotSet,
        SendReport,
        DoNotSendReport
    }
}
