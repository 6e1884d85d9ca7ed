using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// The user's predictive typing, auto-pick and number format settings of the translation editor,
	/// kept in one file of the user's application data folder. Written from its callers (the
	/// predictive typing settings form, the auto-pick recognizer, the translation view).
	/// </summary>
	public class ImmersiveEditorSettings
	{
		private static ImmersiveEditorSettings instance;

		/// <summary>Raised by SignalChanged after the settings were changed and saved.</summary>
		public static event Action ImmersiveEditorSettingsChanged;

		private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			RentaZo.Common.AppDefines.ClientAppDirName, "ImmersiveEditorSettings.xml");

		public static ImmersiveEditorSettings Instance =>
			instance ??= (File.Exists(FilePath) ? SerializationHelper.DeserializeXMLFallbackToNullOnError<ImmersiveEditorSettings>(FilePath) : null) ?? new ImmersiveEditorSettings();

		public bool PredictiveTypingEnabled = true;
		public PredictiveTypingDisplayType PredictiveTypingBehavior = PredictiveTypingDisplayType.TextAndList;
		public bool PredictiveTypingCaseSensitive;
		public bool PredictiveTypingAllowLSC;
		public int PredictiveTypingMinCharsMuse = 3;
		public int PredictiveTypingMinCharsNonMuse = 1;
		/// <summary>0, 1 or 2, as the settings form's three case options.</summary>
		public int PredictiveTypingCaseBehavior;
		public bool APEnabled = true;
		public bool APShowMarkers = true;
		public bool APDontShowTranslated;
		public bool APRecTags = true;
		public bool APRecNumbers = true;
		public bool APRecURLs = true;
		public bool APRecUpper = true;
		public bool APRecHits = true;
		/// <summary>The number formats the user set for target languages.</summary>
		public List<ImmersiveNumberSettings> NumberFormatOverrides = new List<ImmersiveNumberSettings>();

		public ImmersiveNumberSettings GetDefaultNumberSettings(string langCode)
		{
			return ImmersiveNumberSettings.GetDefaultNumberSettings(langCode);
		}

		/// <summary>The user's number format of the language, else the language's default one.</summary>
		public ImmersiveNumberSettings GetNumberFormatOverride(string langCode)
		{
			return NumberFormatOverrides.Find(s => s.LanguageCode == langCode) ?? GetDefaultNumberSettings(langCode);
		}

		public void SetNumberFormatOverride(string langCode, char decimalChar, char negativeSign, char digitGroupChar,
			char zeroChar, bool spaceMeasurement, bool noGrouping, bool forceGrouping, bool formatNumbers)
		{
			NumberFormatOverrides.RemoveAll(s => s.LanguageCode == langCode);
			NumberFormatOverrides.Add(new ImmersiveNumberSettings(langCode, decimalChar, negativeSign, digitGroupChar,
				zeroChar, spaceMeasurement, noGrouping, forceGrouping, formatNumbers));
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			SerializationHelper.SerializeXML(this, FilePath);
		}

		public static void SignalChanged()
		{
			ImmersiveEditorSettingsChanged?.Invoke();
		}
	}
}
