/*
 * Drives the wizard page where the user decides how each package translation memory is imported.
 * It keeps one item per package memory, taken from saved wizard state when present so earlier
 * choices survive, and listens to each item's option changes. Switching an item to import-into
 * opens a selection dialog through Page, and cancelling that dialog restores the previous option.
 * The change-all action opens a bulk dialog and applies its option and target to every item while
 * suppressing the per-item dialog. SaveState detaches the handlers and stores the items back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using GalaSoft.MvvmLight.Command;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories
{
	/// <summary>
	/// Pairs the option chosen in the bulk dialog with its target memory; the target is applied
	/// only when the option is import-into.
	/// </summary>
	internal class TMBulkActionResult
	{
		public TMBulkActionResult(TMImportOption importOption, TranslationMemoryItem translationMemoryItem)
		{
			ImportOption = importOption;
			TranslationMemoryItem = translationMemoryItem;
		}

		public TMImportOption ImportOption {get; private set;}
		public TranslationMemoryItem TranslationMemoryItem {get; private set;}
	}

	// ReSharper disable once ClassNeverInstantiated.Global
	internal class TranslationMemoriesPageViewModel : WizardPageViewModel
	{
		private readonly bool isServer;
		private readonly IReadOnlyCollection<PackageTMItemViewModel> tmInfos;
		private readonly Func<IEnumerable<ProjectTranslationMemoryItem>> initProjectTMs;
		private readonly Func<IEnumerable<TMGlobalInfo>> initLocalOrServerTMs;
		/// <summary>
		/// Set only while the bulk action assigns options, so OnTMImportOptionChanged does not open
		/// one dialog per item.
		/// </summary>
		private bool suppressImportDialogOpen;

		public ICollectionView TMInfos {get;}

		public override bool IsChangeAllOptionsVisible => true;

		public override bool IsChangeAllOptionsEnabled => tmInfos.Any();

		public ITranslationMemoriesPage Page {get; internal set;}

		public RelayCommand<PackageTMItemViewModel> ChangeImportTMCommand {get;}

		public TranslationMemoriesPageViewModel(
			bool isServer,
			WizardState wizardState,
			Func<IEnumerable<PackageTMItemViewModel>> initPackageTMs,
			Func<IEnumerable<ProjectTranslationMemoryItem>> initProjectTMs,
			Func<IEnumerable<TMGlobalInfo>> initLocalOrServerTMs)
			: base(wizardState)
		{
			this.isServer = isServer;

			// Saved items take precedence over fresh ones; a null factory or a null result falls
			// back to an empty array.
			tmInfos = wizardState.TranslationMemories
				?? initPackageTMs?.Invoke()?.ToArray()
				?? Array.Empty<PackageTMItemViewModel>();

			TMInfos = CollectionViewSource.GetDefaultView(tmInfos);

			this.initProjectTMs = initProjectTMs ?? throw new ArgumentNullException(nameof(initProjectTMs));
			this.initLocalOrServerTMs = initLocalOrServerTMs ?? throw new ArgumentNullException(nameof(initLocalOrServerTMs));

			foreach (var tmInfo in tmInfos)
				tmInfo.TMImportOptionChanged += OnTMImportOptionChanged;

			ChangeImportTMCommand = new RelayCommand<PackageTMItemViewModel>(ChangeImportTM);
		}

		public override void SaveState()
		{
			// Detaching before storing keeps this instance from reacting when a later page
			// instance reuses the stored items, since that instance's constructor subscribes
			// again.
			foreach (var tmInfo in tmInfos)
				tmInfo.TMImportOptionChanged -= OnTMImportOptionChanged;
			wizardState.TranslationMemories = tmInfos;
		}

		protected override void ChangeAllOptions()
		{
			base.ChangeAllOptions();

			var bulkImportResult = ShowBulkImportIntoDialog();
			if (bulkImportResult is null)
				return;

			foreach (var tmInfo in tmInfos)
				ChangeTMImportOption(tmInfo, bulkImportResult);

			TMInfos.Refresh();
		}

		private void OnTMImportOptionChanged(object sender, TMImportOptionChangedEventArgs e)
		{
			if (!(sender is PackageTMItemViewModel tmInfo))
				return;

			if (tmInfo.ImportOption != TMImportOption.ImportIntoTM || suppressImportDialogOpen)
				return;

			var importIntoTMItem = ShowImportIntoDialog(tmInfo);
			if (importIntoTMItem == null)
			{
				// Cancelling restores the prior option, and Refresh redraws the list so it shows
				// the restored value.
				tmInfo.ImportOption = e.OldValue;
				TMInfos.Refresh();
				return;
			}

			tmInfo.ImportInto = importIntoTMItem;
		}

		private void ChangeImportTM(PackageTMItemViewModel item)
		{
			// Lets the user change an item's target; cancelling keeps the current ImportInto.
			var tmItem = ShowImportIntoDialog(item);

			if (tmItem == null)
				return;

			item.ImportInto = tmItem;
		}

		private TranslationMemoryItem ShowImportIntoDialog(PackageTMItemViewModel item)
		{
			var controlViewModel = new ImportTranslationMemoryControlViewModel(
				isServer,
				item,
				initProjectTMs,
				initLocalOrServerTMs,
				item.ImportInto);

			return Page.ShowImportIntoDialog(controlViewModel);
		}

		private TMBulkActionResult ShowBulkImportIntoDialog()
		{
			if (!tmInfos.Any())
				return null;

			var controlViewModel = new ImportTranslationMemoryControlViewModel(isServer, tmInfos, initProjectTMs, initLocalOrServerTMs);
			// The bulk dialog takes IsRemote from the first item only.
			var result = Page.ShowBulkImportIntoDialog(controlViewModel, tmInfos.ElementAt(0).IsRemote);

			return result;
		}

		private void ChangeTMImportOption(PackageTMItemViewModel item, TMBulkActionResult result)
		{
			try
			{
				// The finally block resets the flag even if the assignment throws, so later
				// single-item changes still open the dialog.
				suppressImportDialogOpen = true;
				item.ImportOption = result.ImportOption;
			}
			finally
			{
				suppressImportDialogOpen = false;
			}

			if (result.ImportOption == TMImportOption.ImportIntoTM)
				item.ImportInto = result.TranslationMemoryItem;
		}
	}
}
