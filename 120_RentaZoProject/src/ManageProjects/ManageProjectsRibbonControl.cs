/*
 * Builds the manage-projects ribbon from the inherited ribbonBuilder, with a Project tab and a
 * Workflow tab, when handleBuildRibbon is invoked. Most items are bound to AppCommands ids. The
 * Project tab also collects the Recent drop-down entries into recentMenuList and assigns
 * PinnedTemplatesGallery, which the owning form hands to its managers on load. The Workflow tab
 * only adds links to items the Project tab has already created, so the order of the two tab
 * builders matters. cleanUp empties the collected list.
 */
using System.Collections.Generic;
using DevExpress.XtraBars.Ribbon;
using RentaZo.Project.RibbonLayout;
using RentaZo.ApplicationFramework;
using DevExpress.XtraBars;
using DevExpress.Utils;
using System.ComponentModel;

namespace RentaZo.Project.ManageProjects
{
	public class ManageProjectsRibbonControl : RibbonControlEx
	{
		private IContainer components;

		/// <summary>
		/// Filled while the Project tab is built, in drop-down order. It is readonly and cleared
		/// rather than replaced, so the reference given out by RecentMenuList stays valid.
		/// </summary>
		private readonly System.Collections.Generic.List<DevExpress.XtraBars.BarButtonItem> recentMenuList = new System.Collections.Generic.List<DevExpress.XtraBars.BarButtonItem>();

		public System.Collections.Generic.List<DevExpress.XtraBars.BarButtonItem> RecentMenuList => recentMenuList;

		public ManageProjectsRibbonControl()
		{
			InitializeComponent();
			// Set after InitializeComponent, so the ribbon is shown without its application
			// button.
			base.ShowApplicationButton = DefaultBoolean.False;
		}

		protected override void handleBuildRibbon()
		{
			createProjectTab();
			createWorkflowTab();
			// Runs last so every page group added by both tabs exists when the icons are applied.
			ribbonBuilder.InitializePageGroupIcons();
		}

		private void createProjectTab()
		{
			RibbonPage ribbonPage = ribbonBuilder.AddRibbonPage("rpProject");
			RibbonPageGroup ribbonPageGroup = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgProjectManageProject");
			ribbonBuilder.AddButton(ribbonPageGroup, AppCommands.OpenManage);
			CreateButtonParams[] subCommands = new CreateButtonParams[5];
			// Indices shift by one: i = 1 gives subCommands[0] = "Recent1", and i = 5 gives
			// subCommands[4] = "Recent5".
			for (int i = 1; i < 6; i++)
			{
				subCommands[i - 1] = new CreateButtonParams($"Recent{i}");
			}
			BarSubItem barSubItem = ribbonBuilder.AddDropDownButton(ribbonPageGroup, new CreateDropDownButtonParams(AppCommands.OpenRecent, subCommands));
			foreach (BarItemLink itemLink in barSubItem.ItemLinks)
			{
				// Only BarButtonItem links are kept, so the list can hold fewer than five items if
				// the builder makes other item types.
				if (itemLink.Item is BarButtonItem item)
				{
					recentMenuList.Add(item);
				}
			}
			ribbonBuilder.AddButton(ribbonPageGroup, AppCommands.Rename);
			ribbonBuilder.AddButton(ribbonPageGroup, AppCommands.CloseProject);
			ribbonBuilder.AddButton(ribbonPageGroup, AppCommands.OpenForManagement);
			RibbonPageGroup ribbonPageGroup2 = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgProjectFinishDelete");
			ribbonBuilder.AddButton(ribbonPageGroup2, AppCommands.MoveToRecycleBin);
			ribbonBuilder.AddButton(ribbonPageGroup2, AppCommands.RecycleBinDelete);
			ribbonBuilder.AddButton(ribbonPageGroup2, AppCommands.RecycleBinEmpty);
			ribbonBuilder.AddButton(ribbonPageGroup2, AppCommands.DeliverAll);
			ribbonBuilder.AddButton(ribbonPageGroup2, AppCommands.WrapUp);
			RibbonPageGroup ribbonPageGroup3 = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgProjectCreateProject");
			// Named "r_NewProjectChoices" so the Workflow tab can link to this same split button.
			// The first sub-button shares the main command and is given its own ButtonName.
			ribbonBuilder.AddSplitButton(ribbonPageGroup3, new CreateSplitButtonParams(AppCommands.NewProjectFromTemplate, "r_NewProjectChoices", "pmNew")
			{
				SubCommands = new CreateButtonParams[4]
				{
					new CreateButtonParams(AppCommands.NewProjectFromTemplate)
					{
						ButtonName = "R_CreateLocalFromTemplate"
					},
					new CreateButtonParams(AppCommands.NewProject),
					new CreateButtonParams(AppCommands.CreateRemoteFromTemplate),
					new CreateButtonParams(AppCommands.CreateRemote)
				}
			});
			// Assigned here and registered by the form in OnLoad, so BuildRibbon must run before
			// the form loads, as ConstructForm ensures.
			PinnedTemplatesGallery = ribbonBuilder.AddGallery(ribbonPageGroup3, "rgPinnedTemplates", new[] { new CreateButtonParams(AppCommands.PinTemplate), new CreateButtonParams(AppCommands.ManagePinnedTemplates) });
			BarSubItem obj = ribbonBuilder.AddDropDownButton(ribbonPageGroup3, new CreateDropDownButtonParams(AppCommands.ImportPackage, new[] { new CreateButtonParams(AppCommands.ImportPackageIntoExistingProject), new CreateButtonParams(AppCommands.ImportPackageIntoNewProject) }));
			// The import drop-down lists its two entries with small images and text.
			obj.MenuDrawMode = MenuDrawMode.SmallImagesText;
			ribbonBuilder.AddButton(ribbonPageGroup3, AppCommands.CheckoutServerProject);
			ribbonBuilder.AddButton(ribbonPageGroup3, AppCommands.PublishOnServer);
			ribbonBuilder.AddButton(ribbonPageGroup3, AppCommands.CloneProject);
			RibbonPageGroup ribbonPageGroup4 = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgProjectRentaZoServer");
			ribbonBuilder.AddButton(ribbonPageGroup4, AppCommands.ServerAdministrator, false);
			ribbonBuilder.AddButton(ribbonPageGroup4, AppCommands.ManageLogins, false);
			ribbonBuilder.AddButton(ribbonPageGroup4, AppCommands.ReplaceUser, false);
			RibbonPageGroup ribbonPageGroup5 = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgProjectArchive");
			ribbonBuilder.AddToggleButton(ribbonPageGroup5, AppCommands.ViewRecycleBin);
			ribbonBuilder.AddButton(ribbonPageGroup5, AppCommands.RecycleBinRestore);
			ribbonBuilder.AddButton(ribbonPageGroup5, AppCommands.BackupSelected);
			ribbonBuilder.AddButton(ribbonPageGroup5, AppCommands.RestoreFromBackup);
			// The four Archive sub-entries use plain string ids, not AppCommands constants.
			ribbonBuilder.AddDropDownButton(ribbonPageGroup5, new CreateDropDownButtonParams(AppCommands.Archive, new[] { new CreateButtonParams("ArchiveProject"), new CreateButtonParams("ViewArchive"), new CreateButtonParams("RestoreFromArchive"), new CreateButtonParams("DeleteArchive") }));
		}

