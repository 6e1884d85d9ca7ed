using RentaZo.MTInterfaces;

namespace RentaZo.TexTraMT
{
    /// <summary>
    /// The plug-in's settings as the host stores them: the engines and connections (general), the server, account and
    /// proxy (secure). CommonInfo.Settings reads and writes them by name.
    /// </summary>
    public class TexTraOptions : PluginSettingsObject<TexTraGeneralSettings, TexTraSecureSettings>
    {
        public TexTraOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        public TexTraOptions(TexTraGeneralSettings generalSettings, TexTraSecureSettings secureSettings) : base(generalSettings, secureSettings) { }
    }

    public class TexTraGeneralSettings
    {
        /// <summary>The engines (TSV: use flag, name, source and target language, URL); empty: the built-in list.</summary>
        public string API_MT { get; set; }
        /// <summary>Calls at once; 0: nothing saved yet.</summary>
        public int API_conection_number { get; set; }
        /// <summary>Chinese translations converted to the target's characters.</summary>
        public bool Trans_ch_char { get; set; }
        /// <summary>The languages offered (TSV of language names, the language settings screen's); empty: all.</summary>
        public string language_settings { get; set; }
    }

    public class TexTraSecureSettings
    {
        public string API_USER;
        public string API_KEY;
        public string API_SECRET;
        /// <summary>The server's host (and path); empty: the public server.</summary>
        public string API_server_url;
        public string API_protocol;
        public string proxy;
        public string proxy_port;
        public string proxy_id;
        public string proxy_password;
        public string API_form_password;
    }
}
