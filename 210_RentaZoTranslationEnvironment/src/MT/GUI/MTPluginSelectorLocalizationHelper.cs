/*
 * Process-wide singleton that turns short keys into localized strings. It puts a fixed
 * settings-form path in front of each key and reads the result from the shared resource manager.
 */
using RentaZo.Common;
using RentaZo.Common.Framework;

namespace RentaZo.TranslationEnvironment.MT.GUI
{
    public class MTPluginSelectorLocalizationHelper
    {
        private static MTPluginSelectorLocalizationHelper instance = new MTPluginSelectorLocalizationHelper();

        public static MTPluginSelectorLocalizationHelper Instance
        {
            get { return instance; }
        }

        private MTPluginSelectorLocalizationHelper()
        {
        }

        public string GetAIQEPanelResourceString(string key)
        {
            return RentaZoResourceManager.Instance.GetString($"MTSettingsEditForm.tcMTSettings.tpAIQE.plAIQEProviderPanel.{key}");
        }

		public string GetMultiSelectorResourceString(string key)
		{
			// For example, key "mscNoItem" is looked up as the pre-translation multi-selector path
			// ending in ".mscNoItem".
			return RentaZoResourceManager.Instance.GetString($"MTSettingsEditForm.tcMTSettings.tpSettings.mscPreTranslation.{key}");
		}
	}
}
