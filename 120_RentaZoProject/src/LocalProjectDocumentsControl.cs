using System;
using System.Linq;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Project
{
    /// <summary>
    /// The Translations page of the local project's window: the translation document list and the
    /// view list, each on its own tab. CategoryPageHandler creates it; ProjectControl fills it.
    /// </summary>
    public class LocalProjectDocumentsControl : UserControl, ISelectableCategoryTabPage
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        internal LocalProjectSourceFilesControl Documents { get; } = new LocalProjectSourceFilesControl { Dock = DockStyle.Fill };

        internal LocalProjectViewsControl Views { get; } = new LocalProjectViewsControl { Dock = DockStyle.Fill };

        internal bool IsViewsActive => tabs.SelectedIndex == 1;

        public LocalProjectDocumentsControl()
        {
            tabs.TabPages.Add(new TabPage(RentaZoResourceManager.Instance.GetString("Project.Translations")));
            tabs.TabPages.Add(new TabPage(RentaZoResourceManager.Instance.GetString("Project.Views")));
            tabs.TabPages[0].Controls.Add(Documents);
            tabs.TabPages[1].Controls.Add(Views);
            Controls.Add(tabs);
        }

        internal void Initialize(ProjectDocument projectDocument)
        {
            Documents.Initialize(projectDocument);
            Views.Initialize(projectDocument);
        }

        internal void ShowViews(bool views)
        {
            tabs.SelectedIndex = views ? 1 : 0;
        }

        // What ProjectControl asks of the two lists. ProjectControl calls only these, so that its methods compile where the
        // lists' WPF host does not load (Mono's JIT loads the classes that a method calls into when it compiles it).

        internal IDocumentInfo[] GetSelectedDocumentsAndDivisions() => Documents.GetSelectedDocumentsAndDivisions();

        internal ProjectTranslationDocumentInfo[] GetSelectedNamedViews() => Views.GetSelectedDocuments().ToArray();

        internal string CurrentTargetLangIsoCode
        {
            set
            {
                Documents.CurrentTargetLangIsoCode = value;
                Views.CurrentTargetLangIsoCode = value;
            }
        }

        internal void ReInitDocumentLists()
        {
            Documents.ReInitDocumentList();
            Views.ReInitDocumentList();
        }

        internal void ReInitViewList() => Views.ReInitDocumentList();

        internal void RefreshAllDocuments()
        {
            Documents.RefreshAllDocuments();
            Views.RefreshAllDocuments();
        }

        internal void OnProjectUsersChanged()
        {
            Documents.OnProjectUsersChanged();
            Views.OnProjectUsersChanged();
        }

        internal void GoToDocument(Guid documentGuid)
        {
            ShowViews(false);
            Documents.GoToDocument(documentGuid);
        }

        internal bool OpenDocumentOrViewByGuid(Guid documentGuid) => Documents.OpenDocumentOrViewByGuid(documentGuid);

        // The document list's handlers of the commands that ProjectControl binds for this page.

        internal void ImportDocument() => Documents.ImportDocument();

        internal void ImportDocumentWithOptions() => Documents.ImportDocumentWithOptions();

        internal void ImportDocumentFolderStructure() => Documents.ImportDocumentFolderStructure();

        internal void ExportStoredPath() => Documents.ExportSelectedTranslationDocuments(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes.StoredPath);

        internal void ExportDialog() => Documents.ExportSelectedTranslationDocuments(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes.Dialog);

        internal void ExportBilingual() => Documents.handleExportBilingual();

        internal void DeliverProject() => Documents.handleDeliverProject();

        internal void HistoryReports() => Documents.OnHistoryReports();

        internal void TranscribeImages() => Documents.handleTranscribeImages();

        internal void ExportImageLocalizationPack() => Documents.handleExportImageLocalizationPack();

        internal void ImportImageLocalizationPack() => Documents.handleImportImageLocalizationPack();

        internal void UnInit()
        {
            Documents.UnInit();
            Views.UnInit();
        }

        public void BeforeSelected()
        {
        }

        public void AfterSelected()
        {
            (IsViewsActive ? Views : Documents).FocusDocumentGrid();
        }

        public void OnUnselected()
        {
        }
    }
}
