using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.Managers;

namespace RentaZo.TranslationEnvironment.MT.Handlers
{
    /// <summary>
    ///		This interface provides the events needed for asynchronous access to an UNDERLYING MT System or an MT Supplier. This interface
    ///		is not the integration itself, which is the original IMTLocalLookup and IMTConcordanceSearch described together with
    ///		IMTManagerCommon, but an interface which is used as auxiliary.
    /// </summary>
    /// <remarks>
    ///		An internal interface, used as a helper in the creation of the MT Manager.
    /// </remarks>
    public interface IMTEventHandler
    {
        // The state change notifications are just passed through the MTManager's integrated IMTEventHandler (which is local or remote).

        /// <summary>
        ///		Events informing listeners that results for lookup have arrived.
        /// </summary>
        event MTLookupHitDelegate HitReady;

        /// <summary>
        ///		Event informing listeners that results for concordance assay have arrived.
        /// </summary>
        event MTConcordanceHitDelegate ConcordanceHitReady;

        /// <summary>
        ///		Event informing listeners that asynchronous lookup has started.
        /// </summary>
        event MTLookupDelegate LookupStarted;

        /// <summary>
        ///		Event informing listeners that lookup has ended.
        /// </summary>
        event MTLookupEndDelegate LookupEnded;

        /// <summary>
        ///		Event informing listeners that lookup process was terminated in error.
        /// </summary>
        event MTLookupErrorDelegate LookupError;
    }

    /// <summary>
    ///		The IMTManagerWrapper extents the MT Manager interfaces with an interface which does not provide access to the underlying MT
    ///		System but to its wrapper and also the MT Manager class (which implements this interface).
    /// </summary>
    public interface IMTManagerWrapper : IMTManagerCommon, IMTEventHandler
    {
        /// <summary>
        /// Perform synchronous lookup.
        /// </summary>
        /// <param name="param">An object of type <see cref="SimplifiedLookupParameters"/>.</param>
        /// <remarks>
        /// Note that this method is designed so that it blocks only during getting hits from the underlying mt system. So
        /// in a super-fast process it can return before the caller actually starts to wait for the result. Also note that the underlying
        /// mt system could really be asynchronous.
        /// </remarks>
        void SyncLookupSingle(object param);
    }
}
