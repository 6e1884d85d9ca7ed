/*
 * Presents an archived project as an entry in the project list's recycle bin, building the base
 * project item from its project info and exposing the archive's size, date and path. The Restore
 * and Delete commands pass this item to the inherited command handler, and they are enabled only
 * while a handler is set. The location can be read but not changed.
 */
using RentaZo.Project.LogicAndData;
using System;
using System.Text;

namespace RentaZo.Project.ProjectList
{
    public class RecycleBinItemViewModel : ProjectItemViewModel
    {
        private ArchivedProjectItem archivedProject;

        public RecycleBinItemViewModel(ArchivedProjectItem archivedProject)
            : base(archivedProject.ProjectInfo)
        {
            this.archivedProject = archivedProject;
            RestoreCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeRestoreCommand, canRestoreCommandExecute);
            DeleteCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeDeleteCommand, canDeleteCommandExecute);
        }

        private bool canRestoreCommandExecute()
        {
            // With no handler the command stays disabled; Delete follows the same rule.
            return (commandHandler != null);
        }

        private void executeRestoreCommand()
        {
            // Checked again because Execute can be called directly without CanExecute first. With
            // no handler, nothing happens.
            if (commandHandler != null)
            {
                commandHandler.Restore(this);
            }
        }

        private bool canDeleteCommandExecute()
        {
            return (commandHandler != null);
        }

        private void executeDeleteCommand()
        {
            if (commandHandler != null)
            {
                commandHandler.Delete(this);
            }
        }



        public double PhysicalSize
        {
            // Size in megabytes, as stored on the archived item.
            get { return archivedProject.SizeMB; }
        }
        public DateTime Archived
        {
            get { return archivedProject.Archived; }
        }

        public override string Location
        {
            get { return archivedProject.DisplayedAbsolutePath; }
            // Throws on every assignment, because the location always comes from the archived
            // item's displayed path.
            set { throw new InvalidOperationException("Using the setter is prohibited on this ProjectItemViewModel subclass."); }
        }

        public ArchivedProjectItem ArchivedProject
        {
            get { return archivedProject; }
        }

        /// <summary>
        /// Looked up from resources on each read.
        /// </summary>
        public string TypeString { get { return RentaZo.Common.RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.ArchiveProject"); } }

        /// <summary>
        /// Restore command.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand RestoreCommand { get; private set; }

        /// <summary>
        /// Delete command.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand DeleteCommand { get; private set; }
    }

}
