/*
 * Extension methods on IExportPathProvider that derive default export names and paths.
 * GetDefaultPath joins the user's document folder, the name from GetDocumentName and the extension
 * from GetExtension, and can insert the target language code between name and extension.
 */
using System.IO;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk.Export;

namespace RentaZo.Project.TranslationDocImportExport
{
    public static class ExportDocumentHelper
    {
        /// <summary>
        /// Views use their display name. Other documents use the source file's name without its
        /// extension. When IsCCConnected is set, the version is first removed from the source path.
        /// </summary>
        public static string GetDocumentName(this IExportPathProvider ep, ProjectDocumentBase projectDoc)
        {
            if (ep.DocumentInfo.IsView)
            {
                return ep.DocumentInfo.Name;
            }
            else
            {
                if (!projectDoc.IsCCConnected)
                {
                    return Path.GetFileNameWithoutExtension(ep.DocumentInfo.SourceFilePath);
                }
                else
                {
                    return Path.GetFileNameWithoutExtension(CpPathHelper.GetImportPathWithoutVersion(ep.DocumentInfo.SourceFilePath));
                }
            }
        }

        public static string GetExtension(this IExportPathProvider ep, ExportModes exportMode)
        {
            if (exportMode == ExportModes.PlainText)
            {
                return ".txt";
            }
            // Falls back to the source file's extension when the export path has none; for
            // example, an export path without an extension and a source a.docx give .docx.
            string ext = Path.GetExtension(ep.ExportPath);
            if (string.IsNullOrEmpty(ext))
            {
                ext = Path.GetExtension(ep.DocumentInfo.SourceFilePath);
            }
            return ext;
        }

        public static string GetDefaultPath(this IExportPathProvider ep, ProjectDocumentBase projectDoc, ExportModes exportMode, bool appendLangCode)
        {
            // For this converter filter the result is the export path's directory, not a file
            // path, and exportMode and appendLangCode are ignored.
            if (ep.DocumentInfo.FilterName == "RentaZo.DocConverters.BinaryResourceConverter.BinaryResourceConverter")
            {
                return Path.GetDirectoryName(ep.ExportPath);
            }
            string documentPath = UserApplicationData.Instance.DocumentPath;
            string ext = ep.GetExtension(exportMode);
            if (appendLangCode)
            {
                // For example, name Manual, target language de and extension .docx give
                // Manual_de.docx inside the document folder.
                return Path.Combine(documentPath, $"{ep.GetDocumentName(projectDoc)}_{ep.DocumentInfo.TargetLangCode}{ext}");
            }
            return Path.Combine(documentPath, ep.GetDocumentName(projectDoc) + ext);
        }
    }
}
