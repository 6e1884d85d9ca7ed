/*
 * Hosts a WPF job list inside a WinForms control so the user can pick orders and translation jobs
 * to import from a CMS gateway template. The job list refreshes only after Initialize has supplied
 * the server URL, connection ID and source language. An auto-reset event links Initialize to the
 * hosted control's Loaded handler, so whichever happens first, the first refresh waits for both.
 * Later calls to Initialize with changed values refresh at once. Job IDs passed to
 * SelectTranslationJobs are kept and applied on every refresh.
 */
using System;
using Bridarix.Utils;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Project.ServerProject.CMSGateway;
using RentaZo.Utils.Gui;
using System.ComponentModel;
using System.Windows;
using RentaZo.Controls.WPF;
using System.Windows.Forms.Integration;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace RentaZo.Project.ProjectTemplate.NewProjectFromTemplateWizard
{
    /// <summary>
    /// Control where user may select which content to import (orders, translation jobs) when creating a new project from a CG Template.
    /// </summary>
   	[NonLocalized]
    public class NpftCGContentSelectorControl : UserControl
    {		
        private CGJobListWithFiltersControl jobsControl;
        private CGJobListWithFiltersViewModel viewModel = null;

        private string serverUrl = null;
        private Guid connectionId = Guid.Empty;
        private string sourceLangCode = null;
        /// <summary>
        /// Signalled by the first Initialize that runs before any view model exists; it resets
        /// after releasing one wait.
        /// </summary>
        private AutoResetEvent areInitialized;

        /// <summary>
        /// Stored until the next refreshJobs, which passes them to the new view model before it
        /// loads jobs.
        /// </summary>
        private int[] autoSelectedTranslationJobIds = null;

        private IContainer components = null;
        private ElementHost elementHost;

        public NpftCGContentSelectorControl()
        {
            InitializeComponent();

            areInitialized = new AutoResetEvent(false);
            jobsControl = new CGJobListWithFiltersControl();
            jobsControl.Loaded += JobsControl_Loaded;
            elementHost.Child = jobsControl;
        }

        /// <summary>
        /// Job refresh start when JobsControl loaded, wait for 'Initialize' called because Initialize may cause job refresh.
        /// </summary>
        private void JobsControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Blocks until Initialize has set the event. If Initialize ran first, the wait returns
            // at once and the event resets.
            areInitialized.WaitOne();
            refreshJobs();
        }

        public void Initialize(string serverUrl, Guid connectionId, string sourceLangCode)
        {
            // Calls whose values all equal the stored ones do nothing, so repeating the same
            // values never reloads the list.
            if (this.serverUrl != serverUrl 
                || this.connectionId != connectionId 
                || this.sourceLangCode != sourceLangCode)
            {
                this.serverUrl = serverUrl;
                this.connectionId = connectionId;
                this.sourceLangCode = sourceLangCode;
                // With no view model, Loaded has not refreshed yet. The event lets that handler do
                // the first refresh with these values.
                if (viewModel == null)
                {
                    areInitialized.Set();
                    return;
                }
                refreshJobs();
            }
        }

        public void DisposeElementHost() => ElementHostHelper.DisposeElementHost(elementHost);

        /// <summary>
        /// Both selection properties return an empty array until the first refresh has created a
        /// view model.
        /// </summary>
        public CGOrder[] SelectedOrders => (viewModel != null) ? viewModel.SelectedOrders : new CGOrder[0];
        public CGTranslationJob[] SelectedJobs => (viewModel != null) ? viewModel.SelectedJobs : new CGTranslationJob[0];

        public void SelectTranslationJobs(int[] translationJobIds)
        {
            // This has no effect on the list already shown; it takes effect at the next refresh.
            autoSelectedTranslationJobIds = translationJobIds;
        }

        private void refreshJobs()
        {
            // Each refresh builds a fresh view model and rebinds it, dropping the previous
            // selection state.
            viewModel = new CGJobListWithFiltersViewModel(serverUrl, new LanguageFilter(sourceLangCode));
            jobsControl.DataContext = viewModel;
            // The selection is set before RefreshJobs so the saved IDs are there when the jobs
            // load.
            viewModel.SetSelectedJobs(autoSelectedTranslationJobIds);
            viewModel.RefreshJobs(connectionId, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (areInitialized != null))
            {
                // The wait handle is owned by this control and is released with it.
                areInitialized.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.elementHost = new ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Dock = DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(624, 372);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost";
            this.elementHost.Child = null;
            // 
            // NpftCGContentSelectorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "NpftCGContentSelectorControl";
            this.Size = new System.Drawing.Size(624, 372);
            this.ResumeLayout(false);
        }
    }
}
