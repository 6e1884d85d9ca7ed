/*
 * Represents one selectable resource in the selector. Its display text is the name, with the
 * location in brackets when one is set, and an arrow postfix when the resource is reversed.
 * SelectDeselectCommand flips IsSelected, refreshes all bindings and reports the new state through
 * the callback given at construction. In ExactlyOne mode the command is disabled on a resource
 * that is already selected.
 */
using System;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
	internal class ResourceViewModel : ViewModelBase
	{
		private bool isSelected;
		private bool isReversed;
		private ResourceSelectorSelectionMode selectionMode;
		private ResouceSelectedStateChangedEventHandler selectedStateChanged;

		public ResourceViewModel(Guid resourceId, string resourceName, string location, bool isSelected, ResourceSelectorSelectionMode selectionMode, ResouceSelectedStateChangedEventHandler selectedStateChanged, bool isReversed)
		{
			this.ResourceId = resourceId;
			this.ResourceName = resourceName;
			this.Location = location;
			this.isSelected = isSelected;
			this.selectionMode = selectionMode;
			this.selectedStateChanged = selectedStateChanged;
			this.isReversed = isReversed;

			this.SelectDeselectCommand = new RelayCommand(this.selectDeselectExecute, this.selectDeselectCanExecute);
		}

		public RelayCommand SelectDeselectCommand { get; private set; }

		public Guid ResourceId { get; private set; }

		public string ResourceName { get; private set; }

		public string Location { get; private set; }

		public string ResourceNameWithLocation
		{
			get
			{
				return string.IsNullOrEmpty(Location)
					? ResourceName
					: $"[{Location}] {ResourceName}";
			}
		}

		public string Postfix => IsReversed ? "←" : string.Empty;

		public bool IsSelected
		{
			get { return this.isSelected; }
			set
			{
				this.isSelected = value;
				this.RaisePropertyChanged("IsSelected");
			}
		}

		public bool IsReversed
		{
			get { return this.isReversed; }
			set
			{
				this.isReversed = value;
				this.RaisePropertyChanged("IsReversed");
			}
		}

		private void selectDeselectExecute()
		{
			this.IsSelected = !this.IsSelected;
			// An empty property name tells bindings that every property may have changed.
			this.RaisePropertyChanged(string.Empty);
			// The callback must not be null; it runs after the local state has already been
			// flipped and announced.
			this.selectedStateChanged(ResourceId, this.IsSelected);
		}

		private bool selectDeselectCanExecute()
		{
			// Example: in ExactlyOne mode a selected resource returns false, so it cannot be
			// deselected directly; in any other mode this returns true regardless of selection.
			return (this.selectionMode != ResourceSelectorSelectionMode.ExactlyOne || !this.IsSelected);
		}

		internal delegate void ResouceSelectedStateChangedEventHandler(Guid resourceId, bool isSelected);
	}
}
