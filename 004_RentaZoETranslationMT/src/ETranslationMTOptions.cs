/*
 * Plugin options pairing ETranslationMTGeneralSettings with ETranslationMTSecureSetting; one
 * constructor rebuilds them from serialized PluginSettings, and the other takes both objects
 * directly.
 */
using RentaZo.MTInterfaces;

namespace RentaZo.ETranslationMT
{
    public class ETranslationMTOptions : PluginSettingsObject<ETranslationMTGeneralSettings, ETranslationMTSecureSetting>
    {
        public ETranslationMTOptions(PluginSettings serializedSettings)
            : base(serializedSettings)

        {
        }

        public ETranslationMTOptions(ETranslationMTGeneralSettings generalSettings,ETranslationMTSecureSetting secureSettings) : base(generalSettings,secureSettings)
        {

        }
    }
}
