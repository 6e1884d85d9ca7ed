/*
 * Provides a project's settings tab, made of a category selector and one page per category. When
 * Document is assigned, the General category is registered, plus ContentSourceConnection for
 * source-connected projects, and then the inherited categories, all only once. Pages are built
 * lazily: getControlForCategory calls createResourcesPages, which builds the page or passes the
 * project's resources to it the first time each id is seen, then refreshes and returns it. The MT
 * page starts a sync job when it asks for a resync. GetHelpContextId maps the selected category to
 * a help file name.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Project.TabDocuments;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.MT.GUI;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project
{
	public class ProjectSettingsControl : ProjectSettingsControlBase, ISelectableCategoryTabPage
	{
		internal ProjectGeneralSettingControl projectGeneralSettingControl;
		private ContentSourceSettingsControl contentSourceSettingsControl;
		private MTSettingsSummaryControl mtSettingsSummaryControl;
		/// <summary>
		/// Keeps the selector from getting duplicate categories when Document is assigned more than
		/// once.
		/// </summary>
		private bool categoriesInitialized;
		private IContainer components;
        /// <summary>
        /// Holds the category ids whose pages have already been prepared, so the per-id work runs
        /// at most once even though every getControlForCategory call goes through
        /// createResourcesPages.
        /// </summary>
        private HashSet<string> initializedCategories = new HashSet<string>();
        public void BeforeSelected()
		{
		}
		public void AfterSelected()
		{
		}
		public void OnUnselected()
		{
		}
		public ProjectSettingsControl()
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}
		public ProjectDocument Document
		{
			get
			{
				return (ProjectDocument)((ProjectSettingsControlBase)this).document;
			}
			set
			{
				((ProjectSettingsControlBase)this).document = value;
				// The category guard means a second assignment replaces the stored document but
				// adds no categories. Pages built earlier keep the document they were given.
				this.initializeCategories();
			}
		}
		public void InitCurrentResourceList()
		{
			// Only a BasicResourceControl active page has its list reloaded; any other page, or
			// none, leaves this as a no-op.
			BasicResourceControl basicResourceControl = ((ProjectSettingsControlBase)this).activePage as BasicResourceControl;
			if (basicResourceControl == null)
			{
				return;
			}
			basicResourceControl.InitList();
		}
		protected override void initializeCategories()
		{
			if (this.categoriesInitialized)
			{
				return;
			}
           
            // Registered before base.initializeCategories adds the inherited categories.
            this.catsSelector.AddCategory("General", RentaZoResourceManager.Instance.GetResFxString("Project.GeneralSettingsCategory", null), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.General"), "general", null);            
            // The category depends on IsSourceConnected, but its page is built only when
            // IsCCConnected is also true. Otherwise getControlForCategory hands this id to the
            // base class.
            if (this.Document.ProjectInfo.IsSourceConnected)
			{
                this.catsSelector.AddCategory("ContentSourceConnection", RentaZoResourceManager.Instance.GetResFxString("Project.ContentSourceConnectionCategory", null), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.ContentSourceConnection"), "contentsourceconnection", null);
            }
			base.initializeCategories();
			this.categoriesInitialized = true;
		}
		protected override void createResourcesPages(string categoryId)
		{
            if (this.initializedCategories.Contains(categoryId))
            {
                return;
            }
			            
			// For each new id the base class does its own preparation first, then the
			// project-specific part below runs.
			base.createResourcesPages(categoryId);
			// Each project page is created hidden, registered in resourcePages, added to the
			// content panel and docked to fill it. It becomes visible only when it is chosen as
			// the active page.
			if (categoryId == "General" && this.projectGeneralSettingControl == null)
			{

                this.projectGeneralSettingControl = new ProjectGeneralSettingControl();
				this.projectGeneralSettingControl.Visible = false;
				this.projectGeneralSettingControl.ProjectDocument = this.Document;
				this.resourcePages.Add(this.projectGeneralSettingControl);
				this.panelSettingsContent.Controls.Add(this.projectGeneralSettingControl);
				this.projectGeneralSettingControl.Dock = DockStyle.Fill;
			}
			if (categoryId == "ContentSourceConnection" && this.contentSourceSettingsControl == null && this.Document.IsCCConnected)
			{
                this.contentSourceSettingsControl = new ContentSourceSettingsControl();
				this.contentSourceSettingsControl.Visible = false;
				this.contentSourceSettingsControl.ProjectDocument = this.Document;
				this.resourcePages.Add(this.contentSourceSettingsControl);
				this.panelSettingsContent.Controls.Add(this.contentSourceSettingsControl);
				this.contentSourceSettingsControl.Dock = DockStyle.Fill;
			}
			if (categoryId == "MTSettings" && this.mtSettingsSummaryControl == null)
			{
				this.mtSettingsSummaryControl = new MTSettingsSummaryControl(this.Document.IsLocalCopyProject, this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.MTSettingsResources, this.Document.ProjectInfo.CoreInfo.ID, ResourceControlDisplayMode.LocalGroupedView);
				// The delegate reads the outcome from JobInfo right after the execute call
				// returns. A cancelled job and one that did not finish successfully are both
				// reported as SyncError.
				this.mtSettingsSummaryControl.OnMTSettingsResyncNeeded += delegate(bool createMTTelemetry)
				{
					MTResourceSyncJob mTResourceSyncJob = new MTResourceSyncJob(this.Document, createMTTelemetry);
					ClientJobExecuter.ExecuteWithDelayedProgressForm<IGuiContextProgressForm>(mTResourceSyncJob, this.ParentForm);
					if (mTResourceSyncJob.JobInfo.IsCancelled || !mTResourceSyncJob.JobInfo.IsFinishedsuccessfully)
					{
						this.mtSettingsSummaryControl.SyncError();
						return;
					}
					this.mtSettingsSummaryControl.SyncSuccess();
				};
				this.mtSettingsSummaryControl.Visible = false;
				this.resourcePages.Add(this.mtSettingsSummaryControl);
				this.panelSettingsContent.Controls.Add(this.mtSettingsSummaryControl);
				this.mtSettingsSummaryControl.Dock = DockStyle.Fill;
			}
			// For these categories the page controls are inherited fields. Here they only receive
			// the project's source and target languages, the matching resource set and the project
			// ID.
			if (categoryId == "SegRules")
			{
				this.projectSegmentationSettingControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.SegmentationRuleResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "QASettings")
			{
				this.projectQAConfigControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.QAConfigResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "TMSettings")
			{
				this.projectTMSettingsControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.TMSettingsResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "CorpusSettings")
			{
				this.projectCorpusSettingsControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.CorpusSettingsResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "VeldeVik")
			{
				this.projectVeldeViklationSettingControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.VeldeViklationRuleResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "NonTrans")
			{
				this.projectNonTranslatableSettingControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.NonTranslatableRuleResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "PathRules")
			{
				this.projectExportPathSettingControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.ExportPathRuleResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "LQA")
			{
				this.projectLQASettingControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.LQAModelResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
			if (categoryId == "FontSubstitution")
			{
				this.projectFontSubstitutionSettingsControl.SetProjectBehavior(this.Document.ProjectInfo.CoreInfo.SourceLanguage, this.Document.ProjectInfo.CoreInfo.TargetLanguages, this.Document.FontSubstitutionResources, this.Document.ProjectInfo.CoreInfo.ID);
			}
            // The id is recorded even when no branch matched, so unknown ids are also skipped on
            // later calls.
            initializedCategories.Add(categoryId);
		}
		protected override ResourceCenterPageBase getControlForCategory(string categoryId)
		{
			// With no document, no pages are created or configured.
			if (this.document != null)
			{
				this.createResourcesPages(categoryId);
			}
			string category;
            category = categoryId;
			

			if (category != null)
			{
				if (category == "General")
				{
					// Each time it is shown, the General page is refreshed and the content-source
					// page is hidden, so the two never show at once.
					this.projectGeneralSettingControl.UpdateControls();
					if (this.contentSourceSettingsControl != null)
					{
						this.contentSourceSettingsControl.Visible = false;
					}	
					return this.projectGeneralSettingControl;
				}
				// If the content-source page was never built, this case falls through to the base
				// lookup.
				if (category == "ContentSourceConnection" && this.contentSourceSettingsControl != null)
				{
					this.contentSourceSettingsControl.UpdateControls();
					this.projectGeneralSettingControl.Visible = false;	
					return this.contentSourceSettingsControl;
				}
				if (category == "MTSettings")
				{
					ProjectInfoCore coreInfo = this.Document.ProjectInfo.CoreInfo;
					// This is applied on every request, so the page follows the current core info.
					// With plugins disabled it is disabled; otherwise it is enabled and locked
					// according to DisableLocalCopyMTChange.
					if (coreInfo.MTPluginsDisabled)
					{
						this.mtSettingsSummaryControl.Disable();
					}
					else
					{
						this.mtSettingsSummaryControl.Enable();
						this.mtSettingsSummaryControl.LockedByPM = coreInfo.DisableLocalCopyMTChange;
					}
					return this.mtSettingsSummaryControl;
				}
			}
			// Every other id, including the ones configured above, is resolved by the base class.
			return base.getControlForCategory(categoryId);
		}
		/// <summary>
		/// If the segmentation page is showing, switches the view to the General page. When there
		/// is an active page, the segmentation page is hidden and deactivated, then General becomes
		/// the active page, is shown and is activated. Getting General also refreshes it and hides
		/// the content-source page. Otherwise nothing changes.
		/// </summary>
		public void RefreshSegmentationResourceControl()
		{
			ResourceCenterPageBase controlForCategory = this.getControlForCategory("SegRules");
			if (controlForCategory.Visible)
			{
				ResourceCenterPageBase controlForCategory2 = this.getControlForCategory("General");
				controlForCategory2.Visible = true;
				if (base.activePage != null)
				{
					controlForCategory.Visible = false;
					controlForCategory.OnDeactivated();
				}
				base.activePage = controlForCategory2;
				base.activePage.Visible = true;
				controlForCategory2.OnActivated();
			}
		}
		public void RefreshMTSettingsControl()
		{
			// Does nothing until the MT page has been built by a visit to MTSettings.
			if (this.mtSettingsSummaryControl != null)
			{
				this.mtSettingsSummaryControl.RestorePMResourcesIfNeeded(false);
			}
		}
		public string GetHelpContextId()
		{
			// The map is rebuilt on every call. AllResources uses the general help page name.
			Dictionary<string, string> dictionary = new Dictionary<string, string>{
				{
					"VeldeVik",
					"Project-home-Settings-Auto-translation"
				},
				{
					"PathRules",
					"Project-home-Settings-Export-path"
				},
				{
					"FontSubstitution",
					"Project-home-Settings-Font-subst"
				},
				{
					"AllResources",
					"Project-home-Settings-General"
				},
				{
					"CorpusSettings",
					"Project-home-Settings-LiveDocs"
				},
				{
					"LQA",
					"Project-home-Settings-LQA-models"
				},
				{
					"NonTrans",
					"Project-home-Settings-Non-translatable"
				},
				{
					"QASettings",
					"Project-home-Settings-QA"
				},
				{
					"SegRules",
					"Project-home-Settings-Segmentation"
				},
				{
					"TMSettings",
					"Project-home-settings-TM-settings"
				},
				{
					"MTSettings",
					"Project-home-settings-MT-settings"
				}
			};
			string arg;
			// Ids without an entry, such as General or ContentSourceConnection, fall back to the
			// base name. For example, "LQA" gives "Project-home-Settings-LQA-models.html" and
			// "General" gives "Project-home-Settings.html".
			if (!dictionary.TryGetValue(this.catsSelector.SelectedCategoryId, out arg))
			{
				arg = "Project-home-Settings";
			}
			return arg + ".html";
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Only the inherited selector and this control's own appearance are set here. A maximum
		/// height of 58 keeps the selector's height fixed while its width can grow.
		/// </summary>
		private void InitializeComponent()
		{
			base.SuspendLayout();
			
			this.catsSelector.BackColor = System.Drawing.Color.Transparent;
			this.catsSelector.MaximumSize = new System.Drawing.Size(10000, 58);
			this.catsSelector.Size = new System.Drawing.Size(616, 58);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			base.Name = "ProjectSettingsControl";
			base.ResumeLayout(false);
		}
	}
}
