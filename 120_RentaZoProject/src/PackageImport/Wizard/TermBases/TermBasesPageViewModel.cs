/*
 * Holds the package termbases shown on the wizard page and their import choices. Items come from
 * saved wizard state if present, otherwise from the package source. Choosing the import-into
 * option for an item, or running the change command, opens the single-termbase dialog. The
 * change-all action opens the bulk dialog and applies its result to every item. Cancelling the
 * single dialog after an option change restores the previous option.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Project.PackageImport.Wizard.TermBases.BulkImportDialog;
using RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace RentaZo.Project.PackageImport.Wizard.TermBases
{
	internal class TermBasesPageViewModel : WizardPageViewModel
	{
		private readonly bool isServer;
		private readonly IReadOnlyCollection<PackageTBItemViewModel> tbInfos;
		private readonly Func<IEnumerable<TBGlobalInfo>> initProjectTBs;
		private readonly Func<IEnumerable<TBGlobalInfo>> initLocalOrServerTBs;
		/// <summary>
		/// Set only while a bulk result is applied, so the option change handler does not open the
		/// single dialog for each item.
		/// </summary>
		private bool suppressImportDialogOpen;

		public TermBasesPageViewModel(bool isServer, WizardState wizardState,
			Func<IEnumerable<PackageTBItemViewModel>> initPackageTBs,
			Func<IEnumerable<TBGlobalInfo>> initProjectTBs,
			Func<IEnumerable<TBGlobalInfo>> initLocalOrServerTBs)
			: base(wizardState)
		{
			this.isServer = isServer;

			// Saved state wins, so choices survive leaving and re-entering the page.
			tbInfos = wizardState.TermBases ?? initPackageTBs?.Invoke()?.ToArray() ?? Array.Empty<PackageTBItemViewModel>();
			TBInfos = CollectionViewSource.GetDefaultView(tbInfos);

			this.initProjectTBs = initProjectTBs ?? throw new ArgumentNullException(nameof(initProjectTBs));
			this.initLocalOrServerTBs = initLocalOrServerTBs ?? throw new ArgumentNullException(nameof(initLocalOrServerTBs));

			foreach (var item in tbInfos)
			{
				item.TBImportOptionChanged += OnTBImportOptionChanged;
			}

			ChangeImportTBCommand = new RelayCommand<PackageTBItemViewModel>(ChangeImportTB);
		}

		public ICollectionView TBInfos { get; }
		
		public override bool IsChangeAllOptionsVisible => true;
		public override bool IsChangeAllOptionsEnabled => tbInfos.Any();

		public ITermBasesPage Page { get; internal set; }

		public RelayCommand<PackageTBItemViewModel> ChangeImportTBCommand { get; }

		public override void SaveState()
		{
			foreach (var item in tbInfos)
			{
				// Handlers are removed before the items are stored, so items handed on through
				// wizardState carry no subscription to this instance.
				item.TBImportOptionChanged -= OnTBImportOptionChanged;
			}

			wizardState.TermBases = tbInfos;
		}

		protected override void ChangeAllOptions()
		{
			base.ChangeAllOptions();

			var result = ShowBulkImportIntoDialog();
			if (result == null)
			{
				return;
			}

			foreach (var item in tbInfos)
			{
				ChangeTBImportOption(item, result);
			}
			TBInfos.Refresh();
		}

		private void ChangeTBImportOption(PackageTBItemViewModel item, BulkImportDialog.TBBulkActionResult result)
		{
			try
			{
				// We do not want to come into the event handler, 
				// because it would open the "Open into another TB" dialog
				suppressImportDialogOpen = true;
				item.ImportOption = result.ImportOption;
			}
			finally
			{
				suppressImportDialogOpen = false;
			}

			// The target termbase only matters for the import-into option; other options leave
			// ImportInto as it was.
			if (result.ImportOption == TBImportOption.ImportIntoTB)
			{
				item.ImportInto = result.ImportIntoOption;
			}
		}

		private void OnTBImportOptionChanged(object sender, TBImportOptionChangedEventArgs e)
		{
			if (!(sender is PackageTBItemViewModel item))
			{
				return;
			}	

			if (item.ImportOption != TBImportOption.ImportIntoTB || suppressImportDialogOpen)
			{
				return;
			}

			var result = ShowImportIntoDialog(item);
			if (result == null)
			{
				// Cancelled: the old option is restored and the view is refreshed so the list
				// shows it again.
				item.ImportOption = e.OldValue;
				TBInfos.Refresh();
				return;
			}

			item.ImportInto = result;
		}

		private void ChangeImportTB(PackageTBItemViewModel item)
		{
			var result = ShowImportIntoDialog(item);
			if (result == null)
			{
				return;
			}

			item.ImportInto = result;
		}

		private ImportIntoTermBaseOptions ShowImportIntoDialog(PackageTBItemViewModel item)
		{
			// The current target, if any, is passed so the dialog opens with it preselected.
			var controlViewModel = new ImportTermbaseControlViewModel(isServer, item, initProjectTBs, initLocalOrServerTBs, 
				item.ImportInto?.TermBase);
			var result = Page.ShowImportIntoDialog(controlViewModel);
			return result;
		}

		private TBBulkActionResult ShowBulkImportIntoDialog()
		{
			var tbControlvModel = new ImportTermbaseControlViewModel(isServer, tbInfos, initProjectTBs, initLocalOrServerTBs);
			// This needs at least one item, which IsChangeAllOptionsEnabled also requires; the
			// first item's IsRemote stands for the whole set.
			var isRemote = tbInfos.ElementAt(0).IsRemote;
			var result = Page.ShowBulkImportIntoDialog(tbControlvModel, isRemote);
			return result;
		}
	}
}
