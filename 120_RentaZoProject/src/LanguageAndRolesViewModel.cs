/*
 * Represents one target language on the languages and roles screen. It holds that language's
 * auto-assign settings for each role and renders the members for the roles keyed 1000, 2000 and
 * 3000 as formatted WPF text runs. Edit requests go back to the parent through
 * ILanguagesAndRolesViewModel, which owns the provider and rebuilds the rows afterwards.
 */
namespace RentaZo.Project {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Documents;

  using GalaSoft.MvvmLight.Command;

  using RentaZo.Common;
  using RentaZo.Controls.WPF.Common;
  using RentaZo.Languages;

  /// <summary>
  /// Summary description for LanguageAndRolesViewModel.
  /// </summary>
  internal class LanguageAndRolesViewModel : ViewModelBase {
    private readonly string languageCode;
    /// <summary>
    /// One entry per role; getUsersOfRole expects at most one entry for each RoleId.
    /// </summary>
    private readonly List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo;
    private readonly ILanguagesAndRolesViewModel languagesAndRolesViewModel;

    public LanguageAndRolesViewModel(string languageCode, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo, ILanguagesAndRolesViewModel languagesAndRolesViewModel) {
      this.languageCode = languageCode;
      this.autoAssignInfo = autoAssignInfo;
      this.languagesAndRolesViewModel = languagesAndRolesViewModel;

      // The language's display name followed by its code in parentheses; the parent sorts the rows
      // by this string.
      this.Language = string.Format("{0} ({1})", new Language(languageCode).DisplayName, languageCode);

      this.EditAutoAssignSettingsCommand = new RelayCommand(this.executeEditAutoAssignSettings, () => true);
    }

    public RelayCommand EditAutoAssignSettingsCommand { get; private set; }

    public string Language { get; private set; }

    public System.Windows.Documents.InlineCollection Translators {
      get {
        // Each read builds a new paragraph, so the text reflects autoAssignInfo at the time of the
        // read.
        return this.getUsersOfRole(1000);
      }
    }

    public System.Windows.Documents.InlineCollection Reviewer1s {
      get {
        return this.getUsersOfRole(2000);
      }
    }

    public System.Windows.Documents.InlineCollection Reviewer2s {
      get {
        return this.getUsersOfRole(3000);
      }
    }

    private InlineCollection getUsersOfRole(ushort roleId) {
      Paragraph paragraph = new Paragraph();

      // SingleOrDefault gives null when the role has no entry and throws if two entries share the
      // role id.
      ProjectMemberAutoAssignInfoForRoleAndLang autoAssignInfoForRoleAndLang = this.autoAssignInfo.Where(ai => ai.RoleId.Equals(roleId)).SingleOrDefault();
      // A missing entry or an empty member list leaves the returned collection empty.
      if (autoAssignInfoForRoleAndLang != null && autoAssignInfoForRoleAndLang.Members.Count > 0) {
        switch (autoAssignInfoForRoleAndLang.AutoAssignMode) {
          case ProjectMemberAutoAssignModes.SelectedMembers:
            paragraph.Inlines.Add(new Run(
                string.Join(", ", autoAssignInfoForRoleAndLang.Members.Select(u => u.MemberName).OrderBy(u => u).ToArray())));
            break;
          case ProjectMemberAutoAssignModes.FirstAcceptWins:
            // The localized mode label is shown in bold, followed by the sorted names in
            // parentheses.
            paragraph.Inlines.Add(new Bold(new Run(
                RentaZoResourceManager.Instance.GetTrickyString("LanguagesAndRolesView.FirstAccept", null))));
            paragraph.Inlines.Add(new Run(
                " (" + string.Join(", ", autoAssignInfoForRoleAndLang.Members.Select(u => u.MemberName).OrderBy(u => u).ToArray()) + ")"));
            break;
          case ProjectMemberAutoAssignModes.GroupSourceValue:
            paragraph.Inlines.Add(new Bold(new Run(
                RentaZoResourceManager.Instance.GetTrickyString("LanguagesAndRolesView.GroupSourcing", null))));
            paragraph.Inlines.Add(new Run(
                " (" + string.Join(", ", autoAssignInfoForRoleAndLang.Members.Select(u => u.MemberName).OrderBy(u => u).ToArray()) + ")"));
            break;
          default:
            // Any mode other than the three handled here throws.
            throw new Exception("Unexpexted case");
        }
      }

      // Returns the paragraph's inline collection rather than the paragraph itself.
      return paragraph.Inlines;
    }

    private void executeEditAutoAssignSettings() {
      // Passes this row's language code and the same list instance; the parent rebuilds every row
      // when the provider reports changes.
      this.languagesAndRolesViewModel.EditAutoAssignSettings(this.languageCode, this.autoAssignInfo);
    }
  }
}
