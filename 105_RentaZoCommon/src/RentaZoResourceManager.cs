using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Bridarix.Utils.Application;
using Bridarix.Utils;
using RentaZo.Common.Interfaces;
using System.Collections.Specialized;
using Bridarix.Utils.WebTools;
using System.Configuration;

namespace RentaZo.Common {
	/// <summary>
	/// Singleton over several embedded resource sets. Only one instance exists per process, created
	/// through Instance or the Init methods, because the constructor is private.
	/// </summary>
	public class RentaZoResourceManager: Bridarix.Utils.Application.ResourceMgr, IResourceManager {
		/// <summary>
		/// Set only in the constructor. It stays null when the constructor returns early at design
		/// time, so CachedData and the Bool, YesNo and EnabledDisabled helpers fail in the
		/// designer.
		/// </summary>
		private RentaZoResourceManager.CachedDataClass cachedData;
		public CachedDataClass CachedData { get { return cachedData; } }
		
		public string BoolToString(bool val) { return val ? CachedData.True : CachedData.False; }
	    public string GetYesNo(bool yes) { return yes ? CachedData.Yes : CachedData.No; }
		public string GetEnabledDisabled(bool enabled) { return enabled ? CachedData.Enabled : CachedData.Disabled; }
		/// <summary>
		/// Shared static list that GetSupportedGuiLangs returns and may add to, so callers get the
		/// same live collection, not a copy.
		/// </summary>
		private static StringCollection supportedGuiLangs = new StringCollection {"en", "de", "es", "fr", "hu", "ja", "zh-Hans"};

		/// <summary>
		/// Adds "sq" only when the PseudoTranslation app setting parses as true. A missing or
		/// unparsable setting leaves the list as it is. Once added, "sq" stays for the life of the
		/// process, even if the setting changes later.
		/// </summary>
		/// <summary>
		/// The user-interface languages as three-letter ISO codes (the appearance page maps each back to a locale).
		/// </summary>
		public static StringCollection GetResLanguages() {
			var result = new StringCollection();
			foreach (string lang in GetSupportedGuiLangs()) {
				string iso = Bridarix.Utils.LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(lang);
				if (!string.IsNullOrEmpty(iso))
					result.Add(iso);
			}
			return result;
		}

		public static StringCollection GetSupportedGuiLangs() {
		    var pseudoLocalization = ConfigurationManager.AppSettings["PseudoTranslation"];
		    bool doPseudoLocalization;
		    if (bool.TryParse(pseudoLocalization, out doPseudoLocalization) && doPseudoLocalization) {
                // The Contains check keeps repeated calls from adding "sq" twice. The check and
                // the Add are locked together.
                lock (supportedGuiLangs) {
                    if (!supportedGuiLangs.Contains("sq")) {
                        supportedGuiLangs.Add("sq");
                    }
                }
            }
            return supportedGuiLangs;
		}

		private readonly System.Resources.ResourceManager mainResManager;
		private readonly System.Resources.ResourceManager resFxResManager;
		private readonly System.Resources.ResourceManager trickyResManager;
        private readonly System.Resources.ResourceManager qaResManager;
        private readonly System.Resources.ResourceManager emailResManager;
        private readonly System.Resources.ResourceManager webLogicResManager;
        private readonly System.Resources.ResourceManager countryResManager;

        /// <summary>
        /// Static, so the resource assembly is loaded once and shared by every ResourceManager
        /// created below.
        /// </summary>
        private static Assembly resourceAssembly = null;

		/// <summary>
		/// Private so that instances come only from createInstanceIfNotCreated. At design time it
		/// returns before loading anything, which leaves every resource manager and cachedData
		/// null.
		/// </summary>
		private RentaZoResourceManager() {
			if (DesignHelper.IsDesigning()) return;
			if (resourceAssembly == null) resourceAssembly = Assembly.Load("RentaZo.Resources");
			mainResManager = new System.Resources.ResourceManager("RentaZo.Resources.ManualDialogTexts", resourceAssembly);
			// Keys that differ only by case ("Common.Ok" and "Common.OK", "Common.COMPLETED" and "Common.Completed") are one
			// entry in the table, whose build takes names case-blind: a key not found as written is matched ignoring case.
			mainResManager.IgnoreCase = true;
			resFxResManager = new System.Resources.ResourceManager("RentaZo.Resources.ResFx", resourceAssembly);
			qaResManager = new System.Resources.ResourceManager("RentaZo.Resources.QA", resourceAssembly);
			trickyResManager = new System.Resources.ResourceManager("RentaZo.Resources.Tricky", resourceAssembly);
		    emailResManager = new System.Resources.ResourceManager("RentaZo.Resources.EmailTexts", resourceAssembly);
		    webLogicResManager = new System.Resources.ResourceManager("RentaZo.Resources.WebLogic", resourceAssembly);
		    countryResManager = new System.Resources.ResourceManager("RentaZo.Resources.Country", resourceAssembly);
			// Created last, but its getters call back through Instance, so they only work once the
			// instance has been registered.
			cachedData = new CachedDataClass();
		}

