/*
 * Static helpers that collect telemetry details about an imported document: its extension, its
 * stored import metadata, and whether a non-default filter was used. The last two log failures and
 * return a fallback value instead of throwing.
 */
using System;
using System.IO;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using Bridarix.Utils;
using RentaZo.Common.Resources;

namespace RentaZo.Project.ImportExport
{
    public static class TelemetryImportDataHelper
    {
        /// <summary>
        /// Blank input gives an empty string. If the path itself has no extension, the text before
        /// the last ':' is tried, so the extension of the part before the colon is reported. With
        /// no ':' the result is empty.
        /// </summary>
        public static string GetExtension(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                return String.Empty;
            }

            var extension = Path.GetExtension(path);

            if (!String.IsNullOrWhiteSpace(extension))
            {
                return extension;
            }

            var subZipSeperatorIndex = path.LastIndexOf(':');

            if (subZipSeperatorIndex < 0)
            {
                return String.Empty;
            }

            return Path.GetExtension(path.Substring(0, subZipSeperatorIndex));
        }

        public static ImportMetaData GetImportMetaData(DocumentInfo documentInfo, string projectDirectory)
        {
            ImportMetaData importMetaData = null;
            try
            {
                // Null when the document has no storage directory name, or when loading throws;
                // the exception is only logged.
                importMetaData = (documentInfo.StaticInfo.StorageDirectoryName != null) ?
                    ImportMetaData.LoadImportMetaData(documentInfo.GetDocumentStorageDirectoryPath(projectDirectory), true) :
                    null;
            }
            catch (Exception ex)
            {
                Log.WriteError("Error while trying to get the filter config used for document.", ex);
            }

            return importMetaData;
        }

        /// <summary>
        /// False when the default converter cannot be determined or its filter name equals the
        /// document's; true only when the two differ.
        /// </summary>
        public static bool NotDefaultFilterUsed(DocumentInfo documentInfo)
        {
            IDocumentConverter defaultFilter = null;
            try
            {
                defaultFilter = DocumentConverterFactory.GetConverter(documentInfo.SourceFilePath);
            }
            catch (Exception ex)
            {
                Log.WriteError("Error while trying to determine the default filter name for document.", ex);
            }

            return (defaultFilter != null && defaultFilter.FilterName != documentInfo.FilterName);
        }
    }
}
