/*
 * Provides one process-wide service container, created when the type is initialized and reached
 * through Instance, together with a nested holder for a fixed set of application services. Each
 * service in BaseServicesClass is a private field written by its Set method and read back by its
 * property. No setter checks for null or for a repeated call, so the last value wins. Every
 * property except ClientResourceManager returns null until its setter has run. Named services can
 * still be added through the inherited ServiceContainer methods.
 */
using System;
using RentaZo.Common.Framework.Services;
using RentaZo.Common.Interfaces;

namespace RentaZo.Common.Framework
{
    /// <summary>
    /// This class should be accessed from everywhere all the time.
    /// Handles application-level interactions.
    /// </summary>
    public class GlobalServiceManager : ServiceContainer
    {

        public static GlobalServiceManager Instance
        {
            get
            {
                return theInstance;
            }
        }
        /// <summary>
        /// The static initializer builds the single instance, and the private constructor prevents
        /// any other from being created.
        /// </summary>
        private static GlobalServiceManager theInstance = new GlobalServiceManager();

        /// <summary>
        /// Created along with the manager, so BaseServices is never null.
        /// </summary>
        private BaseServicesClass baseServices = new BaseServicesClass();

        private GlobalServiceManager()
        {
        }

        public BaseServicesClass BaseServices
        {
            get
            {
                return baseServices;
            }
        }

        public class BaseServicesClass
        {
            /// <summary>
            /// The internal constructor limits creation to this assembly; the manager holds the one
            /// instance exposed through BaseServices.
            /// </summary>
            internal BaseServicesClass()
            {
            }

            private IResourceManager resourceManager;

            /// <summary>
            /// Gets the resource manager you may use to localize global UI elements.
            /// </summary>
            public IResourceManager ResourceManager
            {
                get
                {
                    return resourceManager;
                }

            }

            public void SetResourceManager(IResourceManager resourceManager)
            {
                this.resourceManager = resourceManager;
            }

            private IGlobalConfiguration globalConfiguration;

            /// <summary>
            /// Gets the IGlobalConfiguration chosen by the user.
            /// </summary>
            public IGlobalConfiguration GlobalConfiguration
            {
                get
                {
                    return globalConfiguration;
                }

            }

            public void SetGlobalConfiguration(IGlobalConfiguration globalConfiguration)
            {
                this.globalConfiguration = globalConfiguration;
            }

            private IServerAdministration serverAdministration;
            /// <summary>
            /// Gets the IServerAdministration interface implementation 
            /// </summary>
            public IServerAdministration ServerAdministration
            {
                get
                {
                    return serverAdministration;
                }
            }
            /// <summary>
            /// Gets the IServerSessionManager implement
            /// </summary>
            public IServerSessionManager ServerSessionManager
            {
                get
                {
                    return serverSessionManager;
                }
            }

            /// <summary>
            /// Replaces any earlier value; no lock is taken here or in any other setter of this
            /// class.
            /// </summary>
            public void SetServerAdministration(IServerAdministration serverAdministration)
            {
                this.serverAdministration = serverAdministration;
            }

            private IApplication application;
            /// <summary>
            /// Retrieves the IApplcation instance;
            /// </summary>
            public IApplication Application
            {
                get
                {
                    return application;
                }
            }

            public void SetApplication(IApplication application)
            {
                this.application = application;
            }

            private IServerAuthCodeProvider serverAuthCodeProvider;

            /// <summary>
            /// Retrieves the service mapping a server url to an auth code
            /// </summary>
            public IServerAuthCodeProvider ServerAuthCodeProvider
            {
                get { return serverAuthCodeProvider; }
            }

            public void SetServerAuthCodeProvider(IServerAuthCodeProvider provider)
            {
                serverAuthCodeProvider = provider;
            }

            /// <summary>
            /// Read by the ServerSessionManager property declared above and written by
            /// SetServerSessionManager.
            /// </summary>
            Interfaces.IServerSessionManager serverSessionManager;
            public void SetServerSessionManager(IServerSessionManager s)
            {
                serverSessionManager = s;
            }

            /// <summary>
            /// Held as a Lazy so the client resource manager is built on the first read of
            /// ClientResourceManager rather than when it is set.
            /// </summary>
            Lazy<IClientResourceManager> clientResourceManager;
            public void SetClientResourceManager(Lazy<IClientResourceManager> crm)
            {
                clientResourceManager = crm;
            }

            public IClientResourceManager ClientResourceManager
            {
                get
                {
                    // Reading Value runs the Lazy factory the first time and returns the cached
                    // object afterwards. This property throws NullReferenceException if
                    // SetClientResourceManager has not been called, because the field is still
                    // null.
                    return clientResourceManager.Value;
                }
            }

            private IMailBox mailBox;
            public void SetMailBox(IMailBox mailBox)
            {
                this.mailBox = mailBox;
            }
            public IMailBox MailBox
            {
                get
                {
                    return this.mailBox;
                }
            }

            private IClientDevConfig clientDevConfig;
            public void SetClientDevConfig(IClientDevConfig clientDevConfig)
            {
                this.clientDevConfig = clientDevConfig;
            }
            public IClientDevConfig ClientDevConfig
            {
                get
                {
                    return clientDevConfig;
                }
            }
        }
    }
}
