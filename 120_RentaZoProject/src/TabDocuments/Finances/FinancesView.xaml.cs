/*
 * Hosts the finances pane: the view builds and localizes itself, registers its color keys under a
 * fixed id, and binds to a view model. The view model gets this view as its command handler and a
 * callback that reads the selected document rows, so it can open the history and pricing dialogs
 * and query the selection without touching controls. Cleanup undoes the color registration and the
 * shutdown hook, and it also runs when dispatcher shutdown starts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.CoreStructures;
using RentaZo.Project.Dialogs.LanguageTerminal.Finances;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Project.TabDocuments.Finances
{
	/// <summary>
	/// Interaction logic for FinancesView.xaml
	/// </summary>
	internal partial class FinancesView : UserControl, IComponentConnector, IFinancesCommandHandler
	{
		/// <summary>
		/// Same key for registering and removing the color settings, so both calls must use it.
		/// </summary>
		private static readonly string controlId = "Finances Pane (Local)";

		private FinancesViewModel viewModel;

		public FinancesView()
			: base()
		{
			this.InitializeComponent();

			RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

			// Each entry maps a resource key to the description shown for it; the entry is removed
			// again in Cleanup.
			WpfColorSchemeRepository.AddSettings(FinancesView.controlId, this.Resources, new Dictionary<string, string>()
			{
				{ "Background", "The background of the whole pane." },
				{ "DocumentSelected", "The background of selected documents." },
				{ "DocumentSeparator", "The color of the border between the documents." },
				{ "StatusBarBackground", "The background of the status bar." },
				{ "StatusBarBackgroundHover", "The background of the status bar buttons in hovered state." },
				{ "StatusBarButtonText", "The color of the status bar button texts." },
				{ "StatusBarText", "The color of the status bar notification texts." },
				{ "SummaryBackground", "The background of the summary panel." },
				{ "TextDefault", "The default text color." },
				{ "TextSecondary", "The secondary text color." }
			});

			// Makes Cleanup run on application shutdown even if the host never calls it.
			this.Dispatcher.ShutdownStarted += this.onShutdownStarted;
		}

		public FinancesView(FinancesViewModel viewModel)
			: this()
		{
			if (viewModel == null)
				throw new ArgumentNullException("viewModel can not be NULL.");

			this.viewModel = viewModel;
			viewModel.CommandHandler = this;
			viewModel.GetSelectedDocumentsCallback = this.getSelectedDocuments;
			// Set after the callbacks are wired, so bindings start against a fully connected view
			// model.
			this.DataContext = viewModel;
		}

		#region === IFinancesCommandHandler ==============================

		void IFinancesCommandHandler.ShowHistory(DocumentInfo documentInfo)
		{
			if (documentInfo == null)
				return;

			using (HistoryGraphReportsForm form = new HistoryGraphReportsForm(viewModel.ProjectDocument, documentInfo, false))
			{
				form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
			}
		}

		void IFinancesCommandHandler.ShowPricingStrategy()
		{
			PricingStrategyWindow dialog = new PricingStrategyWindow(viewModel.Model.Client, viewModel.Model.Activity, viewModel.Model.LanguagePair);
			// Guid.Empty is passed when no strategy is assigned yet.
			dialog.SetPricingStrategyId(viewModel.Model.PricingStrategy != null ? viewModel.Model.PricingStrategy.Id : Guid.Empty);
			dialog.SetFlatFee(viewModel.Model.FlatFee);

			bool? dialogResult = dialog.ShowDialog();
			// Only an explicit true applies the choice; cancel or close leaves the model
			// unchanged.
			if (dialogResult.HasValue && dialogResult.Value)
				viewModel.UpdatePricingStrategy(dialog.SelectedPricingStrategy, dialog.SelectedFlatFeeOffer);
		}

		#endregion

		#region === Private methods ======================================

		public void Cleanup()
		{
			WpfColorSchemeRepository.RemoveEntry(FinancesView.controlId);
			this.activitySelector.Cleanup();
			// Unhooking means an explicit Cleanup is not repeated when shutdown starts later.
			this.Dispatcher.ShutdownStarted -= this.onShutdownStarted;
		}

		private List<QuotedDocumentViewModel> getSelectedDocuments()
		{
			// The list that holds the selection lives inside the lvDocuments template, so it is
			// found by name there; before the template is applied this yields null.
			ListView innerListView = this.lvDocuments.Template.FindName("lvDocumentsTemplate", this.lvDocuments) as ListView;
			if (innerListView == null)
				return null;

			// Callers get null, not an empty list, when nothing is selected.
			if ((innerListView.SelectedItems == null) || (innerListView.SelectedItems.Count <= 0))
				return null;

			List<QuotedDocumentViewModel> selectedDocuments = new List<QuotedDocumentViewModel>();
			foreach (object item in innerListView.SelectedItems)
			{
				// Items of other types are skipped, so the result can be shorter than the
				// selection.
				QuotedDocumentViewModel model = item as QuotedDocumentViewModel;
				if (model != null)
					selectedDocuments.Add(model);
			}

			return selectedDocuments;
		}

		private void onShutdownStarted(object sender, EventArgs e)
		{
			this.Cleanup();
		}

		#endregion
	}
}
