/*
 * Process-wide singleton that resolves service endpoint URLs through an injected ILTUrlResolver
 * and caches the answers in a ConcurrentDictionary keyed by endpoint. Initialize must run before
 * either GetRemoteAddress overload, and both overloads throw ApplicationException until it does.
 * The parameterless overload resolves and caches under the LT_AUTH key.
 */
using System;
using System.Collections.Concurrent;

namespace RentaZo.Common.LanguageTerminal
{
   public class LTUrlRepository
   {

      private static readonly LTUrlRepository instance = new LTUrlRepository();

      public static LTUrlRepository Instance
      {
         get { return instance; }
      }


      private ILTUrlResolver urlResolver;
      /// <summary>
      /// A cached null counts as missing and is resolved again on the next call. Two threads
      /// missing at once may both call the resolver, and the last write is kept.
      /// </summary>
      private ConcurrentDictionary<LTServiceEndpoints, string> remoteAddressCache = new ConcurrentDictionary<LTServiceEndpoints, string>();


      public string GetRemoteAddress(LTServiceEndpoints serviceEndpoint)
      {
         if (urlResolver is null)
         {
            throw new ApplicationException("LTUrlRepository must be initialized before use.");
         }

         return getRemoteAddressForEndpoint(serviceEndpoint);
      }

      public string GetRemoteAddress()
      {
         if (urlResolver is null)
         {
            throw new ApplicationException("LTUrlRepository must be initialized before use.");
         }

         string remoteAddress;
         var endpoint = LTServiceEndpoints.LT_AUTH; // This can be used to cache any URL, it is the special case when we don't have an endpoint enum for the requested service address.
         // Shares the LT_AUTH cache entry with GetRemoteAddress(LTServiceEndpoints.LT_AUTH), so
         // either call fills it for both.
         if (!remoteAddressCache.TryGetValue(endpoint, out remoteAddress) || remoteAddress is null)
         {
            remoteAddress = urlResolver.ResolveUrl(endpoint);
            remoteAddressCache[endpoint] = remoteAddress;
         }
         return remoteAddress;
      }

      /// <summary>
      /// May be called again to swap the resolver; URLs already cached are kept and not resolved
      /// again.
      /// </summary>
      public void Initialize(ILTUrlResolver urlResolver)
      {
         if (urlResolver is null)
         {
            throw new ArgumentNullException($"{nameof(urlResolver)} cannot be NULL.");
         }

         this.urlResolver = urlResolver;
      }

      private string getRemoteAddressForEndpoint(LTServiceEndpoints serviceEndpoint)
      {
         string remoteAddress = null;
         if (!remoteAddressCache.TryGetValue(serviceEndpoint, out remoteAddress) || remoteAddress is null)
         {
            remoteAddress = urlResolver.ResolveUrl(serviceEndpoint);
            remoteAddressCache[serviceEndpoint] = remoteAddress;
         }

         return remoteAddress;
      }
   }
}
