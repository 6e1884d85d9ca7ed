/*
 * Shows the application's Options dialog, where each settings area is a config page and pages for
 * plugins appear only when such plugins are installed. CreateAndShowOnOwnThread either activates
 * the dialog that is already open or has ThreadParentFormHelper create a new one, which
 * ConstructForm then sets up. The requested page, resource category and inner tab are only stored
 * during setup, and OnLoad applies them once the pages exist. The form subscribes to color scheme
 * changes during setup and unsubscribes in OnFormClosing, where it also deactivates the keyboard
 * shortcuts page it activated when that page was created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Settings;
using RentaZo.Translation;

namespace RentaZo.Project
{
	/// <summary>
	/// Options dialog containing translation view appearance and client resource customization.
	/// </summary>
	[DesignerCategory("Form")]
	public class GlobalSettingsForm : SettingsForm
	{
		private System.Windows.Forms.Button btnHelp;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Page identifiers, used as names in RegisterConfigPage and compared in btnHelp_Click;
		/// callers pass one as selectedConfigPage to open that page first.
		/// </summary>
		public const string DefaultResources = "Default resources";
		public const string Appearance = "TranslationAppearanceControl";
		public const string Spelling = "SpellingGrammarControl";
		public const string LookupSettings = "AdvancedLookupSettingsControl";
		public const string KeyboardShorcuts = "Keyboard shortcuts";
		public const string Locations = "LocationControl";
		public const string Updates = "UpdatesNews";
		public const string TerminologyPlugins = "Terminology plugins";
		public const string TMPlugins = "TM plugins";
		public const string QAAddins = "QA addins";
		public const string PreviewAddins = "Preview addins";
		public const string Miscellaneous = "Miscellaneous";
		public const string Privacy = "Privacy";
		/// <summary>
		/// Assigned in ConstructForm and passed on by appearanceControlCreated when the Appearance
		/// page is created.
		/// </summary>
		public TranslationAppearanceControl.RefreshAfterAppearanceDelegate RefreshResultsAfterAppearance = null;

		/// <summary>
		/// Replaced by SelectDefaultConfigPage; OnLoad treats null or empty as DefaultResources.
		/// </summary>
		private string selectedDefaultPage = DefaultResources;
		/// <summary>
		/// Null or empty means OnLoad leaves the resource category as it is.
		/// </summary>
		private string selectedDefaultResourceCategory = null;
		/// <summary>
		/// Name of a TabPage control nested inside the selected config page, looked up by OnLoad.
		/// </summary>
		private string selectedTabPage = null;

		/// <summary>
		/// Static, so every instance in the process shares one value; it is the key
		/// ParentFormManager and ThreadParentFormHelper use to tell whether the dialog is already
		/// open.
		/// </summary>
		private static Guid id = Guid.NewGuid();

		/// <summary>
		/// No public constructor: the thread helper in CreateAndShowOnOwnThread creates the
		/// instance, and ConstructForm must run before the form is usable.
		/// </summary>
		private GlobalSettingsForm() { }

		/// <summary>
		/// Runs on each form the thread helper creates and throws ArgumentException if that form
		/// isn't a GlobalSettingsForm. InitializeComponent must come before SetAllTexts so the
		/// localizer finds the controls it translates.
		/// </summary>
		private static void ConstructForm (System.Windows.Forms.Form form, string selectedPage, string selectedDefaultResCat, string selectedTabPage, TranslationAppearanceControl.RefreshAfterAppearanceDelegate afterappearancedelegate)
		{
			GlobalSettingsForm f = form as GlobalSettingsForm;
			if (f == null) throw new ArgumentException("Form must be ServerAdministratorForm.");
			f.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), f);
			f.Mode = SettingsForm.ModeEnum.ApplyOkCancel;
			f.listBoxSettings.SelectedItem = 0;
			f.TopMost = false;
			
			FormIconHelper.SetRentaZoIcon(f);

			// These three calls only store values; nothing is selected until OnLoad.
			f.SelectDefaultConfigPage(selectedPage);
			f.SelectDefaultResourceCategory(selectedDefaultResCat);
			f.SelectDefaultTabPage(selectedTabPage);

			f.RefreshResultsAfterAppearance = afterappearancedelegate;

			// The event is static, so the handler is removed in OnFormClosing; otherwise the event
			// would keep a reference to the closed form.
			f.RegisterUIColorSchemeChangedMessage();

		}

		private void RegisterUIColorSchemeChangedMessage()
		{
			UIColorSchemeManager.UIColorSchemeChanged += new EventHandler<UIColorSchemeChangedMessage>(UIColorSchemeManager_UIColorSchemeChanged);
		}

		/// <summary>
		/// Re-applies the icon whenever the color scheme changes, the same call ConstructForm makes
		/// during setup.
		/// </summary>
		private void UIColorSchemeManager_UIColorSchemeChanged(object sender, UIColorSchemeChangedMessage e)
		{
			FormIconHelper.SetRentaZoIcon(this);
		}

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Empty defaults mean "no preference": an empty page becomes DefaultResources in OnLoad.
		/// If the dialog is already open, all arguments are ignored and that dialog is only
		/// activated, keeping the page it shows.
		/// </summary>
		public static void CreateAndShowOnOwnThread(string selectedConfigPage = "", string selectedDefaultResourceCat = "", string selectedTabPage = "",TranslationAppearanceControl.RefreshAfterAppearanceDelegate afterappearancedelegate = null)
		{
			if ( ParentFormManager.IsFormOpenedOnUI( id ) )
			{
				ParentFormManager.ActivateForm( id );
			}
			else
			{
				// The anonymous method captures the arguments so ConstructForm can apply them to
				// the form the helper creates.
				ThreadParentFormHelper.CreateWithDefaultConstructorInitializeShowFormOnOwnThread( delegate( System.Windows.Forms.Form f )
				{
					ConstructForm (f, selectedConfigPage, selectedDefaultResourceCat, selectedTabPage, afterappearancedelegate);
				}, id );
			}
		}


		/// <summary>
		/// KeyPreview is true so the form gets KeyDown before the focused control, which is how F1
		/// reaches GlobalSettingsForm_KeyDown from any page.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(284, 402);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(90, 24);
            this.btnHelp.TabIndex = 15;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // GlobalSettingsForm
            // 
            this.Controls.Add(this.btnHelp);
            this.AcceptButton = null;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(914, 671);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(800, 700);
            this.Name = "GlobalSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.KeyDown += new KeyEventHandler(GlobalSettingsForm_KeyDown);
            this.ResumeLayout(false);
		}

		/// <summary>
		/// The base OnLoad runs first, and then the stored choices are applied in order: page, then
		/// resource category, then inner tab, because the later two search within the page shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			bool selected;
			if (!string.IsNullOrEmpty(selectedDefaultPage))
			{
				selectConfigPage(selectedDefaultPage, false, "", out selected);
			}
			else
			{
				selectConfigPage(DefaultResources, false, "", out selected);
			}

			if (!string.IsNullOrEmpty(selectedDefaultResourceCategory))
			{
				// Only the controls directly on the first tab page are checked; if no
				// DefaultClientResourcesControl is there, the category is ignored.
				foreach (Control defaultResourcesControl in tabControl.TabPages[0].Controls)
				{
					if (defaultResourcesControl is GlobalSettings.DefaultClientResourcesControl)
					{
						(defaultResourcesControl as GlobalSettings.DefaultClientResourcesControl).SelectResourceCategory(selectedDefaultResourceCategory);
					}
				}
			}

			// The tab page is one inside the selected config page, such as a tab of LocationControl.
			if (!string.IsNullOrEmpty(selectedTabPage) && tabControl.SelectedTab != null)
			{
				// Find with searchAllChildren true matches by control Name at any depth, and only
				// TabPage matches are kept. Each match is selected in its parent TabControl, and a
				// name with no match changes nothing.
				foreach (TabPage tabPage in tabControl.SelectedTab.Controls.Find(selectedTabPage, true).OfType<TabPage>())
				{
					(tabPage.Parent as TabControl)?.SelectTab(tabPage);
				}
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The field is null when the keyboard shortcuts page was never created; this call
			// pairs with OnActivated in keyboardhortcutsPageCreated.
			if (keyboardShortcutsControl != null) keyboardShortcutsControl.OnDeactivated();
			// Removing via a new delegate instance works because delegates compare equal by target
			// and method.
			UIColorSchemeManager.UIColorSchemeChanged -= new EventHandler<UIColorSchemeChangedMessage>(UIColorSchemeManager_UIColorSchemeChanged);
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Pages are registered in the order they are listed. Only Appearance and Keyboard
		/// shortcuts have a creation callback, and only Miscellaneous passes true as the last
		/// argument.
		/// </summary>
		protected override void initPages()
		{
			RegisterConfigPage(new ConfigPageInfo(DefaultResources, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.DefaultResources"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.DefaultResources.description"),
				typeof(GlobalSettings.DefaultClientResourcesControl), null, false));
			RegisterConfigPage(new ConfigPageInfo(Appearance, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.Appearance"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.Appearance.description"),
				typeof(TranslationAppearanceControl), new ConfigPageInfo.ConfigPageCreatedDelegate(appearanceControlCreated), false));
			RegisterConfigPage(new ConfigPageInfo(Spelling, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.SpellSettings"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.SpellSettings.description"),
				typeof(SpellingGrammarOptionsControl), null, false));
			RegisterConfigPage(new ConfigPageInfo(LookupSettings, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.AdvancedLookupSettings"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.AdvancedLookupSettings.description"),
				typeof(GlobalSettings.AdvancedLookupSettingsControl), null, false));
			RegisterConfigPage(new ConfigPageInfo(KeyboardShorcuts, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.KeyboardShortcuts"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.KeyboardShortcuts.description"),
				typeof(KeyboardShortcutsControl), keyboardhortcutsPageCreated, false));
			RegisterConfigPage(new ConfigPageInfo(Locations, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.Locations"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.Locations.description"),
				typeof(RentaZo.Application.LocationControl), null, false));
			RegisterConfigPage(new ConfigPageInfo(Updates, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.UpdatesNews"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.UpdatesNews.description"),
				typeof(GlobalSettings.UpdatesNewsControl), null, false));
            // The terminology, TM and QA plugin pages are registered only when their manager
            // reports at least one entry; a null collection counts as none.
            if ( Termbase.TBAddin.TBAddinManager.Instance.Directors != null && Termbase.TBAddin.TBAddinManager.Instance.Directors.Count > 0 )
            {
                RegisterConfigPage( new ConfigPageInfo( TerminologyPlugins, RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSetting.Tabs.TBAddinOptions" ), RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSettingsForm.TBAddinOptions.description" ),
                    typeof(TBAddinSettingsControl), null, false ) );
            }
            if ( TranslationEnvironment.TMPlugin.TMPluginManager.Instance.Directors != null && TranslationEnvironment.TMPlugin.TMPluginManager.Instance.Directors.Count > 0 )
            {
                RegisterConfigPage( new ConfigPageInfo( TMPlugins, RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSetting.Tabs.TMPluginOptions" ), RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSettingsForm.TMPluginOptions.description" ),
                    typeof(GlobalSettings.TMAddinSettingsControl), null, false ) );
            }
            if ( QA.QAAddinManager.Instance.Plugins != null && QA.QAAddinManager.Instance.Plugins.Any() )
            {
                RegisterConfigPage( new ConfigPageInfo( QAAddins, RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSetting.Tabs.QAAddinOptions" ), RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSettingsForm.QAAddinOptions.description" ),
                    typeof(GlobalSettings.QAAddinSettingsControl), null, false ) );
            }
            RegisterConfigPage( new ConfigPageInfo( PreviewAddins, RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSetting.Tabs.PreviewToolOptions" ), RentaZoResourceManager.Instance.GetTrickyString( "Project.GlobalSettingsForm.PreviewToolOptions.description" ),
                typeof(GlobalSettings.PreviewToolSettingsControl), null, false ) );
            RegisterConfigPage(new ConfigPageInfo(Miscellaneous, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.Miscellaneous"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.Miscellaneous.description"),
				typeof(GlobalSettings.MiscellaneousSetingsControl), null, true));
            RegisterConfigPage(new ConfigPageInfo(Privacy, RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSetting.Tabs.Privacy"), RentaZoResourceManager.Instance.GetTrickyString("Project.GlobalSettingsForm.Privacy.description"),
                typeof(GlobalSettings.PrivacySettingsControl), null, false));
			// Pages supplied by the global configuration service are added after all built-in
			// pages.
			loadGlobalConfigurationServicePages();

		}

		protected override bool applyConfirmed()
		{
			// Returns true unconditionally, so this form adds no check of its own before applying.
			return true;
		}

		/// <summary>
		/// Update UI states according to content validity.
		/// </summary>
		/// <param name="contentvalid"></param>
		private void UpdateButtonStates(bool contentvalid)
		{
			// OK and Apply are always enabled or disabled together.
			btnApply.Enabled = btnOK.Enabled = contentvalid;
		}

    /// <summary>
    /// Set in keyboardhortcutsPageCreated and used by OnFormClosing.
    /// </summary>
    private KeyboardShortcutsControl keyboardShortcutsControl;

		private void loadGlobalConfigurationServicePages()
		{
			foreach (ConfigPageInfo info in GlobalServiceManager.Instance.BaseServices.GlobalConfiguration.ConfigPageInfos)
			{
				RegisterConfigPage(info);
			}
		}

    /// <summary>
    /// Reads RefreshResultsAfterAppearance when the page is created, so the control gets whatever
    /// delegate ConstructForm stored, null included.
    /// </summary>
    private void appearanceControlCreated(object sender)
    {
			TranslationAppearanceControl tpc = (TranslationAppearanceControl) sender;
			tpc.RefreshResultsAfterAppearance = this.RefreshResultsAfterAppearance;
    }

    private void keyboardhortcutsPageCreated(object sender)
    {
			KeyboardShortcutsControl kbsc = (KeyboardShortcutsControl)sender;
			// Null owners and Guid.Empty give the control no project; shortcuts come from the
			// global command shortcut registry.
			kbsc.SetProjectBehavior(null, null, CommandManager.Instance.CommandShortcutManager.KeyboardShortcutResourceRegistry, Guid.Empty);
			// The resource center's (global) list and control options.
			kbsc.ListDisplayOptions = RentaZo.Controls.ResFx.BasicResourceControl.ResourceListDisplay.GlobalMode;
			kbsc.DisplayOptions = RentaZo.Controls.ResFx.BasicResourceControl.ResourceControlDisplay.GlobalMode;
			// Activated here and deactivated in OnFormClosing; the instance is kept for that call.
			kbsc.OnActivated();
			keyboardShortcutsControl = kbsc;
    }

		private void btnHelp_Click(object sender, EventArgs e)
		{
			// The page shown in the list picks the help topic by its ConfigPageName. Names with no
			// branch, such as QAAddins or a page from the global configuration service, open the
			// general Options topic.
			ConfigPageInfo showingPage = (ConfigPageInfo)listBoxSettings.SelectedItem;

			if (showingPage.ConfigPageName == DefaultResources)
				HelpHelper.ShowHelp("Options-Default-resources.html");
			else if (showingPage.ConfigPageName == Appearance)
				HelpHelper.ShowHelp("Options-Appearance.html");
			else if (showingPage.ConfigPageName == "Spell settings")
				HelpHelper.ShowHelp("Options-Spelling-and-grammar.html");
			else if (showingPage.ConfigPageName == LookupSettings)
				HelpHelper.ShowHelp("Options-Advanced-lookup-settin.html");
			else if (showingPage.ConfigPageName == KeyboardShorcuts)
				HelpHelper.ShowHelp("Options-Keyboard-shortcuts.html");
			else if (showingPage.ConfigPageName == Locations)
				HelpHelper.ShowHelp("Options-Locations.html");
			else if (showingPage.ConfigPageName == Updates)
				HelpHelper.ShowHelp("Options-Updates-and-news.html");
			else if (showingPage.ConfigPageName == Miscellaneous)
				HelpHelper.ShowHelp("Options-Miscellaneous.html");
			else if (showingPage.ConfigPageName == TerminologyPlugins)
				HelpHelper.ShowHelp("Options-Terminology-plugins.html");
			else if (showingPage.ConfigPageName == TMPlugins)
				HelpHelper.ShowHelp("Options-TM-plugins.html");
            else if ( showingPage.ConfigPageName == Spelling)
                HelpHelper.ShowHelp( "Options-Spelling-and-grammar.html" );
			else if (showingPage.ConfigPageName == Privacy)
				HelpHelper.ShowHelp("Options-Privacy.html");
			else if ( showingPage.ConfigPageName == PreviewAddins )
				HelpHelper.ShowHelp( "Options-External-Preview-Tools.html" );
			else
				HelpHelper.ShowHelp("Options.html");
		}

		private void GlobalSettingsForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyData must equal F1 exactly, so modified keys such as Shift+F1 don't open help.
			if (e.KeyData == Keys.F1)
			{
				// Passes null sender and args; btnHelp_Click reads only the list selection.
				btnHelp_Click(null, null);
			}
		}

		/// <summary>
		/// Only stored: OnLoad reads it, so calling this after the form has loaded changes nothing
		/// on screen.
		/// </summary>
		public void SelectDefaultConfigPage(string configPageId)
		{
			selectedDefaultPage = configPageId;
		}

		/// <summary>
		/// Like SelectDefaultConfigPage, this takes effect only if called before OnLoad.
		/// </summary>
		public void SelectDefaultResourceCategory(string categoryId)
		{
			selectedDefaultResourceCategory = categoryId;
		}

		/// <summary>
		/// Like SelectDefaultConfigPage, this takes effect only if called before OnLoad.
		/// </summary>
		public void SelectDefaultTabPage(string tabPageId)
		{
			selectedTabPage = tabPageId;
		}

		public Guid ID
		{
			get
			{
				// Every instance returns the same static id.
				return id;
			}
		}

		public void UpdateParentForm()
		{
		}
	}
}
