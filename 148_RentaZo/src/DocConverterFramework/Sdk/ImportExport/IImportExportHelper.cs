using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.Common;
using RentaZo.Common.Job;
using System.Resources;

namespace RentaZo.DocConverterFramework.Sdk.ImportExport
{
    /// <summary>
    /// Import must run before export: import sets properties that the export phase relies on, and
    /// the same skeleton path ties the two calls together.
    /// </summary>
    public interface IImportExportHelper
    {
        /// <summary>
        /// Exports the list of translatable sections into a stream (skeleton).
        /// </summary>
        /// <param name="sections">Sections to export.</param>
        /// <param name="labelMappings">List of label mappings.</param>
        /// <param name="skeletonPath">Path of the skeleton.</param>
        /// <param name="targetPath">Path on where the document has to be exported.</param>
        /// <param name="docExportInfo">Additional data required to export.</param>
        /// <param name="docConverterName">code of the document converter</param>
        void Export(
            List<TranslatableSection> sections,
            List<FilterLabelMapping> labelMappings,
            string skeletonPath,
            string targetPath,
            ParagraphBasedDocumentExportInfo docExportInfo,
            string docConverterName);

        /// <summary>
        /// Import the list of translatable sections and sets several properties which are needed in the export phase
        /// </summary>
        /// <param name="skeletonPath">Path of the skeleton.</param>
        /// <param name="filePath">Path of the original file.</param>
        /// <param name="segmentMatcherProvider">Matcher provider</param>
        /// <param name="transUnitMapping">Mapping for task specific translation units</param>
        /// <param name="sectionRegex">Regex for sectionstart, can be null for no sections</param>
        /// <param name="segmentationMode">Scope of the selection, doc-level or section-level</param>
        List<SectionImportResult> Import(
            ParagraphBasedImportOptions pbio, 
            DocumentConverterConfigurationBase config, 
            string skeletonPath, 
            string filePath, 
            ISegmentMatcherProvider segmentMatcherProvider, 
            List<TransUnitMapping> transUnitMapping, Regex sectionRegex, 
            ref int labelDiff, 
            SectionSegmentationMode segmentationMode);
    }
}
