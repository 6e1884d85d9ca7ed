/*
 * Chooses and fills the detail panel for the current project selection. Under a lock, Apply copies
 * the selection and picks one child view model. An empty selection gets none, and a single server
 * project gets the online child. Other single projects get the offline or offline-handoff child,
 * depending on saved handoff data. Several projects get the multiple-project child. The chosen
 * child's commands are copied into Commands, and TestViewTemplateSelector maps the child's
 * concrete type to a DataTemplate.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.ProjectList;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RentaZo.Project.ManageProjects.Details
{
    class ProjectDetailsViewModel : ViewModelBase, IProjectDetailsViewModel
    {
        /// <summary>
        /// Serializes Apply calls so the stored list and the child selection are not rebuilt by two
        /// callers at once.
        /// </summary>
        private readonly object syncRoot = new object();
        private string projectName;
        public string ProjectName
        {
            get { return projectName; }
            set { Set(() => ProjectName, ref projectName, value); }
        }

        /// <summary>
        /// Snapshot of the last selection; ToList in Apply detaches it from later changes to the
        /// caller's sequence.
        /// </summary>
        private List<ProjectItemViewModel> projects;

        private Visibility headerVisibility;
        public Visibility HeaderVisibility
        {
            get { return headerVisibility; }
            set { Set(() => HeaderVisibility, ref headerVisibility, value); }
        }

        private IOnlineDetailsViewModel onlineViewModel;
        private IOfflineDetailsViewModel offlineViewModel;
        private IOfflineHandoffDetailsViewModel offlineHandoffViewModel;
        private IMultipleDetailsViewModel multipleViewModel;

        /// <summary>
        /// Child holding the displayed details; null means nothing to show, which the template
        /// selector maps to EmptyTemplate.
        /// </summary>
        private IDetailsViewModelBase childViewModel;
        public IDetailsViewModelBase ChildViewModel
        {
            get { return childViewModel; }
            set { Set(() => ChildViewModel, ref childViewModel, value); }
        }

        /// <summary>
        /// Rebuilt in place on each apply, so bindings keep the same collection instance.
        /// </summary>
        private ObservableCollection<BigCommand> commands;
        public ObservableCollection<BigCommand> Commands
        {
            get { return commands; }
        }

        public ProjectDetailsViewModel(IOnlineDetailsViewModel onlineViewModel, IOfflineDetailsViewModel offlineDetailsViewModel, IOfflineHandoffDetailsViewModel offlineHandoffViewModel, IMultipleDetailsViewModel MultipleDetailsViewModel)
        {
            this.onlineViewModel = onlineViewModel;
            this.offlineViewModel = offlineDetailsViewModel;
            this.offlineHandoffViewModel = offlineHandoffViewModel;
            this.multipleViewModel = MultipleDetailsViewModel;
            commands = new ObservableCollection<BigCommand>();
        }

        public void Apply(IEnumerable<ProjectItemViewModel> projects)
        {
            lock (syncRoot)
            {
                this.projects = projects.ToList();
                apply();
            }
        }

        public void Cleanup()
        {
            this.multipleViewModel.Cleanup();
        }

        private void apply()
        {
            // Cleared first so commands from the previous child do not linger, including on the
            // early-return paths below.
            Commands.Clear();

            HeaderVisibility = Visibility.Visible;

            if (projects == null || projects.Count() == 0)
            {
                HeaderVisibility = Visibility.Collapsed;
                ChildViewModel = null;
                return;
            }
            else if (projects.Count == 1)
            {
                var project = projects.First();
                ProjectName = project.Name;

                // A server project gets a server project manager for its server address, with
                // blocking GUI-message behavior, which is passed to the online child.
                if (project.Model.CoreInfo.Type == ProjectType.ServerProject)
                {
                    var pm = Controls.RemotingObjectFactory.GetServerProjectManager(project.ServerAddress, Common.Remoting.RemotingGuiBehavior.BlockingWithGuiMessage);
                    onlineViewModel.Apply(project, pm);
                    ChildViewModel = onlineViewModel;
                }
                else if (project.Model.CoreInfo.Type != ProjectType.MSoffline)
                {
                    // determine if if is a regular offline project or offline handoff project
                    // I don't know any better solution for this at the moment
                    string hndoffInfiFileName = System.IO.Path.Combine(project.Model.ProjectFolderFullPath, "HandoffData.bin");
                    HandoffInfo __HandoffInfo = null;
                    // Handoff data is read only if the file exists; the as cast yields null for
                    // any other type, which falls through to the plain offline view.
                    if (Bridarix.Utils.SafeSaveLoadFileStream.FileExists(hndoffInfiFileName))
                        __HandoffInfo = Bridarix.Utils.SerializationHelper.DeserializeBinary(typeof(HandoffInfo), hndoffInfiFileName) as HandoffInfo;

                    // The file alone is not enough: IsAnyHandoffCreated must also be true for the
                    // handoff view.
                    if (__HandoffInfo != null && __HandoffInfo.IsAnyHandoffCreated)
                    {
                        // here's the version for offline handoff projects
                        offlineHandoffViewModel.Apply(project, __HandoffInfo);
                        ChildViewModel = offlineHandoffViewModel;

                    }
                    else
                    {
                        offlineViewModel.Apply(project);
                        ChildViewModel = offlineViewModel;
                    }
                }
                else
                {
                    // MSoffline projects show no details and return before commands are copied,
                    // while the header stays visible with the project name.
                    ChildViewModel = null;
                    return;
                }
            }
            else
            {
                // Several selected projects share one localized title instead of a name.
                ProjectName = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Multiple.Title");
                multipleViewModel.Apply(projects);
                ChildViewModel = multipleViewModel;
            }

            // Copies the child's commands as they are now; later changes to the child's own
            // collection reach Commands only when apply runs again.
            foreach (BigCommand command in ChildViewModel.Commands)
            {
                Commands.Add(command);
            }

            // Asks WPF to re-query CanExecute so buttons bound to the new commands refresh their
            // enabled state.
            CommandManager.InvalidateRequerySuggested();
        }


    }

    class TestViewTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public DataTemplate OnlineTemplate { get; set; }
        public DataTemplate OfflineTemplate { get; set; }
        public DataTemplate OfflineHandoffTemplate { get; set; }
        public DataTemplate MultipleTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        /// <summary>
        /// Tests concrete classes rather than the interfaces the details view model stores, so any
        /// other IDetailsViewModelBase implementation reaches the exception.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return EmptyTemplate;
            else if (item is OnlineDetailsViewModel)
                return OnlineTemplate;
            else if (item is OfflineDetailsViewModel)
                return OfflineTemplate;
            else if (item is OfflineHandoffDetailsViewModel)
                return OfflineHandoffTemplate;
            else if (item is MultipleDetailsViewModel)
                return MultipleTemplate;

            throw new ArgumentException("Unexpected item type", nameof(item));
        }
    }
}
