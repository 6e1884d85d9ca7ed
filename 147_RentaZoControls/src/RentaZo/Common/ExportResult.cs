using System;

namespace RentaZo.Common
{
    /// <summary>
    /// The outcome of exporting one document (in no part of the first commit; written from its callers in 147 and 120).
    /// </summary>
    public class ExportResult
    {
        public enum ExportOutcomes { OK, WithWarning, Incomplete, Failed }

        public readonly Guid DocumentGuid;
        public readonly string DocumentName;
        public readonly string ExportedFilePath;
        public readonly Exception Exception;
        public readonly ExportOutcomes Outcome;
        public readonly string[] Warnings;

        /// <summary>Exported without warnings (120's export report lists the warnings and failures apart).</summary>
        public bool IsSuccessful => Outcome == ExportOutcomes.OK;

        public ExportResult(Guid documentGuid, string documentName, string exportedFilePath, Exception exception, ExportOutcomes outcome, string[] warnings)
        {
            DocumentGuid = documentGuid;
            DocumentName = documentName;
            ExportedFilePath = exportedFilePath;
            Exception = exception;
            Outcome = outcome;
            Warnings = warnings ?? new string[0];
        }

        public static ExportResult Success(Guid documentGuid, string documentName, string exportedFilePath)
        {
            return new ExportResult(documentGuid, documentName, exportedFilePath, null, ExportOutcomes.OK, null);
        }

        public static ExportResult Failed(Guid documentGuid, string documentName, Exception exception)
        {
            return new ExportResult(documentGuid, documentName, null, exception, ExportOutcomes.Failed, null);
        }
    }
}
