/*
 * First export step: it turns the sections back into sub-filter output, and the email builder uses
 * that result to rebuild the message.
 */
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    internal interface ISubFilterExporter
    {
        SubFilterExportResult ExportWithSubFilter(List<TranslatableSection> sections, List<FilterLabelMapping> labelMappings,
            AggregateSkeletonInfo aggregateSkeletonInfo,
            ParagraphBasedDocumentExportInfo docExportInfo);
     }

   
}
