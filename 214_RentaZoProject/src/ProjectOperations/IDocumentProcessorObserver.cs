/*
 * Is told when processing of a document starts and ends, each time with the document, its segment
 * count and its document info. It also receives the MT manager through a separate setter.
 */
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.MT.Common;

namespace RentaZo.Project.ProjectOperations
{
    public interface IDocumentProcessorObserver
    {
        void DocumentProcessingStarted(IDocumentAccessor document, int segmentCount, IDocumentInfo documentInfo);

        void DocumentProcessingEnded(IDocumentAccessor document, int segmentCount, IDocumentInfo documentInfo);

        void SetMTManager(IMTManagerCommon mTManager);
    }
}
