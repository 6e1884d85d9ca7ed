using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF.CategorySelector;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project.TabDocuments;

namespace RentaZo.Project
{
    /// <summary>
    /// The window of an open local project (DocTypeManager maps ProjectDocument to it): the
    /// target-language selector, a tab for each category page that CategoryPageHandler creates, and
    /// the Translations page with the document and view lists.
    /// </summary>
    public class ProjectControl : ProjectControlBase
    {
        /// <summary>
        /// The Translations page lists the documents and views, and the People page the users, in WPF grids hosted by
        /// ElementHost; where that host does not load (Mono has no WPF), the project home opens without those two pages, on
        /// its Overview.
        /// </summary>
        private static readonly bool wpfHostLoads = Type.GetType("System.Windows.Forms.Integration.ElementHost, WindowsFormsIntegration, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null;

        private static readonly MainCatSelectorCategories[] categories = new[]
        {
            MainCatSelectorCategories.Overview, MainCatSelectorCategories.Translations, MainCatSelectorCategories.Translation,
            MainCatSelectorCategories.Terminology, MainCatSelectorCategories.ReferenceDocuments, MainCatSelectorCategories.Muses,
            MainCatSelectorCategories.People, MainCatSelectorCategories.Settings
        }.Where(c => wpfHostLoads || (c != MainCatSelectorCategories.Translations && c != MainCatSelectorCategories.People)).ToArray();

        private readonly Label lblTargetLang = new Label { AutoSize = true, Dock = DockStyle.Left };
        private readonly ComboBox cmbTargetLang = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, Width = 200 };
        private readonly TabControl tabCategories = new TabControl { Dock = DockStyle.Top, Height = 24 };
        private readonly Panel pnlMainCategory = new Panel { Dock = DockStyle.Fill };
        private CategoryPageHandler pages;
        private ISelectableCategoryTabPage currentPage;
        private MainCatSelectorCategories currentCategory;

        /// <summary>Registered by the QA module on the project's QA settings link.</summary>
        public event ProjectQASettingsEventHandler ProjectQASettings_LinkedClicked;

        public ProjectControl()
        {
            lblTargetLang.Text = RentaZoResourceManager.Instance.GetString("Project.TargetLanguage");
            Panel top = new Panel { Dock = DockStyle.Top, Height = 26 };
            top.Controls.Add(cmbTargetLang);
            top.Controls.Add(lblTargetLang);
            foreach (MainCatSelectorCategories category in categories)
                tabCategories.TabPages.Add(RentaZoResourceManager.Instance.GetString("Project.Category." + category));
            Controls.Add(pnlMainCategory);
            Controls.Add(tabCategories);
            Controls.Add(top);
            cmbTargetLang.SelectedIndexChanged += (s, e) =>
            {
                Language lang = cmbTargetLang.SelectedItem as Language;
                if (Document != null && Document.CurrentTargetLangCode != lang?.LangCode)
                    Document.CurrentTargetLang = lang;
            };
            tabCategories.SelectedIndexChanged += (s, e) => selectCategory(categories[tabCategories.SelectedIndex]);
        }

        public new ProjectDocument Document => (ProjectDocument)document;

        /// <summary>The server selected on the main window; the settings page lists its resources.</summary>
        public string ServerAddress { get; private set; }

        protected override ComboBox ComboCurrentTargetLang => cmbTargetLang;

        protected override Label LabelTargetLang => lblTargetLang;

        private LocalProjectDocumentsControl translations => wpfHostLoads ? pages.ProjectTranslationsControl : null;

        protected override void OnDocumentAttached()
        {
            base.OnDocumentAttached();
            if (Document == null || pages != null)
                return;
            ServerAddress = ClientApplication.Instance.SelectedServerOnMainWindow;
            pages = new CategoryPageHandler(this, pnlMainCategory);
            translations?.Initialize(Document);
            InitCommandTable();
            UpdateCurrentLanguageSelector();
            SelectLangInLanguageSelector(Document.CurrentTargetLangCode);
            showCategory(wpfHostLoads ? MainCatSelectorCategories.Translations : MainCatSelectorCategories.Overview);
        }

        /// <summary>
        /// Adds a target language to the project (local copy sync) and shows it in the language selector,
        /// keeping the language chosen there. Written from its callers.
        /// </summary>
        public void AddLanguage(AddLanguageOptions options)
        {
            var currentTargetLangCode = Document.CurrentTargetLangCode;
            Document.AddLanguage(options);
            UpdateCurrentLanguageSelector();
            SelectLangInLanguageSelector(currentTargetLangCode);
            OnProjectLanguagesChanged();
        }