		private void createWorkflowTab()
		{
			RibbonPage ribbonPage = ribbonBuilder.AddRibbonPage("rpWorkflow");
			RibbonPageGroup ribbonPageGroup = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgWorkflowCreateProject");
			// Links to the split button created under the same name in createProjectTab instead of
			// making a new one.
			ribbonBuilder.AddLink(ribbonPageGroup, "r_NewProjectChoices", AppCommands.NewProjectFromTemplate, RibbonItemStyles.Default);
			// PublishOnServer, MoveToRecycleBin and WrapUp are linked by command, and all three
			// buttons were added in createProjectTab.
			ribbonBuilder.AddLinkToCommand(ribbonPageGroup, AppCommands.PublishOnServer);
			RibbonPageGroup ribbonPageGroup2 = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgWorkflowDocuments");
			ribbonBuilder.AddButton(ribbonPageGroup2, AppCommands.ImportDocument);
			ribbonBuilder.AddButton(ribbonPageGroup2, AppCommands.ReimportDocument, false);
			RibbonPageGroup ribbonPageGroup3 = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgWorkflowPreparation");
			ribbonBuilder.AddButton(ribbonPageGroup3, AppCommands.Statistics);
			ribbonBuilder.AddButton(ribbonPageGroup3, AppCommands.PreTranslateAll);
			ribbonBuilder.AddButton(ribbonPageGroup3, AppCommands.XTranslate, false);
			ribbonBuilder.AddButton(ribbonPageGroup3, AppCommands.Assign);
			RibbonPageGroup ribbonPageGroup4 = ribbonBuilder.AddRibbonPageGroup(ribbonPage, "rpgWorkflowFinish");
			ribbonBuilder.AddLinkToCommand(ribbonPageGroup4, AppCommands.MoveToRecycleBin);
			ribbonBuilder.AddLinkToCommand(ribbonPageGroup4, AppCommands.WrapUp);
		}

		protected override void cleanUp()
		{
			// Drops the references to the Recent bar items once the owning form has unregistered
			// them.
			recentMenuList.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
