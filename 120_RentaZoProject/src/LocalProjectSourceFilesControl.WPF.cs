/*
 * Drives the document list tab of a local project: a WPF grid hosted inside a Windows Forms
 * control, plus a context menu and command bindings that act on the current selection.
 * InitCommandTable binds each context command to a handler run through executeCommand, which
 * returns focus to the grid afterwards. handleUpdateCommandUI recomputes enabled flags, hidden
 * flags and menu texts from the selection manager of translationDocumentsViewModel, the project
 * type and the licensed edition. Handlers read the selection, show dialogs and call into
 * projectDocument to change or store data, then ReInit or refresh the view model. Initialize must
 * run once with a ProjectDocument first, because most members dereference projectDocument and
 * translationDocumentsViewModel.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.Dialogs;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using RentaZo.Project.LogicAndData.Corpus;
using RentaZo.Project.LogicAndData.ContentSource;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.TranslationEnvironment;
using RentaZo.MonolingualReview;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.Job;
using RentaZo.Application;
using RentaZo.Common.Activation;
using RentaZo.Controls.WPF;
using RentaZo.Translation.MiscTools;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Utils.Gui;
using System.Windows.Forms.Integration;
using GalaSoft.MvvmLight.Command;
using RentaZo.Project.ImageLocalization;

namespace RentaZo.Project
{
	[NonLocalized]
	internal partial class LocalProjectSourceFilesControl : MainWindowCommandControl, ILocalTranslationDocCommandHandler
	{
		/// <summary>
		/// Set at the end of Initialize so that later calls return at once, instead of building a
		/// second grid and subscribing to refresh events a second time.
		/// </summary>
		private bool                         initialized                    = false; 
        /// <summary>
        /// Gates the fuller command set. When false, both export checks return false, several
        /// commands are hidden, and the demo test in the remove and reimport enable rules is
        /// bypassed, because of the (!demo || !fullFunctionality) terms.
        /// </summary>
        private bool                         fullFunctionality               = true;
		/// <summary>
		/// The WPF grid built in InitializeTranslationGrid and placed into ehDocumentGrid. It
		/// exists only after initialization, which is why FocusDocumentGrid checks it for null.
		/// </summary>
		private LocalTranslationDocumentsView translationDocumentsView;

		/// <summary>
		/// The project whose documents are listed. Initialize assigns it once, and nearly every
		/// handler and state rule reads its type, flags and TranslationInfos.
		/// </summary>
		protected ProjectDocument				projectDocument;
		/// <summary>
		/// AllLang when no target language is current and SelectedLang otherwise. Only the
		/// CurrentTargetLangIsoCode setter assigns it, and sendTranslationToSource reads it to warn
		/// that only one language will be sent.
		/// </summary>
		protected LanguageMode					languageMode;
		/// <summary>
		/// Null means all target languages. Initialize copies the project's current language into
		/// it, and sendTranslationToSource uses it to filter documents when the user chooses to
		/// send the whole project.
		/// </summary>
		protected string						currentTargetLangIsoCode;
		
		/// <summary>
		/// Owns the item list and the SelectionManager that every enable, visibility and handler
		/// decision reads. It stays null until InitializeTranslationGrid runs, which is why
		/// handleUpdateCommandUI checks for null before doing anything.
		/// </summary>
		protected LocalTranslationDocumentsViewModel translationDocumentsViewModel;

		#region Command string helpers
		
		/// <summary>
		/// Looks up the resource under "Commands." plus the command name. For example, "Unlock"
		/// reads the key "Commands.Unlock", and a two-line resource text becomes one menu line with
		/// a space where the break was.
		/// </summary>
		protected override string getMenuString(string commandName)
		{			
			// Line breaks in resource strings are replaced before using them as menu items
			string menuString = RentaZoResourceManager.Instance.GetTrickyString("Commands." + commandName);
			return menuString.Replace(Environment.NewLine, " ");
		}

		/// <summary>
		/// True only when the control is visible, fully functional and has at least one selected
		/// item, with no abstract documents and no divisions in the selection. The Dialog mode also
		/// rejects transit documents, while every other mode rejects embedded image documents
		/// instead.
		/// </summary>
		public bool IsDocumentSelectedForExport(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes mode)
		{
            // So a selection containing transit documents can still be exported to the stored
            // path, but not through the choose-path dialog. An embedded image document blocks the
            // stored path but not the dialog.
            if (mode == ProjectExportControllerBase.ExportPathModes.Dialog)
            {
                return Visible && fullFunctionality && translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
                    !translationDocumentsViewModel.SelectionManager.SelectionContainsAbstractDocs &&
                    !translationDocumentsViewModel.SelectionManager.SelectionContainsTransitDocs &&
                    !translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
            }
            else
            {
                return Visible && fullFunctionality && translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0  &&
                    !translationDocumentsViewModel.SelectionManager.SelectionContainsAbstractDocs &&
                    !translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedImageDocs &&
                    !translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
            }
		}

		/// <summary>
		/// Unlike the plain export check, abstract and transit documents do not block this one.
		/// Besides visibility, a non-empty selection and the absence of divisions, the selection
		/// manager's IsBilingualExportEnabled decides.
		/// </summary>
		public bool IsDocumentSelectedForBilingualExport()
		{
			return Visible && fullFunctionality && translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs &&
				translationDocumentsViewModel.SelectionManager.IsBilingualExportEnabled;
		}

        /// <summary>
        /// Builds on the stored-path export rule, then also requires no online documents and that
        /// every selected document uses the XML converter filter. checkOnlyXMLFilesInSelection
        /// returns false for an empty document list, so a selection made only of divisions fails
        /// here.
        /// </summary>
        public bool IsDocumentSelectedForExportWithLeverage()
        {
            return IsDocumentSelectedForExport(ProjectExportControllerBase.ExportPathModes.StoredPath) &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsOnlineDocs &&
                checkOnlyXMLFilesInSelection();
        }

		#endregion

		/// <summary>
		/// Called once, from the public constructor. The first group binds commands into the base
		/// CommandBindingTable, so the state methods below can enable or hide them by key; bindings
		/// with a menu item also drive that item. The second group only attaches menu items to the
		/// window command manager, and this control gives those commands no handler here.
		/// </summary>
		protected override void InitCommandTable ()
		{
            #region Context Menu Commands

			// CONTEXT
            this.addCommandBindingWithContextMenu(AppCommands.Lock, () => { return this.executeCommand(handleLockUnlock); }, this.tsmiLockUnlock);
			// Handler-only bindings like this one have no context menu item of their own, so their
			// visible state shows wherever else the command is surfaced.
			this.addCommandBindingWithHandler(AppCommands.ImportHandoffUpdatePackage, () => { return this.executeCommand(handleImportHandoffPackage); }, false);
            
            // Remove routes through one method that decides between removing packages and removing
            // documents, based on what the selection holds.
            this.addCommandBindingWithContextMenu(AppCommands.RemoveTranslationDocument, () => { return this.executeCommand(HandleRemoveTranslationDocumentOrPackage); }, this.tsmiRemove);
			this.addCommandBindingWithContextMenu(AppCommands.ImportReview, () => { return this.executeCommand(handleImportReview); }, this.tsmiImportReviewedDocument);
			this.addCommandBindingWithContextMenu(AppCommands.ReimportDocument, () => { return this.executeCommand(handleReimportDocument); }, this.tsmiReimportDocument);			
			this.addCommandBindingWithHandler(AppCommands.GetChangesFromSource, () => { return this.executeCommand(handleGetChangesFromSource); }, false);
			// This binding does nothing and just reports success. It exists so that
			// setCommandsVisibility can show or hide it together with the other content-source
			// commands.
			this.addCommandBindingWithHandler(AppCommands.ContentConnected, () => { return true; }, false);
			this.addCommandBindingWithHandler(AppCommands.SendTranslationToSource, () => { return this.executeCommand(handleSendTranslationToSource); }, false);
			this.addCommandBindingWithHandler(AppCommands.TestGettingChanges, () => { return this.executeCommand(handleTestGettingChanges); }, false);
			this.addCommandBindingWithContextMenu(AppCommands.OpenTranslationDocument, () => { return this.executeCommand(handleOpenTranslationDocument); }, this.tsmiOpenForTranslation);
			this.addCommandBindingWithContextMenu(AppCommands.AddToCorpus, () => { return this.executeCommand(handleAddToCorpus); }, this.tsmiAddToLiveDocCorpus);
			this.addCommandBindingWithContextMenu(AppCommands.StartDiscussion, () => { return this.executeCommand(this.handleStartDiscussion); }, this.tsmiStartDiscussion);
			this.addCommandBindingWithHandler(AppCommands.WrapUp, () => { return this.executeCommand(handleWrapUp); }, false);
			this.addCommandBindingWithContextMenu(AppCommands.CreateView, () => { return this.executeCommand(handleCreateView); }, this.tsmiCreateView);
            this.addCommandBindingWithContextMenu(AppCommands.ChangeExportPath, () => { return this.executeCommand(handleChangeExportPath); }, tsmiChangeExportPath);
			this.addCommandBindingWithHandler(AppCommands.Assign, () => { return this.executeCommand(handleAssign); }, false);
			this.addCommandBindingWithHandler(AppCommands.AutoAssign, () => { return this.executeCommand(handleAutoAssign); }, false);
            // FirstAccept runs handleBidding. The binding's enable flag reflects project-wide
            // biddability, and the handler then checks the actual selection.
            this.addCommandBindingWithContextMenu(AppCommands.FirstAccept, () => { return this.executeCommand(handleBidding); }, this.tsmiFirstAccept);
            this.addCommandBindingWithContextMenu(AppCommands.CopyFullPath, () => { return this.executeCommand(handleCopyFullPath); }, this.tsmiCopyFullPath);
            this.addCommandBindingWithContextMenu(AppCommands.CopyRelativePath, () => { return this.executeCommand(handleCopyRelativePath); }, this.tsmiCopyRelativePath);
            this.addCommandBindingWithContextMenu(AppCommands.CopyFileName, () => { return this.executeCommand(handleCopyFileName); }, this.tsmiCopyFileName);
            this.addCommandBindingWithContextMenu(AppCommands.OpenLocation, () => { return this.executeCommand(handleOpenLocation); }, this.tsmiOpenLocation);
            #endregion

            #region Command Manager Bindings

			// MAIN
            WindowCommandManager wcm = CommandManager.Instance.CurrentWindowCommandManager;           
            // From here on, items are only registered with the current window command manager by
            // key. Their enabled and hidden states are not computed anywhere in the two state
            // methods below.
            wcm.AddCommand(AppCommands.ExportBilingual, tsmiExportBilingual);
            wcm.AddCommand(AppCommands.ExportStoredPath, tsmiExportStoredPath);
            wcm.AddCommand(AppCommands.ExportDialog, tsmiExportDialog);
            wcm.AddCommand(AppCommands.ExportLeverage, tsmiExportLeverage);
            wcm.AddCommand(AppCommands.ImportDocument, tsmiImport);
            wcm.AddCommand(AppCommands.ImportDocumentWithOptions, tsmiImportWithOptions);
            wcm.AddCommand(AppCommands.ImportDocumentFolderStructure, tsmiImportFolderStructure);
            wcm.AddCommand(AppCommands.PreTranslateAll, tsmiPreTranslate);
            wcm.AddCommand(AppCommands.TranslateGenerativeAI, tsmiTranslateGenerativeAI);
            wcm.AddCommand(AppCommands.RunQA, tsmiRunQA);
            wcm.AddCommand(AppCommands.Statistics, tsmiStatistics);
            wcm.AddCommand(AppCommands.DeliverProject, tsmiDeliverProject);
            wcm.AddCommand(AppCommands.HistoryReports, tsmiHistoryReports);
            wcm.AddCommand(AppCommands.CreateDocSnapshot, tsmiCreateSnapshot);
            wcm.AddCommand(AppCommands.TranscribeImages, tsmiTranscribeImages);
            wcm.AddCommand(AppCommands.Images, tsmiImages);
            wcm.AddCommand(AppCommands.ExportImageLocalizationPack, tsmiPrepareImageLocalizationPack);
            wcm.AddCommand(AppCommands.ImportImageLocalizationPack, tsmiImportLocalizedImages);
            #endregion
		}

        /// <summary>
        /// Runs the handler and then puts keyboard focus back on the document grid once any dialog
        /// the handler opened has closed. It always returns true, even when the handler returned
        /// early. If the handler throws, focus is not restored and the exception propagates.
        /// </summary>
        protected bool executeCommand(Action commandHandler)
        {
            commandHandler();

            this.FocusDocumentGrid();

            return true;
        }
		/// <summary>
		/// Commands are recomputed before context menu items. The order matters because
		/// updateContextMenuVisibility reads the IsHidden flags for ReimportDocument and
		/// ImportReview that the command pass writes.
		/// </summary>
		protected override void handleUpdateCommandUI ()
		{
            if (translationDocumentsViewModel == null) { return; } //Can happen in Designer
            setCommandStates();
            setContextMenuStates();
		}
        
        /// <summary>
        /// Enabled flags are computed first, then hidden flags. The method is virtual, so a derived
        /// control can replace or extend both passes.
        /// </summary>
        protected virtual void setCommandStates()
        {
            setCommandsEnabled();
            setCommandsVisibility();
        }

        private void setCommandsEnabled()
        {
            // May describe no document at all. It is dereferenced only in the ImportReview rule,
            // after SinglePhysicallySelectedDocument has proved true, because && stops at the
            // first false term.
            SelectedLocalTranslationItem selectedItem = translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision;

            // Checks every document in the project, not just the selection. So FirstAccept can be
            // enabled while the selected documents themselves are not biddable.
            bool isBidForDocumentAvailable = projectDocument.TranslationInfos.Any(ti => ti.WorkflowInfo.UserCanBid());
            bool demo = demoMode();

            // Set here rather than in setCommandsVisibility. It is hidden unless the project type
            // is Outsource or Handoff.
            base.CommandBindingTable[AppCommands.ImportHandoffUpdatePackage].IsHidden =
                projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Outsource &&
                projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Handoff;

            // Any transit, handoff, SDL or package-imported document in the selection counts. It
            // blocks removal and also chooses the package-specific tooltip below.
            bool packagedDocumentsAndTransitHandoffSelected = translationDocumentsViewModel.SelectionManager.SelectionContainsTransitDocs ||
                translationDocumentsViewModel.SelectionManager.SelectionContainsHandoffDocs ||
                translationDocumentsViewModel.SelectionManager.SelectionContainsSDLDocs ||
                translationDocumentsViewModel.SelectionManager.SelectionContainsDocsImportedFromPackage;

            //allow packagers to remove selected documents if only packages are selected.
            bool removeAllowedForPackages = translationDocumentsViewModel.SelectionManager.OnlyPackagesAreSelected;

            // Grouping: (count > 0 && ((!demo || !full) && no online docs && no packaged docs)) ||
            // onlyPackages, since && binds tighter than ||. Example: demo true and full true give
            // (!true || !true) = false, so a local document cannot be removed unless only packages
            // are selected. OnlyPackagesAreSelected on its own enables the command.
            bool selectedCanBeRemoved = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
                ((!demo ||
                !fullFunctionality) &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsOnlineDocs &&
                !packagedDocumentsAndTransitHandoffSelected) || removeAllowedForPackages;

            base.CommandBindingTable[AppCommands.RemoveTranslationDocument].IsEnabled = selectedCanBeRemoved;

            // The tooltip is always replaced. The package-specific text appears only when removal
            // is off and packaged, transit or handoff documents are the reason; every other case,
            // including an enabled command, gets the generic text.
            string disabledMessage = string.Empty;
            if (!selectedCanBeRemoved && packagedDocumentsAndTransitHandoffSelected)
            {
                disabledMessage = RentaZoResourceManager.Instance.GetTrickyString("Commands.RemoveTranslationDocument.Tooltip.PackageDocuments");
            }
            else
            {
                disabledMessage = RentaZoResourceManager.Instance.GetTrickyString("Commands.RemoveTranslationDocument.Tooltip");
            }

            base.CommandBindingTable[AppCommands.RemoveTranslationDocument].SetTooltip(disabledMessage);

            // Opening needs only a non-empty selection. handleOpenTranslationDocument applies the
            // licence, edition, bidding and review-session checks.
            base.CommandBindingTable[AppCommands.OpenTranslationDocument].IsEnabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0;

            // Changing the export path needs a non-empty selection with no online, transit, SDL or
            // TIPP documents, which each disable it.
            base.CommandBindingTable[AppCommands.ChangeExportPath].IsEnabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsOnlineDocs &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsTransitDocs &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsSDLDocs &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsTIPPDocs;

            // Importing a review needs exactly one physically selected document that is not
            // transit, not an image, and not handled by any of the three converter filters named
            // here by their full type names.
            base.CommandBindingTable[AppCommands.ImportReview].IsEnabled = translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument &&
				!selectedItem.DocInfo.IsTransitDocument && selectedItem.DocInfo.DocumentInfo.FilterName != "RentaZo.DocConverters.XLIFF.XLIFFConverter" &&
                selectedItem.DocInfo.DocumentInfo.FilterName != "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter" && 
                selectedItem.DocInfo.DocumentInfo.FilterName != "RentaZo.DocConverters.MuLiXML.MuLiXMLConverter" &&
                !selectedItem.DocInfo.DocumentInfo.IsImage;

            // All selected items must share one multi-document group id or one
            // language-independent group id. Distinct().Count() == 1 fails for an empty selection
            // (count 0) and for two unrelated documents (count 2); three divisions of one document
            // give count 1 and pass. Local copies, Handoff projects, and embedded, transit or
            // package-imported documents block it.
            base.CommandBindingTable[AppCommands.ReimportDocument].IsEnabled = (!demo || !fullFunctionality) &&
                !this.projectDocument.IsLocalCopyProject &&
                (translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo.DocumentInfo.StaticInfo.MultiDocGroupId).Distinct().Count() == 1 ||
                        translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo.DocumentInfo.StaticInfo.LangIndependentGroupId).Distinct().Count() == 1) && 
                projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Handoff &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedDocs &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsTransitDocs &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsDocsImportedFromPackage;

            // Assign and AutoAssign use identical enable rules: not a local copy, not a Handoff
            // project, and at least one selected item. The handlers still throw unless the edition
            // is ProjectManager.
            base.CommandBindingTable[AppCommands.Assign].IsEnabled = !this.projectDocument.IsLocalCopyProject && 
                projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Handoff && 
                translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0;

            base.CommandBindingTable[AppCommands.AutoAssign].IsEnabled = !this.projectDocument.IsLocalCopyProject && 
                projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Handoff && 
                translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0;

            // Follows the project-wide check above, not the selection. handleBidding then either
            // bids or shows a warning, depending on whether the selection holds only biddable
            // documents.
            base.CommandBindingTable[AppCommands.FirstAccept].IsEnabled = isBidForDocumentAvailable;

            // Divisions block adding to the corpus, because the add controller receives
            // GetSelectedDocuments, which contains whole documents only.
            base.CommandBindingTable[AppCommands.AddToCorpus].IsEnabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;

            // A view cannot be made from divisions or from a selection made only of live
            // documents.
            base.CommandBindingTable[AppCommands.CreateView].IsEnabled = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsLiveDocsOnly &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;

            // Depends on project state, not on the selection. The command is on until the project
            // is wrapped up, and never for local copies, Outsource or Handoff projects.
            // handleWrapUp recomputes the flag right after running.
            base.CommandBindingTable[AppCommands.WrapUp].IsEnabled = projectDocument.ProjectInfo.CoreInfo.ProjectState != RentaZo.Networking.Common.ServerProject.ProjectState.WrappedUp &&
                !this.projectDocument.IsLocalCopyProject &&
                projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Outsource &&
                projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Handoff;

            // A discussion topic is tied to exactly one document, and handleStartDiscussion reads
            // SelectedDocumentOrDivision.
            base.CommandBindingTable[AppCommands.StartDiscussion].IsEnabled = translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument;

            // Lock is only usable when every selected item is an image. handleLockUnlock acts only
            // on images, and the label comes from one selected image.
            base.CommandBindingTable[AppCommands.Lock].IsEnabled = translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocsOnly;

            // One flag shared by the three copy commands and Open Location. All four act on
            // GetSelectedDocuments, which skips divisions.
            bool nonEmptySelectionNoDivs = translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 && 
                !translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
            base.CommandBindingTable[AppCommands.CopyFullPath].IsEnabled = nonEmptySelectionNoDivs;
            base.CommandBindingTable[AppCommands.CopyRelativePath].IsEnabled = nonEmptySelectionNoDivs;
            base.CommandBindingTable[AppCommands.CopyFileName].IsEnabled = nonEmptySelectionNoDivs;
            base.CommandBindingTable[AppCommands.OpenLocation].IsEnabled = nonEmptySelectionNoDivs;

            // In source-connected projects, the selection manager decides whether sending is
            // possible. Otherwise, any non-empty selection without divisions enables it.
            base.CommandBindingTable[AppCommands.SendTranslationToSource].IsEnabled = projectDocument.ProjectInfo.IsSourceConnected ?
                translationDocumentsViewModel.SelectionManager.IsSendTranslationToSourceAvailableForCCConnectedProject() :
                nonEmptySelectionNoDivs;
        }

        /// <summary>
        /// Edition types are compared as integers, so "above Personal" and "above Enterprise"
        /// depend on the enum's declared order. A null edition, when no plugin edition is found,
        /// makes both flags false.
        /// </summary>
        private void setCommandsVisibility()
        {
            Edition prmEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prmplugin));
			// isUpper controls the FirstAccept visibility rule. isPm controls Assign and
			// AutoAssign, so without an edition above Enterprise both assignment commands are
			// hidden.
			bool isUpper = prmEdition != null && (int)prmEdition.EditionType > (int)Edition.EditionTypes.Personal;
			bool isPm = prmEdition != null && (int)prmEdition.EditionType > (int)Edition.EditionTypes.Enterprise;

            bool isBidForDocumentAvailable = projectDocument.TranslationInfos.Any(ti => ti.WorkflowInfo.UserCanBid());

            // Source-connected projects hide Remove and Reimport and show the four content-source
            // commands instead. The two groups use exact opposites of IsSourceConnected.
            base.CommandBindingTable[AppCommands.RemoveTranslationDocument].IsHidden = projectDocument.ProjectInfo.IsSourceConnected;
            
            base.CommandBindingTable[AppCommands.ChangeExportPath].IsHidden = !fullFunctionality;
            base.CommandBindingTable[AppCommands.OpenTranslationDocument].IsHidden = !fullFunctionality;
            base.CommandBindingTable[AppCommands.GetChangesFromSource].IsHidden = !projectDocument.ProjectInfo.IsSourceConnected;
            base.CommandBindingTable[AppCommands.SendTranslationToSource].IsHidden = !projectDocument.ProjectInfo.IsSourceConnected;
            base.CommandBindingTable[AppCommands.ContentConnected].IsHidden = !projectDocument.ProjectInfo.IsSourceConnected;
            base.CommandBindingTable[AppCommands.TestGettingChanges].IsHidden = !projectDocument.ProjectInfo.IsSourceConnected;
            base.CommandBindingTable[AppCommands.ReimportDocument].IsHidden = projectDocument.ProjectInfo.IsSourceConnected;

            // Corpus, assignment, view and wrap-up commands all disappear when fullFunctionality
            // is false, whatever their enabled state.
            base.CommandBindingTable[AppCommands.AddToCorpus].IsHidden = !fullFunctionality;
            base.CommandBindingTable[AppCommands.Assign].IsHidden = !fullFunctionality || !isPm;
            base.CommandBindingTable[AppCommands.AutoAssign].IsHidden = !fullFunctionality || !isPm;
			// Shown only for an upper edition on a local copy project, with no folders or
			// languages in the selection and at least one biddable document anywhere in the
			// project.
			base.CommandBindingTable[AppCommands.FirstAccept].IsHidden = !(isUpper && projectDocument.IsLocalCopyProject && 
				translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 && translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0 &&
					isBidForDocumentAvailable); 
			base.CommandBindingTable[AppCommands.CreateView].IsHidden = !fullFunctionality;
			base.CommandBindingTable[AppCommands.WrapUp].IsHidden = !fullFunctionality;
			// Hidden unless this is a local copy connected to its server project, the server has
			// the web license, and communication is enabled. The null test on
			// ServerProjectConnectInfo comes before EnableCommunication, so the || chain stops
			// before dereferencing a missing object.
			base.CommandBindingTable[AppCommands.StartDiscussion].IsHidden = !projectDocument.IsLocalCopyProject ||
				!projectDocument.ConnectedToServerProject ||
				!projectDocument.ProjectDiscussionContext.ServerHasWebTransLicence ||
                projectDocument.ProjectInfo.ServerProjectConnectInfo == null ||
                !projectDocument.ProjectInfo.ServerProjectConnectInfo.EnableCommunication;

            // Mirrors the enable rule, so Lock is both visible and usable exactly when the
            // selection is images only.
            base.CommandBindingTable[AppCommands.Lock].IsHidden = !translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocsOnly;
		}

        /// <summary>
        /// Enabledness, then visibility, then labels. The method is virtual, so derived controls
        /// can replace the context menu pass.
        /// </summary>
        protected virtual void setContextMenuStates()
        {
            updateContextMenuItemsActiveness();
            updateContextMenuVisibility();
            setContextMenuItemNames();
        }

        private void updateContextMenuItemsActiveness()
        {
            // Comments belong to one document, and handleViewEditDocumentComments returns unless
            // exactly one item is selected.
            tsmiViewEditDocumentComments.Enabled = translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument; 
        }

        /// <summary>
        /// Covers menu items whose visibility depends on more than their command binding, such as
        /// the expand items, which have no binding at all.
        /// </summary>
        private void updateContextMenuVisibility()
        {
            Edition pmEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prmplugin));
            // Same integer comparison as isUpper in setCommandsVisibility: any edition above
            // Personal.
            bool isAtLeastSolo = pmEdition != null && (int)pmEdition.EditionType > (int)Edition.EditionTypes.Personal;

            // The expand and collapse items and their separator only make sense in the
            // hierarchical view. In the flat view, all four are hidden together.
            if (translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.HierarchicalView)
            {
                // The single expand/collapse item appears for one physically selected language,
                // folder or package, or for one document when the selection holds only parent
                // documents.
                if(translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedLanguage ||
                    translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedFolder||
                    translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedPackage ||
                    (translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument &&
                    translationDocumentsViewModel.SelectionManager.SelectionContainsParentDocsOnly))
                {
                    tsmiExpandCollapse.Visible = true;
                }
                else
                    tsmiExpandCollapse.Visible = false;

                tsmiExpandAll.Visible = true;
                tsmiCollapseAll.Visible = true;
                tss1.Visible = true;
            }
            else
                tsmiExpandCollapse.Visible = tsmiExpandAll.Visible = tsmiCollapseAll.Visible = tss1.Visible = false;

            // Hidden as soon as any folder or language is part of the selection.
            tsmiViewEditDocumentComments.Visible = translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 &&
                translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0;
            // Uses the same server, license and communication conditions as the StartDiscussion
            // binding, plus the absence of selected folders and languages.
            tsmiStartDiscussion.Visible = this.projectDocument.IsLocalCopyProject &&
                this.projectDocument.ConnectedToServerProject &&
                this.projectDocument.ProjectDiscussionContext.ServerHasWebTransLicence &&
                projectDocument.ProjectInfo.ServerProjectConnectInfo != null &&
                projectDocument.ProjectInfo.ServerProjectConnectInfo.EnableCommunication &&
                translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 &&
                translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0;

            // Starts from the binding's IsHidden flag computed just before, then drops the item
            // for folder, language or embedded-document selections.
            tsmiReimportDocument.Visible = !base.CommandBindingTable[AppCommands.ReimportDocument].IsHidden &&
                translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 && translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0 &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedDocs;
            // Image documents hide the reviewed-document import, matching the enable rule, which
            // refuses images.
            tsmiImportReviewedDocument.Visible = !base.CommandBindingTable[AppCommands.ImportReview].IsHidden &&
                translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 && translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0 &&
                !translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocs;
            // Depends on edition, local copy and selection shape only. Whether the item is enabled
            // comes from the FirstAccept binding.
            tsmiFirstAccept.Visible = isAtLeastSolo && projectDocument.IsLocalCopyProject &&
                translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 && translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0; 
        }

        private void setContextMenuItemNames()
        {
            // Skipped when nothing is physically selected. Otherwise, the label offers the
            // opposite of the item's current expansion state.
            if (translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem != null)
                tsmiExpandCollapse.Text = translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ?
                    RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Collapse") :
                    RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");

            // For an image-only selection, the open item is relabelled as translating the
            // transcription. The same command runs either way.
            tsmiOpenForTranslation.Text = translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocsOnly ?
                RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.TranslateTranscription") :
                RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.OpenForTranslation");

            // The Tag stores the action handleLockUnlock will perform: true locks and false
            // unlocks. Only SelectedDocumentOrDivision is read, so with several images selected
            // that one item decides the label and action for all of them.
            if (translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocsOnly)
            {
                if (translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo.ImageInfo.Locked)
                {
                    this.tsmiLockUnlock.Text = getMenuString("Unlock");
                    this.tsmiLockUnlock.Tag = false;
                }
                else
                {
                    this.tsmiLockUnlock.Text = getMenuString(AppCommands.Lock);
                    this.tsmiLockUnlock.Tag = true;
                }
            }
        }

		// Context menu

		private void localizeContextMenuItems()
		{
			// Sets the starting localized texts when the constructor is asked to.
			// setContextMenuItemNames later overwrites the dynamic labels, such as
			// expand/collapse, open and lock.
			tsmiExpandCollapse.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Expand");
			tsmiExpandAll.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.ExpandAll");
			tsmiCollapseAll.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.CollapseAll");
			tsmiOpenForTranslation.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.OpenForTranslation");
			tsmiViewEditDocumentComments.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.ViewEditDocumentComments");

			// The lock item's text comes from the command strings, not from the tab's own resource
			// keys. Its Tag is assigned later, by setContextMenuItemNames and handleLockUnlock.
			tsmiLockUnlock.Text = getMenuString(AppCommands.Lock);

			tsmiExport.Text = this.getMenuString("ExportStoredPath.DropDown");
			tsmiExport.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Export");
			tsmiTasks.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.Tasks");
			tsmiEnablePreviewForTranslations.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.EnablePreviewForTranslations");
			tsmiImportEmbeddedObjects.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.ImportEmbeddedObjects");

			// Progress calc. mode
			tsmiBaseProgressOn.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.BaseProgressOn");
			// The three mode items act as a radio group. setProgressCalculationMode clears all
			// three and checks the one matching the stored user setting.
			tsmiBaseProgressOnSegments.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.BaseProgressOnSegments");
			tsmiBaseProgressOnWords.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.BaseProgressOnWords");
			tsmiBaseProgressOnCharacters.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.BaseProgressOnCharacters");
			tsmiWeightedCounts.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.WeightedCounts");

            // Copy path
            tsmiCopyPath.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.CopyPath");
            // The copy-path submenu holds the two path copies shown here plus file name and Open
            // Location, whose texts stay as set by the designer.
            tsmiCopyFullPath.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.CopyFullPath");
            tsmiCopyRelativePath.Text = RentaZoResourceManager.Instance.GetTrickyString("LocalTranslationsTab.ContextMenuStripItem.CopyRelativePath");
		}

		/// <summary>
		/// Only the export drop-down gets an icon, which is looked up under the same key used for
		/// its drop-down command string.
		/// </summary>
		private void getIconsForContextMenuItems()
		{
			tsmiExport.Image = RentaZo.ApplicationFramework.Images.ImageProvider.GetImage("ExportStoredPath.DropDown", true, "");
		}

        #region Command handlers


        /// <summary>
        /// Licensing is checked first, then the import. In demo mode a project may hold one
        /// document. Once it has one or more, either a permanent CAL setup lets the user reclaim a
        /// licence (the import continues only if that ends demo mode), or a warning is shown and
        /// the import stops. Full editions check only the file-count module.
        /// </summary>
        private void handleImportDocument()
        {
            if (this.demoMode())
            {
                // trial stuff
                if (ActivationChecker.NeedsActivation(Edition.Functionalities.ImportTranslationDocument))
                {
                    return;
                }

                // Example: an empty demo project skips this block and imports its first document,
                // while the next import attempt arrives here with a count of 1.
                if (projectDocument.TranslationInfos.Count >= 1)
                {
                    if (ActivationChecker.PermanentCALConfigured)
                    {
						this.tryReclaimCALLicense();

						if (this.demoMode())
						{
							return;
						}
                    }
                    else
                    {
                        string message = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Caption");
                        string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Text");
                        MessageBox.Show(Parent, caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
            else
            {
                if (ActivationChecker.NeedsActivation(Edition.Functionalities.MODULE_FILE_COUNT_QUANTITY))
                {
                    return;
                }
            }

            // Checked after the licence steps, so a local copy project can still show licence
            // prompts and then return without importing.
            if (projectDocument.IsLocalCopyProject)
            {
                return;
            }

            // On full version adding the first document will turn on the feature that
            // makes all subsequent documents be added with hierarchy display

            bool addingFirstDocument = projectDocument.TranslationInfos.Count == 0;
            // The addingFirstDocument flag above is captured before this call, because the import
            // changes TranslationInfos.Count.
            projectDocument.ImportDocument(base.ParentForm, null, false);

            // The list is rebuilt, listeners are told that translation status changed, and any
            // open image localization document refreshes, so all of them see the new documents.
            translationDocumentsViewModel.ReInit();

            this.projectDocument.OnTranslationStatusChanged();

            this.refreshImageLocalizationTabPage();

            // The view switches to hierarchical only after the first import into an empty project
            // shown flat, and only if any document has a ParentDocumentBirthId other than
            // Guid.Empty. Later imports leave the user's chosen mode alone.
            if (addingFirstDocument && translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.FlatView)
            {
                bool isPartOfMultiDocumentSelection = projectDocument.TranslationInfos.Any(d =>
                {
                    Guid id = d.DocumentInfo.StaticInfo.ParentDocumentBirthId;

                    return !id.Equals(Guid.Empty);
                });

                if (isPartOfMultiDocumentSelection)
                {
                    translationDocumentsViewModel.DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
                }
            }
        }

        /// <summary>
        /// Public entry for the same licence-checked import flow, used from outside this control.
        /// </summary>
        public void ImportDocument()
        {
            this.handleImportDocument();
        }

        /// <summary>
        /// Throws instead of returning when the selected item carries no document info. The enable
        /// rule already requires exactly one physically selected document.
        /// </summary>
        private void handleImportReview()
        {
            ProjectTranslationDocumentInfo ptdi = translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo;
            if(ptdi == null)
                throw new ApplicationException("Only translation documents can be reviewed.");

            // A document that fails AssertDocumentInfoOnOpen, or that is already open, gets a
            // message and no import, so a review is never merged into an open document.
            bool isActive = projectDocument.AssertDocumentInfoOnOpen(ptdi);
            bool isReviewOpen = projectDocument.IsTranslationDocumentOpen(ptdi.DocumentGuid);

            if (!isActive || isReviewOpen)
            {
                MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(base.ParentForm,
                    RentaZoResourceManager.Instance.GetString("Project.ShowMonoReview.IncludedInOtherDoc"), AppDefines.AppName);
                return;
            }
            projectDocument.ImportReview(base.ParentForm, ptdi);
        }

        public void ImportDocumentWithOptions()
        {
            this.handleImportDocumentWithOptions();
        }

        /// <summary>
        /// Same gate as the plain import but with its own feature keys, and the import runs through
        /// ImportDocumentWithOptions. Unlike the plain import, it does not refresh the image
        /// localization tab.
        /// </summary>
        private void handleImportDocumentWithOptions()
        {
            if (this.demoMode())
            {
                // trial stuff
                if (ActivationChecker.NeedsActivation(Edition.Functionalities.ImportWithOptionsTranslationDocument))
                {
                    return;
                }

                if (projectDocument.TranslationInfos.Count >= 1)
                {
                    if (ActivationChecker.PermanentCALConfigured)
                    {
						this.tryReclaimCALLicense();

						if (this.demoMode())
						{
							return;
						}
                    }
                    else
                    {
                        string message = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Caption");
                        string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Text");
                        MessageBox.Show(Parent, caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
            else
            {
                if (ActivationChecker.NeedsActivation(Edition.Functionalities.MODULE_DOC_WITH_OPTIONS))
                {
                    return;
                }
            }

            if (projectDocument.IsLocalCopyProject)
            {
                return;
            }

            bool addingFirstDocument = projectDocument.TranslationInfos.Count == 0;
            projectDocument.ImportDocumentWithOptions(base.ParentForm);
            
            translationDocumentsViewModel.ReInit();

            this.projectDocument.OnTranslationStatusChanged();

            if (addingFirstDocument && translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.FlatView)
            {
                bool isPartOfMultiDocumentSelection =  projectDocument.TranslationInfos.Any(d =>
                {
                    Guid id = d.DocumentInfo.StaticInfo.ParentDocumentBirthId;

                    return !id.Equals(Guid.Empty);
                });

                if (isPartOfMultiDocumentSelection)
                {
                    translationDocumentsViewModel.DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
                }
            }
        }

		/// <summary>
		/// Unlike the other imports, the demo branch here ignores the document count. Any demo
		/// attempt either reclaims a licence successfully or stops with the one-document warning.
		/// </summary>
		private void handleImportDocumentFolderStructure()
		{
			if (this.demoMode())
			{
				// trial stuff
				if (ActivationChecker.NeedsActivation(Edition.Functionalities.ImportWithOptionsTranslationDocument))
				{
					return;
				}

				if (ActivationChecker.PermanentCALConfigured)
				{
					this.tryReclaimCALLicense();

					if (this.demoMode())
					{
						return;
					}
				}
				else
				{
					string message = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Caption");
					string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Text");
					MessageBox.Show(Parent, caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			else
			{
				if (ActivationChecker.NeedsActivation(Edition.Functionalities.MODULE_DOC_WITH_OPTIONS))
				{
					return;
				}
			}

			if (projectDocument.IsLocalCopyProject)
			{
				return;
			}

			bool addingFirstDocument = projectDocument.TranslationInfos.Count == 0;
            // A parent form is passed only when this control sits inside a NewProjectForm;
            // otherwise the import receives null.
            Form parent = null;
            if (ParentForm is NewProjectForm) parent = ParentForm;
            projectDocument.ImportDocumentFolderStructure(parent);

			translationDocumentsViewModel.ReInit();

			this.projectDocument.OnTranslationStatusChanged();

			// Any first folder import that added at least one document switches a flat view to
			// hierarchical, without the parent-id test the other two imports use.
			if (addingFirstDocument && translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.FlatView && projectDocument.TranslationInfos.Count > 0)
			{
				translationDocumentsViewModel.DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
			}
		}

		public void ImportDocumentFolderStructure()
		{
			this.handleImportDocumentFolderStructure();
		}

        /// <summary>
        /// Uses the same demo gate as the folder import, where the document count plays no part,
        /// then the file-count module check for full editions.
        /// </summary>
        private void handleReimportDocument()
        {
            if (this.demoMode())
            {
                if (ActivationChecker.NeedsActivation(Edition.Functionalities.ImportWithOptionsTranslationDocument))
                    return;

                if (ActivationChecker.PermanentCALConfigured)
                {
					this.tryReclaimCALLicense();

					if (this.demoMode())
                    {
                        return;
                    }
                }
                else
                {
                    string message = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Caption");
                    string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Text");
                    MessageBox.Show(base.Parent, caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                if (ActivationChecker.NeedsActivation(Edition.Functionalities.MODULE_FILE_COUNT_QUANTITY))
                    return;
            }

            // Repeats the group-id rule from setCommandsEnabled, then reimports only
            // SelectedDocumentOrDivision; other selected items of the same group are not passed
            // on. The list, status listeners and image tab then refresh.
            if (translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo.DocumentInfo.StaticInfo.MultiDocGroupId).Distinct().Count () == 1 ||
                translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo.DocumentInfo.StaticInfo.LangIndependentGroupId).Distinct().Count() == 1)
            {
                projectDocument.ReimportDocument(translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo);

                translationDocumentsViewModel.ReInit();

                this.projectDocument.OnTranslationStatusChanged();

                this.refreshImageLocalizationTabPage();
            }
        }

        /// <summary>
        /// The licence gate applies to both paths. Packages are removed only when the selection
        /// holds nothing but packages; any mix goes to document removal.
        /// </summary>
        private void HandleRemoveTranslationDocumentOrPackage()
        {
            if (ActivationChecker.NeedsActivation(Edition.Functionalities.REMOVE_TRANSLATION_DOCUMENT))
                return;

            if (translationDocumentsViewModel.SelectionManager.OnlyPackagesAreSelected)
                this.HandleRemovePackages();
            else
                this.HandleRemoveTranslationDocument();
        }

        /// <summary>
        /// Resource keys are built from one of two prefixes. Example: one package reads
        /// "Project.RemovePackage.Single.Caption" and formats the package name into its text, while
        /// several packages use the Multiple keys unformatted.
        /// </summary>
        private void HandleRemovePackages()
        {
            var packageIdsToRemove = translationDocumentsViewModel.SelectionManager.SelectedPackageIds;
            if (packageIdsToRemove.Count == 0)
            {
                return;
            }

            bool oneSelected = packageIdsToRemove.Count == 1;
            string messageKey = oneSelected ? "Project.RemovePackage.Single" : "Project.RemovePackage.Multiple";
            string caption = RentaZoResourceManager.Instance.GetString(messageKey + ".Caption");
            string message = RentaZoResourceManager.Instance.GetString(messageKey + ".Text");
            string yesButtonText = RentaZoResourceManager.Instance.GetString(messageKey + ".YesButtonText");
            string noButtonText = RentaZoResourceManager.Instance.GetString(messageKey + ".NoButtonText");

            if (oneSelected)
            {
                // Single cannot fail here because the count was just checked to be 1. First throws
                // if PackageDetails has no entry with that id.
                string packageName = this.projectDocument.PackageDetails.First(package => package.PackageId == packageIdsToRemove.Single()).PackageName;
                message = string.Format(message, packageName);
            }

            var dialog = new RentaZo.Controls.WPF.Common.DetailedMessageDialog(new RentaZo.Controls.WPF.Common.DetailedMessageDialogViewModel
            {
                Caption = caption,
                Message = message,
                ButtonOkText = yesButtonText,
                ButtonCancelText = noButtonText
            });
            dialog.ShowInTaskbar = false;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // A false result cancels. Only confirmation removes the packages and rebuilds the
            // list.
            bool result = WpfWindowHelper.ShowDialog(dialog, this.ParentForm);
            if (result == false)
                return;

            this.projectDocument.RemovePackages(packageIdsToRemove);
            this.translationDocumentsViewModel.ReInit();
        }

        /// <summary>
        /// Builds warnings that are placed above the standard confirmation question. One document
        /// gets warnings that name it, for handoff, children and embedding; several documents get
        /// at most one generic line per kind.
        /// </summary>
        private void HandleRemoveTranslationDocument()
        {
            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
            {
                // Divisions are left out by GetSelectedDocuments, so only whole documents are
                // removed.
                ProjectTranslationDocumentInfoCollection docsToRemove = this.GetSelectedDocuments();

                List<string> messages = new List<string>();
                if (docsToRemove.Count == 1)
                {
                    if (projectDocument.IsDocumentPartOfHandoff(docsToRemove[0]))
                    {
                        messages.Add(string.Format(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.InlcudedInHandoff"),
                            docsToRemove[0].Name));
                    }

                    if (projectDocument.TranslationInfos.HasChildDocuments(docsToRemove[0]))
                    {
                        messages.Add(string.Format(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.HasChildren"),
                            docsToRemove[0].Name));
                    }

                    if (projectDocument.TranslationInfos.IsEmbeddedDocument(docsToRemove[0]))
                    {
                        // The embedded warning names both the document and its parent, found
                        // through GetParentDocument.
                        messages.Add(string.Format(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.IsEmbedded"),
                            docsToRemove[0].Name, projectDocument.TranslationInfos.GetParentDocument(docsToRemove[0]).Name));
                    }
                }
                else
                {
                    bool parentsFound = false;
                    bool embeddedsFound = false;
                    bool handoffsFound = false;

                    foreach (ProjectTranslationDocumentInfo tdi in docsToRemove)
                    {
                        if (projectDocument.IsDocumentPartOfHandoff(tdi))
                        {
                            handoffsFound = true;
                        }

                        // With several documents, a parent or embedded child is reported only if
                        // its related document stays behind. Example: removing a parent together
                        // with all its children raises no warning; removing the parent alone does.
                        if (projectDocument.TranslationInfos.GetChildDocuments(tdi).Any(child => 
                            !docsToRemove.Any(toRemove => toRemove.DocumentGuid == child.DocumentGuid)))
                        {
                            parentsFound = true;
                        }

                        if (projectDocument.TranslationInfos.IsEmbeddedDocument(tdi) && 
                            !docsToRemove.Any(toRemove => toRemove.DocumentGuid == projectDocument.TranslationInfos.GetParentDocument(tdi).DocumentGuid))
                        {
                            embeddedsFound = true;
                        }
                    }

                    if (handoffsFound)
                    {
                        messages.Add(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.InlcudedInHandoffMultiple"));
                    }

                    if (parentsFound)
                    {
                        messages.Add(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.HasChildrenMultiple"));
                    }

                    if (embeddedsFound)
                    {
                        messages.Add(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.IsEmbeddedMultiple"));
                    }
                }

                string caption = RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.Caption");
                string message = RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.Text");
                if (messages.Count > 0)
                {
                    // Warnings are separated by blank lines and come before the standard question,
                    // so the Yes/No decision follows them.
                    message = string.Join(Environment.NewLine + Environment.NewLine, messages) + Environment.NewLine + Environment.NewLine + message;
                }
                DialogResult result = MessageBox.Show(base.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    // Only a Yes removes anything. The list is then rebuilt and any open image
                    // localization document refreshed.
                    projectDocument.RemoveDocuments(docsToRemove.ToArray(), true, true);
                    this.translationDocumentsViewModel.ReInit();
                    this.refreshImageLocalizationTabPage();
                }
            }
        }

        /// <summary>
        /// The Tag holds the action chosen by setContextMenuItemNames. Only image documents in the
        /// selection change, and each is saved through StorageService right away. Then the label
        /// and Tag flip for the next click; for example, Tag true locks every selected image and
        /// turns the item into Unlock with Tag false.
        /// </summary>
        private void handleLockUnlock()
        {
            bool lockMode = (bool)tsmiLockUnlock.Tag;
            foreach (ProjectTranslationDocumentInfo ptdi in this.GetSelectedDocuments().Where(d => d.IsImage))
            {
                ptdi.DocumentInfo.ImageInfo.Locked = lockMode;
                this.projectDocument.StorageService.SaveDocumentProperties(ptdi.DocumentInfo);
            }

            this.refreshImageLocalizationTabPage();

            if (lockMode)
            {
                tsmiLockUnlock.Text = this.getMenuString("Unlock");
                tsmiLockUnlock.Tag = false;
            }
            else
            {
                tsmiLockUnlock.Text = this.getMenuString("Lock");
                tsmiLockUnlock.Tag = true;
            }
        }

        /// <summary>
        /// Import update packages
        /// </summary>
        void handleImportHandoffPackage()
        {
            // Gated by the handoff import feature. HandoffController does the actual package
            // import.
            if (ActivationChecker.NeedsActivation(Edition.Functionalities.HANDOFF_IMPORT_COMPLETE))
                return;
            HandoffController.ImportHandoffUpdatePackage();
        }

        /// <summary>
        /// Reports need exactly one selected item. Any other count returns silently.
        /// </summary>
        private void handleHistoryReports()
        {
            if (this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount != 1)
                return;
            OnHistoryReports();
        }

        /// <summary>
        /// A caller may pass a document; otherwise exactly one selected item is required and its
        /// document info is used. When the form reports a reverted version, the whole list is
        /// rebuilt.
        /// </summary>
        public virtual void OnHistoryReports(DocumentInfo docInfo = null)
        {
            if (docInfo == null)
            {
                if (this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount != 1)
                    return;
                docInfo = this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo;
            }
            
            using (HistoryGraphReportsForm form = new HistoryGraphReportsForm(projectDocument, docInfo))
            {
                form.ShowDialog(base.ParentForm);
                if (form.VersionReverted)
                {
                    this.ReInitDocumentList();
                }
            }
        }
        
        /// <summary>
        /// Licence-gated. It exports whole selected documents (no divisions), then refreshes the
        /// selected rows to show the new state.
        /// </summary>
        internal void handleExportBilingual()
        {
            if (ActivationChecker.NeedsActivation(Edition.Functionalities.MODULE_EXPORT_BILINGUAL))
                return;
            
            if (this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
            {
                this.projectDocument.ExportBilingualDocument(this.GetSelectedDocuments().ToArray());
                this.translationDocumentsViewModel.RefreshSelectedItems();
            }
        }

        /// <summary>
        /// Both export handlers pass only their path mode and no leverage options.
        /// </summary>
        private void handleExportDialog ()
		{
            this.ExportSelectedTranslationDocuments(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes.Dialog);
		}

		private void handleExportStoredPath ()
		{
            this.ExportSelectedTranslationDocuments(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes.StoredPath);
		}

		/// <summary>
		/// Local copy projects also need an Enterprise or ProjectManager edition. Selected items
		/// are reduced to distinct documents by guid, so selecting three divisions of one document
		/// opens that document once.
		/// </summary>
		private void handleOpenTranslationDocument ()
		{
            if (ActivationChecker.NeedsActivation(Edition.Functionalities.OPEN_TRANSLATION_DOCUMENT))
                return;

            if (projectDocument.IsLocalCopyProject)
            {
                if (!ActivationChecker.EditionIsStrongEnough(ed => (ed != null && (ed.EditionType == Edition.EditionTypes.Enterprise ||
                    ed.EditionType == Edition.EditionTypes.ProjectManager))))
                {
                    return;
                } 
            }

            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0) 
            {
                HashSet<Guid> uniques = new HashSet<Guid>();

                ProjectTranslationDocumentInfoCollection selectedDocColl = new ProjectTranslationDocumentInfoCollection();
                foreach (SelectedLocalTranslationItem selectedItem in translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
                {
                    if (uniques.Add(selectedItem.DocInfo.DocumentGuid))
                        selectedDocColl.Add(selectedItem.DocInfo);
                }
				
                openDocuments(selectedDocColl);
            }
		}

        /// <summary>
        /// Three checks run in order. Documents under bidding produce an information box, and
        /// opening still continues. Documents with an active monolingual review session produce a
        /// box and stop. Otherwise access is checked, with users lacking access listed for local
        /// copies. Opening proceeds in the first and third cases.
        /// </summary>
        private void openDocuments(ProjectTranslationDocumentInfoCollection documents)
        {
            List<string> underBiddingDocs = new List<string>();

            List<string> docsWithActiveSession =  new List<string>();

            foreach (ProjectTranslationDocumentInfo tdi in documents)
            {
                if (tdi.UnderBidding)
                {
                    underBiddingDocs.Add(tdi.Name);
                }

                if (this.projectDocument.MonoLingReviewSessionsManager.Sessions.Any(s => s.DocumentGuid.Equals(tdi.DocumentGuid)))
                {
                    docsWithActiveSession.Add(tdi.Name);
                }
            }

            if (underBiddingDocs.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DocumentUnderBidding.Text"));
                foreach (string s in underBiddingDocs)
                {
                    sb.AppendLine(s);
                }
                string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DocumentUnderBidding.Caption");

                MessageBox.Show(base.ParentForm, sb.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (docsWithActiveSession.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DocumentWithOpenReviewSession.Text"));
                foreach (string s in docsWithActiveSession)
                {
                    sb.AppendLine(s);
                }
                string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DocumentWithOpenReviewSession.Caption");

                MessageBox.Show(base.ParentForm, sb.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
			else
			{
				// Access is checked for each document being opened: through its selected items,
				// divisions through their own DivisionInfo, else through the document itself.
				List<string> doesntHaveAccess = new List<string>();
                var selectedItems = translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions;

                // Documents not in the current selection, as when called from
                // OpenDocumentOrViewByGuid, are checked at document level. Selected ones are
                // checked per item below, divisions through their DivisionInfo.
                foreach (ProjectTranslationDocumentInfo tdi in documents.Where(d => !selectedItems.Any(item => item.DocInfo.DocumentGuid == d.DocumentGuid)))
                {
                    if (!tdi.UserIsActiveUser(projectDocument.CreatedBy))
                        doesntHaveAccess.Add(tdi.Name);
                }
                foreach (SelectedLocalTranslationItem selectedItem in selectedItems.Where(item => documents.Any(d => d.DocumentGuid == item.DocInfo.DocumentGuid)))
                {
                    if (!selectedItem.IsDocumentDivision && !selectedItem.DocInfo.UserIsActiveUser(projectDocument.CreatedBy))
                    {
                        doesntHaveAccess.Add(selectedItem.DocInfo.Name);
                    }
                    else if (selectedItem.IsDocumentDivision && !selectedItem.DivisionInfo.UserIsActiveUser(projectDocument.CreatedBy))
                    {
                        doesntHaveAccess.Add(selectedItem.Name);
                    }
                }

                // The access list is shown only for local copy projects. A server project that
                // does not allow overlapping workflow adds one more explanatory line before the
                // names.
                if (projectDocument.IsLocalCopyProject && doesntHaveAccess.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DifferentWorkflowStatus.Message"));
                    if (!projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowOverlappingWorkflow)
                    {
                        sb.AppendLine(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DifferentWorkflowStatus.OverlappingWorkflow.Message"));
                    }

                    foreach (string s in doesntHaveAccess)
                    {
                        sb.AppendLine(s);
                    }

                    string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.OpenDocument.DifferentWorkflowStatus.Caption");

                    MessageBox.Show(base.ParentForm, sb.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
    		}

            // Runs after the bidding box and after the access box; only the review-session branch
            // returns before it.
            this.projectDocument.OpenMultipleDocumentActivateFirst(documents);
        }

		/// <summary>
		/// The sorted guids of the selected documents or divisions go to
		/// DocumentControl.OnCreateView. An empty selection does nothing.
		/// </summary>
		private void handleCreateView ()
		{
            if (ActivationChecker.NeedsActivation(Edition.Functionalities.CREATE_VIEW))
                return;

            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
            {
                var selectedGuids =  translationDocumentsViewModel.SelectionManager.GetSortedSelectedDocumentOrDivisionGuids().ToArray();
                this.projectDocument.DocumentControl.OnCreateView(selectedGuids);
            }
		}

        /// <summary>
        /// Statistics, LQA statistics and scoped lock are forwarded as commands through the current
        /// window command manager, not handled here.
        /// </summary>
        private void handleStatistics ()
		{
            CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand(AppCommands.Statistics);
		}

        private void handleLQAStatistics()
        {
            CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand(AppCommands.LQAStatistics);
        }

        private void handleScopedLock()
		{
            CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand(AppCommands.ScopedLock);
		}

        /// <summary>
        /// The form receives the selected DocumentInfo objects. Only on OK is each one saved
        /// through StorageService, after which the selected rows and the details panel refresh.
        /// Cancel returns before any save.
        /// </summary>
        private void handleChangeExportPath()
        {
            if (ActivationChecker.NeedsActivation(Edition.Functionalities.ImportWithOptionsTranslationDocument))
                return;

            List<DocumentInfo> theDocs = this.GetSelectedDocuments().Select(d => d.DocumentInfo).ToList();

            using (var f = new ChangeExportPathForm(theDocs, projectDocument))
            {
                if (f.ShowDialog() != DialogResult.OK) 
                    return;
            }
            // save
            foreach (var item in theDocs)
                this.projectDocument.StorageService.SaveDocumentProperties(item);

            this.translationDocumentsViewModel.RefreshSelectedItems();
            this.updateDetailsPanel();
        }

        /// <summary>
        /// Needs exactly one selected item. A discussion context is created only for local copies
        /// whose server has the web license and has not disabled discussions, so only then can the
        /// form add or remove topics.
        /// </summary>
        private void handleViewEditDocumentComments()
        {
            if (this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount != 1)
                return;

            DocumentInfo docInfo = translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo;
            RentaZo.Controls.WPF.Discussion.DocumentDiscussionContext discussionContext = null;
            if (this.projectDocument.IsLocalCopyProject && this.projectDocument.ProjectDiscussionContext.ServerHasWebTransLicence && 
                !this.projectDocument.ProjectDiscussionContext.ProjectAndDocDiscussionsAreDisabled())
            {
                discussionContext = new RentaZo.Controls.WPF.Discussion.DocumentDiscussionContext(projectDocument, RentaZo.Networking.Common.Discussion.RelationType.Document, docInfo.DocumentGuid);
            }

            // save records that anything changed, so the selected rows refresh once at the end.
            // Each kind of comment change also saves the document properties immediately.
            bool save = false;
            using (CommentsEditForm f = new CommentsEditForm(CommentsEditFormInitSettings.DocumentComment, discussionContext, projectDocument.GetUserNamePovider().UserName, false))
            {
                f.SetCommentList(docInfo.DocumentComments.Comments, null, null, 0, 0, null);
                if (f.ShowDialog(base.ParentForm) == DialogResult.OK)
                {
                    if (f.NewCommentDetails != null)
                    {
                        docInfo.DocumentComments.AddComment(new Comment(f.NewCommentDetails.NewCommentText, projectDocument.GetUserNamePovider().UserName,
							TimeStamp.UtcNow, (byte)f.NewCommentDetails.NewCommentCategory, f.NewCommentDetails.NewCommentOrigin, 
							f.NewCommentDetails.NewCommentAppliesTo));
                        projectDocument.StorageService.SaveDocumentProperties(docInfo);
                        save = true;
                    }
                    // Each deleted guid is looked up with Single, which throws if it matches no
                    // comment or more than one.
                    if (f.DeletedCmtGuids.Count() > 0)
                    {
                        foreach (Guid commentGuid in f.DeletedCmtGuids)
                        {
                            docInfo.DocumentComments.DeleteComment(
                                docInfo.DocumentComments.Comments.Single(c => c.CommentID.Equals(commentGuid)));
                        }
                        projectDocument.StorageService.SaveDocumentProperties(docInfo);
                        save = true;
                    }
                    // Edited comments replace their originals. Each matching original is deleted
                    // in the loop, and the copy produced by WithNewId(false) is collected and
                    // added only after the loop ends.
                    if (f.EditedComments.Count() > 0)
                    {
                        List<Comment> newCommentsList = new List<Comment>();
                        for (int i = 0; i < docInfo.DocumentComments.Comments.Count; i++)
                        {
                            Comment oldComment = docInfo.DocumentComments.Comments[i];
                            Comment newComment = f.EditedComments.SingleOrDefault(c => c.CommentID.Equals(oldComment.CommentID));
                            if (newComment != null)
                            {
                                docInfo.DocumentComments.DeleteComment(oldComment);
                                newCommentsList.Add(newComment.WithNewId(false));
                            }
                        }
                        foreach (Comment c in newCommentsList)
                        {
                            docInfo.DocumentComments.AddComment(c);
                        }
                        projectDocument.StorageService.SaveDocumentProperties(docInfo);
                        save = true;
                    }
                }
            }

            // DocumentsWithDiscussionTopics marks documents that have topics. A guid is added when
            // the form added a topic, and removed when all topics were removed.
            if (discussionContext != null)
            {
                if (discussionContext.TopicAdded && !this.projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Contains(docInfo.DocumentGuid))
                {
                    projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Add(docInfo.DocumentGuid);
                    save = true;
                }

                if (discussionContext.AllTopicsRemoved)
                {
                    projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Remove(docInfo.DocumentGuid);
                    save = true;
                }
            }

            if (save)
            {
                this.translationDocumentsViewModel.RefreshSelectedItems();
            }
        }

        /// <summary>
        /// Synchronizes the whole project rather than only the active document.
        /// </summary>
        private void handleSynchronizeProject()
        {
            projectDocument.OnSynchronizeProjectButtonPressed(ProjectDocument.SyncProjectOrActiveDoc.WholeProject);
        }

        internal void handleDeliverProject()
        {
            this.projectDocument.DeliverSelectedDocuments();
        }

		/// <summary>
		/// Throws unless the strongest plugin edition is exactly ProjectManager. The command's
		/// enable and visibility rules are checked separately.
		/// </summary>
		private void handleAssign()
		{
			Edition prmEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prmplugin));
			if (prmEdition == null || prmEdition.EditionType != Edition.EditionTypes.ProjectManager) 
				throw new ApplicationException("This command is available only in the Project Manager version.");

			ProjectTranslationDocumentInfoCollection documents = GetSelectedDocuments();
			if (documents.Count == 0)
				return;

			string translatorName, reviewer1Name, reviewer2Name;
			// Prefills the form. One document gives its own names, with null turned into empty.
			// Several documents give a name only where all assigned documents agree: translators
			// A, A and unassigned give A, while A and B give empty.
			if (documents.Count == 1)
			{
				translatorName = documents[0].TranslatorName ?? String.Empty;
				reviewer1Name = documents[0].Reviewer1Name ?? String.Empty;
				reviewer2Name = documents[0].Reviewer2Name ?? String.Empty;
			}
			else
			{
				List<string> translatorNames = new List<string>();
				List<string> reviewer1Names = new List<string>();
				List<string> reviewer2Names = new List<string>();
				foreach (ProjectTranslationDocumentInfo doc in documents)
				{
					if (doc.IsTranslatorAssigned && !translatorNames.Contains(doc.TranslatorName))
						translatorNames.Add(doc.TranslatorName);

					if (doc.IsReviewer1Assigned && !reviewer1Names.Contains(doc.Reviewer1Name))
						reviewer1Names.Add(doc.Reviewer1Name);

					if (doc.IsReviewer2Assigned && !reviewer2Names.Contains(doc.Reviewer2Name))
						reviewer2Names.Add(doc.Reviewer2Name);
				}

				if (translatorNames.Count == 1) translatorName = translatorNames[0];
				else translatorName = String.Empty;

				if (reviewer1Names.Count == 1) reviewer1Name = reviewer1Names[0];
				else reviewer1Name = String.Empty;

				if (reviewer2Names.Count == 1) reviewer2Name = reviewer2Names[0];
				else reviewer2Name = String.Empty;
			}

			List<string> translators = new List<string>();
			List<string> reviewers1 = new List<string>();
			List<string> reviewers2 = new List<string>();
			// Candidates come from the project users for the current target language, or from all
			// project users when no target language is current.
			if (!projectDocument.NoCurrentTargetLangSelected)
			{
				translators.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(projectDocument.CurrentTargetLangCode, DocumentAssignmentRoles.Translator));
				reviewers1.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(projectDocument.CurrentTargetLangCode, DocumentAssignmentRoles.Reviewer1));
				reviewers2.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(projectDocument.CurrentTargetLangCode, DocumentAssignmentRoles.Reviewer2));
			}
			else
			{
				translators.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(DocumentAssignmentRoles.Translator));
				reviewers1.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(DocumentAssignmentRoles.Reviewer1));
				reviewers2.AddRange(projectDocument.ProjectInfo.ProjectUsers.GetUsers(DocumentAssignmentRoles.Reviewer2));
			}

			using (AssignUserForm form = new AssignUserForm(translators, translatorName, /*translatorDeadline*/null, null, 
				reviewers1, reviewer1Name, /*reviewer1Deadline*/null, null, 
				reviewers2, reviewer2Name, /*reviewer2Deadline*/null, null, /*jump*/false, projectDocument.GetMaxDocumentAssignmentRole(),
                true, false))
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					// Only roles whose box is checked change. A non-blank name sets the deadline
					// to now, marks handoff as needed and records the user for the document's
					// target language. A blank name resets the deadline to MinValue and the status
					// to NotApplicable. Each document's workflow info is saved.
					foreach (ProjectTranslationDocumentInfo doc in documents)
					{
						if (form.TranslatorChecked == true)
						{
                            doc.TranslatorName = form.TranslatorName;
							if (!string.IsNullOrWhiteSpace(doc.TranslatorName))
							{	
								doc.TranslatorDeadline = TimeStamp.UtcNow;
								doc.TranslatorHandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
								projectDocument.ProjectInfo.ProjectUsers.AddOrUpdate(doc.TranslatorName, DocumentAssignmentRoles.Translator, doc.TargetLangCode);
							}
							else
							{
								doc.TranslatorDeadline = TimeStamp.MinValue;
								doc.TranslatorHandoffStatus = (byte)DocHandoffStatus.NotApplicable;
							}
						}
						if (form.Reviewer1Checked == true)
						{
                            doc.Reviewer1Name = form.Reviewer1Name;
							if (!string.IsNullOrWhiteSpace(doc.Reviewer1Name))
							{
								doc.Reviewer1Deadline = TimeStamp.UtcNow;
								doc.Reviewer1HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
								projectDocument.ProjectInfo.ProjectUsers.AddOrUpdate(doc.Reviewer1Name, DocumentAssignmentRoles.Reviewer1, doc.TargetLangCode);
							}
							else
							{
								doc.Reviewer1Deadline = TimeStamp.MinValue;
								doc.Reviewer1HandoffStatus = (byte)DocHandoffStatus.NotApplicable;
							}
						}
						if (form.Reviewer2Checked == true)
						{
                            doc.Reviewer2Name = form.Reviewer2Name;
							if (!string.IsNullOrWhiteSpace(doc.Reviewer2Name))
							{
								doc.Reviewer2Deadline = TimeStamp.UtcNow;
								doc.Reviewer2HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
								projectDocument.ProjectInfo.ProjectUsers.AddOrUpdate(doc.Reviewer2Name, DocumentAssignmentRoles.Reviewer2, doc.TargetLangCode);
							}
							else
							{
								doc.Reviewer2Deadline = TimeStamp.MinValue;
								doc.Reviewer2HandoffStatus = (byte)DocHandoffStatus.NotApplicable;
							}
						}

						projectDocument.StorageService.SaveDocumentWorkflowInfo(doc.DocumentInfo, doc.WorkflowInfo);
					}
					// After all documents are saved, rows refresh and the document control is told
					// that project users changed.
					translationDocumentsViewModel.RefreshSelectedItems();
                    projectDocument.DocumentControl.OnProjectUsersChanged(false);
				}
			}
		}

		/// <summary>
		/// Each assignment names one document and one role. SimpleAssign writes the member name,
		/// its deadline and handoff-needed status only when the name differs; Unassign clears a
		/// non-null name. Any other type throws partway through, after earlier assignments have
		/// already been saved.
		/// </summary>
		private void handleAutoAssign()
		{
			Edition prmEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prmplugin));
			if (prmEdition == null || prmEdition.EditionType != Edition.EditionTypes.ProjectManager)
				throw new ApplicationException("This command is available only in the Project Manager version.");

			if(translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 0)
				return;

            using (LocalAutoAssignDocumentsForm form = new LocalAutoAssignDocumentsForm())
            {
                form.AssignmentParams = this.projectDocument.GetAutoAssignmentParams(translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivisionGuids);
                if (form.ShowDialog() == DialogResult.OK)
				{
                    foreach (var assignment in form.Assignments.Assigments)
					{
						var document = projectDocument.TranslationInfos[assignment.DocumentGuid];
						if (assignment.AssignmentType == ProjectOperations.Assignment.AutoAssignmentTypes.SimpleAssign)
						{
							// MemberNames.Single throws unless the assignment carries exactly one
							// member name.
							if (assignment.Role == DocumentAssignmentRoles.Translator && document.TranslatorName != assignment.MemberNames.Single())
							{
                                document.TranslatorName = assignment.MemberNames.Single();
                                document.TranslatorDeadline = new TimeStamp(assignment.Deadline);
								document.TranslatorHandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
							}
                            if (assignment.Role == DocumentAssignmentRoles.Reviewer1 && document.Reviewer1Name != assignment.MemberNames.Single())
							{
                                document.Reviewer1Name = assignment.MemberNames.Single();
                                document.Reviewer1Deadline = new TimeStamp(assignment.Deadline);
								document.Reviewer1HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
							}
                            if (assignment.Role == DocumentAssignmentRoles.Reviewer2 && document.Reviewer2Name != assignment.MemberNames.Single())
							{
                                document.Reviewer2Name = assignment.MemberNames.Single();
                                document.Reviewer2Deadline = new TimeStamp(assignment.Deadline);
								document.Reviewer2HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
							}

							projectDocument.StorageService.SaveDocumentWorkflowInfo(document.DocumentInfo, document.WorkflowInfo);
                        }
                        else if (assignment.AssignmentType == ProjectOperations.Assignment.AutoAssignmentTypes.Unassign)
						{
                            if (assignment.Role == DocumentAssignmentRoles.Translator && document.TranslatorName != null)
							{
                                document.TranslatorName = null;
								document.TranslatorHandoffStatus = (byte)DocHandoffStatus.NotApplicable;
							}
                            if (assignment.Role == DocumentAssignmentRoles.Reviewer1 && document.Reviewer1Name != null)
							{
                                document.Reviewer1Name = null;
								document.Reviewer1HandoffStatus = (byte)DocHandoffStatus.NotApplicable;
							}
                            if (assignment.Role == DocumentAssignmentRoles.Reviewer2 && document.Reviewer2Name != null)
							{
                                document.Reviewer2Name = null;
								document.Reviewer2HandoffStatus = (byte)DocHandoffStatus.NotApplicable;
							}

							projectDocument.StorageService.SaveDocumentWorkflowInfo(document.DocumentInfo, document.WorkflowInfo);
						}
						else
							throw new ApplicationException("unexpected assign");
					}
				}
			}

			// Runs whether the form was confirmed or cancelled.
			translationDocumentsViewModel.RefreshSelectedItems();
		}
        
		/// <summary>
		/// Without any corpus, a warning is shown and nothing happens. Read-only corpora are left
		/// out of the choices, and remote ones are labelled "Name (server URL)" to tell them from
		/// local ones.
		/// </summary>
		private void handleAddToCorpus()
		{
            if (projectDocument.RDProjectInfos.CorpusList.Count == 0)
            {
                string message = RentaZoResourceManager.Instance.GetString("Translations.AddToCorpus.Caption");
                string caption = RentaZoResourceManager.Instance.GetString("Translations.AddToCorpus.Text");
                MessageBox.Show(base.ParentForm, caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var corporaList = new List<AddTranslationDocToCorpusForm.CorpusInfoItem>();

            foreach (CorpusInfo ci in projectDocument.RDProjectInfos.CorpusList)
            {
                if (!ci.ReadOnly)
                {
                    corporaList.Add(new AddTranslationDocToCorpusForm.CorpusInfoItem(ci.Guid, ci.IsLocal() ?
                        ci.Name : string.Format("{0} ({1})", ci.Name, ci.ServerURL)));
                }
            }

            using (AddTranslationDocToCorpusForm form = new AddTranslationDocToCorpusForm(corporaList))
            {
				// Offering to delete documents after adding them is disabled unless every selected
				// document passes areAllDocumentsRemovable.
				if (!this.areAllDocumentsRemovable())
				{
					form.DisableDeleteDocument();
				}

                if (form.ShowDialog() == DialogResult.OK)
                {
                    AddTranslationDocToCorpusController controller = new AddTranslationDocToCorpusController(
                        RentaZo.Controls.ParentForm.CreateParentForm(base.ParentForm), 
                        form.SelectedCorpusGuid,
                        projectDocument, 
                        GetSelectedDocuments());
                    
                    controller.DefaultUser = form.DefaultUserName;
                    controller.KeyWords = form.KeyWords;
                    controller.KeepPreviewFiles = form.KeepPreviewFiles;
                    controller.RemoveDocAfterAddToCorpus = form.RemoveTranslationDocument;

                    controller.Execute();

                    // The list is rebuilt only when the documents were removed as part of the add;
                    // otherwise it is left as is.
                    if (form.RemoveTranslationDocument)
                    {
						this.translationDocumentsViewModel.ReInit();                        
                    }
                }
            }
		}

		/// <summary>
		/// Fetches changes with the test flag off, then notifies status listeners and rebuilds the
		/// list. The test variant below passes true and refreshes nothing.
		/// </summary>
		private void handleGetChangesFromSource()
		{
            ImportFromContentSourceJob.GetChangesFromSource(RentaZo.Controls.ParentForm.CreateParentForm(base.ParentForm), this.projectDocument, false);
            this.projectDocument.OnTranslationStatusChanged();

			this.translationDocumentsViewModel.ReInit();
		}

		private void handleTestGettingChanges()
		{
            ImportFromContentSourceJob.GetChangesFromSource(RentaZo.Controls.ParentForm.CreateParentForm(base.ParentForm), this.projectDocument, true);
		}

		private void handleSendTranslationToSource()
		{
			this.sendTranslationToSource();
		}

        /// <summary>
        /// Each selected document must have exactly one assignment the user can bid on, and Single
        /// throws otherwise. The roles collected go to the form. A selection that is not all
        /// biddable shows a warning dialog instead.
        /// </summary>
        private void handleBidding()
        {
            if (translationDocumentsViewModel.SelectionManager.SelectionContainsBiddableDocsOnly)
            {
                ProjectTranslationDocumentInfoCollection selectedDocs = this.GetSelectedDocuments();

                HashSet<ushort> hs = new HashSet<ushort>();
                foreach (var doc in selectedDocs)
                {
                    hs.Add(doc.WorkflowInfo.MultiUserAssignmentInfo.Single(ai => ai.UserCanBid).Role);
                }

                using (BidForDocumentForm f = new BidForDocumentForm(hs))
                {
                    DialogResult dr = f.ShowDialog();
                    if (dr != DialogResult.OK)
                    {
                        return;
                    }

                    List<RentaZo.Networking.Common.ServerProject.BiddingDocumentRequest> reqs = new List<RentaZo.Networking.Common.ServerProject.BiddingDocumentRequest>();
                    // Bid requests reuse the same Single lookup, one request per document with
                    // that document's biddable role.
                    foreach (var doc in this.GetSelectedDocuments())
                    {
                        reqs.Add(new RentaZo.Networking.Common.ServerProject.BiddingDocumentRequest(doc.DocumentGuid,
                            doc.WorkflowInfo.MultiUserAssignmentInfo.Single(ai => ai.UserCanBid).Role));
                    }

                    projectDocument.BidForDocument(reqs.ToArray(), f.UserAccepted);
                }
            }
            else
            {
                using (FirstAcceptWarningDialog f = new FirstAcceptWarningDialog())
                {
                    f.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Writes one line per selected document, joined with the platform newline. Divisions are
        /// excluded, and an empty selection leaves the clipboard untouched.
        /// </summary>
        private void handleCopyFullPath()
        {
            ProjectTranslationDocumentInfoCollection selectedDocs = this.GetSelectedDocuments();
            if (selectedDocs.Any())
            {
                Clipboard.SetText(string.Join(Environment.NewLine, selectedDocs.Select(d => d.FullPath)));
            }
        }
        
        private void handleCopyRelativePath()
        {
            ProjectTranslationDocumentInfoCollection selectedDocs = this.GetSelectedDocuments();
            if (selectedDocs.Any())
            {
                Clipboard.SetText(string.Join(Environment.NewLine, selectedDocs.Select(d => d.QualifiedName)));
            }
        }

        private void handleCopyFileName()
        {
            ProjectTranslationDocumentInfoCollection selectedDocs = this.GetSelectedDocuments();
            if (selectedDocs.Any())
            {
                Clipboard.SetText(string.Join(Environment.NewLine, selectedDocs.Select(d => d.Name)));
            }
        }

        private void handleOpenLocation()
        {
            ProjectTranslationDocumentInfoCollection selectedDocs = this.GetSelectedDocuments();
            if (selectedDocs.Any())
            {
                // Groups the selected files by parent folder and opens at most five folders, the
                // folder holding the most files first. Example: 7 files in A and 2 in B open A,
                // then B. A folder that no longer exists gets an error box and is skipped.
                var parentGroups = selectedDocs
                    .Select(doc => doc.FullPath)
                    .Select(path => Directory.GetParent(path).FullName)
                    .GroupBy(parent => parent)
                    .OrderByDescending(parentGroup => parentGroup.Count())
                    .Select(parentGroup => parentGroup.Key).Take(5);
                foreach (var parentGroup in parentGroups)
                {
                    if (!Directory.Exists(parentGroup))
                    {
                        string caption = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.OpenLocation.NonExistingLocation.Caption");
                        string message = string.Format(RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.OpenLocation.NonExistingLocation.Message"), parentGroup);
                        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                    // Starts the shell file browser with the folder path as its argument.
                    Process.Start("explorer", parentGroup);
                }
            }
        }

        /// <summary>
        /// Once the topic is added on the server, the document is recorded as having topics. Then
        /// either the communication window is opened (or refreshed) and activated, or only the
        /// selected rows refresh.
        /// </summary>
        private void handleStartDiscussion()
        {
            using (StartTopicForm f = new StartTopicForm(RentaZo.Networking.Common.Discussion.RelationType.Document, 
                this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid))
            {
                if (f.ShowDialog(base.ParentForm) == DialogResult.OK)
                {
                    var discMan = RemotingObjectFactory.GetDiscussionManager(
                                        this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName);

                    var doc = translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo;
                    discMan.AddTopic(new RentaZo.Networking.Common.Discussion.NewTopic()
                    {
                        ForumGuid = RentaZo.Networking.Common.Discussion.BuiltInForumGuids.Projects,
                        Summary = f.Summary,
                        Problem = f.Problem,
                        Answer = f.Answer,
                        AssignedToUserSID = f.AssignedToUserSID,
                        PrimaryRelationType = RentaZo.Networking.Common.Discussion.RelationType.Document,
                        PrimaryRelationCreateInfo = new RentaZo.Networking.Common.Discussion.DocumentRelationCreateInfo(
                            new RentaZo.Networking.Common.Discussion.DocumentReference(
                                this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, doc.DocumentGuid))
                    });

                    if (!projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Contains(doc.DocumentGuid))
                    {
                        projectDocument.ProjectInfo.DocumentsWithDiscussionTopics.Add(doc.DocumentGuid);
                    }

                    if (f.ShowCommunicationWindow)
                    {
                        if (ClientApplication.Instance.CurentCommunication == null)
                        {
                            ClientApplication.Instance.OpenCommunicationControl(true);
                        }
                        else
                        {
                            ClientApplication.Instance.CurentCommunication.RefreshDiscussion();
                        }
                        MainWindowManager.Instance.OnActivateDocument(ClientApplication.Instance.CurentCommunication.Document);
                    }
                    else
                    {
                        this.translationDocumentsViewModel.RefreshSelectedItems();
                    }
                }
            }
        }
		#endregion

		/// <summary>
		/// Runs the wrap-up job, then re-evaluates the WrapUp flag at once, because the project
		/// state may now be WrappedUp, and refreshes every row.
		/// </summary>
		private void handleWrapUp()
		{
            ProjectWrapUpJob.Execute(base.ParentForm, this.projectDocument);
            base.CommandBindingTable[AppCommands.WrapUp].IsEnabled = !(projectDocument.ProjectInfo.CoreInfo.ProjectState == RentaZo.Networking.Common.ServerProject.ProjectState.WrappedUp);
            translationDocumentsViewModel.RefreshAllItems();
		}

        /// <summary>
        /// Does nothing if the project has no image documents. It reuses the last
        /// ImageLocalizationDocument among the main window documents, or creates one, opens every
        /// image document of the project, then passes the project to it.
        /// </summary>
        public void handleTranscribeImages()
        {
            if (!projectDocument.TranslationInfos.Any(ti => ti.IsImage))
            {
                return;
            }

            ImageLocalizationDocument doc = null;

            foreach (object o in MainWindowManager.Instance.Documents)
            {
                if (o is ImageLocalizationDocument)
                {
                    doc = o as ImageLocalizationDocument;
                }
            }

            if (doc == null)
                doc = new ImageLocalizationDocument();

            List<RentaZo.Translation.TranslationDocument> translationDocs = new List<RentaZo.Translation.TranslationDocument>();
            foreach (ProjectTranslationDocumentInfo docInfo in projectDocument.TranslationInfos)
            {
                if (docInfo.IsImage)
                {
                    translationDocs.Add(projectDocument.OpenTranslationDocument(docInfo, false));
                }
            }
            doc.OnOpenDocument(projectDocument);
        }


        /// <summary>
        /// Uses the DocInfo of every selected item, so a division contributes its document's info.
        /// The image tab refreshes after the package is created.
        /// </summary>
        public void handleExportImageLocalizationPack()
        {
            List<DocumentInfo> docInfos = translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(i => i.DocInfo.DocumentInfo).ToList();

            LocalImageLocalizationPackExportJob.CreateLocalizationPackage(docInfos, this.projectDocument, this.ParentForm); 
            this.refreshImageLocalizationTabPage();
        }

        /// <summary>
        /// Accepts one existing zip file. The import job runs behind a progress form, and
        /// cancelling the file dialog does nothing.
        /// </summary>
        public void handleImportImageLocalizationPack()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = false;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                ofd.RestoreDirectory = true;
                ofd.ShowHelp = false;
                ofd.DereferenceLinks = true;
                ofd.Filter = "*.zip|*.zip";
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                var job = new LocalImageLocalizationPackImportJob(ofd.FileName, this.projectDocument);
                ClientJobExecuter.ExecuteWithProgressForm(job, this.ParentForm);
                this.refreshImageLocalizationTabPage();
            }
        }
        #region ILocalTranslationDocCommandHandler

        /// <summary>
        /// The interface members below forward grid actions (double-click open, comments, context
        /// menu) to the same handlers the menus use.
        /// </summary>
        public virtual void ViewEditComments()
        {
            this.handleViewEditDocumentComments();
        }

        public virtual void OpenForTranslation()
        {
            this.handleOpenTranslationDocument();
        }

        public virtual void OpenContextMenu()
        {
            // Shows the menu at the mouse position; its Opening and Opened handlers then sync the
            // checkboxes and separators.
            this.contextMenuStrip.Show(Cursor.Position);
        }

        #endregion

        /// <summary>
        /// Checks if all the docments in the selection are of XML(XMLConverter) type.
        /// </summary>
        /// <returns>
        /// TRUE- only XML file type in the selection.
        /// FALSE- there are other file types in the selection or no files are in the selection.
        /// </returns>
        private bool checkOnlyXMLFilesInSelection()
        {
            // Compares each document's FilterName with the XML converter's full type name. An
            // empty list gives false instead of the vacuous true that All would return.
            ProjectTranslationDocumentInfoCollection translationDocs = GetSelectedDocuments();
            if (translationDocs.Count > 0)
            {
                return translationDocs.All(d => d.FilterName == "RentaZo.DocConverters.XML.XMLConverter");
            }
            return false;
        }

        #region Construction and initialization

        /// <summary>
        /// In the designer, everything stops after InitializeComponent. initTexts lets a derived
        /// control skip the default localized texts. InitCommandTable runs only in the public
        /// constructor, so a derived class that calls this one builds its own command table.
        /// </summary>
        protected LocalProjectSourceFilesControl(bool initTexts)
        {
            InitializeComponent();
            if (RentaZo.Common.DesignHelper.IsDesigning())
            {
                return;
            }

            contextMenuStrip.Opening += new CancelEventHandler(contextMenuStrip_Opening);
            contextMenuStrip.Opened += new EventHandler(contextMenuStrip_Opened);
            getIconsForContextMenuItems();
            setProgressCalculationMode();
            if (initTexts)
            {
                localizeContextMenuItems();
            }
        }

        public LocalProjectSourceFilesControl()
            : this(true)
        {
            InitCommandTable();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentTargetLangIsoCode
        {
            // Only a changed value does anything. Null switches to all-language mode; a code
            // switches to selected-language mode and tells the view model whether the project has
            // more than one target language. translationDocumentsViewModel must already exist.
            set
            {
                if (currentTargetLangIsoCode != value)
                {
                    currentTargetLangIsoCode = value;
                    if (currentTargetLangIsoCode == null)
                    {
                        languageMode = LanguageMode.AllLang;
                        translationDocumentsViewModel.OnCurrentTargetLangChanged(true);
                    }
                    else
                    {
                        languageMode = LanguageMode.SelectedLang;
                        translationDocumentsViewModel.OnCurrentTargetLangChanged(projectDocument.TargetLangCodes.Count > 1);
                    }
                    this.UpdateCommandUI();
                }
            }
        }

        /// <summary>
        /// Assigns the field directly instead of using the setter, so the view model, which does
        /// not exist yet, is not notified. Then it builds the grid, starts listening for list
        /// refresh events of this project and updates command states.
        /// </summary>
        public void Initialize(ProjectDocument projectDocument)
        {
            if (initialized)
            {
                return;
            }

            this.projectDocument = projectDocument;
            currentTargetLangIsoCode = projectDocument.CurrentTargetLangCode;
            InitializeTranslationGrid();
            this.StartListening(GUIRefreshCategories.TranslationDocumentList, projectDocument.ProjectGuid);
            this.UpdateCommandUI();
            initialized = true;
        }

        /// <summary>
        /// ReInit loads the items before LoadPersistedSettings applies stored settings. The data
        /// context is set after the details commands, and the WPF view is placed into the element
        /// host last.
        /// </summary>
        protected virtual void InitializeTranslationGrid()
        {
            translationDocumentsView = new LocalTranslationDocumentsView();
            translationDocumentsView.AllowDrop = true;
            translationDocumentsView.DragEnter += new System.Windows.DragEventHandler(onDragEnter);
            translationDocumentsView.Drop += new System.Windows.DragEventHandler(onDrop);

            translationDocumentsViewModel = new LocalTranslationDocumentsViewModel(projectDocument, this, LocalTranslationDocumentsViewModel.ViewMode.Documents);
            translationDocumentsViewModel.SelectionChanged += new EventHandler(translationDocumentsViewModel_SelectionChanged);
            translationDocumentsViewModel.DisplayModeChanged += new EventHandler(translationDocumentsViewModel_DisplayModeChanged);
            translationDocumentsViewModel.DetailsVisibilityChanged += new EventHandler(translationDocumentsViewModel_DetailsVisibilityChanged);
            translationDocumentsViewModel.ReInit();
            translationDocumentsViewModel.LoadPersistedSettings();

            setDetailsCommands();

            translationDocumentsView.DataContext = translationDocumentsViewModel;
            ehDocumentGrid.Child = translationDocumentsView;
        }

        /// <summary>
        /// Disposes the element host and clears the field. After this, the grid is no longer
        /// reachable through ehDocumentGrid.
        /// </summary>
        public void UnInit()
        {
            ElementHostHelper.DisposeElementHost(ehDocumentGrid);
            ehDocumentGrid = null;
        }

        #endregion

        #region Document list

        /// <summary>
        /// Each of these three clears updateNeeded because it brings the list up to date.
        /// OnHandleUpdateGUIEvent sets the flag while the control is hidden, and the VisibleChanged
        /// handler refreshes later.
        /// </summary>
        public void ReInitDocumentList()
        {
            updateNeeded = false;
            translationDocumentsViewModel.ReInit();
        }

        public void RefreshAllDocuments()
        {
            updateNeeded = false;
            translationDocumentsViewModel.RefreshAllItems();
        }

        public void RefreshSelectedDocuments()
        {
            updateNeeded = false;
            translationDocumentsViewModel.RefreshSelectedItems();
        }

        /// <summary>
        /// A hidden control only records updateNeeded. A visible one refreshes all rows and the
        /// progress menu checks, marshalling each call to the UI thread through Invoke when raised
        /// from another thread.
        /// </summary>
        public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
        {
            if (Visible)
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        RefreshAllDocuments();
                    }));
                }
                else
                {
                    RefreshAllDocuments();
                }

                if (InvokeRequired)
                    Invoke(new MethodInvoker(setProgressCalculationMode));
                else
                    setProgressCalculationMode();
                return;
            }

            updateNeeded = true;
        }

        /// <summary>
        /// Merges selected items per document guid. A whole document yields Divisions null, and
        /// each selected division is appended to its document's entry. Example: two divisions of D
        /// give one item for D holding both; D alone gives Divisions null. An empty selection
        /// returns null rather than an empty array.
        /// </summary>
        public LocalCopyDeliveryItem[] GetLocalCopyDeliveryItems()
        {
            Dictionary<Guid, LocalCopyDeliveryItem> deliveryItems = new Dictionary<Guid, LocalCopyDeliveryItem>();
            foreach (SelectedLocalTranslationItem selectedItem in translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
            {
                Guid documentGuid = selectedItem.DocInfo.DocumentGuid;
                if (!deliveryItems.ContainsKey(documentGuid))
                {
                    deliveryItems.Add(documentGuid, new LocalCopyDeliveryItem { DocInfo = selectedItem.DocInfo, Divisions = null });
                }

                if (selectedItem.IsDocumentDivision)
                {
                    LocalCopyDeliveryItem deliveryItem = deliveryItems[documentGuid];
                    if (deliveryItem.Divisions == null)
                    {
                        deliveryItem.Divisions = new DocDivisionInfo[] { selectedItem.DivisionInfo };
                    }
                    else
                    {
                        deliveryItem.Divisions = IEnumerableExtensions.Append(deliveryItem.Divisions, selectedItem.DivisionInfo).ToArray();
                    }
                }
            }

            if (deliveryItems.Values.Count != 0)
            {
                return deliveryItems.Values.ToArray();
            }
            return null;
        }

        public void ExportSelectedTranslationDocuments(ProjectExportControllerBase.ExportPathModes exportPathMode)
        {
            this.ExportSelectedTranslationDocuments(exportPathMode, null);
        }

        /// <summary>
        /// Licence-gated. It exports whole selected documents in the given path mode, with optional
        /// leverage options, then refreshes the selected rows.
        /// </summary>
        public void ExportSelectedTranslationDocuments(ProjectExportControllerBase.ExportPathModes exportPathMode,
            RentaZo.DocConverterFramework.Sdk.XmlUtils.LeverageExportOptions leverageExportOptions)
        {
            if (ActivationChecker.NeedsActivation(34))
                return;

            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
            {
                projectDocument.ExportDocument(this.GetSelectedDocuments().ToArray(), exportPathMode, leverageExportOptions);
                translationDocumentsViewModel.RefreshSelectedItems();
            }
        }

        public void GoToDocument(Guid documentGuid)
        {
            // Selects the document in the grid by guid; the resulting selection change updates
            // commands through the view model event.
            translationDocumentsViewModel.SelectItems(new List<Guid> { documentGuid });
        }

        /// <summary>
        /// Returns distinct whole documents in selection order. Divisions are skipped, so a
        /// selection of only divisions gives an empty collection, never null.
        /// </summary>
        public ProjectTranslationDocumentInfoCollection GetSelectedDocuments()
        {
            ProjectTranslationDocumentInfoCollection selectedDocuments = new ProjectTranslationDocumentInfoCollection();
            HashSet<Guid> uniques = new HashSet<Guid>();
            foreach (SelectedLocalTranslationItem selectedItem in translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
            {
                if (!selectedItem.IsDocumentDivision && uniques.Add(selectedItem.DocInfo.DocumentGuid))
                {
                    selectedDocuments.Add(selectedItem.DocInfo);
                }
            }
            return selectedDocuments;
        }

        /// <summary>
        /// Unlike GetSelectedDocuments, divisions and views are included, each resolved from its
        /// guid. An empty selection returns null.
        /// </summary>
        public IDocumentInfo[] GetSelectedDocumentsAndDivisions()
        {
            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount != 0)
            {
                return translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivisionGuids
                    .Select<Guid, IDocumentInfo>(g => projectDocument.GetTranslationDocumentOrViewOrDivisionInfo(g))
                    .ToArray();
            }
            return null;
        }

        public int SelectedFoldersCount
        {
            get
            {
                return translationDocumentsViewModel.SelectionManager.SelectedFolderCount;
            }
        }

        public void GetStatisticsForSelectedItems(out int folderscount, out int documentsCount, out float? size, out int progressT, out int progressR1, out int progressR2)
        {
            translationDocumentsViewModel.GetStatisticsForSelectedItems(out folderscount, out documentsCount, out size, out progressT, out progressR1, out progressR2);
        }

        public HierarchicalListViewDisplayMode DisplayMode
        {
            get
            {
                return translationDocumentsViewModel.DisplayMode;
            }
        }

        /// <summary>
        /// Suspends change notification while each item recomputes its user data, and the finally
        /// block turns notification back on even if an item throws.
        /// </summary>
        public void OnProjectUsersChanged()
        {
            try
            {
                translationDocumentsViewModel.suspendableObservableCollection.SuspendChangeNotification = true;
                translationDocumentsViewModel.suspendableObservableCollection.ToList().ForEach(item =>
                {
                    (item as LocalTranslationItemViewModelBase).OnProjectUsersChanged();
                });
            }
            finally
            {
                translationDocumentsViewModel.suspendableObservableCollection.SuspendChangeNotification = false;
            }
        }

        public virtual void FocusDocumentGrid()
        {
            if (translationDocumentsView != null)
            {
                translationDocumentsView.FocusDocumentGrid();
            }
        }

        /// <summary>
        /// Matches BirthId first among translation documents, then among views. A miss shows a
        /// warning and returns false; a hit goes through the same checks as a normal open.
        /// </summary>
        public bool OpenDocumentOrViewByGuid(Guid documentGuid)
        {
            ProjectTranslationDocumentInfoCollection documents = new ProjectTranslationDocumentInfoCollection();
            ProjectTranslationDocumentInfo document =
                projectDocument.TranslationInfos.FirstOrDefault(ti => ti.DocumentInfo.StaticInfo.BirthId == documentGuid) ??
                projectDocument.ViewInfos.FirstOrDefault(vi => vi.DocumentInfo.StaticInfo.BirthId == documentGuid);

            if (document == null)
            {
                MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("RentaZoApp.OpenSegment.DocumentNotFound"),
                    RentaZoResourceManager.Instance.GetString("RentaZoApp.OpenSegment.NotFound"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            documents.Add(document);
            openDocuments(documents);
            return true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Asks before sending one language of a multi-language project. If the whole project is
        /// not selected, Yes sends every document instead and No sends only the selection. Then it
        /// checks delivery, unconfirmed segments and errors, any of which may stop the export.
        /// </summary>
        private void sendTranslationToSource()
        {
            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0)
            {
                if (languageMode == LanguageMode.SelectedLang && projectDocument.TargetLangCodes.Count > 1)
                {
                    string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingTranslationToSource.Caption");
                    string message = string.Format(RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingOneLangToSource.Text"),
                        projectDocument.CurrentTargetLang.DisplayName);
                    if (MessageBox.Show(base.ParentForm, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                    {
                        return;
                    }
                }

                List<ProjectTranslationDocumentInfo> documents = new List<ProjectTranslationDocumentInfo>();
                if (!translationDocumentsViewModel.SelectionManager.AllDocumentsAreSelected)
                {
                    string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingTranslationToSource.Caption");
                    string message = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingOneDocToSource.Text");
                    if (MessageBox.Show(base.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        foreach (ProjectTranslationDocumentInfo tdi in projectDocument.TranslationInfos)
                        {
                            // Send-all collects every document of the current target language, or
                            // of all languages when none is current.
                            if (currentTargetLangIsoCode == null || currentTargetLangIsoCode == tdi.TargetLangCode)
                            {
                                documents.Add(tdi);
                            }
                        }
                    }
                    else
                    {
                        documents = this.GetSelectedDocuments().ToList();
                    }
                }
                else
                {
                    documents = this.GetSelectedDocuments().ToList();
                }

                // Local projects only. A document where any role's handoff status equals either of
                // the two values tested counts as not fully delivered, and the user must confirm
                // before continuing.
                if (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Local)
                {
                    bool notFullyDelivered = false;
                    foreach (ProjectTranslationDocumentInfo tdi in documents)
                    {
                        if (tdi.TranslatorHandoffStatus == 2 || tdi.TranslatorHandoffStatus == 4 ||
                            tdi.Reviewer1HandoffStatus == 2 || tdi.Reviewer1HandoffStatus == 4 ||
                            tdi.Reviewer2HandoffStatus == 2 || tdi.Reviewer2HandoffStatus == 4)
                        {
                            notFullyDelivered = true;
                            break;
                        }
                    }

                    if (notFullyDelivered)
                    {
                        string caption = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceNotFullyDeliveredDoc.Caption");
                        string message = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceNotFullyDeliveredDoc.Message");
                        if (MessageBox.Show(base.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return;
                        }
                    }
                }

                // Any unconfirmed segment across the documents needs confirmation. Errors and
                // empty segments are handled separately below.
                ExDocItem[] errorWarningCounts = projectDocument.GetDocumentErrorWarningCounts(documents.ToArray());
                if (errorWarningCounts.Sum(d => d.UnconfirmedSegments) > 0)
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceIncompleteDoc.Message");
                    string caption = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceIncompleteDoc.Caption");
                    if (MessageBox.Show(base.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }

                ExportUnfinishedDocumentOptions exportBehavior = null;
                // Errors or empty segments open the unfinished-export form. If the user chooses to
                // resolve errors, the documents with errors go to the resolve tool and nothing is
                // sent; otherwise the chosen behaviour goes to the export job.
                if (errorWarningCounts.Sum(d => d.Errors + d.EmptySegments) > 0)
                {
                    using (ExportUnfinishedDocumentForm form = new ExportUnfinishedDocumentForm())
                    {
                        form.IsResolveErrorsRadioButtonVisible = errorWarningCounts.Sum(d => d.Errors) > 0;
                        DialogResult result = form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
                        if (result != DialogResult.OK)
                        {
                            return;
                        }

                        if (!form.ProceedWithExport)
                        {
                            List<ProjectTranslationDocumentInfo> docsWithErrors = new List<ProjectTranslationDocumentInfo>();
                            foreach (ExDocItem item in errorWarningCounts)
                            {
                                if (item.Errors > 0)
                                {
                                    docsWithErrors.Add(item.DocInfo);
                                }
                            }
                            ResolveErrorsWarningsController.ExecuteResolveErrorsWarnings(docsWithErrors.ToArray(), true, true);
                            return;
                        }

                        exportBehavior = form.ExportBehavior;
                    }
                }

                // The list is rebuilt after sending, since the export job may change document
                // states.
                ExportToContentSourceJob.Execute(base.ParentForm, projectDocument, documents.ToArray(), exportBehavior);
                translationDocumentsViewModel.ReInit();
            }
        }

        /// <summary>
        /// Licence-gated. It exports every document that has a skeleton to its stored path; an
        /// empty project gets a message instead.
        /// </summary>
        private void exportAllTranslationDocument()
        {
            if (ActivationChecker.NeedsActivation(35))
                return;

            if (projectDocument.TranslationInfos.Count == 0)
            {
                MessageBox.Show(base.ParentForm, RentaZoResourceManager.Instance.GetString("Project.NoDocToExport"), AppDefines.AppName);
                return;
            }

            List<ProjectTranslationDocumentInfo> documents = new List<ProjectTranslationDocumentInfo>();
            foreach (ProjectTranslationDocumentInfo tdi in projectDocument.TranslationInfos)
            {
                if (tdi.HasSkeleton)
                {
                    documents.Add(tdi);
                }
            }

            projectDocument.ExportDocument(documents.ToArray(), ProjectExportControllerBase.ExportPathModes.StoredPath, null);
            translationDocumentsViewModel.RefreshAllItems();
        }

        /// <summary>
        /// A local copy project is never removable. Otherwise each document must not have type 3,
        /// must not be in a view or a handoff, and must not be currently open in the main window;
        /// the first failure returns false.
        /// </summary>
        private bool areAllDocumentsRemovable()
        {
            if (projectDocument.IsLocalCopyProject)
            {
                return false;
            }

            foreach (ProjectTranslationDocumentInfo tdi in GetSelectedDocuments())
            {
                if (tdi.TranslationDocumentType == 3)
                {
                    return false;
                }

                if (projectDocument.IsTranslationDocumentIncludedInView(tdi.DocumentGuid))
                {
                    return false;
                }

                if (projectDocument.IsDocumentPartOfHandoff(tdi))
                {
                    return false;
                }

                foreach (object openDocument in MainWindowManager.Instance.Documents)
                {
                    if (ReferenceEquals(openDocument, tdi.Document))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Refreshes every open ImageLocalizationDocument, so lock, import and removal changes
        /// appear there.
        /// </summary>
        private void refreshImageLocalizationTabPage()
        {
            foreach (object o in MainWindowManager.Instance.Documents)
            {
                if (o is ImageLocalizationDocument)
                {
                    (o as ImageLocalizationDocument).Refresh();
                }
            }
        }

        /// <summary>
        /// Compares a numeric authorization code with a fixed value. Every demo gate in this
        /// control goes through this method.
        /// </summary>
        private bool demoMode()
        {
            return ActivationHandler.GetAuthCode(27) == 202;
        }

        /// <summary>
        /// After a successful reclaim, the enable flags are recomputed. Callers then call demoMode
        /// again to decide whether to continue.
        /// </summary>
        private void tryReclaimCALLicense()
        {
            if (ActivationChecker.ShowReclaimCALLicenseForm())
            {
                setCommandsEnabled();
            }
        }

        /// <summary>
        /// Wires the details panel's buttons to the same handlers as the menus. Assign can execute
        /// only when the project type is not ServerProject, and the third slot is left null.
        /// </summary>
        private void setDetailsCommands()
        {
            translationDocumentsViewModel.DetailsViewModel.SetCommands(
                new RelayCommand(handleOpenTranslationDocument),
                new RelayCommand(handleAssign, () => projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.ServerProject),
                null,
                new RelayCommand(handleExportImageLocalizationPack),
                new RelayCommand(handleTranscribeImages));
        }

        /// <summary>
        /// Skipped while the details panel is hidden. It is fed whole selected documents plus the
        /// project's document list, selection manager, source language and directory.
        /// </summary>
        private void updateDetailsPanel()
        {
            if (translationDocumentsViewModel.DetailsAreVisible)
            {
                ProjectTranslationDocumentInfoCollection selectedDocuments = GetSelectedDocuments();
                translationDocumentsViewModel.DetailsViewModel.Apply(selectedDocuments, projectDocument.TranslationInfos,
                    translationDocumentsViewModel.SelectionManager, projectDocument.SourceLangCode, projectDocument.ProjectDirectory);
            }
        }

        #endregion
    }
}
