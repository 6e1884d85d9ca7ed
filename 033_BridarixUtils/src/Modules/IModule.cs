namespace Bridarix.Utils.Modules
{
	/// <summary>
	/// A loaded plugin module: the host asks whether it is activated, and tells it when it is
	/// loaded and unloaded.
	/// </summary>
	public interface IModule
	{
		bool IsActivated { get; }

		void Initialize();

		void Cleanup();
	}
}
