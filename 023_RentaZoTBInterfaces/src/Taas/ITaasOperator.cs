using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.TBInterfaces.Taas
{
    /// <summary>
    /// This interface must be implemented by all TaaS plugins that
    /// claim the ability to access data via the API protocol.
    /// </summary>
    public interface ITaasOperator
    {
        /// <summary>
        /// Returns an array of language codes that the termbase supports.
        /// The call is called often, it should be implemented fast.
        /// </summary>
        /// <remarks>
        /// It makes sense if implementors cache the return value of
        /// this call, and return a cached array in case the same call is made again
        /// and a synchronization operation does not take place.
        /// </remarks>
        string[] GetSupportedLangCodes();

        /// <summary>
        /// Returns the tree of TaaS domains supported by the termbase.
        /// </summary>
        /// <remarks>
        /// It makes sense if implementors cache the return value of
        /// this call, and return a cached tree in case the same call is made again
        /// and a synchronization operation does not take place.
        /// </remarks>
        TaasDomainTree GetDomains();

        /// <summary>
        /// rentaZo uses this call to request an update for the domain tree
        /// in a TaaS termbase. This operation is usually long-running.
        /// It's a good idea to store the domains in such a way that a cancelled refresh
        /// does not compromise the domains that were available before.
        /// </summary>
        Task RefreshDomains();

        /// <summary>
        /// Returns a list of private collections that this user can access on the server.
        /// </summary>
        TaasCollection[] GetPrivateCollections();

        /// <summary>
        /// rentaZo uses this call to request an update for the private collections
        /// this user can access in a TaaS termbase. This operation is usually long-running.
        /// It's a good idea to store the collections in such a way that a cancelled refresh
        /// does not compromise the collections that were available before.
        /// </summary>
        Task RefreshPrivateCollections();

        /// <summary>
        /// rentaZo uses this method to perform a manual lookup.
        /// </summary>
        /// <param name="text">Term to lookup.</param>
        /// <param name="srcLang">Language code of the source term to lookup.</param>
        /// <param name="trgLang">Language code of the target term to lookup.</param>
        /// <param name="lookupInTargetLang">True to flip source and target.</param>
        /// <param name="domainId">Domain selected in the UI (taken from TaasDomainTree.DomainID).</param>
        /// <param name="collections">Collections to look up in. (Has enough information to request
        ///                           a shared custom collection if the plugin supports it.)</param>
        /// <returns>The results of the lookup.</returns>
        /// <remarks>If cancellation is requested, it's OK to return a partial result here, or null.
        /// The user typically requests cancellation if they abandoned the lookup.</remarks>
        TaasTerminologyResult[] ManualLookup(string text, string srcLang, string trgLang, bool lookupInTargetLang,
            string domainId, TaasCollectionType[] collections, CancellationToken cancellationToken);

        /// <summary>
        /// rentaZo uses this call to insert a new TaaS entry into another collection.
        /// </summary>
        /// <param name="termsOfLanguages">
        /// The terms in languages. The key is the language ID, while the value
        /// is one or more terms in that language. The request in XML format is
        /// like this:
        /// <code>
        /// <mtbx:item lang="fr-FR">
        ///  <mtbx:value>nominal torque</mtbx:value>
        ///  <mtbx:value>nominal rotational power</mtbx:value>
        /// </mtbx:item>
        /// 
        /// <mtbx:item lang="pt-BR">
        ///  <mtbx:value>torque nominal</mtbx:value>
        /// </mtbx:item>
        /// 
        /// <mtbx:item lang="nl-NL">
        ///  <mtbx:value>nominaal koppel</mtbx:value>
        /// </mtbx:item>
        /// </code>
        /// </param>
        /// <param name="targetCollectionId">ID of the collection to receive the new term.</param>
        /// <param name="domainId">Domain ID of the new term. Can be null if no domain is selected.</param>
        Task InsertEntry(IDictionary<string, string[]> termsOfLanguages,
            int targetCollectionId, string domainId);

        /// <summary>
        /// rentaZo uses this call to modify a shared TaaS entry.
        /// </summary>
        /// <param name="entryId">Entry to modify.</param>
        /// <param name="termsOfLanguages">
        /// The terms in languages. The key is the language ID, while the value
        /// is one or more terms in that language. The request in XML format is
        /// like this:
        /// <code>
        /// <mtbx:item lang="fr-FR">
        ///  <mtbx:value>nominal torque</mtbx:value>
        ///  <mtbx:value>nominal rotational power</mtbx:value>
        /// </mtbx:item>
        /// 
        /// <mtbx:item lang="pt-BR">
        ///  <mtbx:value>torque nominal</mtbx:value>
        /// </mtbx:item>
        /// 
        /// <mtbx:item lang="nl-NL">
        ///  <mtbx:value>nominaal koppel</mtbx:value>
        /// </mtbx:item>
        /// </code>
        /// </param>
        Task UpdateEntry(int entryId, IDictionary<string, string[]> termsOfLanguages);
    }
}
