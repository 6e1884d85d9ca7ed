using System.Linq;

namespace RentaZo.TBInterfaces.Taas
{
    /// <summary>
    /// This interface represent a session through which rentaZo needs
    /// terminology lookups.
    /// </summary>
    /// <remarks>As opposed to the old MTF API specification, which required this
    /// to be reentrant and thread safe, with
    /// TaaS the implementations may be single-thread with respect to this
    /// session, although it's good to keep this functionality thread-safe.</remarks>
    public interface ITaasSession
    {
        /// <summary>
        /// rentaZo uses this method to look up terms in the TaaS server.
        /// </summary>
        /// <returns>Entries found for a specific term.</returns>
        /// <remarks>This call always returns just a few terms, not the whole entry.</remarks>
        /// <param name="segment">Segment to lookup.</param>
        /// <param name="domainId">
        /// If null, the query does not have a domain qualifier.
        /// If a number, only terms for that particular domain must be returned.
        /// </param>
        /// <param name="collections">Collections to look up in.</param>
        TaasTerminologyResult[] Lookup(RentaZo.Addins.Common.DataStructures.Segment segment,
            string domainId,
            TaasCollectionType[] collections);
    }
}
