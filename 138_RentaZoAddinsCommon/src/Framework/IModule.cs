using System;

namespace RentaZo.Addins.Common.Framework
{
	public interface IModule
	{
		/// <summary>
		/// Initializes the module.
		/// </summary>
		/// <param name="env">Environment object that contains various API objects and module-specific configuration data.</param>
		void Initialize(IModuleEnvironment env);

		/// <summary>
		/// Called by rentaZo to release whatever resources that the module used.
		/// </summary>
		void Cleanup();

		/// <summary>
		/// Reports whether the module is active.
		/// </summary>
		bool IsActivated { get; }

	}

	/// <summary>
	/// Services handed to a module when it is initialized.
	/// </summary>
	public interface IModuleEnvironment
	{
		/// <summary>
		/// The path where all my settings should be placed.
		/// This directory might not exist, but I can sure create it.
		/// </summary>
		string PluginSettingsDirectory { get; }
	}
}
