/*
 * Holds the per-user preferences of the desktop client as one lazily created, process-wide object
 * that is stored as XML under the user's roaming application data folder. The first read of
 * Instance deserializes that file, or builds a default object when no file exists, and then links
 * the three appearance sub-objects back to saveUserAppData so that their own changes also reach
 * disk. Many property setters store the value and then immediately rewrite the whole file, while
 * others change only memory and are written out by the next save that some other setter or caller
 * triggers. A static flag suppresses saving while an object is being loaded or built, so setters
 * that run during that phase never write a half-filled object to the file.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Win32;

using RentaZo.Common.Activation;
using RentaZo.Common.Data;
using RentaZo.Common.Utils;
using RentaZo.Common.Resources;
using Bridarix.Utils;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Grids;
using LSCOptions = RentaZo.CoreStructures.LSCOptions;

namespace RentaZo.Common.Application
{
    /// <summary>
    /// XmlSerializer writes the public fields and the public properties that have both a getter and
    /// a setter, unless they are marked XmlIgnore, so private fields are stored only through such a
    /// property. Members missing from an older file keep the values from their field initializers,
    /// because deserialization first runs the parameterless constructor and then assigns only the
    /// elements it finds.
    /// </summary>
    public class UserApplicationData
    {
        #region Class members

        /// <summary>
        /// The single shared object; it stays null until the first read of Instance and is not
        /// replaced afterwards by any code here.
        /// </summary>
        private static UserApplicationData instance;
        /// <summary>
        /// Taken only by Instance, so that two threads reading it at the same moment cannot both
        /// load the file and end up holding different objects.
        /// </summary>
        private static object classSyncOnject = new object();

        /// <summary>
        /// Set to true by loadUserAppData only for an object read from an existing file; a freshly
        /// built default object keeps false. XmlIgnore keeps the flag out of the file, so it always
        /// describes the current run.
        /// </summary>
        [XmlIgnoreAttribute]
        public bool loadedFromFile = false;

        /// <summary>
        /// Static rather than per object, so it covers whichever object is currently being loaded
        /// or built; saveUserAppData returns at once while it is true.
        /// </summary>
        [XmlIgnoreAttribute]
        private static bool justBeingInitialised = false;

        #endregion

        #region Singleton constructor

        /// <summary>
        /// Double-checked lookup: the outer test avoids taking the lock once the object exists, and
        /// the inner test stops a second thread, which waited on the lock while the first one
        /// loaded, from loading the file a second time.
        /// </summary>
        public static UserApplicationData Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (classSyncOnject)
                    {
                        if (instance == null) // Get it again once the object has been locked, it could have changed in the meantime...
                            instance = createInstance();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Falls back to the private constructor only when loadUserAppData returns null, which
        /// happens when no preferences file exists or deserialization yields nothing; a read that
        /// throws ends the process inside loadUserAppData instead of reaching this point.
        /// </summary>
        private static UserApplicationData createInstance()
        {
            var result = loadUserAppData();
            if (result == null)
                result = new UserApplicationData(SERVERS_RECENT_LIST_LENGTH, PROJECTS_RECENT_LIST_LENGTH);
            return result;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Caps for the two recent lists, applied both to a new object and after every load, so a
        /// file holding more entries than these counts is trimmed on reading.
        /// </summary>
        private const int PROJECTS_RECENT_LIST_LENGTH = 5;
        private const int SERVERS_RECENT_LIST_LENGTH = 10;

        #endregion

        #region Enums

        /// <summary>
        /// XmlSerializer stores this enum and the two below by member name, not by number, so
        /// renaming a member makes existing preference files that contain the old name fail to
        /// load.
        /// </summary>
        public enum CompressionOptions
        {
            None = 0,
            CompressInSingleFile = 1,
            CompressIndividually = 2,
        }

        public enum MTLookupLevels
        {
            Always = 0,
            OnlyIfNoGoodMatch = 1,
            OnlyIfNoExactMatch = 2,
        }

        public enum ManualTBLookupProviders
        {
            TB = 0,
            ETB = 1,
        }

        #endregion

        #region Fields

        /// <summary>
        /// Both lists are null after deserialization when the file lacks their elements;
        /// loadUserAppData replaces null with empty lists and then sets their caps.
        /// </summary>
        private StringRecentList recentProjects;
        private StringRecentList recentServers;
        private bool manualTBLookupExactMatchesOnly;
        private int manualTBLookupViewSize = 1;
        private ManualTBLookupProviders manualTBLastTab;
        private DataGridViewSettings manageProjectsGridSetting;
        private DataGridViewSettings dashboardProjectsGridSetting;
        private FormWindowState windowState;
        private Point windowLocation;
        private Size windowSize;
        private FormWindowState onlineProjectWindowState;
        private Point onlineProjectWindowLocation;
        /// <summary>
        /// Unlike the main window, the online project window has a concrete default size from its
        /// initializer, which also applies when a loaded file lacks the element.
        /// </summary>
        private Size onlineProjectWindowSize = new Size(1000, 680);

        /// <summary>
        /// Kept within 10 through 90 by the HtmlPreviewSize setter; the initial value 25 already
        /// lies inside that range.
        /// </summary>
        private int htmlPreviewSize = 25;
        private bool htmlPreviewEnabled = true;
        private bool showHighlightsInTranslationGrid = true;

        /// <summary>
        /// In both creation paths its SaveData delegate is pointed at saveUserAppData, which is how
        /// this sub-object, and the two appearance objects further down, persist their own changes
        /// through this object.
        /// </summary>
        public ExtendedAppearanceOptions ExtendedAppearanceOptions = new ExtendedAppearanceOptions();

        /// <summary>
        /// Static members are never written by XmlSerializer, so these defaults live only in code
        /// and changing one affects the defaults of all users at the next build.
        /// </summary>
        [XmlIgnore]
        public static Color DefNormalColor = Color.Black;

        /// <summary>
        /// Stored form of NormalColor: colors are persisted as 32-bit ARGB integers, because the
        /// Color properties are excluded from the XML and convert to and from these integers on
        /// every access.
        /// </summary>
        public int normalColorArgb;

        [XmlIgnore]
        public static Color DefSymbolColor = Color.Purple;

        public int symbolColorArgb;

        [XmlIgnore]
        public static Color DefITagBgColor = Color.FromArgb(150, 160, 195);
        [XmlIgnore]
        public static Color DefSpecialITagBgColor40 = Color.FromArgb(200, 80, 80);
        [XmlIgnore]
        public static Color DefSpecialITagBgColor = Color.FromArgb(226, 251, 254);
        [XmlIgnore]
        public static Color DefITagTextColor = Color.White;

        /// <summary>
        /// Static, so it is not serialized even without an XmlIgnore mark.
        /// </summary>
        public static Color CustomBackColor = Color.FromArgb(204, 204, 153);

        /// <summary>
        /// Initialized from the static defaults above, so a file lacking these elements still
        /// yields the default tag colors instead of zero.
        /// </summary>
        public int iTagBgColor = DefITagBgColor.ToArgb();
        public int specialITagBgColor40 = DefSpecialITagBgColor40.ToArgb();
        public int specialITagBgColor = DefSpecialITagBgColor.ToArgb();
        public int iTagTextColor = DefITagTextColor.ToArgb();

        /// <summary>
        /// The instance font fields below copy these static defaults when the object is
        /// constructed; since only one object is built per run, changing a static default after the
        /// first read of Instance does not affect the settings in use.
        /// </summary>
        [XmlIgnore]
        public static string DefTextFontFamily = "Tahoma";
        [XmlIgnore]
        public static string DefTextFontFamilyChinese = "SimSun";
        [XmlIgnore]
        public static string DefTextFontFamilyJapanese = "MS UI Gothic";
        [XmlIgnore]
        public static string DefTextFontFamilyKorean = "Batang";
        [XmlIgnore]
        public static float DefTextFontSize = 10f;
        [XmlIgnore]
        public static float DefCcjkTextFontSize = 11f;
        [XmlIgnore]
        public static float DefTranslationsResultsFontSize = 9f;
        [XmlIgnore]
        public static float DefCcjkTranslationsResultsFontSize = 10f;
        [XmlIgnore]
        public static float DefComapareFontSize = 9f;
        [XmlIgnore]
        public static float DefCcjkComapareFontSize = 10f;

        /// <summary>
        /// Per-user copies of the font defaults; the Chinese, Japanese and Korean families and the
        /// separate size fields let such text use other faces and sizes than the main text.
        /// </summary>
        private string textFontFamily = DefTextFontFamily;
        private string textFontFamilyChinese = DefTextFontFamilyChinese;
        private string textFontFamilyJapanese = DefTextFontFamilyJapanese;
        private string textFontFamilyKorean = DefTextFontFamilyKorean;
        private float textFontSize = DefTextFontSize;
        private float ccjkTextFontSize = DefCcjkTextFontSize;
        private float translationResultsFontSize = DefTranslationsResultsFontSize;
        private float ccjkTranslationResultsFontSize = DefCcjkTranslationsResultsFontSize;
        private float compareFontSize = DefComapareFontSize;
        private float ccjkCompareFontSize = DefCcjkComapareFontSize;

        public ExtendedAppearanceOptions40 ExtendedAppearanceOptions40 = new ExtendedAppearanceOptions40();
        public ResultsPanelAppearance ResultsPanelAppearance = new ResultsPanelAppearance();

        /// <summary>
        /// Zero means no chat color has been chosen; ChatTextColor then reads as blue.
        /// </summary>
        public int chatTextColorArgb;

        [XmlIgnore]
        public static bool DefShowNonPrintingCharacters = false;
        private bool showNonPrintingCharacters = DefShowNonPrintingCharacters;

        private InlineTagShowState inlineTagShowState = InlineTagShowState.Medium;

        private string rtbFontFamily = "Arial";
        /// <summary>
        /// Never written to the file: the field is private and its only property, RTBFontSize, has
        /// no setter, so every run takes the size from the default control font of the platform.
        /// </summary>
        [XmlIgnoreAttribute]
        private float rtbFontSize = Control.DefaultFont.Size;

        private string translationControlLayerName = "Default";
        private string localizationControlLayerName = "Basic";

        private int addTermDialogState = 0;
        private bool appendSpaceToTerm = false;

        private string defaultConverter = "Microsoft Word Filter";

        /// <summary>
        /// Null means no explicit choice, in which case CurrentUILanguage derives a language from
        /// the installer's registry value each time it is read.
        /// </summary>
        private string currentUILanguage = null;

        private bool closeProgressOnFinish = true;

        private bool findFormMatchCase;
        private bool findFormWholeWords;
        private bool findFormWrapAround = true;
        private bool findFormScopeSelectorShown;
        private bool findFormDontSpoilFormatting;

        private bool concCaseSensitive = false;
        private bool concNumericEquivalence = false;
        private bool concUseQuotes = true;
        private bool concAddJokers = true;
        private int concLenghtSortDirection = 0;
        private int concFollowingSortDirection = 0;
        private int concPrecedingSortDirection = 0;
        private int concPrecedingSortMode = 1;
        private bool concSortByLength = true;
        private bool concSortPrecedingFirst = false;
        /// <summary>
        /// Raised to at least 1 only when loading from file; the ConcLimit setter itself accepts
        /// any value.
        /// </summary>
        private int concLimit = 16;
        private bool concCloseOnInsert = true;

        /// <summary>
        /// Given values only by the private constructor; a loaded file supplies its own, and a file
        /// without these elements leaves both null.
        /// </summary>
        private string projectsFolder;
        private string projectsCustomPath;

        /// <summary>
        /// Filled lazily by DocumentPath and never persisted, because its only property is
        /// XmlIgnore.
        /// </summary>
        private string documentPath;

        /// <summary>
        /// Evaluated when the object is constructed, so the default follows the user's Personal
        /// folder at that moment; a value read from the file replaces it.
        /// </summary>
        private string tmExportFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private string tbExportFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Session-only values: both properties are XmlIgnore, so they start null at every run.
        /// </summary>
        private string alignmentSourcePath;
        private string alignmentTargetPath;

        private bool statsFileResults;
        private bool statsShowCounts;
        private bool statsIncludeWhitespaceInCharCounts;
        private bool statsTargetCounts;
        private bool statsStatusReport = true;
        private bool statsTMAnalysis = true;
        private bool statsHomogeneity;
        private bool statsTMResults;
        private bool statsCountPunctuation;
        private bool statsCountSymbol = true;
        private bool statsCountNumber = true;
        private bool statsCountStandaloneSymbols;
        private bool statsCountStandaloneNumbers;
        private bool statsCountAlphanumeric;
        private bool statsCountDateAsSingle;
        private bool statsCountMeasurementAsSingle;
        private short statsWordOption = 1;

        private bool statIncludeLockedRows;

        private bool preTransEager = true;
        private int preTransAcceptance;
        private bool preTransOnlyUmambiguousMatches;
        private bool preTransMT;
        private bool preTransFragments = true;

        private bool joinThirdSegment;
        private bool autoSplitJoin;

        private int minSegmentLength = 3;
        private int minMatchImprovement = 10;

        /// <summary>
        /// Stays null unless the file contains a history, so callers of InsertSymbolHistory must
        /// handle a null queue.
        /// </summary>
        private FixCapacityQueue<char> insertSymbolHistory;
        private bool closeInsertSymbolFormAfterInsert;

        /// <summary>
        /// Runtime-only reference of any type, never written to the file and null at every start.
        /// </summary>
        [XmlIgnore]
        public object ChatUserController;

        private bool autoPropagationAllow = true;

        private bool autoPropagationOnlyForward = true;
        private bool autoPropagationOverwriteConfirmed = true;
        private bool autoPropagationChangeStatus = true;
        private TranslationState autoPropagationChangeStatusTo = TranslationState.ManuallyConfirmed;

        private bool limitTMHitsEnabled = true;
        private int limitTMHitsLimitNumber = 5;
        private bool showCorpusHitsWithoutTranslation = true;
        private bool limitTBHitsLongestMatchFilterEnabled = true;

        /// <summary>
        /// Read through OrderTBHitsMode, which folds every nonzero value to 1.
        /// </summary>
        private int orderTBHitsMode = 1;

        private bool mtGridLookup = true;
        private MTLookupLevels mtLookupCondition;
        /// <summary>
        /// Has no initializer, so it is null on a new object and when the file lacks it, whereas
        /// tbDisabledPlugins below starts as an empty list.
        /// </summary>
        private List<string> mtDisabledPlugins;

        private List<string> tbDisabledPlugins = new List<string>();

        private bool tbAddinGridLookup;

        private bool pinEditedSegmentToTheMiddle;
        private bool showEntryHistory;
        private bool showHorizontalEditingControl;
        private int horizontalEditingControlHeight = 200;

        private int statusOfSegmentsToUpdate = 1;

        private bool performLSCLookup = true;
        
        /// <summary>
        /// Nested settings objects are serialized as child elements; the initializers ensure a
        /// non-null object even when the file lacks them.
        /// </summary>
        private LSCOptions lscOptions = new LSCOptions();

        private AutoInsertSettings autoInsertSettings = new AutoInsertSettings();

        private bool smartQuotesEnabled = true;
        private bool autoResolveAfterRunQA = true;
        private bool checkSpellingAsYouType = true;

        /// <summary>
        /// Runtime flag only; XmlIgnore keeps it out of the file, so it is false at every start.
        /// </summary>
        [XmlIgnoreAttribute]
        public bool RunUpdateOnExit = false;

        private int overviewReportCalculationMode = 1;

        private bool intelligentTMMigration;
        private bool autoRealignWhenDocsAreAdded = true;

        
        private bool addMultiTL;

        private bool dashboardProjectManagerView;

        private DataGridSettings allLangDGVSettingsForOnlineProjectManagement;
        private DataGridSettings selectedLangDGVSettingsForOnlineProjectManagement;
        private int sortColumnIndexForCheckoutOnlineProject = 2;
        private ListSortDirection sortDirectionForCheckoutOnlineProject = ListSortDirection.Descending;

        private bool warnConfirmingSourceEqualsTargetSegments;
        private bool confirmSourceEqTargetIgnoreFormatting = true;
        private bool confirmSourceEqTargetOnlyContentWords = true;

        private bool confirmTranslationFormExpanded;

        private bool synchroHeavyResourcesWithDocuments;
        private bool askForHeavyResourceDocSyncho = true;

        /// <summary>
        /// Auto-property with no initializer, so it starts as None and is stored by member name in
        /// the file.
        /// </summary>
        public CompressionOptions CorpusCompressionOption { get; set; }

        #endregion

        #region De/serialization

        /// <summary>
        /// Writes the entire object to ConfigPath and then asks GotoNextOptions to save its own
        /// settings. Writing is skipped inside the designer, while an object is still being loaded
        /// or constructed, and while ConfigManager.ConfigItems is null. Each call rewrites the
        /// whole file, so two saving setters called back to back produce two complete writes.
        /// </summary>
        public void saveUserAppData()
        {
            if (DesignHelper.IsDesigning())
                // Do NOT overwrite the dev's configuration files from within the VS IDE
                return;


            // During load, XmlSerializer invokes the public setters, each of which calls this
            // method; without this check every assigned element would rewrite the file while later
            // elements were still unread.
            if (justBeingInitialised == true)
                return;

            if (ConfigManager.ConfigItems == null)
                return;

            string filePath = ConfigPath;
            try
            {
                // If serialization throws, GotoNextOptions is not saved either, because its call
                // follows in the same try block.
                SerializationHelper.SerializeXML(this, filePath);

                GotoNextOptions.Instance.Save();
            }
            catch (Exception e)
            {
                // Failures go to the application's exception handler with a localized message and
                // are not rethrown, so code that assigns a saving property never sees a save
                // error.
                string msg = RentaZoResourceManager.Instance.GetString(
                    "Common.UserApplicationData.saveUserAppData");
                RentazoAppException ma = new RentazoAppException(msg, e);
                ExceptionHandler.Instance.Process(ma);
            }
        }

        /// <summary>
        /// Rebuilt on each read as &lt;roaming
        /// AppData&gt;\&lt;ClientAppDirName&gt;\Preferences.xml, using a fixed backslash separator.
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                    "\\" + AppDefines.ClientAppDirName + "\\Preferences.xml";
            }
        }

        /// <summary>
        /// Returns a bare parameterless-constructor object in the designer, the deserialized object
        /// when the file exists, or null when it does not. Any exception while reading shows an
        /// error box and ends the process with exit code 1, so the caller never receives a partly
        /// read object.
        /// </summary>
        private static UserApplicationData loadUserAppData()
        {
            if (DesignHelper.IsDesigning())
            {
                return new UserApplicationData();
            }

            // Prevents saving the settings while they are being loaded
            justBeingInitialised = true;
            UserApplicationData uData = null;

            try
            {
                string filePath = ConfigPath;
                // A missing file leaves uData null, which makes createInstance build the defaults
                // instead.
                if (SafeSaveLoadFileStream.FileExists(filePath))
                    uData = (UserApplicationData)SerializationHelper.DeserializeXML(typeof(UserApplicationData), filePath);

                if (uData != null)
                {
                    uData.loadedFromFile = true;
                    
                    // Delegates are not part of the XML, so the links from the appearance
                    // sub-objects back to saving must be restored after every load.
                    uData.ExtendedAppearanceOptions.SaveData = new ExtendedAppearanceOptions.SaveDataDelegate(uData.saveUserAppData);
                    uData.ExtendedAppearanceOptions40.SaveData = new ExtendedAppearanceOptions40.SaveDataDelegate(uData.saveUserAppData);
                    uData.ResultsPanelAppearance.SaveData = new ResultsPanelAppearance.SaveDataDelegate(uData.saveUserAppData);

                    // Cut the excess number of recent projects and servers; a file without
                    // these elements leaves them null, so they start empty then.
                    if (uData.recentProjects == null) uData.recentProjects = new StringRecentList();
                    if (uData.recentServers == null) uData.recentServers = new StringRecentList();
                    uData.recentProjects.MaxItems = PROJECTS_RECENT_LIST_LENGTH;
                    uData.recentServers.MaxItems = SERVERS_RECENT_LIST_LENGTH;

                    // A stored concLimit of 0 or -3 becomes 1 here; any value of 1 or more is kept
                    // as it is.
                    if (uData.concLimit < 1) uData.concLimit = 1;
                }

            }
            catch (Exception)
            {
                const string msg = "Failed to load Preferences.xml from your user's application data folder.\r\n" +
                              "Please make sure the file is not open in another application.";

                MessageBox.Show(msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Exiting skips the reset of justBeingInitialised below, which has no effect
                // because the process ends.
                Environment.Exit(1);
            }

            // Cleared only on the success path, which re-enables saving for the object about to be
            // returned.
            justBeingInitialised = false;

            return uData;
        }

        #endregion

        #region Constructor

        // This constructor is used by xml deserialisation
        public UserApplicationData() { }

        /// <summary>
        /// Builds the settings used when no preferences file exists. The property setters used here
        /// call saveUserAppData, which returns early because the flag is set, so building defaults
        /// never writes the file; the file is first written by the next saving setter.
        /// </summary>
        private UserApplicationData(int serverListSize, int projectListSize)
        {
            justBeingInitialised = true;

            recentProjects = new StringRecentList(projectListSize);
            recentServers = new StringRecentList(serverListSize);
            // Fixed starting placement used only on this path; a loaded file always supplies its
            // own values instead.
            windowState = FormWindowState.Normal;
            windowLocation = new Point(-1, -1);
            windowSize = new Size(-1, -1);
            ExtendedAppearanceOptions = new ExtendedAppearanceOptions();
            ExtendedAppearanceOptions.SaveData = new ExtendedAppearanceOptions.SaveDataDelegate(saveUserAppData);
            ExtendedAppearanceOptions40 = new ExtendedAppearanceOptions40();
            ExtendedAppearanceOptions40.SaveData = new ExtendedAppearanceOptions40.SaveDataDelegate(saveUserAppData);
            ResultsPanelAppearance = new ResultsPanelAppearance();
            ResultsPanelAppearance.SaveData = new ResultsPanelAppearance.SaveDataDelegate(saveUserAppData);
            // These go through the properties, which store ARGB integers in the backing fields;
            // without the flag set above each assignment would trigger a write.
            NormalColor = DefNormalColor;
            SymbolColor = DefSymbolColor;
            ChatTextColor = Color.Blue;
            textFontFamily = "Tahoma";
            textFontSize = 10f;

            justBeingInitialised = false;

            // Direct field writes never save, so placing these after the flag is cleared makes no
            // difference.
            projectsFolder = "My RentaZo Projects";
            projectsCustomPath = "";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigning a new list saves at once, but adding items to the returned list changes
        /// nothing on disk until some later save occurs.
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

        public bool ManualTBLookupExactMatchesOnly
        {
            get { return manualTBLookupExactMatchesOnly; }
            set { manualTBLookupExactMatchesOnly = value; saveUserAppData(); }
        }

        public int ManualTBLookupViewSize
        {
            get { return manualTBLookupViewSize; }
            set { manualTBLookupViewSize = value; saveUserAppData(); }
        }

        /// <summary>
        /// Unlike its neighbours this setter does not save; the value reaches the file only with
        /// the next save triggered elsewhere.
        /// </summary>
        public ManualTBLookupProviders ManualTBLastTab
        {
            get { return manualTBLastTab; }
            set { manualTBLastTab = value; }
        }

        public DataGridViewSettings ManageProjectsGridSetting
        {
            get { return manageProjectsGridSetting; }
            set { manageProjectsGridSetting = value; saveUserAppData(); }
        }

        public DataGridViewSettings DashboardProjectsGridSetting
        {
            get { return dashboardProjectsGridSetting; }
            set { dashboardProjectsGridSetting = value; saveUserAppData(); }
        }

        public FormWindowState WindowState
        {
            get { return windowState; }
            set { windowState = value; saveUserAppData(); }
        }

        public Point WindowLocation
        {
            get { return windowLocation; }
            set { windowLocation = value; saveUserAppData(); }
        }

        public Size WindowSize
        {
            get { return windowSize; }
            set { windowSize = value; saveUserAppData(); }
        }

        public FormWindowState OnlineProjectWindowState
        {
            get { return onlineProjectWindowState; }
            set { onlineProjectWindowState = value; saveUserAppData(); }
        }

        public Point OnlineProjectWindowLocation
        {
            get { return onlineProjectWindowLocation; }
            set { onlineProjectWindowLocation = value; saveUserAppData(); }
        }

        public Size OnlineProjectWindowSize
        {
            get { return onlineProjectWindowSize; }
            set { onlineProjectWindowSize = value; saveUserAppData(); }
        }

        /// <summary>
        /// Clamps before saving: 5 becomes 10, 95 becomes 90 and 25 is kept. The lower bound comes
        /// from SERVERS_RECENT_LIST_LENGTH, so changing that constant moves it too.
        /// </summary>
        public int HtmlPreviewSize
        {
            get { return htmlPreviewSize; }
            set
            {
                if (value > 90)
                    value = 90;
                if (value < SERVERS_RECENT_LIST_LENGTH)
                    value = SERVERS_RECENT_LIST_LENGTH;
                htmlPreviewSize = value; saveUserAppData();
            }
        }

        public bool HtmlPreviewEnabled
        {
            get { return htmlPreviewEnabled; }
            set { htmlPreviewEnabled = value; saveUserAppData(); }
        }

        public bool ShowHighlightsInTranslationGrid
        {
            get { return showHighlightsInTranslationGrid; }
            set { showHighlightsInTranslationGrid = value; saveUserAppData(); }
        }

        /// <summary>
        /// Each read builds a new Color from the stored integer, so comparing the result with a
        /// named color such as Color.Black using == is false even when the ARGB values match,
        /// because Color equality also compares the name state; compare ToArgb values instead.
        /// </summary>
        [XmlIgnore]
        public Color NormalColor
        {
            get { return Color.FromArgb(normalColorArgb); }
            set { normalColorArgb = value.ToArgb(); saveUserAppData(); }
        }

        [XmlIgnore]
        public Color SymbolColor
        {
            get { return Color.FromArgb(symbolColorArgb); }
            set { symbolColorArgb = value.ToArgb(); saveUserAppData(); }
        }

        [XmlIgnore]
        public Color ITagBgColor
        {
            get { return Color.FromArgb(iTagBgColor); }
            set { iTagBgColor = value.ToArgb(); saveUserAppData(); }
        }

        [XmlIgnore]
        public Color SpecialITagBgColor40
        {
            get { return Color.FromArgb(specialITagBgColor40); }
            set { specialITagBgColor40 = value.ToArgb(); saveUserAppData(); }
        }

        [XmlIgnore]
        public Color SpecialITagBgColor
        {
            get { return Color.FromArgb(specialITagBgColor); }
            set { specialITagBgColor = value.ToArgb(); saveUserAppData(); }
        }

        [XmlIgnore]
        public Color ITagTextColor
        {
            get { return Color.FromArgb(iTagTextColor); }
            set { iTagTextColor = value.ToArgb(); saveUserAppData(); }
        }

        // The user's name and full name (120's user information page edits them).
        private string userName = string.Empty;
        private string fullName = string.Empty;

        public string UserName
        {
            get { return userName; }
            set { userName = value; saveUserAppData(); }
        }

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; saveUserAppData(); }
        }

        public string TextFontFamily
        {
            get { return textFontFamily; }
            set { textFontFamily = value; saveUserAppData(); }
        }

        public string TextFontFamilyChinese
        {
            get { return textFontFamilyChinese; }
            set { textFontFamilyChinese = value; saveUserAppData(); }
        }

        public string TextFontFamilyJapanese
        {
            get { return textFontFamilyJapanese; }
            set { textFontFamilyJapanese = value; saveUserAppData(); }
        }

        public string TextFontFamilyKorean
        {
            get { return textFontFamilyKorean; }
            set { textFontFamilyKorean = value; saveUserAppData(); }
        }

        public float TextFontSize
        {
            get { return textFontSize; }
            set { textFontSize = value; saveUserAppData(); }
        }

        public float CcjkTextFontSize
        {
            get { return ccjkTextFontSize; }
            set { ccjkTextFontSize = value; saveUserAppData(); }
        }

        public float TranslationResultsFontSize
        {
            get { return translationResultsFontSize; }
            set { translationResultsFontSize = value; saveUserAppData(); }
        }

        public float CcjkTranslationResultsFontSize
        {
            get { return ccjkTranslationResultsFontSize; }
            set { ccjkTranslationResultsFontSize = value; saveUserAppData(); }
        }

        public float CompareFontSize
        {
            get { return compareFontSize; }
            set { compareFontSize = value; saveUserAppData(); }
        }

        public float CcjkCompareFontSize
        {
            get { return ccjkCompareFontSize; }
            set { ccjkCompareFontSize = value; saveUserAppData(); }
        }

        [XmlIgnore]
        public Color ChatTextColor
        {
            // Zero is treated as unset and read as blue; any other stored ARGB value is converted
            // back. Setting a color whose ARGB value is 0, fully transparent black, therefore
            // reads back as blue.
            get
            {
                if (chatTextColorArgb == 0)
                    return Color.Blue;
                else
                    return Color.FromArgb(chatTextColorArgb);
            }
            set { chatTextColorArgb = value.ToArgb(); saveUserAppData(); }
        }

        /// <summary>
        /// Saves only when the value actually changes, so assigning the same value again costs no
        /// file write.
        /// </summary>
        public bool ShowNonPrintingCharacters
        {
            get { return showNonPrintingCharacters; }
            set
            {
                bool oldValue = showNonPrintingCharacters;
                showNonPrintingCharacters = value;
                if (oldValue != value)
                    this.saveUserAppData();
            }
        }

        public InlineTagShowState InlineTagShowState
        {
            get { return inlineTagShowState; }
            set
            {
                inlineTagShowState = value;
                saveUserAppData();
            }
        }

        public string RTBFontFamily
        {
            get { return rtbFontFamily; }
            set { rtbFontFamily = value; saveUserAppData(); }
        }

        /// <summary>
        /// Has no setter, so XmlSerializer skips it and the size is never persisted.
        /// </summary>
        public float RTBFontSize
        {
            get { return rtbFontSize; }
        }

        /// <summary>
        /// Neither this setter nor the one below saves.
        /// </summary>
        public string TranslationControlLayerName
        {
            get { return translationControlLayerName; }
            set { translationControlLayerName = value; }
        }

        public string LocalizationControlLayerName
        {
            get { return localizationControlLayerName; }
            set { localizationControlLayerName = value; }
        }

        public int AddTermDialogState
        {
            get { return addTermDialogState; }
            set { addTermDialogState = value; saveUserAppData(); }
        }

        public bool AppendSpaceToTerm
        {
            get { return appendSpaceToTerm; }
            set { appendSpaceToTerm = value; saveUserAppData(); }
        }

        public string DefaultConverter
        {
            get { return defaultConverter; }
            set { defaultConverter = value; saveUserAppData(); }
        }

        /// <summary>
        /// Reads a string value from a fixed subkey under HKEY_LOCAL_MACHINE, opened read-only.
        /// Returns null when the subkey is absent, and an empty string when the value is missing,
        /// is not a string, or reading throws; the key is closed in the finally block on every
        /// path. CurrentUILanguage maps both null and empty to "en".
        /// </summary>
        private string getInstallLanguageRegistry()
        {
            RegistryKey reg = null;
            string regResult = null;
            try
            {
                reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bridarix", false);
                if (reg == null)
                    return null;

                regResult = reg.GetValue("RentaZoInstallLanguage") as string;
            }
            catch { }
            finally
            {
                if (reg != null)
                    reg.Close();
            }

            // A swallowed exception also leaves regResult null, so that case becomes an empty
            // string here too.
            if (regResult == null)
                regResult = "";

            return regResult;
        }

        /// <summary>
        /// Keeps "ja" only when no serial is stored or the activation code for JPN_ID equals 1;
        /// otherwise "ja" falls back to "en". Every other input, including null, is returned
        /// unchanged. Example: with a stored serial whose code for JPN_ID is 0, "ja" yields "en".
        /// </summary>
        private string verifyJapanese(string lang)
        {
            const int JPN_ID = 200;

            if (lang == null)
                return lang;

            if (!lang.Equals("ja"))
                return lang;

            if (!ActivationHandler.IsSerialStored())
                return "ja";

            if (ActivationHandler.GetAuthCode(JPN_ID) == 1)
                return "ja";

            return "en";
        }

        /// <summary>
        /// With no stored choice, maps the installer values english, german, hungarian and japanese
        /// to en, de, hu and ja, and anything else, including a missing value, to en; that result
        /// is not cached, so the registry is read on every get. A stored value is first checked by
        /// constructing a CultureInfo: "fr-FR" passes through, a name the runtime rejects makes the
        /// getter return null, and "ja" goes through verifyJapanese.
        /// </summary>
        public string CurrentUILanguage
        {
            get
            {
                if (currentUILanguage == null)
                {
                    string installLang = getInstallLanguageRegistry();

                    if (installLang == "english")
                        return "en";
                    if (installLang == "german")
                        return "de";
                    if (installLang == "hungarian")
                        return "hu";
                    if (installLang == "japanese")
                        return verifyJapanese("ja");

                    return "en";
                }
                else
                {
                    try
                    {
                        // The created object is discarded; the constructor call serves only to
                        // throw ArgumentException, or a subclass of it, for culture names it does
                        // not recognise.
                        new System.Globalization.CultureInfo(currentUILanguage);
                        return verifyJapanese(currentUILanguage);
                    }
                    catch (ArgumentException)
                    {
                        return null;
                    }
                }
            }

            // Storing null returns the getter to the registry-based choice on the next read.
            set
            {
                currentUILanguage = value;
                saveUserAppData();
            }
        }

        public bool FindFormMatchCase
        {
            get { return findFormMatchCase; }
            set { findFormMatchCase = value; saveUserAppData(); }
        }

        public bool CloseProgressOnFinish
        {
            get { return closeProgressOnFinish; }
            set { closeProgressOnFinish = value; saveUserAppData(); }
        }

        public bool FindFormWrapAround
        {
            get { return findFormWrapAround; }
            set { findFormWrapAround = value; saveUserAppData(); }
        }

        public bool FindFormWholeWords
        {
            get { return findFormWholeWords; }
            set { findFormWholeWords = value; saveUserAppData(); }
        }

        public bool FindFormScopeSelectorShown
        {
            get { return findFormScopeSelectorShown; }
            set { findFormScopeSelectorShown = value; saveUserAppData(); }
        }

        public bool FindFormDontSpoilFormatting
        {
            get { return findFormDontSpoilFormatting; }
            set { findFormDontSpoilFormatting = value; saveUserAppData(); }
        }

        public bool ConcCaseSensitive
        {
            get { return concCaseSensitive; }
            set { concCaseSensitive = value; saveUserAppData(); }
        }

        public bool ConcNumericEquivalence
        {
            get { return concNumericEquivalence; }
            set { concNumericEquivalence = value; saveUserAppData(); }
        }

        public bool ConcUseQuotes
        {
            get { return concUseQuotes; }
            set { concUseQuotes = value; saveUserAppData(); }
        }

        public bool ConcAddJokers
        {
            get { return concAddJokers; }
            set { concAddJokers = value; saveUserAppData(); }
        }

        public int ConcLenghtSortDirection
        {
            get { return concLenghtSortDirection; }
            set { concLenghtSortDirection = value; saveUserAppData(); }
        }

        public int ConcFollowingSortDirection
        {
            get { return concFollowingSortDirection; }
            set { concFollowingSortDirection = value; saveUserAppData(); }
        }

        public int ConcPrecedingSortDirection
        {
            get { return concPrecedingSortDirection; }
            set { concPrecedingSortDirection = value; saveUserAppData(); }
        }

        public int ConcPrecedingSortMode
        {
            get { return concPrecedingSortMode; }
            set { concPrecedingSortMode = value; saveUserAppData(); }
        }

        public bool ConcSortPrecedingFirst
        {
            get { return concSortPrecedingFirst; }
            set { concSortPrecedingFirst = value; saveUserAppData(); }
        }

        public bool ConcSortByLength
        {
            get { return concSortByLength; }
            set { concSortByLength = value; saveUserAppData(); }
        }

        /// <summary>
        /// No range check here; only loading raises values below 1.
        /// </summary>
        public int ConcLimit
        {
            get { return concLimit; }
            set { concLimit = value; saveUserAppData(); }
        }

        public bool ConcCloseOnInsert
        {
            get { return concCloseOnInsert; }
            set { concCloseOnInsert = value; saveUserAppData(); }
        }

        /// <summary>
        /// Neither this setter nor the one below saves.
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

        public string ProjectsPath
        {
            get
            {
                // An exact empty string selects the Personal folder plus projectsFolder, for
                // example <Personal>\My RentaZo Projects. Any other value, including null, is
                // returned as the path.
                if (projectsCustomPath == "")
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        projectsFolder);
                else
                    return projectsCustomPath;
            }
        }

        /// <summary>
        /// Lazily filled with the Personal folder on first read and cached in the field, so a later
        /// change of that folder during the run does not affect it; XmlIgnore keeps it out of the
        /// file.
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
            get { return tmExportFilePath; }
            set { tmExportFilePath = value; }
        }

        public string TBExportFilePath
        {
            get { return tbExportFilePath; }
            set { tbExportFilePath = value; }
        }

        /// <summary>
        /// Session only, like AlignmentTargetPath below: both are XmlIgnore.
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
        /// From here to the end of the class the setters change memory only, with five exceptions
        /// that save at once: HorizontalEditingControlHeight, ShowHorizontalEditingControl,
        /// AddMultiTL, SmartQuotesEnabled and DashboardProjectManagerView.
        /// </summary>
        public bool StatsFileResults
        {
            get { return statsFileResults; }
            set { statsFileResults = value; }
        }

        public bool StatsShowCounts
        {
            get { return statsShowCounts; }
            set { statsShowCounts = value; }
        }

        public bool StatsIncludeWhitespaceInCharCounts
        {
            get { return statsIncludeWhitespaceInCharCounts; }
            set { statsIncludeWhitespaceInCharCounts = value; }
        }

        public bool StatsTargetCounts
        {
            get { return statsTargetCounts; }
            set { statsTargetCounts = value; }
        }

        public bool StatsStatusReport
        {
            get { return statsStatusReport; }
            set { statsStatusReport = value; }
        }

        public bool StatsTMAnalysis
        {
            get { return statsTMAnalysis; }
            set { statsTMAnalysis = value; }
        }

        public bool StatsHomogeneity
        {
            get { return statsHomogeneity; }
            set { statsHomogeneity = value; }
        }

        public bool StatsTMResults
        {
            get { return statsTMResults; }
            set { statsTMResults = value; }
        }

        public bool StatsCountPunctuation
        {
            get { return statsCountPunctuation; }
            set { statsCountPunctuation = value; }
        }

        public bool StatsCountSymbol
        {
            get { return statsCountSymbol; }
            set { statsCountSymbol = value; }
        }

        public bool StatsCountNumber
        {
            get { return statsCountNumber; }
            set { statsCountNumber = value; }
        }

        public bool StatsCountStandaloneSymbols
        {
            get { return statsCountStandaloneSymbols; }
            set { statsCountStandaloneSymbols = value; }
        }

        public bool StatsCountStandaloneNumbers
        {
            get { return statsCountStandaloneNumbers; }
            set { statsCountStandaloneNumbers = value; }
        }

        public bool StatsCountAlphanumeric
        {
            get { return statsCountAlphanumeric; }
            set { statsCountAlphanumeric = value; }
        }

        public bool StatsCountDateAsSingle
        {
            get { return statsCountDateAsSingle; }
            set { statsCountDateAsSingle = value; }
        }

        public bool StatsCountMeasurementAsSingle
        {
            get { return statsCountMeasurementAsSingle; }
            set { statsCountMeasurementAsSingle = value; }
        }

        /// <summary>
        /// Stored as a short with a default of 1; the setter does no range check.
        /// </summary>
        public short StatsWordOption
        {
            get { return statsWordOption; }
            set { statsWordOption = value; }
        }
        public bool StatIncludeLockedRows
        {
            get { return statIncludeLockedRows; }
            set { statIncludeLockedRows = value; }
        }

        public bool PreTransEager
        {
            get { return preTransEager; }
            set { preTransEager = value; }
        }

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

        /// <summary>
        /// Null unless the file provided a history, as set up by the field.
        /// </summary>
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

        public TranslationState AutoPropagationChangeStatusTo
        {
            get { return autoPropagationChangeStatusTo; }
            set { autoPropagationChangeStatusTo = value; }
        }

        public bool LimitTMHitsEnabled
        {
            get { return limitTMHitsEnabled; }
            set { limitTMHitsEnabled = value; }
        }

        public int LimitTMHitsLimitNumber
        {
            get { return limitTMHitsLimitNumber; }
            set { limitTMHitsLimitNumber = value; }
        }

        public bool ShowCorpusHitsWithoutTranslation
        {
            get { return showCorpusHitsWithoutTranslation; }
            set { showCorpusHitsWithoutTranslation = value; }
        }

        public bool LimitTBHitsLongestMatchFilterEnabled
        {
            get { return limitTBHitsLongestMatchFilterEnabled; }
            set { limitTBHitsLongestMatchFilterEnabled = value; }
        }

        /// <summary>
        /// Reads fold any nonzero stored value to 1, so 2 or -1 both read as 1, while the setter
        /// keeps the raw value and the file may therefore hold a value other than 0 or 1.
        /// </summary>
        public int OrderTBHitsMode
        {
            get
            {
                return (orderTBHitsMode == 0) ? 0 : 1;
            }
            set { orderTBHitsMode = value; }
        }

        public bool MTGridLookup
        {
            get { return mtGridLookup; }
            set { mtGridLookup = value; }
        }

        public MTLookupLevels MTLookupCondition
        {
            get { return mtLookupCondition; }
            set { mtLookupCondition = value; }
        }

        /// <summary>
        /// May return null, because the backing list has no initializer.
        /// </summary>
        public List<string> MTDisabledPlugins
        {
            get { return mtDisabledPlugins; }
            set { mtDisabledPlugins = value; }
        }

        public bool TBAddinGridLookup
        {
            get { return tbAddinGridLookup; }
            set { tbAddinGridLookup = value; }
        }

        public List<string> TBDisabledPlugins
        {
            get { return tbDisabledPlugins; }
            set { tbDisabledPlugins = value; }
        }

        public bool PinEditedSegmentToTheMiddle
        {
            get { return pinEditedSegmentToTheMiddle; }
            set { pinEditedSegmentToTheMiddle = value; }
        }

        public bool ShowEntryHistory
        {
            get { return showEntryHistory; }
            set { showEntryHistory = value; }
        }

        public int HorizontalEditingControlHeight
        {
            get { return horizontalEditingControlHeight; }
            set { horizontalEditingControlHeight = value; saveUserAppData(); }
        }

        public bool ShowHorizontalEditingControl
        {
            get { return showHorizontalEditingControl; }
            set { showHorizontalEditingControl = value; saveUserAppData(); }
        }

        public int StatusOfSegmentsToUpdate
        {
            get { return statusOfSegmentsToUpdate; }
            set { statusOfSegmentsToUpdate = value; }
        }

        public bool IntelligentTMMigration
        {
            get { return intelligentTMMigration; }
            set { intelligentTMMigration = value; }
        }

        public bool PerformLSCLookup
        {
            get { return performLSCLookup; }
            set { performLSCLookup = value; }
        }

        /// <summary>
        /// Replacing the nested options object does not save; its contents are written with the
        /// next save triggered elsewhere.
        /// </summary>
        public LSCOptions LSCOptions
        {
            get { return lscOptions; }
            set { lscOptions = value; }
        }

        public AutoInsertSettings AutoInsertSettings
        {
            get { return autoInsertSettings; }
            set { autoInsertSettings = value; }
        }

        public bool AddMultiTL
        {
            get { return addMultiTL; }
            set { addMultiTL = value; saveUserAppData(); }
        }

        public bool SmartQuotesEnabled
        {
            get { return smartQuotesEnabled; }
            set { smartQuotesEnabled = value; saveUserAppData(); }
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

        public bool DashboardProjectManagerView
        {
            get { return dashboardProjectManagerView; }
            set { dashboardProjectManagerView = value; saveUserAppData(); }
        }

        public int OverviewReportCalculationMode
        {
            get { return overviewReportCalculationMode; }
            set { overviewReportCalculationMode = value; }
        }

        public bool AutoRealignWhenDocsAreAdded
        {
            get { return autoRealignWhenDocsAreAdded; }
            set { autoRealignWhenDocsAreAdded = value; }
        }

        /// <summary>
        /// Both grid settings stay null unless the file supplies them; neither setter saves.
        /// </summary>
        public DataGridSettings AllLangDGVSettingsForOnlineProjectManagement
        {
            get { return allLangDGVSettingsForOnlineProjectManagement; }
            set { allLangDGVSettingsForOnlineProjectManagement = value; }
        }

        public DataGridSettings SelectedLangDGVSettingsForOnlineProjectManagement
        {
            get { return selectedLangDGVSettingsForOnlineProjectManagement; }
            set { selectedLangDGVSettingsForOnlineProjectManagement = value; }
        }

        public int SortColumnIndexForCheckoutOnlineProject
        {
            get { return sortColumnIndexForCheckoutOnlineProject; }
            set { sortColumnIndexForCheckoutOnlineProject = value; }
        }

        public ListSortDirection SortDirectionForCheckoutOnlineProject
        {
            get { return sortDirectionForCheckoutOnlineProject; }
            set { sortDirectionForCheckoutOnlineProject = value; }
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

        public bool ConfirmTranslationFormExpanded
        {
            get { return confirmTranslationFormExpanded; }
            set { confirmTranslationFormExpanded = value; }
        }

        public bool SynchroHeavyResourcesWithDocuments
        {
            get { return synchroHeavyResourcesWithDocuments; }
            set { synchroHeavyResourcesWithDocuments = value; }
        }

        public bool AskForHeavyResourceDocSyncho
        {
            get { return askForHeavyResourceDocSyncho; }
            set { askForHeavyResourceDocSyncho = value; }
        }

        #endregion
    }
}
