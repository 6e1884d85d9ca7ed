using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize;
/// <summary>
/// Updates analyzed sizes of documents affected by a report change.
/// </summary>
public interface IReportChangeProcessor
{
    /// <summary>
    /// Update the DocumentAnalyzedSize of affected documents.
    /// </summary>
    IEnumerable<IHasDocumentAnalyzedSize> UpdateAffectedDocuments(IEnumerable<IHasDocumentAnalyzedSize> projectDocs);
    /// <summary>
    /// Whether the change touches the weighted counts.
    /// </summary>
    bool IsWeightedCountsAffected { get; }
}
