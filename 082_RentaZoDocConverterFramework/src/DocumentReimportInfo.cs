/*
 * Holds, read-only, the name, target language and three file paths of one document in the reimport
 * list; the constructor stores each argument unchanged, with no check for null or empty values.
 */
namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Holds an item from the reimport document list in the reimport dialog
    /// </summary>
    public class DocumentReimportInfo
    {
        public readonly string DocumentName;
        public readonly string TargetLang;
        public readonly string OrigFilePath;
        public readonly string SkeletonPath;
        public readonly string OrigExportPath;

        public DocumentReimportInfo(string documentName, string targetLang, string origFilePath, string skeletonPath, string origExportPath)
        {
            DocumentName = documentName;
            TargetLang = targetLang;
            OrigFilePath = origFilePath;
            SkeletonPath = skeletonPath;
            OrigExportPath = origExportPath;
        }
    }
}
