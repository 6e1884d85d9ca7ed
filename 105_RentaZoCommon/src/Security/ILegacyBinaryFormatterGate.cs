using RentaZo.Activator.Common;

namespace RentaZo.Common.Security
{
    /// <summary>
    /// Decides and enforces whether the legacy .NET BinaryFormatter path is permitted.
    /// </summary>
    public interface ILegacyBinaryFormatterGate
    {
        /// <summary>
        /// Ensures that the legacy <c>BinaryFormatter</c> path is allowed for this call.
        /// </summary>
        /// <param name="site">Short stable identifier of the call site, for diagnostics.</param>
        /// <param name="minVersion">
        /// The minimum client version at which a peer accepts the modern format.
        /// </param>
        void EnsureAllowed(string site, RentaZoVersion minVersion);

        /// <summary>
        /// Reports whether the peer of this call needs the legacy format.
        /// </summary>
        bool PeerNeedsLegacyFormat(RentaZoVersion minVersion);
    }
}
