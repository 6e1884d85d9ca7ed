/*
 * Groups the child view models behind the people screen so that one DataContext can feed all of
 * its tabs; the assignment checks model is optional.
 */
namespace RentaZo.Project {
  using GalaSoft.MvvmLight.Command;

  using RentaZo.Controls.WPF.Common;

  internal class PeopleViewModel
      : ViewModelBase {
    private ProjectUsersViewModel projectUsers;
    private LanguagesAndRolesViewModel languagesAndRoles;
    private AssignmentChecksViewModel assignmentChecks;

    /// <summary>
    /// The two-argument form passes null for the assignment checks, which hides them through
    /// AssignmentChecksAreVisible.
    /// </summary>
    public PeopleViewModel(ProjectUsersViewModel projectUsers, LanguagesAndRolesViewModel languagesAndRoles)
      : this(projectUsers, languagesAndRoles, null) {

    }

    public PeopleViewModel(ProjectUsersViewModel projectUsers, LanguagesAndRolesViewModel languagesAndRoles, AssignmentChecksViewModel assignmentChecks) {
      this.projectUsers = projectUsers;
      this.languagesAndRoles = languagesAndRoles;
      this.assignmentChecks = assignmentChecks;
    }

    public ProjectUsersViewModel ProjectUsers {
      get { return this.projectUsers; }
    }

    public LanguagesAndRolesViewModel LanguagesAndRoles {
      get { return this.languagesAndRoles; }
    }

    public AssignmentChecksViewModel AssignmentChecks {
      get { return this.assignmentChecks; }
    }

    /// <summary>
    /// True only when an assignment checks model was supplied.
    /// </summary>
    public bool AssignmentChecksAreVisible {
      get { return this.assignmentChecks != null; }    
    }
  }
}
