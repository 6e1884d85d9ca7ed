using RentaZo.TMInterfaces;

namespace RentaZo.TranslationEnvironment.TMPlugin
{
    /// <summary>
    /// Exposes only the UI language passed in at construction.
    /// </summary>
    public class TMPluginEnvironment : IEnvironment
    {
        private string uiLang;

        public TMPluginEnvironment(string lang)
        {
            this.uiLang = lang;
        }

        #region IEnvironment Members

        public string UILang
        {
            get { return uiLang; }
        }

        public void PluginAvailabilityChanged()
        {
            // The host's TM plug-in manager (TMPluginManager), which would re-query the plug-ins, is in no part.
        }

        #endregion
    }
}
