using RentaZo.Common.Activation;
using Bridarix.Utils;

namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    /// <summary>
    /// Default user-agent provider built from the main product name and version.
    /// If activation is not initialized, no user-agent is returned.
    /// </summary>
    public class DefaultLTUserAgentProvider : ILTUserAgentProvider
    {
        /// <summary>
        /// Returns null when activation has not been initialized.
        /// </summary>
        public string GetUserAgent()
        {
            if (!ActivationHandler.IsInitialized)
            {
                Log.WriteWarning("Activatior is not initialized in the current product. LT User-Agent cannot be determined");
                return null;
            }
            
            // Builds a string such as "Product v1.2".
            return string.Format("{0} v{1}", ActivationHandler.GetMainProductName(), ActivationHandler.GetMainProductVersion());
        }
    }
}
