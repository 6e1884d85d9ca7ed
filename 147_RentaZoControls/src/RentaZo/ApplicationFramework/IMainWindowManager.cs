/*
 * Declares the main window's document manager. It tracks the opened, active, dashboard and project
 * documents, and it shows, hides, activates, creates, opens, saves and closes them. It raises
 * events around active-document changes, document closing, command UI updates and license updates,
 * and it lets callers run actions in the main window synchronously or asynchronously.
 * InitAfterModulesLoaded and Uninitialize bracket its working life, and it is disposable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
    public interface IMainWindowManager : IDisposable
    {
        bool ShuttingDown { get; set; }
        Document ActiveDocument { get; }
        MainWindowCommandControl ActiveCommandControl { get; }
        MainWindowCommandControl ActiveNonTabbedCommandControl { get; }
        Document[] OpennedDocuments { get; }
        StatusStrip AppStatusStrip { set; }
        DocumentCollection Documents { get; }
        Document DashboardDocument { get; }
        Document ProjectDocument { get; }
        RentaZo.Controls._AppFx_.Command.ICommandHandler MainWindowLevelCommandHandler { get; }

        event EventHandler ActiveDocumentChanging;
        event EventHandler ActiveDocumentChanged;
        event EventHandler AfterActiveDocumentChanged;
        event EventHandler DocumentClosed;
        event EventHandler UpdateCommandUIStates;
        event EventHandler LicensesUpdated;

        void InitAfterModulesLoaded();
        /// <summary>
        /// Both methods take a predicate over opened documents; the first returns one match, the
        /// second every match.
        /// </summary>
        Document GetFirstMatchingOpenedDocument(Func<Document, bool> conditionFunc);
        List<Document> GetAllMatchingOpenedDocuments(Func<Document, bool> conditionFunc);
        Document GetDocumentByIndex(int docIX);
        bool GetIsMainWindowBusy();
        void ActivateWindow();
        void CloseRentaZo();
        /// <summary>
        /// The optional flags control activating and restoring the window, allowing a synchronous
        /// wait, and logging any modal forms already open.
        /// </summary>
        bool TryExecuteAsyncInMainWindow(Action action, bool activateMainWindow = true, bool restoreWindowState = false,
            bool synchronousWaitSupported = false, bool logExistingModalForms = false);
        bool TryExecuteSyncInMainWindow(Action action, bool activateMainWindow = true);
        /// <summary>
        /// Registers how a document type maps for later creation and opening.
        /// </summary>
        void AddDocumentTypeMapping(Type docType, DocumentTypeMapping mapping);
        List<MainWindowCommandControl> GetListOfVisibleCommandControls();
        void UpdateMainTabUI();
        void Uninitialize();
        bool OnShowDocument(Document document, bool activate = true);
        /// <summary>
        /// Overload that takes a lazy loader and a document type in place of a built document.
        /// </summary>
        bool OnShowDocument(LazyDocumentLoader documentLoader, Type docType, bool activate);
        void OnShowDocumentInSeparateWindow(ISeparateDocumentWindow window, Document document);
        void OnPrepareDocument(Document document);
        void OnHideDocument(Document document, bool closeApp);
        void OnHideActiveDocument(bool closeApp);
        void OnActivateDocument(Document document);
        void OnProjectOpenedHandler(object sender, EventArgs e);
        /// <summary>
        /// The overloads differ only in whether a document environment is supplied.
        /// </summary>
        Document OnNewDocument(Type documentType, string defaultName);
        Document OnNewDocument(Type documentType, string defaultName, IDocumentEnvironment docEnvironment);
        /// <summary>
        /// Documents can be opened by file name, by an open-parameter object, or by file extension
        /// with an untyped parameter.
        /// </summary>
        Document OnOpenDocument(string filename);
        Document OnOpenDocument(IDocumentOpenParam openParam);
        Document OnOpenDocument(string fileExtension, object openParam);
        /// <summary>
        /// closeApp defaults to false, so a plain call closes the document without closing the
        /// application.
        /// </summary>
        void OnCloseDocument(Document document, bool closeApp = false);
        void OnCloseDocumentInSeparateWindow(Document document);
        bool OnSaveDocument(Document document, string projectDirectory);
        void OnLicensesUpdated();
    }
}
