/*
 * Abstract base that other document environment classes derive from.
 */
namespace RentaZo.ApplicationFramework
{
	public abstract class DocumentEnvironmentBase : IDocumentEnvironment
	{
		protected DocumentEnvironmentBase() { }
	}
}
