/*
 * Hosts the dictation configuration dialog, which shows either an onboarding page or a settings
 * page in one frame. Both pages and their view models are built up front. Finishing onboarding
 * clears and saves the ShowOnboardingPage setting, then switches the frame to the settings page.
 * Closing cleans up the settings page and saves the edited dictation commands through the service
 * that DependencyCollector resolves.
 */
using RentaZo.Common;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.Dictation.Ui
{
  public partial class ConfigurationWindow : Window
  {
    private OnboardingPage onboardingPage;
    private IHeyRentaZoService service;
    private SettingsPage settingsPage;

    public ConfigurationWindow(IHeyRentaZoService service)
    {
      this.service = service;
      InitializeComponent();

      createPages();
      ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

      // The page is chosen once here; after that the frame changes only through onContinue.
      frameMain.Content = service.DictationSettings.ShowOnboardingPage ? (object) onboardingPage : settingsPage;
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
      settingsPage.CleanUp();
      saveSettings();
    }

    private void onContinue()
    {
      service.DictationSettings.ShowOnboardingPage = false;
      service.DictationSettings.Save();

      frameMain.Content = settingsPage;
    }

    private void onMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // DragMove lets the window be dragged while the left mouse button is held on it.
      this.DragMove();
    }

    private void createPages()
    {
      createOnboardingPage();
      createSettingsPage();
    }

    private void createOnboardingPage()
    {
      var viewModel = new OnboardingPageViewModel();
      viewModel.Continue += onContinue;

      onboardingPage = new OnboardingPage(viewModel);
    }

    private void createSettingsPage()
    {
      var generalSettingsViewModel = new GeneralSettingsViewModel(service);
      generalSettingsViewModel.Initialize();

      var commandsViewModel = new DictationCommandsViewModel();
      commandsViewModel.Initialize();

      var viewModel = new SettingsPageViewModel(generalSettingsViewModel, commandsViewModel);
      settingsPage = new SettingsPage(viewModel);
    }

    private void saveSettings()
    {
      var viewModel = settingsPage.DataContext as SettingsPageViewModel;
      // If the data context isn't a SettingsPageViewModel, nothing is saved and a message box says
      // so.
      if (viewModel == null)
      {
        MessageBox.Show("Could not save settings.");
        return;
      }

      // The service is looked up by name here, not taken from the instance passed to the
      // constructor.
      var ds = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");

      ds.CommandManager.SaveCommands(viewModel.DictationCommandsViewModel.ConvertData());
    }
  }
}
