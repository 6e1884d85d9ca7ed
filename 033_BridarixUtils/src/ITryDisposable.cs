namespace Bridarix.Utils
{
	/// <summary>
	/// An object that may refuse disposal while it is in use. TryDispose goes through the lifecycle
	/// manager when it knows the object; TryDisposeDirect disposes it at once. Both return false when
	/// the object is busy and nothing was released.
	/// </summary>
	public interface ITryDisposable
	{
		bool TryDispose();

		bool TryDisposeDirect();
	}
}
