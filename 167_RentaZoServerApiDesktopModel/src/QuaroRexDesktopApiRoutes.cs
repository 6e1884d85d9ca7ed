/*
 * Groups the desktop API's route strings as constants, with one nested class per controller. Each
 * route is the controller segment, a slash and an action name. ApiPath is kept separate and is not
 * part of any route string.
 */
namespace RentaZo.Server.Api.Desktop.Model;

public static class QuaroRexDesktopApiRoutes
{
    public const string ApiPath = "memoqdesktopapi";

    public static class Discovery
    {
        /// <summary>
        /// Private, unlike the other controllers' segments, so outside code can only reach the full
        /// Index route.
        /// </summary>
        private const string Controller = "discovery";
        /// <summary>
        /// Constant interpolation combines constants at compile time, giving "discovery/index", so
        /// these values can serve as attribute arguments.
        /// </summary>
        public const string Index = $"{Controller}/index";
    }

    public static class Hello
    {
        public const string Controller = "hello";
        public const string Greetings = $"{Controller}/greeting";
    }

    public static class ServerDocumentManager
    {
        public const string Controller = "server-document-manager";

        public const string Synchronize = $"{Controller}/synchronize";
        /// <summary>
        /// The two begin-synchronize routes differ only by suffix: one takes a file id, the other
        /// raw bytes.
        /// </summary>
        public const string BeginSynchronize_ByFileId = $"{Controller}/begin-synchronize-by-file-id";
        public const string BeginSynchronize_ByBytes = $"{Controller}/begin-synchronize-by-bytes";
        public const string QuickSynchronize = $"{Controller}/quick-synchronize";

        public const string CheckBeforeSynchronization = $"{Controller}/check-before-synchronization";
        public const string DeliverDocument = $"{Controller}/deliver-document";
        public const string DeliverDocumentDivision = $"{Controller}/deliver-document-division";
        public const string BeginGetDocuments = $"{Controller}/begin-get-documents";
        public const string BeginGetDocumentsForCheckout = $"{Controller}/begin-get-documents-for-checkout";
        public const string BeginGetDocumentSkeletonsForExport = $"{Controller}/begin-get-document-skeletons-for-export";
        public const string BeginCreateDocumentMinorVersion = $"{Controller}/begin-create-document-minor-version";

        /// <summary>
        /// Routes from here on deal with document versions and differences.
        /// </summary>
        public const string ListMajorVersions = $"{Controller}/list-major-versions";
        public const string BeginGetDocumentVersion = $"{Controller}/begin-get-document-version";
        public const string BeginGetSegmentVersions = $"{Controller}/begin-get-segment-versions";
        public const string BeginRevertToMinorVersion = $"{Controller}/begin-revert-to-minor-version";
        public const string BeginExportDifferencesAsDocx = $"{Controller}/begin-export-differences-as-docx";
    }
}
