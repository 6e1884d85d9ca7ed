/*
 * Manages two termbase lists: available termbases that are not in the project (Termbases, narrowed
 * by name into FilteredTermbases) and the ordered project list. Each TermbaseViewModel calls back
 * through ITermbaseSelectorViewModel to add, remove, move or toggle itself. After each such change
 * the project list is converted to TermbaseInfo and passed whole to the onChanged callback; adds,
 * removes and moves also reindex Rank first. Rank doubles as state: -1 means available, and 0 to
 * n-1 give the project position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
	public class TermbaseSelectorViewModel : ViewModelBase, TermbaseViewModel.ITermbaseSelectorViewModel
	{
		private TermbaseSelectorContentInfo.OnProjectTermbasesChangedDelegate onChanged;
		private string filterText;

		public ObservableCollection<TermbaseViewModel> FilteredTermbases
		{
			// A new collection is built on every read, so the view updates only when a
			// FilteredTermbases change is raised.
			get { return new ObservableCollection<TermbaseViewModel>(this.Termbases.Where(tb => tb.Visible)); }
		}
		public ObservableCollection<TermbaseViewModel> Termbases { get; private set; }
		public ObservableCollection<TermbaseViewModel> ProjectTermbases { get; private set; }

		public TermbaseSelectorViewModel(TermbaseSelectorContentInfo contentInfo)
		{
			this.onChanged = contentInfo.OnChanged;
			this.filterText = string.Empty;
			this.Termbases = new ObservableCollection<TermbaseViewModel>();
			foreach (var tb in contentInfo.AvailableTermbases)
			{
				// Available termbases whose Id matches a project termbase are left out, so each
				// termbase appears in one list only. They start with UseForQA set to true.
				if (!contentInfo.ProjectTermbases.Any(ptb => ptb.Id.Equals(tb.Id)))
				{
					this.Termbases.Add(new TermbaseViewModel(tb.Id, tb.Name, tb.Languages, tb.Url, tb.ShowLocation, true, this));
				}
			}
			this.ProjectTermbases = new ObservableCollection<TermbaseViewModel>();
			foreach (var tb in contentInfo.ProjectTermbases)
			{
				this.ProjectTermbases.Add(new TermbaseViewModel(tb.Id, tb.Name, tb.Languages, tb.Url, tb.ShowLocation, tb.UseInQA, this));
			}
			// Only project termbases get ranks here; available ones keep the -1 set by their
			// constructor.
			updateRanks();
			TermBasesInProjectLabelText = RentaZoResourceManager.Instance.GetString(contentInfo.AddMissingTBLangFeatureIsAvailable
				? "TermbaseSelectorViewModel.TermBasesInProjectLabel.AddMissingLangFeatureAvailable.Text"
				: "TermbaseSelectorViewModel.TermBasesInProjectLabel.AddMissingLangFeatureNotAvailable.Text");

			this.Termbases.CollectionChanged += (s, e) => RaisePropertyChanged("FilteredTermbases");
			this.ProjectTermbases.CollectionChanged += (s, e) => RaisePropertyChanged("ProjectTBCount");
			// Listening to its own FilterText notification rebuilds FilteredTermbases after the
			// setter has updated each item's visibility.
			this.PropertyChanged += TermbaseSelectorViewModel_PropertyChanged;
		}

		public string FilterText
		{
			get { return this.filterText; }
			set
			{
				this.filterText = value;
				foreach (TermbaseViewModel tb in this.Termbases)
				{
					// Matching is a case-insensitive substring test. The filter "med" shows
					// "Medical Terms", and an empty or null filter shows everything.
					tb.Visible = string.IsNullOrEmpty(this.filterText) || tb.Name.ToLower().Contains(this.filterText.ToLower());
				}
				RaisePropertyChanged("FilterText");
			}
		}

		public int ProjectTBCount
		{
			get { return this.ProjectTermbases.Count; }
		}

		public string TermBasesInProjectLabelText { get; private set; }

		public void AddTermbase(TermbaseViewModel model)
		{
			this.Termbases.Remove(model);
			RaisePropertyChanged("Termbases");
			// A termbase moved into the project is always marked for QA, whatever its previous
			// flag was.
			model.UseForQA = true;
			this.ProjectTermbases.Add(model);
			updateRanks();
			RaisePropertyChanged("ProjectTermbases");
			this.onChanged(ProjectTermbases.Select(convertFromTBViewModel).ToList());
		}

		public void RemoveTermbase(TermbaseViewModel model)
		{
			this.ProjectTermbases.Remove(model);
			updateRanks();
			RaisePropertyChanged("ProjectTermbases");
			// Rank is set to -1 after updateRanks has reindexed the remaining items, which puts
			// the removed item back into the available state.
			model.Rank = -1;
			// Visibility is recomputed against the current filter, so a returned termbase stays
			// hidden if it does not match.
			model.Visible = string.IsNullOrEmpty(this.filterText) || model.Name.ToLower().Contains(this.filterText.ToLower());
			this.Termbases.Add(model);
			RaisePropertyChanged("Termbases");
			this.onChanged(ProjectTermbases.Select(convertFromTBViewModel).ToList());
		}

		public void MoveDownTermbase(TermbaseViewModel model)
		{
			// updateRanks keeps Rank equal to the list index, so it serves as the source position.
			// The item swaps with its next neighbour, and Rank + 1 must still be a valid index.
			this.ProjectTermbases.Move(model.Rank, model.Rank + 1);
			updateRanks();
			RaisePropertyChanged("ProjectTermbases");
			this.onChanged(ProjectTermbases.Select(convertFromTBViewModel).ToList());
		}

		public void MoveUpTermbase(TermbaseViewModel model)
		{
			// This mirrors MoveDownTermbase, and Rank - 1 must not be negative.
			this.ProjectTermbases.Move(model.Rank, model.Rank - 1);
			updateRanks();
			RaisePropertyChanged("ProjectTermbases");
			this.onChanged(ProjectTermbases.Select(convertFromTBViewModel).ToList());
		}

		public void AddCreatedTermbase(TermbaseInfo termbase)
		{
			// A newly created termbase goes into the available list with its location hidden and
			// keeps its own UseInQA flag.
			this.Termbases.Add(new TermbaseViewModel(termbase.Id, termbase.Name, termbase.Languages, termbase.Url, false, termbase.UseInQA, this));
			RaisePropertyChanged("Termbases");
		}

		public void ToggleUseInQATermbase(TermbaseViewModel model)
		{
			// The flag is not changed here; this only reports the list, so the new UseForQA value
			// must already be on the model.
			this.onChanged(ProjectTermbases.Select(convertFromTBViewModel).ToList());
		}

		private void updateRanks()
		{
			for (int i = 0; i < this.ProjectTermbases.Count; ++i)
			{
				this.ProjectTermbases[i].Rank = i;
			}
		}

		private TermbaseInfo convertFromTBViewModel(TermbaseViewModel termbase)
		{
			// Converted entries always have ShowLocation set to false, whatever the model's own
			// ShowLocation is.
			return new TermbaseInfo(termbase.Id, termbase.Name, termbase.Languages, termbase.Url, false, termbase.UseForQA);
		}

		private void TermbaseSelectorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "FilterText") RaisePropertyChanged("FilteredTermbases");
		}
	}
}
