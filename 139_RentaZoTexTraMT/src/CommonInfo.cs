/*
 * Holds the TexTra connection settings and a few helpers built on them. Settings loads its values
 * from the plugin's TexTraOptions, splitting them between the general and secure stores, and
 * writes them back the same way. While it lives, it registers a bounded queue under its own key in
 * ServerAccessor._que_api_connect. is_online checks the server by sending a short test sentence
 * through ServerAccessor.split_sentence with these settings. get_server_url joins the protocol and
 * host into the base address.
 */
using RentaZo.MTInterfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Settings = RentaZo.TexTraMT.CommonInfo.Settings;

namespace RentaZo.TexTraMT
{
    internal static class CommonInfo
    {
        /// <summary>
        /// Sends a fixed test sentence for Japanese splitting. It returns false when the server
        /// flags an error and also when the call throws.
        /// </summary>
        public static bool is_online(Settings settings, ServerAccessor.APIResponseBean res_bean = null)
        {
            res_bean = null;
            try
            { 
                res_bean = ServerAccessor.split_sentence("TexTra conection test", ModuleConstants.Language.ja, settings);
                return !res_bean.is_error;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>As above, handing the server's answer back (null when the call did not come back).</summary>
        public static bool is_online(Settings settings, ref ServerAccessor.APIResponseBean res_bean)
        {
            // Cleared first so the caller gets null rather than a stale answer when split_sentence
            // throws.
            res_bean = null;
            try
            {
                res_bean = ServerAccessor.split_sentence("TexTra conection test", ModuleConstants.Language.ja, settings);
                return !res_bean.is_error;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A null, empty or whitespace code falls back to Japanese; any other code is resolved by
        /// ModuleConstants.get_language_from_cd.
        /// </summary>
        public static ModuleConstants.Language get_app_language(string langCode)
        {
            if (string.IsNullOrWhiteSpace(langCode)) return ModuleConstants.Language.ja;

            return ModuleConstants.get_language_from_cd(langCode);
        }

        public static string get_server_url(Settings settings)
        {
            return settings.API_protocol + "://" + settings.API_server_url + "/";
        }

        /// <summary>
        /// The connection and credential values for one plugin options object. Each instance built
        /// from options owns one entry in ServerAccessor._que_api_connect until it is disposed.
        /// </summary>
        internal class Settings : IDisposable
        {
            private readonly TexTraOptions _options;
            private string _API_server_url;
            private string _API_protcol;

            public string API_USER { get; set; }

            public string API_KEY { get; set; }
            public string API_SECRET { get; set; }
            /// <summary>
            /// Reads fall back to the default public server whenever no host is stored.
            /// </summary>
            public string API_server_url
            {
                get
                {
                    if (string.IsNullOrWhiteSpace(_API_server_url))
                        return ModuleConstants.URL_MINNNANO_MT;
                    return _API_server_url;
                }
                set
                {
                    _API_server_url = value;
                }
            }
            public string API_protocol
            {
                get
                {
                    if (string.IsNullOrWhiteSpace(_API_server_url))
                        return "https";
                    return _API_protcol;
                }
                set
                {
                    _API_protcol = value;
                }
            }
            public string proxy { get; set; }
            public string proxy_port { get; set; }
            public string proxy_id { get; set; }
            public string proxy_password { get; set; }
            public string API_form_password { get; set; }
            public string API_MT { get; set; }
            public int API_conection_number { get; set; }
            public bool Trans_ch_char { get; set; }
            public string language_settings { get; set; }

            /// <summary>
            /// Returns null instead of throwing when the options cannot be built from the plugin
            /// settings, so callers must check for null.
            /// </summary>
            public static Settings get_settings(LanguagePairSupportedParams prms)
            {
                try
                {
                    return new Settings(new TexTraOptions(prms.PluginSettings));
                }
                catch
                {
                    return null;
                }
            }

            public Settings()
            {}

            /// <summary>
            /// The defaults are assigned before Reload so that stored values overwrite them and
            /// missing ones keep them.
            /// </summary>
            public Settings(TexTraOptions options)
            {
                _options = options;

                API_server_url = ModuleConstants.URL_MINNNANO_MT;
                API_protocol = "https";
                proxy_port = "";
                API_conection_number = 1;
                Trans_ch_char = true;

                Reload();

                // Registered after Reload so the queue's bound matches the stored connection
                // count. BlockingCollection needs a bound of at least 1.
                ServerAccessor._que_api_connect[this] = new BlockingCollection<int>(API_conection_number);
            }

            public void reset_api_password()
            {
                API_form_password = "";
                Save();
            }

            /// <summary>
            /// Restores the default server and protocol and blanks the credentials and proxy, then
            /// persists them. The connection count and Trans_ch_char are left unchanged.
            /// </summary>
            public void reset_api_info()
            {
                API_form_password = "";

                API_USER = "";
                API_KEY = "";
                API_SECRET = "";
                API_server_url = ModuleConstants.URL_MINNNANO_MT;
                API_protocol = "https";
                proxy = "";
                proxy_id = "";
                proxy_port = "";
                proxy_password = "";
                Save();
            }
            /// <summary>
            /// Does nothing without backing options. Each public property with a same-named
            /// property in GeneralSettings is copied there, with null written as an empty string.
            /// The credential and connection fields are then also written to SecureSettings.
            /// </summary>
            public void Save()
            {
                var options = _options;
                if (options is null) return;

                foreach (var ps in this.GetType().GetProperties())
                {
                    object value = ps.GetValue(this, null);
                    if (value == null) value = "";

                    var targetProp = options.GeneralSettings.GetType().GetProperty(ps.Name);

                    if (targetProp != null)
                        targetProp.SetValue(options.GeneralSettings, value);
                }

                options.SecureSettings.API_USER = this.API_USER;
                options.SecureSettings.API_KEY = this.API_KEY;
                options.SecureSettings.API_SECRET = this.API_SECRET;
                options.SecureSettings.API_server_url = this.API_server_url;
                options.SecureSettings.API_protocol = this.API_protocol;
                options.SecureSettings.proxy_id = this.proxy_id;
                options.SecureSettings.proxy_password = this.proxy_password;
                options.SecureSettings.proxy = this.proxy;
                options.SecureSettings.proxy_port = this.proxy_port;
                options.SecureSettings.API_form_password = this.API_form_password;
            }

            /// <summary>
            /// Does nothing without backing options, or when the stored connection count is 0,
            /// which is taken as nothing saved yet, so the constructor defaults stay.
            /// </summary>
            public void Reload()
            {
                var options = _options;
                if (options is null) return;

                if (options.GeneralSettings.API_conection_number == 0) return;

                // Copies by property name through reflection, with null turned into an empty
                // string.
                foreach (var ps in options.GeneralSettings.GetType().GetProperties())
                {
                    object value = ps.GetValue(options.GeneralSettings, null);
                    if (value == null) value = "";

                    var targetProp = this.GetType().GetProperty(ps.Name);

                    if (targetProp != null)
                        targetProp.SetValue(this, value);
                }

                // These secure values are applied after the general copy, so they win over any
                // same-named general property.
                this.API_USER = options.SecureSettings.API_USER;
                this.API_KEY = options.SecureSettings.API_KEY;
                this.API_SECRET = options.SecureSettings.API_SECRET;
                this.API_server_url = options.SecureSettings.API_server_url;
                this.API_protocol = options.SecureSettings.API_protocol;
                this.proxy_id = options.SecureSettings.proxy_id;
                this.proxy_password = options.SecureSettings.proxy_password;
                this.proxy = options.SecureSettings.proxy;
                this.proxy_port = options.SecureSettings.proxy_port;
                this.API_form_password = options.SecureSettings.API_form_password;
            }

            #region IDisposable Support
            /// <summary>
            /// Guards against a second Dispose looking up the key that the first one removed.
            /// </summary>
            private bool disposedValue = false;

            /// <summary>
            /// Only explicit disposal releases the queue and unregisters this instance from the
            /// shared map.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        ServerAccessor._que_api_connect[this].Dispose();
                        ServerAccessor._que_api_connect.Remove(this);
                    }

                    disposedValue = true;
                }
            }

            // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
            public void Dispose()
            {
                // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
                Dispose(true);
            }
            #endregion
        }
    }
}
