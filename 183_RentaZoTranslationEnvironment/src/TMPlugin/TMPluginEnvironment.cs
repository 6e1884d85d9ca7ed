/*
 * Gives a TM plug-in the UI language and a way to report availability changes:
 * PluginAvailabilityChanged runs the callback given at construction and does nothing when none was
 * given.
 */
using RentaZo.TMInterfaces;

namespace RentaZo.TranslationEnvironment.TMPlugin
{
    public class TMPluginEnvironment : IEnvironment
    {
        private string uiLang;
        private readonly System.Action availabilityChanged;

        public TMPluginEnvironment(string lang, System.Action availabilityChanged = null)
        {
            this.uiLang = lang;
            this.availabilityChanged = availabilityChanged;
        }

        #region IEnvironment Members

        public string UILang
        {
            get { return uiLang; }
        }

        public void PluginAvailabilityChanged()
        {
            // The host's TM plug-in manager (TMPluginManager, above this part) makes its engines again.
            availabilityChanged?.Invoke();
        }

        #endregion
    }
}
