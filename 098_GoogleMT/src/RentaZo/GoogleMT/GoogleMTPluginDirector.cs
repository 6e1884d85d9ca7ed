using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.GoogleMT
{
    /// <summary>
    /// The Google MT (Translation API v2) plug-in's director: the pairs of the languages the service lists for the API
    /// key, and the engine of a pair.
    /// </summary>
    public class GoogleMTPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "GoogleMT";
        private const string GoogleMTBaseURI_v2 = "https://translation.googleapis.com/language/translate/v2";

        /// <summary>The service's languages (two-letter codes) by service address and API key, once a process.</summary>
        private static readonly ConcurrentDictionary<string, List<string>> languagesByKey = new ConcurrentDictionary<string, List<string>>();

        private static string uiLang = "eng";

        public void Initialize(IModuleEnvironment env) { }

        public void Cleanup() { }

        public bool IsActivated => true;

        public override bool InteractiveSupported => true;

        public override bool BatchSupported => true;

        public override bool StoringTranslationSupported => false;

        public override string PluginID => PluginId;

        public override string FriendlyName => "Google MT";

        public override string CopyrightText => "(C) rentaZo";

        public override Image DisplayIcon => null;

        public override IEnvironment Environment { set { uiLang = value?.UILang ?? "eng"; } }

        /// <summary>
        /// Both languages are among those the service lists for the key (none without a key); the service's refusal
        /// (a WebException) reaches the host, which tells why the plug-in is left out.
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            var options = new GoogleMTOptions(args.PluginSettings);
            if (string.IsNullOrEmpty(options.SecureSettings?.ApiKey))
                return false;
            var languages = languagesByKey.GetOrAdd((options.GeneralSettings.ServiceUrl ?? GoogleMTBaseURI_v2) + "\n" + options.SecureSettings.ApiKey, k => GetLanguages(options));
            return languages.Contains(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(args.SourceLangCode))
                && languages.Contains(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(args.TargetLangCode));
        }

        /// <summary>The service's languages call (beside its translate call).</summary>
        private static List<string> GetLanguages(GoogleMTOptions options)
        {
            string url = (options.GeneralSettings.ServiceUrl ?? GoogleMTBaseURI_v2).TrimEnd('/') + "/languages?key=" + Uri.EscapeDataString(options.SecureSettings.ApiKey);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Referer = options.GeneralSettings.Referer;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                var container = JsonConvert.DeserializeObject<SupportedLangContainer>(reader.ReadToEnd());
                return container.Data.Languages.Select(l => l.Language).ToList();
            }
        }

        public override IEngine2 CreateEngine(CreateEngineParams args) =>
            new GoogleMTEngine(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(args.SourceLangCode), LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(args.TargetLangCode),
                uiLang, new GoogleMTOptions(args.PluginSettings));

        /// <summary>The plug-in has no settings dialog of its own: the settings stay as they are.</summary>
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings) => settings;
    }
}