        /// <summary>
        /// Static lookup of the neutral English culture. It does not depend on the singleton being
        /// created.
        /// </summary>
        public static readonly CultureInfo EnglishCulture = CultureInfo.GetCultureInfo("en");
        #region Public access methods

        #region Helper methods

        ///<summary>Gets the RentaZoResourceManager instance, creating it if necessary.
        ///</summary>
        public static new RentaZoResourceManager Instance {
            get {
                createInstanceIfNotCreated();
                // The base class holds the single instance, so this cast assumes nothing else has
                // set ResourceMgr.instance to another type first.
                return (RentaZoResourceManager)ResourceMgr.instance;
            }
        }
	    private static void createInstanceIfNotCreated() {
	        // The double check is for performance reasons.
	        // If instance == null, we have to make sure that only one thread initializes it.
	        // But if instance != null, that means it was already initialized successfully.
	        // So we don't want to lock it then, it is unnecessary.
	        if (ResourceMgr.instance == null) {
	            lock (ResourceMgr.classSyncObject) {
	                //maybe another thread has created it in the meantime
	                if (ResourceMgr.instance == null)
	                    ResourceMgr.setInstance(new RentaZoResourceManager());
	            }
	        }
	    }

	    /// <summary>
	    /// Call this method to initialize the ResourceManager to be used for multithreaded access.
	    /// No preceding call of Instance property can be done!
	    /// If you would like to set up the ResourceManager for fixed languages then call InitForFixedLangMode() after calling this method
	    /// </summary>		
	    public static void InitForNonFixLangMode() {
	        // Only logs a warning. Early access to Instance is not blocked, and creation below
	        // just reuses the existing instance.
	        if (isInstanceAccessed)
	            Log.WriteWarning("ResourceManager Instance has been accessed before InitForFixedLangMode call.");

	        createInstanceIfNotCreated();
	    }



		/// <summary>
		/// An alternative method to set GUI language. Should be called from the main thread.
		/// No preceding call of Instance property can be done!
		/// Must be called after the regular settings are loaded.
		/// Once it is set, the settings associated with the the language and the language itself will be used along the application. 
		/// </summary>
		public static void InitForFixedLangMode(string localeCode) {
			// Creates the instance first so that the base fixed-language setup works on this
			// subclass, not on some other instance.
			createInstanceIfNotCreated();
			ResourceMgr.InitForFixedLangMode(localeCode);
		}

		#region getString methods


		/// <summary>
		/// In fixed-language mode the fixed culture is used in place of the caller thread's
		/// culture.
		/// </summary>
		public override string GetLanguageString(string val) {
			if (!ResourceMgr.IsFixedLangMode) return base.GetLanguageString(val);
            return ResourceMgr.Instance.GetLanguageString(val, FixedLangModeData.ResCultureInfo);
		}

	    public string GetNotificationString(string stringName) {
            // Always uses the default culture resolution, because no culture can be passed in
            // here.
            return getString(emailResManager, stringName, null);
        }

        public override string GetStringFromDefaultSource(string stringName) {
            return GetString(stringName);
        }

        public string GetString(string stringName) { return GetString(stringName, null); }
        /// <summary>
        /// The strings of every assembly are in the main resource set, so the calling assembly does not change the lookup.
        /// </summary>
        public string GetString(Assembly callingAssembly, string stringName) { return GetString(stringName, null); }
        /// <summary>
        /// If cultureInfo is null, resolution is left to getString, which by the doc below means
        /// the current thread culture.
        /// </summary>
        public string GetString(string stringName, CultureInfo cultureInfo = null) {
            return getString(mainResManager, stringName, cultureInfo);
        }
        public string GetResFxString(string stringName, CultureInfo cultureInfo = null) {
            return getString(resFxResManager, stringName, cultureInfo);
        }
        // 169's TMGlobalInfoList: a form's own resource set in the resource assembly.
        public System.Resources.ResourceManager GetFormResource(string formName) {
            return new System.Resources.ResourceManager("RentaZo.Resources." + formName, resourceAssembly);
        }
        public string GetQAString(string stringName, CultureInfo cultureInfo = null) {
            return getString(qaResManager, stringName, cultureInfo);
        }
        public string GetTrickyString(string stringName, CultureInfo cultureInfo = null) {
            return getString(trickyResManager, stringName, cultureInfo);
        }
	    public string GetWebLogicString(string stringName) {
            return GetWebLogicString(stringName, null);
        }
	    public string GetWebLogicString(string stringName, CultureInfo cultureInfo) {
            return getString(webLogicResManager, stringName, cultureInfo);
        }
	    public string GetCountryName(string stringName, CultureInfo cultureInfo = null) {
            return getString(countryResManager, stringName, cultureInfo);
        }

