/*
 * Base for the sub-filter exporters: it holds the file system they read export output through, set
 * to DocConverterFileSystem.Default on construction, and leaves ExportWithSubFilter to each
 * derived class.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    internal abstract class SubFilterExporterBase : ISubFilterExporter
    {
        protected readonly IFileSystem fileSystem;

        public SubFilterExporterBase()
        {
            this.fileSystem = DocConverterFileSystem.Default;
        }

        /// <summary>
        /// Receives all sections and label mappings at once and returns the target texts together
        /// with the first and last label of each email part.
        /// </summary>
        public abstract SubFilterExportResult ExportWithSubFilter(List<TranslatableSection> sections,
            List<FilterLabelMapping> labelMappings, AggregateSkeletonInfo aggregateSkeletonInfo,
            ParagraphBasedDocumentExportInfo docExportInfo);
    }
}
