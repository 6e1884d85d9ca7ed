/*
 * Keeps the per-language rows of the languages and roles screen in sync with the user provider.
 * RefreshData reads auto-assign settings grouped by language, builds one row per language and
 * sorts them. It runs again after a reset or after an edit the provider reports as changed, and
 * each row reaches EditAutoAssignSettings through the interface.
 */
namespace RentaZo.Project {
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;

  using GalaSoft.MvvmLight.Command;

  using RentaZo.Common;
  using RentaZo.Controls.WPF.Common;

  /// <summary>
  /// Summary description for LanguagesAndRolesViewModel.
  /// </summary>
  internal class LanguagesAndRolesViewModel
      : ViewModelBase, ILanguagesAndRolesViewModel {
    private readonly IProjectUserProvider userProvider;
    private readonly bool allowFirstAccept;

    public LanguagesAndRolesViewModel(IProjectUserProvider userProvider, bool allowFirstAccept) {
      this.userProvider = userProvider;
      this.allowFirstAccept = allowFirstAccept;

      this.Languages = new ObservableCollection<LanguageAndRolesViewModel>();

      this.ResetUsersCommand = new RelayCommand(this.executeResetUsers, () => true);

      this.RefreshData();
    }

    public RelayCommand ResetUsersCommand { get; private set; }

    public ObservableCollection<LanguageAndRolesViewModel> Languages { get; private set; }

    public void RefreshData() {
      // Clears the currently bound instance before refilling it from the provider.
      this.Languages.Clear();
      // Fill data
      Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> dic = this.userProvider.GetAutoAssignInfoByLang();
      foreach (KeyValuePair<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> kvp in dic) {
        this.Languages.Add(new LanguageAndRolesViewModel(kvp.Key, kvp.Value, this));
      }
      // The rows are swapped for a new collection sorted by their display string, so bindings see
      // the new order only through the notification on the next line.
      this.Languages = new ObservableCollection<LanguageAndRolesViewModel>(
          this.Languages.OrderBy(l => l.Language));
      this.RaisePropertyChanged(nameof(this.Languages));
    }

    private void executeResetUsers() {
      // Resets the settings in the provider, then rebuilds the rows from the provider's new state.
      this.userProvider.ResetAutoAssignSettings();
      this.RefreshData();
    }

    public void EditAutoAssignSettings(string languageCode, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo) {
      // The provider reports whether anything changed.
      bool hasChanges = this.userProvider.EditAutoAssignSettings(
          languageCode, autoAssignInfo);

      // Rows are rebuilt only when there were changes, so a cancelled or unchanged edit keeps the
      // current rows.
      if (hasChanges) {
        this.RefreshData();
      }
    }
  }
}
