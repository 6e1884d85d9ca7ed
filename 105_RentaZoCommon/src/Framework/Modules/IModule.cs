namespace RentaZo.Common.Framework.Modules
{
	/// <summary>
	/// Provides ability for a loaded DLL to notify us when it's ready to load.
	/// </summary>
	/// <remarks>Containers and Add-in plugins are being called as the object itself is created.</remarks>
	public interface IModule
	{
		/// <summary>
		/// For a shell module, this lets the shell know that the module is activated
		/// or not.  If not, the shell doesn't add the module's menu items to the 
		/// visual interface.  This will also keep the shell from saying that a module
		/// is loaded or available in the help About -> Modules dialog.
		/// </summary>
		bool IsActivated { get; }

		/// <summary>
		/// This notifies the module that it is being loaded.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Lets the module know it is being unloaded.
		/// </summary>
		void Cleanup();
	}

	/// <summary>
	/// Provides plugin options specific to add-in handling
	/// </summary>
	public interface IModuleEx
	{
		/// <summary>
		/// By definition, disable a plugin if it has not been configured in some way.
		/// </summary>
		bool PluginConfigured { get; }
		/// <summary>
		/// Used to enable/disable a particular plugin
		/// </summary>
		bool PluginEnabled { get; set; }
	}
}
