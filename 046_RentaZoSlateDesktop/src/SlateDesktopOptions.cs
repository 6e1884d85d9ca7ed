/*
 * Holds the chosen engine name. SlateDesktopOptionsGeneral is the serialized part, read through
 * GeneralSettings, while the top-level field on SlateDesktopOptions is read when migrating an
 * older settings file.
 */
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.SlateDesktop
{
    public class SlateDesktopOptionsGeneral
    {
        public string SlateDesktopEngine;
    }

    public class SlateDesktopOptions : PluginSettingsObject<SlateDesktopOptionsGeneral>
    {
        public string SlateDesktopEngine;

        public SlateDesktopOptions(PluginSettings serializedSettings) : base(serializedSettings)
        {
        }

        public SlateDesktopOptions(SlateDesktopOptionsGeneral generalSettings) : base(generalSettings)
        {
        }

        public bool PluginIsConfigured
        {
            get
            {
                // A null or empty engine name means not configured.
                return !string.IsNullOrEmpty(GeneralSettings.SlateDesktopEngine);
            }
        }

        private SlateDesktopOptions()
        {
        }
    }
}
