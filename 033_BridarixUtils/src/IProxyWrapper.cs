namespace Bridarix.Utils
{
	/// <summary>
	/// A client proxy that a connection manager can describe, abort and close when idle.
	/// </summary>
	public interface IProxyWrapper : WCF.Client.ILifecycleManaged, ISupportAbort
	{
		string GetDescription();
	}
}
