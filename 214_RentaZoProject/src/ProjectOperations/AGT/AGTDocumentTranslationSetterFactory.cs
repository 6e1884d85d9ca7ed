/*
 * Each call creates a new AGTDocumentTranslationSetter bound to the given document accessor, and
 * the factory itself keeps no state.
 */
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public class AGTDocumentTranslationSetterFactory : IAGTDocumentTranslationSetterFactory
    {
        public IAGTDocumentTranslationSetter Create(IDocumentAccessor documentAccessor)
        {
            return new AGTDocumentTranslationSetter(documentAccessor);
        }
    }
}
