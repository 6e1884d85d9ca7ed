/*
 * Process-wide singleton service container that also holds a fixed set of base services in a
 * nested holder. Each base service has a field, a getter property and a Set method. The holder is
 * created once with the manager and exposed through BaseServices, so every caller sees the same
 * slots. Setters overwrite without checks, and getters return null until something is set, so
 * start-up code must fill a slot before anyone reads it. The module loaders, for example, read
 * ExceptionHandler when a module fails to load.
 */
using System.Windows.Forms;
using RentaZo.Common.Interfaces;


namespace RentaZo.Framework
{
	/** global service class for base rentaZo services*/
	public class GlobalServiceManager : ServiceContainer
	{
		/// <summary>
		/// The static initializer creates this eagerly, so Instance is never null, and the private
		/// constructor keeps it the only instance.
		/// </summary>
		private static GlobalServiceManager theInstance = new GlobalServiceManager();

		public static GlobalServiceManager Instance
		{
			get {return theInstance;}
		}
		
		
		/// <summary>
		/// There is one holder per manager, and the property returns this same object, so values
		/// set through it are shared by all callers.
		/// </summary>
		private BaseServicesClass baseServices = new BaseServicesClass();
		
		public BaseServicesClass BaseServices
		{
			get
			{
				return baseServices;
			}
		}


		private GlobalServiceManager()
		{

		}

		public class BaseServicesClass
		{

			private IExceptionHandler exceptionHandler;
			private IResourceManager resourceManager;
			private IGlobalConfiguration globalConfiguration;
			private IServerAdministration serverAdministration;
			private Form mainForm;
			private IApplication application;
			private IServerAuthCodeProvider serverAuthCodeProvider;
			private IServerSessionManager serverSessionManager;
			private IClientResourceManager clientResourceManager;
			private IMailBox mailBox;

			/// <summary>
			/// The constructor is internal, so only this assembly can create holders; outside code
			/// reaches the shared one through GlobalServiceManager.Instance.BaseServices.
			/// </summary>
			internal BaseServicesClass()
			{
			}

			public RentaZo.Common.Interfaces.IExceptionHandler ExceptionHandler
			{
				get
				{
					return exceptionHandler;
				}
			}
			/// <summary>
			/// This replaces any previous handler, and passing null clears the slot.
			/// </summary>
			public void SetExceptionHandler(RentaZo.Common.Interfaces.IExceptionHandler exceptionHandler)
			{
				this.exceptionHandler = exceptionHandler;
			}

			public RentaZo.Common.Interfaces.IResourceManager ResourceManager
			{
				get
				{
					return resourceManager;
				}
			}
			public void SetResourceManager(RentaZo.Common.Interfaces.IResourceManager resourceManager)
			{
				this.resourceManager = resourceManager;
			}

			public RentaZo.Common.Interfaces.IGlobalConfiguration GlobalConfiguration
			{
				get
				{
					return globalConfiguration;
				}
			}
			public void SetGlobalConfiguration(RentaZo.Common.Interfaces.IGlobalConfiguration globalConfiguration)
			{
				this.globalConfiguration = globalConfiguration;
			}

			public RentaZo.Common.Interfaces.IServerAdministration ServerAdministration
			{
				get
				{
					return serverAdministration;
				}
			}

			public IServerSessionManager ServerSessionManager
			{
				get
				{
					return serverSessionManager;
				}
			}

			public void SetServerAdministration(RentaZo.Common.Interfaces.IServerAdministration serverAdministration)
			{
				this.serverAdministration = serverAdministration;
			}

			public System.Windows.Forms.Form MainForm
			{
				get
				{
					return mainForm;
				}
			}
			/// <summary>
			/// Only the reference is stored; showing or disposing the form is left to the caller.
			/// </summary>
			public void SetMainForm(System.Windows.Forms.Form mainForm)
			{
				this.mainForm = mainForm;
			}

			public RentaZo.Common.Interfaces.IApplication Application
			{
				get
				{
					return application;
				}
			}
			public void SetApplication(RentaZo.Common.Interfaces.IApplication application)
			{
				this.application = application;
			}

			public IServerAuthCodeProvider ServerAuthCodeProvider
			{
				get
				{
					return serverAuthCodeProvider;
				}
			}
			public void SetServerAuthCodeProvider(IServerAuthCodeProvider provider)
			{
				serverAuthCodeProvider = provider;
			}

			public void SetServerSessionManager(IServerSessionManager s)
			{
				serverSessionManager = s;
			}

			public void SetClientResourceManager(IClientResourceManager crm)
			{
				clientResourceManager = crm;
			}
			
			public IClientResourceManager ClientResourceManager
			{
				get
				{
					return clientResourceManager;
				}
			}

			public void SetMailBox(IMailBox mailBox)
			{
				this.mailBox = mailBox;
			}

			public IMailBox MailBox
			{
				get
				{
					return mailBox;
				}
			}
		}

	}
}
