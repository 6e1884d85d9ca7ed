namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// The environment a document is opened in (held by no part; its callers use it only as a type,
	/// DocumentEnvironmentBase is the base of the concrete environments).
	/// </summary>
	public interface IDocumentEnvironment
	{
	}
}
