/*
 * Drives a multi-page wizard that fills in a ProjectDocument for a new project, either a regular
 * one or one imported through a package controller. One of the Initialize overloads must run
 * before the form is shown. It sets npType, builds the pages array, docks every page hidden into
 * pnlPage and stamps creation data on the document. OnLoad then shows page 0, and from there
 * btnNext_Click and btnBack_Click move pageNum, skipping pages the chosen setup does not use,
 * while displayPage and setButtonStates refresh the visible page, header text and buttons. Global
 * settings are inherited once through tryInitializeProject; OnClosing validates before an OK
 * close, and cancel() clears the document's name and folder when that inheritance never happened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Wizard;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Termbase.Common;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using RentaZo.Project.LogicAndData.SDLPackage;
using RentaZo.Project.LogicAndData.TIPPPackage;
using RentaZo.Project.LogicAndData.WorldserverPackage;
using RentaZo.Project.ProjectOperations;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Controls.CommonControls;

using Bridarix.Utils;
using Product = RentaZo.Activator.Common.Product;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	partial class NewProjectForm : Form
	{
		// since we can't check whether it's null or not, we ask for it in lazy-loaded way
		private readonly Lazy<IDocumentConverterControlFactory> controlFactory;

		/// <summary>
		/// Set only after projectDoc.InheritGlobalSettings succeeds; it keeps that step from
		/// running twice and decides whether cancel() clears the document's name and folder.
		/// </summary>
		bool projectInitialized;
		/// <summary>
		/// Set by the Create project online button; the dialog then closes as cancelled, so the
		/// caller reads this flag to tell that case from a plain cancel.
		/// </summary>
		public bool CreateOnlineProjectInstead { get; private set; }
		// show user if we have any problem with inherited settings (e.g. insufficient authorization)
		public GlobalMTSettingsInheritanceResult GlobalSettingsInheritancenResult { get; private set; }
		#region Initalization

		/// <summary>
		/// The document the wizard edits; each Initialize overload takes it from its argument or
		/// its controller, and the pages write into it.
		/// </summary>
		ProjectDocument projectDoc;
		/// <summary>
		/// At most one of these controllers is set, by the matching Initialize overload; the
		/// regular overload sets none. Handlers such as btnHelp_Click and btnNext_Click test them
		/// for null to tell the wizard kinds apart.
		/// </summary>
		LocalTransitPackageImportController transitCtrlr = null;
		LocalSDLPackageImportController sdlCtrlr = null;
		TIPPPackageImportController tippCtrlr = null;
		WorldserverPackageLocalImportController worldServerCtrlr = null;
		RentaZo.Project.LogicAndData.LanguageTerminal.LTLocalImportController ltCtrlr = null;
		/// <summary>
		/// Filled only by the TransitProject overload, which looks the filter up by name and gives
		/// it its default configuration.
		/// </summary>
		IDocumentConverter transitDocConverter = null;
		/// <summary>
		/// Index into pages. For a regular project it means 0 general info, 1 content source, 2
		/// documents, 3 translation memories, 4 term bases; the import kinds use shorter arrays.
		/// </summary>
		int pageNum;
		/// <summary>
		/// Built by the Initialize overload that runs; the order of the array fixes the page
		/// indexes that displayPage and setButtonStates compare against.
		/// </summary>
		Control[] pages;
		NpGeneralInfoControl pGeneralInfo;
		NpContentSourceControl pContentSource;
		NpDocumentsControl pDocuments;
		NpTMControl pTranslationMemories;
		NpTBControl pTermBases;
		UserControl pTransitControl;
		NpSDLPackageImportControl pSDLPackageImportControl;
		NpWorldserverPackageImportControl pWorldServerPackageImportControl;
		TMResourceControl pTransitTMControl;
		NpTransitResourcesControl pTransitResourcesControl;
		NpTIPPPackageImportControl pTIPPPackageImportControl;
		NpTIPPPackageReferenceControl pTIPPPackageReferenceControl;

		/// <summary>
		/// Set when files are passed to Initialize, so Next and Back jump over the documents page
		/// of a regular project.
		/// </summary>
		bool skipDocumentsPage;
		NewProjectType npType = NewProjectType.RegularProject;
		/// <summary>
		/// Selects which branch of displayPage, setButtonStates and buttonFinish_Click applies;
		/// each value matches one Initialize overload.
		/// </summary>
		private enum NewProjectType
		{
			RegularProject,
			TransitProject,
			SDLProject,
			TIPPProject,
			WorldServerProject,
			LTProject
		}

		/// <summary>
		/// Sets up the five-page regular wizard on projectDoc, which must not be null. Returns
		/// false only when files were given and the language detection job did not finish
		/// successfully; the caller should then not show the form. Before the document is stored,
		/// its languages may be prefilled from the detected language, the keyboard input language
		/// and the stored preferred languages.
		/// </summary>
		public bool Initialize(ProjectDocument projectDoc, string[] filesToImport = null)
		{
			if (projectDoc == null)
				throw new ArgumentNullException();

			this.npType = NewProjectType.RegularProject;
			this.pGeneralInfo = new NpGeneralInfoControl(projectDoc);
			this.pGeneralInfo.OptionsChanged += page_OptionsChanged;

			this.pContentSource = new NpContentSourceControl();
			this.pContentSource.OptionsChanged += page_OptionsChanged;

			this.pDocuments = new NpDocumentsControl();
			this.pDocuments.OptionsChanged += page_OptionsChanged;

			this.pTranslationMemories = new NpTMControl();
			this.pTranslationMemories.OptionsChanged += page_OptionsChanged;

			// The term base page does not subscribe to OptionsChanged, so its changes do not
			// refresh the buttons.
			this.pTermBases = new NpTBControl();

			this.pages = new Control[] {
				this.pGeneralInfo, this.pContentSource, this.pDocuments, this.pTranslationMemories, this.pTermBases
			};
			// Every page lives in pnlPage at once, filling it, and starts hidden; displayPage
			// makes exactly one visible.
			foreach (Control page in this.pages)
			{
				this.pnlPage.Controls.Add(page);
				page.Dock = DockStyle.Fill;
				page.Visible = false;
			}

			// Stays hidden for regular projects; the import overloads decide it through
			// setCreateLocalVisibility.
			btnCreateOnline.Visible = false;

			// non-UI properties
			projectDoc.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
			projectDoc.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;
			projectDoc.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = true;
			projectDoc.ProjectInfo.CoreInfo.StrictSubLangMatching = false;

			// if any file is dropped on Project Glass, try to guess source language and detect name
			if (filesToImport != null && filesToImport.Length > 0)
			{
				// The job runs behind a progress form; any outcome other than finished
				// successfully ends Initialize with false before the remaining setup.
				LanguageDetectionJob languageDetectionJob = new LanguageDetectionJob(filesToImport);
				ClientJobExecuter.ExecuteWithProgressForm(languageDetectionJob, Owner, false, false);
				if (!languageDetectionJob.JobInfo.IsFinishedsuccessfully)
					return false;
				string mostProbableLanguageCode = languageDetectionJob.MostProbableLanguageCode;
				// A null guess leaves the source language as it was.
				if (mostProbableLanguageCode != null)
					projectDoc.ProjectInfo.CoreInfo.SourceLangCode = mostProbableLanguageCode;
				// The keyboard's input language becomes the single target when it differs from the
				// detected code. Example: detected fra with an eng keyboard gives source fra and
				// targets [eng]; with a fra keyboard the targets stay untouched. A null guess
				// always differs, so the keyboard language is then set as target.
				if (InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName !=
					mostProbableLanguageCode)
					projectDoc.ProjectInfo.CoreInfo.TargetLangCodes = new List<string>
					{
						InputLanguage.CurrentInputLanguage.Culture.
							ThreeLetterISOLanguageName
					};
				// Dropped files make the documents page redundant and hide the content source
				// option, so Next goes from general info straight to translation memories.
				this.skipDocumentsPage = true;
				this.pGeneralInfo.IsConnectToContentSourceShown = false;
				// Example: a dropped file named report.docx gives the date as yyyy.MM.dd, a hyphen
				// and report. While a folder of that name exists under the projects path, the name
				// is replaced by report(1), report(2) and so on, without the date prefix, until a
				// free folder name is found.
				string name = DateTime.Now.ToString("yyyy.MM.dd") + "-" + IOHelper.GetValidFileName(Path.GetFileNameWithoutExtension(filesToImport.First()));
				projectDoc.Name = name;
				int i = 1;
				while (Directory.Exists(Path.Combine(UserApplicationData.Instance.ProjectsPath, projectDoc.Name)))
				{
					projectDoc.Name = IOHelper.GetValidFileName(Path.GetFileNameWithoutExtension(filesToImport.First())) + $"({i})";
					i++;
				}
			}

			var editionOfRentaZo = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZo));
			// True for every edition type at or below Enterprise in the enum's order.
			var isLiteEdition = editionOfRentaZo.EditionType <= RentaZo.Activator.Common.Edition.EditionTypes.Enterprise;

			if (isLiteEdition)
			{
				string langStored1 = string.Empty;
				string langStored2 = string.Empty;
				PreferredLanguagesSettings.Instance.GetDefaultLanguages(out langStored1, out langStored2);

				// Stored defaults only fill gaps: a source already set by detection wins over
				// langStored1.
				if (String.IsNullOrEmpty(projectDoc.ProjectInfo.CoreInfo.SourceLangCode) && !String.IsNullOrEmpty(langStored1))
				{
					projectDoc.ProjectInfo.CoreInfo.SourceLangCode = langStored1;
				}

				// Example: source eng, stored target eng and keyboard deu gives target deu. If the
				// stored target still equals the source after that swap, no target is set.
				if (!projectDoc.ProjectInfo.CoreInfo.TargetLangCodes.Any() && !String.IsNullOrEmpty(langStored2))
				{
					string currentLang = InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName;
					if (projectDoc.ProjectInfo.CoreInfo.SourceLangCode == langStored2 && currentLang != langStored2)
						langStored2 = currentLang;
					if (projectDoc.ProjectInfo.CoreInfo.SourceLangCode != langStored2)
						projectDoc.ProjectInfo.CoreInfo.TargetLangCodes = new List<string> { langStored2 };
				}
			}

			// The field is assigned only after the language defaults are applied, and both pages
			// that need the document receive the same instance.
			this.projectDoc = projectDoc;
			pGeneralInfo.ProjectDocument = projectDoc;
			this.pDocuments.ProjectDocument = projectDoc;

			// For this activation result the title is replaced, Finish is disabled and the
			// documents page runs in demo mode.
			if (ActivationHandler.GetAuthCode(27) == 202)
			{
				this.Text = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.NewProjectForm.Text");
				this.buttonFinish.Enabled = false;
				this.pDocuments.DemoMode = true;
			}

			return true;
		}

		/// <summary>
		/// Sets up the four-page TransitProject wizard from the controller's document; throws if
		/// the controller or its document is null, and ApplicationException if the named filter
		/// cannot be found.
		/// </summary>
		public void Initialize(LocalTransitPackageImportController ctrlr)
		{
			if (ctrlr == null || ctrlr.ProjectDocument == null)
				throw new ArgumentNullException();

			this.transitCtrlr = ctrlr;
			projectDoc = ctrlr.ProjectDocument;
			this.npType = NewProjectType.TransitProject;
			// Makes the form 50 pixels wider for these pages; OnLoad later locks this size.
			this.Width += 50;

			this.transitDocConverter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.StarTransit.TransitConverter", null);
			if (this.transitDocConverter == null)
				throw new ApplicationException("Cannot find Star Transit filter.");

			// Must run before the configuration control is built below, since that control is
			// created for this Configuration object.
			this.transitDocConverter.Configuration = this.transitDocConverter.GetDefaultConfiguration();

			this.Text = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.DialogTitle");

			this.pGeneralInfo = new NpGeneralInfoControl(projectDoc);
			this.pGeneralInfo.OptionsChanged += page_OptionsChanged;
			// Reading controlFactory.Value creates the factory on first use.
			this.pTransitControl = controlFactory.Value.GetStarTransitUserControlForConfiguration(this.transitDocConverter.Configuration);
			this.pTransitTMControl = new TMResourceControl();
			this.pTransitResourcesControl = new NpTransitResourcesControl();

			this.pages = new Control[]
			{
				this.pGeneralInfo,
				this.pTransitControl,
				this.pTransitTMControl,
				this.pTransitResourcesControl
			};
			foreach (Control page in this.pages)
			{
				this.pnlPage.Controls.Add(page);
				page.Dock = DockStyle.Fill;
				page.Visible = false;
			}
			transitCtrlr = ctrlr;
			// Back is hidden and disabled; this wizard only moves forward.
			btnBack.Visible = btnBack.Enabled = false;

			// non-UI properties
			projectDoc = this.transitCtrlr.ProjectDocument;
			projectDoc.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
			projectDoc.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;

			this.pGeneralInfo.ProjectDocument = projectDoc;
			this.pGeneralInfo.FixSelectedLanguages();
			this.pGeneralInfo.HideConnectToContentSource();
			this.pGeneralInfo.InitializeTransitImport();

			this.pTransitTMControl.FilterVisible = false;
			// The TM page lists the main project TMs with its filter hidden; btnNext_Click gives
			// it the document's project info block once the project is initialized.
			this.pTransitTMControl.DisplayMode = HeavyResourceControl.DisplayModes.MainProjectTMs;

			// Shows Create project online only for editions above Enterprise.
			setCreateLocalVisibility();
		}

		/// <summary>
		/// The import of a marketplace project into a new local project (written from its caller,
		/// LTLocalImportController.BeginWizard): one page with the project's name, languages and
		/// folder as the marketplace gives them; Finish runs the controller's import.
		/// </summary>
		public void Initialize(RentaZo.Project.LogicAndData.LanguageTerminal.LTLocalImportController ctrlr)
		{
			if (ctrlr == null || ctrlr.ProjectDocument == null)
				throw new ArgumentNullException();

			this.ltCtrlr = ctrlr;
			this.projectDoc = ctrlr.ProjectDocument;
			this.npType = NewProjectType.LTProject;

			this.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.Wizard.Title");
			this.pGeneralInfo = new NpGeneralInfoControl(projectDoc);
			this.pGeneralInfo.OptionsChanged += page_OptionsChanged;
			this.pages = new Control[] { this.pGeneralInfo };
			this.pnlPage.Controls.Add(this.pGeneralInfo);
			this.pGeneralInfo.Dock = DockStyle.Fill;
			this.pGeneralInfo.Visible = false;

			// With a single page Next has nowhere to go, so Next is hidden and Back hidden and
			// disabled; Finish is the only way forward.
			this.btnBack.Visible = this.btnBack.Enabled = false;
			this.btnNext.Visible = false;
			this.pGeneralInfo.ProjectDocument = projectDoc;
			this.pGeneralInfo.FixSelectedLanguages();
			this.pGeneralInfo.HideConnectToContentSource();

			setCreateLocalVisibility();
		}

		/// <summary>
		/// Sets up the two-page SDLProject wizard: general info, then the package page that the
		/// controller initializes. Throws if the controller or its document is null.
		/// </summary>
		public void Initialize(LocalSDLPackageImportController ctrlr)
		{
			if (ctrlr == null || ctrlr.ProjectDocument == null)
				throw new ArgumentNullException();

			this.sdlCtrlr = ctrlr;
			this.projectDoc = ctrlr.ProjectDocument;
			this.npType = NewProjectType.SDLProject;

			this.Text = RentaZoResourceManager.Instance.GetString("SdlxliffPackageImportWizard.DialogTitle");
			this.pGeneralInfo = new NpGeneralInfoControl(projectDoc);
			this.pGeneralInfo.OptionsChanged += page_OptionsChanged;

			this.pSDLPackageImportControl = new NpSDLPackageImportControl();
			this.pSDLPackageImportControl.Initialize(ctrlr);

			this.pages = new Control[] {
				this.pGeneralInfo,
				this.pSDLPackageImportControl
			};
			foreach (Control page in this.pages)
			{
				this.pnlPage.Controls.Add(page);
				page.Dock = DockStyle.Fill;
				page.Visible = false;
			}

			this.btnBack.Visible = this.btnBack.Enabled = false;
			// non-UI properties
			projectDoc.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
			projectDoc.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;
			projectDoc.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = true;
			projectDoc.ProjectInfo.CoreInfo.StrictSubLangMatching = false;

			pGeneralInfo.ProjectDocument = projectDoc;
			// The general info page is limited to the target languages the controller reports for
			// the package.
			pGeneralInfo.InitializePackageImport(sdlCtrlr.TargetLangCodes);

			setCreateLocalVisibility();
		}

		/// <summary>
		/// Two-page WorldServerProject wizard whose document comes from the controller's
		/// ProjectBuilder; throws if the controller or its builder is null.
		/// </summary>
		public void Initialize(WorldserverPackageLocalImportController ctrlr)
		{
			if (ctrlr == null || ctrlr.ProjectBuilder == null)
				throw new ArgumentNullException();

			this.worldServerCtrlr = ctrlr;
			this.projectDoc = ctrlr.ProjectBuilder.ProjectDocument;
			this.npType = NewProjectType.WorldServerProject;

			this.Text = RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportWizard.Caption");
			this.pGeneralInfo = new NpGeneralInfoControl(this.projectDoc);
			this.pGeneralInfo.OptionsChanged += this.page_OptionsChanged;

			this.pWorldServerPackageImportControl = new NpWorldserverPackageImportControl();
			this.pWorldServerPackageImportControl.Initialize(ctrlr);
			// Next on the package page depends on the TM import choice, so each change
			// re-evaluates the buttons.
			this.pWorldServerPackageImportControl.ImportTMChanged += (s, arg) => { setButtonStates(); };
			this.pages = new Control[] {
				this.pGeneralInfo,
				this.pWorldServerPackageImportControl
			};
			foreach (Control page in this.pages)
			{
				this.pnlPage.Controls.Add(page);
				page.Dock = DockStyle.Fill;
				page.Visible = false;
			}

			this.btnBack.Visible = this.btnBack.Enabled = false;
			// non-UI properties
			this.projectDoc.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
			this.projectDoc.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;
			this.projectDoc.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = true;
			this.projectDoc.ProjectInfo.CoreInfo.StrictSubLangMatching = false;

			this.pGeneralInfo.ProjectDocument = this.projectDoc;
			// The package supplies one target language code, passed as a one-element array.
			this.pGeneralInfo.InitializePackageImport(new[] { this.worldServerCtrlr.PackageInfo.TargetLangCode });

			var editionOfRentaZo = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZo));
			// Here Enterprise itself counts, while setCreateLocalVisibility requires an edition
			// strictly above Enterprise.
			var isEnterpriseOrHigher = editionOfRentaZo != null && (editionOfRentaZo.EditionType >= RentaZo.Activator.Common.Edition.EditionTypes.Enterprise);

			//Only allow a single target language for Standard and Translator editions
			if (projectDoc.TargetLangCodes.Count() == 1)
			{
				// With exactly one target in the document it is selected and locked; otherwise
				// editions from Enterprise up are locked too, and only lower editions may change
				// it.
				pGeneralInfo.SelectedTargetLanguage = projectDoc.TargetLangCodes.First();
				pGeneralInfo.IsTargetLanguageChangeable = false;
			}
			else if (isEnterpriseOrHigher)
			{
				pGeneralInfo.IsTargetLanguageChangeable = false;
			}
			else
			{
				pGeneralInfo.IsTargetLanguageChangeable = true;
			}

			this.setCreateLocalVisibility();
		}

		/// <summary>
		/// TIPPProject wizard with two pages, or three when the controller imports reference files;
		/// Create online stays hidden for this kind regardless of edition.
		/// </summary>
		public void Initialize(TIPPPackageImportController ctrlr)
		{
			if (ctrlr == null || ctrlr.ProjectDocument == null)
				throw new ArgumentNullException();

			this.tippCtrlr = ctrlr;
			this.projectDoc = ctrlr.ProjectDocument;
			this.npType = NewProjectType.TIPPProject;

			this.Text = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.DialogTitle");
			this.pGeneralInfo = new NpGeneralInfoControl(projectDoc);
			this.pGeneralInfo.OptionsChanged += page_OptionsChanged;

			this.pTIPPPackageImportControl = new NpTIPPPackageImportControl();
			this.pTIPPPackageImportControl.Initialize(ctrlr);

			if (ctrlr.ImportReference)
			{
				this.pTIPPPackageReferenceControl = new NpTIPPPackageReferenceControl();
				// The reference page receives the document too, and page_OptionsChanged later
				// keeps its path in step with the project directory.
				this.pTIPPPackageReferenceControl.Initialize(ctrlr, projectDoc);
				this.pages = new Control[] {
					this.pGeneralInfo,
					this.pTIPPPackageImportControl,
					this.pTIPPPackageReferenceControl
				};
			}
			else
			{
				this.pages = new Control[] {
					this.pGeneralInfo,
					this.pTIPPPackageImportControl
				};
			}

			foreach (Control page in this.pages)
			{
				this.pnlPage.Controls.Add(page);
				page.Dock = DockStyle.Fill;
				page.Visible = false;
			}

			this.btnBack.Visible = this.btnBack.Enabled = false;
			// non-UI properties
			projectDoc.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
			projectDoc.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;
			projectDoc.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = true;
			projectDoc.ProjectInfo.CoreInfo.StrictSubLangMatching = false;

			this.pGeneralInfo.ProjectDocument = projectDoc;
			this.pGeneralInfo.IsConnectToContentSourceShown = false;

			// Example: targets [deu, null] or an empty list leave the target free to choose;
			// targets [deu, fra] restrict the choice to those codes and preselect the document's
			// own first target.
			if (this.tippCtrlr.TargetLangCodes.Count == 0 || this.tippCtrlr.TargetLangCodes.Any(langCode => langCode == null))
				this.pGeneralInfo.IsTargetLanguageSelectable = true;
			else
			{
				this.pGeneralInfo.SetSelectableLanguages(this.tippCtrlr.TargetLangCodes);
				this.pGeneralInfo.IsTargetLanguageSelectable = false;
				this.pGeneralInfo.SelectedTargetLanguage = this.projectDoc.TargetLangCodes[0];
			}

			this.btnCreateOnline.Visible = false;
		}
		#endregion
		#region Overrides
		/// <summary>
		/// Assumes an Initialize overload has run; pages and pGeneralInfo come only from there.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// display the 1st page
			this.pageNum = 0;
			this.displayPage();

			// Locking both limits to the current size keeps the dialog from being resized,
			// including any extra width an overload added.
			this.MaximumSize = this.Size;
			this.MinimumSize = this.Size;
			pGeneralInfo.Focus();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// Checked only after the form is visible, so the warning appears over the dialog,
			// which then closes as cancelled before any page is used.
			if (this.transitCtrlr != null && this.transitCtrlr.PackageIsTransit27Compatibility)
			{
				MessageBox.Show(
					this,
					RentaZoResourceManager.Instance.GetString("Transit.PXFImport.ImportWizard.Transit27CompatibilityError"),
					AppDefines.AppName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}
		#endregion

		#region Page display and validation
		/// <summary>
		/// The header text is chosen by page index and npType; combinations with no case keep
		/// whatever header the previous page set.
		/// </summary>
		void displayPage()
		{
			for (int i = 0; i < this.pages.Length; i++)
			{
				this.pages[i].Visible = false;
			}

			// pageNum must already be a valid index; the navigation handlers are responsible for
			// that.
			this.pages[pageNum].Visible = true;
			setButtonStates();

			if (pageNum == 0)
			{
				this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("PageTitles.PI");
				this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("WizardHeader.PI1");
				this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("WizardHeader.PI2");
			}

			if (pageNum == 1)
			{
				switch (this.npType)
				{
					case NewProjectType.RegularProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("PageTitles.CS");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("WizardHeader.CS1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("WizardHeader.CS2");
						break;
					case NewProjectType.TransitProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.P2.Title");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.P2.L1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.P2.L2");
						break;
					case NewProjectType.SDLProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("SdlPackageImportWizard.Title");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("SdlPackageLocalImportWizard.P2.L1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("SdlPackageLocalImportWizard.P2.L2");
						break;
					case NewProjectType.TIPPProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.Title");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.P2.L1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.P2.L2");
						break;
					case NewProjectType.WorldServerProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportWizard.Page2.Title");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportWizard.Page2.L1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Project.WorldServerPackage.ImportWizard.Page2.L2");
						break;
				}
			}

			if (pageNum == 2)
			{
				switch (this.npType)
				{
					case NewProjectType.RegularProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("PageTitles.TR2");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("WizardHeader.TR1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("WizardHeader.TR2");
						break;
					case NewProjectType.TransitProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("PageTitles.TM");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("WizardHeader.TM1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("WizardHeader.TM2");
						break;
					case NewProjectType.SDLProject:
						this.wizardHeader.PageTitle = "Import SDL";
						this.wizardHeader.PageMessage1 = "";
						this.wizardHeader.PageMessage2 = "";
						break;
					case NewProjectType.TIPPProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.Title");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.P3.L1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("TIPPPackageImportWizard.P3.L2");
						break;
				}
			}

			if (pageNum == 3)
			{
				switch (this.npType)
				{
					case NewProjectType.TransitProject:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.P4.Title");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.P4.L1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("TransitPXFImportWizard.P4.L2");
						break;
					// For a regular project index 3 is the translation memories page, so it shares
					// the TM header with the TransitProject TM page at index 2.
					default:
						this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("PageTitles.TM");
						this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("WizardHeader.TM1");
						this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("WizardHeader.TM2");
						break;
				}
			}

			// Only the regular wizard has a fifth page, the term bases.
			if (pageNum == 4)
			{
				this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("PageTitles.TB");
				this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("WizardHeader.TB1");
				this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("WizardHeader.TB2");
			}

			this.wizardHeader.Update();
			this.pages[pageNum].Focus();
		}

		/// <summary>
		/// Back and Next start from the generic rule, then each npType overrides Finish and often
		/// Next.
		/// </summary>
		void setButtonStates()
		{
			btnBack.Enabled = (pageNum > 0);
			btnNext.Enabled = (pageNum < this.pages.Length - 1 && currentPageIsOK());

			switch (this.npType)
			{
				case NewProjectType.RegularProject:
					// && binds tighter than ||, so Finish is on after page 0 without a content
					// source or after page 1 with one. Otherwise Finish needs a valid general info
					// page plus, when a content source is used, valid content source languages and
					// configuration. Example: on page 0 with a valid name and no content source,
					// Finish is available at once and OnClosing validates that page.
					if (this.pageNum > 0 && this.pGeneralInfo.ConnectToContentSource == false
						|| this.pageNum > 1 && this.pGeneralInfo.ConnectToContentSource)
					{
						this.buttonFinish.Enabled = true;
					}
					else if (this.isGeneralInfoConfigOK(false) &&
						(this.pGeneralInfo.ConnectToContentSource == false
						|| this.pContentSource.LanguagesOK(false) && this.pContentSource.ConfigurationOK))
					{
						this.buttonFinish.Enabled = true;
					}
					else
					{
						this.buttonFinish.Enabled = false;
					}
					break;
				case NewProjectType.LTProject:
					// One page: the project as the marketplace gives it.
					this.buttonFinish.Enabled = this.isGeneralInfoConfigOK(false);
					this.btnNext.Enabled = false;
					break;
				case NewProjectType.SDLProject:
					// Two pages: Next only from a valid page 0, Finish only on page 1.
					this.buttonFinish.Enabled = this.pageNum == 1;
					this.btnNext.Enabled = this.pageNum == 0 ? this.isGeneralInfoConfigOK(false) : false;
					break;
				case NewProjectType.TransitProject:
					this.buttonFinish.Enabled = this.pageNum == 3;
					// Example: page 0 needs valid general info for Next; pages 1 and 2 always
					// allow Next; Finish only on page 3, the last.
					this.btnNext.Enabled = this.pageNum == 0 ? this.isGeneralInfoConfigOK(false) : this.pageNum < 3;
					break;
				case NewProjectType.TIPPProject:
					// Index of the last page: 2 with the reference page, 1 without.
					int maxPageNum = this.tippCtrlr.ImportReference ? 2 : 1;
					this.buttonFinish.Enabled = this.pageNum == maxPageNum;
					this.btnNext.Enabled = this.pageNum == 0 ? this.isGeneralInfoConfigOK(false) : this.pageNum < maxPageNum;
					break;
				case NewProjectType.WorldServerProject:
					this.buttonFinish.Enabled = this.pageNum == 1;
					// From page 1, Next is only on when the package contains a TM and the user
					// chose to import it.
					this.btnNext.Enabled = this.pageNum == 0 ? this.isGeneralInfoConfigOK(false) : (this.pageNum == 0 || (this.worldServerCtrlr.PackageInfo.ContainsTM && this.worldServerCtrlr.ImportTM));
					break;
			}
		}
		/// <summary>
		/// pGeneralInfo.ConfigurationOK can throw PathTooLongException; that is turned into false,
		/// with a warning box only when showWarning is true. Button refreshes pass false so typing
		/// never pops a box; the close check uses the default true.
		/// </summary>
		private bool isGeneralInfoConfigOK(bool showWarning = true)
		{
			try
			{
				return this.pGeneralInfo.ConfigurationOK;
			}
			catch (PathTooLongException)
			{
				if (showWarning)
				{
					var title = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.PathTooLong.Caption");
					var mesg = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.PathTooLong.Message");

					MessageBox.Show(this, mesg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			return false;
		}

		/// <summary>
		/// Inherits the global settings into the document and stores the result for the caller.
		/// projectInitialized becomes true only on success; a path that is too long shows a warning
		/// and returns false, and other exceptions propagate.
		/// </summary>
		bool tryInitializeProject()
		{
			try
			{
				GlobalSettingsInheritancenResult = projectDoc.InheritGlobalSettings();
				projectInitialized = true;
				return true;
			}
			catch (PathTooLongException)
			{
				var title = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.PathTooLong.Caption");
				var mesg = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.PathTooLong.Message");

				MessageBox.Show(this, mesg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return false;
		}

		#endregion

		#region Control events
		/// <summary>
		/// Moves forward, possibly over several pages. Regular project without content source: page
		/// 0 goes to 2, or to 3 when skipDocumentsPage is set. With a content source: 0 goes to 1,
		/// then 1 goes to 3, or to 4 when the connection has more than one target language. The
		/// TransitProject wizard steps by one. The project is initialized on the first exit from
		/// page 0, or from page 1 with a content source.
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e)
		{
			// A false result from onBeforeNextTab keeps the current page.
			if (!this.onBeforeNextTab(false))
				return;
			this.btnNext.Focus();

			if (pageNum == 0) // project info page
			{
				// The TransitProject wizard also enters here whatever the content source option
				// says.
				if (!pGeneralInfo.ConnectToContentSource || this.transitCtrlr != null)
				{
					// This early increment and the one further down together carry a regular
					// project from page 0 over content source and documents; it is undone below if
					// initialization fails.
					if (this.npType == NewProjectType.RegularProject && skipDocumentsPage)
						pageNum++;
					if (!this.projectInitialized)
					{
						if (!this.tryInitializeProject())
						{
							// Resets the early skip increment so the wizard stays on the first
							// page.
							pageNum = 0;
							return;
						}

						// Runs once, right after the first successful initialization.
						pGeneralInfo.FixInitialData();
						switch (this.npType)
						{
							case NewProjectType.RegularProject:
								this.pDocuments.UpdateDataGrid();
								break;
							case NewProjectType.TransitProject:
								this.pTransitTMControl.ActiveProjectInfos = this.transitCtrlr.ProjectDocument.GetProjectInfoBlock();
								break;
						}
					}

					// Runs on every exit from page 0, so the TM and term base pages always see the
					// current document.
					if (this.npType == NewProjectType.RegularProject)
					{
						this.pTranslationMemories.ProjectDocument = this.projectDoc;
						this.pTermBases.ProjectDocument = this.projectDoc;
					}
				}

				// Only a regular project without a content source gets here; this increment skips
				// the content source page.
				if (this.sdlCtrlr == null && this.transitCtrlr == null && this.tippCtrlr == null && this.worldServerCtrlr == null && !pGeneralInfo.ConnectToContentSource)
				{
					pageNum++;
				}
			}

			if (pageNum == 1)   // content source page
			{
				// On a regular project with a content source the documents page is skipped by the
				// increment below.
				if (pGeneralInfo.ConnectToContentSource)
				{
					if (!this.projectInitialized)
					{
						if (!this.tryInitializeProject())
						{
							return;
						}

						pGeneralInfo.FixInitialData();
						pContentSource.FixInitialData();

						this.pTranslationMemories.ProjectDocument = this.projectDoc;
						this.pTermBases.ProjectDocument = this.projectDoc;
					}


					pageNum++; // display translation memories page

				}
			}

			// Reached with pageNum 2 from the content source page, from the documents page, or
			// from the TransitProject TM page.
			if (pageNum == 2)   // translation memories page
			{
				if (this.npType == NewProjectType.TransitProject)
				{
					this.pTransitResourcesControl.Initialize(this.transitCtrlr);
				}
				else if (transitCtrlr == null && pGeneralInfo.ConnectToContentSource)
				{
					// Example: eng,fra,,deu splits into three codes, so the TM page is skipped and
					// Next lands on the term base page.
					var langTargets = pContentSource.ConnectionInfo.TargetLanguages.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					if (langTargets.Length > 1)
					{
						this.pageNum++;     // skip the translation memories page if there is more than one target language
					}
				}
			}

			// The final step every path takes; displayPage then shows the page now indexed.
			this.pageNum++;
			displayPage();
		}

		/// <summary>
		/// Mirrors the skips of btnNext_Click. Regular without content source: 3 goes to 2, but to
		/// 0 with skipDocumentsPage; 2 goes to 0. With a content source: 3 goes to 1, and 4 goes to
		/// 1 when there are several targets, else to 3.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			if (this.npType == NewProjectType.RegularProject && skipDocumentsPage && pageNum == 3)
				pageNum--;
			if (this.transitCtrlr == null && pGeneralInfo.ConnectToContentSource == false && pageNum == 2) // the page do not exist, the project info is filled out by a connection; skip page
			{
				pageNum--;
			}
			if (this.transitCtrlr == null && pGeneralInfo.ConnectToContentSource == true && pageNum == 3) // the page do not exist, the project info is filled out by a connection; skip page
			{
				pageNum--;
			}
			if (this.transitCtrlr == null && pGeneralInfo.ConnectToContentSource == true && pageNum == 4 && pContentSource.ConnectionInfo.TargetLanguages.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length > 1) // the page do not exist, more than one target language; skip page
			{
				pageNum -= 2;
			}

			pageNum--;
			displayPage();
		}

		/// <summary>
		/// Only clears the document when the project was never initialized; the button's
		/// DialogResult.Cancel then closes the form.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.cancel();
		}

		/// <summary>
		/// Runs for every close. A close with a reason other than None while on page 0 calls
		/// cancel() first. An OK close from page 0, or from page 1 with a content source, checks
		/// the general info with warnings and initializes the project if needed; any other
		/// non-cancel close asks onBeforeNextTab(true). Setting e.Cancel keeps the dialog open.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (this.projectDoc.Name != null || this.projectDoc.ProjectDirectory != null)
				if (e is FormClosingEventArgs && ((FormClosingEventArgs)e).CloseReason != CloseReason.None)
					if (this.pageNum == 0)
						this.cancel();

			if (pageNum == 0 && DialogResult == DialogResult.OK)
			{
				pGeneralInfo.TrimProjectName();
				if (!this.isGeneralInfoConfigOK())
				{
					e.Cancel = true;
				}
				else if (!this.projectInitialized)
				{
					if (!this.tryInitializeProject())
					{
						e.Cancel = true;
					}
				}
			}
			else if (pageNum == 1 && DialogResult == DialogResult.OK && this.transitCtrlr == null && pGeneralInfo.ConnectToContentSource)
			{
				pGeneralInfo.TrimProjectName();
				if (!this.isGeneralInfoConfigOK() || !this.pContentSource.ConfigurationOK)
				{
					e.Cancel = true;
				}
				else if (!this.projectInitialized)
				{
					if (!this.tryInitializeProject())
					{
						e.Cancel = true;
					}
				}
			}
			else if (this.DialogResult != DialogResult.Cancel)
			{
				if (!this.onBeforeNextTab(true))
					e.Cancel = true;
			}

			// A cancelled TransitProject wizard replaces the TM manager's project infos with an
			// empty collection.
			if (DialogResult == DialogResult.Cancel && this.transitCtrlr != null)
				ProjectTMManager.Instance.SetProjectInfos(new TMProjectInfoCollection());

			base.OnClosing(e);
		}

		/// <summary>
		/// Because the button carries DialogResult.OK, the form closes after this handler returns,
		/// and OnClosing can still cancel that close. Regular and TransitProject wizards import
		/// nothing here.
		/// </summary>
		private void buttonFinish_Click(object sender, EventArgs e)
		{
			// Each primary term base is registered as the target term base for its target
			// language.
			if (this.projectDoc.TBProjectInfos != null
				&& this.projectDoc.TBProjectInfos.Count > 0)
			{
				for (int i = 0; i < this.projectDoc.TBProjectInfos.Count; i++)
				{
					if (this.projectDoc.TBProjectInfos[i].IsPrimary)
						this.projectDoc.ProjectInfo.TargetTBStore.AddTargetTBForLang(this.projectDoc.TBProjectInfos[i].TargetLanguage, this.projectDoc.TBProjectInfos[i].Guid);
				}
			}

			// Reads the first target code, so at least one target language must be set by now;
			// source and first target become the stored preferred and default languages, which the
			// regular Initialize reads back next time.
			PreferredLanguagesSettings.Instance.UseLanguagesAndSave(new string[] { projectDoc.ProjectInfo.CoreInfo.SourceLangCode, projectDoc.ProjectInfo.CoreInfo.TargetLangCodes[0] });
			PreferredLanguagesSettings.Instance.SetDefaultLanguages(projectDoc.ProjectInfo.CoreInfo.SourceLangCode, projectDoc.ProjectInfo.CoreInfo.TargetLangCodes[0]);

			if (npType == NewProjectType.SDLProject)
			{
				this.sdlCtrlr.ImportContents(this);
			}
			else if (npType == NewProjectType.WorldServerProject)
			{
				this.worldServerCtrlr.ImportContents(this);
			}
			else if (npType == NewProjectType.TIPPProject)
			{
				this.tippCtrlr.ReferenceFilesPath = this.pTIPPPackageReferenceControl == null ? null : this.pTIPPPackageReferenceControl.ReferenceFilesPath;
				this.tippCtrlr.ImportContents(this);
			}
			else if (npType == NewProjectType.LTProject)
			{
				// The single-page LTProject wizard can reach Finish without any Next, so the
				// project is initialized here first and nothing is imported if that fails.
				if (!this.projectInitialized && !this.tryInitializeProject())
					return;
				this.ltCtrlr.ImportContents(this);
			}


		}

		/// <summary>
		/// The first non-null controller picks the help topic; regular and LTProject wizards get
		/// the general wizard topic.
		/// </summary>
		private void btnHelp_Click(object sender, EventArgs e)
		{
			if (transitCtrlr != null)
				RentaZo.Controls.HelpHelper.ShowHelp("Import-Transit-package.html");
			else if (sdlCtrlr != null)
				RentaZo.Controls.HelpHelper.ShowHelp("Import-SDL-Studio-package.html");
			else if (tippCtrlr != null)
				RentaZo.Controls.HelpHelper.ShowHelp("Import-TIPP-package.html");
			else if (worldServerCtrlr != null)
				RentaZo.Controls.HelpHelper.ShowHelp("Import-WorldServer-package.html");
			else
				RentaZo.Controls.HelpHelper.ShowHelp("New-rentaZo-project-wizard.html ");
		}

		/// <summary>
		/// KeyPreview is set on the form, so F1 reaches here even while a page control has focus.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
				this.btnHelp_Click(null, null);
		}
		#endregion

		#region Events raised from user controls
		/// <summary>
		/// Raised by the pages on any option change. A content source change copies the connection
		/// into the document, and a null connection clears the source connection and both language
		/// settings. Example: targets eng,fra make the document's targets [eng, fra] and eng the
		/// current target language.
		/// </summary>
		void page_OptionsChanged(object sender, EventArgs e)
		{
			if (sender == pContentSource)
			{
				if (pContentSource.ConnectionInfo == null)
				{
					this.projectDoc.ProjectInfo.SourceConnectionInfo = null;
					this.projectDoc.ProjectInfo.CoreInfo.SourceLangCode = null;
					this.projectDoc.ProjectInfo.CoreInfo.TargetLangCodes = null;
				}
				else
				{
					string[] langTargets = pContentSource.ConnectionInfo.TargetLanguages.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

					this.projectDoc.ProjectInfo.SourceConnectionInfo = new SourceConnectionInfo(
					pContentSource.ProviderAddress,
					pContentSource.ConnectionInfo.ConnectionGuid,
					pContentSource.ConnectionInfo.ConnectorPrefix,
					pContentSource.ConnectionInfo.Name,
					pContentSource.ConnectionInfo.Description,
					pContentSource.ConnectionInfo.SourceLanguage,
					new List<string>(langTargets),
					pContentSource.AuthId);

					this.projectDoc.ProjectInfo.CoreInfo.SourceLangCode = pContentSource.ConnectionInfo.SourceLanguage;
					this.projectDoc.ProjectInfo.CoreInfo.TargetLangCodes = new List<string>(langTargets);
					this.projectDoc.CurrentTargetLang = new Language(langTargets[0]);
				}
			}

			// Keeps the reference page's path equal to the project directory after every change.
			if (this.pTIPPPackageReferenceControl != null)
				this.pTIPPPackageReferenceControl.ReferenceFilesPath = this.projectDoc.ProjectDirectory;

			setButtonStates();
		}

		/// <summary>
		/// Only page 0 and the content source page have checks; every other page counts as
		/// complete.
		/// </summary>
		bool currentPageIsOK()
		{
			if (pageNum == 0)   // project info page
			{
				return isGeneralInfoConfigOK(false);
			}
			else if (pageNum == 1 && pGeneralInfo.ConnectToContentSource)
			{
				return pContentSource.ConfigurationOK;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Read by the caller after the dialog closes; it comes from the content source page, which
		/// only the regular overload creates.
		/// </summary>
		public bool ImportInitialContentFromContentSource
		{
			get { return this.pContentSource.ImportInitialContent; }
		}

		#endregion

		/// <summary>
		/// Shows the online button only for editions strictly above Enterprise; a null edition
		/// hides it.
		/// </summary>
		private void setCreateLocalVisibility()
		{
			var editionOfRentaZo = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZo));
			var isEnterpriseOrHigher = editionOfRentaZo != null && (editionOfRentaZo.EditionType > RentaZo.Activator.Common.Edition.EditionTypes.Enterprise);
			this.btnCreateOnline.Visible = isEnterpriseOrHigher;
		}

		private void btnCreateOnline_Click(object sender, EventArgs e)
		{
			// The flag is set before cancel() and Close; the dialog then ends as cancelled, with
			// the document's name and folder cleared unless the project was already initialized.
			this.CreateOnlineProjectInstead = true;
			this.cancel();
			this.Close();
		}

		/// <summary>
		/// Clearing is skipped once the settings were inherited, so an initialized project keeps
		/// its name and folder.
		/// </summary>
		void cancel()
		{
			if (!this.projectInitialized)
			{
				this.projectDoc.Name = null;
				this.projectDoc.ProjectDirectory = null;
			}
		}
	}
}
