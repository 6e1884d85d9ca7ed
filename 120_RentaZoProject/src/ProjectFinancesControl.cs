/*
 * Hosts one of two WPF finance views inside a WinForms tab page for a project document. Setting
 * Document picks the view: local-copy projects get a LocalCopyFinancesView, others get a
 * FinancesView over a LocalFinancesModel. Each view model is refreshed before its view is placed
 * into the ElementHost. While the tab is selected, the control listens for finance refresh events
 * and reloads whichever view model exists. UnInit, also run from Dispose, cleans up the views and
 * disposes the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{

    [NonLocalized]
    public class ProjectFinancesControl : UpdatableOnEvent, ISelectableCategoryTabPage
    {
        private ProjectDocument document;
        private TabDocuments.Finances.LocalCopyFinancesView localCopyView;
        private TabDocuments.Finances.LocalCopyFinancesViewModel localCopyViewModel;
        private TabDocuments.Finances.FinancesView view;
        private TabDocuments.Finances.FinancesViewModel viewModel;
        private IContainer components;
        private ElementHost elementHost1;

        public ProjectFinancesControl()
        {
            InitializeComponent();
        }

        public ProjectDocument Document
        {
            set
            {
                // Only the first assignment takes effect and later sets are ignored, so the view
                // is built once per control.
                if (this.document != null) return;

                this.document = value;

                if (document.IsLocalCopyProject)
                {
                    createAndApplyLocalCopyView();
                    return;
                }

                createAndApplyView();
            }
        }

        public IEnumerable<Guid> SelectedDocuments
        {
            get
            {
                // Only the standard view exposes a selection; for local-copy projects viewModel
                // stays null and this returns null. The Select is lazy, so GUIDs are read only
                // when the result is enumerated.
                if (viewModel != null)
                {
                    var callback = viewModel.GetSelectedDocumentsCallback();
                    if (callback == null) return null;

                    return callback.Select(d => d.DocumentInfo.DocumentGuid);
                }

                return null;
            }
        }
        public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
        {
            // Events of any other category are ignored.
            if (cat == GUIRefreshCategories.ProjectDocument_Finances)
            {
                RefreshData();
            }
        }

        public void BeforeSelected() { }
        public void AfterSelected()
        {
            // Registration lasts only while the tab is selected; OnUnselected removes it, so a
            // hidden tab does not refresh.
            GUIChangeTracker.Instance.AddListener(GUIRefreshCategories.ProjectDocument_Finances, this);
        }

        public void OnUnselected()
        {
            GUIChangeTracker.Instance.RemoveListener(this);
        }

        public void RefreshData()
        {
            // At most one of these view models is created, so the null checks refresh whichever
            // view is shown.
            viewModel?.Refresh();
            localCopyViewModel?.Refresh();
        }

        public void UnInit()
        {
            if (view != null)
            {
                view.Cleanup();
            }

            if (localCopyView != null)
            {
                localCopyView.Cleanup();
            }

            // The views are cleaned up first, while still hosted, and then the host is disposed
            // and cleared.
            RentaZo.Controls.WPF.ElementHostHelper.DisposeElementHost(elementHost1);
            elementHost1 = null;
        }

        private void createAndApplyLocalCopyView()
        {
            localCopyViewModel = new TabDocuments.Finances.LocalCopyFinancesViewModel(this.document);
            // Refreshing before setting Child means the view is created over data that has already
            // been loaded.
            localCopyViewModel.Refresh();
            this.elementHost1.Child = localCopyView = new TabDocuments.Finances.LocalCopyFinancesView(localCopyViewModel);
        }

        private void createAndApplyView()
        {
            viewModel = new TabDocuments.Finances.FinancesViewModel(new TabDocuments.Finances.LocalFinancesModel(this.document));
            viewModel.Refresh();
            this.elementHost1.Child = view = new TabDocuments.Finances.FinancesView(viewModel);
        }

        protected override void Dispose(bool disposing)
        {
            // UnInit runs whether or not disposing is true.
            UnInit();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The host fills the control and has no Child until Document is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new ElementHost();
            this.SuspendLayout();
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(622, 449);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "ProjectFinancesControl";
            this.Size = new System.Drawing.Size(622, 449);
            this.ResumeLayout(false);
        }
    }
}
