using System;
using System.Drawing;

namespace RentaZo.GCInterfaces
{
    /// <summary>
    /// Performs actual grammar checking.
    /// </summary>
    public interface IEngine : IDisposable
    {
        /// <summary>
        /// The small icon for grammar checker engine as a whole.
        /// </summary>
        Image SmallIcon { get; }

        /// <summary>
        /// Creates a checking session.
        /// </summary>
        ISession CreateSession();
    }
}
