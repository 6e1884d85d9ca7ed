/*
 * Shows the dialog for adding or editing a scheduled backup and gives its view model the
 * window-level services it needs. ShowAsync assigns the view model, sets this dialog as the view
 * model's Context and stores the primary-button callback. The view model then calls back into the
 * dialog to pick a folder or to open the customize and reference-resource dialogs. While one of
 * those child dialogs is open, the parent window is hidden and is restored when the child closes.
 * The primary click and the Escape key are handled here.
 */
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;
using RentaZo.ClientBackup.Wizard.Backup.Customize;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.Utils.Gui.CommonControls;
using ModernWpf.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
  internal partial class AddScheduleDialog : ContentDialog, IAddScheduleDialogContext, IKeyEventHandler
  {
    private AddScheduleDialogViewModel viewModel;
    private Action<AddScheduleDialogViewModel> callBackOnPrimary;

    public AddScheduleDialog()
    {
      InitializeComponent();

      // Localized texts are applied only at run time, not in the designer.
      if (!WPFDesignHelper.IsDesigning())
      {
        ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
      }

      rbDoNotDelete.IsChecked = true;

      // A default view model gives the bindings a DataContext before ShowAsync supplies the real
      // one.
      SetViewModel(new AddScheduleDialogViewModel());
    }

    private void SetViewModel(AddScheduleDialogViewModel viewModel)
    {
      this.viewModel = viewModel;
      this.DataContext = viewModel;
    }

    /// <summary>
    /// Order matters: the view model and callback must be in place before the base ShowAsync
    /// displays the dialog, because the view model's commands use Context and the primary click
    /// uses the callback.
    /// </summary>
    public async Task<ContentDialogResult> ShowAsync(AddScheduleDialogViewModel viewModel, Action<AddScheduleDialogViewModel> callBackOnPrimary)
    {
      SetViewModel(viewModel);
      viewModel.Context = this;
      this.callBackOnPrimary = callBackOnPrimary;
      return await ShowAsync();
    }

    /// <summary>
    /// A null or empty initial directory throws ArgumentException; any other value is passed on to
    /// the folder browser.
    /// </summary>
    public bool ShowSaveBackupFileDialog(string initialDirectory, out string directoryPath)
    {
      if (string.IsNullOrEmpty(initialDirectory))
      {
        throw new ArgumentException("Invalid initial file path.", nameof(initialDirectory));
      }

      if (string.IsNullOrWhiteSpace(initialDirectory))
      {
        initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      }

      return BrowseFolder(initialDirectory, out directoryPath);
    }

    private bool BrowseFolder(string initialDirectory, out string directoryPath)
    {
      directoryPath = null;

      OpenFolderDialog dialog = new OpenFolderDialog()
      {
        InitialFolder = initialDirectory
      };

      Window parentWindow = Window.GetWindow(this);
      // The parent window is wrapped as a WinForms owner so that the folder dialog is modal to it.
      System.Windows.Forms.NativeWindow owner = WpfWindowHelper.GetNativeWindow(parentWindow);

      if (dialog.ShowDialog(owner) != System.Windows.Forms.DialogResult.OK)
      {
        return false;
      }

      directoryPath = dialog.SelectedPath;

      // If the chosen path does not exist but its parent does, the most recently created subfolder
      // of that parent is used instead; if the parent has no subfolders, the result is null.
      if (!System.IO.Directory.Exists(directoryPath) &&
        System.IO.Directory.GetParent(directoryPath).Exists)
      {
        directoryPath = System.IO.Directory.GetParent(directoryPath)
          .GetDirectories()
          .OrderByDescending(d => d.CreationTimeUtc)
          .FirstOrDefault()?.FullName;
      }

      // Returns false when the dialog is cancelled or no folder could be resolved.
      return directoryPath != null;
    }

    /// <summary>
    /// The window is made invisible and removed from the taskbar rather than closed, so it and this
    /// dialog remain alive for ShowParentWindow to restore.
    /// </summary>
    private void HideParentWindow()
    {
      Window parentWindow = this.Parent as Window;

      parentWindow.ShowInTaskbar = false;
      parentWindow.Opacity = 0.0;
    }

    private void ShowParentWindow()
    {
      Window parentWindow = this.Parent as Window;

      parentWindow.ShowInTaskbar = true;
      parentWindow.Opacity = 1.0;
    }

    public async Task ShowCustomizeDialog<TScope>(CustomizeViewModel<TScope> viewModel)
        where TScope : IScope<ScopeItem>
    {
      var dialog = new CustomizeDialog()
      {
        FullSizeDesired = true
      };

      HideParentWindow();
      // The close handler applies the edits only on a primary close, and it always restores the
      // parent window.
      dialog.OnDialogClose(primary =>
      {
        if (primary)
        {
          viewModel.UpdateItems();
        }

        ShowParentWindow();
      });

      dialog.ShowAsWindow(() => dialog.ShowAsync(viewModel), true);
    }

    public async Task ShowBackUpReferenceResourcesDialog(BackupReferenceResourcesDialogViewModel viewModel)
    {
      var dialog = new BackupReferenceResourcesDialog();

      HideParentWindow();
      dialog.OnDialogClose(primary =>
      {
        if (primary)
        {
          viewModel.SetProjectScopeBackups();
        }

        ShowParentWindow();
      });

      dialog.ShowAsWindow(() => dialog.ShowAsync(viewModel), false);
    }

    private void timePicker_Loaded(object sender, RoutedEventArgs e)
    {
      // The time picker formats times with the user's current culture.
      timePicker.Culture = System.Globalization.CultureInfo.CurrentCulture;
    }

    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
      // Because of https://github.com/Kinnara/ModernWpf/issues/1214 we need to disable Primary with IsEnabled = false
      // and still check it here, because it's possible by pressing Enter.
      if (!viewModel.IsPrimaryEnabled)
      {
        // Cancelling keeps the dialog open and skips the callback.
        args.Cancel = true;
        return;
      }

      this.callBackOnPrimary?.Invoke(this.viewModel);
    }

    public bool HandleKeyEvent(KeyEventArgs args)
    {
      // Escape only closes an open time-picker drop-down, and returning true reports the key as
      // handled; in every other case false lets it pass on.
      if (args.Key == Key.Escape && timePicker.IsDropDownOpen)
      {
        timePicker.IsDropDownOpen = false;
        Keyboard.ClearFocus();
        return true;
      }

      return false;
    }
  }
}
