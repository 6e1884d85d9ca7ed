// No first-commit file holds this class: the main window's ribbon (MainWindow.ribbonControl1), written from its callers.
// Built as 120's ManageProjectsRibbonControl builds its own: the pages and groups that MainWindow declares, each holding
// the commands its item fields name (r_<command id>; the resource pages' r_TBRes/r_TMRes/r_RD/r_Muse items carry the
// resource commands their consoles handle, read per page).
using System.Collections.Generic;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using RentaZo.ApplicationFramework;
using RentaZo.Project;
using RentaZo.Project.RibbonLayout;

namespace RentaZo
{
    public class MainWindowRibbonControl : RibbonControlEx
    {
        /// <summary>
        /// The five Recent buttons of the Project page's recent-projects drop-down, which the window hands to the recent
        /// project manager.
        /// </summary>
        private readonly List<BarButtonItem> recentMenuList = new List<BarButtonItem>();

        public List<BarButtonItem> RecentMenuList => recentMenuList;

        /// <summary>
        /// The server selector beside Manage logins, whose editor lists the recent servers.
        /// </summary>
        public BarEditItem ServerSelector { get; private set; }

        /// <summary>
        /// The Edit page's Undo and Redo buttons, whose drop-downs list the active document's steps (UndoRedoManager).
        /// </summary>
        public BarButtonItem UndoButton { get; private set; }
        public BarButtonItem RedoButton { get; private set; }

        protected override void handleBuildRibbon()
        {
            createProjectTab();
            createDocumentsTab();
            createPreparationTab();
            createTranslationTab();
            createReviewTab();
            createEditTab();
            createViewTab();
            createResourceTabs();
            createEditorTabs();
            createMyRibbonTab();
            // After the Project page: it links to the buttons made there.
            createWorkflowTab();
            createHiddenTab();
            // After the Hidden page: it links to the buttons made there.
            createRentaZoTab();
            ribbonBuilder.InitializePageGroupIcons();
        }

        /// <summary>
        /// The main ribbon's built layout is the original one that customization starts from; the user's stored layout is
        /// applied over it.
        /// </summary>
        protected override void applyCustomizedLayout()
        {
            RibbonLayoutStoreHandler.InitializeCustomization(this);
        }

        private void createProjectTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpProject");
            RibbonPageGroup manage = ribbonBuilder.AddRibbonPageGroup(page, "rpgProjectManageProject");
            ribbonBuilder.AddButton(manage, AppCommands.OpenManage);
            var recent = new CreateButtonParams[5];
            for (int i = 1; i < 6; i++)
                recent[i - 1] = new CreateButtonParams($"Recent{i}");
            BarSubItem openRecent = ribbonBuilder.AddDropDownButton(manage, new CreateDropDownButtonParams(AppCommands.OpenRecent, recent));
            foreach (BarItemLink link in openRecent.ItemLinks)
            {
                if (link.Item is BarButtonItem item)
                    recentMenuList.Add(item);
            }
            ribbonBuilder.AddButton(manage, "OpenProject");
            ribbonBuilder.AddButton(manage, AppCommands.Rename);
            ribbonBuilder.AddButton(manage, AppCommands.CloseProject);
            ribbonBuilder.AddButton(manage, AppCommands.OpenForManagement);
            RibbonPageGroup finish = ribbonBuilder.AddRibbonPageGroup(page, "rpgProjectFinishDelete");
            ribbonBuilder.AddButton(finish, AppCommands.MoveToRecycleBin);
            ribbonBuilder.AddButton(finish, AppCommands.RecycleBinDelete);
            ribbonBuilder.AddButton(finish, AppCommands.RecycleBinEmpty);
            ribbonBuilder.AddButton(finish, AppCommands.DeliverAll);
            ribbonBuilder.AddButton(finish, AppCommands.WrapUp);
            RibbonPageGroup create = ribbonBuilder.AddRibbonPageGroup(page, "rpgProjectCreateProject");
            ribbonBuilder.AddSplitButton(create, new CreateSplitButtonParams(AppCommands.NewProjectFromTemplate, "r_NewProjectChoices", "pmNew")
            {
                SubCommands = new[]
                {
                    new CreateButtonParams(AppCommands.NewProjectFromTemplate) { ButtonName = "R_CreateLocalFromTemplate" },
                    new CreateButtonParams(AppCommands.NewProject),
                    new CreateButtonParams(AppCommands.CreateRemoteFromTemplate),
                    new CreateButtonParams(AppCommands.CreateRemote),
                }
            });
            PinnedTemplatesGallery = ribbonBuilder.AddGallery(create, "rgPinnedTemplates", new[] { new CreateButtonParams(AppCommands.PinTemplate), new CreateButtonParams(AppCommands.ManagePinnedTemplates) });
            ribbonBuilder.AddDropDownButton(create, new CreateDropDownButtonParams(AppCommands.ImportPackage, new[] { new CreateButtonParams(AppCommands.ImportPackageIntoExistingProject), new CreateButtonParams(AppCommands.ImportPackageIntoNewProject) }));
            ribbonBuilder.AddButton(create, AppCommands.CheckoutServerProject);
            ribbonBuilder.AddButton(create, AppCommands.PublishOnServer);
            ribbonBuilder.AddButton(create, AppCommands.CloneProject);
            RibbonPageGroup server = ribbonBuilder.AddRibbonPageGroup(page, "rpgProjectRentaZoServer");
            ribbonBuilder.AddButton(server, AppCommands.ServerAdministrator, false);
            ribbonBuilder.AddButton(server, AppCommands.ManageLogins, false);
            ServerSelector = ribbonBuilder.AddComboBox(server, "rb_ServerSelector", 200, true);
            ribbonBuilder.AddButton(server, AppCommands.ReplaceUser, false);
            RibbonPageGroup archive = ribbonBuilder.AddRibbonPageGroup(page, "rpgProjectArchive");
            ribbonBuilder.AddToggleButton(archive, AppCommands.ViewRecycleBin);
            ribbonBuilder.AddButton(archive, AppCommands.RecycleBinRestore);
            ribbonBuilder.AddDropDownButton(archive, new CreateDropDownButtonParams("BackupRentaZo", new[] { new CreateButtonParams("BackupSelected"), new CreateButtonParams("RestoreFromBackup") }));
            ribbonBuilder.AddDropDownButton(archive, new CreateDropDownButtonParams(AppCommands.Archive, new[] { new CreateButtonParams("ArchiveProject"), new CreateButtonParams("ViewArchive"), new CreateButtonParams("RestoreFromArchive"), new CreateButtonParams("DeleteArchive") }));
            RibbonPageGroup dashboard = ribbonBuilder.AddRibbonPageGroup(page, "rpgProjectDashboard");
            ribbonBuilder.AddButton(dashboard, "ManageProjects");
            ribbonBuilder.AddButton(dashboard, "ShowResourceCenter");
            ribbonBuilder.AddToggleButton(dashboard, "HideBeginners");
        }

