/*
 * Export-side contract: once Configuration is set, the converter passes the original message, the
 * sub-filter export result, label mappings, skeleton info and the doc.mrd path inside the
 * extracted skeleton folder.
 */
using System.Collections.Generic;
using Aspose.Email.Mapi;
using RentaZo.Common;
using Aspose.Email;
using RentaZo.DocConverterFramework.Sdk;
using Aspose.Email.Mime;

namespace RentaZo.DocConverters.MSG
{
    internal interface IEmailBuilder
    {
        MSGConfiguration Configuration { get; set; }

        EmailBuildingResult BuildEmailFromSections(MailMessage originalMailMessage, SubFilterExportResult exportResult, List<FilterLabelMapping> labelMappings,
            AggregateSkeletonInfo aggregateSkeletonInfo,
            string mrdPath);
    }
}
