/*
 * Backs the project selector: a collection view over a snapshot of the given projects, filtered by
 * SearchKeyword and sorted newest first by LastModifiedOrAccessed, plus an OK command that passes
 * the selection to the dialog. A keyword change refreshes the filter, and a change to either the
 * keyword or the selection re-checks whether OK may run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Utils;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models;

namespace RentaZo.Project.PackageImport.ProjectSelector
{
    internal class ProjectSelectorViewModel : ViewModelBase
    {
        private ProjectSelectorItemViewModel selectedProject;
        private string searchKeyword = string.Empty;

        public ProjectSelectorViewModel(IEnumerable<ProjectSelectorItemViewModel> projects)
        {
            // Copies the input into an array, so later changes to the source sequence do not reach
            // the view; a null sequence gives an empty list.
            Projects = CollectionViewSource.GetDefaultView(projects?.ToArray() ?? Array.Empty<ProjectSelectorItemViewModel>());
            Projects.Filter = FilterProject;
            Projects.SortDescriptions.Add(new SortDescription(nameof(ProjectSelectorItemViewModel.LastModifiedOrAccessed), ListSortDirection.Descending));
            OkCommand = new RelayCommand<IProjectSelectorDialog>(
                CloseDialogWithResult, 
                _ => SelectedProject != null);
            PropertyChanged += OnPropertyChanged;
        }

        public string SearchKeyword
        {
            get => searchKeyword;
            set => Set(ref searchKeyword, value);
        }

        public ICollectionView Projects { get; }

        public ProjectSelectorItemViewModel SelectedProject
        {
            get => selectedProject;
            set => Set(ref selectedProject, value);
        }

        public RelayCommand<IProjectSelectorDialog> OkCommand { get; }

        private void CloseDialogWithResult(IProjectSelectorDialog dialog)
        {
            dialog.CloseWithResult(SelectedProject);
        }

        private bool FilterProject(object obj)
        {
            // An empty keyword matches every project, since every string contains the empty
            // string; matching ignores case, so alp finds Alpha.
            return obj is ProjectSelectorItemViewModel project &&
                project.Name.Contains(SearchKeyword, StringComparison.OrdinalIgnoreCase);
        }
        
        /// <summary>
        /// Relies on Set raising PropertyChanged for both properties.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SearchKeyword))
            {
                Projects.Refresh();
                OkCommand.RaiseCanExecuteChanged();
            }
            else if (e.PropertyName == nameof(SelectedProject))
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
