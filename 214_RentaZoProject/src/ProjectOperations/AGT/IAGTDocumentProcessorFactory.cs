/*
 * Creates a document processor yielding AGT batch results for a document accessor and source
 * language.
 */
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public interface IAGTDocumentProcessorFactory
    {
        IDocumentProcessor<AGTSegmentBatchProcessingResult> Create(IDocumentAccessor documentAccessor,
            string sourceLangCode);
    }
}
