using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace RentaZo.Project.ProjectList
{
    /// <summary>
    /// Carries out the dashboard commands the project list triggers for its items.
    /// </summary>
    public interface IDashboardCommandHandler
    {
        void Archive(ProjectItemViewModel projectItemViewModel);

        void Backup(ProjectItemViewModel projectItemViewModel);

        void Backup(IEnumerable<ProjectItemViewModel> projects);

        void Checkout(ProjectItemViewModel projectItemViewModel);

        void Delete(RecycleBinItemViewModel recycleBinItemViewModel);

        void Export(ProjectItemViewModel projectItemViewModel);

        /// <summary>
        /// The bool results report whether the key was handled, so the caller can stop further
        /// handling.
        /// </summary>
        bool FilterKeyDownForProjectName(KeyEventArgs keyEventArgs);

        bool FilterKeyPressForProjectName(bool allowKey, KeyEventArgs keyEventArgs);

        void HandleCollectionChange();

        void HandleSelectionChange();

        void HandleSortDirectiveChange(string propertyName, ListSortDirection sortDirection);

        bool IsOpenEnabled(ProjectItemViewModel projectItemViewModel);

        /// <summary>
        /// Opens the selected project and tries to select the document if its guid is specified. 
        /// </summary>
        /// <param name="projectItemViewModel">The project to open.</param>
        /// <param name="selectDocumentGuids">Guids of the project documents to select.</param>
        void Open(ProjectItemViewModel projectItemViewModel, List<System.Guid> selectDocumentGuids = null);

        /// <summary>
        /// Opens a local copy by its id rather than by a list item.
        /// </summary>
        void OpenLocalCopy(System.Guid idOfLocalCopy);

        void Rename(ProjectItemViewModel projectItemViewModel);

        /// <summary>
        /// Returns false when the rename did not take place.
        /// </summary>
        bool Rename(ProjectItemViewModel projectItemViewModel, string name);

        void Restore(RecycleBinItemViewModel recycleBinItemViewModel);

        void ShowAlerts();

        void WrapUp(ProjectItemViewModel projectItemViewModel);

        /// <summary>
        /// Whether the recycle bin mode of the project list is enabled.
        /// </summary>
        bool IsRecycleBinModeEnabled { get; }

        /// <summary>
        /// Selects the given project in the list.
        /// </summary>
        void SelectProject(ProjectItemViewModel projectItemViewModel);

        /// <summary>
        /// Tells whether moving to the recycle bin is allowed while exactly one project is
        /// selected.
        /// </summary>
        bool IsMoveToRecycleBinEnabledForOneProject();

        bool IsWrapUpEnabled(ProjectItemViewModel project);
    }
}
