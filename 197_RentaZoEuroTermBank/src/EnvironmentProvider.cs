using System;
using RentaZo.TBInterfaces;

namespace RentaZo.EuroTermBank
{
    /// <summary>
    /// Provides static environment access
    /// </summary>
    internal static class EnvironmentProvider
    {
        /// <summary>
        /// Returns the IEnvironment object
        /// </summary>
        public static IEnvironment Environment
        {
            // Static and settable, so one plugin environment is shared by everything in the
            // assembly until set again.
            get;
            set;
        }
    }
}
