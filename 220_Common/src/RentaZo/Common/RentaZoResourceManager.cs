/*
 * Gives one process-wide access point to the string tables of the resources assembly. The static
 * constructor loads that assembly, reads the invariant UserInterfaceLanguages table into a
 * code-to-name dictionary and builds the ordered list of supported GUI languages. The private
 * constructor then creates one ResourceManager per table. The lazily created singleton returned by
 * Instance sends each Get…String call to the matching table through the inherited getString.
 * CachedDataClass keeps frequently used labels in static fields after their first lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Activator.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Resources;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using ResourceManager = System.Resources.ResourceManager;

namespace RentaZo.Common.Legacy
{
    /// <summary>
    /// The RentaZo.Resources.dll resource accessor.
    /// 
    /// Please preferably use this instead of Bridarix.Utils.Application.ResourceMgr.
    /// </summary>
    public class RentaZoResourceManager : ResourceMgr, IRentazoResourceManager
    {
        /// <summary>
        /// The cache fields are static, so every CachedDataClass instance shares them. Each label
        /// is read from the main table once and then kept for the life of the process, so it stays
        /// in the language that was current at that first read.
        /// </summary>
        public class CachedDataClass
        {
            static private string cachedTrue;
            public string True
            {
                get
                {
                    if (cachedTrue == null)
                    {
                        cachedTrue = RentaZoResourceManager.Instance.GetString("Common.True");
                    }

                    return cachedTrue;
                }
            }

            static private string cachedFalse;
            public string False
            {
                get
                {
                    if (cachedFalse == null)
                    {
                        cachedFalse = RentaZoResourceManager.Instance.GetString("Common.False");
                    }

                    return cachedFalse;
                }
            }

            #region Common methods

            public string GetTrueFalse(bool val)
            {
                return val ? True : False;
            }

            #endregion

            #region Remote/Local/Offline

            static private string cachedLocal;
            public string Local
            {
                get
                {
                    if (cachedLocal == null)
                    {
                        cachedLocal = RentaZoResourceManager.Instance.GetString("Common.Local");
                    }

                    return cachedLocal;
                }
            }

            static private string cachedOffline;
            public string Offline
            {
                get
                {
                    if (cachedOffline == null)
                    {
                        cachedOffline = RentaZoResourceManager.Instance.GetString("Common.Offline");
                    }

                    return cachedOffline;
                }
            }

            static private string cachedRemote;
            public string Remote
            {
                get
                {
                    if (cachedRemote == null)
                    {
                        cachedRemote = RentaZoResourceManager.Instance.GetString("Common.Remote");
                    }

                    return cachedRemote;
                }
            }

            #endregion

            static private string cachedYes;
            public string Yes
            {
                get
                {
                    if (cachedYes == null)
                    {
                        cachedYes = RentaZoResourceManager.Instance.GetString("Common.Yes");
                    }

                    return cachedYes;
                }
            }

            static private string cachedNo;
            public string No
            {
                get
                {
                    if (cachedNo == null)
                    {
                        cachedNo = RentaZoResourceManager.Instance.GetString("Common.No");
                    }

                    return cachedNo;
                }
            }

            static private string cachedEnabled;
            public string Enabled
            {
                get
                {
                    if (cachedEnabled == null)
                    {
                        cachedEnabled = RentaZoResourceManager.Instance.GetString("Common.Enabled");
                    }

                    return cachedEnabled;
                }
            }

            static private string cachedDisabled;
            public string Disabled
            {
                get
                {
                    if (cachedDisabled == null)
                    {
                        cachedDisabled = RentaZoResourceManager.Instance.GetString("Common.Disabled");
                    }

                    return cachedDisabled;
                }
            }
        }

        /// <summary>
        /// Assigned at the end of the private constructor. It stays null when that constructor
        /// returns early in design mode.
        /// </summary>
        private CachedDataClass cachedData;
        public CachedDataClass CachedData
        {
            get { return cachedData; }
        }

        #region Common methods

        public string BoolToString(bool val)
        {
            return val ? CachedData.True : CachedData.False;
        }

        public string GetYesNo(bool yes)
        {
            return (yes ? CachedData.Yes : CachedData.No);
        }

        public string GetEnabledDisabled(bool enabled)
        {
            return (enabled) ? CachedData.Enabled : CachedData.Disabled;
        }

        /// <summary>
        /// Built once by the static constructor in GUI order. GetSupportedGuiLangs hands out this
        /// same mutable collection, so every caller sees the same object.
        /// </summary>
        private static StringCollection supportedGuiLangs;

        public static StringCollection GetSupportedGuiLangs()
        {
            //Support pseudo translation for GUI texts
            string configVal = ConfigurationManager.AppSettings["PseudoTranslation"];
            bool isPseudoTranslationActive;
            // Adds "sq" only when the PseudoTranslation app setting parses as a bool and is true.
            // A missing setting gives null, which TryParse rejects, and "1" is also rejected. The
            // Contains check keeps repeated calls from adding "sq" twice.
            if (bool.TryParse(configVal, out isPseudoTranslationActive) &&
                isPseudoTranslationActive && !supportedGuiLangs.Contains("sq"))
                supportedGuiLangs.Add("sq");

            return supportedGuiLangs;
        }

        public static System.Collections.Generic.IReadOnlyDictionary<string, string> GetSupportedGuiLanguages()
        {
            return supportedGuiLangDictionary;
        }

        /// <summary>
        /// Language code to display name, read from the invariant UserInterfaceLanguages table. It
        /// is filled before any instance exists.
        /// </summary>
        private static readonly Dictionary<string, string> supportedGuiLangDictionary = new Dictionary<string, string>();
        public static readonly CultureInfo EnglishCulture = CultureInfo.GetCultureInfo("en");
        private readonly LangResMgr langResMgr;
        private readonly ResourceManager mainResManager;

        private readonly ResourceManager resFxResManager;
        private readonly ResourceManager trickyResManager;
        private readonly ResourceManager qaResManager;
        private readonly ResourceManager emailResManager;
        private readonly ResourceManager webLogicResManager;
        private readonly ResourceManager countryResManager;
        private readonly ResourceManager userInterfaceLanguagesResManager;

        /// <summary>
        /// Shared by the static and the instance constructor. The static constructor sets it first,
        /// so the instance constructor's null check finds it already loaded.
        /// </summary>
        private static Assembly resourceAssembly;

        /// <summary>
        /// Runs from the static constructor, so any failure here, such as a missing
        /// RentaZo.Resources assembly, surfaces as TypeInitializationException on every later use
        /// of the class.
        /// </summary>
        private static void InitSupportedGuiLanguages(ISupportedGuiLanguagesManager supportedLanguagesManager)
        {
            if (resourceAssembly == null)
            {
                resourceAssembly = Assembly.Load("RentaZo.Resources");
            }

            var languageResouceManager = new ResourceManager("RentaZo.Resources.UserInterfaceLanguages", resourceAssembly);
            // Asks only for the invariant set, with tryParents false. If that table is absent the
            // call returns null, and the dictionary and the language list stay empty.
            ResourceSet resourceSet = languageResouceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false);
            InitSupportedGuiLanguageDictionary(resourceSet);

            // The ordering puts "en" first and the rest by display name, and the result is
            // appended to the list created just before this call.
            supportedGuiLangs.AddRange(supportedLanguagesManager.LanguageCodesByGuiOrder(supportedGuiLangDictionary).ToArray());
        }

        private static void InitSupportedGuiLanguageDictionary(ResourceSet resourceSet)
        {
            if (resourceSet != null)
            {
                foreach (System.Collections.DictionaryEntry item in resourceSet)
                {
                    supportedGuiLangDictionary.Add(item.Key.ToString(), item.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Runs once before the class is first used. The list must exist before
        /// InitSupportedGuiLanguages appends to it, so the order of these two lines matters.
        /// </summary>
        static RentaZoResourceManager()
        {
            supportedGuiLangs = new StringCollection();
            InitSupportedGuiLanguages(new SupportedGuiLanguagesManager());
        }

        /// <summary>
        /// Private, so instances come only from createInstanceIfNotCreated. In design mode it
        /// returns at once and leaves every table manager null.
        /// </summary>
        private RentaZoResourceManager()
        {
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            if (resourceAssembly == null)
            {
                resourceAssembly = Assembly.Load("RentaZo.Resources");
            }
            
            langResMgr = new LangResMgr(DesignHelper.IsDesigning());
            // ManualDialogTexts is the main table behind GetString, GetFieldEmptyString and
            // CachedDataClass. Each other manager serves one Get…String method.
            mainResManager = new ResourceManager("RentaZo.Resources.ManualDialogTexts", resourceAssembly);
            resFxResManager = new ResourceManager("RentaZo.Resources.ResFx", resourceAssembly);
            qaResManager = new ResourceManager("RentaZo.Resources.QA", resourceAssembly);
            trickyResManager = new ResourceManager("RentaZo.Resources.Tricky", resourceAssembly);
            emailResManager = new ResourceManager("RentaZo.Resources.EmailTexts", resourceAssembly);
            webLogicResManager = new ResourceManager("RentaZo.Resources.WebLogic", resourceAssembly);
            countryResManager = new ResourceManager("RentaZo.Resources.Country", resourceAssembly);
            userInterfaceLanguagesResManager = new ResourceManager("RentaZo.Resources.UserInterfaceLanguages", resourceAssembly);
            cachedData = new CachedDataClass();
        }

        /// <summary>
        /// Creates the singleton on first read, then returns the inherited instance field cast to
        /// this type.
        /// </summary>
        public static RentaZoResourceManager Instance
        {
            get
            {
                createInstanceIfNotCreated();
                return (RentaZoResourceManager)instance;
            }
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once an instance exists. The inner
        /// test stops two threads that both saw null from each creating an instance.
        /// </summary>
        private static void createInstanceIfNotCreated()
        {
            if (instance == null)
            {
                lock (classSyncObject)
                {
                    if (instance == null)
                    {
                        setInstance(new RentaZoResourceManager());
                    }
                }
            }
        }

        public static void InitForNonFixLangMode()
        {
            // Only logs a warning when the inherited accessed flag is already set. Creation still
            // goes ahead.
            if (isInstanceAccessed)
            {
                Bridarix.Utils.Log.WriteWarning(@"ResourceManager Instance has been accessed before InitForFixedLangMode call.");
            }
            createInstanceIfNotCreated();
        }

        public static void InitForFixedLangMode(string localeCode)
        {
            // Creates the instance first, then runs the inherited fixed-language setup with the
            // given locale code.
            createInstanceIfNotCreated();
            ResourceMgr.InitForFixedLangMode(localeCode);
        }

        #endregion

        /// <summary>
        /// You can pass only stringName, then it will use the current GUI language to find the given language's short name in the current
        /// language.
        /// You can get normal GUI strings by this, but better to use GetString().
        /// </summary>
        /// <param name="shortName">Can be either short or native language name, depending on culture.</param>
        /// <param name="localeCode"> Example: hu-EN. By default, we use the current language. </param>
        public string GetLanguageString(string shortName, string localeCode)
        {
            // In design mode no tables are loaded, so the input name is returned unchanged. The
            // same applies in the overload below.
            if (DesignHelper.IsDesigning())
            {
                return shortName;
            }

            return langResMgr.GetLanguageString(shortName, localeCode);
        }

        /// <summary>
        /// Returns localised strings from Languages resource file.
        /// The parameter stands for the string under language in Languages. This is its id.
        /// In fixed language mode the fixed language is used, otherwise the current one.
        /// </summary>
        /// <param name="val">Can be either short or native language name, depending on culture.</param>
        public string GetLanguageString(string val)
        {
            if (DesignHelper.IsDesigning())
            {
                return val;
            }

            // In fixed language mode the lookup uses the fixed mode's culture instead of the
            // current one.
            if (IsFixedLangMode)
            {
                return langResMgr.GetLanguageString(val, FixedLangModeData.ResCultureInfo);
            }
            return langResMgr.GetLanguageString(val);
        }

        public string GetNotificationString(string stringName)
        {
            // Notification texts come from the EmailTexts table and always use a null culture.
            return getString(emailResManager, stringName, null);
        }

        public override string GetStringFromDefaultSource(string stringName)
        {
            return GetString(stringName);
        }

        /// <summary>
        /// Calls with one argument bind to this overload rather than to the one with an optional
        /// culture. This overload also satisfies IRentazoResourceManager.GetString.
        /// </summary>
        public string GetString(string stringName)
        {
            return GetString(stringName, null);
        }

        public string GetString(string stringName, CultureInfo cultureInfo = null)
        {
            return getString(mainResManager, stringName, cultureInfo);
        }

        public string GetResFxString(string stringName, CultureInfo cultureInfo = null)
        {
            return getString(resFxResManager, stringName, cultureInfo);
        }

        public string GetQAString(string stringName, CultureInfo cultureInfo = null)
        {
            return getString(qaResManager, stringName, cultureInfo);
        }

        public string GetTrickyString(string stringName, CultureInfo cultureInfo = null)
        {
            return getString(trickyResManager, stringName, cultureInfo);
        }

        public string GetWebLogicString(string stringName, CultureInfo cultureInfo)
        {
            return getString(webLogicResManager, stringName, cultureInfo);
        }

        public string GetCountryName(string stringName, CultureInfo cultureInfo = null)
        {
            return getString(countryResManager, stringName, cultureInfo);
        }

        public string GetUserInterfaceLanguageString(string stringName)
        {
            return getString(userInterfaceLanguagesResManager, stringName, null);
        }

        /// <summary>
        /// Loads the snippet in the current resource culture, falling back to the neutral one.
        /// </summary>
        public string GetSnippetRaw(string snippetName)
        {
            string html = null;
            // Unlike HtmlSnippetBuilder.loadSnippet, this passes ResCulture as it is, not a
            // two-letter or zh-Hans code. It returns the template with its tags left untouched. A
            // failed or empty localized load falls back to the neutral template.
            if (ResLanguage != "en")
            {
                try
                {
                    html = HtmlSnippetBuilder.LoadSnippet(snippetName, Instance.ResCulture);
                }
                catch { }
            }

            if (string.IsNullOrEmpty(html))
                html = HtmlSnippetBuilder.LoadSnippet(snippetName);

            return html;
        }

        /// <summary>
        /// Finds the proper resource string based on the source
        /// </summary>
        /// <param name="messageSource">Determines the proper resource string manager</param>
        /// <param name="stringID">The string resource key</param>
        /// <param name="cultureInfo">The desired culture</param>
        /// <returns>The resource string</returns>
        public string GetLocalizedMessengerExceptionString(ExceptionMessageSources messageSource, string stringID, CultureInfo cultureInfo = null)
        {
            string theString = "";
            // Any source not listed leaves the result as an empty string.
            switch (messageSource)
            {
                case ExceptionMessageSources.Default:
                    theString = GetString(stringID, cultureInfo);
                    break;
                case ExceptionMessageSources.ResFX:
                    theString = GetResFxString(stringID, cultureInfo);
                    break;
                case ExceptionMessageSources.Tricky:
                    theString = GetTrickyString(stringID, cultureInfo);
                    break;
            }
            return theString;
        }

        public string GetFieldEmptyString(string fieldName)
        {
            string fieldCaption = GetString(fieldName);

            // The field name is itself a key in the main table. Its caption fills the {0}
            // placeholder of the Common.FieldEmpty template.
            return string.Format(GetString("Common.FieldEmpty"), fieldCaption);
        }

        /// <summary>
        /// Explicit interface member that forwards to the inherited ResCulture.
        /// </summary>
        CultureInfo IRentazoResourceManager.ResCulture => ResCulture;
    }
}
