/*
 * Creates CasLoginClient instances behind the factory interface, one overload per constructor;
 * each call returns a new client.
 */
using System;

namespace RentaZo.Common.LanguageTerminal
{
   public class CasLoginClientFactory : ICasLoginClientFactory
   {
      public ICasLoginClient CreateLoginClient(string tgt, Func<LTCredential> getCredentialFunc, string serviceUrl)
      {
         return new CasLoginClient(tgt, getCredentialFunc, serviceUrl: serviceUrl);
      }

      public ICasLoginClient CreateLoginClient(string st, string serviceUrl)
      {
         return new CasLoginClient(st, serviceUrl);
      }
   }
}
