/*
 * Plugin options split into a general part and a secure part, with storage and serialization
 * handled by the PluginSettingsObject base. One constructor rebuilds the options from serialized
 * PluginSettings and the other from the two parts.
 */
using RentaZo.MTInterfaces;
using Newtonsoft.Json;

namespace RentaZo.GoogleAdvancedMT
{
	public class GoogleAdvancedMTOptions : PluginSettingsObject<GoogleAdvancedMTOptionsGeneral, GoogleAdvancedMTOptionsSecure>
	{
		public GoogleAdvancedMTOptions(PluginSettings serializedSettings) : base(serializedSettings)
		{
		}

		public GoogleAdvancedMTOptions(GoogleAdvancedMTOptionsGeneral generalSettings, GoogleAdvancedMTOptionsSecure secureSettings) : base(generalSettings, secureSettings)
		{

		}

	}
}
