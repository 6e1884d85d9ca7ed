using System;
using System.Windows.Forms;
using RentaZo.Muse.GUI;
using RentaZo.Termbase.GUI;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.Controls.WPF.CategorySelector;
using RentaZo.Application;
using RentaZo.ReferenceDocuments.GUI;


namespace RentaZo.Project.TabDocuments
{
	/// <summary>
	/// Container for selectable category pages displayed in the project control. Handles initialization of those pages,
	/// provides them as properties.
	/// </summary>
	public class CategoryPageHandler
	{
		/// <summary>
		/// Pages are not built here; each one is created the first time its property is read.
		/// </summary>
		public CategoryPageHandler(ProjectControl _pc, Panel _mainCatPanel)
		{
			this.projectControl = _pc;
			pnlMainCategory = _mainCatPanel;
		}

		/// <summary>Returns the right inner page based on the user's selection.</summary>
		/// <param name="selectedCategory">The user's selection.</param>
		public ISelectableCategoryTabPage selectedCategoryTabPage(MainCatSelectorCategories selectedCategory)
		{
			// Each call may create the page and add it to the panel, so the first selection of a
			// category costs the page's construction.
			switch (selectedCategory)
			{
				case MainCatSelectorCategories.Muses:
					return this.MuseControl;
				case MainCatSelectorCategories.Overview:
					return this.ProjectOverviewControl;
				case MainCatSelectorCategories.People:
					return this.PeopleControl;
				case MainCatSelectorCategories.ReferenceDocuments:
					return this.ReferenceDocumentsControl;
				case MainCatSelectorCategories.Settings:
					return this.ProjectSettingsControl;
				case MainCatSelectorCategories.Terminology:
					return this.TBProjectSettingsControl;
				case MainCatSelectorCategories.Translation:
					return this.TMProjectSettingsControl;
				case MainCatSelectorCategories.Translations:
					return this.ProjectTranslationsControl;
				default:
					throw new ArgumentException("Invalid category selected.");
			}
		}

		/// <summary>Adds the given control to the panel of the category pages.</summary>
		/// <param name="categoryPage">The control.</param>
		private void addCategoryPageToCategoryPanel(Control categoryPage)
		{
			// The page is added hidden and filled; the caller decides when to show it.
			pnlMainCategory.Controls.Add(categoryPage);
			categoryPage.Visible = false;
			categoryPage.Dock = DockStyle.Fill;
		}

		#region -- Creating pages on demand --

		/// <summary>Returns the ProjectSettingsControl created.</summary>
		public ProjectSettingsControl ProjectSettingsControl
		{
			get
			{
				// The page is created once and reused until the handler goes away; SetDocuments
				// pushes later document changes.
				if (this.projectSettingsControl == null)
				{
					this.projectSettingsControl = new ProjectSettingsControl();
					addCategoryPageToCategoryPanel(this.projectSettingsControl);
					// The document is set before CurrentTargetLangChanged, which runs against the
					// document that was just assigned.
					this.projectSettingsControl.Document = this.projectControl.Document;
					this.projectSettingsControl.CurrentTargetLangChanged();
					this.projectSettingsControl.ServerURL = this.projectControl.ServerAddress;
					// The general settings sub-control may be absent, so it is updated only if it
					// exists.
					if(this.projectSettingsControl.projectGeneralSettingControl != null)
						this.projectSettingsControl.projectGeneralSettingControl.UpdateControls();
				}

				return this.projectSettingsControl;
			}
		}

		/// <summary>Returns the ProjectOverviewControl created.</summary>
		public ProjectOverviewControl ProjectOverviewControl
		{
			get
			{
				if (this.projectOverviewControl == null)
				{
					this.projectOverviewControl = new ProjectOverviewControl();
					addCategoryPageToCategoryPanel(this.projectOverviewControl);
					this.projectOverviewControl.ProjectDocument = this.projectControl.Document;
				}

				return this.projectOverviewControl;
			}
		}

		/// <summary>Returns the LocalProjectDocumentsControl created.</summary>
		public LocalProjectDocumentsControl ProjectTranslationsControl
		{
			get
			{
				if (this.projectTranslationsControl == null)
				{
					this.projectTranslationsControl = new LocalProjectDocumentsControl();
					addCategoryPageToCategoryPanel(this.projectTranslationsControl);
				}

				return this.projectTranslationsControl;
			}
		}

		/// <summary>Returns the ProjectPeopleControl created.</summary>
		public ProjectPeopleControl PeopleControl
		{
			get
			{
				if (this.peopleControl == null)
				{
					this.peopleControl = new ProjectPeopleControl();
					addCategoryPageToCategoryPanel(this.peopleControl);
					this.peopleControl.Document = this.projectControl.Document;
				}

				return this.peopleControl;
			}
		}

