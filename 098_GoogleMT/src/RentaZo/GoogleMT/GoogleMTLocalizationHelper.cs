using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace RentaZo.GoogleMT
{
	/// <summary>
	/// Maps three-letter interface language codes to localized strings, falling back to the key
	/// itself when lookup fails.
	/// </summary>
	internal class GoogleMTLocalizationHelper
	{
		private static List<string> SupportedLanguages;

		private string langCode;
		public string LangCode 
		{ 
			get 
			{ 
				return langCode; 
			} 
			set 
			{
				// Any code without a resource set found at startup becomes "eng", so LangCode is
				// never an unsupported value once set.
				if (SupportedLanguages.Contains(value))
				{
					langCode = value;
					return;
				}

				langCode = "eng";
			} 
		}

		#region Constructor

		/// <summary>
		/// Runs once per process and scans every culture, so the supported list reflects the
		/// resource files present at that time.
		/// </summary>
		static GoogleMTLocalizationHelper() 
		{ 
			SupportedLanguages = new List<string>();
			SupportedLanguages.Add("eng");

			ResourceManager rmUi = new ResourceManager("RentaZo.GoogleMT.Localization.GoogleMTStrings", typeof(GoogleMTLocalizationHelper).Assembly);
			CultureInfo[] cIs = CultureInfo.GetCultures(CultureTypes.AllCultures);
			foreach (CultureInfo cI in cIs)
			{
				try
				{
					if (cI.Equals(CultureInfo.InvariantCulture))
						continue;

					// tryParents is false, so a culture only counts when it has its own resource
					// set rather than inheriting a parent's.
					ResourceSet rs = rmUi.GetResourceSet(cI, true, false);
					if (rs != null)
					{
						// get the 3-letter ISO code
						// can return null if culture is not defined
						string threeLetterISOCode = RentaZo.Addins.Common.Utils.LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(cI.TwoLetterISOLanguageName);
						
						// returns null if we dont have local file
						if (threeLetterISOCode == null)
						{
							// if couldnt get 3-letter code, use local file anyway
							threeLetterISOCode = RentaZo.Addins.Common.Utils.LanguageHelper.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(cI.TwoLetterISOLanguageName);
						}
						
						// here it is assumed that we have locfile with 100% of strings translated
						// otherwise it will fallback to english, making the actual string comary irrelevant for this point
						if (threeLetterISOCode != null)
							SupportedLanguages.Add(threeLetterISOCode);
					}
				}
				// thrown when accessing some special cultures, like lv-029
				catch (CultureNotFoundException) { }
			}
		}

		public GoogleMTLocalizationHelper() 
		{
			// Stays null until LangCode is set; GetString then relies on the code mapping handling
			// null.
			langCode = null;
		}
		#endregion

		internal string GetString(string stringKey, string[] args = null, CultureInfo locCulture = null)
		{
			// Uses the executing assembly, while the static scan uses the type's assembly; both
			// resolve to this file's assembly.
			ResourceManager rm = new ResourceManager("RentaZo.GoogleMT.Localization.GoogleMTStrings", System.Reflection.Assembly.GetExecutingAssembly());
			try
			{
				if (locCulture == null)
				{
					// retrieve culture from selected 3letter ISO language
					locCulture = CultureInfo.GetCultureInfo(RentaZo.Addins.Common.Utils.LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(langCode));
				}

				string s = rm.GetString(stringKey, locCulture);

				if (args != null)
				{
					// Throws FormatException if the resource text has placeholders beyond args,
					// which is not caught here.
					s = string.Format(s, args);
				}

				return s ?? stringKey;
			}
			catch (MissingManifestResourceException) { }
			catch (InvalidOperationException) { }
			catch (ArgumentNullException) { }

			// Returning the key lets a missing string show up in the interface instead of failing.
			return stringKey;
		}
	}
}
