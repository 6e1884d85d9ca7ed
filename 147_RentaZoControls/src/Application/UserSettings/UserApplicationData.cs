/*
 * Keeps one process-wide object of per-user preferences and persists it as XML in Preferences.xml
 * under the roaming application-data folder. The Instance getter builds it on first use through
 * createInstance. With a readable file, loadUserAppData deserializes it, fills in missing recent
 * lists, reapplies their capacities and rewrites a rooted projects folder; with no readable file,
 * the private constructor builds defaults. Many setters call saveUserAppData, which serializes the
 * whole object back to the same path, so a value stored by a setter that does not save still
 * reaches the file when some later saving setter runs. The static justBeingInitialised flag is
 * shared by loading and construction and makes saveUserAppData a no-op meanwhile, so setters that
 * XmlSerializer invokes while reading the file do not write a half-loaded object back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Security;

using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Application;
using RentaZo.Common.Project;
using RentaZo.Controls.AutoErrorReporting;
using RentaZo.Controls.Ribbon;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Application.UserSettings
{
	public class UserApplicationData : RentaZo.CommonControls.IUserApplicationData
	{
		/// <summary>
		/// Capacities of the recent lists. createInstance passes the project, server and find
		/// lengths to the private constructor, and loadUserAppData sets MaxItems on lists read from
		/// the file to the same values. All six find and replace lists share findRecentListLength
		/// (16), and RecentTemplates borrows serverRecentListLength (10) when it creates its list
		/// lazily.
		/// </summary>
		private const int projectRecentListLength = 7;
		private const int serverRecentListLength = 10;
		private const int templateRecentListLength = 10;
		private const int findRecentListLength = 16;

		// The back color of the custom-drawn tab controls (TabControlEx), as in RentaZo.Common's older copy of these settings.
		public static Color CustomBackColor = Color.FromArgb(204, 204, 153);

		/// <summary>
		/// XmlSerializer reads and writes these auto-properties like the rest, but their setters
		/// only store the value. A change reaches the file only when a saving setter or
		/// saveUserAppData runs later. An element missing from the file leaves the initializer
		/// value, because deserialization starts from the public constructor.
		/// </summary>
		public bool SearchInBothSidesByDefault { get; set; }  = true;
		public bool ShowSuggestionsForToggleCase { get; set; }  = true;
		public bool ShowToggleCaseNotification { get; set; }  = true;
		public bool ShowMTWarningMessage { get; set; }  = true;
		public int TransitMTTMPenalty { get; set; }  = 10;
		public bool FirstLaunchAfterUpdate { get; set; }  = true;
		public bool ShowFirstAcceptWarningMessage { get; set; }  = true;
		/// <summary> Font size of the read-only rich text boxes (DisabledRichTextBox); read-only, so not stored. </summary>
		public float RTBFontSize => System.Windows.Forms.Control.DefaultFont.Size;

		/// <summary>
		/// The single shared object returned by Instance. Both Instance and Reload assign it only
		/// while holding syncRoot.
		/// </summary>
		private static UserApplicationData instance;
		private static readonly object syncRoot = new object();
		/// <summary>
		/// justBeingInitialised is true while loadUserAppData deserializes and while the private
		/// constructor runs, and saveUserAppData returns early during that time.
		/// userApplicationDataFileExistedBeforeCreateInstance starts true and is overwritten by
		/// createInstance with whether a file was loaded. Being static, it describes the latest
		/// createInstance call, not a particular object.
		/// </summary>
		[XmlIgnore]
		private static bool justBeingInitialised = false, userApplicationDataFileExistedBeforeCreateInstance = true;
		/// <summary>
		/// XmlSerializer puts here every element in Preferences.xml that matches no member and
		/// writes them out again on save. Settings this class does not know therefore survive a
		/// load and save round trip. Renaming a serialized property has the same effect on existing
		/// files: its old element lands here and the property keeps its default.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
		/// <summary>
		/// Private backing fields are not serialized themselves; XmlSerializer reaches them through
		/// the matching public read/write properties. Their initializers are the defaults both for
		/// a fresh install and for any setting absent from an existing file.
		/// </summary>
		private bool suppressNews;
		private DateTime lastViewedNewsDate;
		private bool showMailBoxPopup = true;
		private bool showOneDriveWarningPopup = true;
		/// <summary>
		/// The private constructor creates the recent lists for a fresh install, and
		/// loadUserAppData replaces nulls and resets capacities for loaded data. The public
		/// constructor leaves them null.
		/// </summary>
		private StringRecentList recentProjects;
		private StringRecentList recentServers;
		private TemplateRecentList recentTemplates;
		private List<PinnedTemplate> pinnedTemplates;
		private bool pinnedTemplatesInitialized;
		private DataGridViewSettings manageProjectsGridSetting;
		private DataGridViewSettings dashboardProjectsGridSetting;
		private FormWindowState windowState = FormWindowState.Normal;
		private Point windowLocation;
		private Size windowSize;
		private FormWindowState onlineProjectWindowState;
		private Point onlineProjectWindowLocation;
		private Size onlineProjectWindowSize = new Size(1000, 680);
		private bool openOnlineProjectAfterCreatingIt;
		private Point documentListCommentEditFormLocation;
		private Size documentListCommentEditFormSize = new Size(595, 462);
		private Point transGridCommentEditFormLocation;
		private Size transGridCommentEditFormSize = new Size(595, 462);
		private Point taskTrackerFormLocation = new Point(20, 20);
		private Size taskTrackerFormSize = new Size(1100, 570);
		private int taskTrackerSecondColumnSize;
		private CommentCategory lastUsedCommentCategory;
		private int imageLocaControlSplitterLocation = 280;
		private bool imageLocaControlHideLockedImages;
		private string translationControlLayerName = "Default";
		private string localizationControlLayerName = "Basic";
		private int addTermDialogState;
		private string currentUILanguage;
		private bool findFormMatchCase;
		private bool closeProgressOnFinish = true;
		private bool autoHideProgressForm;
		private bool taskTrackerSettingsShown = true;
		private int taskTrackerDeleteInterval = 7;
		private StringRecentList findFormRecentFindTexts, findFormRecentReplaceTexts;
		private StringRecentList findFormRecentFindTextsRegex, findFormRecentReplaceTextsRegex;
		private bool findFormWrapAround = true;
		private bool findFormWholeWords;
		private bool findFormDontSpoilFormatting;
		private bool findFormListResult = true;
		private bool findFormIsRegex;
		private bool findFormIsCaseSensitive;
		private bool findFormExpandTagsToText;
		private bool findFormScopeSelectorShown = true;
		private bool findFormSearchInComments;
		private bool findFormSearchInContextIds;
		private bool findFormGoToNextAfterReplace;
		private bool findFormIsPreviewReplaceSelected = true;
		private bool findFormIsMarkAllSelected = true;
		private Size findFormMultilineSize;
		private Size findFormSinglelineSize;
		private StringRecentList findTermRecentFindTexts, findTermRecentReplaceTexts;
		private string projectsFolder;
		private string projectsCustomPath;
		private string archivedProjectsFolder;
		private string archivedProjectsCustomPath;
		private string documentPath;
		/// <summary>
		/// The export folders default to the user's Personal (documents) folder, looked up when the
		/// object is constructed.
		/// </summary>
		private string tmExportFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		private string tbExportFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		private string alignmentSourcePath;
		private string alignmentTargetPath;
		private int preTransAcceptance;
		private bool preTransOnlyUmambiguousMatches;
		private bool preTransMT;
		private bool preTransFragments;
		/// <summary>
		/// Unknown until decided. createInstance sets it to True or False from preTransFragments
		/// for a freshly built object. Loaded data keeps the stored value, or stays Unknown if the
		/// file has none.
		/// </summary>
		private PreTransFragmentsDefaultValue preTransFragmentsDefault = PreTransFragmentsDefaultValue.Unknown;
		private bool preTransConfirmUnambiguousMatchesOnly;
		private bool preTransLockPretranslated;
		private int preTransSegmentsToConfirm;
		private int preTransExpectedStateAfterPretranslation = 1;
		private bool preTransCreateSnapShotBefore;
		private bool preTransCreateSnapShotAfter;
		private bool joinThirdSegment;
		private bool autoSplitJoin;
		private int minSegmentLength = 3;
		private int minMatchImprovement = 10;
		private int maxNumberOfSegmentsToJoin = 2;
		private bool performStatistics = true;
		private RentaZo.Common.SerializableDictionary<Guid, PreTransFilter> preTransResourceFilter;
		private bool segmentsWithMultipleNumbers = true;
		private bool segmentsWithNonAlfaExtra = true;
		private bool unconfirmedRowsWithText;
		/// <summary>
		/// The NewStatus setter accepts only 3000 and 4000, so this initializer has to be one of
		/// them.
		/// </summary>
		private ushort newStatus = 3000;
		private bool lockRows = true;
		private bool useNumbers = true;
		private bool useVeldevik, useNonTransExactMatching;
		private int xTranslateScenario;
		private bool workWithContextIds;
		private int preferedStatusForXTranslation = 1;
		private int preferedStatusAfterXTranslation = 1;
		private bool insertEmptyXTanslations, autoLockInsertedXTanslations = true;
		private bool addUserShowServerUsers = true, addUserFilterByProjectLanguage, addUserFilterByText;
		private string addUserFilterText = "";
		private bool userRolesShowServerUsers = true, userRolesFilterByProjectLanguage, userRolesFilterByText;
		private string userRolesFilterText = "";
		private bool autoPropagationAllow = true, autoPropagationOnlyForward = true, autoPropagationOverwriteConfirmed = true, autoPropagationChangeStatus = true;
		/// <summary>
		/// Same numeric code as newStatus, but AutoPropagationChangeRowStatus checks nothing on
		/// assignment.
		/// </summary>
		private ushort autoPropagationChangeRowStatus = 3000;
		/// <summary>
		/// Neither an initializer nor a constructor creates this queue, so it stays null unless the
		/// file contains it or a caller assigns one.
		/// </summary>
		private FixCapacityQueue<char> insertSymbolHistory;
		private bool closeInsertSymbolFormAfterInsert;
		private bool showEntryHistory;
		private bool addMultiTL;
		private int statusOfSegmentsToUpdate = 1;
		/// <summary>
		/// Public field marked XmlIgnore, so it lives only for the current process and is never
		/// written to or read from the file.
		/// </summary>
		[XmlIgnore]
		public bool RunUpdateOnExit;
		private bool autoResolveAfterRunQA = true;
		private bool checkSpellingAsYouType = true, checkGrammarAsYouType, checkGrammarWithSpelling;
		private bool spellingIgnoreNonTranslatables = true;
		private int overviewReportCalculationMode = 1;
		private bool autoRealignWhenDocsAreAdded = true;
		private bool dashboardProjectManagerView;
		
		/// <summary>
		/// No initializer creates these grid settings, so they stay null until assigned or read
		/// from the file.
		/// </summary>
		private TranslationDocDataGridViewSettings opmAllLangDataGridViewSettings;
		private TranslationDocDataGridViewSettings opmSelectedLangDataGridViewSettings;
		private TranslationDocDataGridViewSettings opmSelectedLangDataGridViewPackageSettings;

		/// <summary>
		/// The initializers make these appearance objects non-null, so a file without their
		/// elements still yields usable objects.
		/// </summary>
		private HierarchicalListViewAppearance onlinePMDocGridAppearance = new HierarchicalListViewAppearance();
		private HierarchicalListViewAppearance onlinePMDeletedDocGridAppearance = new HierarchicalListViewAppearance();

		private int sortColumnIndexForCheckoutOnlineProject;
		private ListSortDirection sortDirectionForCheckoutOnlineProject = ListSortDirection.Descending;

		private bool warnConfirmingSourceEqualsTargetSegments;
		private bool highlightTargetSegmentIfDiffersFromBestTM;
		/// <summary>
		/// Just remember how confirm segment form was left. True: expanded
		/// </summary>
		private bool confirmTranslationFormExpanded;
		private bool confirmSourceEqTargetIgnoreFormatting = true;
		private bool confirmSourceEqTargetOnlyContentWords = true;
		private bool autoOpenDocAfterExport = true;
		private bool autoOpenBilingualDocAfterExport = true;
		private bool exportInfoLevelComments;
		private bool exportWarningLevelComments;
		private bool exportErrorLevelComments;
		private bool exportOtherLevelComments;
		private ProgressCalculationMode progressCalculationMode = ProgressCalculationMode.BasedOnWords;
		private bool synchroHeavyResourcesWithDocuments;
		private bool askForHeavyResourceDocSyncho = true;
		private bool showOnlyProjectUserInOnlineProjectMgmt = true;
		private string lastUsedContentProviderAddress = "http://localhost:8080";
		/// <summary>
		/// Holds ciphertext produced by DPAPIHelper.Encrypt with the local-machine store, never the
		/// plain value. The empty default means nothing is stored, and
		/// LastUsedContentProviderAuthId then returns null.
		/// </summary>
		private string lastUsedContentProviderAuthId = string.Empty;
		private TrackChangesExportType trackChangesAtExport;
		private bool useWeightedCounts;
		private bool includeLockedRowsinQA = false;


		private bool warnImportMismatchingSourceLanguage = true;
		private bool folderStructureImportImageFiles;
		private bool importEmbeddedImages;
		private bool editingTimeRecordEnabled;
		private int editingTimeDiscardThreshold = 15;


		/// <summary>
		/// Guid.Empty marks that no template has been used yet; the same holds for the online
		/// template below.
		/// </summary>
		private Guid recentlyUsedLocalProjectTemplate = Guid.Empty;
		private string recentlyUsedSourceLangOfLocalTemplateProjectWizard;
		private List<string> recentlyUsedTargetLangsOfLocalTemplateProjectWizard = new List<string>();
		private Guid recentlyUsedOnlineProjectTemplate = Guid.Empty;
		private string recentlyUsedSourceLangOfOnlineTemplateProjectWizard;
		private List<string> recentlyUsedTargetLangsOfOnlineTemplateProjectWizard = new List<string>();


		private bool wcfUseReliableSessionAsDefault;
		/// <summary>
		/// Null when no timeout has been set.
		/// </summary>
		private int? wcfChannelInactivityTimeout;
		private short minorsToCompare;
		private short distanceMeasurement = 1;
		private short wordCountMode = 1;
		/// <summary>
		/// Created by its initializer, so the dashboard preferences are non-null for a fresh
		/// install and for a file lacking the element.
		/// </summary>
		private DashboardPreferences dashboardPreferences = new DashboardPreferences();
		private ExceptionReportState exceptionReportMode;
		/// <summary>
		/// The archive root and QA report folders start at the Personal folder, like the export
		/// paths above.
		/// </summary>
		private string lastUsedProjectArchiveRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		private string lastUsedQAReportFolder = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
		private bool qASettingsSeverityTabShowOnlyEnabledChecks = true;
		private XliffExportCompressOptions corpusCompressionOption;

		private bool zenEnabled, zenSilent;
		private int zenBackgroundVolume = 100;
		private int zenTypingVolume = 100;
		private bool ribbonShowLinks;
		/// <summary>
		/// Sizes keyed by a string per control. SerializableDictionary is used because
		/// XmlSerializer cannot write an ordinary Dictionary.
		/// </summary>
		private RentaZo.Common.SerializableDictionary<string, Size> controlSizes = new RentaZo.Common.SerializableDictionary<string, Size>();
		private WeightConfig weightConfig = WeightConfig.Default;

		private bool filteringHighlightAll = true;
		private bool filteringFilterAll;
		/// <summary>
		/// Nullable, so having no stored position can be told apart from a position at (0, 0).
		/// </summary>
		private Point? regexAssistantLocation;
		private Size regexAssistantSize = new Size(450, 450);

		public bool CloneLocalProjectUseTMsTBs { get; set; }  = true;
		public bool CloneLocalProjectUseCorpora { get; set; }  = true;
		public bool CloneLocalProjectUseLightResources { get; set; }  = true;

		/// <summary>Replacing enabled in source segments</summary>
		public bool AllowReplacementsInSourceSegments { get; set; }
		public Size EditTMEntryFormSize { get; set; }
		public bool ShowDetailsOnEditTMEntryForm { get; set; }
		public bool ProjectReportIncludeImportInfo { get; set; }
		public bool ProjectReportSeparateLinesForMajorVersions { get; set; }
		public int SegmentInfoListingControlSplitterDistance { get; set; } = 120;
		public bool TurnOffAutomationWithAutopilot { get; set; }

		public string S2STestSlaveServer { get; set; }
		public string S2STestMasterServer { get; set; }

		public Size ExportReportFormSize { get; set; }
		public string DictationCommandsLastLanguage { get; set; }
		public bool TryNonSupportedLanguage { get; set; }

		public DateTime MonthlyTelemetryDataSentAt { get; set; }

		public UIColorScheme UIColorScheme { get; set; }

		/// <summary>
		/// Used by XmlSerializer and by the design-time path of createInstance. It runs only the
		/// field initializers and leaves the recent lists and project folder fields null;
		/// loadUserAppData compensates for that after deserialization.
		/// </summary>
		public UserApplicationData()
		{
		}

		/// <summary>
		/// Lets callers tell a first start from a normal one. It is false when createInstance found
		/// no file or could not read it, and true when data was loaded. In design mode
		/// createInstance does not touch it, so it keeps its initial true.
		/// </summary>
		[XmlIgnore]
		public bool UserApplicationDataFileExistedBeforeCreateInstance
		{
			get { return userApplicationDataFileExistedBeforeCreateInstance; }
		}

		/// <summary>
		/// Lazily creates the singleton with double-checked locking. The outer null test avoids
		/// taking the lock once the object exists. The inner test stops a thread that waited on the
		/// lock from loading the file a second time.
		/// </summary>
		public static UserApplicationData Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = createInstance();
						}
					}
				}

				return instance;
			}
		}

		/// <summary>
		/// Rereads the file and swaps in the new object. References that callers got earlier from
		/// Instance still point to the old object. Both objects save to ConfigPath, so whichever
		/// saves last decides what the file holds.
		/// </summary>
		public static void Reload()
		{
			lock (syncRoot)
			{
				instance = createInstance();
			}
		}

		/// <summary>
		/// Writes the whole object to ConfigPath. It does nothing in the designer and while
		/// justBeingInitialised is set, which keeps setters fired by deserialization from writing a
		/// partly filled object. Serialization failures go to ExceptionHandler instead of
		/// propagating, so a failed write does not throw out of the calling setter.
		/// </summary>
		public void saveUserAppData()
		{
			// Checked first, so a design surface never reads or writes the user's preferences file
			// through this method.
			if (DesignHelper.IsDesigning())
				return;
			if (justBeingInitialised)
				return;

			string configPath = ConfigPath;
			try
			{
				SerializationHelper.SerializeXML(this, configPath);
			}
			catch (Exception e)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(e, "Common.UserApplicationData.saveUserAppData", true);
			}
		}

		/// <summary>
		/// Grid settings are reference objects and there is no equality test, so every assignment
		/// rewrites the file, even with the same object.
		/// </summary>
		public DataGridViewSettings ManageProjectsGridSetting
		{
			get { return manageProjectsGridSetting; }
			set 
			{
				manageProjectsGridSetting = value;
				saveUserAppData();
			}
		}

		public DataGridViewSettings DashboardProjectsGridSetting
		{
			get { return dashboardProjectsGridSetting; }
			set 
			{
				dashboardProjectsGridSetting = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// Setters of this shape return early on an unchanged value, so assigning the current value
		/// again costs no file write.
		/// </summary>
		public int ImageLocaControlSplitterLocation
		{
			get { return imageLocaControlSplitterLocation; }
			set
			{
				if (imageLocaControlSplitterLocation == value)
					return;

				imageLocaControlSplitterLocation = value;
				saveUserAppData();
			}
		}

        public bool ImageLocaControlHideLockedImages
        {
            get { return imageLocaControlHideLockedImages; }
            set
            {
                if (imageLocaControlHideLockedImages == value)
                    return;

                imageLocaControlHideLockedImages = value;
                saveUserAppData();
            }
        }

		public string TranslationControlLayerName
		{
			get { return translationControlLayerName; }
			set
			{
				if (translationControlLayerName == value)
					return;

				translationControlLayerName = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// Unlike TranslationControlLayerName, this setter does not save. The new value reaches the
		/// file with the next save triggered elsewhere.
		/// </summary>
		public string LocalizationControlLayerName
		{
			get { return localizationControlLayerName; }
			set { localizationControlLayerName = value; }
		}

		public int AddTermDialogState
		{
			get { return addTermDialogState; }
			set
			{
				if (addTermDialogState == value)
					return;

				addTermDialogState = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// Reads the installer's language name from the registry key opened by
		/// RegistryHelper.OpenSoftwareBridarix. It returns null only when the key cannot be opened.
		/// A missing or non-string value, or any exception while reading, yields the empty string.
		/// The finally block closes the key whenever it was opened.
		/// </summary>
		string getInstallLanguageRegistry() {
			Microsoft.Win32.RegistryKey hklm = null;
			string lang = null;
			try {
				hklm = RegistryHelper.OpenSoftwareBridarix(null, false);
				if ( hklm == null) return null;
				lang = hklm.GetValue("RentaZoInstallLanguage") as string;
			} catch {
			} finally {
				if (hklm != null) hklm.Close();
			}
			if (lang == null) lang = "";
			return lang;
		}

		/// <summary>
		/// Falls back when nothing is stored and validates what is stored. With no stored language,
		/// the getter maps the installer language to a culture name without storing it, so the
		/// registry is read on every get until the setter assigns a value. A stored name is checked
		/// by constructing a CultureInfo, and a name that constructor rejects makes the getter
		/// return null.
		/// </summary>
		public string CurrentUILanguage
		{
			get
			{
				if (currentUILanguage == null) {
					var inst = getInstallLanguageRegistry();
					// Example: the registry value "german" gives "de". A key that cannot be opened
					// (null), an empty value or an unlisted name falls through to "en".
					if (inst == "english") return "en";
					else if (inst == "german") return "de";
					else if (inst == "hungarian") return "hu";
					else if (inst == "japanese") return "ja";
					else if (inst == "french") return "fr";
					else if (inst == "spanish") return "es";
					else if (inst == "albanian") return "sq";
					else if (inst == "chineseSimplified") return "zh-Hans";
					else if (inst == "chineseTraditional") return "zh-Hant";
					else return "en";
				}
				try
				{
                    // A stored "pt", "pl" or "ru" is switched to "en" inside the getter, and
                    // TryNonSupportedLanguage is set to true. The field changes without a save, so
                    // the file keeps the old name until something else saves.
                    if (currentUILanguage == "pt" || currentUILanguage == "pl" || currentUILanguage == "ru")
                    {
                        TryNonSupportedLanguage = true;
                        currentUILanguage = "en";
                    }
                    // The culture object is discarded. The call only serves to throw
                    // ArgumentException for a name CultureInfo does not accept, which is caught
                    // below.
                    CultureInfo culture = new CultureInfo(currentUILanguage);
					return currentUILanguage;
				}
				catch (ArgumentException) // bad paramater?
				{
					return null;
				}
			}
			// Assigning null brings back the getter's registry-based fallback.
			set
			{
				if (currentUILanguage == value)
					return;

				currentUILanguage = value;
				saveUserAppData();
			}
		}

		public bool FindFormMatchCase
		{
			get { return findFormMatchCase; }
			set
			{
				if (findFormMatchCase == value)
					return;

				findFormMatchCase = value;
				saveUserAppData();
			}
		}

		public bool CloseProgressOnFinish
		{
			get { return closeProgressOnFinish; }
			set
			{
				if (closeProgressOnFinish == value)
					return;

				closeProgressOnFinish = value;
				saveUserAppData();
			}
		}

		public bool AutoHideProgressForm
		{
			get { return autoHideProgressForm; }
			set
			{
				if (autoHideProgressForm == value)
					return;

				autoHideProgressForm = value;
				saveUserAppData();
			}
		}

		public bool TaskTrackerSettingsShown
		{
			get { return taskTrackerSettingsShown; }
			set
			{
				if (taskTrackerSettingsShown == value)
					return;

				taskTrackerSettingsShown = value;
				saveUserAppData();
			}
		}

		public int TaskTrackerDeleteInterval
		{
			get { return taskTrackerDeleteInterval; }
			set
			{
				if (taskTrackerDeleteInterval == value)
					return;

				taskTrackerDeleteInterval = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// The recent-list setters compare nothing and save on every assignment. Changes made to
		/// the list object through its own methods are not saved by this property.
		/// </summary>
		public StringRecentList FindFormRecentFindTexts
		{
			get { return findFormRecentFindTexts; }
			set { findFormRecentFindTexts = value; saveUserAppData(); }
		}

		public StringRecentList FindFormRecentReplaceTexts
		{
			get { return findFormRecentReplaceTexts; }
			set { findFormRecentReplaceTexts = value; saveUserAppData(); }
		}

		public StringRecentList FindFormRecentFindTextsRegex
		{
			get { return findFormRecentFindTextsRegex; }
			set { findFormRecentFindTextsRegex = value; saveUserAppData(); }
		}

		public StringRecentList FindFormRecentReplaceTextsRegex
		{
			get { return findFormRecentReplaceTextsRegex; }
			set { findFormRecentReplaceTextsRegex = value; saveUserAppData(); }
		}

		public bool FindFormWrapAround
		{
			get { return findFormWrapAround; }
			set
			{
				if (findFormWrapAround == value)
					return;

				findFormWrapAround = value;
				saveUserAppData();
			}
		}

		public bool FindFormWholeWords
		{
			get { return findFormWholeWords; }
			set
			{
				if (findFormWholeWords == value)
					return;

                findFormWholeWords = value;
				saveUserAppData();
			}
		}

		public bool FindFormDontSpoilFormatting
		{
			get { return findFormDontSpoilFormatting; }
			set
			{
				if (findFormDontSpoilFormatting == value)
					return;

				findFormDontSpoilFormatting = value;
				saveUserAppData();
			}
		}

		public bool FindFormListResult
		{
			get { return findFormListResult; }
			set
			{
				if (findFormListResult == value)
					return;

				findFormListResult = value;
				saveUserAppData();
			}
		}

		public bool FindFormIsRegex
		{
			get { return findFormIsRegex; }
			set
			{
				if (findFormIsRegex == value)
					return;

				findFormIsRegex = value;
				saveUserAppData();
			}
		}

		public bool FindFormIsCaseSensitive
		{
			get { return findFormIsCaseSensitive; }
			set
			{
				if (findFormIsCaseSensitive == value)
					return;

				findFormIsCaseSensitive = value;
				saveUserAppData();
			}
		}

		public bool FindFormExpandTagsToText
		{
			get { return findFormExpandTagsToText; }
			set
			{
				if (findFormExpandTagsToText == value)
					return;

				findFormExpandTagsToText = value;
				saveUserAppData();
			}
		}

		/// <summary>Whether 120's FindFormEx shows its scope selector (its Scope check box).</summary>
		public bool FindFormScopeSelectorShown
		{
			get { return findFormScopeSelectorShown; }
			set
			{
				if (findFormScopeSelectorShown == value)
					return;

				findFormScopeSelectorShown = value;
				saveUserAppData();
			}
		}

		public bool FindFormSearchInComments
		{
			get { return findFormSearchInComments; }
			set
			{
				if (findFormSearchInComments == value)
					return;

				findFormSearchInComments = value;
				saveUserAppData();
			}
		}

		public bool FindFormSearchInContextIds
		{
			get { return findFormSearchInContextIds; }
			set
			{
				if (findFormSearchInContextIds == value)
					return;

				findFormSearchInContextIds = value;
				saveUserAppData();
			}
		}

		public bool FindFormGoToNextAfterReplace
		{
			get { return findFormGoToNextAfterReplace; }
			set
			{
				if (findFormGoToNextAfterReplace == value)
					return;

				findFormGoToNextAfterReplace = value;
				saveUserAppData();
			}
		}

		public bool FindFormIsPreviewReplaceSelected
		{
			get { return findFormIsPreviewReplaceSelected; }
			set
			{
				if (findFormIsPreviewReplaceSelected == value)
					return;

				findFormIsPreviewReplaceSelected = value;
				saveUserAppData();
			}
		}


		public bool FindFormIsMarkAllSelected
		{
			get { return findFormIsMarkAllSelected; }
			set
			{
				if (findFormIsMarkAllSelected == value)
					return;

				findFormIsMarkAllSelected = value;
				saveUserAppData();
			}
		}

		public Size FindFormMultilineSize
		{
			get { return findFormMultilineSize; }
			set
			{
				if (findFormMultilineSize == value)
					return;

				findFormMultilineSize = value;
				saveUserAppData();
			}
		}

		public Size FindFormSinglelineSize
		{
			get { return findFormSinglelineSize; }
			set
			{
				if (findFormSinglelineSize == value)
					return;

				findFormSinglelineSize = value;
				saveUserAppData();
			}
		}

		public StringRecentList FindTermRecentFindTexts
		{
			get { return findTermRecentFindTexts; }
			set { findTermRecentFindTexts = value; saveUserAppData(); }
		}

		public StringRecentList FindTermRecentReplaceTexts
		{
			get { return findTermRecentReplaceTexts; }
			set { findTermRecentReplaceTexts = value; saveUserAppData(); }
		}

		/// <summary>
		/// Holds a folder name, not a full path. ProjectsPath combines it with the Personal folder,
		/// and doFixups turns a rooted value read from the file into a name.
		/// </summary>
		public string ProjectsFolder
		{
			get { return projectsFolder; }
			set { projectsFolder = value; }
		}

		public string ProjectsCustomPath
		{
			get { return projectsCustomPath; }
			set { projectsCustomPath = value; }
		}

		/// <summary>
		/// Example: with projectsCustomPath "" and projectsFolder "Projects" the result is
		/// "&lt;Personal&gt;\Projects". Any other custom path is returned unchanged. Only the exact
		/// empty string selects the default, so a null custom path is returned as null.
		/// </summary>
		public string ProjectsPath
		{
			get
			{
				if (projectsCustomPath != "")
					return projectsCustomPath;
				else
					return Path.Combine(Environment.GetFolderPath( Environment.SpecialFolder.Personal ), projectsFolder);
			}
		}

		/// <summary>
		/// Uses the localized default name when the field is null or empty, so a file lacking this
		/// element still yields a folder name.
		/// </summary>
		public string ArchivedProjectsFolder
		{
			get
			{
				if( string.IsNullOrEmpty( archivedProjectsFolder ) ) {
					return RentaZoResourceManager.Instance.GetTrickyString("UserApplicationData.DefaultArchivedProjectsFolderName");
				}

				return archivedProjectsFolder;
			}
			set { archivedProjectsFolder = value; }
		}

		public string ArchivedProjectsCustomPath
		{
			get { return archivedProjectsCustomPath; }
			set { archivedProjectsCustomPath = value; }
		}

		/// <summary>
		/// By default the archive folder lives inside the projects folder: a custom path of "" with
		/// the folder name "Archive" gives ProjectsPath + "\Archive". Unlike ProjectsPath, both
		/// null and "" select the default here.
		/// </summary>
		public string ArchivedProjectsPath
		{
			get
			{
				if( !string.IsNullOrEmpty( archivedProjectsCustomPath ) )
				{
					return archivedProjectsCustomPath;
				}
				return Path.Combine(ProjectsPath, ArchivedProjectsFolder);
			}
		}

		/// <summary>
		/// Not persisted. It starts at the Personal folder in each process, filled in lazily on the
		/// first get.
		/// </summary>
		[XmlIgnore]
		public string DocumentPath
		{
			get
			{
				if (documentPath == null)
					documentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

				return documentPath;
			}
			set { documentPath = value; }
		}

		public string TMExportFilePath
		{
			get
			{
				return tmExportFilePath;
			}
			set { tmExportFilePath = value; }
		}

		public string TBExportFilePath
		{
			get { return tbExportFilePath; }
			set { tbExportFilePath = value; }
		}

		/// <summary>
		/// XmlIgnore: the alignment paths are remembered only for the running session.
		/// </summary>
		[XmlIgnore]
		public string AlignmentSourcePath
		{
			get { return alignmentSourcePath; }
			set { alignmentSourcePath = value; }
		}

		[XmlIgnore]
		public string AlignmentTargetPath
		{
			get { return alignmentTargetPath; }
			set { alignmentTargetPath = value; }
		}

		/// <summary>
		/// From here on most setters just store the value without saving. The file is updated only
		/// when a saving setter runs afterwards or saveUserAppData is called.
		/// </summary>
		public int PreTransAcceptance
		{
			get { return preTransAcceptance; }
			set { preTransAcceptance = value; }
		}

		public bool PreTransOnlyUmambiguousMatches
		{
			get { return preTransOnlyUmambiguousMatches; }
			set { preTransOnlyUmambiguousMatches = value; }
		}

		public bool PreTransMT
		{
			get { return preTransMT; }
			set { preTransMT = value; }
		}

		public bool PreTransFragments
		{
			get { return preTransFragments; }
			set { preTransFragments = value; }
		}

		public PreTransFragmentsDefaultValue PreTransFragmentsDefault
		{
			get { return this.preTransFragmentsDefault; }
			set { this.preTransFragmentsDefault = value; }
		}

		public bool PreTransConfirmUnambiguousMatchesOnly
		{
			get { return preTransConfirmUnambiguousMatchesOnly; }
			set { preTransConfirmUnambiguousMatchesOnly = value; }
		}

		public bool PreTransLockPretranslated
		{
			get { return preTransLockPretranslated; }
			set { preTransLockPretranslated = value; }
		}

		public int PreTransSegmentsToConfirm
		{
			get { return preTransSegmentsToConfirm; }
			set { preTransSegmentsToConfirm = value; }
		}

		public int PreTransExpectedStateAfterPretranslation
		{
			get { return preTransExpectedStateAfterPretranslation; }
			set { preTransExpectedStateAfterPretranslation = value; }
		}

		public bool PreTransCreateSnapShotBefore
		{
			get { return preTransCreateSnapShotBefore; }
			set { preTransCreateSnapShotBefore = value; }
		}

		public bool PreTransCreateSnapShotAfter
		{
			get { return preTransCreateSnapShotAfter; }
			set { preTransCreateSnapShotAfter = value; }
		}

		public bool JoinThirdSegment
		{
			get { return joinThirdSegment; }
			set { joinThirdSegment = value; }
		}

		public bool AutoSplitJoin
		{
			get { return autoSplitJoin; }
			set { autoSplitJoin = value; }
		}

		public int MinSegmentLength
		{
			get { return minSegmentLength; }
			set { minSegmentLength = value; }
		}

		public int MinMatchImprovement
		{
			get { return minMatchImprovement; }
			set { minMatchImprovement = value; }
		}

		public int MaxNumberOfSegmentsToJoin
		{
			get { return maxNumberOfSegmentsToJoin; }
			set { maxNumberOfSegmentsToJoin = value; }
		}

		public bool PerformStatistics
		{
			get { return performStatistics; }
			set { performStatistics = value; }
		}

		/// <summary>
		/// May be null, since no initializer or constructor creates this dictionary.
		/// </summary>
		public RentaZo.Common.SerializableDictionary<Guid, PreTransFilter> PreTransResourceFilter
		{
			get { return preTransResourceFilter; }
			set { preTransResourceFilter = value; }
		}

		public bool SegmentsWithMultipleNumbers
		{
			get { return segmentsWithMultipleNumbers; }
			set { segmentsWithMultipleNumbers = value; }
		}

		public bool SegmentsWithNonAlfaExtra
		{
			get { return segmentsWithNonAlfaExtra; }
			set { segmentsWithNonAlfaExtra = value; }
		}

		public bool UnconfirmedRowsWithText
		{
			get { return unconfirmedRowsWithText; }
			set { unconfirmedRowsWithText = value; }
		}

		/// <summary>
		/// Rejects anything but 3000 and 4000 with ArgumentException; its message names these as
		/// the two allowed translation states. XmlSerializer also goes through this setter, so a
		/// stored value outside that pair throws during deserialization.
		/// </summary>
		public ushort NewStatus
		{
			get { return newStatus; }
			set {
				if (value != 3000 && value != 4000)
					throw new ArgumentException("Only ManuallyConfirmed and AssembledFromFragments translation states allowed.");
				newStatus = value;
			}
		}

		public bool LockRows
		{
			get { return lockRows; }
			set { lockRows = value; }
		}

		public bool UseNumbers
		{
			get { return useNumbers; }
			set { useNumbers = value; }
		}

		public bool UseVeldevik
		{
			get { return useVeldevik; }
			set { useVeldevik = value; }
		}

		public bool UseNonTransExactMatching
		{
			get { return useNonTransExactMatching; }
			set { useNonTransExactMatching = value; }
		}

		public int XTranslateScenario
		{
			get { return xTranslateScenario; }
			set { xTranslateScenario = value; }
		}

		public bool WorkWithContextIds
		{
			get { return workWithContextIds; }
			set { workWithContextIds = value; }
		}

		public int PreferedStatusForXTranslation
		{
			get { return preferedStatusForXTranslation; }
			set { preferedStatusForXTranslation = value; }
		}

		public int PreferedStatusAfterXTranslation
		{
			get { return preferedStatusAfterXTranslation; }
			set { preferedStatusAfterXTranslation = value; }
		}

		public bool InsertEmptyXTanslations
		{
			get { return insertEmptyXTanslations; }
			set { insertEmptyXTanslations = value; }
		}

		public bool AutoLockInsertedXTanslations
		{
			get { return autoLockInsertedXTanslations; }
			set { autoLockInsertedXTanslations = value; }
		}

		public bool AddUserShowServerUsers
		{
			get { return addUserShowServerUsers; }
			set { addUserShowServerUsers = value; }
		}

		public bool AddUserFilterByProjectLanguage
		{
			get { return addUserFilterByProjectLanguage; }
			set { addUserFilterByProjectLanguage = value; }
		}

		public bool AddUserFilterByText
		{
			get { return addUserFilterByText; }
			set { addUserFilterByText = value; }
		}

		public string AddUserFilterText
		{
			get { return addUserFilterText; }
			set { addUserFilterText = value; }
		}

		public bool UserRolesShowServerUsers
		{
			get { return userRolesShowServerUsers; }
			set { userRolesShowServerUsers = value; }
		}

		public bool UserRolesFilterByProjectLanguage
		{
			get { return userRolesFilterByProjectLanguage; }
			set { userRolesFilterByProjectLanguage = value; }
		}

		public bool UserRolesFilterByText
		{
			get { return userRolesFilterByText; }
			set { userRolesFilterByText = value; }
		}

		public string UserRolesFilterText
		{
			get { return userRolesFilterText; }
			set { userRolesFilterText = value; }
		}

		public FixCapacityQueue<char> InsertSymbolHistory
		{
			get { return insertSymbolHistory; }
			set { insertSymbolHistory = value; }
		}

		public bool CloseInsertSymbolFormAfterInsert
		{
			get { return closeInsertSymbolFormAfterInsert; }
			set { closeInsertSymbolFormAfterInsert = value; }
		}

		public bool AutoPropagationAllow
		{
			get { return autoPropagationAllow; }
			set { autoPropagationAllow = value; }
		}

		public bool AutoPropagationOnlyForward
		{
			get { return autoPropagationOnlyForward; }
			set { autoPropagationOnlyForward = value; }
		}

		public bool AutoPropagationOverwriteConfirmed
		{
			get { return autoPropagationOverwriteConfirmed; }
			set { autoPropagationOverwriteConfirmed = value; }
		}

		public bool AutoPropagationChangeStatus
		{
			get { return autoPropagationChangeStatus; }
			set { autoPropagationChangeStatus = value; }
		}

		public ushort AutoPropagationChangeRowStatus
		{
			get { return autoPropagationChangeRowStatus; }
			set { autoPropagationChangeRowStatus = value; }
		}

		public bool ShowEntryHistory
		{
			get { return showEntryHistory; }
			set { showEntryHistory = value; }
		}

		public int StatusOfSegmentsToUpdate
		{
			get { return statusOfSegmentsToUpdate; }
			set { statusOfSegmentsToUpdate = value; }
		}

		/// <summary>
		/// Saves on change, unlike most neighbouring settings in this section.
		/// </summary>
		public bool AddMultiTL
		{
			get { return addMultiTL; }
			set
			{
				if (addMultiTL == value)
					return;

				addMultiTL = value;
				saveUserAppData();
			}
		}

		public bool AutoResolveAfterRunQA
		{
			get { return autoResolveAfterRunQA; }
			set { autoResolveAfterRunQA = value; }
		}

		public bool CheckSpellingAsYouType
		{
			get { return checkSpellingAsYouType; }
			set { checkSpellingAsYouType = value; }
		}

		public bool CheckGrammarAsYouType
		{
			get { return checkGrammarAsYouType; }
			set { checkGrammarAsYouType = value; }
		}

		public bool CheckGrammarWithSpelling
		{
			get { return checkGrammarWithSpelling; }
			set { checkGrammarWithSpelling = value; }
		}

		public bool SpellingIgnoreNonTranslatables
		{
			get { return spellingIgnoreNonTranslatables; }
			set
			{
				if (spellingIgnoreNonTranslatables == value)
					return;
				spellingIgnoreNonTranslatables = value;
				saveUserAppData();
			}
		}

		public bool DashboardProjectManagerView
		{
			get { return this.dashboardProjectManagerView; }
			set
			{
				if (this.dashboardProjectManagerView == value)
					return;
				this.dashboardProjectManagerView = value;
				this.saveUserAppData();
			}
		}

		public int OverviewReportCalculationMode {
			get { return overviewReportCalculationMode; }
			set { overviewReportCalculationMode = value; }
		}

		public bool AutoRealignWhenDocsAreAdded
		{
			get { return autoRealignWhenDocsAreAdded; }
			set { autoRealignWhenDocsAreAdded = value; }
		}


		public TranslationDocDataGridViewSettings OPMAllLangDataGridViewSettings
		{
			get { return this.opmAllLangDataGridViewSettings; }
			set { this.opmAllLangDataGridViewSettings = value; }
		}

		public TranslationDocDataGridViewSettings OPMSelectedLangDataGridViewSettings
		{
			get { return this.opmSelectedLangDataGridViewSettings; }
			set { this.opmSelectedLangDataGridViewSettings = value; }
		}

		public TranslationDocDataGridViewSettings OPMSelectedLangDataGridViewPackageSettings
		{
			get { return this.opmSelectedLangDataGridViewPackageSettings; }
			set { this.opmSelectedLangDataGridViewPackageSettings = value; }
		}

		public HierarchicalListViewAppearance OnlinePMDocGridAppearance
		{
			get { return this.onlinePMDocGridAppearance; }
			set { this.onlinePMDocGridAppearance = value; }
		}

		public HierarchicalListViewAppearance OnlinePMDeletedDocGridAppearance
		{
			get { return this.onlinePMDeletedDocGridAppearance; }
			set { this.onlinePMDeletedDocGridAppearance = value; }
		}

		public int SortColumnIndexForCheckoutOnlineProject
		{
			get { return this.sortColumnIndexForCheckoutOnlineProject; }
			set { this.sortColumnIndexForCheckoutOnlineProject = value; }
		}

		public ListSortDirection SortDirectionForCheckoutOnlineProject
		{
			get { return this.sortDirectionForCheckoutOnlineProject; }
			set { this.sortDirectionForCheckoutOnlineProject = value; }
		}
		public bool WarnConfirmingSourceEqualsTargetSegments
		{
			get { return warnConfirmingSourceEqualsTargetSegments; }
			set { warnConfirmingSourceEqualsTargetSegments = value; }
		}

		public bool ConfirmSourceEqTargetIgnoreFormatting
		{
			get { return confirmSourceEqTargetIgnoreFormatting; }
			set { confirmSourceEqTargetIgnoreFormatting = value; }
		}

		public bool ConfirmSourceEqTargetOnlyContentWords
		{
			get { return confirmSourceEqTargetOnlyContentWords; }
			set { confirmSourceEqTargetOnlyContentWords = value; }
		}

		public bool HighlightTargetSegmentIfDiffersFromBestTM
		{
			get { return highlightTargetSegmentIfDiffersFromBestTM; }
			set { highlightTargetSegmentIfDiffersFromBestTM = value; }
		}

		/// <summary>
		/// Just remember how confirm segment form was left. True: expanded
		/// </summary>
		public bool ConfirmTranslationFormExpanded
		{
			get { return this.confirmTranslationFormExpanded; }
			set { this.confirmTranslationFormExpanded = value; }
		}

		public bool SynchroHeavyResourcesWithDocuments
		{
			get { return synchroHeavyResourcesWithDocuments; }
			set { synchroHeavyResourcesWithDocuments = value; }
		}


		public bool AutoOpenDocAfterExport
		{
			get { return autoOpenDocAfterExport; }
			set { autoOpenDocAfterExport = value; }
		}

		public bool AutoOpenBilingualDocAfterExport
		{
			get { return autoOpenBilingualDocAfterExport; }
			set { autoOpenBilingualDocAfterExport = value; }
		}

		public bool ExportInfoLevelComments
		{
			get { return exportInfoLevelComments; }
			set { exportInfoLevelComments = value; }
		}

		public bool ExportWarningLevelComments
		{
			get { return exportWarningLevelComments; }
			set { exportWarningLevelComments = value; }
		}

		public bool ExportErrorLevelComments
		{
			get { return exportErrorLevelComments; }
			set { exportErrorLevelComments = value; }
		}

		public bool ExportOtherLevelComments
		{
			get { return exportOtherLevelComments; }
			set { exportOtherLevelComments = value; }
		}

		public TrackChangesExportType TrackChangesAtExport
		{
			get { return this.trackChangesAtExport; }
			set { this.trackChangesAtExport = value; }
		}

		public ProgressCalculationMode ProgressCalculationMode
		{
			get { return this.progressCalculationMode; }
			set { this.progressCalculationMode = value; }
		}

		public bool UseWeightedCounts
		{
			get { return this.useWeightedCounts; }
			set { this.useWeightedCounts = value; }
		}

		public bool AskForHeavyResourceDocSyncho
		{
			get { return this.askForHeavyResourceDocSyncho; }
			set { this.askForHeavyResourceDocSyncho = value; }
		}

		public bool ShowOnlyProjectUserInOnlineProjectMgmt
		{
			get { return this.showOnlyProjectUserInOnlineProjectMgmt; }
			set { this.showOnlyProjectUserInOnlineProjectMgmt = value; }
		}

		/// <summary>
		/// The element name in the file is the property name. Renaming this property would leave
		/// the stored address unread, and it would land in __forwardCompatibleElements.
		/// </summary>
		public string LastUsedContenctProviderAddress {
			get { return lastUsedContentProviderAddress; }
			set { lastUsedContentProviderAddress = value; }
		}

		/// <summary>
		/// Decrypts on every get with the local-machine DPAPI store; only ciphertext is kept in the
		/// field and in the file. An empty field returns null rather than an empty string.
		/// </summary>
		public string LastUsedContentProviderAuthId
		{
			get
			{
				if (!String.IsNullOrEmpty(lastUsedContentProviderAuthId))
				{
					return DPAPIHelper.Decrypt(lastUsedContentProviderAuthId, DPAPIHelper.Store.LOCAL_MACHINE);
				}

				return null;
			}
			// Encrypts before storing and does not save; the ciphertext reaches the file with the
			// next save.
			set { lastUsedContentProviderAuthId = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.LOCAL_MACHINE); }
		}

		public bool IncludeLockedRowsinQA
		{
			get { return includeLockedRowsinQA; }
			set
			{
				if (includeLockedRowsinQA == value)
					return;

				includeLockedRowsinQA = value;
				saveUserAppData();
			}
		}
        public bool WarnImportMismatchingSourceLanguage
        {
            get { return warnImportMismatchingSourceLanguage; }
            set { warnImportMismatchingSourceLanguage = value; }
        }

        public bool FolderStructureImportImageFiles
		{
			get { return folderStructureImportImageFiles; }
			set { folderStructureImportImageFiles = value; }
		}

		public bool ImportEmbeddedImages
		{
			get { return importEmbeddedImages; }
			set { importEmbeddedImages = value; }
		}

		public bool EditingTimeRecordEnabled
		{
			get { return editingTimeRecordEnabled; }
			set { editingTimeRecordEnabled = value; }
		}

		public int EditingTimeDiscardThreshold
		{
			get { return editingTimeDiscardThreshold; }
			set { editingTimeDiscardThreshold = value; }
		}

		public Guid RecentlyUsedLocalProjectTemplate
		{
			get { return recentlyUsedLocalProjectTemplate; }
			set { recentlyUsedLocalProjectTemplate = value; }
		}

		public string RecentlyUsedSourceLangOfLocalTemplateProjectWizard
		{
			get { return recentlyUsedSourceLangOfLocalTemplateProjectWizard; }
			set { recentlyUsedSourceLangOfLocalTemplateProjectWizard = value; }
		}

		public List<string> RecentlyUsedTargetLangsOfLocalTemplateProjectWizard
		{
			get { return recentlyUsedTargetLangsOfLocalTemplateProjectWizard; }
			set { recentlyUsedTargetLangsOfLocalTemplateProjectWizard = value; }
		}

		public Guid RecentlyUsedOnlineProjectTemplate
		{
			get { return recentlyUsedOnlineProjectTemplate; }
			set { recentlyUsedOnlineProjectTemplate = value; }
		}

		public string RecentlyUsedSourceLangOfOnlineTemplateProjectWizard
		{
			get { return recentlyUsedSourceLangOfOnlineTemplateProjectWizard; }
			set { recentlyUsedSourceLangOfOnlineTemplateProjectWizard = value; }
		}

		public List<string> RecentlyUsedTargetLangsOfOnlineTemplateProjectWizard
		{
			get { return recentlyUsedTargetLangsOfOnlineTemplateProjectWizard; }
			set { recentlyUsedTargetLangsOfOnlineTemplateProjectWizard = value; }
		}

		public bool WcfUseReliableSessionAsDefault
		{
			get { return wcfUseReliableSessionAsDefault; }
			set { wcfUseReliableSessionAsDefault = value; }
		}

		public int? WcfChannelInactivityTimeout
		{
			get { return wcfChannelInactivityTimeout; }
			set { wcfChannelInactivityTimeout = value; }
		}

		public short MinorsToCompare
		{
			get { return minorsToCompare; }
			set { minorsToCompare = value; }
		}

		public short DistanceMeasurement
		{
			get { return distanceMeasurement; }
			set { distanceMeasurement = value; }
		}

		public short WordCountMode
		{
			get { return wordCountMode; }
			set { wordCountMode = value; }
		}

		public DashboardPreferences DashboardPreferences
		{
			get { return this.dashboardPreferences; }
			set { this.dashboardPreferences = value; }
		}

		public ExceptionReportState ExceptionReportMode
		{
			get { return exceptionReportMode; }
			set { exceptionReportMode = value; }
		}

		public string LastUsedProjectArchiveRootFolder
		{
			get { return lastUsedProjectArchiveRootFolder; }
			set { lastUsedProjectArchiveRootFolder = value; }
		}

		/// <summary>
		/// Saves on every assignment, even when the folder is unchanged.
		/// </summary>
		public string LastUsedQAReportFolder
		{
			get { return lastUsedQAReportFolder; }
			set
			{
				lastUsedQAReportFolder = value;
				saveUserAppData();
			}
		}

		public bool QASettingsSeverityTabShowOnlyEnabledChecks
		{
			get { return qASettingsSeverityTabShowOnlyEnabledChecks; }
			set
			{
				qASettingsSeverityTabShowOnlyEnabledChecks = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// Shared by loading and saving, so both address the same file: the roaming ApplicationData
		/// folder, then AppDefines.ClientAppDirName, then Preferences.xml. XmlSerializer does not
		/// write it because it is static.
		/// </summary>
		public static string ConfigPath
		{
			get 
			{ 
				return Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "\\"
					+ AppDefines.ClientAppDirName
					+ "\\"
					+ "Preferences.xml";
			}
		}

		/// <summary>
		/// The serialized element takes this property's name, CorpusCompressionOptionEx, not the
		/// field's name.
		/// </summary>
		public XliffExportCompressOptions CorpusCompressionOptionEx
		{
			get { return this.corpusCompressionOption; }
			set { this.corpusCompressionOption = value; }
		}

		public bool ZenEnabled
		{
			get { return zenEnabled; }
			set { zenEnabled = value; }
		}

		public bool ZenSilent
		{
			get { return zenSilent; }
			set { zenSilent = value; }
		}

		public int ZenBackgroundVolume
		{
			get { return zenBackgroundVolume; }
			set { zenBackgroundVolume = value; }
		}

		public int ZenTypingVolume
		{
			get { return zenTypingVolume; }
			set { zenTypingVolume = value; }
		}

		public bool RibbonShowLinks
		{
			get { return ribbonShowLinks; }
			set { ribbonShowLinks = value; }
		}
		public bool IsRibbonMinimized { get; set; }

		/// <summary>
		/// Constant true and read-only, so it is neither stored in nor read from the file.
		/// </summary>
		public bool UseWcf
		{
			get { return true; }
		}

		public RentaZo.Common.SerializableDictionary<string, Size> ControlSizes
		{
			get { return controlSizes; }
			set { controlSizes = value; }
		}

		public WeightConfig WeightConfig
		{
			get { return weightConfig; }
			set { weightConfig = value; }
		}

		public bool FilteringHighlightAll
		{
			get { return filteringHighlightAll; }
			set
			{
				if (filteringHighlightAll == value)
					return;

				filteringHighlightAll = value;
				saveUserAppData();
			}
		}

		public bool FilteringFilterAll
		{
			get { return filteringFilterAll; }
			set
			{
				if (filteringFilterAll == value)
					return;

				filteringFilterAll = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// The lifted == treats two nulls as equal and null versus any point as different. Clearing
		/// a stored location therefore saves once, and clearing it again saves nothing.
		/// </summary>
		public Point? RegexAssistantLocation
		{
			get { return regexAssistantLocation; }
			set
			{
				if (regexAssistantLocation == value)
					return;

				regexAssistantLocation = value;
				saveUserAppData();
			}
		}

		public Size RegexAssistantSize
		{
			get { return regexAssistantSize; }
			set
			{
				if (regexAssistantSize == value)
					return;

				regexAssistantSize = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// Chooses between design-time defaults, loaded data and fresh defaults. In the designer it
		/// returns a bare public-constructor object without touching the file or the existed flag.
		/// A loaded object is returned as is. Without one, the private constructor builds defaults
		/// and preTransFragmentsDefault is fixed from preTransFragments, which gives False for the
		/// false default. The fresh object is not saved here; the file first appears when a saving
		/// setter runs.
		/// </summary>
		private static UserApplicationData createInstance()
		{
			if (DesignHelper.IsDesigning())
				return new UserApplicationData();
			var data = loadUserAppData();
			// A file that exists but deserializes to null also counts as missing here.
			userApplicationDataFileExistedBeforeCreateInstance = data != null;
			if (data != null) return data;
			// The arguments follow the constructor's parameter order (server, project, find), not
			// the order in which the constants are declared.
			data = new UserApplicationData(serverRecentListLength, projectRecentListLength, findRecentListLength);
			data.preTransFragmentsDefault = data.preTransFragments ? PreTransFragmentsDefaultValue.True : PreTransFragmentsDefaultValue.False;
			return data;
		}

		/// <summary>
		/// Returns null when there is no file or when deserialization gives null; createInstance
		/// treats both like a first start.
		/// </summary>
		private static UserApplicationData loadUserAppData()
		{
			string configPath = ConfigPath;
			// With no file it returns before justBeingInitialised is ever set.
			if (!SafeSaveLoadFileStream.FileExists(configPath))
				return null;
			// Set before deserializing because XmlSerializer calls the public setters, and many of
			// them would otherwise call saveUserAppData with a partly read object.
			justBeingInitialised = true;
			var d = SerializationHelper.DeserializeXMLFallbackToNullOnError<UserApplicationData>(configPath);
			// Elements missing from the file leave these lists null, because the public
			// constructor does not create them. Empty lists are created before MaxItems is set
			// below.
			if (d != null) {
				if (d.findFormRecentFindTexts == null) d.findFormRecentFindTexts = new StringRecentList();
				if (d.findFormRecentReplaceTexts == null) d.findFormRecentReplaceTexts = new StringRecentList();
				if (d.findFormRecentFindTextsRegex == null) d.findFormRecentFindTextsRegex = new StringRecentList();
				if (d.findFormRecentReplaceTextsRegex == null) d.findFormRecentReplaceTextsRegex = new StringRecentList();
				if (d.findTermRecentFindTexts == null) d.findTermRecentFindTexts = new StringRecentList();
				if (d.findTermRecentReplaceTexts == null) d.findTermRecentReplaceTexts = new StringRecentList();
				// Capacities are reapplied from the constants instead of kept from the file, so
				// changing a length constant also applies to lists read from an existing file.
				// recentProjects and recentServers get an empty-list fallback here as well, like
				// the find lists above.
				if (d.recentProjects == null) d.recentProjects = new StringRecentList();
				if (d.recentServers == null) d.recentServers = new StringRecentList();
				d.recentProjects.MaxItems = projectRecentListLength;
				d.recentServers.MaxItems = serverRecentListLength;
				d.findFormRecentFindTexts.MaxItems = findRecentListLength;
				d.findFormRecentReplaceTexts.MaxItems = findRecentListLength;
				d.findFormRecentFindTextsRegex.MaxItems = findRecentListLength;
				d.findFormRecentReplaceTextsRegex.MaxItems = findRecentListLength;
				d.findTermRecentFindTexts.MaxItems = findRecentListLength;
				d.findTermRecentReplaceTexts.MaxItems = findRecentListLength;
			}
			// Cleared before doFixups runs; otherwise its saveUserAppData call would be skipped
			// and the corrected folder would stay unsaved.
			justBeingInitialised = false;

			if (d != null)
				d.doFixups();

			return d;
		}

		/// <summary>
		/// Turns a rooted projectsFolder read from the file into a folder name relative to the
		/// Personal folder. If anything changed, it saves once so the next load finds the corrected
		/// value. A relative or null value is left alone, since Path.IsPathRooted returns false for
		/// both.
		/// </summary>
		private void doFixups()
		{
			bool changed = false;

			// strip rooted path part from projectsFolder, if it can, ...
			string fn = projectsFolder;
			if (Path.IsPathRooted(projectsFolder))
			{
				// ...if it can (projectsFolder is a rooted path).

				string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				string appFolder = RentaZo.Common.Application.InstallationDirectory.Get();

				// Prefix match is case-insensitive. For example,
				// "<ProgramFiles>\Bridarix\rentaZo40\Projects" leaves "\Projects", which the step
				// below trims.
				string programDataOldPath = Path.Combine(localAppData, @"Bridarix\rentaZo40");
				if (projectsFolder.StartsWith(programDataOldPath, StringComparison.InvariantCultureIgnoreCase))
				{
					fn = projectsFolder.Substring(programDataOldPath.Length);
				}
				else if (projectsFolder.StartsWith(appFolder, StringComparison.InvariantCultureIgnoreCase))
				{
					// The same stripping for a path under the installation directory, tried only
					// when the first prefix does not match.
					fn = projectsFolder.Substring(appFolder.Length);
				}
				else
				{
					// Any other rooted path keeps only its last segment: "D:\Work\MyProjects"
					// becomes "MyProjects". ProjectsPath then resolves that name under the
					// Personal folder instead of the original location.
					fn = Path.GetFileName(projectsFolder);
				}

				// A path ending in a separator, or equal to a stripped prefix, leaves an empty
				// name, and the localized default folder name is used instead.
				if (fn == "")
				{
					fn = RentaZoResourceManager.Instance.GetTrickyString("UserApplicationData.DefaultProjectsFolderName");
				}
				if (fn.StartsWith(@"\"))
				{
					fn = fn.Substring(1);
				}
				// The field is written directly, so no property logic or save runs at this point.
				projectsFolder = fn;

				changed = true;
			}

			// Only a rewritten folder is saved, so a file that already holds a relative name is
			// not rewritten on every load.
			if (changed)
				saveUserAppData();
		}

		/// <summary>
		/// Builds the defaults for a fresh install after the field initializers have run. The
		/// recent lists get their capacities here. Both custom paths are set to "", so ProjectsPath
		/// and ArchivedProjectsPath resolve to folders under the Personal folder.
		/// </summary>
		private UserApplicationData(int serverListSize, int projectListSize, int findRecentListLength)
		{
			justBeingInitialised = true;
			recentProjects = new StringRecentList(projectListSize);
			recentServers = new StringRecentList(serverListSize);
			findFormRecentFindTexts = new StringRecentList(findRecentListLength);
			findFormRecentFindTextsRegex = new StringRecentList(findRecentListLength);
			findFormRecentReplaceTexts = new StringRecentList(findRecentListLength);
			findFormRecentReplaceTextsRegex = new StringRecentList(findRecentListLength);
			findTermRecentFindTexts = new StringRecentList(findRecentListLength);
			findTermRecentReplaceTexts = new StringRecentList(findRecentListLength);
			windowState = FormWindowState.Normal;
			windowLocation = new Point(-1, -1);
			windowSize = new Size(-1, -1);
			justBeingInitialised = false;
			// The default folder names come from localized resource strings, so they follow the
			// resources in use when the defaults are created.
			projectsFolder = RentaZoResourceManager.Instance.GetTrickyString("UserApplicationData.DefaultProjectsFolderName");
			projectsCustomPath = "";
			archivedProjectsFolder = RentaZoResourceManager.Instance.GetTrickyString( "UserApplicationData.DefaultArchivedProjectsFolderName" );
			archivedProjectsCustomPath = "";
		}

		public bool SuppressNews
		{
			get { return suppressNews; }
			set
			{
				if (suppressNews == value)
					return;

				suppressNews = value;
				saveUserAppData();
			}
		}

		public DateTime LastViewedNewsDate
		{
			get { return lastViewedNewsDate; }
			set
			{
				if (lastViewedNewsDate == value)
					return;

				lastViewedNewsDate = value;
				saveUserAppData();
			}
		}

		public bool ShowMailBoxPopup
		{
			get { return showMailBoxPopup; }
			set { showMailBoxPopup = value; }
		}

		public bool ShowOneDriveWarningPopup
		{
			get { return showOneDriveWarningPopup; }
			set { showOneDriveWarningPopup = value; }
		}

		/// <summary>
		/// Assigning a new list saves it but keeps whatever MaxItems that list has;
		/// projectRecentListLength is reapplied only on the next load.
		/// </summary>
		public StringRecentList RecentProjects
		{
			get { return recentProjects; }
			set { recentProjects = value; saveUserAppData(); }
		}

		public StringRecentList RecentServers
		{
			get { return recentServers; }
			set { recentServers = value; saveUserAppData(); }
		}

		/// <summary>
		/// Created lazily with the server list length, because neither the public constructor nor
		/// loadUserAppData creates it. Unlike the other recent lists, its capacity is not reapplied
		/// after loading. Creating the list in the getter does not save.
		/// </summary>
		public TemplateRecentList RecentTemplates
		{
			get {
				if (recentTemplates == null)
				{
					recentTemplates = new TemplateRecentList(serverRecentListLength);
				}
				return recentTemplates; 
			}
			set { recentTemplates = value; saveUserAppData(); }
		}

		/// <summary>
		/// A null list is lazily replaced by an empty one. That creation is not saved, while an
		/// assignment through the setter is.
		/// </summary>
		public List<PinnedTemplate> PinnedTemplates
		{
			get
			{
				if (pinnedTemplates == null)
				{
					pinnedTemplates = new List<PinnedTemplate>();
				}
				return pinnedTemplates;
			}
			set { pinnedTemplates = value; saveUserAppData(); }
		}

		/// <summary>
		/// Saves on every assignment, with no unchanged-value check.
		/// </summary>
		public bool PinnedTemplatesInitialized
		{
			get { return pinnedTemplatesInitialized; }
			set { pinnedTemplatesInitialized = value; saveUserAppData(); }
		}

		/// <summary>
		/// The main window state, location and size save only on a real change. For a fresh install
		/// the private constructor starts location and size at (-1, -1).
		/// </summary>
		public FormWindowState WindowState
		{
			get { return windowState; }
			set
			{
				if (windowState == value)
					return;

				windowState = value;
				saveUserAppData();
			}
		}

		public Point WindowLocation
		{
			get { return windowLocation; }
			set
			{
				if (windowLocation == value)
					return;

				windowLocation = value;
				saveUserAppData();
			}
		}

		public Size WindowSize
		{
			get { return windowSize; }
			set
			{
				if (windowSize == value)
					return;

				windowSize = value;
				saveUserAppData();
			}
		}

		public FormWindowState OnlineProjectWindowState
		{
			get { return this.onlineProjectWindowState; }
			set
			{
				if (this.onlineProjectWindowState == value)
					return;

				this.onlineProjectWindowState = value;
				saveUserAppData();
			}
		}

		public Point OnlineProjectWindowLocation
		{
			get { return this.onlineProjectWindowLocation; }
			set
			{
				if (this.onlineProjectWindowLocation == value)
					return;

				this.onlineProjectWindowLocation = value;
				saveUserAppData();
			}
		}

		public Size OnlineProjectWindowSize
		{
			get { return this.onlineProjectWindowSize; }
			set 
			{
				if (this.onlineProjectWindowSize == value)
					return;

				this.onlineProjectWindowSize = value;
				saveUserAppData();
			}
		}

		public bool OpenOnlineProjectAfterCreatingIt
		{
			get { return this.openOnlineProjectAfterCreatingIt; }
			set { this.openOnlineProjectAfterCreatingIt = value; }
		}

		public Point DocumentListCommentEditFormLocation
		{
			get { return this.documentListCommentEditFormLocation; }
			set
			{
				if (this.documentListCommentEditFormLocation == value)
					return;

				this.documentListCommentEditFormLocation = value;
				saveUserAppData();
			}
		}

		public Size DocumentListCommentEditFormSize
		{
			get { return this.documentListCommentEditFormSize; }
			set
			{
				if (this.documentListCommentEditFormSize == value)
					return;

				this.documentListCommentEditFormSize = value;
				saveUserAppData();
			}
		}

		public Point TransGridCommentEditFormLocation
		{
			get { return this.transGridCommentEditFormLocation; }
			set
			{
				if (this.transGridCommentEditFormLocation == value)
					return;

				this.transGridCommentEditFormLocation = value;
				saveUserAppData();
			}
		}

		public Size TransGridCommentEditFormSize
		{
			get { return this.transGridCommentEditFormSize; }
			set
			{
				if (this.transGridCommentEditFormSize == value)
					return;

				this.transGridCommentEditFormSize = value;
				saveUserAppData();
			}
		}

		public Point TaskTrackerFormLocation
		{
			get { return this.taskTrackerFormLocation; }
			set
			{
				if (this.taskTrackerFormLocation == value)
					return;

				this.taskTrackerFormLocation = value;
				saveUserAppData();
			}
		}

		public Size TaskTrackerFormSize
		{
			get { return this.taskTrackerFormSize; }
			set
			{
				if (this.taskTrackerFormSize == value)
					return;

				this.taskTrackerFormSize = value;
				saveUserAppData();
			}
		}

		public int TaskTrackerSecondColumnSize
		{
			get { return this.taskTrackerSecondColumnSize; }
			set
			{
				if (this.taskTrackerSecondColumnSize == value)
					return;

				this.taskTrackerSecondColumnSize = value;
				saveUserAppData();
			}
		}

		public CommentCategory LastUsedCommentCategory
		{
			get { return lastUsedCommentCategory; }
			set
			{
				if (lastUsedCommentCategory == value)
					return;

				lastUsedCommentCategory = value;
				saveUserAppData();
			}
		}

		/// <summary>
		/// Three-state value for preTransFragmentsDefault. Unknown is the field's initial value,
		/// and createInstance picks False or True only for a freshly built object. XmlSerializer
		/// writes enum members by name, so renaming a member would make stored values unreadable.
		/// </summary>
		public enum PreTransFragmentsDefaultValue
		{
			False = 0,
			True = 1,
			Unknown = 2,
		}
	}
}
