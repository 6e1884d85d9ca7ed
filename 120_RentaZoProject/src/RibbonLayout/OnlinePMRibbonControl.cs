/*
 * Builds the online project manager's ribbon: project, preparation, workflow, view and files tabs,
 * then LiveDocs, TB, TM and Muse resource tabs. Each tab is made of page groups filled through the
 * inherited ribbonBuilder with buttons, split buttons and drop-downs bound to application
 * commands. The workflow tab creates nothing of its own and the view tab links one item. Both
 * reach items built on earlier tabs, by command or by the item name given to a split button, so
 * the tab methods must run in the order handleBuildRibbon calls them. The recent drop-down's
 * button items are captured into a list that RecentMenuList exposes and cleanUp empties.
 */
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using RentaZo.ApplicationFramework;
using RentaZo.Project;

namespace RentaZo.Project.RibbonLayout
{
	public class OnlinePMRibbonControl : RibbonControlEx
	{
		/// <summary>
		/// Holds the BarButtonItem entries found under the Open Recent drop-down, in the order of
		/// its item links. createOnlineProjectTab fills it once per build and cleanUp empties it,
		/// so a second build without cleanUp in between would append a second set.
		/// </summary>
		private readonly List<BarButtonItem> recentMenuList = new List<BarButtonItem>();

		public OnlinePMRibbonControl()
		{
			// Hides the DevExpress application button, so the ribbon shows only its tab pages.
			ShowApplicationButton = DefaultBoolean.False;
		}

		/// <summary>
		/// Returns the live list itself, not a copy, so a caller that adds or removes entries
		/// changes what this control holds. It is empty until the ribbon has been built and again
		/// after cleanUp.
		/// </summary>
		public List<BarButtonItem> RecentMenuList
		{
			get
			{
				return recentMenuList;
			}
		}

		/// <summary>
		/// The order matters. The workflow tab links to items made on the project and preparation
		/// tabs, and the view tab links to the People toggle made on the preparation tab.
		/// InitializePageGroupIcons comes last so that every page group above already exists when
		/// it runs.
		/// </summary>
		protected override void handleBuildRibbon()
		{
			createOnlineProjectTab();
			createOnlineProjectPreparationTab();
			createOnlineProjectWorkflowTab();
			createOnlineProjectViewTab();
			createOnlineProjectFilesTab();
			createResourceContext();
			ribbonBuilder.InitializePageGroupIcons();
		}

		private void createOnlineProjectTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpOnlineProject");

			RibbonPageGroup pgRecent = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineProjectRecent");
			BarSubItem recent;
			// Five placeholder sub-items named Recent1 to Recent5. The loop runs i = 1..5 and
			// stores each one at i - 1, so index 0 gets Recent1 and index 4 gets Recent5.
			CreateButtonParams[] recentParams = new CreateButtonParams[5];
			for (int i = 1; i < 6; i++)
			{
				recentParams[i - 1] = new CreateButtonParams(string.Format("Recent{0}", i));
			}
			// AddDropDownButton returns the BarSubItem whose ItemLinks are walked next. The
			// sub-item itself is not kept once its buttons have been collected.
			recent = ribbonBuilder.AddDropDownButton(pgRecent, new CreateDropDownButtonParams(AppCommands.OpenRecent, recentParams));
			// Only links whose item is a BarButtonItem are collected. A link to any other item
			// type would be skipped, leaving the list with fewer than five entries.
			foreach (DevExpress.XtraBars.BarItemLink buttonLink in recent.ItemLinks)
			{
				if (buttonLink.Item is BarButtonItem)
				{
					recentMenuList.Add((BarButtonItem)buttonLink.Item);
				}
			}

