using System;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public class ProxyFactoryProvider
    {
        /// <summary>
        /// Guards writes only; getters read the fields without locking.
        /// </summary>
        private static object syncObject = new object();

        public enum ProxyTypes { Real, Test };

        /// <summary>
        /// The real factories are the default until ReInitialize or a setter replaces them.
        /// </summary>
        private static IUserServiceProxyFactory userServiceProxyFactory = new UserServiceRealProxyFactory();
        private static IProjectServiceProxyFactory projectServiceProxyFactory = new ProjectServiceRealProxyFactory();

        /// <summary>
        /// Gets or sets the project service proxy factory.
        /// </summary>
        /// <value>The project service proxy factory.</value>
        public static IProjectServiceProxyFactory ProjectService
        {
            get
            {
                return projectServiceProxyFactory;
            }
            set
            {
                lock (syncObject)
                {
                    // Null assignments are ignored, so both factories are never null.
                    if (value != null)
                    {
                        projectServiceProxyFactory = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the user service proxy factory.
        /// </summary>
        /// <value>The user service proxy factory.</value>
        public static IUserServiceProxyFactory UserService
        {
            get
            {
                return userServiceProxyFactory;
            }
            set
            {
                lock (syncObject)
                {
                    // Null assignments are ignored, so both factories are never null.
                    if (value != null)
                    {
                        userServiceProxyFactory = value;
                    }
                }
            }
        }

        /// <summary>
        /// Reinitialize the ProxyFactoryProvider with the specified proxy type.
        /// </summary>
        /// <param name="proxyType">Type of the proxy.</param>
        public static void ReInitialize(ProxyTypes proxyType)
        {
            // Both factories are swapped under one lock so a concurrent setter cannot interleave.
            // An unlocked getter can still see one old and one new factory.
            lock (syncObject)
            {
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
