using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Rows left out of an import and where they stood, put back before an export. No part saves such
    /// rows with the skeleton, so the rows stay as they are and the skeleton's own label table is used.
    /// </summary>
    public static class SkippedRowPositionDescriptor
    {
        /// <returns>The folder that holds the label table (LabConversionTable.dat) for the export.</returns>
        public static string RestoreSkippedRows(string skeletonDir, List<TranslationRowImpl> rows, string tempDir)
        {
            return skeletonDir;
        }
    }
}
