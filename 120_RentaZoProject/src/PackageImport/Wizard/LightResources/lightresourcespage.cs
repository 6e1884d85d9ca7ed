/*
 * Backs the wizard page that lists a package's light resources with a checkbox per item and a
 * three-state select-all box. The view model takes its items from the saved wizard state when
 * there is one, otherwise from the supplied factory, and SaveState writes the same collection back
 * so selections survive page navigation. Each item's IsSelected change notifies SelectAll, except
 * while SelectAll is itself setting every item; a flag suppresses those changes so only one
 * notification is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models.Package;

namespace RentaZo.Project.PackageImport.Wizard.LightResources
{
	internal partial class LightResourcesPage : WizardPage
	{
		public LightResourcesPage()
		{
			this.InitializeComponent();

			if (!WPFDesignHelper.IsDesigning())
			{
				// Localize the controls.
				ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}
	}

	internal class LightResourcesPageViewModel : WizardPageViewModel
	{
		private readonly IReadOnlyCollection<PackageLightResourceItemViewModel> lightResources;
		private bool suppressItemSelectionChanges;

		public LightResourcesPageViewModel(
			WizardState wizardState,
			Func<IEnumerable<PackageLightResourceItemViewModel>> initPackageResourcess)
			: base(wizardState)
		{
			// Saved state wins over running the factory again; a null factory gives an empty
			// array.
			this.lightResources = wizardState.LightResources
				?? initPackageResourcess?.Invoke().ToArray()
				?? Array.Empty<PackageLightResourceItemViewModel>();

			LightResources = CollectionViewSource.GetDefaultView(this.lightResources);

			foreach (var item in this.lightResources)
			{
				// Listening to each item lets a single checkbox click refresh the select-all
				// state.
				item.PropertyChanged += this.OnItemPropertyChanged;
			}
		}

		public ICollectionView LightResources { get; }

		public override void SaveState() => wizardState.LightResources = this.lightResources;

		/// <summary>
		/// True when every item is selected, false when none is or the list is empty, and null when
		/// the selection is mixed.
		/// </summary>
		public bool? SelectAll
		{
			get
			{
				if (this.lightResources.Count == 0)
				{
					return false;
				}

				if (this.lightResources.All(r => r.IsSelected))
				{
					return true;
				}

				if (this.lightResources.All(i => !i.IsSelected))
				{
					return false;
				}

				return null;
			}

			set
			{
				// The bound value is ignored and the current state is flipped, with mixed treated
				// as false. For example, 2 of 3 selected gives null, which becomes false and is
				// flipped to true, so all three items become selected.
				value = !SelectAll.GetValueOrDefault();
				try
				{
					suppressItemSelectionChanges = true;
					foreach (var resource in this.lightResources)
					{
						resource.IsSelected = value.Value;
					}
				}
				finally
				{
					// Reset in finally so a throwing setter cannot leave item changes muted.
					suppressItemSelectionChanges = false;
				}

				// One notification after the loop replaces the per-item ones suppressed above.
				RaisePropertyChanged(nameof(this.SelectAll));
			}
		}

		private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (suppressItemSelectionChanges)
			{
				return;
			}

			if (e.PropertyName == nameof(PackageLightResourceItemViewModel.IsSelected))
			{
				RaisePropertyChanged(nameof(this.SelectAll));
			}
		}
	}

	/// <summary>
	/// Wraps one package light resource for display, copying its name, language display name and
	/// raw and displayed type at construction; only IsSelected changes afterwards.
	/// </summary>
	internal class PackageLightResourceItemViewModel : ViewModelBase
	{
		private bool isSelected;

		public PackageLightResourceItemViewModel(
			PackageLightResource lightResource,
			ImportActionTypes importAction,
			bool isSelected = true)
		{
			// Checked first because every following line reads from the resource.
			this.OriginalInfo = lightResource ?? throw new ArgumentNullException(nameof(lightResource));
			Name = lightResource.Name;
			Language = new Language(lightResource.LanguageCode).DisplayName;
			Type = lightResource.Type;
			DisplayedType = ResourceUI.GetResourceItemName(lightResource.Type);
			IsSelected = isSelected;
			ImportAction = importAction;
		}

		public PackageLightResource OriginalInfo { get; }

		public string Name { get; }

		public string Language { get; }

		public string Type { get; }

		public string DisplayedType { get; }

		public bool IsSelected
		{
			get => this.isSelected;
			set => Set(ref this.isSelected, value, nameof(this.IsSelected));
		}

		public ImportActionTypes ImportAction { get; }
	}
}