        /// <summary>
        /// The project-level commands that this window handles: the tracked changes analysis, LQA and edit distance
        /// statistics open their dialogs on the project; statistics and pre-translation run their controllers on it; Run QA
        /// goes through the QA module's licence check. The commands whose work the Translations page does (import, export,
        /// delivery, history, images) go to its document list's handlers, where that page loads. Export with leverage,
        /// snapshots, the Images menu and generative AI translation have no handler for a local project in any part.
        /// </summary>
        protected override void InitCommandTable()
        {
            addCommandBindingWithAction(AppCommands.TrackedChangesAnalysis, () =>
            {
                using (var form = new RentaZo.Project.Dialogs.TrackedChangesAnalysisReportForm())
                {
                    form.ConfigureForLocalProject(Document);
                    form.ShowDialog(ParentForm);
                }
            });
            addCommandBindingWithAction(AppCommands.Statistics, () => PreTranslateAndStatisticsController.ExecuteStatisticsOnClient(ParentForm, Document));
            addCommandBindingWithAction(AppCommands.PreTranslateAll, () => PreTranslateAndStatisticsController.ExecutePreTranslationAndStatistics(ParentForm, Document));
            addCommandBindingWithHandler(AppCommands.RunQA, new RentaZo.QA.QAModule().handleRunQA);
            addCommandBindingWithAction(AppCommands.LQAStatistics, () =>
            {
                using (var form = new RentaZo.Project.Dialogs.LQAStatisticsForm())
                {
                    form.SetLocalProjectDocument(Document);
                    form.ShowDialog(ParentForm);
                }
            });
            addCommandBindingWithAction(AppCommands.EditDistanceStatistics, () =>
            {
                using (var form = new RentaZo.Project.Dialogs.EditDistanceStatisticsForm(Document))
                    form.ShowDialog(ParentForm);
            });
            if (translations == null)
                return;
            addCommandBindingWithAction(AppCommands.ImportDocument, () => translations.ImportDocument());
            addCommandBindingWithAction(AppCommands.ImportDocumentWithOptions, () => translations.ImportDocumentWithOptions());
            addCommandBindingWithAction(AppCommands.ImportDocumentFolderStructure, () => translations.ImportDocumentFolderStructure());
            addCommandBindingWithAction(AppCommands.ExportStoredPath, () => translations.ExportStoredPath());
            addCommandBindingWithAction(AppCommands.ExportDialog, () => translations.ExportDialog());
            addCommandBindingWithAction(AppCommands.ExportBilingual, () => translations.ExportBilingual());
            addCommandBindingWithAction(AppCommands.DeliverProject, () => translations.DeliverProject());
            addCommandBindingWithAction(AppCommands.HistoryReports, () => translations.HistoryReports());
            addCommandBindingWithAction(AppCommands.TranscribeImages, () => translations.TranscribeImages());
            addCommandBindingWithAction(AppCommands.ExportImageLocalizationPack, () => translations.ExportImageLocalizationPack());
            addCommandBindingWithAction(AppCommands.ImportImageLocalizationPack, () => translations.ImportImageLocalizationPack());
        }

        protected override bool OnClose(bool closeApp)
        {
            if (pages != null)
            {
                pages.OnClose();
                translations?.UnInit();
            }
            return base.OnClose(closeApp);
        }

        private void showCategory(MainCatSelectorCategories category)
        {
            if (!categories.Contains(category))
                return;
            tabCategories.SelectedIndex = Array.IndexOf(categories, category);
            selectCategory(category);
        }

        private void selectCategory(MainCatSelectorCategories category)
        {
            if (pages == null || (currentPage != null && category == currentCategory))
                return;
            ISelectableCategoryTabPage page = pages.selectedCategoryTabPage(category);
            if (currentPage != null && currentPage != page)
            {
                currentPage.OnUnselected();
                ((Control)currentPage).Visible = false;
            }
            currentCategory = category;
            currentPage = page;
            page.BeforeSelected();
            switch (category)
            {
                case MainCatSelectorCategories.Translation: pages.OnTMTabSelected(); break;
                case MainCatSelectorCategories.Terminology: pages.OnTBTabSelected(); break;
                case MainCatSelectorCategories.Settings: pages.OnProjectSettingsTabSelected(); break;
                case MainCatSelectorCategories.ReferenceDocuments: pages.OnReferenceDocumentsTabSelected(); break;
                case MainCatSelectorCategories.Muses: pages.OnMusesTabSelected(); break;
            }
            ((Control)page).Visible = true;
            page.AfterSelected();
            updateCategoryRelatedCommandUI();
        }

        /// <summary>Commands go to the page shown (its ribbon tab and grid commands) besides this control.</summary>
        public override IEnumerable<CommandControl> GetActiveChildren()
        {
            if (currentPage is CommandControl commandPage)
                return new[] { commandPage };
            return new CommandControl[0];
        }

        public bool IsTranslationPanelActive()
        {
            return currentCategory == MainCatSelectorCategories.Translations && !translations.IsViewsActive;
        }

