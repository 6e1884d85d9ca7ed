/*
 * Creates a covariant document processor for a document accessor and source language code.
 */
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations
{
    public interface IDocumentProcessorFactory<out TResult>
    {
        IDocumentProcessor<TResult> Create(IDocumentAccessor documentAccessor, string sourceLangCode);
    }
}
