/*
 * Holds one credential provider in a static field. Init stores a subclass instance and replaces
 * any earlier one, and GetEVCredential delegates to handleGetEVCredential, throwing if Init was
 * never called or was given null.
 */
using System;

namespace RentaZo.Common.LanguageTerminal
{
    public abstract class LTCredentialProvider
    {
        private static LTCredentialProvider provider;

        protected abstract LTCredential handleGetEVCredential();

        public static void Init(LTCredentialProvider provider)
        {
            LTCredentialProvider.provider = provider;
        }

        public static LTCredential GetEVCredential()
        {
            if (provider == null)
            {
                throw new Exception("EVCredentialProvider is not initialized.");
            }
            return provider.handleGetEVCredential();
        }
    }
}
