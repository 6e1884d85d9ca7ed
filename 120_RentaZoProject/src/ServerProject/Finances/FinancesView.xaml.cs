/*
 * A WPF control showing the online finances pane, hosted in a Windows Forms ElementHost. The
 * parameterless constructor localizes texts, registers color-scheme resources under a fixed id and
 * hooks dispatcher shutdown. The main constructor then links the view model, document and
 * DataContext. Cleanup undoes that registration and unhooks, either when called by the owner or at
 * shutdown. The connection-deleted event and jobs with a progress form are passed on to the
 * settings view and the host's top-level form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Project.ServerProject.Finances.PeopleAndPrices;
using RentaZo.Project.ServerProject.Finances.Settings;

namespace RentaZo.Project.ServerProject.Finances
{
    internal partial class FinancesView : UserControl, IFinancesView
    {
        private readonly ElementHost elementHost;
        private FinancesViewModel viewModel;
        private ServerProjectDocument document;

        /// <summary>
        /// Same key for AddSettings and RemoveEntry; changing one without the other leaves the
        /// entry registered.
        /// </summary>
        private static readonly string controlId = @"Finances Pane (Online)";

        public FinancesView()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllWPFTexts(
                System.Reflection.Assembly.GetExecutingAssembly(),
                this
            );

            WpfColorSchemeRepository.AddSettings(controlId, Resources, null);

            Dispatcher.ShutdownStarted += onShutdownStarted;
        }

        public FinancesView(FinancesViewModel viewModel, ServerProjectDocument document, ElementHost elementHost)
            : this()
        {
            this.elementHost = elementHost;

            // By now this() has already registered the color scheme and the shutdown handler, so a
            // throw here leaves both in place.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel can not be NULL.");
            }

            this.viewModel = viewModel;
            // Gives the view model a back-reference to this view through IFinancesView.
            this.viewModel.View = this;
            this.document = document;
            peopleAndPricesView.SPDocument = document;
            DataContext = viewModel;
        }

        public void Cleanup()
        {
            WpfColorSchemeRepository.RemoveEntry(controlId);
            // Removing the handler also stops a later shutdown from running Cleanup a second time.
            Dispatcher.ShutdownStarted -= onShutdownStarted;
        }

        internal void Refresh()
        {
            viewModel.Refresh();
            settingsView.Refresh();
        }

        private void onShutdownStarted(object sender, EventArgs e)
        {
            Cleanup();
        }

        /// <summary>
        /// Subscriptions are stored on the child settings view, not on this control.
        /// </summary>
        public event SettingsView.OnLTConnectionDeletedDelegate OnLTConnectionDeleted
        {
            add
            {
                settingsView.OnLTConnectionDeleted += value;
            }

            remove
            {
                settingsView.OnLTConnectionDeleted -= value;
            }
        }

        public bool ExecuteJobWithProgressForm(Common.Job.JobBaseWithExecutionContext<Controls.Job.IGuiContextProgressForm> job)
        {
            // The host's top-level control must be a Windows Forms Form, or the cast throws
            // InvalidCastException.
            return Controls.Job.ClientJobExecuter.ExecuteWithDelayedProgressForm(job, (System.Windows.Forms.Form)elementHost.TopLevelControl);
        }
    }
}
