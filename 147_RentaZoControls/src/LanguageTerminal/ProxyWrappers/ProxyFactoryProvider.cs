using System;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// factory provider singleton. provides the service proxy instaces statically
    /// </summary>
    public class ProxyFactoryProvider
    {
        /// <summary>
        /// Types of proxy instances to provide
        /// </summary>
        public enum ProxyTypes
        {
            /// <summary>
            /// Real proxies
            /// </summary>
            Real,
            /// <summary>
            /// Simulation proxies
            /// </summary>
            Test
        }

        /// <summary>
        /// Project service proxy factory in use
        /// </summary>
        static private IProjectServiceProxyFactory projectServiceProxyFactory = new ProjectServiceRealProxyFactory();

        /// <summary>
        /// User service proxy factory in use
        /// </summary>
        static private IUserServiceProxyFactory userServiceProxyFactory = new UserServiceRealProxyFactory();

        /// object used for lock
        static private object syncObject = new object();

        /// <summary>
        /// Gets or sets the project service.
        /// </summary>
        /// <value>The project service.</value>
        static public IProjectServiceProxyFactory ProjectService { 
            get {
                return ProxyFactoryProvider.projectServiceProxyFactory;
            }
            set {
                // The lock only orders writers against each other and against ReInitialize; the
                // getter reads without it.
                lock (ProxyFactoryProvider.syncObject)
                {
                    // A null value is ignored, so the current factory stays in place and the
                    // getter never returns null.
                    if (value != null)
                    {
                        ProxyFactoryProvider.projectServiceProxyFactory = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the user service.
        /// </summary>
        /// <value>The user service.</value>
        static public IUserServiceProxyFactory UserService {
            get
            {
                return ProxyFactoryProvider.userServiceProxyFactory;
            }
            set
            {
                lock (ProxyFactoryProvider.syncObject)
                {
                    if (value != null)
                    {
                        ProxyFactoryProvider.userServiceProxyFactory = value;
                    }
                }
            }        
        }
        /// <summary>
        /// ReInitializes the specified proxy type.
        /// </summary>
        /// <param name="proxyType">Type of the proxy.</param>
        public static void ReInitialize(ProxyTypes proxyType)
        {
            lock (syncObject)
            {
                // Both factories are swapped together under one lock, so project and user services
                // always come from the same mode.
                if (proxyType == ProxyTypes.Test)
                {
                    projectServiceProxyFactory = new ProjectServiceTestProxyFactory();
                    userServiceProxyFactory = new UserServiceTestProxyFactory();
                }
                else
                {
                    projectServiceProxyFactory = new ProjectServiceRealProxyFactory();
                    userServiceProxyFactory = new UserServiceRealProxyFactory();
                }
            }
        }
    }
}
