using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.Telemetry;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Microsoft.Extensions.DependencyInjection;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Application.UserSettings
{
	/// <summary>
	/// Saved info about lookup pane states etc.
	/// </summary>
	public class LookupSettings
	{
		#region Singleton

		/// <summary>
		/// Guards lazy creation in Instance; the null check is repeated inside the lock so only one
		/// thread ever runs createInstance.
		/// </summary>
		private static readonly object syncRoot = new object();
		private static LookupSettings instance;
		[XmlIgnore]
		private static bool justBeingInitialised = false;

		public static LookupSettings Instance
		{
			get
			{
				if( instance == null )
				{
					lock( syncRoot )
					{
						if( instance == null )
						{
							// createInstance may call Save on the half-built settings, which only
							// writes a file and never reads Instance back, so no recursion happens
							// here.
							instance = createInstance();
						}
					}
				}
				return instance;
			}
		}

		private static LookupSettings createInstance()
		{
			// Null means no file exists or it could not be read; design mode instead yields a
			// fresh default object.
			var loadedSettings = loadData();
			bool loaded = loadedSettings != null;

			if( !loaded )
			{
				loadedSettings = new LookupSettings();
			}

			// The flag tells the plugin step whether the settings came from disk or are brand new
			// defaults.
			initDisabledTBPlugins( loadedSettings, loaded );

			return loadedSettings;
		}

		#endregion Singleton

		/// <summary>
		/// Path of the config file.
		/// </summary>
		public static string ConfigPath
		{
			get
			{
				return System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData ) +
					@"\" + AppDefines.ClientAppDirName + @"\Preferences-lookup.xml";
			}
		}

		/// <summary>
		/// Saves the class instance.
		/// </summary>
		public void Save()
		{
			if( DesignHelper.IsDesigning() )
				return;

			// While loadData runs, the XML serializer calls the public setters, and each of them
			// calls Save; this flag stops those calls from rewriting the file mid-load.
			if( justBeingInitialised )
				return;

			string configPath = ConfigPath;
			try
			{
				SerializationHelper.SerializeXML( this, configPath );
			}
			catch( Exception ex )
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId( ex, "Common.UserApplicationData.saveUserAppData", true );
			}
		}

		/// <summary>
		/// Loads user data from the user application data directory.
		/// </summary>
		/// <returns></returns>
		private static LookupSettings loadData()
		{
			if( DesignHelper.IsDesigning() )
			{
				return new LookupSettings();
			}

			// Must be set before deserializing so that setter-triggered saves are skipped; it is
			// reset at the end of the method.
			justBeingInitialised = true;
			LookupSettings uad = null;
			string configPath = ConfigPath;

			if( SafeSaveLoadFileStream.FileExists( configPath ) )
			{
				// The helper is trusted to return a default or null on a corrupt file rather than
				// throw, so the flag reset below is always reached.
				uad = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<LookupSettings>( configPath, true );
			}

			// Telemetry is sent on every non-design load, even when no file exists; then both
			// values fall back to false.
			var telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
			telemetryLogger.TrackEvent( new TbPluginEvent { Enabled = uad?.tbAddinGridLookup ?? false } );
			if( uad?.TBDisabledPlugins?.Contains( "EuroTermBank" ) ?? false )
			{
				telemetryLogger.TrackEvent( new EuroTermBankDisabledEvent() );
			}

			// Save checks this flag, so an exception before this point leaves it set and blocks
			// every later Save.
			justBeingInitialised = false;
			return uad;
		}

		private static void initDisabledTBPlugins( LookupSettings settings, bool settingsFileExists )
		{
			bool saveSettings = false;

			// Removes duplicate names while keeping the first occurrence of each, e.g. [A, B, A]
			// becomes [A, B]; a changed count means the file had duplicates and must be rewritten.
			var over100Shit = settings.TBDisabledPlugins.Distinct().ToList();
			saveSettings = over100Shit.Count != settings.TBDisabledPlugins.Count;
			settings.TBDisabledPlugins = over100Shit;

			//there's no way to figure out from the settings file if the existing preferences file was written by v7.0+ or earlier
			if( !settingsFileExists )
			{
				// With no file on disk, EuroTermBank starts out disabled and the new defaults are
				// written at once.
				saveSettings = true;
				// This comes after Distinct, so the name is added once to a list that is empty for
				// a fresh instance.
				settings.TBDisabledPlugins.Add( "EuroTermBank" );
			}

			// Runs after justBeingInitialised is cleared, so this Save really writes.
			if( saveSettings )
				settings.Save();
		}

		/// <summary>
		/// Holds XML elements this class does not know, so settings written by other builds survive
		/// a load-and-save round trip.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		#region general

		private bool predictiveTypingEnabled = true;
		/// <summary>
		/// For the predictive typing handler
		/// </summary>
		public bool PredictiveTypingEnabled
		{
			get { return predictiveTypingEnabled; }
			set { predictiveTypingEnabled = value; Save(); }
		}

		private int predictiveTypingBehavior = 1;
		/// <summary>
		/// For the predictive typing handler
		/// </summary>
		public int PredictiveTypingBehavior
		{
			get { return predictiveTypingBehavior; }
			set
			{
				// 0, 1 and 2 are the only accepted values; anything else throws before the field
				// changes or a save happens.
				if( value < 0 || value > 2 )
					throw new ArgumentException( "Value between 0 and 2 expected", "PredictiveTypingBehavior" );
				predictiveTypingBehavior = value;
				Save();
			}
		}
		private int concX;
		/// <summary>
		/// The concordance default position X value.
		/// </summary>
		public int ConcX
		{
			get { return concX; }
			set
			{
				concX = value;
				Save();
			}
		}
		
		private int concY;
		/// <summary>
		/// The concordance default position Y value.
		/// </summary>
		public int ConcY
		{
			get { return concY; }
			set
			{
				concY = value;
				Save();
			}

		}
		
		private int concW = -1;
		/// <summary>
		/// The concordance window's default width. -1 means the value wasn't specified, default should be used.
		/// </summary>
		public int ConcW
		{
			get { return concW; }
			set
			{
				concW = value;
				Save();
			}
		}
		
		private int concH = -1;
		/// <summary>
		/// The concordance window's default height. -1 means the value wasn't specified, default should be used.
		/// </summary>
		public int ConcH
		{
			get { return concH; }
			set
			{
				concH = value;
				Save();
			}
		}

		private bool concCaseSensitive;
		/// <summary>
		/// Case sensitive concordance default.
		/// </summary>
		public bool ConcCaseSensitive
		{
			get { return concCaseSensitive; }
			set
			{
				concCaseSensitive = value;
				Save();
			}
		}
		private bool concNumericEquivalence;
		/// <summary>
		/// Search with numeric equivalence concordance default.
		/// </summary>
		public bool ConcNumericEquivalence
		{
			get { return concNumericEquivalence; }
			set
			{
				concNumericEquivalence = value;
				Save();
			}
		}

		private bool concUseQuotes = true;
		public bool ConcUseQuotes
		{
			get { return concUseQuotes; }
			set
			{
				concUseQuotes = value;
				Save();
			}
		}
		
		private bool concAddJokers = true;
		/// <summary>
		/// Add '*' characters at the beginning and at the end of the input search string when making a concordance search.
		/// </summary>
		public bool ConcAddJokers
		{
			get { return concAddJokers; }
			set
			{
				concAddJokers = value;
				Save();
			}
		}

		private bool concIs3ColumnView = true;
		/// <summary>
		/// If true, the concordance window is in 3 column view mode. If false, in segment table mode. True by default.
		/// </summary>
		public bool ConcIs3ColumnView
		{
			get { return concIs3ColumnView; }
			set
			{
				concIs3ColumnView = value;
				Save();
			}
		}

		private int conc3CSortColumn = -1;
		/// <summary>
		/// Which column should be used for sorting in 3-column view. Columns are Source, Target and Meta
		/// </summary>
		public int Conc3CSortColumn
		{
			get { return conc3CSortColumn; }
			set
			{
				conc3CSortColumn = value;
				Save();
			}
		}

		private int concSTSortColumn = -1;

		/// <summary>
		/// Which column should be used for sorting in segment table view. Columns are Source or Target
		/// </summary>
		public int ConcSTSortColumn
		{
			get { return concSTSortColumn; }
			set
			{
				concSTSortColumn = value;
				Save();
			}
		}

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		private int conc3CSortFirstLast;

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		public int Conc3CSortFirstLast
		{
			get { return conc3CSortFirstLast; }
			set
			{
				conc3CSortFirstLast = value;
				Save();
			}
		}

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		private int concSTSortFirstLast;

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		public int ConcSTSortFirstLast
		{
			get { return concSTSortFirstLast; }
			set
			{
				concSTSortFirstLast = value;
				Save();
			}
		}

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		private int conc3CSortMeta;

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		public int Conc3CSortMeta
		{
			get { return conc3CSortMeta; }
			set
			{
				conc3CSortMeta = value;
				Save();
			}
		}

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		private int concSTSortMeta;

		/// <summary>
		/// Not used anymore, but needed for old config compatibility
		/// </summary>
		public int ConcSTSortMeta
		{
			get { return concSTSortMeta; }
			set
			{
				concSTSortMeta = value;
				Save();
			}
		}

		private bool conc3CSortAscending = true;
		/// <summary>
		/// Should segment list be sorted in ascending order or descending order?
		/// </summary>
		public bool Conc3CSortAscending
		{
			get { return conc3CSortAscending; }
			set
			{
				conc3CSortAscending = value;
				Save();
			}
		}

		private bool concSTSortAscending = true;
		/// <summary>
		/// Should segment list be sorted in ascending order or descending order?
		/// </summary>
		public bool ConcSTSortAscending
		{
			get { return concSTSortAscending; }
			set
			{
				concSTSortAscending = value;
				Save();
			}
		}

		/// <summary>
		/// Public field, serialized like the properties, but changing it never triggers a save on
		/// its own.
		/// </summary>
		public int ConcLimit = 16;

		private int concLimitEx = 128;

		/// <summary>
		/// Concordance limit. Number of mated segments to be returned.
		/// </summary>
		public int ConcLimitEx
		{
			get { return concLimitEx; }
			set
			{
				// Values below 1 are clamped to 1 instead of rejected, e.g. 0 or -5 is stored as
				// 1.
				if( value < 1 )
					concLimitEx = 1;
				else
					concLimitEx = value;
				Save();
			}
		}

		private bool concCloseOnInsert = true;
		/// <summary>
		/// Close the concordance window after the user selected a segment.
		/// </summary>
		public bool ConcCloseOnInsert
		{
			get { return concCloseOnInsert; }
			set
			{
				concCloseOnInsert = value;
				Save();
			}
		}

		private bool targetSideSearch;
		/// <summary>
		/// Concordance search window direction. True for right to left, false for left to right.
		/// </summary>
		public bool TargetSideSearch
		{
			get { return targetSideSearch; }
			set
			{
				targetSideSearch = value;
				Save();
			}
		}

		private bool concTranslation;
		/// <summary>
		/// Concordance search looks into target contents, if this is false.
		/// </summary>
		public bool ConcTranslation
		{
			get { return concTranslation; }
			set
			{
				concTranslation = value;
				Save();
			}
		}

		private bool concAutoDetectSourceOrTarget = true;
		public bool ConcAutoDetectSourceOrTarget
		{
			get { return concAutoDetectSourceOrTarget; }
			set
			{
				concAutoDetectSourceOrTarget = value;
				Save();
			}
		}

		private bool limitTMHitsEnabled = true;
		/// <summary>
		/// Enable ordering TM hits primarily by type (PM, 101%, 100%, etc.) or secondarily.
		/// </summary>
		public bool LimitTMHitsEnabled
		{
			get { return limitTMHitsEnabled; }
			// Unlike the concordance setters, this and several others below do not call Save;
			// callers must save the settings themselves.
			set { limitTMHitsEnabled = value; }
		}

		private int limitTMHitsLimitNumber = 5;
		/// <summary>
		/// Limit number of TM hits in lookup.
		/// </summary>
		public int LimitTMHitsLimitNumber
		{
			get { return limitTMHitsLimitNumber; }
			set { limitTMHitsLimitNumber = value; }
		}

		private bool showCorpusHitsWithoutTranslation = true;
		/// <summary>
		/// Show corpus hits without translation. True by default.
		/// </summary>
		public bool ShowCorpusHitsWithoutTranslation
		{
			get { return showCorpusHitsWithoutTranslation; }
			set { showCorpusHitsWithoutTranslation = value; }

		}

		private bool showTBHitsWithEmptyTranslation = true;
		/// <summary>
		/// Show TB hits where the TB hit has no target terms. True by default.
		/// </summary>
		public bool ShowTBHitsWithEmptyTranslation
		{
			get { return showTBHitsWithEmptyTranslation; }
			set { showTBHitsWithEmptyTranslation = value; }

		}
		private bool checkDuplicatesAddingNewTerms = true;
		/// <summary>
		/// Check duplicates before adding a new term from terminology lookup. True by default.
		/// </summary>
		public bool CheckDuplicatesAddingNewTerms
		{
			get { return checkDuplicatesAddingNewTerms; }
			set { checkDuplicatesAddingNewTerms = value; }

		}

		private bool limitTBHitsLongestMatchFilterEnabled = true;
		/// <summary>
		/// Limit TB hits to the entries that have the longest match in the current sentence.
		/// </summary>
		public bool LimitTBHitsLongestMatchFilterEnabled
		{
			get { return limitTBHitsLongestMatchFilterEnabled; }
			set { limitTBHitsLongestMatchFilterEnabled = value; }
		}

		private int orderTBHitsMode = 1;
		/// <summary>
		/// Which algorithm to use for ordering TB hits, in case of more results than matches are needed.
		/// </summary>
		public int OrderTBHitsMode
		{
			// Every value other than 0 reads as 1, e.g. a stored 2 or -1 is returned as 1; the raw
			// value is still serialized.
			get { return orderTBHitsMode == 0 ? 0 : 1; } //we only support 0 (for regexes) or 1.
			set { orderTBHitsMode = value; }
		}

		private bool orderTBHitsPrimarilyByRank;
		/// <summary>
		/// Whether the fuzzy TB hits should be ordered primarily by their rank in their database or by their fuzzy rate.
		/// </summary>
		public bool OrderTBHitsPrimarilyByRank
		{
			get { return orderTBHitsPrimarilyByRank; }
			set { orderTBHitsPrimarilyByRank = value; }
		}

		private bool appendSpaceToTerm;
		/// <summary>
		/// Add a space character before the term when inserting. False by default.
		/// </summary>
		public bool AppendSpaceToTerm
		{
			get { return appendSpaceToTerm; }
			set
			{
				appendSpaceToTerm = value;
				Save();
			}
		}

		private bool patchMatches = true;
		/// <summary>
		/// Whether to patch matches in the grid. If false, the translation editor will behave in the old way in matters of getting matches by shortcut keys. True by default.
		/// </summary>
		public bool PatchMatches
		{
			get { return patchMatches; }
			set
			{
				patchMatches = value;
				Save();
			}
		}

		private bool patchedMatchIncludeLSC = true;
		/// <summary>
		/// Include internal fuzzy as a possible source for the patch match in the automatic patching. True by default.
		/// </summary>
		public bool PatchedMatchIncludeLSC
		{
			get { return patchedMatchIncludeLSC; }
			set
			{
				patchedMatchIncludeLSC = value;
				Save();
			}
		}

		private bool storePatchedMatchRate = true;
		/// <summary>
		/// Store the fuzzy rate of the matches originating from patching after committing the segment. True by default.
		/// </summary>
		public bool StorePatchedMatchRate
		{
			get { return storePatchedMatchRate; }
			set
			{
				storePatchedMatchRate = value;
				Save();
			}
		}

		private bool tmCorpusMatchOverwritesTarget = true;
		/// <summary>
		/// Allow patching a translation memory or corpus match that originates from
		/// a larger set of text for a smaller one. This is probably correct most of
		/// the time (if the uppermost selected tag is also the one that should be
		/// deleted), but not always. True by default.
		/// </summary>
		public bool TMCorpusMatchOverwritesTarget
		{
			get { return tmCorpusMatchOverwritesTarget; }
			set
			{
				tmCorpusMatchOverwritesTarget = value;
				Save();
			}
		}

		private bool showHighlightsInTranslationGrid = true;
		/// <summary>
		/// Determines whether to show highlights according to match originality in the Target segment column of the grid. True by default.
		/// </summary>
		public bool ShowHighlightsInTranslationGrid
		{
			get
			{
				return showHighlightsInTranslationGrid;
			}
			set
			{
				showHighlightsInTranslationGrid = value;
				Save();
			}
		}

		private bool showTooltipsForMarkedTextInTranslationGrid = true;
		/// <summary>
		/// Determines whether to show tooltips for marked text in the Target column of the segment grid (last inserted text, etc.). True by default.
		/// </summary>
		public bool ShowTooltipsForMarkedTextInTranslationGrid
		{
			get { return showTooltipsForMarkedTextInTranslationGrid; }
			set
			{
				showTooltipsForMarkedTextInTranslationGrid = value;
				Save();
			}
		}

		/// <summary>
		/// Default value of query pause.
		/// </summary>
		public const int DefResultsDelayMsec = 500;

		private int resultsDelayMsec = DefResultsDelayMsec;
		/// <summary>
		/// Delay in milliseconds between the moment that modification stops in the edit field and the automatic query for new terminology lookup results is started. Default value is 500 ms.
		/// </summary>
		public int ResultsDelayMsec
		{
			get { return resultsDelayMsec; }
			set
			{
				// Same 0..1000 ms range as TryParseResultsDelayMsec; out-of-range values throw and
				// nothing is saved.
				if( value < 0 || value > 1000 )
					throw new ArgumentException( "Value must be between 0 and 1000" );
				resultsDelayMsec = value;
			}
		}

		/// <summary>
		/// Tries to parse an integer and validates it. If the validity checking fails, the default value is returned.
		/// </summary>
		/// <param name="str">String to parse</param>
		/// <param name="result">Result. Invalid values are not returned, the default will be in this parameter</param>
		/// <returns>True if a valid result has been found</returns>
		public static bool TryParseResultsDelayMsec( string str, out int result )
		{
			bool valid = false;
			int parsedInt;

			// Accepts only integers from 0 through 1000; e.g. "1500", "-1" or "abc" all give 500
			// and return false.
			if( Int32.TryParse( str, out parsedInt ) && parsedInt >= 0 && parsedInt <= 1000 )
			{
				valid = true;
			}

			if( valid )
			{
				result = parsedInt;
				return true;
			}
			else
			{
				result = DefResultsDelayMsec;
				return false;
			}
		}

		#endregion

		#region manual TB lookup

		private bool manualTBLookupExactMatchesOnly;
		/// <summary>
		/// Whether to search in the main termbase for only exact matches (true) or partial matches as well (false, default)
		/// </summary>
		public bool ManualTBLookupExactMatchesOnly
		{
			get { return manualTBLookupExactMatchesOnly; }
			set
			{
				manualTBLookupExactMatchesOnly = value;
				Save();
			}
		}

		private int manualTBLookupViewSize = 1; // ViewSize.Big;
		/// <summary>
		/// The size of the manual TB lookup window on the next opening. Values are enumerated in ViewSize in ManualTBLookup.cs.
		/// </summary>
		public int ManualTBLookupViewSize
		{
			get { return manualTBLookupViewSize; }
			set
			{
				manualTBLookupViewSize = value;
				Save();
			}
		}

		public enum ManualTBLookupProviders { TB, ETB }
		private ManualTBLookupProviders manualTBLastTab;
		public ManualTBLookupProviders ManualTBLastTab
		{
			get { return manualTBLastTab; }
			set
			{
				manualTBLastTab = value;
				Save();
			}
		}

		#endregion manual TB lookup

		#region LSC

		private bool performLSCLookup = true;

		/// <summary>
		/// Whether to perform LSC lookup by default and preselect it in the UI.
		/// </summary>
		public bool PerformLSCLookup
		{
			get { return performLSCLookup; }
			set { performLSCLookup = value; }
		}

		/// <summary>
		/// Nested object: changing its members does not save; the parent must be saved explicitly.
		/// </summary>
		private LSCOptions lscOptions = new LSCOptions();

		/// <summary>
		/// Options of LSC internal fuzzy matching
		/// </summary>
		public LSCOptions LSCOptions
		{
			get { return lscOptions; }
			set { lscOptions = value; }
		}

		#endregion LSC

		#region AutoInsert

		private AutoInsertSettings autoInsertSettings = new AutoInsertSettings();

		/// <summary>
		/// The current user settings of autoinsert
		/// </summary>
		public AutoInsertSettings AutoInsertSettings
		{
			get { return autoInsertSettings; }
			set
			{
				// Replacing the object saves, but editing members of the current object does not.
				autoInsertSettings = value;
				Save();
			}
		}

		#endregion AutoInsert

		#region TMPlugin

		private bool tmPluginGridLookup;
		/// <summary>
		/// Makes it possible to get matches from TM plugins in translation editor grid lookup.
		/// </summary>
		public bool TMPluginGridLookup
		{
			get { return tmPluginGridLookup; }
			set { tmPluginGridLookup = value; }
		}

		private bool tmPluginConcordance;
		/// <summary>
		/// Used to be: Determines if TM plugins should get concordance lookups.
		/// </summary>
		public bool TMPluginConcordance
		{
			get { return tmPluginConcordance; }
			set { tmPluginConcordance = value; }
		}

		private List<String> tmPluginDisabledPlugins = new List<string>();
		/// <summary>
		/// Names of the TM plugins that are currently disabled.
		/// </summary>
		public List<string> TMPluginDisabledPlugins
		{
			get { return tmPluginDisabledPlugins; }
			set { tmPluginDisabledPlugins = value; }
		}

		#endregion TMPlugin

		#region MT

		// The older global MT choices of 120's startup wizard (StWizMTControl, StWizMTInfoControl), under the element
		// names 210's MTLegacySettingsMigrator reads back from this file into the MT settings resource.
		private bool mtGridLookup = true;
		public bool MTGridLookup { get { return mtGridLookup; } set { mtGridLookup = value; } }

		private string mtPreferredPlugin;
		public string MTPreferredPlugin { get { return mtPreferredPlugin; } set { mtPreferredPlugin = value; } }

		private List<string> mtDisabledPlugins = new List<string>();
		public List<string> MTDisabledPlugins { get { return mtDisabledPlugins; } set { mtDisabledPlugins = value; } }

		// When 210's older MTManager looks up MT beside the TM (the element and values MTLegacySettingsMigrator reads back).
		public enum MTLookupLevels { Always, OnlyIfNoGoodMatch, OnlyIfNoExactMatch }
		private MTLookupLevels mtLookupCondition;
		public MTLookupLevels MTLookupCondition { get { return mtLookupCondition; } set { mtLookupCondition = value; } }

		#endregion MT

		#region TBAddins

		private bool tbAddinGridLookup;

		/// <summary>
		/// Makes it possible to get matches from TB plugins in translation editor grid lookup.
		/// </summary>
		public bool TBAddinGridLookup
		{
			get { return tbAddinGridLookup; }
			set { tbAddinGridLookup = value; }
		}

		/// <summary>
		/// Duplicates in a loaded list are removed by initDisabledTBPlugins; the list instance is
		/// replaced then, so earlier references go stale.
		/// </summary>
		private List<String> tbDisabledPlugins = new List<string>();

		/// <summary>
		/// Names of the TB plugins that are currently disabled.
		/// </summary>
		public List<string> TBDisabledPlugins
		{
			get { return tbDisabledPlugins; }
			set { tbDisabledPlugins = value; }
		}

		#endregion TBAddins

		#region TB Lookup Window

		private int tbLookupX;
		/// <summary>
		/// The position of TB manual lookup window horizontally
		/// </summary>
		public int TBLookupX
		{
			get { return tbLookupX; }
			set
			{
				tbLookupX = value;
				Save();
			}
		}

		private int tbLookupY;
		/// <summary>
		/// The position of TB manual lookup window vertically
		/// </summary>
		public int TBLookupY
		{
			get { return tbLookupY; }
			set
			{
				tbLookupY = value;
				Save();
			}
		}

		private int tbLookupW = -1;
		/// <summary>
		/// The width of TB manual lookup window
		/// </summary>
		public int TBLookupW
		{
			get { return tbLookupW; }
			set
			{
				tbLookupW = value;
				Save();
			}
		}

		private int tbLookupH = -1;
		/// <summary>
		/// The height of TB manual lookup window
		/// </summary>
		public int TBLookupH
		{
			get { return tbLookupH; }
			set
			{
				tbLookupH = value;
				Save();
			}
		}

		#endregion TB Lookup Window

		#region Term edit window

		private int editTBEntryViewSize = 2; // full editor (see also ViewSize)
		/// <summary>
		/// The size of the Edit TB entry window on the next opening. Values are enumerated in ViewSize in ManualTBLookup.cs.
		/// </summary>
		public int EditTBEntryViewSize
		{
			get { return editTBEntryViewSize; }
			set
			{
				editTBEntryViewSize = value;
				Save();
			}
		}

		#endregion

		#region Manage corpus window

		private RentaZo.Common.SerializableDictionary<Guid, int> tmLastActiveRows = new RentaZo.Common.SerializableDictionary<Guid, int>();
		/// <summary>
		/// Saved list of the rows we had active per TM/Corpus (to open it the next time right away).
		/// </summary>
		public RentaZo.Common.SerializableDictionary<Guid, int> TMLastActiveRows
		{
			get { return tmLastActiveRows; }
			set { tmLastActiveRows = value; }
		}

		#endregion

		#region Duplicate Check

		private int tmDuplWhatEquals = TMDuplWhatShouldEqual.Source;
		public int TMDuplWhatEquals
		{
			get { return tmDuplWhatEquals; }
			set { tmDuplWhatEquals = value; }
		}
		private bool tmDuplCaseSensitive;
		public bool TMDuplCaseSensitive
		{
			get { return tmDuplCaseSensitive; }
			set { tmDuplCaseSensitive = value; }
		}
		private bool tmDuplIgnorePunct;
		public bool TMDuplIgnorePunct
		{
			get { return tmDuplIgnorePunct; }
			set { tmDuplIgnorePunct = value; }
		}
		private bool tmDuplIgnoreWhitespace;
		public bool TMDuplIgnoreWhitespace
		{
			get { return tmDuplIgnoreWhitespace; }
			set { tmDuplIgnoreWhitespace = value; }
		}
		private bool tmDuplIgnoreTags;
		public bool TMDuplIgnoreTags
		{
			get { return tmDuplIgnoreTags; }
			set { tmDuplIgnoreTags = value; }
		}
		private bool tmDuplSameContext;
		public bool TMDuplSameContext
		{
			get { return tmDuplSameContext; }
			set { tmDuplSameContext = value; }
		}
		private TMITagStrictness tmDuplTagStrictness;
		public TMITagStrictness TMDuplTagStrictness
		{
			get { return tmDuplTagStrictness; }
			set { tmDuplTagStrictness = value; }
		}
		/// <summary>
		/// Packs four priority values into decimal digits, thousands down to units, so each value
		/// must be 0..9 to keep its own digit; e.g. User=1, Role=2, Date=3, Tags=4 gives 1234.
		/// </summary>
		private int tmDuplMasterPriorities = TMDuplMasterPriorityValues.User * 1000 + TMDuplMasterPriorityValues.Role * 100 + TMDuplMasterPriorityValues.Date * 10 + TMDuplMasterPriorityValues.Tags;
		public int TMDuplMasterPriorities
		{
			get { return tmDuplMasterPriorities; }
			set { tmDuplMasterPriorities = value; }
		}
		private bool tmDuplPreferNoRole;
		public bool TMDuplPreferNoRole
		{
			get { return tmDuplPreferNoRole; }
			set { tmDuplPreferNoRole = value; }
		}
		private List<string> tmDuplPreferredUsers = new List<string>();
		public List<string> TMDuplPreferredUsers
		{
			get { return tmDuplPreferredUsers; }
			set { tmDuplPreferredUsers = value; }
		}
		private List<string> tmDuplUnPreferredUsers = new List<string>();
		public List<string> TMDuplUnPreferredUsers
		{
			get { return tmDuplUnPreferredUsers; }
			set { tmDuplUnPreferredUsers = value; }
		}
		private int tmDuplDeleteOrMerge = 2;
		public int TMDuplDeleteOrMerge
		{
			get { return tmDuplDeleteOrMerge; }
			set { tmDuplDeleteOrMerge = value; }
		}
		private int tmDuplDateMasterOrCurrent = 1;
		public int TMDUplDateMasterOrCurrent
		{
			get { return tmDuplDateMasterOrCurrent; }
			set { tmDuplDateMasterOrCurrent = value; }
		}
		private int tmDuplMetaMasterOrConcatenate = 1;
		public int TMDuplMetaMasterOrConcatenate
		{
			get { return tmDuplMetaMasterOrConcatenate; }
			set { tmDuplMetaMasterOrConcatenate = value; }
		}

		private bool tmDuplRememberSingleMergeSettings;

		public bool TMDuplRememberSingleMergeSettings
		{
			get { return tmDuplRememberSingleMergeSettings; }
			set { tmDuplRememberSingleMergeSettings = value; }
		}

		private int tmDuplSingleDateMasterOrCurrent = 1;

		public int TMDuplSingleMergeDateMasterOrCurrent
		{
			get { return tmDuplSingleDateMasterOrCurrent; }
			set { tmDuplSingleDateMasterOrCurrent = value; }
		}

		private int tmDuplSingleMetaMasterOrConcatenate = 1;

		public int TMDuplSingleMetaMasterOrConcatenate
		{
			get { return tmDuplSingleMetaMasterOrConcatenate; }
			set { tmDuplSingleMetaMasterOrConcatenate = value; }
		}

		#endregion duplicate check

	}

	/// <summary>
	/// Serialization uses the public lower-case fields, since the validating properties are
	/// XmlIgnore; loaded values therefore bypass the range checks.
	/// </summary>
	public class LSCOptions
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		public int minLengthInWords = 3;

		[XmlIgnore]
		public int MinLengthWords
		{
			get { return minLengthInWords; }
			set
			{
				// Words below 2 throw; the serialized field has no such limit.
				if( value < 2 )
					throw new ArgumentException( "Value out of range" );
				minLengthInWords = value;
			}
		}

		public int minLengthAlfaChars = 16;

		[XmlIgnore]
		public int MinLengthAlfaChars
		{
			get { return minLengthAlfaChars; }
			set
			{
				if( value < 10 )
					throw new ArgumentException( "Value out of range" );
				minLengthAlfaChars = value;
			}
		}

		public int minLengthAsianChars = 6;

		[XmlIgnore]
		public int MinLengthAsianChars
		{
			get { return minLengthAsianChars; }
			set
			{
				if( value < 2 )
					throw new ArgumentException( "Value out of range" );
				minLengthAsianChars = value;
			}
		}

		public int minHitCount = 2;

		[XmlIgnore]
		public int MinHitCount
		{
			get { return minHitCount; }
			set
			{
				if( value < 1 )
					throw new ArgumentException( "Value out of range" );
				minHitCount = value;
			}
		}

		public bool ShowShortFragments = true;
		public bool ShowRareFragments = true;

	}
}