        public bool IsViewPanelActive()
        {
            return currentCategory == MainCatSelectorCategories.Translations && translations.IsViewsActive;
        }

        /// <summary>Null unless the document list is shown and has a selection.</summary>
        public IDocumentInfo[] GetSelectedDocumentsAndDivisions()
        {
            return IsTranslationPanelActive() ? translations.GetSelectedDocumentsAndDivisions() : null;
        }

        /// <summary>Null unless the view list is shown.</summary>
        public ProjectTranslationDocumentInfo[] GetSelectedNamedViews()
        {
            return IsViewPanelActive() ? translations.GetSelectedNamedViews() : null;
        }

        public void UpdateCommandUIPublic()
        {
            UpdateCommandUI();
        }

        public void UpdateCommandUiRelatedToDocSelection()
        {
            UpdateCommandUI();
            AppModel.Instance.CommandManager.UpdateCommandUIStates();
        }

        public void ReInitTranslationLists()
        {
            translations?.ReInitDocumentLists();
        }

        public void RefreshTranslationLists()
        {
            translations?.RefreshAllDocuments();
        }

        public void UpdateTranslationList()
        {
            RefreshTranslationLists();
        }

        /// <summary>Shows the project's progress on the status bar again (when no translation document is active).</summary>
        public void updateUiStatusbar()
        {
            Document?.UpdateStatusBarText();
        }

        /// <summary>The MT settings page shows the project's MT settings again (after a sync changed them).</summary>
        public void RefreshMTSettingsControl()
        {
            pages?.RefreshMTSettingsControl();
        }

        /// <summary>
        /// Shows the monolingual review session of the active translation document (else of the first selected document that
        /// has one, else the project's only session): its open review window, or opens it. The command is enabled while the
        /// project has review sessions (TranslationControl). Written from its caller, RentaZoDefaultCommandHandler.
        /// </summary>
        public void OnMonolingualReview()
        {
            var sessions = Document.MonoLingReviewSessionsManager.Sessions.ToList();
            Guid? documentGuid = (MainWindowManager.Instance.ActiveDocument as RentaZo.Translation.TranslationDocument)?.DocumentGuid;
            RentaZo.MonolingualReview.MRSessionInfo session = sessions.FirstOrDefault(s => s.DocumentGuid == documentGuid)
                ?? (Document.SelectedTranslationDocuments ?? new ProjectTranslationDocumentInfo[0])
                    .Select(d => sessions.FirstOrDefault(s => s.DocumentGuid == d.DocumentGuid)).FirstOrDefault(s => s != null)
                ?? (sessions.Count == 1 ? sessions[0] : null);
            if (session == null)
                return;
            Document.ShowMonolingualReviewSession(session);
        }

        public void OnCurrentTargetLanguageChanged()
        {
            SelectLangInLanguageSelector(Document.CurrentTargetLangCode);
            if (translations != null)
                translations.CurrentTargetLangIsoCode = Document.CurrentTargetLangCode;
        }

        /// <summary>
        /// The lists show the users of each document; with raiseDomainEvent the change is also
        /// announced to every listener of the project (the pages that list the project's users).
        /// </summary>
        public void OnProjectUsersChanged(bool raiseDomainEvent)
        {
            translations?.OnProjectUsersChanged();
            if (raiseDomainEvent)
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectControl, Document.ProjectGuid);
        }

        public void OnDragDropTranslationDocument(string[] fileNames)
        {
            Document.ImportDocuments(fileNames);
        }

        public void OnCreateView(Guid[] documentGuids)
        {
            if (Document.CreateView(documentGuids))
            {
                translations?.ReInitViewList();
                showCategory(MainCatSelectorCategories.Translations);
                translations?.ShowViews(true);
            }
        }

        /// <summary>Selects the document of this name and target language in the document list.</summary>
        public void GoToDocument(string documentName, string langIsoCode)
        {
            ProjectTranslationDocumentInfo info = Document.TranslationInfos.FirstOrDefault(d => d.Name == documentName && d.TargetLangCode == langIsoCode);
            if (info == null)
                return;
            showCategory(MainCatSelectorCategories.Translations);
            translations?.GoToDocument(info.DocumentGuid);
        }

        public bool OpenDocumentOrViewByGuid(Guid documentGuid)
        {
            return translations?.OpenDocumentOrViewByGuid(documentGuid) == true;
        }

        public void OnSelectServer(string serverUrl)
        {
            ServerAddress = serverUrl;
            if (currentPage is ResourceCenterPageBase resourcePage)
                resourcePage.ServerURL = serverUrl;
        }

        /// <summary>Reloads the resource list of the shown page (TMs, termbases, LiveDocs, Muses).</summary>
        public void RefreshCurrentResourceList()
        {
            (currentPage as HeavyResourceControl)?.InitList(true);
        }
    }
}
