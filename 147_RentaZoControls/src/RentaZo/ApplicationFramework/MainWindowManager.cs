using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Resources;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.Command;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Utils.Gui;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Rentazo Main window manager, the whole window management is here.
    /// A single instance of this class is used.
    /// </summary>
    public partial class MainWindowManager : IDisposable, IMainWindowManager
    {
        #region Variables

        // Window manager data
        protected static MainWindowManager instance = null;

        protected Document activeDocument;
        protected MainTabControl mainTabCtrl;		// main tab control
        protected RibbonControl ribbonCtrl;
        private bool mainWndActive;
        protected RibbonCommandForm mainWindow;		// main window form
        protected ToolStripMenuItem viewMenu;		// View menu on the window main menu
        protected BarSubItem openedTabsMenu;        // 'Opened Docs' menu on the main Ribbon
        private int firstWindowMenuItemIndex = 0;	// the first (base) item index in the Window menu

        protected DocumentCollection documents = null;  // the open docs
        
        private MainWindowCommandControl activeNonTabbedCommandControl = null;
        /// <summary>
        /// Type names, without namespace, of forms owned by the main window that do not make it
        /// busy.
        /// </summary>
        private HashSet<string> nonBlockingNonModalForms = new HashSet<string> { "FloatingForm", "FindFormEx", "MailBoxPopupForm" };

        private StatusStrip appStatusStrip;

        /// <summary>
        /// Maps a document name to the highest SameNameIndex handed out for it. Closing tabs never
        /// lowers these values; only OnProjectOpenedHandler clears them.
        /// </summary>
        private Dictionary<string, int> documentNameToLastIndexDictionary = new Dictionary<string, int>();

        private bool isModalWindowOpened = false;

        private const int openedTabLimit = 25;

        private static float fontSize = 8.25F;

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static MainWindowManager Instance
        {
            get
            {
                if (instance == null)
                    throw new InvalidOperationException("WindowManager.Instance is used before it is initialized.");

                return instance;
            }
        }

        public static float FontSize
        {
            set { fontSize = value; }
        }

        /// <summary>
        /// Initializes the only instance.
        /// </summary>
        /// <param name="mainWindow"></param>
        /// <param name="mainTabCtrl"></param>
        public static void Init(RibbonCommandForm mainWindow, MainTabControl mainTabCtrl)
        {
            // Init may run only once. Instance throws until it has run.
            if (instance != null)
                throw new InvalidOperationException("WindowManager is already initialized.");

            instance = new MainWindowManager(mainWindow, mainTabCtrl);
        }

        #endregion

        #region Initialization
        /// <summary>
        /// Purely here for derived classes.
        /// </summary>
        protected MainWindowManager() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainWindow"></param>
        /// <param name="mainTabCtrl"></param>
        private MainWindowManager(RibbonCommandForm mainWindow, MainTabControl mainTabCtrl)
        {
            this.mainWindow = mainWindow;
            this.mainWindow.Activated += new EventHandler(mainWindow_Activated);
            this.mainWindow.Deactivate += new EventHandler(mainWindow_Deactivate);
            this.mainTabCtrl = mainTabCtrl;
            this.mainTabCtrl.TabChanged += new MainTabControl.TabChangedHandler(OnTabChanged);

            documents = new DocumentCollection();

            // No handlers can be attached yet, so this only seeds the history with null.
            ActiveDocumentWithEvent = null;

            // Precondition for Init: the application command table must exist and contain at least
            // the Exit command.
            if (AppModel.Instance.AppLevelCommandHandler == null ||
                AppModel.Instance.AppLevelCommandHandler.CommandBindingTable == null ||
                !AppModel.Instance.AppLevelCommandHandler.CommandBindingTable.Contains(AppCommands.Exit))
                throw new Exception("Uninitialized CommandBindingTable, at least the Exit command must be assigned");

            // Precondition for Init: the document type mapping table must have at least one entry.
            if (DocTypeManager.DocumentTypeMappingTable == null ||
                DocTypeManager.DocumentTypeMappingTable.Count == 0)
                throw new Exception("Uninitialized DocumentTypeMappingTable");

            Application.EnterThreadModal += new EventHandler(Application_EnterThreadModal);
            Application.LeaveThreadModal += new EventHandler(Application_LeaveThreadModal);

            OnUpdateCommandUIStates();
        }
        #endregion

        /// <summary>
        /// If true, the application is in the process of shutting down.
        /// </summary>
        public bool ShuttingDown { get; set; } = false;

        /// <summary>
        /// Gets the active document. Null if there is no active document.
        /// </summary>
        public Document ActiveDocument => activeDocument;

        /// <summary>
        /// Gets the current active command control. This might be the current active
        /// document control or a special command control, like EditBox context menu, etc.
        /// </summary>
        public MainWindowCommandControl ActiveCommandControl
        {
            get
            {
                // A non-tabbed command control, such as a context menu, takes precedence over the
                // active document's control.
                if (activeNonTabbedCommandControl != null)
                    return activeNonTabbedCommandControl;
                else if (activeDocument != null)
                    return activeDocument.DocumentControl;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the non-tabbed, special command control, if any is active at the moment.
        /// </summary>
        public MainWindowCommandControl ActiveNonTabbedCommandControl
        {
            get { return activeNonTabbedCommandControl; }
        }

        /// <summary>
        /// A helper method for firing the UpdateCommandUIStates event.
        /// </summary>
        protected void OnUpdateCommandUIStates()
        {
            if (UpdateCommandUIStates != null)
                UpdateCommandUIStates(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the currently opened documents.
        /// </summary>
        public Document[] OpennedDocuments
        {
            get
            {
                // The array has one slot per tab, but only DocumentControl tabs fill it, from the
                // front. Slots for other tabs stay null at the end.
                Document[] retVal = new Document[mainTabCtrl.TabPageCount];
                int idx = -1;

                for (int i = 0; i != mainTabCtrl.TabPageCount; i++)
                {
                    Control ctrl = mainTabCtrl.GetTabControl(i);
                    if (ctrl is DocumentControl)
                        retVal[++idx] = ((DocumentControl)ctrl).Document;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Run anything here that can run only after all modules are loaded.
        /// </summary>
        public void InitAfterModulesLoaded()
        {
            InitWindowMenu();
        }

        /// <summary>
        /// Occurs immediately before active document is changed.
        /// </summary>
        public event EventHandler ActiveDocumentChanging;
        /// <summary>
        /// Occurs after active document is changed.
        /// </summary>
        public event EventHandler ActiveDocumentChanged;
        /// <summary>
        /// Occurs after everything is done with a changed active document (such as modules etc).
        /// </summary>
        public event EventHandler AfterActiveDocumentChanged;
        /// <summary>
        /// Occurs after a document has been closed
        /// </summary>
        public event EventHandler DocumentClosed;

        /// <summary>
        /// Keeps recent documents as a memory of activation-history
        /// </summary>
        private RecentList<Document> recentDocuments = new RecentList<Document>(openedTabLimit);

        /// <summary>
        /// Sets the active document and fires the change events. It can be null.
        /// </summary>
        protected Document ActiveDocumentWithEvent
        {
            set
            {
                // Changing fires before the field is assigned, so its handlers still see the
                // previous ActiveDocument.
                if (this.ActiveDocumentChanging != null)
                    
                    ActiveDocumentChanging(this, new EventArgs());

                activeDocument = value;
                // Every assignment is recorded in the history, null included. The history's
                // capacity is the tab limit.
                recentDocuments.AddAndSetLast(value);

                if (ActiveDocumentChanged != null)
                    ActiveDocumentChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sets the app-wide status strip. This must be called manually, only once, from the application initialization code.
        /// </summary>
        public StatusStrip AppStatusStrip
        {
            set
            {
                // The setter accepts a value once; a second assignment throws.
                if (appStatusStrip != null)
                    throw new InvalidOperationException("The application's status strip must be set only once.");

                appStatusStrip = value;
            }
        }

        #region Documents manipulation

        public DocumentCollection Documents
        {
            get { return documents; }
        }

        /// <summary>
        /// Returns the first matching document based on the given condition
        /// </summary>
        /// <returns></returns>
        public Document GetFirstMatchingOpenedDocument(Func<Document,bool> conditionFunc)
        {
            foreach (Document doc in documents)
                if (conditionFunc(doc))
                    return doc;

            return null;
        }        

        /// <summary>
        /// Returns all matching documents based on the given condition
        /// </summary>
        /// <returns></returns>
        public List<Document> GetAllMatchingOpenedDocuments(Func<Document, bool> conditionFunc)
        {
            List<Document> retVal = new List<Document>();

            foreach (Document doc in documents)
                if (conditionFunc(doc))
                    retVal.Add(doc);

            return retVal;
        }
        
        /// <summary>
        /// Filters the opened documents by the suffix of their type name
        /// </summary>
        /// <param name="typeSuffix"></param>
        /// <returns></returns>
        private Document filterOpenedDocsByTypeNameSuffix(string typeSuffix)
        {
            return GetFirstMatchingOpenedDocument(doc => doc.GetType().Name.EndsWith(typeSuffix));
        }

        /// <summary>
        /// Matches by type name suffix, so any *DashboardDocument counts; the first in documents
        /// order wins.
        /// </summary>
        public Document DashboardDocument => filterOpenedDocsByTypeNameSuffix("DashboardDocument");
        
        public Document ProjectDocument => filterOpenedDocsByTypeNameSuffix("ProjectDocument");

        public Document GetDocumentByIndex(int docIX)
        {
            return documents[docIX];
        }
        #endregion

        public ICommandHandler MainWindowLevelCommandHandler
        {
            get { return mainWindow; }
        }

        /// <summary>
        /// Returns true if there is a modal dialog opened that is owned by the main window
        /// </summary>
        /// <returns></returns>
        public bool GetIsMainWindowBusy()
        {
            // The flag is set between Application.EnterThreadModal and LeaveThreadModal, so any
            // thread-modal dialog on the UI thread counts as busy.
            if (isModalWindowOpened)
                return true;

            bool foundOwnedModal = false;
            FormCollection openForms = Application.OpenForms;
            foreach (Form frm in openForms)
            {
                if (frm.Owner == mainWindow)
                {
                    Type t = frm.GetType();
                    if (!nonBlockingNonModalForms.Contains(t.Name))
                    {
                        foundOwnedModal = true;
                        break;
                    }
                }
            }
            return foundOwnedModal;
        }
        
        public void ActivateWindow()
        {
            Action act = () =>
            {
                mainWindow.Show();
                mainWindow.Activate();
            };
            mainWindow.SyncInvoke(act);
        }

        public void CloseRentaZo()
        {
            // Open parent forms are closed first so they do not keep the main window from closing.
            if (ParentFormManager.IsAnyParentFormOpen())
            {
                // NOTE: we need to try to close modals too, because we are about to close rentaZo
                ParentFormManager.CloseAllParentForms();
            }

            mainWindow.Close();
        }

        /// <summary>
        /// RentaZoApp's calls also name synchronousWaitSupported (the caller could wait for the action; it is posted
        /// either way) and logExistingModalForms: when the main window is busy, the forms that keep it so are logged.
        /// </summary>
        public bool TryExecuteAsyncInMainWindow(Action action, bool activateMainWindow = true, bool restoreWindowState = false,
            bool synchronousWaitSupported = false, bool logExistingModalForms = false)
        {
            if (logExistingModalForms && mainWindow.InvokeRequired && GetIsMainWindowBusy())
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Owner == mainWindow))
                    Bridarix.Utils.Log.WriteWarning("The main window is busy with " + form.GetType().Name + ".");
            return tryExecuteInMainWindow(action, activateMainWindow, true, restoreWindowState);
        }

        public bool TryExecuteSyncInMainWindow(Action action, bool activateMainWindow = true)
        {
            return tryExecuteInMainWindow(action, activateMainWindow, false, false);
        }

        private bool tryExecuteInMainWindow(Action action, bool activateMainWindow, bool executeAsync, bool restoreWindowState)
        {
            // The busy check runs only when called from a thread other than the UI thread. On the
            // UI thread the action runs directly, because a dialog there would already block the
            // caller.
            if (mainWindow.InvokeRequired && GetIsMainWindowBusy())
            {
                string busyText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MainWindow.MainWindowIsBusy.Message");
                MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, busyText, RentaZo.Common.AppDefines.AppName);
                // False means the action was refused, not that it failed. The user has already
                // been told why.
                return false;
            }

            // Show and Activate come before any restore. A minimized window is set to Normal only
            // when restoreWindowState is requested.
            Action actWithActivation = () =>
                {
                    mainWindow.Show();
                    mainWindow.Activate();

                    if (restoreWindowState)
                    {
                        if (mainWindow.WindowState == FormWindowState.Minimized)
                            mainWindow.WindowState = FormWindowState.Normal;
                    }

                    action();
                };

            // With activateMainWindow false the action runs bare: the window is neither shown nor
            // activated, and restoreWindowState has no effect.
            Action actionWithProperActivation = activateMainWindow ? actWithActivation : action;

            // In async mode true is returned as soon as the action is queued, before it runs.
            // Exceptions it throws do not reach this caller.
            if (executeAsync)
                InvokeHelper.AsyncInvoke(mainWindow, actionWithProperActivation);
            else
                mainWindow.SyncInvoke(actionWithProperActivation);

            return true;
        }

        /// <summary>
        /// Add new type <-> display name, icon and factory mapping
        /// This will replace the existing entry if any
        /// </summary>
        /// <param name="docType">Type representing a document</param>
        /// <param name="mapping">Structure describing the mapping</param>
        [Obsolete]
        public void AddDocumentTypeMapping(Type docType, DocumentTypeMapping mapping)
        {
            ClientAppBase.Instance.DocTypeManager.AddDocumentTypeMapping(DocumentTypeMappingHelper.ToTypeName(docType), mapping);
        }


        public List<MainWindowCommandControl> GetListOfVisibleCommandControls()
        {
            List<MainWindowCommandControl> retVal = new List<MainWindowCommandControl>();
            if (activeNonTabbedCommandControl != null)
                retVal.Add(activeNonTabbedCommandControl);
            if (ActiveDocument != null)
                retVal.Add(ActiveDocument.DocumentControl);

            return retVal;
        }

        /// <summary>
        /// Updates the tab pages' UI state.
        /// </summary>
        public void UpdateMainTabUI()
        {
            mainTabCtrl.UpdateCommandUI();
        }


        /// <summary>
        /// Unhook the event handlers used for the application's thread modal events
        /// </summary>
        public void Uninitialize()
        {
            // Removing a new delegate works because delegates compare equal by target and method.
            Application.EnterThreadModal -= new EventHandler(Application_EnterThreadModal);
            Application.LeaveThreadModal -= new EventHandler(Application_LeaveThreadModal);
        }

        #region Tab control

        /// <summary>
        /// A helper method for determining what has happened to the tabs in the show/hide documents methods.
        /// </summary>
        /// <param name="oldTabIX"></param>
        protected void OnTabChanged(int oldTabIX)
        {
            // Tab changes come from the tab control itself, so the active document is derived from
            // the newly shown control, not from a stored value.
            Control activeCtrl = mainTabCtrl.ActiveTabControl;
            if (activeCtrl != null)
            {
                // NOTE: check emited in case of DashboardControl (not DashboardDocument!)
                var isDashboardVisible = activeCtrl.GetType().Name.EndsWith("DashboardControl");
                var strongestRmpEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RMP));
                // With no RMP edition at all, the button counts as available. Otherwise it depends
                // on the numeric edition type.
                var isRmpVisible = (strongestRmpEdition == null) || ((int)strongestRmpEdition.EditionType <= 3);
                mainTabCtrl.IsHideBegginersButtonVisible = isDashboardVisible && (UserApplicationData.Instance.DashboardPreferences.ShowTProDashboard || isRmpVisible);
                mainTabCtrl.IsHideBegginersButtonEnabled = isDashboardVisible && (UserApplicationData.Instance.DashboardPreferences.ShowTProDashboard || isRmpVisible);
            }

            // The preview's active document is cleared on every tab change, including a switch to
            // a tab that is not a document.
            PreviewDispatcher.Instance.SetActiveDocument(Guid.Empty);

            if (activeCtrl != null && activeCtrl is DocumentControl)
            {
                DocumentControl newDocCtrl = (DocumentControl)activeCtrl;
                newDocCtrl.Select();
                // Order matters: the control is selected, the active document events fire, and the
                // undo manager switches to this control. Only then are command states,
                // TabPageChanged and AfterActiveDocumentChanged raised, so the UI is refreshed
                // last.
                ActiveDocumentWithEvent = newDocCtrl.Document;
                UndoRedoManager.Instance.CurrentDocumentControl = newDocCtrl;
                OnUpdateCommandUIStates();
                newDocCtrl.TabPageChanged();
                if (AfterActiveDocumentChanged != null)
                    AfterActiveDocumentChanged(this, null);
                newDocCtrl.UpdateCommandUI();
            }
            else
            {
                ActiveDocumentWithEvent = null;
                UndoRedoManager.Instance.CurrentDocumentControl = null;
            }

            // The menu items carry tab indexes in Tag, so they are rebuilt whenever the active tab
            // changes.
            RefreshWindowMenuItems(); 
            RefreshWindowRibbonItems();
        }

        /// <summary>
        /// A helper method for handling the layout of the document control.
        /// </summary>
        /// <param name="document"></param>
        protected bool OpenTab(Document document)
        {
            return OpenTab(document, true);
        }

        /// <summary>
        /// A helper method for handling the layout of the document control. 
        /// The overload with the 'activate' parameter allows to open the document control
        /// in a deactivated state.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="activate"></param>
        protected bool OpenTab(Document document, bool activate)
        {
            // The limit check runs before the null check, so a null document returns false instead
            // of throwing once too many tabs are open.
            if (!checkOpenTabLimit())
                return false;

            if (document == null)
                throw new Exception("Invalid document refrence.");

            DocumentControl ctrl = null;
            
            // Create a new document control for the document
            ctrl = ClientAppBase.Instance.DocTypeManager.CreateControl(document.GetType());

            // Render speedup, open project win. 
            if (document.GetType().ToString() == "RentaZo.Project.PMDashboardDocument" ||
                document.GetType().ToString() == "RentaZo.Project.TProDashboardDocument")
                GuiPerformanceHelper.AllowCommandUpdateInRentaZoApp = true;

            return finishOpenTab(document, activate, ctrl);
        }
        
        /// <summary>
        /// This is the part of document control init that know about the actual document control.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="activate"></param>
        /// <param name="newCtrl"></param>
        /// <returns></returns>
        private bool finishOpenTab(Document document, bool activate, DocumentControl newCtrl)
        {
            document.DocumentControl = newCtrl;
            newCtrl.Location = new System.Drawing.Point(0, 0);
            newCtrl.Dock = System.Windows.Forms.DockStyle.None;
            newCtrl.Document = document;
            newCtrl.setXmlInlineTagInfoForTranslationGrid();
            // Make document control invisible to avoid screen refresh
            //  on all tabs when in code we set ActiveTabIndex below
            newCtrl.Visible = false;

            // The document control must be set to the control's parent
            newCtrl.Parent = mainWindow;

            // The active document is set, and its events raised, before the tab exists. Handlers
            // of ActiveDocumentChanged must not expect the control to be on a tab yet.
            if (activate)
                ActiveDocumentWithEvent = document;

            bool isProjectHome =
               (document.GetType().Name == "ProjectDocument" ||
                document.GetType().Name.EndsWith("DashboardDocument") ||
                document.GetType().Name == "ServerProjectDocument"
               );

            // Home documents are recognised by type name. They go to the front of documents and
            // into the fixed main tab rather than a normal tab page.
            if (isProjectHome)
            {
                 // Set the title of the tab control page to the selected document's name
                documents.Insert(0, document);
                mainTabCtrl.MainTabPage = newCtrl;
                // The home tab cannot be closed, except for ProjectDocument, which enables the
                // close button again below.
                mainTabCtrl.EnableCloseButton = false;
                if (document.GetType().Name == "ProjectDocument")
                {
                    mainTabCtrl.MainTabTitle = RentaZoResourceManager.Instance.GetString("ProjectHome.Caption");
                    mainTabCtrl.EnableCloseButton = true;
                }
                else if (document.GetType().Name.EndsWith("DashboardDocument"))
                    mainTabCtrl.MainTabTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Caption");
                else if (document.GetType().Name == "ServerProjectDocument")
                    mainTabCtrl.MainTabTitle = RentaZoResourceManager.Instance.GetString("ServerProjectHome.Caption");
            }
            else
            {
                int newIndex;

                // Names are numbered per name, starting at the first duplicate. Opening "a" twice
                // gives the existing tab 1 and the new one 2; a third "a" gets 3. A null name is
                // looked up under the empty string.
                if (documentNameToLastIndexDictionary.TryGetValue(document.Name ?? string.Empty, out newIndex))
                {
                    document.SameNameIndex = newIndex + 1;
                    documentNameToLastIndexDictionary[document.Name ?? string.Empty] = newIndex + 1;
                }
                else
                {
                    // In order to optimize performance we search for the first DocumentControl only once, when for the first time we open a document with the same name as an existing one
                    DocumentControl firstDocumentControlWithThisDocumentsName = mainTabCtrl.GetDocumentControl(x => (x as DocumentControl)?.Document.Name?.Equals(document.Name) == true) as DocumentControl;

                    // This search runs only for the first duplicate of a name. After that the
                    // dictionary holds the last number handed out, so later duplicates skip the
                    // tab scan.
                    if (firstDocumentControlWithThisDocumentsName != null)
                    {
                        document.SameNameIndex = 2;
                        // The earlier tab is renumbered too, so FireDisplayNameChanged makes its
                        // title pick up the new suffix.
                        firstDocumentControlWithThisDocumentsName.Document.SameNameIndex = 1;
                        firstDocumentControlWithThisDocumentsName.Document.FireDisplayNameChanged();
                        documentNameToLastIndexDictionary[document.Name ?? string.Empty] = 2;
                    }
                }

                documents.Add(document);
                mainTabCtrl.AddDocumentPage(newCtrl, document.DisplayName, document.QualifiedName, document.FullPath);
                // Height is set after AddDocumentPage, because Top is only known once the control
                // sits on the page.
                newCtrl.Height = mainTabCtrl.Height - newCtrl.Top;
            }
            
            // A home document is always at tab 0; any other new tab is the last one, so the header
            // strip is scrolled to show it.
            if (activate)
            {
                if (isProjectHome)
                    mainTabCtrl.ActiveTabIndex = 0;
                else
                {
                    mainTabCtrl.ActiveTabIndex = mainTabCtrl.TabPageCount - 1;
                    mainTabCtrl.ScrollHeaderToRightEnd();
                }
            }

            if (AfterActiveDocumentChanged != null)
                AfterActiveDocumentChanged(this, null);

            // update the 'Window' menu
            RefreshWindowMenuItems(); 
            RefreshWindowRibbonItems();

            // Notify the control about its tabpage being created.
            newCtrl.FireCreatedOnTabPage();

            // Subscribed last, after the control is on its tab. CloseTab and
            // OnCloseDocumentInSeparateWindow unsubscribe it.
            document.DisplayNameChanged += document_DisplayNameChanged;

            return true;
        }

        private bool checkOpenTabLimit()
        {
            // The check is strictly greater than, so a tab can still be opened while the count
            // equals the limit. With 25 tabs a 26th opens; with 26 the next one is refused.
            if (mainTabCtrl.TabPageCount > openedTabLimit)
            {
                string message = RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.TooManyWindowOpen.Text");
                string caption = RentaZoResourceManager.Instance.GetString("ApplicationFramework.WindowManager.TooManyWindowOpen.Caption");
                MessageBoxEx.ShowFromUIThread(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void document_DisplayNameChanged(object sender, EventArgs e)
        {
            Document doc = sender as Document;
            if (doc == null)
                return;

            // Tab 0 is the fixed main tab that holds the home document, whose tab title is fixed.
            // The tab index is taken from the tab control itself, so it stays right even when no
            // home document is open.
            int index = mainTabCtrl.GetTabIndex(doc.DocumentControl);
            if (index == 0)
                return; // Home screen document

            mainTabCtrl.SetTabTitle(index, doc.DisplayName);
        }
        #endregion Tab control

        #region Open/ close/ save document
        /// <summary>
        /// A helper method for handling the layout of the document control after
        /// its document has been closed.
        /// </summary>
        /// <param name="document"></param>
        protected bool CloseTab(Document document, bool closeApp)
        {
            if (document == null)
                throw new Exception("Invalid document refrence.");
            // The index is read before DocumentControl is checked for null. While ShuttingDown, a
            // missing tab or control is not treated as an error.
            int tabPageIndex = mainTabCtrl.GetTabIndex(document.DocumentControl);

            if (!ShuttingDown)
                if (document.DocumentControl == null || tabPageIndex == -1)
                    throw new Exception("Tab page index of tab to be closed is -1, or DocumentControl is null");

            // The control may veto closing. Returning false here leaves the document, its tab and
            // the history untouched.
            if (!document.DocumentControl.Close(closeApp))
                return false;

            // The document is removed from the history before a successor is chosen, so it cannot
            // pick itself.
            recentDocuments.Remove(document);

            document.OnCloseDocument();

            document.DisplayNameChanged -= document_DisplayNameChanged;

            // Index 0 is the fixed home tab. Any other tab is removed, and if it was active, the
            // first document left in the activation history is activated before its page goes
            // away.
            if (tabPageIndex > 0)
            {
                // May be we are closing the active tab
                bool isActiveDocument = ActiveDocument == document;

                // calculate (another) document to be activated after closing the current one)
                Document selectedDocToBeActivated = recentDocuments.Items.FirstOrDefault();

                // if this was the active one, set the former one(recently activated) active (if still exists)
                if (isActiveDocument && (selectedDocToBeActivated != null && documents.Contains(selectedDocToBeActivated)))
                    OnActivateDocument(selectedDocToBeActivated);

                // close opened document page
                mainTabCtrl.RemoveDocumentPage(tabPageIndex);
            }
            else
            {
                // Closing the home document empties the main tab and puts the application name
                // back as its title.
                mainTabCtrl.MainTabPage = null;
                mainTabCtrl.MainTabTitle = AppDefines.AppName;
            }

            documents.Remove(document);

            // Throw away the document's statusbar items. This procedure is similar to
            // what we on MainTabControl.RemoveDocumentPage.
            // NOTE the event handlers of such items that weren't unsubscribed somewhere,
            // can cause the app to crash on reopening.
            foreach (ToolStripItem item in document.StatusStripItems)
            {
                // appStatusStrip must have been set through AppStatusStrip before any document
                // that has status strip items is closed.
                appStatusStrip.Items.Remove(item);
                item.Dispose();
            }

            // Dispose of the document control
            document.DocumentControl.Dispose();
            // The control is disposed after its tab page is removed and after OnCloseDocument has
            // run.
            document.DocumentControl = null;

            // Determine document to be active if we are closing the one which are closing
            if (ActiveDocument == document)
            {
                // Fallback when no history entry took over: the last document in documents that
                // still has a tab becomes active, or null if none does.
                Document aDocumentToBeActiveAfterClose = null;

                foreach (Document actDoc in documents)
                    if (mainTabCtrl.GetTabIndex(actDoc.DocumentControl) != -1)
                        aDocumentToBeActiveAfterClose = actDoc;

                ActiveDocumentWithEvent = aDocumentToBeActiveAfterClose;
            }

            OnUpdateCommandUIStates();

            // update the 'Window' menu
            RefreshWindowMenuItems(); 
            RefreshWindowRibbonItems();

            // The sender of DocumentClosed is the closed document, not this manager.
            if (DocumentClosed != null)
                DocumentClosed(document, null);

            // Cleanup runs after DocumentClosed handlers, so they can still reach the document
            // before collection is triggered.
            Bridarix.Utils.GUI.UnhookSystemEventUserPreferenceChangedEvent.UnhookObject(null);
            DelayedGarbageCollector.Trigger();

            return true;
        }

        #endregion

        #region Window Menu Management

        /// <summary>
        /// Initialize the View menu base; this must be called after the main windows is inited
        /// witht the modules loaded
        /// Note! This method must be called anytime after all the modules are loaded
        /// but before the first ActivateDocument call.
        /// </summary>
        protected void InitWindowMenu()
        {

            //
            //	Init Opened Tabs menu
            //
            InitOpenedTabsMenu();

            //
            //	Init View menu (to be removed)
            //
            viewMenu = null;
            firstWindowMenuItemIndex = 0;
            // Determine view menu and its items
            // Note: this may not be the final solution.
            // Ideally we could add our windows menu to the view menu by reflection only if
            // ApplicationShell defines it in its code. We could also provide the menu item index
            // with a keyword in ApplicationShell's menu.
            FieldInfo[] fi = mainWindow.GetType().GetFields(
                BindingFlags.NonPublic
                | BindingFlags.Instance
                | BindingFlags.Public);
            // Reflection looks only at fields of the window's runtime type. Private fields of its
            // base classes are not returned by GetFields, so m_View must be declared on that type
            // or be non-private.
            for (int i = 0; i < fi.Length; i++)
            {
                object menuObj = fi[i].GetValue(mainWindow);
                string fieldName = fi[i].Name;
                ToolStripMenuItem m = menuObj as ToolStripMenuItem;
                if (m != null && fieldName == "m_View")
                {
                    viewMenu = m;
                    break;
                }
            }

            if (viewMenu == null)
                return;
            // The +1 leaves room for the separator that RefreshWindowMenuItems adds before the
            // document list.
            firstWindowMenuItemIndex = viewMenu.DropDownItems.Count + 1;
        }

        protected void InitOpenedTabsMenu()
        {
            firstWindowMenuItemIndex = 0;
            // Determine view menu and its items
            // Note: this may not be the final solution.
            // Ideally we could add our windows menu to the view menu by reflection only if
            // ApplicationShell defines it in its code. We could also provide the menu item index
            // with a keyword in ApplicationShell's menu.
            FieldInfo[] fi = mainWindow.GetType().GetFields(
                BindingFlags.NonPublic
                | BindingFlags.Instance
                | BindingFlags.Public);
            this.openedTabsMenu = null;
            for (int i = 0; i < fi.Length; i++)
            {
                object menuObj = fi[i].GetValue(mainWindow);
                string fieldName = fi[i].Name;
                // Both the field name and the type must match; a field named bsiDocuments of
                // another type is ignored.
                if (menuObj is BarSubItem && fieldName == "bsiDocuments")
                {
                    this.openedTabsMenu = (BarSubItem)menuObj;
                    break;
                }
            }

            if (viewMenu == null)
                return;
            firstWindowMenuItemIndex = viewMenu.DropDownItems.Count + 1;
        }

        private void RefreshWindowMenuItems()
        {
            // View menu
            if (viewMenu != null)
            {
                // first remove all items after the first...
                ArrayList removeItems = new ArrayList();
                // Items are collected first and removed afterwards, because removing while
                // indexing would shift the later items.
                for (int i = firstWindowMenuItemIndex; i < viewMenu.DropDownItems.Count; i++)
                    removeItems.Add(viewMenu.DropDownItems[i]);
                foreach (Object remo in removeItems)
                    viewMenu.DropDownItems.Remove((ToolStripItem)remo);

                // remove extra separators at the end of the menu
                while (viewMenu.DropDownItems[viewMenu.DropDownItems.Count - 1] is ToolStripSeparator)
                    viewMenu.DropDownItems.RemoveAt(viewMenu.DropDownItems.Count - 1);

                // Tab 0, the home tab, is never listed, so the separator and list appear only when
                // there are tabs beyond it.
                if (mainTabCtrl.TabPageCount > 1)
                    // First item on the windows list. Always be there when more than 1 opened documents
                    viewMenu.DropDownItems.Add(new ToolStripSeparator());

                // ...and re-create list of opened documents
                for (int i = 1; i < mainTabCtrl.TabPageCount; i++)
                {
                    string docTitle = mainTabCtrl.GetTabTitle(i);

                    ToolStripMenuItem winMenuItem = new ToolStripMenuItem(docTitle, null, OnWindowMenuClicked);
                    // Tag holds the tab index at build time. It is only valid until the next
                    // refresh.
                    winMenuItem.Tag = i;
                    if (i == mainTabCtrl.ActiveTabIndex)
                        winMenuItem.Checked = true;
                    viewMenu.DropDownItems.Add(winMenuItem);
                }

                CommandManager.Instance.CurrentWindowCommandManager.PurgeMenuSplitters();
            }
        }

        private void RefreshWindowRibbonItems()
        {
            // 'Opened Docs' ribbon menu: one item a document tab, like the View menu's list
            if (openedTabsMenu == null)
                return;
            openedTabsMenu.ItemLinks.Clear();
            for (int i = 1; i < mainTabCtrl.TabPageCount; i++)
            {
                BarCheckItem item = new BarCheckItem { Caption = mainTabCtrl.GetTabTitle(i), Tag = i, Checked = i == mainTabCtrl.ActiveTabIndex };
                item.ItemClick += onRibbonWindowMenuClicked;
                openedTabsMenu.ItemLinks.Add(item);
            }
        }

        private void onRibbonWindowMenuClicked(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (e.Item is BarCheckItem)
            {
                BarCheckItem itemClicked = (BarCheckItem)e.Item;
                // Tag must hold an int tab index; the cast throws otherwise.
                if (itemClicked.Tag != null)
                    this.mainTabCtrl.ActiveTabIndex = (int)itemClicked.Tag;
            }
        }

        /// <summary>
        /// Event handler for the windows menu whenever an opened document menu item is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowMenuClicked(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem itemClicked = (ToolStripMenuItem)sender;
                // Only items that currently belong to the View menu are acted on.
                if (itemClicked.OwnerItem == viewMenu && itemClicked.Tag != null)
                {
                    this.mainTabCtrl.ActiveTabIndex = (int)itemClicked.Tag;
                }
            }
        }

        #endregion

        /// <summary>
        /// Shows a document in the main window, with the proper control, and thus in a tab page.
        /// </summary>
        /// <param name="document">document object to be shown</param>
        public bool OnShowDocument(Document document, bool activate = true)
        {
            mainWindow.Show();

            // An already open document is only activated, so the tab limit does not apply, and
            // true is returned even when activate is false.
            if (documents.Contains(document))
            {
                if (activate == true)
                    OnActivateDocument(document);
                
                return true;
            }

            return OpenTab(document, activate);
        }

        /// <summary>
        /// Shows a document from a loader in the main window, with the proper control, and thus in a tab page.
        /// The document is passed to the loader as a parameter.
        /// </summary>
        /// <param name="documentLoader">optional loader to be passed to document before control creation</param>
        /// <param name="docType">the type of the loaded document - needed for the control to be created before the document is loaded</param>
        public bool OnShowDocument(LazyDocumentLoader documentLoader, Type docType, bool activate)
        {
            mainWindow.Show();

            if (!checkOpenTabLimit())
                return false;

            DocumentControl ctrl = null;

            // Create a new document control for the document
            ctrl = ClientAppBase.Instance.DocTypeManager.CreateControl(docType);
            // The control is created from docType before the loader's document is read, so it can
            // exist before the document is loaded.
            ctrl.Visible = false;

            // Returns false when the loader holds no document, after the limit check has already
            // passed.
            if (documentLoader.Document == null)
            {
                ctrl.Dispose();
                return false;
            }

            return finishOpenTab(documentLoader.Document, activate, ctrl);
        }

        /// <summary>
        /// Shows a document in a separate SeparateDocumentWindow window
        /// </summary>
        /// <param name="window"></param>
        /// <param name="document"></param>
        public void OnShowDocumentInSeparateWindow(ISeparateDocumentWindow window, Document document)
        {
            DocumentControl ctrl = null;

            // Create a new document control for the document
            ctrl = ClientAppBase.Instance.DocTypeManager.CreateControl(document.GetType());

            // Associate the document and its control
            document.DocumentControl = ctrl;
            ctrl.Document = document;
            ctrl.setXmlInlineTagInfoForTranslationGrid();

            // The document is not added to documents or to a tab, so neither the tab limit nor
            // same-name numbering applies. ShowDialog blocks until the window closes.
            window.SetDocumentControl(ctrl);
            window.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
        }

        /// <summary>
        /// Creates a document's control, but does not show it or create a document tab. A later call 
        /// to OnShowDocument is required to actually present the document to the user.
        /// </summary>
        /// <param name="document">Document object to create the control for</param>
        public void OnPrepareDocument(Document document)
        {
            if (document == null)
                throw new Exception("Invalid document refrence.");

            DocumentControl ctrl = null;

            // Create a new document control for the document
            ctrl = ClientAppBase.Instance.DocTypeManager.CreateControl(document.GetType());

            // Associate the document and its control
            document.DocumentControl = ctrl;
            ctrl.Document = document;
        }

        /// <summary>
        /// Hides a document.
        /// </summary>
        /// <param name="document">document object to be hidden</param>
        public void OnHideDocument(Document document, bool closeApp)
        {
            CloseTab(document, closeApp);
        }

        /// <summary>
        /// Hide active document.
        /// </summary>
        public void OnHideActiveDocument(bool closeApp)
        {
            if (ActiveDocument != null)
                CloseTab(ActiveDocument, closeApp);
        }

        /// <summary>
        /// Makes a document active and brings its window to front
        /// </summary>
        /// <param name="document">document object to be activated</param>
        public void OnActivateDocument(Document document)
        {
            if (document == null)
                throw new Exception("Invalid document refrence.");

            // Throws for a document whose control is not on a tab, such as one shown in a separate
            // window or only prepared.
            int tabPageIndex = mainTabCtrl.GetTabIndex(document.DocumentControl);
            if (tabPageIndex == -1)
                throw new Exception("Control is not a tab");

            mainTabCtrl.ActiveTabIndex = tabPageIndex;
            ActiveDocumentWithEvent = document;
        }

        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
        }

        public void OnProjectOpenedHandler(object sender, EventArgs e)
        {
            // Only the counters are reset. Documents already open keep their SameNameIndex.
            documentNameToLastIndexDictionary = new Dictionary<string, int>();
        }

        /// <summary>
        /// Creates a new document
        /// </summary>
        /// <param name="document">Type object with document type information</param>
        /// <param name="documentName">name of the new document</param>
        public Document OnNewDocument(Type documentType, string defaultName)
        {
            return OnNewDocument(documentType, defaultName, null);
        }

        /// <summary>
        /// Creates a new document
        /// </summary>
        /// <param name="document">Type object with document type information</param>
        /// <param name="documentName">name of the new document</param>
        /// <param name="docEnvironment">Document environment interface</param>
        public Document OnNewDocument(Type documentType, string defaultName, IDocumentEnvironment docEnvironment)
        {
            return ClientAppBase.Instance.DocTypeManager.CreateDocument(documentType, defaultName, docEnvironment);
        }
        
        /// <summary>
        /// Opens a document
        /// </summary>
        /// <param name="filename">name of the document's file</param>
        public Document OnOpenDocument(string filename)
        {
            return ClientAppBase.Instance.DocTypeManager.OpenDocument(filename);
        }

        /// <summary>
        /// Opens a document with extra opening parameters.
        /// </summary>
        /// <param name="openParam">document's file name and opening parameters</param>
        public Document OnOpenDocument(IDocumentOpenParam openParam)
        {
            return ClientAppBase.Instance.DocTypeManager.OpenDocument(openParam);
        }

        /// <summary>
        /// Opens a document with the given parameter.
        /// </summary>
        /// <param name="fileExtension">the extension of the type of the document</param>
        /// <param name="openParam">document open param</param>
        /// <returns></returns>
        public Document OnOpenDocument(string fileExtension, object openParam)
        {
            return ClientAppBase.Instance.DocTypeManager.OpenDocument(fileExtension, openParam);
        }

        /// <summary>
        /// Closes a document. The document's UI is closed, also.
        /// </summary>
        /// <param name="document">Document object to be closed</param>
        public void OnCloseDocument(Document document, bool closeApp = false)
        {
            if (document == null)
                throw new Exception("Invalid document refrence.");
            
            // A document without a control has no tab, so only the document itself is closed.
            if (document.DocumentControl != null)
                OnHideDocument(document, closeApp);
            else
                document.OnCloseDocument();
        }

        /// <summary>
        /// Closes a document visible in a separate window.
        /// </summary>
        /// <param name="document">Document object to be closed</param>
        public void OnCloseDocumentInSeparateWindow(Document document)
        {
            if (document == null)
                throw new Exception("Invalid document refrence.");
            
            if (document.DocumentControl != null)
            {
                // The control may veto closing; nothing is changed then. Its control is dropped
                // here but not disposed.
                if (!document.DocumentControl.Close(false))
                    return;

                document.DocumentControl = null;
                System.GC.Collect();
            }

            document.OnCloseDocument();
            document.DisplayNameChanged -= document_DisplayNameChanged;
            
            if (DocumentClosed != null)
                DocumentClosed(document, null);
        }

        /// <summary>
        /// Saves a document.
        /// </summary>
        /// <param name="document">document object to be saved</param>
        /// <param name="projectDirectory">current project direcotry</param>
        public bool OnSaveDocument(Document document, string projectDirectory)
        {
            return ClientAppBase.Instance.DocTypeManager.SaveDocument(document, projectDirectory);
        }

        /// <summary>
        /// Tells the app it's time to update the UI states of commands and buttons, controls.
        /// </summary>
        public event EventHandler UpdateCommandUIStates;

        /// <summary>
        /// Fires the LicensesUpdated and the UpdateCommandUIStates events.
        /// </summary>
        public void OnLicensesUpdated()
        {
            // LicensesUpdated handlers run before command states are refreshed, so the refresh
            // sees the new licenses.
            if (LicensesUpdated != null)
                LicensesUpdated(this, EventArgs.Empty);

            if (UpdateCommandUIStates != null)
                UpdateCommandUIStates(this, EventArgs.Empty);
        }

        public event EventHandler LicensesUpdated;

        #region Event handlers for determining when the main window is active.
        private void Application_EnterThreadModal(object sender, EventArgs e)
        {
            isModalWindowOpened = true;
        }
        
        private void Application_LeaveThreadModal(object sender, EventArgs e)
        {
            isModalWindowOpened = false;
        }

        private void mainWindow_Activated(object sender, EventArgs e)
        {
            mainWndActive = true;
        }

        private void mainWindow_Deactivate(object sender, EventArgs e)
        {
            mainWndActive = false;
        }
        #endregion

        /// <summary>
        /// Marks a command control as the currently active one, that is not a 
        /// tab page.
        /// </summary>
        /// <param name="cc"></param>
        internal void EnterActiveNonTabbedCommandControl(MainWindowCommandControl cc)
        {
            activeNonTabbedCommandControl = cc;
            OnUpdateCommandUIStates();
        }

        /// <summary>
        /// Marks that there's no currently active non-tabbed command control.
        /// </summary>
        internal void LeaveActiveNonTabbedCommandControl()
        {
            activeNonTabbedCommandControl = null;
            OnUpdateCommandUIStates();
        }

        public void Dispose()
        {
        }

        ~MainWindowManager()
        {
            Dispose();
        }
    }

    [Serializable]
    public class RentazoDemoException : ApplicationException
    {
        public RentazoDemoException() { }
        /// <summary>
        /// Serialization constructor required for a [Serializable] exception to be deserialized.
        /// </summary>
        protected RentazoDemoException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
