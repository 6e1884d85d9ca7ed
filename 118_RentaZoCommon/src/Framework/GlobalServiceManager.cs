namespace RentaZo.Common.Framework.Legacy
	{
	using RentaZo.Common.Interfaces;
	using System;

	/// <summary>
	/// A global service manager.
	/// </summary>
	public class GlobalServiceManager
		{
		/// <summary>
		/// A static field initializer builds the single instance when the type is first used,
		/// before Instance can be read.
		/// </summary>
		private static GlobalServiceManager theInstance = new GlobalServiceManager ( );

		/// <summary>
		/// The single instance of this class.
		/// </summary>
		public static GlobalServiceManager Instance => theInstance;


        /// <summary>
        /// One BaseServicesClass lives for the whole process. Every setter below replaces what is
        /// shared for all callers.
        /// </summary>
        private BaseServicesClass baseServices = new BaseServicesClass ( );

		/// <summary>
		/// The constructor is private, so Instance is the only way to get this object.
		/// </summary>
		GlobalServiceManager ( )
			{
			}

		/// <summary>
		/// Gets the base services.
		/// </summary>
		public BaseServicesClass BaseServices => baseServices;



        /// <summary>
        /// Base services class.
        /// </summary>
        public class BaseServicesClass
        {
            #region private members

            /// <summary>
            /// Every slot starts as null and stays null until its setter runs. Getters return
            /// whatever is stored without checking, so callers that read before startup wires
            /// things up get null.
            /// </summary>
            private IRentazoResourceManager resourceManager;
            private IGlobalConfiguration globalConfiguration;
            private IServerAdministration serverAdministration;
            private IApplication application;
            private IServerAuthCodeProvider serverAuthCodeProvider;
            private IServerSessionManager serverSessionManager;
            /// <summary>
            /// Lazy delays creating the client resource manager until ClientResourceManager is
            /// first read. If the lazy is left unset, reading that property throws
            /// NullReferenceException instead of returning null, unlike the other getters.
            /// </summary>
            private Lazy<IClientResourceManager> clientResourceManager;
            private IMailBox mailBox;
            private IClientDevConfig clientDevConfig;

            #endregion private members

            /// <summary>
            /// The internal constructor means only this assembly can create the holder. Outside
            /// code reaches it through BaseServices.
            /// </summary>
            internal BaseServicesClass ( )
            {
            }

            #region core resource manager

            /// <summary>
            /// Gets the RentaZo resource manager.
            /// </summary>
            public IRentazoResourceManager ResourceManager => resourceManager;

		    /// <summary>
		    /// Sets the RentaZo resource manager.
		    /// </summary>
		    /// <param name="resourceManager">Thre resource manager instance.</param>
		    public void SetResourceManager ( IRentazoResourceManager resourceManager )
			    {
			    // Calling a setter again silently replaces the earlier instance. Code that cached
			    // the old value keeps it.
			    this.resourceManager = resourceManager;
			    }
		    #endregion core resource manager



		    #region core global configuration
		    /// <summary>
		    /// Gets the global configuration.
		    /// </summary>
		    public IGlobalConfiguration GlobalConfiguration => globalConfiguration;

		    /// <summary>
		    /// Sets the global configuration.
		    /// </summary>
		    /// <param name="globalConfiguration">The global configuration.</param>
		    public void SetGlobalConfiguration ( IGlobalConfiguration globalConfiguration )
			    {
			    this.globalConfiguration = globalConfiguration;
			    }
		    #endregion core global configuration

		    #region core IServerAdministration
        /// <summary>
        /// Gets the server administration.
        /// </summary>
        public IServerAdministration ServerAdministration => serverAdministration;

        /// <summary>
        /// Gets the ServerSessionManager.
        /// </summary>
        public IServerSessionManager ServerSessionManager => serverSessionManager;

		    /// <summary>
		    /// Sets the server administration.
		    /// </summary>
		    /// <param name="serverAdministration">The server administration settings.</param>
		    public void SetServerAdministration ( IServerAdministration serverAdministration )
			    {
			    this.serverAdministration = serverAdministration;
			    }

		    #endregion core IServerAdministration

		    #region core IApplication
		    /// <summary>
		    /// Gets the application.
		    /// </summary>
		    public IApplication Application => application;

		    /// <summary>
		    /// Sets the application.
		    /// </summary>
		    /// <param name="application">Model of the executable program.</param>
		    public void SetApplication ( IApplication application )
			    {
			    this.application = application;
			    }
		    #endregion

		    #region core IServerAuthCodeProvider
		    /// <summary>
		    /// Gets the <see cref="serverAuthCodeProvider"/>.
		    /// </summary>
		    public IServerAuthCodeProvider ServerAuthCodeProvider => serverAuthCodeProvider;

		    /// <summary>
		    /// Sets the <see cref="serverAuthCodeProvider"/>.
		    /// </summary>
		    /// <param name="provider">The provider instance.</param>
		    public void SetServerAuthCodeProvider ( IServerAuthCodeProvider provider ) => serverAuthCodeProvider = provider;
		    #endregion core IServerAuthCodeProvider

		    #region server session manager

		    /// <summary>
		    /// Sets the session manager.
		    /// </summary>
		    /// <param name="s">The <see cref="IServerSessionManager"/> instance.</param>
		    public void SetServerSessionManager ( IServerSessionManager s ) => serverSessionManager = s;
		    #endregion server session manager



		    #region IClientResourceManager

		    /// <summary>
		    /// Sets the <see cref="IClientResourceManager"/>.
		    /// </summary>
		    /// <param name="crm">A lazy instance of <see cref="IClientResourceManager"/>.</param>
		    public void SetClientResourceManager ( Lazy<IClientResourceManager> crm ) => clientResourceManager = crm;

		    /// <summary>
		    /// Gets the clietn resource manager.
		    /// </summary>
		    public IClientResourceManager ClientResourceManager => clientResourceManager.Value;


		    #endregion IClientResourceManager

		    #region IMailBox

		    /// <summary>
		    /// Sets the mail box.
		    /// </summary>
		    /// <param name="mailBox">Model of the mail box.</param>
		    public void SetMailBox ( IMailBox mailBox ) => this.mailBox = mailBox;

            /// <summary>
            /// Gets the MailBox.
            /// </summary>
            public IMailBox MailBox => mailBox;
            #endregion IMailBox


            #region IClientDevConfig (only Dev and QA)

            /// <summary>
            /// Sets the ClientDevConfig.
            /// </summary>
            /// <param name="clientDevConfig">Model of the client's developer configurations.</param>
            public void SetClientDevConfig(IClientDevConfig clientDevConfig) => this.clientDevConfig = clientDevConfig;

		    /// <summary>
		    /// Returns the dev config if this is one of dev or qa build, null otherwise.
		    /// </summary>
		    public IClientDevConfig ClientDevConfig => clientDevConfig;

            #endregion IClientDevConfig
        }
	}
}