			RibbonPageGroup pgManageProject = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineProjectManageProject");
			ribbonBuilder.AddButton(pgManageProject, AppCommands.LaunchProject, true);
			ribbonBuilder.AddButton(pgManageProject, AppCommands.TurnOffAutopilot, true);
			ribbonBuilder.AddButton(pgManageProject, AppCommands.OnlinePMOpenLocalCopy, true);
			// Each split button here repeats its main command as its first sub-command, so the
			// default action also appears in the drop-down menu. The second and third arguments
			// name the item and its popup menu.
			ribbonBuilder.AddSplitButton(pgManageProject, new CreateSplitButtonParams(AppCommands.OnlinePMCheckOutLocalCopy, "r_OnlinePMCheckOutLocalCopy", "pmOnlinePMCheckOutLocalCopy")
			{
				SubCommands = new CreateButtonParams[] { new CreateButtonParams(AppCommands.OnlinePMCheckOutLocalCopy),
											new CreateButtonParams(AppCommands.OnlinePMCheckOutReadOnlyLocalCopy)}
			});
			ribbonBuilder.AddButton(pgManageProject, AppCommands.ImportHandoffUpdatePackage, true);
			ribbonBuilder.AddButton(pgManageProject, AppCommands.ImportPackageIntoOpenProject, true);
			ribbonBuilder.AddSplitButton(pgManageProject, new CreateSplitButtonParams(AppCommands.DeliverProjectToCPExport, "r_DeliverProjectToCPExport", "pmDeliverProjectToCPExport")
			{
				SubCommands = new CreateButtonParams[] { new CreateButtonParams(AppCommands.DeliverProjectToCPExport),
											new CreateButtonParams(AppCommands.DeliverProjectToCPExternal)}
			});
			ribbonBuilder.AddButton(pgManageProject, AppCommands.WrapUp, true);
			ribbonBuilder.AddButton(pgManageProject, AppCommands.CloseProject, true);

			RibbonPageGroup pgDocument = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineProjectDocument");
			// The item name r_ImportDocumentChoices is passed again to AddLink on the workflow
			// tab, so renaming it here means renaming it there too. The same holds for
			// r_ExportDocChoices below and r_AssignChoices on the preparation tab.
			ribbonBuilder.AddSplitButton(pgDocument, new CreateSplitButtonParams(AppCommands.ImportDocument, "r_ImportDocumentChoices", "pmImport")
			{
				SubCommands = new CreateButtonParams[] { new CreateButtonParams(AppCommands.ImportDocument),
											new CreateButtonParams(AppCommands.ImportDocumentWithOptions),
											new CreateButtonParams(AppCommands.ImportDocumentFolderStructure),
											new CreateButtonParams(AppCommands.UpdateFromBilingual)}
			});
			// MenuImageSize set to SmallImagesText gives this seven-entry menu small icons beside
			// each entry's text.
			ribbonBuilder.AddSplitButton(pgDocument, new CreateSplitButtonParams(AppCommands.ExportStoredPath, "r_ExportDocChoices", "pmExport")
			{
				MenuImageSize = MenuDrawMode.SmallImagesText,
				SubCommands = new CreateButtonParams[] { new CreateButtonParams(AppCommands.ExportStoredPath),
											new CreateButtonParams(AppCommands.ExportLeverage),
											new CreateButtonParams(AppCommands.ExportDialog),
											new CreateButtonParams(AppCommands.ExportBilingual),
											new CreateButtonParams(AppCommands.ExportActiveDocAsText),
											new CreateButtonParams(AppCommands.ChangeExportPath),
											new CreateButtonParams(AppCommands.ExportTransitProject, true)}
			});
			ribbonBuilder.AddSplitButton(pgDocument, new CreateSplitButtonParams(AppCommands.ExportDocAsHTML, "r_ExportDocAsHtmlChoices", "pmExportHtml")
			{
				SubCommands = new CreateButtonParams[] { new CreateButtonParams(AppCommands.ExportDocAsHTML),
											new CreateButtonParams(AppCommands.SpecifyExportSettings)}
			});
			// This is a plain drop-down rather than a split button: the ContentConnected item
			// opens a menu of its two sub-commands, and unlike the split buttons it does not
			// repeat its own command in that menu.
			ribbonBuilder.AddDropDownButton(pgDocument, new CreateDropDownButtonParams(AppCommands.ContentConnected)
			{
				SubCommands = new CreateButtonParams[] {
				new CreateButtonParams(AppCommands.GetChangesFromSource),
				new CreateButtonParams(AppCommands.SendTranslationToSource)
			}
			});
			ribbonBuilder.AddButton(pgDocument, AppCommands.AddCGJobsToProject, true);
			ribbonBuilder.AddButton(pgDocument, AppCommands.RemoveTranslationDocument, true);
			ribbonBuilder.AddButton(pgDocument, AppCommands.OpenInWebTrans, true);
			ribbonBuilder.AddButton(pgDocument, AppCommands.DeliverProject, true);

