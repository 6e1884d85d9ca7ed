/*
 * Obtains a JWT in two steps through CasHelper: a Tgt yields an ST for the service URL, and the ST
 * yields a JWT. One constructor starts from a Tgt, a credential callback or both; the other starts
 * from a ready ST, which Login then uses directly. GetST fetches a Tgt from the callback's
 * credential when none is held. When CasHelper rejects the Tgt as invalid, GetST fetches a new one
 * and retries once. The Tgt it ends with is kept in the field and returned with the ST.
 */
using System;
using RentaZo.Common.LanguageTerminal.Cas;

namespace RentaZo.Common.LanguageTerminal
{
   public class CasLoginClient : ICasLoginClient
   {
      private readonly string serviceUrl;
      private string tgt;
      private readonly Func<LTCredential> getCredentialFunc;
      private string st;

      public CasLoginClient(string tgt, Func<LTCredential> getCredentialFunc, string serviceUrl)
      {
         // At least one source is needed; with neither a Tgt nor a callback, GetST could never
         // obtain a ticket.
         if (string.IsNullOrEmpty(tgt) && (getCredentialFunc is null))
         {
            throw new ArgumentNullException("tgt and getCredentialFunc cannot be both null or empty.");    // that woule be a useless constructor
         }

         this.tgt = tgt;
         this.getCredentialFunc = getCredentialFunc;
         this.serviceUrl = serviceUrl;
         casHelper = new CasHelper();
      }

      /// <summary>
      /// With a ready ST, tgt and getCredentialFunc stay null, so Login skips GetST and its result
      /// carries a null Tgt.
      /// </summary>
      public CasLoginClient(string st, string serviceUrl)
      {
         if (string.IsNullOrEmpty(st))
         {
            throw new ArgumentNullException(nameof(st));
         }

         this.st = st;
         this.serviceUrl = serviceUrl;
         casHelper = new CasHelper();
      }

      /// <summary>
      /// Both constructors assign a new CasHelper; all ST, Tgt and JWT requests go through it.
      /// </summary>
      private ICasHelper casHelper;

      public GetSTResult GetST()
      {
         if (tgt is null)
         {
            if (getCredentialFunc is null)
            {
               throw new InvalidOperationException("getCredentialFunc is not set.");
            }
            var credential = getCredentialFunc();
            tgt = casHelper.GetTgt(CasHelper.CasUrl, credential.UserName, credential.Password);
         }
         string st;
         try
         {
            st = casHelper.GetSt(CasHelper.CasUrl, tgt, serviceUrl);
         }
         catch (InvalidTgtException)
         {
            // Without a callback the rejected Tgt cannot be replaced, so the exception propagates.
            // Otherwise one fresh Tgt is fetched and the ST request repeated once, and a second
            // failure propagates.
            if (getCredentialFunc is null)
            {
               throw;
            }

            var credential = getCredentialFunc();
            tgt = casHelper.GetTgt(CasHelper.CasUrl, credential.UserName, credential.Password);
            st = casHelper.GetSt(CasHelper.CasUrl, tgt, serviceUrl);
         }
         return new GetSTResult(tgt, st);
      }

      public CasLoginResult Login()
      {
         // A stored ST is used as is. Otherwise GetST supplies one and may replace tgt, which is
         // why tgt is read only after this line for the result.
         string st = string.IsNullOrEmpty(this.st) ? GetST().ST : this.st;
         string jwt = casHelper.GetJWT(serviceUrl, st);
         return new CasLoginResult(tgt, jwt);
      }
   }
}
