/*
 * Builds AGT document processors that share the TM, corpus and termbase providers and the AGT
 * parameters captured when the factory is constructed.
 */
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public class AGTDocumentProcessorFactory : IDocumentProcessorFactory<AGTSegmentBatchProcessingResult>, IAGTDocumentProcessorFactory
    {
        private readonly ITMLookupProvider tMLookupProvider;
        private readonly ICorpusLookupProvider corpusLookupProvider;
        private readonly ITBLookupProvider tbLookupProvider;
        /// <summary>
        /// Read from the job context once, in the constructor, so reassigning the context's
        /// AGTParams later does not affect the processors created here.
        /// </summary>
        private readonly AGTParams aGTSegmentFilter;

        /// IDocumentProcessorFactory over the AGTDocumentProcessor
        public AGTDocumentProcessorFactory(AGTJobContext context, ITMLookupProvider tMLookupService, ICorpusLookupProvider corpusLookupService, ITBLookupProvider tbLookupProvider)
        {
            this.tMLookupProvider = tMLookupService;
            this.corpusLookupProvider = corpusLookupService;
            this.tbLookupProvider = tbLookupProvider;
            this.aGTSegmentFilter = context.AGTParams;
        }

        /// <summary>
        /// Each call returns a new processor for the given document and source language, but all
        /// processors use the same provider instances.
        /// </summary>
        public IDocumentProcessor<AGTSegmentBatchProcessingResult> Create(IDocumentAccessor documentAccessor, string sourceLangCode)
        {
            return new AGTDocumentProcessor(documentAccessor, sourceLangCode, this.tMLookupProvider, this.corpusLookupProvider, this.tbLookupProvider, aGTSegmentFilter);
        }
    }
}
