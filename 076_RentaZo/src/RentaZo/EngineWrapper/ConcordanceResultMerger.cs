using RentaZo.EngineWrapper.ConcordanceModel;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common;
using Bridarix.Utils;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.EngineWrapper
{
    /// <summary>
    /// Merges the concordance item lists from several corpora into one result list.
    /// </summary>
    public class ConcordanceResultMerger
    {
    }
}