		/// <summary>Returns the ReferenceDocumentResourceControl created.</summary>
		public ReferenceDocumentResourceControl ReferenceDocumentsControl
		{
			get
			{
				if (this.referenceDocumentsControl == null)
				{
					// The ServerProjectGuid is set before the control joins the panel, while the
					// project infos are set after it joins.
					this.referenceDocumentsControl = new ReferenceDocumentResourceControl(false);
					this.referenceDocumentsControl.ServerProjectGuid = this.projectControl.Document.ServerProjectGuid;
					this.referenceDocumentsControl.ShownFrom = "LocalProject";
					addCategoryPageToCategoryPanel(this.referenceDocumentsControl);
					this.referenceDocumentsControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
				}

				return this.referenceDocumentsControl;
			}
		}

		/// <summary>Returns the TMResourceControl created.</summary>
		public TMResourceControl TMProjectSettingsControl
		{
			get
			{
				if (this.tmProjectSettingsControl == null)
				{
					this.tmProjectSettingsControl = new TMResourceControl(false);
					this.tmProjectSettingsControl.ServerProjectGuid = this.projectControl.Document.ServerProjectGuid;
					// The display mode is set before the control is added, whereas the termbase
					// page sets it last.
					this.tmProjectSettingsControl.DisplayMode = TMResourceControl.DisplayModes.MultiAssignmentUpdateView;
					addCategoryPageToCategoryPanel(this.tmProjectSettingsControl);
					this.tmProjectSettingsControl.ShowTMDirectEdit = ((IClientApplication)ClientApplication.Instance).ShowTMDirectEditDocument;
					this.tmProjectSettingsControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
				}

				return this.tmProjectSettingsControl;
			}
		}

		/// <summary>Returns the TBResourceControl created.</summary>
		public TBResourceControl TBProjectSettingsControl
		{
			get
			{
				if (this.tbProjectSettingsControl == null)
				{
					this.tbProjectSettingsControl = new TBResourceControl(false);
					this.tbProjectSettingsControl.ServerProjectGuid = this.projectControl.Document.ServerProjectGuid;
					addCategoryPageToCategoryPanel(this.tbProjectSettingsControl);
					this.tbProjectSettingsControl.ShowTBDirectEdit = ((IClientApplication)ClientApplication.Instance).ShowTBDirectEditDocument;
					this.tbProjectSettingsControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
					this.tbProjectSettingsControl.DisplayMode = TBResourceControl.DisplayModes.MultiAssignmentUpdateView;
				}

				return this.tbProjectSettingsControl;
			}
		}

		/// <summary>Returns the MuseResourceControl created.</summary>
		public MuseResourceControl MuseControl
		{
			get
			{
				if (this.museControl == null)
				{
					// The Muse control takes the project's Muse manager at construction;
					// OnMusesTabSelected puts it back if it has become null.
					this.museControl = new MuseResourceControl(false, this.projectControl.Document.MuseProjectManager);
					this.museControl.ServerProjectGuid = this.projectControl.Document.ServerProjectGuid;
					this.museControl.DisplayMode = MuseResourceControl.DisplayModes.MultiAssignmentUpdateView;
					addCategoryPageToCategoryPanel(this.museControl);
					this.museControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
				}

				return this.museControl;
			}
		}

		#endregion

		#region -- Event handlers and tab parameter sync --

		/// <summary>Calling this method when the ProjectControl is closed.</summary>
		public void OnClose()
		{
			// Only pages that were actually created are closed; reading the properties here would
			// build pages just to close them.
			if (this.projectSettingsControl != null)
				this.projectSettingsControl.OnClose();
			if (this.peopleControl != null)
				this.unInitPeopleControl();
		}

		/// <summary>
		/// The people page hosts WPF: a method of its own, so that OnClose compiles where WPF is not (Mono's JIT loads the
		/// classes a method calls into when it compiles it) and the page's class is loaded only when the page was made.
		/// </summary>
		private void unInitPeopleControl()
		{
			this.peopleControl.UnInit();
		}

		/// <summary>The settings page, if built, shows the project's MT settings again.</summary>
		public void RefreshMTSettingsControl()
		{
			if (this.projectSettingsControl != null)
				this.projectSettingsControl.RefreshMTSettingsControl();
		}