	    /// <summary>
	    /// Tries the localized snippet first for any language other than "en". Any load error, or
	    /// an empty result, falls back to the neutral snippet from the main resource assembly.
	    /// </summary>
	    public string GetSnippetRaw(string snippetName) {
	        string res = null;
			if (ResLanguage != "en") {
				try {
					// Goes through Instance rather than this object. With the singleton these are
					// the same object.
					res = HtmlSnippetBuilder.LoadSnippet(snippetName, RentaZoResourceManager.Instance.ResCulture);
				} catch {
					//ignore errors, use default
				}
			}
			if (string.IsNullOrEmpty(res))
				res = HtmlSnippetBuilder.LoadSnippet(snippetName, null);
	        return res;
	    }
		#endregion

		#endregion

		#endregion

		/// <summary>
		/// Gets a localized string using a messageSource and a stringID
		/// </summary>
		/// <param name="messageSource">The source from where the string should look for it</param>
		/// <param name="stringID">The string's identifier</param>
		/// <param name="cultureInfo">Optionally, the exact culture. By default, the current culture of the current thread is used</param>
		/// <returns>The localized version of the requested string, or an empty string for an unhandled source</returns>
		public string GetLocalizedMessengerExceptionString(ExceptionMessageSources messageSource, string stringID, CultureInfo cultureInfo = null) {
			// Stays empty for any message source other than the three handled below.
			string result = "";

			switch (messageSource) {
				case ExceptionMessageSources.ManualDialogTexts:
					result = this.GetString(stringID, cultureInfo);
					break;

				case ExceptionMessageSources.ResFx:
					result = this.GetResFxString(stringID, cultureInfo);
					break;

				case ExceptionMessageSources.Tricky:
					result = this.GetTrickyString(stringID, cultureInfo);
					break;
					
				default:
					break;
			}				

			return result;					
		}
		
		#region GetFieldEmptyString
		/// <summary>
		/// Gets a string that could be used in MessengerExceptions,
		/// that tells, that a field is empty.
		/// the format is: "{0} should not be empty"; where {0} is the localized
		/// name of a field. 
		/// </summary>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		public string GetFieldEmptyString(string fieldName) {
			// The field name is itself a resource key. It is localized before being placed into
			// the Common.FieldEmpty format.
			string localizedFieldName = this.GetString(fieldName);
			return string.Format(this.GetString("Common.FieldEmpty"), localizedFieldName);
		}

			
		#endregion


		/// <summary>
		/// Lazily caches common labels. The backing fields are static, so the first culture that
		/// reads a label fixes it for the whole process. A later language change does not refresh
		/// them.
		/// </summary>
		public class CachedDataClass {
			public string True { 
				get {
					// Check-then-set without a lock. Concurrent first reads may both load the
					// label, which is harmless because they store the same value.
					if (cachedTrue == null) cachedTrue = RentaZoResourceManager.Instance.GetString("Common.True");
					return cachedTrue;
				} 
			}
			public string False { 
				get {
					if (cachedFalse == null) cachedFalse = RentaZoResourceManager.Instance.GetString("Common.False");
					return cachedFalse;
				} 
			}
			public string GetTrueFalse(bool val) { return val ? True : False; }
			public string Local {
				get {
					if (cachedLocal == null) cachedLocal = RentaZoResourceManager.Instance.GetString("Common.Local");
					return cachedLocal;
				}
			}
			public string Offline {
				get {
					if (cachedOffline == null) cachedOffline = RentaZoResourceManager.Instance.GetString("Common.Offline");
					return cachedOffline;
				}
			}
			public string Remote {
				get {
					if (cachedRemote == null) cachedRemote = RentaZoResourceManager.Instance.GetString("Common.Remote");
					return cachedRemote;
				}
			}
			public string LanguageTerminal {
				get {
					if (cachedLangTerm == null) cachedLangTerm = RentaZoResourceManager.Instance.GetString("Common.LanguageTerminal");
					return cachedLangTerm;
				}
			}

			public string Yes {
				get {
					if (cachedYes == null) cachedYes = RentaZoResourceManager.Instance.GetString("Common.Yes");
					return cachedYes;
				}
			}
			public string No {
				get {
					if (cachedNo == null) cachedNo = RentaZoResourceManager.Instance.GetString("Common.No");
					return cachedNo;
				}
			}
			public string Enabled {
				get {
					if (cachedEnabled == null) cachedEnabled = RentaZoResourceManager.Instance.GetString("Common.Enabled");
					return cachedEnabled;
				}
			}
			public string Disabled {
				get {
					if (cachedDisabled == null) cachedDisabled = RentaZoResourceManager.Instance.GetString("Common.Disabled");
					return cachedDisabled;
				}
			}
			#region Private variables
			private static string cachedTrue;
			private static string cachedFalse;
			private static string cachedLocal;
			private static string cachedOffline;
			private static string cachedRemote;
			private static string cachedLangTerm;
			private static string cachedYes;
			private static string cachedNo;
			private static string cachedEnabled;
			private static string cachedDisabled;
			#endregion

		}
	}
}
