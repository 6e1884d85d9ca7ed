using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.Project
{
	/// <summary>
	/// The settings page of a project (local: ProjectSettingsControl, online: ServerProjectSettingsControl):
	/// a category selector on top and, below it, the resource page of the selected category. The page
	/// of a category is built the first time the category is selected (createResourcesPages); the
	/// derived controls add their own categories and pages around the resource categories here.
	/// Written from its two derived controls and CategoryPageHandler (in no part of the first commit).
	/// </summary>
	public class ProjectSettingsControlBase : UserControl
	{
		/// <summary>Resource categories of every project, in the order the selector shows them.</summary>
		private static readonly string[] resourceCategories =
		{
			"TMSettings", "CorpusSettings", "SegRules", "QASettings", "VeldeVik", "NonTrans", "PathRules", "LQA", "FontSubstitution", "MTSettings"
		};

		protected internal ProjectDocumentBase document;
		protected HorizontalCategorySelector catsSelector;
		protected Panel panelSettingsContent;
		protected List<ResourceCenterPageBase> resourcePages = new List<ResourceCenterPageBase>();
		protected internal ResourceCenterPageBase activePage;
		private string serverURL;

		protected BasicResourceControl projectSegmentationSettingControl;
		protected BasicResourceControl projectQAConfigControl;
		protected BasicResourceControl projectTMSettingsControl;
		protected BasicResourceControl projectCorpusSettingsControl;
		protected BasicResourceControl projectVeldeViklationSettingControl;
		protected BasicResourceControl projectNonTranslatableSettingControl;
		protected BasicResourceControl projectExportPathSettingControl;
		protected BasicResourceControl projectLQASettingControl;
		protected BasicResourceControl projectFontSubstitutionSettingsControl;

		public ProjectSettingsControlBase()
		{
			catsSelector = new HorizontalCategorySelector { Dock = DockStyle.Top, Name = "catsSelector" };
			panelSettingsContent = new Panel { Dock = DockStyle.Fill, Name = "panelSettingsContent" };
			Controls.Add(panelSettingsContent);
			Controls.Add(catsSelector);
			catsSelector.CategorySelected += categorySelected;
		}

		/// <summary>The server whose resources the pages list; passed on to every page built.</summary>
		public string ServerURL
		{
			get { return serverURL; }
			set
			{
				serverURL = value;
				foreach (ResourceCenterPageBase page in resourcePages)
					page.ServerURL = value;
			}
		}

		/// <summary>Adds the resource categories; the derived controls add theirs before and after this call.</summary>
		protected virtual void initializeCategories()
		{
			foreach (string id in resourceCategories)
				catsSelector.AddCategory(id, ResourceUI.GetResourceCategoryName(id), RentaZoResourceManager.Instance.GetString("Project.Settings.Category." + id), id.ToLowerInvariant());
		}

		/// <summary>Builds the resource page of the category if it is not built yet (hidden, filling the content panel).</summary>
		protected virtual void createResourcesPages(string categoryId)
		{
			switch (categoryId)
			{
				case "SegRules": addPage(ref projectSegmentationSettingControl, "SegRules"); break;
				case "QASettings": addPage(ref projectQAConfigControl, "QASettings"); break;
				case "TMSettings": addPage(ref projectTMSettingsControl, "TMSettings"); break;
				case "CorpusSettings": addPage(ref projectCorpusSettingsControl, "CorpusSettings"); break;
				case "VeldeVik": addPage(ref projectVeldeViklationSettingControl, "VeldeVik"); break;
				case "NonTrans": addPage(ref projectNonTranslatableSettingControl, "NonTrans"); break;
				case "PathRules": addPage(ref projectExportPathSettingControl, "PathRules"); break;
				case "LQA": addPage(ref projectLQASettingControl, "LQA"); break;
				case "FontSubstitution": addPage(ref projectFontSubstitutionSettingsControl, "FontSubstitution"); break;
			}
		}

		/// <summary>
		/// The list of the project's resources of the type. (The typed lists of some types, with their
		/// edit forms, are not in the build yet: ExportPathResourceControl, FontSubstitutionResourceControl,
		/// 210's SegmentationRulesResourceControl and LQAResourceControl; the others are in no part.)
		/// </summary>
		private void addPage(ref BasicResourceControl field, string resourceTypeName)
		{
			if (field != null)
				return;
			BasicResourceControl page = field = new BasicResourceControl(resourceTypeName);
			page.Visible = false;
			page.ServerURL = serverURL;
			page.CurrentTargetLanguageCode = document?.CurrentTargetLangCode;
			resourcePages.Add(page);
			panelSettingsContent.Controls.Add(page);
			page.Dock = DockStyle.Fill;
		}

		/// <summary>The page of a resource category (built on first use), null for an unknown category.</summary>
		protected virtual ResourceCenterPageBase getControlForCategory(string categoryId)
		{
			switch (categoryId)
			{
				case "SegRules": return projectSegmentationSettingControl;
				case "QASettings": return projectQAConfigControl;
				case "TMSettings": return projectTMSettingsControl;
				case "CorpusSettings": return projectCorpusSettingsControl;
				case "VeldeVik": return projectVeldeViklationSettingControl;
				case "NonTrans": return projectNonTranslatableSettingControl;
				case "PathRules": return projectExportPathSettingControl;
				case "LQA": return projectLQASettingControl;
				case "FontSubstitution": return projectFontSubstitutionSettingsControl;
				default: return null;
			}
		}

		/// <summary>Shows the page of the category selected, hiding and deactivating the one shown before.</summary>
		private void categorySelected(string categoryId)
		{
			ResourceCenterPageBase page = getControlForCategory(categoryId);
			if (page == null || page == activePage)
				return;
			if (activePage != null)
			{
				activePage.Visible = false;
				activePage.OnDeactivated();
			}
			activePage = page;
			activePage.Visible = true;
			activePage.OnActivated();
		}

		/// <summary>Called when the settings tab is selected: shows the first category the first time.</summary>
		public void CategorySelected()
		{
			if (activePage == null && document != null)
				catsSelector.SelectedCategoryId = "General";
			else
				activePage?.OnActivated();
		}

		/// <summary>The project's target language changed: the built pages show the resources of the new one.</summary>
		public void CurrentTargetLangChanged()
		{
			foreach (ResourceCenterPageBase page in resourcePages)
				page.CurrentTargetLanguageCode = document?.CurrentTargetLangCode;
		}

		/// <summary>The project closes: the page shown is deactivated.</summary>
		public void OnClose()
		{
			activePage?.OnDeactivated();
			activePage = null;
		}
	}
}
