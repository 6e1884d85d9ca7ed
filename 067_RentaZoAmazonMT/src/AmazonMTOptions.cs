/*
 * Holds the plugin's settings in two parts, a general part and a secure part. The general part
 * covers the region, the active terminologies, the formatting and tag switches and the formality.
 * The secure part holds the access key, the secret key and the terminology encryption key. Options
 * binds both parts to the host's settings container, built from serialized settings or from the
 * two objects.
 */
using System.Collections.Generic;
using RentaZo.MTInterfaces;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RentaZo.AmazonMT
{
	public class OptionsGeneral
	{
		public System.Collections.Generic.List<string> ActiveTerminologies = new System.Collections.Generic.List<string>();
		public string Region = "us-west-2";
		public bool SendFormattingAndTags = true;
		public bool InsertRequiredTags = true;
		public bool RequestFormatXML = true;

        /// <summary>
        /// Marked optional so that serialized settings without this field can still be read; it has
        /// no initializer, so it stays null until set.
        /// </summary>
        [OptionalField]
        public string Formality;
	}

	public class OptionsSecure
	{
		public string AccessKey = "";
		public string SecretKey = "";
		public string TerminologyEncryptionKey = "";
	}

	public class Options : PluginSettingsObject<OptionsGeneral, OptionsSecure>
	{
		public Options(PluginSettings serializedSettings) : base(serializedSettings)
		{
		}

		public Options(OptionsGeneral generalSettings, OptionsSecure secureSettings) : base(generalSettings, secureSettings)
		{
		}
	}
}
