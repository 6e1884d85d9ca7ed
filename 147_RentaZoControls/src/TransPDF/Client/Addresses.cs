/*
 * Holds the relative endpoint paths of the remote translation service and joins them to a base
 * address. TransPDFClient builds one instance and calls GetAddress with one of these constants for
 * each request. The constants are relative and end in a slash, so the base address needs its own
 * trailing slash for the joined text to form a valid URL.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    internal class Addresses
    {
        public const string BuildComparisonPdf = "segments/remote_translate_pdf/";
        public const string BuildPreviewOrFinalPdf = "segments/remote_translate_pdf/";
        public const string BuildXliff = "segments/remote_build_xliff/";
        public const string DeleteFile = "segments/remote_delete/";
        public const string DownloadComparisonPdf = "segments/download_comparison_pdf2/";
        public const string DownloadPreviewOrFinalPdf = "segments/remote_download_pdf2/";
        public const string DownloadXliff = "segments/remote_download_xliff2/";
        public const string FinalFee = "segments/remote_get_final_fee/";
        public const string Login = "accounts/remote_login/";
        public const string Logout = "accounts/remote_logout/";
        public const string OcrDocId = "segments/get_ocr_doc_id/";
        public const string Progress = "segments/remote_task_status/";
        public const string ProcessPdf = "segments/remote_export2/";
        public const string SupportedLanguages = "segments/get_languages/";
        public const string UploadPdf = "segments/remote_upload/";
        public const string UploadXliff = "segments/remote_upload_xliff/";

        /// <summary>
        /// Default base, used when the parameterless constructor is chosen.
        /// </summary>
        private string baseAddress = "https://transpdf.iceni.com/";

        public Addresses()
        {
        }

        public Addresses(string baseAddress)
        {
            this.baseAddress = baseAddress;
        }

        /// <summary>
        /// Joins by plain concatenation and adds or removes no slashes, so Login resolves to the
        /// base followed directly by "accounts/remote_login/".
        /// </summary>
        public string GetAddress(string relativeAddress) => this.baseAddress + relativeAddress;
    }
}
