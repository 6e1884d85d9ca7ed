/*
 * Builds a login client from a TGT, a credential callback and a service URL.
 */
using System;

namespace RentaZo.Common.LanguageTerminal
{
    public interface ICasLoginClientFactory
    {
        ICasLoginClient CreateLoginClient(string tgt, Func<LTCredential> getCredentialFunc, string serviceUrl);
    }
}