			RibbonPageGroup pgReimport = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineProjectReimport");
			ribbonBuilder.AddButton(pgReimport, AppCommands.ReimportDocument);
			ribbonBuilder.AddButton(pgReimport, AppCommands.XTranslate);
		}

		private void createOnlineProjectPreparationTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpOnlinePreparation");

			RibbonPageGroup pgStatistics = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlinePreparationStatistics");
			ribbonBuilder.AddButton(pgStatistics, AppCommands.Statistics, true);
			ribbonBuilder.AddButton(pgStatistics, AppCommands.LQAStatistics);
			ribbonBuilder.AddButton(pgStatistics, AppCommands.EditDistanceStatistics);

			RibbonPageGroup pgAssign = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlinePreparationAssign");
			ribbonBuilder.AddButton(pgAssign, AppCommands.Slice, true);
			// People is created here as a toggle through CreateToggleButtonParams. The view tab
			// links to this same command with AddLinkToCommand instead of creating a second
			// toggle.
			ribbonBuilder.AddSplitButton(pgAssign, new CreateSplitButtonParams(
				AppCommands.Assign, "r_AssignChoices", "pmAssign")
			{
				MenuImageSize = MenuDrawMode.SmallImagesText,
				SubCommands = new CreateButtonParams[] {
					new CreateButtonParams(AppCommands.Assign),
					new CreateButtonParams(AppCommands.AutoAssign),
					new CreateToggleButtonParams(AppCommands.People)}
			});
			ribbonBuilder.AddButton(pgAssign, AppCommands.ChangeWorkflowStatus, true);

			RibbonPageGroup pgVersions = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlinePreparationVersions");
			// Here the main command, HistoryReports, is the second menu entry, after
			// CreateDocSnapshot, rather than the first.
			ribbonBuilder.AddSplitButton(pgVersions, new CreateSplitButtonParams(AppCommands.HistoryReports, "r_Versions", "pmVersions")
			{
				SubCommands = new CreateButtonParams[] { new CreateButtonParams(AppCommands.CreateDocSnapshot),
											new CreateButtonParams(AppCommands.HistoryReports)}
			});