		/// <summary>On selected TM Tab.</summary>
		public void OnTMTabSelected()
		{
			// List refresh is suspended before the project infos, registry and server are
			// replaced, and OnActivated is called after they are all set.
			this.TMProjectSettingsControl.SuspendListRefresh();
			this.TMProjectSettingsControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
			this.TMProjectSettingsControl.ProjectsTMSettingsResourceReg = this.projectControl.Document.TMSettingsResources;
			this.TMProjectSettingsControl.ServerURL = ClientApplication.Instance.SelectedServerOnMainWindow;
			this.TMProjectSettingsControl.OnActivated();
		}

		/// <summary>On selected TB Tab.</summary>
		public void OnTBTabSelected()
		{
			this.TBProjectSettingsControl.SuspendListRefresh();
			this.TBProjectSettingsControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
			this.TBProjectSettingsControl.ServerURL = ClientApplication.Instance.SelectedServerOnMainWindow;
			this.TBProjectSettingsControl.OnActivated();
		}

		/// <summary>On selected ProjectSetting Tab.</summary>
		public void OnProjectSettingsTabSelected()
		{
			this.ProjectSettingsControl.CategorySelected();
		}

		/// <summary>On selected ReferenceDocuments Tab.</summary>
		public void OnReferenceDocumentsTabSelected()
		{
			// Unlike the TM and TB tabs, this one neither suspends refresh nor calls OnActivated.
			this.ReferenceDocumentsControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
			this.ReferenceDocumentsControl.ProjectsCorpusSettingsResourceReg = this.projectControl.Document.CorpusSettingsResources;
			this.ReferenceDocumentsControl.ServerURL = ClientApplication.Instance.SelectedServerOnMainWindow;
		}

		/// <summary>On selected Muses Tab.</summary>
		public void OnMusesTabSelected()
		{
			// The manager is restored only when it is null, so an existing one is kept.
			if (this.MuseControl.ResourceProjectManager == null)
				this.MuseControl.ResourceProjectManager = this.projectControl.Document.MuseProjectManager;
			this.MuseControl.SuspendListRefresh();
			this.MuseControl.ActiveProjectInfos = this.projectControl.Document.GetProjectInfoBlock();
			this.MuseControl.ServerURL = ClientApplication.Instance.SelectedServerOnMainWindow;
			this.MuseControl.OnActivated();
		}
		#endregion

		#region -- Specific methods --

		/// <summary>Updates reference document, TM, TB and Muse resource controls with the latest resources assigned to the local project.</summary>
		/// <param name="pi">Latest ProjectSettingInfos.</param>
		public void SetProjectInfos(RentaZo.Controls.ProjectSettingInfos pi)
		{
			// Reading each property creates any page not yet built, so this call builds all four
			// resource pages.
			this.ReferenceDocumentsControl.ActiveProjectInfos = pi;
			this.TMProjectSettingsControl.ActiveProjectInfos = pi;
			this.TBProjectSettingsControl.ActiveProjectInfos = pi;
			this.MuseControl.ActiveProjectInfos = pi;
		}

		/// <summary>Updates ProjectOverviewControl, ProjectSettingsControl and ProjectPeopleControl with the latest document.</summary>
		public void SetDocuments()
		{
			// This creates the settings, overview and people pages if they do not exist yet.
			this.ProjectSettingsControl.Document = this.projectControl.Document;
			this.ProjectOverviewControl.ProjectDocument = this.projectControl.Document;
			this.PeopleControl.Document = this.projectControl.Document;
		}

		#endregion

		#region -- Privates --

		/// <summary>Panel of the Muse ResourceControl.</summary>
		private MuseResourceControl museControl;

		/// <summary>Panel of the ProjectSettings TabPage.</summary>
		private ProjectSettingsControl projectSettingsControl;

		/// <summary>Panel of the People TabPage.</summary>
		private ProjectPeopleControl peopleControl;

		/// <summary>Panel of the TranslationMemory ResourceControl.</summary>
		private RentaZo.TranslationMemory.GUI.TMResourceControl tmProjectSettingsControl;

		/// <summary>Panel of the Termbase ResourceControl.</summary>
		private TBResourceControl tbProjectSettingsControl;

		/// <summary>Project (local) overview.</summary>
		private ProjectOverviewControl projectOverviewControl;

		/// <summary>
		/// Project (local) translations.
		/// </summary>
		private LocalProjectDocumentsControl projectTranslationsControl;

		/// <summary>
		/// Project (local) reference documents.
		/// </summary>
		private RentaZo.ReferenceDocuments.GUI.ReferenceDocumentResourceControl referenceDocumentsControl;

		/// <summary>The document that corresponds to this tab document.</summary>
		private ProjectControl projectControl;

		/// <summary>PC window's main panel.</summary>
		private Panel pnlMainCategory;

		#endregion
	}
}
