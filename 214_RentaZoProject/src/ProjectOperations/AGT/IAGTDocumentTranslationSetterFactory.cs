/*
 * Creates an AGT translation setter for a given document accessor.
 */
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public interface IAGTDocumentTranslationSetterFactory
    {
        IAGTDocumentTranslationSetter Create(IDocumentAccessor documentAccessor);
    }
}
