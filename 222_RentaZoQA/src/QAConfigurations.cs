/*
 * Holds the switches and limits for QA checks in one of two forms: a global form that keeps a list
 * of per-language settings, and a project form where that list is null and only the source and
 * target language settings are set. The global form is read and written through ConfigManager
 * under the "QAConfiguration" key. The project form lives in a .qax XML file under the open
 * project's Configuration folder. When a project file still carries a list,
 * DeserializeProjectSettings moves it into project form with ConvertToProjectConfiguration.
 * GetLanguageConfiguration and SetLanguageConfiguration pick their form by testing whether the
 * list is null, and Clone keeps whichever form the instance is in.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Project;
using SerializationHelper = Bridarix.Utils.SerializationHelper;

namespace RentaZo.QA.Legacy
{
	[Serializable]
	public class QAConfigurations
	{
		/// <summary>
		/// The field initializers are the defaults a new instance starts with; fields without one
		/// start as false or zero.
		/// </summary>
		private bool checkQADuringTranslation = true;
		private bool autoResolveAfterRunQA = true;

		private bool checkQAOnDocumentOpen;
		private bool checkQAOnDocumentExport;

		/// <summary>
		/// Non-null means global form, which the constructor sets up with an empty list; null means
		/// project form, as left by ConvertToProjectConfiguration.
		/// </summary>
		private List<QALanguageSpecificConfiguration> languageSpecOptions;
		/// <summary>
		/// These two are filled only in project form; SerializeGlobalConfiguration clears them
		/// before saving the global form.
		/// </summary>
		private QALanguageSpecificConfiguration sourceLangOptions;
		private QALanguageSpecificConfiguration targetLangOptions;

		private bool checkConsecutiveWhitespaces = true;

		private bool checkConsecutivePunctuation;
		private bool checkConsecutivePunctuationIgnoreEllipsis = true;
		private bool checkConsecutivePunctuationIgnoreMultiplePeriods = true;
		private int checkConsecutivePunctuationIgnorePeriodNum = 5;

		private bool checkEmptyTargetSegments;

		private bool checkTargetSegmentEqualSource;

		private bool checkInitialCapitalization = true;

		private bool checkNumberOfCapitalizedWords;

		private bool checkEndingPunctuation;

		private bool checkIdenticalWordsCapitalization;
		/// <summary>
		/// Defaults to 3; the setter accepts any int without a range check.
		/// </summary>
		private int minConsecutiveIdenticalWordsCapitalization = 3;
		
		private bool checkForNumberFormats = true;
		private bool checkForNumberFormatsOnSource;
		private bool checkForNumberFormatsOnTarget = true;

		private bool checkForMismatchedNumbers = true;

		private bool checkForConsistentTerminology = true;
		private QATerminologyCheckDirection checkForConsistentTerminologyDirection;

		/// <summary>
		/// The four limits below default to 50 and 150, and no setter checks that a minimum stays
		/// at or below its maximum.
		/// </summary>
		private bool checkTargetSegmentLength = false;
		private int targetSegmentLengthMinimumWords = 50;
		private int targetSegmentLengthMaximumWords = 150;
		private int targetSegmentLengthMinimumCharacters = 50;
		private int targetSegmentLengthMaximumCharacters = 150;

		/// <summary>
		/// Kept as short, so values above 32767 cannot be stored here.
		/// </summary>
		private short sourceSegmentMinWordsToCheck = 2;
		private short targetSegmentMinWordsToCheck = 2;

		private bool checkForConsistentTranslation = true;
		private bool checkForConsistentTranslationWithFormatting;
		private bool checkForConsistentTranslationCaseSensitive;
		private QATranslationConsintencyCheckDirection checkForConsistentTranslationDirection;
		
		private bool checkForQAB;

		#region Properties

		public bool CheckQADuringTranslation
		{
			get { return checkQADuringTranslation; }
			set { checkQADuringTranslation = value; }
		}

		public bool AutoResolveAfterRunQA
		{
			get { return autoResolveAfterRunQA; }
			set { autoResolveAfterRunQA = value; }
		}

		public bool CheckQAOnDocumentOpen
		{
			get { return checkQAOnDocumentOpen; }
			set { checkQAOnDocumentOpen = value; }
		}

		public bool CheckQAOnDocumentExport
		{
			get { return checkQAOnDocumentExport; }
			set { checkQAOnDocumentExport = value; }
		}

		public List<QALanguageSpecificConfiguration> LanguageSpecOptions
		{
			get { return languageSpecOptions; }
			set { languageSpecOptions = value; }
		}

		public QALanguageSpecificConfiguration SourceLangOptions
		{
			get { return sourceLangOptions; }
			set { sourceLangOptions = value; }
		}

		public QALanguageSpecificConfiguration TargetLangOptions
		{
			get { return targetLangOptions; }
			set { targetLangOptions = value; }
		}

		public bool CheckConsecutiveWhitespaces
		{
			get { return checkConsecutiveWhitespaces; }
			set { checkConsecutiveWhitespaces = value; }
		}

		public bool CheckConsecutivePunctuation
		{
			get { return checkConsecutivePunctuation; }
			set { checkConsecutivePunctuation = value; }
		}

		public bool CheckConsecutivePunctuationIgnoreEllipsis
		{
			get { return checkConsecutivePunctuationIgnoreEllipsis; }
			set { checkConsecutivePunctuationIgnoreEllipsis = value; }
		}

		public bool CheckConsecutivePunctuationIgnoreMultiplePeriods
		{
			get { return checkConsecutivePunctuationIgnoreMultiplePeriods; }
			set { checkConsecutivePunctuationIgnoreMultiplePeriods = value; }
		}

		public int CheckConsecutivePunctuationIgnorePeriodNum
		{
			get { return checkConsecutivePunctuationIgnorePeriodNum; }
			set { checkConsecutivePunctuationIgnorePeriodNum = value; }
		}

		public bool CheckEmptyTargetSegments
		{
			get { return checkEmptyTargetSegments; }
			set { checkEmptyTargetSegments = value; }
		}

		public bool CheckTargetSegmentEqualSource
		{
			get { return checkTargetSegmentEqualSource; }
			set { checkTargetSegmentEqualSource = value; }
		}

		public bool CheckInitialCapitalization
		{
			get { return checkInitialCapitalization; }
			set { checkInitialCapitalization = value; }
		}

		public bool CheckNumberOfCapitalizedWords
		{
			get { return checkNumberOfCapitalizedWords; }
			set { checkNumberOfCapitalizedWords = value; }
		}

		public bool CheckEndingPunctuation
		{
			get { return checkEndingPunctuation; }
			set { checkEndingPunctuation = value; }
		}

		public bool CheckIdenticalWordsCapitalization
		{
			get { return checkIdenticalWordsCapitalization; }
			set { checkIdenticalWordsCapitalization = value; }
		}

		public int MinConsecutiveIdenticalWordsCapitalization
		{
			get { return minConsecutiveIdenticalWordsCapitalization; }
			set { minConsecutiveIdenticalWordsCapitalization = value; }
		}

		public bool CheckForNumberFormats
		{
			get { return checkForNumberFormats; }
			set { checkForNumberFormats = value; }
		}

		public bool CheckForNumberFormatsOnSource
		{
			get { return checkForNumberFormatsOnSource; }
			set { checkForNumberFormatsOnSource = value; }
		}

		public bool CheckForNumberFormatsOnTarget
		{
			get { return checkForNumberFormatsOnTarget; }
			set { checkForNumberFormatsOnTarget = value; }
		}

		public bool CheckForMismatchedNumbers
		{
			get { return checkForMismatchedNumbers; }
			set { checkForMismatchedNumbers = value; }
		}

		public bool CheckForConsistentTerminology
		{
			get { return checkForConsistentTerminology; }
			set { checkForConsistentTerminology = value; }
		}

		public QATerminologyCheckDirection CheckForConsistentTerminologyDirection
		{
			get { return checkForConsistentTerminologyDirection; }
			set { checkForConsistentTerminologyDirection = value; }
		}

		public bool CheckTargetSegmentLength
		{
			get { return checkTargetSegmentLength; }
			set { checkTargetSegmentLength = value; }
		}

		public int TargetSegmentLengthMinimumWords
		{
			get { return targetSegmentLengthMinimumWords; }
			set { targetSegmentLengthMinimumWords = value; }
		}

		public int TargetSegmentLengthMaximumWords
		{
			get { return targetSegmentLengthMaximumWords; }
			set { targetSegmentLengthMaximumWords = value; }
		}

		public int TargetSegmentLengthMinimumCharacters
		{
			get { return targetSegmentLengthMinimumCharacters; }
			set { targetSegmentLengthMinimumCharacters = value; }
		}

		public int TargetSegmentLengthMaximumCharacters
		{
			get { return targetSegmentLengthMaximumCharacters; }
			set { targetSegmentLengthMaximumCharacters = value; }
		}

		public short SourceSegmentMinWordsToCheck
		{
			get { return sourceSegmentMinWordsToCheck; }
			set { sourceSegmentMinWordsToCheck = value; }
		}

		public short TargetSegmentMinWordsToCheck
		{
			get { return targetSegmentMinWordsToCheck; }
			set { targetSegmentMinWordsToCheck = value; }
		}

		public bool CheckForConsistentTranslation
		{
			get { return checkForConsistentTranslation; }
			set { checkForConsistentTranslation = value; }
		}

		public bool CheckForConsistentTranslationWithFormatting
		{
			get { return checkForConsistentTranslationWithFormatting; }
			set { checkForConsistentTranslationWithFormatting = value; }
		}

		public bool CheckForConsistentTranslationCaseSensitive
		{
			get { return checkForConsistentTranslationCaseSensitive; }
			set { checkForConsistentTranslationCaseSensitive = value; }
		}
		
		public QATranslationConsintencyCheckDirection CheckForConsistentTranslationDirection
		{
			get { return checkForConsistentTranslationDirection; }
			set { checkForConsistentTranslationDirection = value; }
		}

		public bool CheckForQAB
		{
			get { return checkForQAB; }
			set { checkForQAB = value; }
		}

		#endregion

		/// <summary>
		/// Starting with an empty list puts every new instance in global form, so the language
		/// helpers search the list rather than the source and target fields.
		/// </summary>
		public QAConfigurations()
		{
			languageSpecOptions = new List<QALanguageSpecificConfiguration>();
		}

		#region Serialize/Deserialize

		#region Global configuration

		/// <summary>
		/// Falls back to a default instance when the file is missing or the load yields null, so
		/// callers always get an object; errors thrown by the load itself are not caught here.
		/// </summary>
		public static QAConfigurations DeserializeGlobalConfiguration()
		{
			QAConfigurations result;
			if (File.Exists(ConfigManager.ConfigItems["QAConfiguration"].GetFilePath()))
			{
				result = (QAConfigurations)ConfigManager.LoadObjectFromXMLFile("QAConfiguration", typeof(QAConfigurations));
				if (result == null)
				{
					result = new QAConfigurations();
				}
			}
			else
			{
				result = new QAConfigurations();
			}
			return result;
		}

		/// <summary>
		/// Changes the caller's object: its source and target language settings are set to null
		/// before saving, so only the list form is written and the instance no longer holds those
		/// two after the call.
		/// </summary>
		public static void SerializeGlobalConfiguration(QAConfigurations conf)
		{
			if (conf == null)
			{
				throw new ArgumentNullException("conf");
			}

			conf.sourceLangOptions = null;
			conf.targetLangOptions = null;
			ConfigManager.SaveObjectToXMLFile("QAConfiguration", conf);
		}

		#endregion

		#region Language specific helpers

		/// <summary>
		/// In global form, returns the first list entry whose Lang equals the argument; if none
		/// matches, a fresh configuration is returned without being added to the list, so edits to
		/// it persist only after a SetLanguageConfiguration call. In project form, both language
		/// fields must be non-null, as ConvertToProjectConfiguration leaves them, and a language
		/// that is neither source nor target throws.
		/// </summary>
		public QALanguageSpecificConfiguration GetLanguageConfiguration(string lang)
		{
			if (lang == null)
			{
				throw new ArgumentNullException("lang");
			}
			
			if (this.LanguageSpecOptions != null)
			{
				foreach (QALanguageSpecificConfiguration item in this.LanguageSpecOptions)
				{
					// String == is ordinal and case-sensitive, so "en-US" does not match "en-us".
					if (item.Lang == lang)
					{
						return item;
					}
				}
				return new QALanguageSpecificConfiguration(lang);
			}
			else
			{
				// Source is tested first, so if source and target share a language code, the
				// source settings are returned.
				if (this.SourceLangOptions.Lang == lang)
				{
					return this.SourceLangOptions;
				}
				if (this.TargetLangOptions.Lang == lang)
				{
					return this.TargetLangOptions;
				}
				throw new ArgumentException("Specified language information not present. Use only project languages.");
			}
		}

		/// <summary>
		/// Replaces the matching entry in place or, in project form, the matching source or target
		/// field; an unknown language throws in project form but is appended in global form.
		/// </summary>
		public void SetLanguageConfiguration(QALanguageSpecificConfiguration conf)
		{
			if (conf == null)
			{
				throw new ArgumentNullException("conf");
			}

			if (this.LanguageSpecOptions != null)
			{
				for (int i = 0; i < this.LanguageSpecOptions.Count; i++)
				{
					QALanguageSpecificConfiguration currentSpecConf = this.LanguageSpecOptions[i];
					// Only the first entry with the same Lang is replaced, so the list keeps one
					// entry per language for as long as only this method adds to it.
					if (currentSpecConf.Lang == conf.Lang)
					{
						this.LanguageSpecOptions[i] = conf;
						return;
					}
				}
				// No entry matched, so the new configuration becomes the list entry for its
				// language.
				this.LanguageSpecOptions.Add(conf);
				return;
			}
			else
			{
				// As in GetLanguageConfiguration, the source field wins when both fields share the
				// language, and the target field is then left as it was.
				if (this.SourceLangOptions.Lang == conf.Lang)
				{
					this.SourceLangOptions = conf;
					return;
				}
				if (this.TargetLangOptions.Lang == conf.Lang)
				{
					this.TargetLangOptions = conf;
					return;
				}
				throw new ArgumentException("Specified language information not present. Use only project languages.");
			}
		}

		#endregion

		#region Project specific helpers.

		/// <summary>
		/// Turns a global-form instance into project form, so the list must be non-null on entry,
		/// which DeserializeProjectSettings checks. Example: with source "en", target "de", a list
		/// holding en, fr and de, and an old source field of "it", the "it" field is dropped, the
		/// en and de list entries (the same objects, not copies) become the two fields, fr is
		/// discarded, and the list becomes null.
		/// </summary>
		public void ConvertToProjectConfiguration(string sourceLang, string targetLang)
		{
			// clean up source and target lang if the configuration is old.
			if (sourceLangOptions != null && sourceLangOptions.Lang != sourceLang)
			{
				// An existing field is kept only when it already matches the requested language,
				// which lets it take priority over the list below.
				sourceLangOptions = null;
			}
			if (targetLangOptions != null && targetLangOptions.Lang != targetLang)
			{
				targetLangOptions = null;
			}

			foreach (QALanguageSpecificConfiguration qaSpecConf in languageSpecOptions)
			{
				// The null test means an already-set field is not overwritten, and among duplicate
				// list entries for one language the first one wins.
				if (qaSpecConf.Lang == sourceLang && this.sourceLangOptions == null)
				{
					this.sourceLangOptions = qaSpecConf;
				}
				if (qaSpecConf.Lang == targetLang && this.targetLangOptions == null)
				{
					this.targetLangOptions = qaSpecConf;
				}
			}
			// Languages with no settings anywhere get a fresh configuration, so both fields are
			// non-null after this method.
			if (this.sourceLangOptions == null)
			{
				this.sourceLangOptions = new QALanguageSpecificConfiguration(sourceLang);
			}
			if (this.targetLangOptions == null)
			{
				this.targetLangOptions = new QALanguageSpecificConfiguration(targetLang);
			}
			// Setting the list to null is what switches GetLanguageConfiguration and
			// SetLanguageConfiguration to the source and target branch.
			this.languageSpecOptions = null;
		}

		/// <summary>
		/// Requires an open project and, unlike the global loader, throws when the file is missing
		/// instead of returning defaults. A loaded object that still has a list is converted using
		/// the project's source and target language codes, so the caller receives project form.
		/// </summary>
		public static QAConfigurations DeserializeProjectSettings()
		{
			if (RentaZoApp.Instance.CurrentProject == null)
			{
				throw new InvalidOperationException("Can not deserialize project QA settings if no project is openned yet!");
			}
			// The path is built by concatenating backslash-separated parts onto the project
			// directory; SerializeProjectSettings builds the same path, so both methods read and
			// write one file.
			string path = RentaZoApp.Instance.CurrentProject.ProjectDirectory + @"\Configuration\QAConfiguration.qax";
			if (System.IO.File.Exists(path))
			{
				QAConfigurations result = (QAConfigurations)SerializationHelper.DeserializeXML(typeof(QAConfigurations), path);
				if (result.LanguageSpecOptions != null)
				{
					result.ConvertToProjectConfiguration(RentaZoApp.Instance.CurrentProject.LanguagePair.Source.LangCode, RentaZoApp.Instance.CurrentProject.LanguagePair.Target.LangCode);
				}
				return result;
			}
			throw new FileNotFoundException("QA project configuration not found in project directory");
		}


		/// <summary>
		/// Writes the object as it stands, without the clearing done by
		/// SerializeGlobalConfiguration, so the source and target settings are saved with it.
		/// </summary>
		public static void SerializeProjectSettings(QAConfigurations conf)
		{
			if (conf == null)
			{
				throw new ArgumentNullException("conf");
			}
			if (RentaZoApp.Instance.CurrentProject == null)
			{
				throw new InvalidOperationException("No project is open, cannot save QA configuration");
			}
            string path = RentaZoApp.Instance.CurrentProject.ProjectDirectory + @"\Configuration\QAConfiguration.qax";
			SerializationHelper.SerializeXML(conf, path);
		}

		#endregion

		#endregion

		/// <summary>
		/// Copies every value field one by one and calls Clone on each language configuration; a
		/// field added to the class must also be copied here, or the clone will silently keep its
		/// default.
		/// </summary>
		public QAConfigurations Clone()
		{
			QAConfigurations clone = new QAConfigurations();
			clone.checkQADuringTranslation = this.checkQADuringTranslation;
			clone.checkQAOnDocumentOpen = this.checkQAOnDocumentOpen;
			clone.checkQAOnDocumentExport = this.checkQAOnDocumentExport;
			clone.checkConsecutiveWhitespaces = this.checkConsecutiveWhitespaces;
			clone.checkConsecutivePunctuation = this.checkConsecutivePunctuation;
			clone.checkConsecutivePunctuationIgnoreEllipsis = this.checkConsecutivePunctuationIgnoreEllipsis;
			clone.checkConsecutivePunctuationIgnoreMultiplePeriods = this.checkConsecutivePunctuationIgnoreMultiplePeriods;
			clone.checkConsecutivePunctuationIgnorePeriodNum = this.checkConsecutivePunctuationIgnorePeriodNum;
			clone.checkEmptyTargetSegments = this.checkEmptyTargetSegments;
			clone.checkTargetSegmentEqualSource = this.checkTargetSegmentEqualSource;
			clone.checkInitialCapitalization = this.checkInitialCapitalization;
			clone.checkNumberOfCapitalizedWords = this.checkNumberOfCapitalizedWords;
			clone.checkEndingPunctuation = this.checkEndingPunctuation;
			clone.checkIdenticalWordsCapitalization = this.checkIdenticalWordsCapitalization;
			clone.minConsecutiveIdenticalWordsCapitalization = this.minConsecutiveIdenticalWordsCapitalization;
			clone.checkForNumberFormats = this.checkForNumberFormats;
			clone.checkForNumberFormatsOnSource = this.checkForNumberFormatsOnSource;
			clone.checkForNumberFormatsOnTarget = this.checkForNumberFormatsOnTarget;
			clone.checkForMismatchedNumbers = this.checkForMismatchedNumbers;
			clone.checkForConsistentTranslation = this.checkForConsistentTranslation;
			clone.checkForConsistentTranslationWithFormatting = this.checkForConsistentTranslationWithFormatting;
			clone.checkForConsistentTranslationCaseSensitive = this.checkForConsistentTranslationCaseSensitive;
			clone.checkForConsistentTranslationDirection = this.checkForConsistentTranslationDirection;
			clone.checkForConsistentTerminology = this.checkForConsistentTerminology;
			clone.checkTargetSegmentLength = this.checkTargetSegmentLength;
			clone.targetSegmentLengthMinimumWords = this.targetSegmentLengthMinimumWords;
			clone.targetSegmentLengthMaximumWords = this.targetSegmentLengthMaximumWords;
			clone.targetSegmentLengthMinimumCharacters = this.targetSegmentLengthMinimumCharacters;
			clone.targetSegmentLengthMaximumCharacters = this.targetSegmentLengthMaximumCharacters;
			clone.sourceSegmentMinWordsToCheck = this.sourceSegmentMinWordsToCheck;
			clone.targetSegmentMinWordsToCheck = this.targetSegmentMinWordsToCheck;
			clone.checkForConsistentTerminologyDirection = this.checkForConsistentTerminologyDirection;
			clone.checkForQAB = this.checkForQAB;
			clone.autoResolveAfterRunQA = this.autoResolveAfterRunQA;
			// Null language fields are left null in the clone, because the constructor does not
			// set these two.
			if (this.sourceLangOptions != null)
			{
				clone.sourceLangOptions = this.sourceLangOptions.Clone();
			}
			if (this.targetLangOptions != null)
			{
				clone.targetLangOptions = this.targetLangOptions.Clone();
			}
			// The constructor already gives the clone an empty list. When the original list is
			// null, the clone's list is set to null as well, so it stays in project form.
			if (this.languageSpecOptions != null)
			{
				for (int i = 0; i < this.languageSpecOptions.Count; i++)
				{
					// Each entry is cloned separately instead of sharing the reference, so
					// replacing entries in the clone's list does not touch the original's list.
					clone.languageSpecOptions.Add(this.languageSpecOptions[i].Clone());
				}
			}
			else
			{
				clone.languageSpecOptions = null;
			}
			return clone;
		}
	}
}
