using System;

namespace RentaZo.Framework
{
	public abstract class ModuleBase : IModule, IDisposable
	{
		public void Dispose()
		{
			disposeHelper(true);

			GC.SuppressFinalize(this);
		}

		~ModuleBase()
		{
			disposeHelper(false);
		}

		private void disposeHelper(bool disposing)
		{
			if (!disposed)
			{
				dispose(disposing);
			}

			disposed = true;
		}

		/** dispose the module. Make sure to call the Dispose(bool disposing) of any contained objects*/
		protected virtual void dispose(bool disposing)
		{
		}

		/* members */
		protected bool disposed = false;



		// IModule INTERFACE
		public bool IsActivated
		{
			get
			{
				return true;
			}
		}

		public void Initialize()
		{
			registerContainedServices();
		}

		public void Cleanup()
		{
			unregisterContainedServices();
			Dispose();
		}


		private void registerContainedServices()
		{
			registerGlobalConfigurationItems();
			registerProjectConfigurationItems();
			try
			{
				registerCommands();
			}
			catch (System.NullReferenceException)
			{
				// nothing to do here
			}
			registerDocmentTypes();
			
			registerCustom();
		}

		/** This way the module can register itself to the global configuration service.
		 * This can be used to create new configuration options in the settings dialog*/
		protected virtual void registerGlobalConfigurationItems()
		{

		}

		/** This way the module can register itself to the project settings. */
		protected virtual void registerProjectConfigurationItems()
		{

		}

		/** This is called to register the module commands. This can be defined with menu items or caller commands*/
		protected virtual void registerCommands()
		{

		}

		/** This is called to register the supported document types (extensions) */
		protected virtual void registerDocmentTypes()
		{

		}

		/** This is called to register the module's custom functionality. */
		protected virtual void registerCustom()
		{

		}

		protected virtual void unregisterContainedServices()
		{
		}
	}
}
