/*
 * Declares the state of the application's main ribbon window: Win32 imports from user32 and
 * kernel32, two integer constants, private fields for threads, counters, flags and remembered
 * window states, and the DevExpress ribbon, backstage and gallery controls the window is built
 * from. No method body appears here, so each field starts at its language default until the
 * class's methods assign it: null for references, 0 for the ints, false for the bools,
 * FormWindowState.Normal for the two enum fields, and a token that can never be canceled for the
 * CancellationToken. The imports are static and keep no state; only ShowWindowAsync and
 * GetWindowRect are public, so code outside the class can call those two directly.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Project;
using RentaZo.Utils.Gui.CommonControls;
using ToolTipController = DevExpress.Utils.ToolTipController;

namespace RentaZo
{
	public partial class MainWindow : RibbonCommandForm, IMessageFilter, IWindowManagerForPreviewDispatcher
	{
		/// <summary>
		/// ImageList stores its images at the list's ImageSize, so a picture added at another size
		/// is scaled to that size, not kept as drawn.
		/// </summary>
		private ImageList imageList1;

		/// <summary>
		/// Disposing an IContainer disposes the components sited in it; the field is null until
		/// assigned, so disposal code has to check it before use.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Being const, this value is copied into each use at compile time; unlike an id from
		/// RegisterWindowMessage, it needs no run-time call and is the same in every process built
		/// from this code.
		/// </summary>
		private const int WM_APP_PARAM = 1093;

		/// <summary>
		/// Sets the show state of hWnd without waiting for the owning thread to carry it out, so it
		/// can target a window of another thread or process without blocking on one that is not
		/// responding; swCommand takes the Win32 SW_ values, and a nonzero result means the
		/// operation was started. SecuritySafeCritical lets security-transparent code call this
		/// native method under the .NET Framework security model.
		/// </summary>
		[DllImport("User32.dll")]
		[SecuritySafeCritical]
		public static extern int ShowWindowAsync(IntPtr hWnd, int swCommand);

		/// <summary>
		/// Fills rectangle with the outer bounds of hwnd in screen coordinates, borders and title
		/// bar included. Rect is passed by ref so the native call writes into the caller's
		/// variable, which means its field layout has to match the native four-int RECT; false
		/// means the handle was not valid or the call failed.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hwnd, ref Rect rectangle);

		/// <summary>
		/// Queues msg on the target window's thread and returns without waiting for it to be
		/// handled, so no result comes back from the receiver; a nonzero return means the message
		/// was queued. wParam and lParam are declared as int here, so only 32-bit values can be
		/// passed through them.
		/// </summary>
		[DllImport("user32", EntryPoint = "PostMessage")]
		private static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		/// <summary>
		/// Returns a message id in the range 0xC000 to 0xFFFF that is identical in every process
		/// registering the same string during the session, or 0 on failure. Processes that agree on
		/// the string can therefore exchange that id through PostMessage, but each process has to
		/// call this first to learn the number.
		/// </summary>
		[DllImport("user32", EntryPoint = "RegisterWindowMessage")]
		private static extern int RegisterWindowMessage(string message);

		/// <summary>
		/// 65535 is the Win32 HWND_BROADCAST handle: a message posted to it goes to every top-level
		/// window, including those of other processes. A message sent this way should be a
		/// registered one, so unrelated windows do not mistake it for one of their own.
		/// </summary>
		private const int HWND_BROADCAST = 65535;

		/// <summary>
		/// Marks the process as system DPI aware, so Windows stops bitmap-scaling its windows; it
		/// must run before any window is created, since windows created earlier keep the scaling
		/// they started with.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool SetProcessDPIAware();

		/// <summary>
		/// Creates a new console for the process; it returns false if the process already has one,
		/// because a process can be attached to at most one console at a time.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern bool AllocConsole();

		/// <summary>
		/// Attaches to the console of process pid; passing -1 selects the parent process's console.
		/// It fails if this process already has a console, so FreeConsole has to come first when
		/// switching to another one.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern bool AttachConsole(int pid);

		/// <summary>
		/// Detaches the process from its console. Only this import sets SetLastError, so
		/// Marshal.GetLastWin32Error reports the cause after a failing FreeConsole, while after the
		/// other imports its value is not reliable.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool FreeConsole();

		/// <summary>
		/// A separate flag from Control.Enabled; it starts false, and changing it does not by
		/// itself enable or disable the form or any control.
		/// </summary>
		private bool windowEnabled;

		/// <summary>
		/// Starts as FormWindowState.Normal, the enum's zero value, so reading it before any
		/// assignment yields Normal, not Minimized or Maximized.
		/// </summary>
		private FormWindowState windowStateBeforeMinimization;

		/// <summary>
		/// A CancellationToken is a struct, and this default value is equivalent to
		/// CancellationToken.None, which can never be canceled; waits or loops observing it only
		/// stop early once a token from a CancellationTokenSource is stored here. Storing a new
		/// token does not affect code that already copied the old one.
		/// </summary>
		private CancellationToken licenceCheckCancelToken;

		/// <summary>
		/// Null until a Thread is created and stored. A Thread runs its delegate only after Start,
		/// and calling Start a second time on the same object throws ThreadStateException, so
		/// running the work again needs a new Thread.
		/// </summary>
		private Thread timerThread;

		/// <summary>
		/// Starts at 0. Used as a millisecond period for Thread.Sleep or a timer, 0 means no delay
		/// at all, only a yield of the rest of the current time slice.
		/// </summary>
		private int threadPeriodMS;

		/// <summary>
		/// This counter and retry below are plain int fields starting at 0; increments on them are
		/// not atomic, so changes made from more than one thread need Interlocked or a lock to
		/// avoid lost counts.
		/// </summary>
		private int hourCount;

		private int retry;

		/// <summary>
		/// Starts false, so any check on it treats the application as not yet initialized until the
		/// flag is set.
		/// </summary>
		private bool isAppInitialized;

		private TextBox dummyTb;

		/// <summary>
		/// A second Thread reference, separate from timerThread and likewise null until created; a
		/// started thread keeps the process alive at exit unless its IsBackground is true.
		/// </summary>
		private Thread inversionThread;

		/// <summary>
		/// Starts false. Despite its PascalCase name it is a private instance field, not a property
		/// or method, so setting it runs no code by itself.
		/// </summary>
		private bool CloseAllWindows;

		/// <summary>
		/// A StatusStrip docks to the bottom of its container by default, so it takes space from
		/// the bottom edge before the remaining controls fill the rest.
		/// </summary>
		private StatusStrip statusStrip;

		private MainTabControl mainTabCtrl;

		/// <summary>
		/// ToolStripPanel is the edge area that hosts and arranges ToolStrip controls, and
		/// ToolStripContentPanel is the center area of a ToolStripContainer; these five fields hold
		/// one panel per edge plus the center.
		/// </summary>
		private ToolStripPanel BottomToolStripPanel;

		private ToolStripPanel TopToolStripPanel;

		private ToolStripPanel RightToolStripPanel;

		private ToolStripPanel LeftToolStripPanel;

		private ToolStripContentPanel ContentPanel;

		private ImageList imageListTagDisplay;

		private MainWindowRibbonControl ribbonControl1;

		/// <summary>
		/// Each RibbonPage is one ribbon tab, and each RibbonPageGroup belongs to a page and shows
		/// links to bar items; hiding a page hides all of its groups with it.
		/// </summary>
		private RibbonPage rpRentaZo;

		private RibbonPageGroup rpgMQActivation;

		private RibbonPageGroup rpgMQUpdates;

		private RibbonPage rpProject;

		private RibbonPage rpDocuments;

		private RibbonPage rpPreparation;

		private RibbonPage rpTranslation;

		private RibbonPage rpReview;

		private RibbonPage rpEdit;

		private RibbonPage rpView;

		/// <summary>
		/// In a DevExpress ribbon, bar items such as this BarButtonItem live in the ribbon's item
		/// collection and appear in groups and menus only through links, so one item can be shown
		/// in several places at once, and its caption, image or enabled state changes everywhere it
		/// is linked.
		/// </summary>
		private BarButtonItem r_ManageProjects;

		private BarButtonItem r_ShowResourceCenter;

		/// <summary>
		/// DefaultLookAndFeel sets the skin shared by every DevExpress control that uses the
		/// default look and feel, so changing its skin repaints all those controls in the
		/// application, not only this form.
		/// </summary>
		private DefaultLookAndFeel defaultLookAndFeel1;

		private RibbonPageGroup rpgPreparationTranslations;

		private RibbonPageGroup rpgPreparationFind;

		private RibbonPageGroup rpgPreparationSegmentStatus;

		private RibbonPageGroup rpgPreparationOther;

		private BarButtonItem r_CopySourceToTargetWhereEmpty;

		private BarButtonItem r_PopulateNumberOnly;

		private BarButtonItem r_ClearTranslations;

		private BarButtonItem r_Find;

		private BarButtonItem r_Replace;

		private BarButtonItem r_ScopedLock;

		private BarButtonItem r_CreateView;

		private BarButtonItem r_ChangeSegmentStatus;

		private BarButtonItem r_RunRegexTagger;

		private BarButtonItem r_CommitAll;

		private BarButtonItem r_ExtractTerms;

		private BarButtonItem r_SynchronizeProject;

		private BarButtonItem r_DocumentSyncState;

		private BarButtonItem r_Paste;

		private BarButtonItem r_Cut;

		private BarButtonItem r_Copy;

		private RibbonPageGroup rpgEditClipboard;

		private RibbonPageGroup rpgEditFormat;

		private RibbonPageGroup rpgEditSpecialChars;

		private RibbonPageGroup rpgEditTags;

		private RibbonPageGroup rpgEditSplitJoin;

		private RibbonPageGroup rpgEditFind;

		private RibbonPageGroup rpgEditSelect;

		/// <summary>
		/// A BarButtonGroup arranges the links it holds side by side as one compact block inside a
		/// ribbon group, which keeps small toggles on one row.
		/// </summary>
		private BarButtonGroup bbgFormatGroup;

		private BarButtonGroup bbgFormatGroup2;

		private BarButtonItem r_ImportDocumentChoices;

		private BarButtonItem r_RemoveTranslationDocument;

		private BarButtonItem r_XTranslate;

		private BarButtonItem r_Versions;

		private BarButtonItem r_LQAStatistics;

		private BarButtonItem r_EditDistanceStatistics;

		private BarButtonItem r_TrackedChangesAnalysis;

		private BarButtonItem r_DeliverProjectToCP;

		/// <summary>
		/// A PopupMenu is a standalone menu of item links; it appears only when a button's
		/// DropDownControl points at it or ShowPopup is called, so declaring it shows nothing by
		/// itself.
		/// </summary>
		private PopupMenu pmDeliverProjectToCP;

		private BarButtonItem R_DeliverProjectToCPExport;

		private BarButtonItem R_DeliverProjectToCPExternal;

		private BarButtonItem r_WrapUp;

		private BarButtonItem r_ExportDocChoices;

		private BarButtonItem r_DeliverProject;

		private BarButtonItem r_AddToCorpus;

		private RibbonPageGroup rpgDocumentsSynch;

		private RibbonPageGroup rpgDocumentsDocuments;

		private RibbonPageGroup rpgDocumentsReimport;

		private RibbonPageGroup rpgDocumentsStatistics;

		private RibbonPageGroup rpgDocumentsAssign;

		private RibbonPageGroup rpgDocumentsImages;

		private RibbonPageGroup rpgDocumentsOther;

		private BarButtonItem r_HelpPressed;

		/// <summary>
		/// Repository items hold editor settings, not live editors; a BarEditItem uses one through
		/// its Edit property and creates the editor in place when activated, and one repository
		/// item can back several bar edit items.
		/// </summary>
		private RepositoryItemColorPickEdit repositoryItemColorPickEdit1;

		/// <summary>
		/// A BarSubItem opens a submenu of the links it contains; the commands are carried by those
		/// linked items, not by the sub item.
		/// </summary>
		private BarSubItem bsiDbInsertSpecialChars;

		private BarButtonItem r_InsertAllTag;

		private BarButtonItem r_ReorderTags;

		private BarButtonItem r_RemoveAllTags;

		private BarButtonItem r_InsertNewInlineTag;

		private BarButtonItem r_EditInlineTag;

		private BarButtonItem r_QuickInsertTag;

		private BarSubItem bsiInlineTagsEnabledChanged;

		private BarButtonItem r_CopyNextTagSequence;

		private BarButtonItem r_SplitSegments;

		private BarButtonItem r_JoinSegments;

		/// <summary>
		/// A BarCheckItem keeps its own Checked state; only items sharing the same nonzero
		/// GroupIndex behave like radio buttons, where checking one unchecks the rest, so four
		/// separate check items can otherwise all be checked together.
		/// </summary>
		private BarCheckItem r_ShortInlineTags;

		private BarCheckItem r_MediumInlineTags;

		private BarCheckItem r_FilteredInlineTags;

		private BarCheckItem r_LongInlineTags;

		private BarButtonItem r_GoToSegment;

		private PopupMenu pmGoToNext;

		private BarButtonItem r_GoToSegmentSettings;

		private BarButtonItem r_SelectAll;

		private BarSubItem bsiActiveRow;

		private RibbonPageGroup rpgViewLayout;

		private RibbonPageGroup rpgViewTextDecoration;

		private RibbonPageGroup rpgViewNavigation;

		private BarCheckItem r_ActiveRowAnywhere;

		private BarCheckItem r_Highlights;

		private BarCheckItem r_TooltipsForMarkedText;

		private BarSubItem bsiViewPane;

		private BarCheckItem r_ShowPreviewOnViewPane;

		private BarSubItem bsiDocuments;

		private BarButtonItem r_TBNew;

		private BarButtonItem r_TBDelete;

		private BarButtonItem r_TBImport;

		private BarButtonItem r_TBExport;

		private BarButtonItem r_TBProperties;

		private BarButtonItem r_TBFilter;

		private BarButtonItem r_TBTidyUpView;

		private BarButtonItem r_TBApproveCurrentEntry;

		private BarButtonItem r_TBShowEntryHistory;

		private BarButtonItem r_TBRemoveDuplicates;

		private BarButtonItem r_TBBackToNormalMode;

		private BarButtonItem r_SynchroLink;

		private BarButtonItem r_CrossLink;

		private BarButtonItem r_Insertion;

		private BarButtonItem r_RemoveLink;

		private BarButtonItem r_ReviewLink;

		private BarButtonItem r_RemoveAllAutoLinks;

		private BarButtonItem r_ConfirmAllAutoLinks;

		private BarButtonItem r_AcceptAsTerm;

		private BarButtonItem r_Drop;

		private RibbonPage rpTBEditor;

		private RibbonPageGroup rpgTBEditorEntry;

		private RibbonPageGroup rpgTBEditorImport;

		private RibbonPageGroup rpgTBEditorView;

		private RibbonPageGroup rpgTBEditorCurrentEntry;

		private RibbonPageGroup rpgTBEditorFilter;

		private RibbonPage rpAlignment;

		private RibbonPageGroup rpgAlignmentManualLinks;

		private RibbonPageGroup rpgAlignmentMonolingual;

		private RibbonPageGroup rpgAlignmentAutoLinks;

		private RibbonPage rpTermExtraction;

		private RibbonPageGroup rpgTermExtractionTerm;

		private RibbonPageGroup rpgTermExtractionCandidates;

		private RibbonPageGroup rpgTermExtractionReference;

		private RibbonPageGroup rpgTermExtractionSession;

		private BarButtonItem r_MergeCandidates;

		private BarButtonItem r_Unmerge;

		private BarButtonItem r_PrefixMergeHide;

		private BarButtonItem r_HideUnhideShorter;

		private BarButtonItem r_CandidateStatistics;

		private PopupMenu pmAddAsStopword;

		private BarButtonItem r_AddAsStopword;

		private BarButtonItem r_AddSelectionAsStopword;

		private BarButtonItem r_AddCandidateAsStopword;

		private BarButtonItem r_AddDroppedAsStopword;

		private BarButtonItem r_LookupTermsNow;

		private BarButtonItem r_TEXExportToTB;

		private BarButtonItem r_TEXExportToExcel;

		private BarButtonItem r_TEXExportToTaas;

		private BarButtonItem r_TEXRestartSession;

		private BarButtonItem r_TMImport;

		private BarButtonItem r_TMExport;

		private BarButtonItem r_TMProperties;

		private BarButtonItem r_TMNew;

		private BarButtonItem r_TMDelete;

		private RibbonPage rpTMEditor;

		private RibbonPageGroup rpgTMEditorTM;

		private RibbonPageGroup rpgTMEditorSegment;

		private RibbonPageGroup rpgTMEditorRemoveTags;

		private RibbonPageGroup rpgTMEditorDuplicates;

		private BarButtonItem r_TMFlag;

		private BarButtonItem r_TMClearFlags;

		private BarButtonItem r_TMReplaceMeta;

		private BarButtonItem r_TMCommit;

		private BarButtonItem r_TMRemoveAllTags;

		private BarButtonItem r_TMRemoveSelectedTags;

		private BarButtonItem r_TMRemoveDuplicates;

		private BarButtonItem r_TMMergeSelection;

		private BarButtonItem r_TMMergeCurrent;

		private BarButtonItem r_TMMarkMaster;

		private BarButtonItem r_TMMarkMerge;

		private BarButtonItem r_TMMarkDelete;

		private BarButtonItem r_TMMarkSkip;

		private BarButtonItem r_TMBackToNormalMode;

		/// <summary>
		/// BackstageViewControl is the full-window application menu of the ribbon: a tab item shows
		/// its BackstageViewClientControl page when selected, a button item raises a click without
		/// any content page, and a separator only draws a dividing line.
		/// </summary>
		private BackstageViewControl applicationMenu;

		private BackstageViewClientControl bvcResources;

		private BackstageViewButtonItem rm_SaveAll;

		private BackstageViewButtonItem rm_ShowJobsForm;

		private BackstageViewButtonItem rm_Logs;

		private BackstageViewButtonItem rm_Communication;

		private BackstageViewTabItem bvtResources;

		private BackstageViewButtonItem rm_RestoreConnectionToServer;

		private BackstageViewButtonItem rm_CloseProject;

		private BackstageViewItemSeparator backstageViewItemSeparator1;

		private BackstageViewClientControl bvcOptions;

		private BackstageViewTabItem bvtOptions;

		private BackstageViewButtonItem rm_Exit;

		private BackstageViewButtonItem rm_ResetGui;

		private BackstageViewButtonItem bvbExit;

		private BackstageViewItemSeparator backstageViewItemSeparator3;

		private BarButtonItem r_ManageLogins;

		/// <summary>
		/// BarEditItem hosts an in-place editor on the ribbon, taken from a repository item such as
		/// the combo boxes declared below; its EditValue holds the current value, not the editor's
		/// text.
		/// </summary>
		private BarEditItem rb_ServerSelector;

		private BarEditItem rb_CandidateStatusSelector;

		private RibbonPageGroup rpgCandidateSelector;

		/// <summary>
		/// RepositoryItemComboBox keeps its choices in Items; with TextEditStyle left at Standard,
		/// a user can also type a value that is not in that list.
		/// </summary>
		private RepositoryItemComboBox cmbSelectedServer;

		private RepositoryItemComboBox cmbTEXCandidateStatus;

		private BarButtonItem r_AssignChoices;

		private BarButtonItem r_TranscribeImages;

		private RibbonPageGroup rpgTranslationComments;

		private BarButtonItem r_LookupTerm;

		private BarButtonItem r_EditWarnings;

		/// <summary>
		/// RibbonMiniToolbar is a small floating toolbar of item links that appears near the
		/// pointer when shown, outside the ribbon pages themselves.
		/// </summary>
		private RibbonMiniToolbar ribbonMiniToolbar1;

		private BarButtonItem r_ConfirmChoices;

		private BarButtonItem r_TMFlagAll;

		private BarButtonItem r_TMFilter;

		private BarButtonItem r_TBMarkAsMaster;

		private BarButtonItem r_TBMarkForMerge;

		private BarButtonItem r_TBMarkForDelete;

		private BarButtonItem r_TBMarkToSkip;

		private BarButtonItem r_TBMergeAll;

		private BarButtonItem r_TBMergeCurrent;

		private BarButtonItem r_RunAligner;

		private BarButtonItem r_ExportToTM;

		private RibbonPageGroup ribbonPageGroupDuplicates;

		private RibbonPageGroup rpgAlignmentAlignment;

		private RibbonPageGroup rpgTMEditorFlags;

		private RibbonPageGroup rpgTMEditorFilter;

		private RentaZo.Controls._Client_.MainWindow.MyRentaZoWpfHostControl bvcMyRentaZo;

		private BackstageViewClientControl bvcNewProject;

		private BackstageViewClientControl bvcOpenProject;

		private BackstageViewTabItem bvtMyRentaZo;

		private BackstageViewTabItem bvtNewProject;

		private BackstageViewTabItem bvtOpenProject;

		private BackstageViewItemSeparator backstageViewItemSeparator4;

		/// <summary>
		/// A GalleryControl shows its items in groups inside its GalleryControlClient; each client
		/// field paired with a gallery here is that gallery's content area, not a separate gallery.
		/// </summary>
		private GalleryControl gcNewProject;

		private GalleryControlClient galleryControlClient3;

		private GalleryControl gcNewProjectFromTemplate;

		private GalleryControlClient galleryControlClient2;

		private Label lblNew;

		private Label lblRecentTemplates;

		private Label lblNewProject;

		private GalleryControl gcRecentProjects;

		private GalleryControlClient galleryControlClient5;

		private Label label2;

		private Label lblRecent;

		private GalleryControl gcBrowseProject;

		private GalleryControlClient galleryControlClient6;

		private GalleryControl gcResources;

		private GalleryControlClient galleryControlClient7;

		private Label label1;

		private Label label3;

		private Label label4;

		private Label label5;

		private GalleryControl gcRentaZoOptions;

		private GalleryControlClient galleryControlClient9;

		private GalleryControl gcZen;

		private GalleryControlClient galleryControlClient8;

		private BarButtonItem R_CreateLocalFromTemplate;

		private PopupMenu pmImport;

		private RibbonPageGroup rpgProjectFinishDelete;

		private BarButtonItem r_ImportDocumentFolderStructure;

		private PopupMenu pmExport;

		private BarButtonItem r_ExportDialog;

		private BarButtonItem r_ExportBilingual;

		private PopupMenu pmVersions;

		private PopupMenu pmAssign;

		private PopupMenu pmPreTranslate;

		private BarButtonItem R_Assign;

		private BarButtonItem r_OpenPeoplePane;

		private BarSubItem bsiMonolingReview;

		private BarButtonItem r_MonolingualReview;

		private BarSubItem r_ImagePack;

		private BarButtonItem r_ExportImageLocalizationPack;

		private BarButtonItem r_ImportImageLocalizationPack;

		private BarButtonItem R_HistoryReports;

		private BarButtonItem r_CreateDocSnapshot;

		private PopupMenu pmConfirm;

		private BarButtonItem R_Confirm;

		private BarButtonItem r_ConfirmWithoutUpdate;

		private BarButtonItem r_QualityAssurance;

		private PopupMenu pmQualityAssurance;

		private BarSubItem bsiChangesAndConflicts;

		private BarButtonItem r_ReviewDocChangesAndConflicts;

		private BarButtonItem r_ClearDocumentChangeMarks;

		private BarCheckItem r_RoleTranslator;

		private BarCheckItem r_RoleReviewer1;

		private BarCheckItem r_RoleReviewer2;

		private BarSubItem bsiStoreSelection;

		private BarButtonItem r_AddTerm;

		private BarButtonItem r_QuickAddTerm;

		private BarButtonItem r_AddNonTrans;

		private BarButtonItem r_Spelling;

		private BarButtonItem R_RunQA;

		private BarButtonItem r_ResolveErrorsAndWarnings;

		private BarSubItem bsiCopyToTarget;

		private BarButtonItem r_CopySelectionToTarget;

		private BarButtonItem r_CopySourceToTarget;

		private BarButtonItem r_InsertSymbol;

		private BarSubItem bsiTagCommands;

		private RibbonPageGroup rpgEditUndo;

		private BarButtonItem r_Undo;

		private BarButtonItem r_Redo;

		private BarSubItem r_CurrentLayout;

		private BarButtonItem r_ResetCurrentLayout;

		private BarCheckItem r_OnTheFlySpelling;

		private BarSubItem bsiProjectHome;

		private BarButtonItem r_RDUseNew;

		private BarButtonItem r_RDRegisterLocal;

		private BarButtonItem r_RDProperties;

		private BarButtonItem r_RDDelete;

		private RibbonPage rpLiveDocs;

		private RibbonPageGroup rpgLiveDocsLiveDocs;

		private RibbonPageGroup rpgLiveDocsProject;

		private RibbonPageGroup rpgLiveDocsNewContent;

		private RibbonPageGroup rpgLiveDocsLiveAlign;

		private RibbonPageGroup rpgLiveDocsDocuments;

		private BarButtonItem r_RDProjectUseRemove;

		private BarButtonItem r_RDProjectRemove;

		private BarButtonItem r_RDSettings;

		private BarButtonItem r_RDMigrate;

		private BarButtonItem r_RDExport;

		private BarButtonItem r_CorpusImportDocument;

		private BarButtonItem r_CorpusImportReferenceFile;

		private BarButtonItem r_CorpusImportFolderStructure;

		private BarButtonItem r_RDViewEdit;

		private BarButtonItem r_AddAlignments;

		private BarButtonItem r_LinkDocuments;

		private BarButtonItem r_CorpusExportToTM;

		private BarButtonItem r_RDRemove;

		private BarButtonItem r_CorpusExport;

		private BarButtonItem r_CorpusImport;

		private BarButtonItem r_RDSetReadOnly;

		private RibbonPage rpTB;

		private BarButtonItem r_TBResNew;

		private BarButtonItem r_TBResRegisterLocal;

		private BarButtonItem r_TBResProperties;

		private BarButtonItem r_TBResDelete;

		private RibbonPageGroup rpgTBTB;

		private RibbonPageGroup rpgTBProject;

		private RibbonPageGroup rpgTBTerminology;

		private RibbonPageGroup rpgTBMaintenance;

		private BarButtonItem r_TBResUseInProject;

		private BarButtonItem r_TBResRemoveFromProject;

		private BarButtonItem r_TBResSetPrimary;

		private BarButtonItem r_TBResMoveUpRanking;

		private BarButtonItem r_TBResMoveDownRanking;

		private BarButtonItem r_TBResEdit;

		private BarButtonItem r_TBResImport;

		private BarButtonItem r_TBResExport;

		private BarButtonItem r_TMResSynchOffline;

		private BarButtonItem r_TMResRepairResource;

		private BarButtonItem r_TMResClone;

		private RibbonPage rpTM;

		private RibbonPageGroup rpgTMTM;

		private RibbonPageGroup rpgTMProject;

		private RibbonPageGroup rpgTMTranslations;

		private RibbonPageGroup rpgTMMaintenance;

		private BarButtonItem r_TMResSetPrimary;

		private BarButtonItem r_TMResSetMaster;

		private BarButtonItem r_ImportTMX;

		private BarButtonItem r_ExportAsTMX;

		private BarButtonItem r_MusesImport;

		private BarButtonItem r_MusesExport;

		private BarButtonItem r_ReTrainMuse;

		private RibbonPage rpMuses;

		private RibbonPageGroup rpgMusesMuse;

		private RibbonPageGroup rpgMusesContent;

		private RibbonPage rpMyRibbon;

		private RibbonPageGroup rpgMyRibbonSearch;

		private RibbonPageGroup rpgMyRibbonStore;

		private RibbonPageGroup rpgMyRibbonComments;

		private RibbonPageGroup rpgMYRibbonClipboard;

		private RibbonPageGroup rpgMYRibbonFormat;

		private RibbonPageGroup rpgMyRibbonTags;

		private RibbonPageGroup rpgMyRibbonSplitJoin;

		private RibbonPageGroup rpgMyRibbonFindReplace;

		private BarButtonItem r_CustomizeRibbon;

		private BarButtonItem r_HelpCustomizeRibbon;

		private RibbonPage rpWorkflow;

		private RibbonPageGroup rpgWorkflowCreateProject;

		private RibbonPageGroup rpgWorkflowDocuments;

		private RibbonPageGroup rpgWorkflowPreparation;

		private RibbonPageGroup rpgWorkflowFinish;

		private BackstageViewClientControl backstageViewClientControl1;

		private BackstageViewTabItem bvtHelp;

		private Label label10;

		private GalleryControl gcHelp;

		private GalleryControlClient galleryControlClient10;

		private BarButtonItem r_FindAbbreviations;

		private BarButtonItem barButtonItem12;

		private BarButtonItem r_AddAbbreviation;

		private BarButtonItem r_ExportTransitProject;

		private BarButtonItem r_CreateRemoteFromTemplate;

		private BarButtonItem r_CreateRemote;

		private BarButtonItem R_GoToNext;

		private BarButtonItem r_CloseProject;

		private BarButtonItem r_OpenForManagement;

		private BarCheckItem r_ActiveRowMiddleLeftRight;

		private BarCheckItem r_ActiveRowHorizontal;

		private BarCheckItem r_ShowErrorWarningOnViewPane;

		private BarCheckItem r_ShowActiveCommentsOnViewPane;

		private BarButtonItem r_SwitchPaneContent;

		private BarButtonItem r_SwitchToNextLayout;

		private BarSubItem bsiDocumentSyncState;

		private BarCheckItem r_DocSyncOn;

		private BarCheckItem r_DocSyncOff;

		private PopupMenu pmSyncBehavior;

		private BarButtonItem r_ExportActiveDocAsText;

		private RibbonPageGroup rpgLiveDocsRentaZoServer;

		private RibbonPageGroup rpgTBRentaZoServer;

		private RibbonPageGroup rpgTMRentaZoServer;

		private BarButtonItem r_FirstAccept;

		private BarCheckItem r_ShowNonPrinting;

		private BarButtonItem r_TEXGoToNextCandidate;

		private BarButtonItem r_TEXGoToPreviousCandidate;

		private BarButtonItem r_ContentConnected;

		private PopupMenu pmContentConnected;

		private BarButtonItem r_GetChangesFromSource;

		private BarButtonItem r_SendTranslationToSource;

		private BarButtonItem r_SelectAllSegments;

		private BarButtonItem r_TestGettingChanges;

		private CheckableBarButtonItem r_MarkSelectedText;

		private RecentListBox rlbTemplates;

		private Label lblNewProjectFromTemplate;

		private TableLayoutPanel tlpNewProject;

		private PopupMenu pmMarkText;

		private BarCheckItem r_ProjectOverview;

		private BarCheckItem r_TranslationDocuments;

		private BarCheckItem r_Views;

		private BarCheckItem r_People;

		private BarCheckItem r_ReferenceDocuments;

		private BarCheckItem r_TranslationMemories;

		private BarCheckItem r_Termbases;

		private BarCheckItem r_Muses;

		private BarCheckItem r_ProjectSettings;

		private BarButtonItem r_DeliverAll;

		private BarButtonItem r_SelectAllRows;

		private BarCheckItem r_ToggleOccurrenceTBResults;

		private BarButtonItem r_ExportLeverage;

		private CheckableBarButtonItem r_ShowViewPane;

		private PopupMenu pmViewPane;

		private BarButtonItem r_TMJumpToNextFlag;

		private RibbonPageGroup rpgTBEditorHelp;

		private RibbonPageGroup rpgTMEditorHelp;

		private BarCheckItem r_TagInsertionMode;

		private BarCheckItem r_Bold;

		private BarCheckItem r_Italic;

		private BarCheckItem r_Underline;

		private BarCheckItem r_Superscript;

		private BarCheckItem r_Subscript;

		private BarButtonItem r_ToggleCase;

		/// <summary>
		/// DefaultToolTipController sets tooltip behavior for DevExpress controls on the form that
		/// have no controller of their own; the ToolTipController field below is, through the using
		/// alias at the top of the file, the DevExpress.Utils type a control can be given to
		/// override that default.
		/// </summary>
		private DevExpress.Utils.DefaultToolTipController defaultToolTipController;

		private ToolTipController toolTipController;

		private BarButtonItem r_UpdateFromBilingual;

		private Label lblOther;

		private BarButtonItem r_ReplaceUser;

		private BarButtonItem r_PinTemplate;

		private BarButtonItem r_ManagePinnedTemplates;

		/// <summary>
		/// RibbonGalleryBarItem shows a gallery inline in a ribbon group with a drop-down for the
		/// full list; its items are held in its Gallery property, not as item links.
		/// </summary>
		private RibbonGalleryBarItem rgPinnedTemplates;

		private FlowLayoutPanel flowLayoutPanel1;

		private RecentListBox rlbPinnedTemplates;

		private HorizontalLine hlPinnedTemplates;

		private BarButtonItem _test_BtnChangeDashboard;

		private BarButtonItem _test_BtnSwitchUpdateView;

		private RibbonPageGroup rpgProjectDashboard;

		private BarCheckItem r_HideBeginners;

		private RibbonPage rpHidden;

		private BarButtonItem _test_btnHideRibbon;

		private RibbonPageGroup _test_rpg1;

		private BarButtonItem r_CheckForUpdates;

		private BarButtonItem r_OpenProject;

		private BarButtonItem r_SaveAll;

		private BarButtonItem r_ShowJobsForm;

		private BarButtonItem r_Exit;

		private RibbonPageGroup rpgMQOpen;

		private RibbonPageGroup rpgMQGeneralCommands;

		private RibbonPageGroup rpgHiddenQuickAccess;

		private BarButtonItem r_RecycleBinRestore;

		private BarButtonItem r_RecycleBinDelete;

		private BarButtonItem r_RecycleBinEmpty;

		private RibbonPageGroup rpgViewRibbon;

		private BarButtonItem r_TMResNew;

		private BarButtonItem r_TMResRegisterLocal;

		private BarButtonItem r_TMResProperties;

		private BarButtonItem r_TMResDelete;

		private BarButtonItem r_TMResProjectUse;

		private BarButtonItem r_TMResProjectRemove;

		private BarButtonItem r_TMResSettings;

		private BarButtonItem r_TMResEdit;

		private BarButtonItem r_TBResRepairResource;

		private BarButtonItem r_TBResSynchOffline;

		private BarButtonItem r_MuseUseNew;

		private BarButtonItem r_MuseProperties;

		private BarButtonItem r_MuseDelete;

		private BarButtonItem r_DoNotPressThisButton;

		private ServerConnectControl serverSelectorAppMenu;

		private ServerConnectControl serverSelectorAppMenuTemplate;

		private BarSubItem r_SynchronizeMenu;

		private BarButtonItem r_SynchronizeDocument;

		private GalleryControl gcCreatedElsewhere;

		private GalleryControlClient galleryControlClient4;

		private BarButtonItem r_CustomizeSymbolShortcuts;

		/// <summary>
		/// Also starts as FormWindowState.Normal; it is separate from
		/// windowStateBeforeMinimization, so each can hold a different remembered state at the same
		/// time.
		/// </summary>
		private FormWindowState lastAppMenuFormWindowState;

		private MainWindowLevelCommandHandler mainWindowLevelCommandHandler;

		private BarButtonItem r_ClearComments;
		private BarButtonItem R_ImportDocument;
		private BarButtonItem r_ImportDocumentWithOptions;
		private BarButtonItem R_ExportStoredPath;
		private BarButtonItem r_ChangeExportPath;
		private BarButtonItem r_AutoAssign;
		private BarButtonItem r_ImportReview;
		private BarButtonItem r_CloneProject;
		private BarButtonItem r_BackupRentaZo;
		private BarButtonItem r_BackupSelected;
		private BarButtonItem r_RestoreFromBackup;
		private BarButtonItem r_ArchiveProject;
		private BarButtonItem r_RestoreFromArchive;
		private BarButtonItem r_DeleteArchive;
		private BarButtonItem r_CheckoutServerProject;
		private BarButtonItem r_PublishOnServer;
		private BarButtonItem r_ServerAdministrator;
		private BarButtonItem r_MoveToRecycleBin;
		private BarCheckItem r_ViewRecycleBin;
		private BarCheckItem r_ViewArchive;
		private BarButtonItem r_LinkProjectToCPQuote;
		private BarButtonItem r_UnlinkProjectFromCPQuote;
		private BarButtonItem r_ImportPackageIntoExistingProject;
		private BarButtonItem r_ImportPackageIntoNewProject;
		private BarButtonItem r_ImportPackageIntoOpenProject;
		private BarButtonItem r_ImportHandoffUpdatePackage;
		private BarButtonItem r_Statistics;
		private BarButtonItem r_OpenTranslationDocument;
		private PopupMenu pmImages;
		private BarButtonItem r_ReimportDocument;
		private BarButtonItem r_InsertCurrentHit;
		private BarButtonItem r_InsertAssembledHit;
		private BarSubItem r_ChangeCurrentHit;
		private BarButtonItem r_HitEdit;
		private BarButtonItem r_HitDelete;
		private BarButtonItem r_HitDeleteSourceAlternative;
		private BarButtonItem r_HitAddSelectionAsAlternative;
		private BarButtonItem r_HitDeleteTargetAlternative;
		private BarButtonItem r_InsertNextVeldeviklation;
		private BarButtonItem r_ConcordanceChoices;
		private BarButtonItem r_Concordance;
		private BarButtonItem r_MTConcordance;
		private PopupMenu pmConcordance;
		private BarButtonItem r_ScanSegment;
		private BarSubItem bsiInsertHit;
		private BarButtonItem r_NewProjectChoices;
		private PopupMenu pmNew;
		private BarButtonItem r_NewProject;
		private BarButtonItem r_Rename;
		private BarSubItem bsiBackup;
		private BarButtonItem r_WebSearch;
		private BarSubItem r_Archive;
		private BarButtonItem r_ImportPackage;
		private PopupMenu pmImportPackage;
		private BarButtonItem r_AddComment;
		private PopupMenu pmLookupTerm;
		private PopupMenu pmActivation;
		private RibbonGalleryBarItem _test_rgbiSkins;
		private BarButtonItem _test_bbiColorMix;
		private RibbonPageGroup _test_rpg2;
		private BarSubItem bsiTranslationSettings;
		private BarButtonItem r_AutocorrectConfig;
		private BarButtonItem r_AutoPropagationConfig;
		private BarButtonItem r_AutoLookupInsert;
		private BarButtonItem r_PredictiveTypingConfig;
		private BarButtonItem r_EditSource;
		private BarButtonItem r_RevertSource;
		private BarButtonItem r_Options;
		private BarButtonItem r_LockUnlock;
		private RibbonPageGroup rpgTranslationSettings;
		private RibbonPageGroup rpgTranslationSegment;
		private RibbonPageGroup rpgTranslationHits;
		private RibbonPageGroup rpgTranslationSearch;
		private RibbonPageGroup rpgTranslationStore;
		private RibbonPageGroup ribbonPageGroup3;
		/// <summary>
		/// Five separate BarButtonItem fields, not a collection, so the recent entries shown
		/// through these fields number at most five; r_OpenRecent below is a BarSubItem that can
		/// list them as a submenu.
		/// </summary>
		private BarButtonItem r_Recent1;
		private BarButtonItem r_Recent2;
		private BarButtonItem r_Recent3;
		private BarButtonItem r_Recent4;
		private BarButtonItem r_Recent5;
		private BarSubItem r_OpenRecent;
		private BarButtonItem r_OpenManage;
		/// <summary>
		/// Four BarCheckItems for comment categories; each holds its own Checked value, and only a
		/// shared GroupIndex would make checking one clear the others.
		/// </summary>
		private BarCheckItem r_CommentCategoryOther;
		private BarCheckItem r_CommentCategoryError;
		private BarCheckItem r_CommentCategoryWarning;
		private BarCheckItem r_CommentCategoryInformation;
		/// <summary>
		/// The last four RibbonPageGroup fields; a group collapses to a single drop-down button
		/// when the ribbon is too narrow, and its ItemLinks, not the bar items themselves, decide
		/// what it shows.
		/// </summary>
		private RibbonPageGroup rpgProjectManageProject;
		private RibbonPageGroup rpgProjectCreateProject;
		private RibbonPageGroup rpgProjectRentaZoServer;
		private RibbonPageGroup rpgProjectArchive;
	}
}
