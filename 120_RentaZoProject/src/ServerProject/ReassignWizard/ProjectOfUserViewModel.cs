/*
 * Wraps one project of a user so a wizard list can show it, filter it and let the user select it.
 * Its name, languages, deadline and remaining work are formatted according to the application-wide
 * progress calculation mode. Each item keeps a reference to the role group it belongs to. Setting
 * IsSelected asks that group to RefreshState. SetSelected changes the same flag and raises
 * IsSelected without calling back into the group. IsVisible is switched from outside and raises
 * its own change notification.
 */
using System;
using System.Text;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public class ProjectOfUserViewModel : ViewModelBase
    {
        private ProjectOfUser project;
        private RoleAndProjectsViewModel roleViewModel;
        private bool updatePhase = false;
        private bool isSelected;

        private bool isVisible;

        public ProjectOfUserViewModel(ProjectOfUser project, RoleAndProjectsViewModel roleViewModel)
        {
            this.project = project;
            this.roleViewModel = roleViewModel;
            this.isVisible = true;
        }

        public string Name { get { return project.ProjectName; } }

        public bool LinguisticRoleForProject { get {return !roleViewModel.IsPM; } }

        /// <summary>
        /// For a PM role group this is just the project name. For any other role the languages and
        /// the remaining amount are added in the unit of the current progress mode.
        /// </summary>
        public string NameStep4 
        { 
            get
            {
                if (roleViewModel.IsPM)
                {
                    return Name;
                }
                else
                {
                    // If the mode matches none of the three cases, count stays an empty string and
                    // is still inserted into the text.
                    var count = "";
                    switch (UserApplicationData.Instance.ProgressCalculationMode)
                    {
                        case ProgressCalculationMode.Word:
                            count = string.Format
                            (
                                RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.WordsOfProject"),
                                project.RemainingWords
                            );
                            break;
                        case ProgressCalculationMode.Segment:
                            count = string.Format
                            (
                                RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.SegmentsOfProject"),
                                project.RemainingSegments
                            );
                            break;
                        case ProgressCalculationMode.Character:
                            count = string.Format
                            (
                                RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.CharsOfProject"),
                                project.RemainingChars
                            );
                            break;
                    }

                    // When the project has no language text, the language part and its separating
                    // comma are left out. For example, languages "en->de" give "Name (en->de,
                    // count)", and no languages give "Name (count)".
                    if (!string.IsNullOrEmpty(Languages))
                        return string.Format("{0} ({1}, {2})", Name, Languages, count);
                    else
                        return string.Format("{0} ({1})", Name, count);
                }
            }
        }

        public string Languages { get { return project.ProjectLanguage; } }

        /// <summary>
        /// ToShortDateString uses the short date pattern of the current culture.
        /// </summary>
        public string Date { get { var value = project.LatestDeadline; return value.ToShortDateString(); } }

        /// <summary>
        /// Unlike NameStep4, an unknown progress mode here throws ArgumentException instead of
        /// producing empty text.
        /// </summary>
        public string RemainingUnits
        {
            get
            {
                switch (UserApplicationData.Instance.ProgressCalculationMode)
                {
                    case ProgressCalculationMode.Character:
                        return string.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step2.RemainingChars"), project.RemainingChars);
                    case ProgressCalculationMode.Segment:
                        return string.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step2.RemainingSegments"), project.RemainingSegments);
                    case ProgressCalculationMode.Word:
                        return string.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step2.RemainingWords"), project.RemainingWords);
                    default:
                        throw new ArgumentException("ProgressCalculationMode");
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected;  }
            set {
                // Returning early on an unchanged value keeps the role group from being refreshed
                // for nothing. This setter does not raise IsSelected itself.
                if (isSelected == value) return;
                isSelected = value;
                if (!updatePhase) { roleViewModel.RefreshState(); }
             }
        }

        public bool IsVisible
        {
            get { return isVisible;  }
            set {
                if (value == isVisible)
                {
                    return;
                }

                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }
        
        /// <summary>
        /// Changes the selection and notifies bindings but does not call
        /// RoleAndProjectsViewModel.RefreshState.
        /// </summary>
        public void SetSelected(bool selected)
        {
            if (isSelected == selected) return;
            isSelected = selected;
            RaisePropertyChanged("IsSelected");
        }

        public ProjectOfUser ProjectInfo { get { return project; } }
    }
}
