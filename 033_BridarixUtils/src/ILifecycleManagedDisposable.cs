namespace Bridarix.Utils
{
	/// <summary>
	/// A lifecycle-managed object that the lifecycle manager disposes itself, by DisposeDirect.
	/// </summary>
	public interface ILifecycleManagedDisposable
	{
		void DisposeDirect();
	}
}
