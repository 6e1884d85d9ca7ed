using System;

namespace RentaZo.ApplicationFramework.Legacy
{
	// base class for the singleton instance of the application
	public abstract class ClientAppBase
	{
		// the singleton instance
		private static ClientAppBase instance = null;

		/// <summary>
		/// Created in the base constructor through a virtual call. A subclass override therefore
		/// runs before the subclass constructor body, and its own fields are not yet initialised.
		/// </summary>
		private readonly DocTypeManager docTypeManager;

		// return the singleton instance
		public static ClientAppBase Instance
		{
			get 
			{ 
				if( instance == null )
				{
					throw new Exception( "The application singleton instance can be accessed only after creating the instance." );
				}
				return instance; 
			}
		}

		// set the singleton instance -- the instance must be created
		public static void SetInstance( ClientAppBase app )
		{
			// The instance can be set only once. A second call throws, and nothing can reset it.
			if( instance != null )
			{
				throw new Exception( "The application singleton instance already exists." );
			}
			instance = app;
		}

		public static bool IsInstanceSet()
		{
			return instance != null;
		}

		public ClientAppBase()
		{
			docTypeManager = CreateDocTypeManager();
		}

		protected abstract DocTypeManager CreateDocTypeManager();

		public DocTypeManager DocTypeManager
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return docTypeManager; }
		}
	}
}