			RibbonPageGroup pgPreparation = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlinePreparationPreparation");
			ribbonBuilder.AddButton(pgPreparation, AppCommands.PreTranslateAll, true);
			ribbonBuilder.AddButton(pgPreparation, AppCommands.AsiaOnline, true);
			ribbonBuilder.AddButton(pgPreparation, AppCommands.CommitAll, true);
			ribbonBuilder.AddDropDownButton(pgPreparation, new CreateDropDownButtonParams(AppCommands.ImagePack)
			{
				SubCommands = new CreateButtonParams[] {
					new CreateButtonParams(AppCommands.ExportImageLocalizationPack),
					new CreateButtonParams(AppCommands.ImportImageLocalizationPack) }
			});
			ribbonBuilder.AddButton(pgPreparation, AppCommands.ScopedLock, true);
		}

		/// <summary>
		/// Adds no new items: every entry links to a command, or to a split button by its item
		/// name, that was already built on the project or preparation tab. This tab therefore shows
		/// a subset of those controls and depends on both tabs having been built first.
		/// </summary>
		private void createOnlineProjectWorkflowTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpOnlineWorkflow");

			RibbonPageGroup rpgManage = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineWorkflowManage");
			ribbonBuilder.AddLinkToCommand(rpgManage, AppCommands.LaunchProject);
			ribbonBuilder.AddLinkToCommand(rpgManage, AppCommands.TurnOffAutopilot);
			ribbonBuilder.AddLinkToCommand(rpgManage, AppCommands.OnlinePMOpenLocalCopy);
			ribbonBuilder.AddLinkToCommand(rpgManage, AppCommands.OnlinePMCheckOutLocalCopy);

			RibbonPageGroup rpgDocuments = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineWorkflowDocuments");
			// The string is the item name given to the split button in createOnlineProjectTab, and
			// the command is that split button's main command. Both must stay identical to what
			// was passed to CreateSplitButtonParams there.
			ribbonBuilder.AddLink(rpgDocuments, "r_ImportDocumentChoices", AppCommands.ImportDocument);
			ribbonBuilder.AddLink(rpgDocuments, "r_ExportDocChoices", AppCommands.ExportStoredPath);
			ribbonBuilder.AddLinkToCommand(rpgDocuments, AppCommands.RemoveTranslationDocument);

			RibbonPageGroup rpgPrep = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineWorkflowPreparation");
			ribbonBuilder.AddLinkToCommand(rpgPrep, AppCommands.Statistics);
			ribbonBuilder.AddLinkToCommand(rpgPrep, AppCommands.PreTranslateAll);
			ribbonBuilder.AddLink(rpgPrep, "r_AssignChoices", AppCommands.Assign);
		}

		/// <summary>
		/// Creates new toggle buttons for its commands, but for People it links the toggle made on
		/// the preparation tab instead of creating another. That link sits between the
		/// TranslationDocuments and ReferenceDocuments toggles.
		/// </summary>
		private void createOnlineProjectViewTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpOnlineView");

			RibbonPageGroup pgView = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineView");
			ribbonBuilder.AddToggleButton(pgView, AppCommands.ProjectOverview, true);
			ribbonBuilder.AddToggleButton(pgView, AppCommands.TranslationDocuments, true);
			ribbonBuilder.AddLinkToCommand(pgView, AppCommands.People);
			ribbonBuilder.AddToggleButton(pgView, AppCommands.ReferenceDocuments, true);
			ribbonBuilder.AddToggleButton(pgView, AppCommands.TranslationMemories, true);
			ribbonBuilder.AddToggleButton(pgView, AppCommands.Termbases, true);
			ribbonBuilder.AddToggleButton(pgView, AppCommands.ProjectSettings, true);
			RibbonPageGroup pgRibbon = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineRibbon");
			ribbonBuilder.AddButton(pgRibbon, AppCommands.CustomizeRibbon, true);
		}

		private void createOnlineProjectFilesTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpOnlineFiles");

			RibbonPageGroup pgFiles = ribbonBuilder.AddRibbonPageGroup(page, "rpgOnlineFiles");
			ribbonBuilder.AddButton(pgFiles, AppCommands.OpenFile, true);
			ribbonBuilder.AddButton(pgFiles, AppCommands.DownloadFile, true);
			ribbonBuilder.AddButton(pgFiles, AppCommands.DownloadFileAsZip, true);
			ribbonBuilder.AddButton(pgFiles, AppCommands.DownloadAllAsZip, true);
			ribbonBuilder.AddButton(pgFiles, AppCommands.DeleteFile, true);

		}

		/// <summary>
		/// The four resource tabs reuse the same resource command objects, such as UseNew,
		/// Properties, Delete, ProjectUse and ProjectRemove. Each use gets its own fixed item name,
		/// which keeps the items distinct from tab to tab.
		/// </summary>
		private void createResourceContext()
		{
			createLiveDocsTab();
			createTBTab();
			createTMTab();
			createMuseTab();
		}

		private void createLiveDocsTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpLiveDocs");

			RibbonPageGroup pgResource = ribbonBuilder.AddRibbonPageGroup(page, "rpgLiveDocs");
			// Fixed names carry the prefix r_RD on this tab, r_TBRes on the TB tab, r_TMRes on the
			// TM tab and r_Muse on the Muse tab. For example, UseNew becomes r_RDUseNew here,
			// r_TBResNew on the TB tab, r_TMResNew on the TM tab and r_MuseUseNew on the Muse tab.
			ribbonBuilder.AddButtonWithFixedName(pgResource, RentaZo.Controls.ResFx.HeavyResourceCommands.UseNew, "r_RDUseNew", true);
			ribbonBuilder.AddButtonWithFixedName(pgResource, RentaZo.Controls.ResFx.HeavyResourceCommands.RegisterLocal, "r_RDRegisterLocal", true);
			ribbonBuilder.AddButtonWithFixedName(pgResource, RentaZo.Common.ResFx.ResourceCommands.Properties, "r_RDProperties", true);
			ribbonBuilder.AddButtonWithFixedName(pgResource, RentaZo.Common.ResFx.ResourceCommands.Delete, "r_RDDelete", true);
			ribbonBuilder.AddButtonWithFixedName(pgResource, RentaZo.Controls.ResFx.HeavyResourceCommands.Migrate, "r_RDMigrate", true);
			ribbonBuilder.AddButtonWithFixedName(pgResource, RentaZo.Common.ResFx.ResourceCommands.Export, "r_RDExport", true);

			RibbonPageGroup pgProject = ribbonBuilder.AddRibbonPageGroup(page, "rpgLiveDocsProject");
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Common.ResFx.ResourceCommands.ProjectUse, "r_RDProjectUse", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Common.ResFx.ResourceCommands.ProjectRemove, "r_RDProjectRemove", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Controls.ResFx.HeavyResourceCommands.Settings, "r_RDSettings", true);

			RibbonPageGroup pgNewContent = ribbonBuilder.AddRibbonPageGroup(page, "rpgLiveDocsNewContent");
			// The corpus commands in this group are added with AddButton and no fixed name, unlike
			// the resource commands above.
			ribbonBuilder.AddButton(pgNewContent, RentaZo.ApplicationFramework.AppCommands.CorpusImportDocument, true);
			ribbonBuilder.AddButton(pgNewContent, RentaZo.ApplicationFramework.AppCommands.CorpusImportReferenceFile, true);
			ribbonBuilder.AddButton(pgNewContent, RentaZo.ApplicationFramework.AppCommands.CorpusImportFolderStructure, true);

			RibbonPageGroup pgLiveAlign = ribbonBuilder.AddRibbonPageGroup(page, "rpgLiveDocsLiveAlign");
			ribbonBuilder.AddButtonWithFixedName(pgLiveAlign, ApplicationFramework.AppCommands.ViewEdit, "r_RDViewEdit", true);
			ribbonBuilder.AddButton(pgLiveAlign, ApplicationFramework.AppCommands.AddAlignments, true);
			ribbonBuilder.AddButton(pgLiveAlign, ApplicationFramework.AppCommands.LinkDocuments, true);

			RibbonPageGroup pgDocument = ribbonBuilder.AddRibbonPageGroup(page, "rpgLiveDocsDocuments");
			ribbonBuilder.AddButton(pgDocument, RentaZo.ApplicationFramework.AppCommands.CorpusExportToTM, true);
			ribbonBuilder.AddButtonWithFixedName(pgDocument, RentaZo.ApplicationFramework.AppCommands.Remove, "r_RDRemove", true);
			ribbonBuilder.AddButton(pgDocument, RentaZo.ApplicationFramework.AppCommands.CorpusExport, true);
			ribbonBuilder.AddButton(pgDocument, RentaZo.ApplicationFramework.AppCommands.CorpusImport, true);
			ribbonBuilder.AddButtonWithFixedName(pgDocument, RentaZo.ApplicationFramework.AppCommands.SetReadOnly, "r_RDSetReadOnly", true);
		}

		private void createTBTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpTB");

			RibbonPageGroup pgTB = ribbonBuilder.AddRibbonPageGroup(page, "rpgTBTB");
			// Same command objects as the LiveDocs tab, given TB-specific fixed names. This tab
			// adds SetPrimary and the two ranking moves but has no Settings, Migrate or
			// RegisterLocal.
			ribbonBuilder.AddButtonWithFixedName(pgTB, RentaZo.Controls.ResFx.HeavyResourceCommands.UseNew, "r_TBResNew", true);
			ribbonBuilder.AddButtonWithFixedName(pgTB, RentaZo.Common.ResFx.ResourceCommands.Properties, "r_TBResProperties", true);
			ribbonBuilder.AddButtonWithFixedName(pgTB, RentaZo.Common.ResFx.ResourceCommands.Delete, "r_TBResDelete", true);

			RibbonPageGroup pgProject = ribbonBuilder.AddRibbonPageGroup(page, "rpgTBProject");
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Common.ResFx.ResourceCommands.ProjectUse, "r_TBResUseInProject", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Common.ResFx.ResourceCommands.ProjectRemove, "r_TBResRemoveFromProject", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Controls.ResFx.HeavyResourceCommands.SetPrimary, "r_TBResSetPrimary", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Controls.ResFx.HeavyResourceCommands.MoveUpRanking, "r_TBResMoveUpRanking", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Controls.ResFx.HeavyResourceCommands.MoveDownRanking, "r_TBResMoveDownRanking", true);

			RibbonPageGroup pgTerminology = ribbonBuilder.AddRibbonPageGroup(page, "rpgTBTerminology");
			ribbonBuilder.AddButtonWithFixedName(pgTerminology, RentaZo.Common.ResFx.ResourceCommands.Edit, "r_TBResEdit", true);
			ribbonBuilder.AddButtonWithFixedName(pgTerminology, RentaZo.Common.ResFx.ResourceCommands.Import, "r_TBResImport", true);
			ribbonBuilder.AddButtonWithFixedName(pgTerminology, RentaZo.Common.ResFx.ResourceCommands.Export, "r_TBResExport", true);
		}

		private void createTMTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpTM");

			RibbonPageGroup pgTM = ribbonBuilder.AddRibbonPageGroup(page, "rpgTMTM");
			ribbonBuilder.AddButtonWithFixedName(pgTM, RentaZo.Controls.ResFx.HeavyResourceCommands.UseNew, "r_TMResNew", true);
			// Clone is added only on this tab. SetMaster, further down, is likewise unique to the
			// TM tab.
			ribbonBuilder.AddButtonWithFixedName(pgTM, RentaZo.Controls.ResFx.HeavyResourceCommands.Clone, "r_TMResClone", true);
			ribbonBuilder.AddButtonWithFixedName(pgTM, RentaZo.Common.ResFx.ResourceCommands.Properties, "r_TMResProperties", true);
			ribbonBuilder.AddButtonWithFixedName(pgTM, RentaZo.Common.ResFx.ResourceCommands.Delete, "r_TMResDelete", true);

			RibbonPageGroup pgProject = ribbonBuilder.AddRibbonPageGroup(page, "rpgTMProject");
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Common.ResFx.ResourceCommands.ProjectUse, "r_TMResProjectUse", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Common.ResFx.ResourceCommands.ProjectRemove, "r_TMResProjectRemove", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Controls.ResFx.HeavyResourceCommands.Settings, "r_TMResSettings", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Controls.ResFx.HeavyResourceCommands.SetPrimary, "r_TMResSetPrimary", true);
			ribbonBuilder.AddButtonWithFixedName(pgProject, RentaZo.Controls.ResFx.HeavyResourceCommands.SetMaster, "r_TMResSetMaster", true);

			RibbonPageGroup pgTranslation = ribbonBuilder.AddRibbonPageGroup(page, "rpgTMTranslation");
			ribbonBuilder.AddButtonWithFixedName(pgTranslation, RentaZo.Common.ResFx.ResourceCommands.Edit, "r_TMResEdit", true);
			ribbonBuilder.AddButtonWithFixedName(pgTranslation, RentaZo.Common.ResFx.ResourceCommands.Import, "r_TMResImport", true);
			ribbonBuilder.AddButtonWithFixedName(pgTranslation, RentaZo.Common.ResFx.ResourceCommands.Export, "r_TMResExport", true);
		}

		private void createMuseTab()
		{
			RibbonPage page = ribbonBuilder.AddRibbonPage("rpMuses");

			RibbonPageGroup pgMuse = ribbonBuilder.AddRibbonPageGroup(page, "rpgMusesMuse");
			ribbonBuilder.AddButtonWithFixedName(pgMuse, RentaZo.Controls.ResFx.HeavyResourceCommands.UseNew, "r_MuseUseNew", true);
			ribbonBuilder.AddButtonWithFixedName(pgMuse, RentaZo.Common.ResFx.ResourceCommands.Properties, "r_MuseProperties", true);
			ribbonBuilder.AddButtonWithFixedName(pgMuse, RentaZo.Common.ResFx.ResourceCommands.Delete, "r_MuseDelete", true);

			RibbonPageGroup pgContent = ribbonBuilder.AddRibbonPageGroup(page, "rpgMusesContent");
			ribbonBuilder.AddButtonWithFixedName(pgContent, RentaZo.Common.ResFx.ResourceCommands.Import, "r_MuseImport", true);
			ribbonBuilder.AddButtonWithFixedName(pgContent, RentaZo.Common.ResFx.ResourceCommands.Export, "r_MuseExport", true);
			// ReTrainMuse is added with AddButton and no fixed name, unlike every other command on
			// the Muse tab.
			ribbonBuilder.AddButton(pgContent, RentaZo.Controls.ResFx.HeavyResourceCommands.ReTrainMuse, true);
		}

		/// <summary>
		/// Empties the recent list so it no longer references the ribbon's BarButtonItem objects,
		/// and so a later build starts from an empty list instead of appending to old entries.
		/// </summary>
		protected override void cleanUp()
		{
			recentMenuList.Clear();
		}
	}
}
