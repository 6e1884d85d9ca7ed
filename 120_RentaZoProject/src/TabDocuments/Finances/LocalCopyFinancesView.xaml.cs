/*
 * Code-behind for the local-copy finances view, which acts as its view model's command handler and
 * as the source of its selection. The constructor wires the view model's callbacks, sets the
 * DataContext and makes dispatcher shutdown trigger Cleanup. ShowHistory opens a modal report form
 * limited to a single report of a document.
 */
using RentaZo.Controls;
using RentaZo.Project.POVReports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using WF = System.Windows.Forms;

namespace RentaZo.Project.TabDocuments.Finances
{
    /// <summary>
    /// Interaction logic for LocalCopyFinancesView.xaml
    /// </summary>
    internal partial class LocalCopyFinancesView : UserControl, ILocalCopyFinancesCommandHandler
    {
        private LocalCopyFinancesViewModel viewModel;

        public LocalCopyFinancesView()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        public LocalCopyFinancesView(LocalCopyFinancesViewModel viewModel)
            : this()
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel can not be NULL.");
            }

            this.viewModel = viewModel;
            viewModel.CommandHandler = this;

            viewModel.GetSelectedDocumentsCallback = this.getSelectedDocuments;

            DataContext = viewModel;

            // Cleanup removes this handler again.
            this.Dispatcher.ShutdownStarted += new EventHandler(this.onShutdownStarted);
        }

        public void ShowHistory(RentaZo.CoreStructures.DocumentInfo documentInfo, Guid reportId)
        {
            if (documentInfo == null) return;

            // The using block disposes the form once the modal dialog closes.
            using (HistoryGraphReportsForm reportForm = new HistoryGraphReportsForm(this.viewModel.ProjectDocument, documentInfo, false))
            {
                // Where is deferred, so the filtering runs only when the form enumerates Reports,
                // and only the report whose ID equals reportId is kept.
                reportForm.Reports = this.viewModel.ProjectDocument.ReportController.ListReportsForDocument(documentInfo.DocumentGuid).Where(r => r.ID == reportId);

                reportForm.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
            }
        }

        public void Cleanup()
        {
            this.viewModel.Cleanup();
            this.Dispatcher.ShutdownStarted -= new EventHandler(this.onShutdownStarted);
        }

        private List<LocalCopyDocumentViewModel> getSelectedDocuments()
        {
            // The ListView sits inside lvDocuments' control template, so this lookup yields null
            // until the template has been applied.
            ListView me = this.lvDocuments.Template.FindName("lvDocumentsTemplate", this.lvDocuments) as ListView;

            if (me == null) return null;
            // The caller receives null, not an empty list, when nothing is selected.
            if ((me.SelectedItems == null) || (me.SelectedItems.Count <= 0)) return null;

            List<LocalCopyDocumentViewModel> result = new List<LocalCopyDocumentViewModel>();

            foreach (var item in me.SelectedItems)
            {
                // Items of any other type are skipped, so the result can be shorter than
                // SelectedItems.
                if (item is LocalCopyDocumentViewModel vm)
                {
                    result.Add(vm);
                }
            }

            return result;
        }

        private void onShutdownStarted(object sender, EventArgs e)
        {
            this.Cleanup();
        }
    }
}
