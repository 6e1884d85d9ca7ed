/*
 * Creates a scope manager for a given document processor observer.
 */
namespace RentaZo.Project.ProjectOperations
{
    public interface IScopeManagerFactory
    {
        IScopeManager CreateScope(IDocumentProcessorObserver documentProcessorObserver);
    }
}
