/*
 * Wraps a list of document reimport entries. The list reference is fixed after construction, but
 * its contents can still be changed.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class ReimportOptions
    {
        public readonly List<DocumentReimportInfo> DocumentReimportInfo;

        public ReimportOptions(List<DocumentReimportInfo> documentReimportInfo)
        {
            DocumentReimportInfo = documentReimportInfo;
        }
    }
}
