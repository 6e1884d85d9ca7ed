/*
 * Groups a user's projects by role for display, with a three-state checkbox, expand/collapse
 * toggle and search filter per role. Setting IsChecked pushes the selection down to every project,
 * while setChecked and RefreshState only change the role's own state from the projects' selection.
 * Filter hides projects whose names do not contain every search word, and hides the role when none
 * remain. RoleNameStep4 adds remaining-work totals in the user's chosen progress unit.
 */
using GalaSoft.MvvmLight;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public class RoleAndProjectsViewModel : ViewModelBase
    {
        /// <summary>
        /// Role codes accepted by RoleName; any other value makes RoleName throw.
        /// </summary>
        private const ushort roleManager = 4;
        private const ushort roleTranslator = 1000;
        private const ushort roleReviewer1 = 2000;
        private const ushort roleReviewer2 = 3000;

        private Action onChange;
        private ushort role;
        
        private bool? isChecked;
        bool isVisible;

        private RoleAndProjectsViewModel(ushort role, Action onChanged, IEnumerable<ProjectOfUser> projects)
        {
            // Projects are ordered by LatestDeadline ascending, and each project view model
            // receives this role as its parent.
            Projects = projects.OrderBy((pr) => pr.LatestDeadline).Select(p => new ProjectOfUserViewModel(p, this)).ToList();
            this.role = role;
            this.onChange = onChanged;
            // onChange is already set, so this first assignment from null selects every project
            // and fires the callback during construction.
            IsChecked = true;
            this.IsPM = role == roleManager;
            IsVisible = true;
            ShowHideProjectsCommand = new GalaSoft.MvvmLight.Command.RelayCommand(showHideProjects);
            IsExpanded = true;
        }

        void showHideProjects()
        {
            IsExpanded = !IsExpanded;
            // IsCollapsed is derived from IsExpanded, so both notifications are raised.
            RaisePropertyChanged("IsExpanded");
            RaisePropertyChanged("IsCollapsed");
        }

        public List<ProjectOfUserViewModel> Projects { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand ShowHideProjectsCommand { get; private set; }

        public bool? IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;
                if (this.isChecked != null)
                {
                    if ((bool)isChecked)
                    {
                        Projects.ForEach(p => p.SetSelected(true));
                    }
                    else
                    {
                        Projects.ForEach(p => p.SetSelected(false));
                    }
                }
                else
                {
                    // A null from the view is turned into false by a nested set, which deselects
                    // all projects. The callback and the IsChecked notification then run in both
                    // the nested and the outer call.
                    this.IsChecked = false;
                }
                if (this.onChange != null)
                {
                    this.onChange();
                }
                this.RaisePropertyChanged("IsChecked");
            }
        }

        public bool IsPM { get; set; }
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                if (value == this.isVisible)
                {
                    return;
                }

                this.isVisible = value;
                this.RaisePropertyChanged("IsVisible");
            }
        }
        public bool IsExpanded { get; set; }
        public bool IsCollapsed { get { return !IsExpanded; } }

        public string RoleName
        {
            get
            {
                switch (this.role)
                {
                    case roleManager:
                        return RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step2.RoleCaptions.PM");
                    case roleTranslator:
                        return RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step2.RoleCaptions.Translator");
                    case roleReviewer1:
                        return RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step2.RoleCaptions.Reviewer1");
                    case roleReviewer2:
                        return RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step2.RoleCaptions.Reviewer2");
                    default: throw new ArgumentException("role");
                }
            }
        }

        public string RoleNameStep4
        {
            get
            {
                // The PM role shows no totals.
                if (this.IsPM)
                {
                    return RoleName;
                }

                // Stays empty when the mode matches none of the cases, giving text such as
                // "Translator ()".
                string progressString = "";
                switch (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode)
                {
                    case Controls.Application.UserSettings.ProgressCalculationMode.Segments:
                        progressString = String.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.TotalSegments"), this.Projects.Sum(p => p.ProjectInfo.RemainingSegments));
                        break;
                    case Controls.Application.UserSettings.ProgressCalculationMode.Words:
                        progressString = String.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.TotalWords"), this.Projects.Sum(p => p.ProjectInfo.RemainingWords));
                        break;
                    case Controls.Application.UserSettings.ProgressCalculationMode.Characters:
                        progressString = String.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.TotalChars"), this.Projects.Sum(p => p.ProjectInfo.RemainingChars));
                        break;
                }

                return String.Format("{0} ({1})", RoleName, progressString);
            }
        }

        /// <summary>
        /// Derives the checkbox from the projects. With 3 projects: 3 selected gives true, 0 gives
        /// false, and 2 gives null. An empty role gives true, because the count check comes first.
        /// The callback runs even when the state is unchanged.
        /// </summary>
        public void RefreshState()
        {
            var selectedProjectsCount = Projects.Count(p => p.IsSelected);
            if (this.Projects.Count == selectedProjectsCount)
            {
                setChecked(true);
            }
            else if (selectedProjectsCount == 0)
            {
                setChecked(false);
            }
            else
            {
                setChecked(null);
            }
            if (this.onChange != null)
            {
                this.onChange();
            }
        }

        /// <summary>
        /// Unlike the IsChecked setter, this leaves the projects' selection untouched, so it can
        /// reflect project state without feeding back into it.
        /// </summary>
        public void setChecked(bool? check)
        {
            if (this.isChecked == check)
            {
                return;
            }

            this.isChecked = check;
            if (this.onChange != null)
            {
                this.onChange();
            }
            this.RaisePropertyChanged("IsChecked");
        }

        /// <summary>
        /// Groups by role code in ascending order, which puts PM (4) first and then translator,
        /// reviewer 1 and reviewer 2. Empty input gives an empty list.
        /// </summary>
        public static List<RoleAndProjectsViewModel> SortProjectsByRole(IEnumerable<ProjectOfUser> projects, Action onChanged = null)
        {
            var vms = new List<RoleAndProjectsViewModel>();

            var grouped1 = from p in projects
                                   group p by p.Role into g
                                   orderby g.Key
                                   select g;

            foreach (var project in grouped1)
            {
                vms.Add(new RoleAndProjectsViewModel(project.Key, onChanged, project));
            }

            return vms;
        }

        internal void Filter(string searchText)
        {
            if (!String.IsNullOrWhiteSpace(searchText))
            {
                searchText = searchText.ToLower();
                // Split() with no arguments splits on whitespace.
                string[] words = searchText.Split();

                bool showRole = false;
                this.Projects.ForEach(p =>
                {
                    // A project stays visible only if its name contains every word, ignoring case;
                    // "alpha beta" matches "Beta release Alpha".
                    p.IsVisible = words.All(w => p.Name.IndexOf(w, 0, StringComparison.CurrentCultureIgnoreCase) != -1);
                    showRole = showRole || p.IsVisible;
                });
                this.IsVisible = showRole;
            }
            else
            {
                // A blank or whitespace-only search shows everything again.
                this.Projects.ForEach(p => p.IsVisible = true);
                this.IsVisible = true;
            }
        }
    }
}
