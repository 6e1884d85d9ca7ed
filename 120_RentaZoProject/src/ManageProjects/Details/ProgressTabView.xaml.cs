/*
 * Backs a progress tab. The view model converts a project's three role percentages (translator and
 * two reviewers) into fractions exposed through Progress. It then passes the same project,
 * detailed info and missed-deadline list on to the injected ProgressViewModel. The XAML control
 * holds no logic of its own.
 */
using RentaZo.Controls.WPF.Common;
using RentaZo.Utils.Gui;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Interaction logic for ProgressTabView.xaml
    /// </summary>
    [NonLocalized]
    public partial class ProgressTabView : UserControl
    {

        public ProgressTabView()
        {
            InitializeComponent();
        }
    }

    class ProgressTabViewModel : ViewModelBase, IProgressTabViewModel
    {
        public IProgressViewModel ProgressViewModel { get; }

        private TrioProgressValues progress;
        public TrioProgressValues Progress
        {
            get { return progress; }
            set { Set(() => Progress, ref progress, value); }
        }

        public ProgressTabViewModel(IProgressViewModel progressViewModel)
        {
            ProgressViewModel = progressViewModel;
            // Starts with an empty value set so bindings see a non-null object before the first
            // Apply.
            Progress = new TrioProgressValues();
        }

        public void Apply(ProjectList.ProjectItemViewModel project, Networking.Common.ServerProject.DashboardProjectDetailedInfo projectDetailedInfo, List<Networking.Common.ServerProject.DeadlineMissedDetails> missedDeadlineList)
        {
            fillTotalProgress(project, projectDetailedInfo);
            ProgressViewModel.Apply(project, projectDetailedInfo, missedDeadlineList);
        }

        private void fillTotalProgress(ProjectList.ProjectItemViewModel project, Networking.Common.ServerProject.DashboardProjectDetailedInfo projectDetailedInfo)
        {
            // Builds a fresh instance and assigns it once at the end, so the Progress setter
            // receives a new reference instead of the old object being altered field by field.
            TrioProgressValues tmp = new TrioProgressValues();
            // Percentages become fractions, e.g. 75 gives 0.75; dividing by 100d keeps the result
            // fractional even when the percentage is an integer.
            tmp.TranslatorProgressValue = project.ProgressTranslator / 100d;
            tmp.Reviewer1ProgressValue = project.ProgressReviewer1 / 100d;
            tmp.Reviewer2ProgressValue = project.ProgressReviewer2 / 100d;

            Progress = tmp;
        }
    }
}
