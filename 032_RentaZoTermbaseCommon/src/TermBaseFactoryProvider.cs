using System;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Global access point for the <see cref="ITermBaseFactory"/>. The .NET Standard
    /// core library must not depend on a concrete implementation, so the factory is
    /// injected at startup.
    /// </summary>
    public static class TermBaseFactoryProvider
    {
        private static readonly object s_lock = new object();
 
        private static ITermBaseFactory s_factory;
 
        /// <summary>
        /// Injects the concrete factory.
        /// </summary>
        public static void SetFactory(ITermBaseFactory factory)
        {
            // Rejected here, so a null can never replace a configured factory. The Factory getter
            // treats null as "not yet configured".
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
 
            lock (s_lock)
            {
                s_factory = factory;
            }
        }
 
        /// <summary>
        /// The configured factory. If none has been injected, the legacy implementation
        /// (RentaZo.Termbase.LegacyTermBaseFactory, in the RentaZo.Termbase assembly) is resolved
        /// lazily by reflection, so existing callers keep working unchanged.
        /// </summary>
        public static ITermBaseFactory Factory
        {
            get
            {
                // Lock-free fast path. The field is only ever set to non-null values, so once a
                // factory exists it is returned without taking the lock.
                if (s_factory != null)
                {
                    return s_factory;
                }
 
                lock (s_lock)
                {
                    // Checked again inside the lock so that racing first readers create only one
                    // default factory. It also keeps a SetFactory call that wins the race from
                    // being overwritten.
                    if (s_factory == null)
                    {
                        s_factory = CreateDefaultFactory();
                    }
                    return s_factory;
                }
            }
        }
 
        /// <summary>
        /// Any load or activation failure is wrapped in an InvalidOperationException with the inner
        /// cause attached. Every later Factory read retries, because nothing is cached on failure.
        /// </summary>
        private static ITermBaseFactory CreateDefaultFactory()
        {
            try
            {
                var assembly = System.Reflection.Assembly.Load("RentaZo.Termbase");
                var type = assembly.GetType("RentaZo.Termbase.LegacyTermBaseFactory", throwOnError: true);
                return (ITermBaseFactory)System.Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    "Unable to create the default term base factory (RentaZo.Termbase.LegacyTermBaseFactory in RentaZo.Termbase). " +
                    "Call TermBaseFactoryProvider.SetFactory explicitly, or ensure RentaZo.Termbase is available.", ex);
            }
        }
    }
}
