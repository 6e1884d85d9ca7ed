/*
 * Builds a scope manager for each document processor observer, using the project info and scope
 * taken from the job context at construction. The options hand the scope manager two hooks: before
 * a document starts, the observer first receives that document's MT handler and then the start
 * notification, and before it ends, the observer receives the end notification.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;


namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Creates automated translation scope managers.
    /// </summary>
    internal class AGTScopeManagerFactory : IScopeManagerFactory
    {
        private readonly ProjectInfoWithInternalID projectDocument;
        private readonly Scope scope;

        /// <summary>
        /// Creates a new instance of the <see cref="AGTScopeManagerFactory"/> class.
        /// </summary>
        public AGTScopeManagerFactory(AGTJobContext aGTJobContext)
        {
            projectDocument = aGTJobContext.ProjectInfo;
            scope = aGTJobContext.Scope;
        }

        /// <summary>
        /// Creates a new scope manager.
        /// </summary>
        public IScopeManager CreateScope(IDocumentProcessorObserver documentProcessorObserver)
        {
            ScopeManagerOptions options = new ScopeManagerOptions(
                preStart: (d, c, i) =>
                 {
                     // A direct cast, so an MT handler that does not implement IMTManagerCommon
                     // throws InvalidCastException here.
                     documentProcessorObserver.SetMTManager((TranslationEnvironment.MT.Common.IMTManagerCommon)d.MTHandler);
                     documentProcessorObserver.DocumentProcessingStarted(d.Accessor, c, i);
                 },
                preEnd: (d, c, i) => documentProcessorObserver.DocumentProcessingEnded(
                     d.Accessor,
                     c,
                     i),
                projectDocument: (IProjectDocument)projectDocument);

            // Each call returns a new ScopeManager, and all of them share the same scope instance.
            return new ScopeManager(scope, options);
        }
    }
}