        private void createDocumentsTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpDocuments");
            RibbonPageGroup documents = ribbonBuilder.AddRibbonPageGroup(page, "rpgDocumentsDocuments");
            ribbonBuilder.AddSplitButton(documents, new CreateSplitButtonParams("ImportDocument", "r_ImportDocumentChoices", "pmImport")
            {
                SubCommands = new[] { new CreateButtonParams("ImportDocument"), new CreateButtonParams("ImportDocumentWithOptions"), new CreateButtonParams("ImportDocumentFolderStructure") }
            });
            ribbonBuilder.AddButton(documents, "OpenTranslationDocument");
            ribbonBuilder.AddButton(documents, "RemoveTranslationDocument");
            ribbonBuilder.AddSplitButton(documents, new CreateSplitButtonParams("ExportStoredPath", "r_ExportDocChoices", "pmExport")
            {
                SubCommands = new[] { new CreateButtonParams("ExportStoredPath"), new CreateButtonParams("ChangeExportPath"), new CreateButtonParams("ExportDialog"), new CreateButtonParams("ExportBilingual"), new CreateButtonParams("ExportActiveDocAsText") }
            });
            ribbonBuilder.AddButton(documents, "UpdateFromBilingual");
            ribbonBuilder.AddButton(documents, "ImportReview");
            RibbonPageGroup reimport = ribbonBuilder.AddRibbonPageGroup(page, "rpgDocumentsReimport");
            ribbonBuilder.AddButton(reimport, AppCommands.ReimportDocument);
            RibbonPageGroup synch = ribbonBuilder.AddRibbonPageGroup(page, "rpgDocumentsSynch");
            ribbonBuilder.AddDropDownButton(synch, new CreateDropDownButtonParams("SynchronizeMenu", new[] { new CreateButtonParams("SynchronizeProject"), new CreateButtonParams("SynchronizeDocument") }));
            ribbonBuilder.AddDropDownButton(synch, new CreateDropDownButtonParams("DocumentSyncState", new[] { new CreateToggleButtonParams("DocSyncOn"), new CreateToggleButtonParams("DocSyncOff") }));
            ribbonBuilder.AddSplitButton(synch, new CreateSplitButtonParams("ContentConnected", "r_ContentConnected", "pmContentConnected")
            {
                SubCommands = new[] { new CreateButtonParams("GetChangesFromSource"), new CreateButtonParams("SendTranslationToSource") }
            });
            RibbonPageGroup statistics = ribbonBuilder.AddRibbonPageGroup(page, "rpgDocumentsStatistics");
            ribbonBuilder.AddButton(statistics, AppCommands.Statistics);
            ribbonBuilder.AddSplitButton(statistics, new CreateSplitButtonParams("HistoryReports", "r_Versions", "pmVersions")
            {
                SubCommands = new[] { new CreateButtonParams("HistoryReports"), new CreateButtonParams("CreateDocSnapshot") }
            });
            ribbonBuilder.AddButton(statistics, "LQAStatistics");
            ribbonBuilder.AddButton(statistics, "EditDistanceStatistics");
            ribbonBuilder.AddButton(statistics, "TrackedChangesAnalysis");
            ribbonBuilder.AddButton(statistics, "ExportLeverage");
            RibbonPageGroup assign = ribbonBuilder.AddRibbonPageGroup(page, "rpgDocumentsAssign");
            ribbonBuilder.AddSplitButton(assign, new CreateSplitButtonParams(AppCommands.Assign, "r_AssignChoices", "pmAssign")
            {
                SubCommands = new[] { new CreateButtonParams(AppCommands.Assign), new CreateButtonParams("AutoAssign") }
            });
            ribbonBuilder.AddButton(assign, "OpenPeoplePane");
            RibbonPageGroup images = ribbonBuilder.AddRibbonPageGroup(page, "rpgDocumentsImages");
            ribbonBuilder.AddDropDownButton(images, new CreateDropDownButtonParams("ImagePack", new[] { new CreateButtonParams("ExportImageLocalizationPack"), new CreateButtonParams("ImportImageLocalizationPack") }));
            ribbonBuilder.AddButton(images, "TranscribeImages");
            RibbonPageGroup other = ribbonBuilder.AddRibbonPageGroup(page, "rpgDocumentsOther");
            ribbonBuilder.AddButton(other, "DeliverProject");
            ribbonBuilder.AddSplitButton(other, new CreateSplitButtonParams("DeliverProjectToCPExport", "r_DeliverProjectToCP", "pmDeliverProjectToCP")
            {
                SubCommands = new[] { new CreateButtonParams("DeliverProjectToCPExport"), new CreateButtonParams("DeliverProjectToCPExternal") }
            });
            ribbonBuilder.AddButton(other, "LinkProjectToCPQuote");
            ribbonBuilder.AddButton(other, "UnlinkProjectFromCPQuote");
            ribbonBuilder.AddButton(other, "AddToCorpus");
            ribbonBuilder.AddButton(other, "ExportTransitProject");
            ribbonBuilder.AddButton(other, AppCommands.ImportPackageIntoOpenProject);
            ribbonBuilder.AddButton(other, "ImportHandoffUpdatePackage");
        }

        private void createPreparationTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpPreparation");
            RibbonPageGroup translations = ribbonBuilder.AddRibbonPageGroup(page, "rpgPreparationTranslations");
            ribbonBuilder.AddButton(translations, AppCommands.PreTranslateAll);
            ribbonBuilder.AddButton(translations, AppCommands.XTranslate);
            ribbonBuilder.AddButton(translations, "CopySourceToTargetWhereEmpty");
            ribbonBuilder.AddButton(translations, "PopulateNumberOnly");
            ribbonBuilder.AddButton(translations, "ClearTranslations");
            RibbonPageGroup find = ribbonBuilder.AddRibbonPageGroup(page, "rpgPreparationFind");
            ribbonBuilder.AddButton(find, AppCommands.Find);
            ribbonBuilder.AddButton(find, AppCommands.Replace);
            RibbonPageGroup status = ribbonBuilder.AddRibbonPageGroup(page, "rpgPreparationSegmentStatus");
            ribbonBuilder.AddButton(status, "ScopedLock");
            ribbonBuilder.AddButton(status, "ChangeSegmentStatus");
            ribbonBuilder.AddButton(status, "CommitAll");
            RibbonPageGroup other = ribbonBuilder.AddRibbonPageGroup(page, "rpgPreparationOther");
            ribbonBuilder.AddButton(other, "CreateView");
            ribbonBuilder.AddButton(other, "RunRegexTagger");
            ribbonBuilder.AddButton(other, "ExtractTerms");
            ribbonBuilder.AddButton(other, "FindAbbreviations");
        }

        private void createTranslationTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpTranslation");
            RibbonPageGroup segment = ribbonBuilder.AddRibbonPageGroup(page, "rpgTranslationSegment");
            ribbonBuilder.AddSplitButton(segment, new CreateSplitButtonParams("Confirm", "r_ConfirmChoices", "pmConfirm")
            {
                SubCommands = new[] { new CreateButtonParams("Confirm"), new CreateButtonParams("ConfirmWithoutUpdate"), new CreateButtonParams("FirstAccept") }
            });
            ribbonBuilder.AddDropDownButton(segment, new CreateDropDownButtonParams("CopySourceToTarget", new[] { new CreateButtonParams("CopySelectionToTarget") }));
            ribbonBuilder.AddButton(segment, "EditSource", false);
            ribbonBuilder.AddButton(segment, "RevertSource", false);
            ribbonBuilder.AddButton(segment, "LockUnlock", false);
            RibbonPageGroup hits = ribbonBuilder.AddRibbonPageGroup(page, "rpgTranslationHits");
            ribbonBuilder.AddButton(hits, "InsertCurrentHit");
            ribbonBuilder.AddButton(hits, "InsertAssembledHit");
            ribbonBuilder.AddDropDownButton(hits, new CreateDropDownButtonParams("ChangeCurrentHit", new[] { new CreateButtonParams("HitEdit"), new CreateButtonParams("HitDelete"), new CreateButtonParams("HitDeleteSourceAlternative"), new CreateButtonParams("HitAddSelectionAsAlternative"), new CreateButtonParams("HitDeleteTargetAlternative") }));
            ribbonBuilder.AddButton(hits, "InsertNextVeldeviklation", false);
            ribbonBuilder.AddButton(hits, "ScanSegment", false);
            RibbonPageGroup search = ribbonBuilder.AddRibbonPageGroup(page, "rpgTranslationSearch");
            ribbonBuilder.AddSplitButton(search, new CreateSplitButtonParams(AppCommands.Concordance, "r_ConcordanceChoices", "pmConcordance")
            {
                SubCommands = new[] { new CreateButtonParams(AppCommands.Concordance), new CreateButtonParams("MTConcordance") }
            });
            ribbonBuilder.AddButton(search, "LookupTerm");
            ribbonBuilder.AddButton(search, "WebSearch");
            RibbonPageGroup store = ribbonBuilder.AddRibbonPageGroup(page, "rpgTranslationStore");
            ribbonBuilder.AddButton(store, AppCommands.AddTerm);
            ribbonBuilder.AddButton(store, "QuickAddTerm", false);
            ribbonBuilder.AddButton(store, AppCommands.AddNonTrans, false);
            ribbonBuilder.AddButton(store, "AddAbbreviation", false);
            RibbonPageGroup comments = ribbonBuilder.AddRibbonPageGroup(page, "rpgTranslationComments");
            ribbonBuilder.AddButton(comments, "AddComment");
            ribbonBuilder.AddButton(comments, "ClearComments", false);
            ribbonBuilder.AddToggleButton(comments, "CommentCategoryInformation", false);
            ribbonBuilder.AddToggleButton(comments, "CommentCategoryWarning", false);
            ribbonBuilder.AddToggleButton(comments, "CommentCategoryError", false);
            ribbonBuilder.AddToggleButton(comments, "CommentCategoryOther", false);
            RibbonPageGroup settings = ribbonBuilder.AddRibbonPageGroup(page, "rpgTranslationSettings");
            ribbonBuilder.AddButton(settings, "AutocorrectConfig", false);
            ribbonBuilder.AddButton(settings, "AutoPropagationConfig", false);
            ribbonBuilder.AddButton(settings, "AutoLookupInsert", false);
            ribbonBuilder.AddButton(settings, "PredictiveTypingConfig", false);
            ribbonBuilder.AddButton(settings, "Options", false);
        }

        /// <summary>The review page's commands: MainWindow declares no group of its own for them but ribbonPageGroup3.</summary>
        private void createReviewTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpReview");
            RibbonPageGroup review = ribbonBuilder.AddRibbonPageGroup(page, "ribbonPageGroup3");
            ribbonBuilder.AddSplitButton(review, new CreateSplitButtonParams("RunQA", "r_QualityAssurance", "pmQualityAssurance")
            {
                SubCommands = new[] { new CreateButtonParams("RunQA"), new CreateButtonParams("ResolveErrorsAndWarnings"), new CreateButtonParams("EditWarnings") }
            });
            ribbonBuilder.AddButton(review, "Spelling");
            ribbonBuilder.AddToggleButton(review, "OnTheFlySpelling", false);
            ribbonBuilder.AddButton(review, "MonolingualReview");
            ribbonBuilder.AddButton(review, "ReviewDocChangesAndConflicts");
            ribbonBuilder.AddButton(review, "ClearDocumentChangeMarks", false);
            ribbonBuilder.AddToggleButton(review, "RoleTranslator", false);
            ribbonBuilder.AddToggleButton(review, "RoleReviewer1", false);
            ribbonBuilder.AddToggleButton(review, "RoleReviewer2", false);
        }

        private void createEditTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpEdit");
            RibbonPageGroup undo = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditUndo");
            UndoButton = (BarButtonItem)ribbonBuilder.AddButton(undo, "Undo");
            RedoButton = (BarButtonItem)ribbonBuilder.AddButton(undo, "Redo");
            RibbonPageGroup clipboard = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditClipboard");
            ribbonBuilder.AddButton(clipboard, AppCommands.Paste);
            ribbonBuilder.AddButton(clipboard, AppCommands.Cut, false);
            ribbonBuilder.AddButton(clipboard, AppCommands.Copy, false);
            RibbonPageGroup format = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditFormat");
            ribbonBuilder.AddToggleButton(format, AppCommands.Bold, false);
            ribbonBuilder.AddToggleButton(format, AppCommands.Italic, false);
            ribbonBuilder.AddToggleButton(format, AppCommands.Underline, false);
            ribbonBuilder.AddToggleButton(format, AppCommands.Superscript, false);
            ribbonBuilder.AddToggleButton(format, AppCommands.Subscript, false);
            ribbonBuilder.AddButton(format, AppCommands.ToggleCase, false);
            RibbonPageGroup specialChars = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditSpecialChars");
            ribbonBuilder.AddButton(specialChars, AppCommands.InsertSymbol);
            ribbonBuilder.AddButton(specialChars, AppCommands.CustomizeSymbolShortcuts, false);
            RibbonPageGroup tags = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditTags");
            ribbonBuilder.AddButton(tags, "InsertAllTag", false);
            ribbonBuilder.AddButton(tags, "ReorderTags", false);
            ribbonBuilder.AddButton(tags, "RemoveAllTags", false);
            ribbonBuilder.AddButton(tags, AppCommands.InsertNewInlineTag, false);
            ribbonBuilder.AddButton(tags, AppCommands.EditInlineTag, false);
            ribbonBuilder.AddButton(tags, AppCommands.QuickInsertTag, false);
            ribbonBuilder.AddButton(tags, "CopyNextTagSequence", false);
            ribbonBuilder.AddToggleButton(tags, "TagInsertionMode", false);
            RibbonPageGroup splitJoin = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditSplitJoin");
            ribbonBuilder.AddButton(splitJoin, "SplitSegments");
            ribbonBuilder.AddButton(splitJoin, AppCommands.JoinSegments);
            RibbonPageGroup find = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditFind");
            ribbonBuilder.AddLinkToCommand(find, AppCommands.Find);
            ribbonBuilder.AddLinkToCommand(find, AppCommands.Replace);
            ribbonBuilder.AddSplitButton(find, new CreateSplitButtonParams("GoToSegment", "r_GoToSegment", "pmGoToNext")
            {
                SubCommands = new[] { new CreateButtonParams("GoToNext"), new CreateButtonParams("GoToSegmentSettings") }
            });
            RibbonPageGroup select = ribbonBuilder.AddRibbonPageGroup(page, "rpgEditSelect");
            ribbonBuilder.AddButton(select, "SelectAll", false);
            ribbonBuilder.AddButton(select, "SelectAllSegments", false);
            ribbonBuilder.AddButton(select, "SelectAllRows", false);
            ribbonBuilder.AddButton(select, "MarkSelectedText", false);
        }

        private void createViewTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpView");
            RibbonPageGroup layout = ribbonBuilder.AddRibbonPageGroup(page, "rpgViewLayout");
            ribbonBuilder.AddDropDownButton(layout, new CreateDropDownButtonParams(AppCommands.CurrentLayout, new[] { new CreateButtonParams("ResetCurrentLayout"), new CreateButtonParams("SwitchToNextLayout") }));
            ribbonBuilder.AddToggleButton(layout, "ShowViewPane");
            ribbonBuilder.AddToggleButton(layout, AppCommands.ShowPreviewOnViewPane, false);
            ribbonBuilder.AddToggleButton(layout, "ShowErrorWarningOnViewPane", false);
            ribbonBuilder.AddToggleButton(layout, "ShowActiveCommentsOnViewPane", false);
            ribbonBuilder.AddButton(layout, "SwitchPaneContent", false);
            ribbonBuilder.AddToggleButton(layout, "ActiveRowAnywhere", false);
            ribbonBuilder.AddToggleButton(layout, "ActiveRowMiddleLeftRight", false);
            ribbonBuilder.AddToggleButton(layout, "ActiveRowHorizontal", false);
            RibbonPageGroup decoration = ribbonBuilder.AddRibbonPageGroup(page, "rpgViewTextDecoration");
            ribbonBuilder.AddToggleButton(decoration, AppCommands.ShortInlineTags, false);
            ribbonBuilder.AddToggleButton(decoration, AppCommands.MediumInlineTags, false);
            ribbonBuilder.AddToggleButton(decoration, AppCommands.LongInlineTags, false);
            ribbonBuilder.AddToggleButton(decoration, AppCommands.FilteredInlineTags, false);
            ribbonBuilder.AddToggleButton(decoration, "Highlights", false);
            ribbonBuilder.AddToggleButton(decoration, "TooltipsForMarkedText", false);
            ribbonBuilder.AddToggleButton(decoration, "ShowNonPrinting", false);
            ribbonBuilder.AddToggleButton(decoration, "ToggleOccurrenceTBResults", false);
            RibbonPageGroup navigation = ribbonBuilder.AddRibbonPageGroup(page, "rpgViewNavigation");
            foreach (string tab in new[] { "ProjectOverview", "TranslationDocuments", "Views", "People", "ReferenceDocuments", "TranslationMemories", "Termbases", "Muses", "ProjectSettings" })
                ribbonBuilder.AddToggleButton(navigation, tab, false);
            RibbonPageGroup ribbon = ribbonBuilder.AddRibbonPageGroup(page, "rpgViewRibbon");
            ribbonBuilder.AddButton(ribbon, "CustomizeRibbon");
        }

        /// <summary>
        /// The resource consoles' pages: their buttons carry the resource commands (New, Properties...) under the names of
        /// MainWindow's fields, read per page.
        /// </summary>
        private void createResourceTabs()
        {
            RibbonPage tb = ribbonBuilder.AddRibbonPage("rpTB");
            addFixed(ribbonBuilder.AddRibbonPageGroup(tb, "rpgTBTB"), "r_TBRes", "New", "RegisterLocal", "Properties", "Delete");
            addFixed(ribbonBuilder.AddRibbonPageGroup(tb, "rpgTBProject"), "r_TBRes", "SetPrimary", "MoveUpRanking", "MoveDownRanking");
            ribbonBuilder.AddButtonWithFixedName(tb.Groups.GetGroupByName("rpgTBProject"), "ProjectUse", "r_TBResUseInProject");
            ribbonBuilder.AddButtonWithFixedName(tb.Groups.GetGroupByName("rpgTBProject"), "ProjectRemove", "r_TBResRemoveFromProject");
            addFixed(ribbonBuilder.AddRibbonPageGroup(tb, "rpgTBTerminology"), "r_TBRes", "Edit", "Import", "Export");
            addFixed(ribbonBuilder.AddRibbonPageGroup(tb, "rpgTBMaintenance"), "r_TBRes", "RepairResource", "SynchOffline");

            RibbonPage tm = ribbonBuilder.AddRibbonPage("rpTM");
            addFixed(ribbonBuilder.AddRibbonPageGroup(tm, "rpgTMTM"), "r_TMRes", "New", "RegisterLocal", "Properties", "Delete", "Clone");
            RibbonPageGroup tmProject = ribbonBuilder.AddRibbonPageGroup(tm, "rpgTMProject");
            ribbonBuilder.AddButtonWithFixedName(tmProject, "ProjectUse", "r_TMResProjectUse");
            addFixed(tmProject, "r_TMRes", "ProjectRemove", "SetPrimary", "SetMaster", "Settings");
            RibbonPageGroup tmTranslations = ribbonBuilder.AddRibbonPageGroup(tm, "rpgTMTranslations");
            ribbonBuilder.AddButtonWithFixedName(tmTranslations, "Edit", "r_TMResEdit");
            ribbonBuilder.AddButtonWithFixedName(tmTranslations, "Import", "r_ImportTMX");
            ribbonBuilder.AddButtonWithFixedName(tmTranslations, "Export", "r_ExportAsTMX");
            addFixed(ribbonBuilder.AddRibbonPageGroup(tm, "rpgTMMaintenance"), "r_TMRes", "RepairResource", "SynchOffline");

            RibbonPage liveDocs = ribbonBuilder.AddRibbonPage("rpLiveDocs");
            addFixed(ribbonBuilder.AddRibbonPageGroup(liveDocs, "rpgLiveDocsLiveDocs"), "r_RD", "UseNew", "RegisterLocal", "Properties", "Delete", "Migrate", "Export");
            RibbonPageGroup rdProject = ribbonBuilder.AddRibbonPageGroup(liveDocs, "rpgLiveDocsProject");
            ribbonBuilder.AddButtonWithFixedName(rdProject, "ProjectUse", "r_RDProjectUseRemove");
            addFixed(rdProject, "r_RD", "ProjectRemove", "Settings");
            RibbonPageGroup newContent = ribbonBuilder.AddRibbonPageGroup(liveDocs, "rpgLiveDocsNewContent");
            ribbonBuilder.AddDropDownButton(newContent, new CreateDropDownButtonParams("CorpusImport", new[] { new CreateButtonParams("CorpusImportDocument"), new CreateButtonParams("CorpusImportReferenceFile"), new CreateButtonParams("CorpusImportFolderStructure") }));
            ribbonBuilder.AddDropDownButton(newContent, new CreateDropDownButtonParams("CorpusExport", new[] { new CreateButtonParams("CorpusExportToTM") }));
            RibbonPageGroup liveAlign = ribbonBuilder.AddRibbonPageGroup(liveDocs, "rpgLiveDocsLiveAlign");
            ribbonBuilder.AddButton(liveAlign, "AddAlignments");
            ribbonBuilder.AddButton(liveAlign, "LinkDocuments");
            RibbonPageGroup rdDocuments = ribbonBuilder.AddRibbonPageGroup(liveDocs, "rpgLiveDocsDocuments");
            ribbonBuilder.AddButton(rdDocuments, "RDViewEdit");
            ribbonBuilder.AddButton(rdDocuments, "RDRemove");
            ribbonBuilder.AddButton(rdDocuments, "RDSetReadOnly");

            RibbonPage muses = ribbonBuilder.AddRibbonPage("rpMuses");
            addFixed(ribbonBuilder.AddRibbonPageGroup(muses, "rpgMusesMuse"), "r_Muse", "UseNew", "Properties", "Delete");
            RibbonPageGroup museContent = ribbonBuilder.AddRibbonPageGroup(muses, "rpgMusesContent");
            ribbonBuilder.AddButtonWithFixedName(museContent, "Import", "r_MusesImport");
            ribbonBuilder.AddButtonWithFixedName(museContent, "Export", "r_MusesExport");
            ribbonBuilder.AddButton(museContent, "ReTrainMuse");
        }

        /// <summary>The resource command <paramref name="commands"/> as buttons named <paramref name="prefix"/> + command.</summary>
        private void addFixed(RibbonPageGroup group, string prefix, params string[] commands)
        {
            foreach (string command in commands)
                ribbonBuilder.AddButtonWithFixedName(group, command, prefix + command);
        }

        /// <summary>The pages of the TB and TM editors, the alignment editor and term extraction.</summary>
        private void createEditorTabs()
        {
            RibbonPage tbEditor = ribbonBuilder.AddRibbonPage("rpTBEditor");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tbEditor, "rpgTBEditorEntry"), "TBNew", "TBDelete", "TBProperties");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tbEditor, "rpgTBEditorImport"), "TBImport", "TBExport");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tbEditor, "rpgTBEditorView"), "TBTidyUpView", "TBShowEntryHistory");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tbEditor, "rpgTBEditorCurrentEntry"), "TBApproveCurrentEntry");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tbEditor, "rpgTBEditorFilter"), "TBFilter");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tbEditor, "ribbonPageGroupDuplicates"), "TBRemoveDuplicates", "TBMarkAsMaster", "TBMarkForMerge", "TBMarkForDelete", "TBMarkToSkip", "TBMergeAll", "TBMergeCurrent", "TBBackToNormalMode");

            RibbonPage tmEditor = ribbonBuilder.AddRibbonPage("rpTMEditor");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tmEditor, "rpgTMEditorTM"), "TMNew", "TMDelete", "TMProperties", "TMImport", "TMExport");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tmEditor, "rpgTMEditorSegment"), "TMCommit", "TMReplaceMeta");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tmEditor, "rpgTMEditorFlags"), "TMFlag", "TMFlagAll", "TMClearFlags", "TMJumpToNextFlag");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tmEditor, "rpgTMEditorFilter"), "TMFilter");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tmEditor, "rpgTMEditorRemoveTags"), "TMRemoveAllTags", "TMRemoveSelectedTags");
            addButtons(ribbonBuilder.AddRibbonPageGroup(tmEditor, "rpgTMEditorDuplicates"), "TMRemoveDuplicates", "TMMergeSelection", "TMMergeCurrent", "TMMarkMaster", "TMMarkMerge", "TMMarkDelete", "TMMarkSkip", "TMBackToNormalMode");

            RibbonPage alignment = ribbonBuilder.AddRibbonPage("rpAlignment");
            addButtons(ribbonBuilder.AddRibbonPageGroup(alignment, "rpgAlignmentAlignment"), "RunAligner", "ExportToTM");
            addButtons(ribbonBuilder.AddRibbonPageGroup(alignment, "rpgAlignmentManualLinks"), "SynchroLink", "CrossLink", "Insertion", "RemoveLink", "ReviewLink");
            addButtons(ribbonBuilder.AddRibbonPageGroup(alignment, "rpgAlignmentAutoLinks"), "RemoveAllAutoLinks", "ConfirmAllAutoLinks");

            RibbonPage termExtraction = ribbonBuilder.AddRibbonPage("rpTermExtraction");
            addButtons(ribbonBuilder.AddRibbonPageGroup(termExtraction, "rpgTermExtractionTerm"), "AcceptAsTerm", "Drop", "TEXGoToNextCandidate", "TEXGoToPreviousCandidate");
            RibbonPageGroup candidates = ribbonBuilder.AddRibbonPageGroup(termExtraction, "rpgTermExtractionCandidates");
            addButtons(candidates, "MergeCandidates", "Unmerge", "PrefixMergeHide", "HideUnhideShorter", "CandidateStatistics");
            ribbonBuilder.AddSplitButton(candidates, new CreateSplitButtonParams("AddAsStopword", "r_AddAsStopword", "pmAddAsStopword")
            {
                SubCommands = new[] { new CreateButtonParams("AddSelectionAsStopword"), new CreateButtonParams("AddCandidateAsStopword"), new CreateButtonParams("AddDroppedAsStopword") }
            });
            addButtons(ribbonBuilder.AddRibbonPageGroup(termExtraction, "rpgTermExtractionReference"), "LookupTermsNow");
            addButtons(ribbonBuilder.AddRibbonPageGroup(termExtraction, "rpgTermExtractionSession"), "TEXExportToTB", "TEXExportToExcel", "TEXExportToTaas", "TEXRestartSession");
        }

        private void addButtons(RibbonPageGroup group, params string[] commands)
        {
            foreach (string command in commands)
                ribbonBuilder.AddButton(group, command);
        }

        /// <summary>The user's own page: links to the commands of the other pages, group by group.</summary>
        private void createMyRibbonTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpMyRibbon");
            RibbonPageGroup search = ribbonBuilder.AddRibbonPageGroup(page, "rpgMyRibbonSearch");
            ribbonBuilder.AddLink(search, "r_ConcordanceChoices", AppCommands.Concordance, RibbonItemStyles.Default);
            addLinks(search, "LookupTerm");
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMyRibbonStore"), AppCommands.AddTerm, AppCommands.AddNonTrans);
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMyRibbonComments"), "AddComment");
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMYRibbonClipboard"), AppCommands.Paste, AppCommands.Cut, AppCommands.Copy);
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMYRibbonFormat"), AppCommands.Bold, AppCommands.Italic, AppCommands.Underline);
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMyRibbonTags"), "InsertAllTag", AppCommands.InsertNewInlineTag);
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMyRibbonSplitJoin"), "SplitSegments", AppCommands.JoinSegments);
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMyRibbonFindReplace"), AppCommands.Find, AppCommands.Replace);
        }

        private void addLinks(RibbonPageGroup group, params string[] commands)
        {
            foreach (string command in commands)
                ribbonBuilder.AddLinkToCommand(group, command);
        }

        private void createWorkflowTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpWorkflow");
            RibbonPageGroup create = ribbonBuilder.AddRibbonPageGroup(page, "rpgWorkflowCreateProject");
            ribbonBuilder.AddLink(create, "r_NewProjectChoices", AppCommands.NewProjectFromTemplate, RibbonItemStyles.Default);
            ribbonBuilder.AddLinkToCommand(create, AppCommands.PublishOnServer);
            RibbonPageGroup documents = ribbonBuilder.AddRibbonPageGroup(page, "rpgWorkflowDocuments");
            ribbonBuilder.AddLink(documents, "r_ImportDocumentChoices", "ImportDocument", RibbonItemStyles.Default);
            ribbonBuilder.AddLinkToCommand(documents, AppCommands.ReimportDocument);
            RibbonPageGroup preparation = ribbonBuilder.AddRibbonPageGroup(page, "rpgWorkflowPreparation");
            addLinks(preparation, AppCommands.Statistics, AppCommands.PreTranslateAll, AppCommands.XTranslate);
            ribbonBuilder.AddLink(preparation, "r_AssignChoices", AppCommands.Assign, RibbonItemStyles.Default);
            RibbonPageGroup finish = ribbonBuilder.AddRibbonPageGroup(page, "rpgWorkflowFinish");
            addLinks(finish, AppCommands.MoveToRecycleBin, AppCommands.WrapUp);
        }

        /// <summary>
        /// The hidden page: the commands the quick access toolbar and the application menu reach without a page of their own
        /// (the program's page rpRentaZo with its MQ groups is hidden as well).
        /// </summary>
        private void createHiddenTab()
        {
            RibbonPage hidden = ribbonBuilder.AddRibbonPage("rpHidden");
            addButtons(ribbonBuilder.AddRibbonPageGroup(hidden, "rpgHiddenQuickAccess"), "SaveAll", "ShowJobsForm", "CheckForUpdates", "HelpPressed", "HelpCustomizeRibbon", "Exit");
        }

        /// <summary>
        /// The program's page (always hidden, the first one ribbon customization lists): opening, the general commands,
        /// activation and updates.
        /// </summary>
        private void createRentaZoTab()
        {
            RibbonPage page = ribbonBuilder.AddRibbonPage("rpRentaZo");
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMQOpen"), AppCommands.OpenProject);
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMQGeneralCommands"), "SaveAll", "ShowJobsForm", "Exit");
            addButtons(ribbonBuilder.AddRibbonPageGroup(page, "rpgMQActivation"), AppCommands.Activation);
            addLinks(ribbonBuilder.AddRibbonPageGroup(page, "rpgMQUpdates"), AppCommands.CheckForUpdates);
        }
    }
}
