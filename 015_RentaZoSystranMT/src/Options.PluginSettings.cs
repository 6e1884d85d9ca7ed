using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Web.Services;


using RentaZo.MTInterfaces;

namespace RentaZo.SystranMT
{
    /// <summary>
    /// Holds general options and secure options as two separate settings objects. Both can be built
    /// from serialized plug-in settings.
    /// </summary>
    public class Options : PluginSettingsObject<OptionsGeneral, OptionsSecure>
    {
        public Options(PluginSettings serializedSettings) : base(serializedSettings) { }
        public Options(OptionsGeneral generalSettings, OptionsSecure secureSettings) : base(generalSettings, secureSettings) { }
        public Options() { }

        #region options structures (serialization)
        public class SerialOptions
        {
            // a compromise for forward compatibil elem-s
            [XmlAnyElement]  // !!!
            public XmlElement[] __forwardCompatibleElements;

            public bool PluginEnabled;
            public string Url;
            public string User;
            public string Password;

            public List<LanguagePair> LanguagePairs;
            public List<Profile> Profiles;
            public int ActiveProfile;

            internal SerialOptions() { }
        }

        public class ExtendedSerialOptions
        {
            // a compromise for forward compatibil elem-s
            [XmlAnyElement]  // !!!
            public XmlElement[] __forwardCompatibleElements;

            /// <summary>
            /// The enum is not serialized. Version travels as the text in VersionString.
            /// </summary>
            [XmlIgnore]
            public ApiVersion Version = new ApiVersion();

            [XmlElement("Version")]
            public string VersionString;

            /// <summary>
            /// Version 8 keeps its own URL, key, pairs and profiles, separate from the version 7
            /// fields.
            /// </summary>
            public Version8 Version8Options = new Version8();

            internal ExtendedSerialOptions() { }

            public class Version8
            {
                public string Url;
                public string ApiKey;

                public List<LanguagePair> LanguagePairs;
                public List<Profile> Profiles;
                public int ActiveProfile;
            }
        }
        #endregion
        #region properties and wrapper functions

        public bool PluginConfigured
        {
            get
            {
                switch (GeneralSettings.Version)
                {
                    case ApiVersion.Systran7:
                        return this.PluginConfiguredForVersion7;
                    case ApiVersion.Systran8:
                        return this.PluginConfiguredForVersion8;
                    default:
                        // With no version chosen, either style of configuration counts as
                        // configured.
                        return this.PluginConfiguredForVersion8 || this.PluginConfiguredForVersion7; ;
                }
            }
        }

        public bool PluginConfiguredForVersion7
        {
            get
            {
                // A negative ActiveProfile means no profile is selected.
                return this.GeneralSettings.ActiveProfile >= 0;
            }
        }

        public bool PluginConfiguredForVersion8
        {
            get
            {
                // Version 8 counts as configured as soon as it is the selected version. Its URL
                // and key are not checked here.
                return this.GeneralSettings.Version == ApiVersion.Systran8;
            }
        }

        /// <summary>
        /// Returns true if at least one profile is defined where the 
        /// passed language pair is supported
        /// </summary>
        public bool IsLanguagePairSupported(string srcLangCode, string trgLangCode, ApiVersion version)
        {
            var src2LetterLangCode = "";
            var trg2LetterLangCode = "";

            switch (version)
            {
                case ApiVersion.Systran7:
                    src2LetterLangCode = LanguageCodeHelper_v7.ConvertTo2LetterISO(srcLangCode);
                    trg2LetterLangCode = LanguageCodeHelper_v7.ConvertTo2LetterISO(trgLangCode);
                    break;
                case ApiVersion.Systran8:
                    // Version 8 codes can carry a region part such as 'zh-TW', so they are not cut
                    // to two letters the way version 7 codes are.
                    src2LetterLangCode = LanguageCodeHelper_v8.ConvertToSystranCompatible2LetterISOCode(srcLangCode, "");
                    trg2LetterLangCode = LanguageCodeHelper_v8.ConvertToSystranCompatible2LetterISOCode(trgLangCode, "");
                    if (src2LetterLangCode == null || trg2LetterLangCode == null)
                        return false;

                    //if srcLangCode or trgLangCode is 'zh-TW or smt' it becomes 'zh' after converting
                    //also in LanguagePairs 'zh' is the language code
                    //we need to find a way to distinguish within rentazo whether the rentazo language-pair is 'zh-TW -> en'
                    //or 'smt -> en'. We do this through checking the xml file.
                    //If the xml file only has 'zh -> en', any zh based language pair is supported
                    //If the xml files has 'zh -> en' and 'zh-TW -> en', 'zh-TW -> en' is supported and any zh language pair other is not
                    //If the xml file has 'zh-TW -> en', 'zh-CN -> en' and 'zh -> en', all kind of chinese langpairs are supported
                    if (src2LetterLangCode.StartsWith("zh"))
                    {
                        // The source codes in the stored pairs decide which Chinese variant to
                        // look up. A 'zh' code alone stands for every Chinese variant, while
                        // 'zh-TW' or 'zh-CN' entries narrow it down.
                        var src_lang_codes_in_xml = GeneralSettings.LanguagePairs.Select(x => x.SrcLangCode).ToList();
                        try
                        {
                            src2LetterLangCode = LanguageCodeHelper_v8.GetSytranCorrespondentOfChinese(src2LetterLangCode, src_lang_codes_in_xml);
                        }
                        catch (Exception)
                        {
                            // None of the stored codes is a Chinese variant this one maps to.
                            return false;
                        }
                    }
                    if (trg2LetterLangCode.StartsWith("zh"))
                    {
                        // The target side is resolved on its own against the stored target codes,
                        // so source and target may map to different Chinese variants.
                        var trg_lang_codes_in_xml = GeneralSettings.LanguagePairs.Select(x => x.TrgLangCode).ToList();
                        try
                        {
                            trg2LetterLangCode = LanguageCodeHelper_v8.GetSytranCorrespondentOfChinese(trg2LetterLangCode, trg_lang_codes_in_xml);
                        }
                        catch (Exception)
                        {
                            // None of the stored codes is a Chinese variant this one maps to.
                            return false;
                        }
                    }

                    break;
            }

            // The pair must match a stored LanguagePairs entry exactly and case-sensitively. An
            // unknown version leaves both codes empty, so it matches only a pair stored with empty
            // codes.
            return
                (
                    this.GeneralSettings.LanguagePairs.Any(
                        x => x.SrcLangCode == src2LetterLangCode && x.TrgLangCode == trg2LetterLangCode
                    )
                );
        }
        #endregion
    }
}
