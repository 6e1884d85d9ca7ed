/*
 * Represents one termbase in either list of the selector. Its commands do no work themselves; they
 * pass the instance to the owning ITermbaseSelectorViewModel, which moves it between lists and
 * sets Rank. Rank of -1 means available, and any other value is the position in the project list.
 * CanAdd, CanRemove, CanMoveUp and CanMoveDown are derived from Rank and from the owner's project
 * count. A double click adds or removes the termbase depending on which list it is in.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
	public class TermbaseViewModel : ViewModelBase
	{
		private int rank;
		private bool visible;
		private ITermbaseSelectorViewModel termbaseSelectorViewModel;

		public RelayCommand AddTermbaseCommand { get; private set; }

		public RelayCommand RemoveTermbaseCommand { get; private set; }

		public RelayCommand MoveDownTermbaseCommand { get; private set; }

		public RelayCommand MoveUpTermbaseCommand { get; private set; }

		public RelayCommand<System.Windows.Input.MouseButtonEventArgs> DoubleClickTermbaseCommand { get; private set; }

		public RelayCommand ToggleUseInQACommand { get; private set; }

		public TermbaseViewModel(Guid id, string name, List<string> languages, string url, bool showLocation, bool useInQA, ITermbaseSelectorViewModel termbaseSelectorViewModel)
		{
			this.Id = id;
			this.Name = name;
			this.Languages = languages;
			this.Url = url;
			this.ShowLocation = showLocation;
			this.rank = -1;
			this.visible = true;
			this.UseForQA = useInQA;
			this.termbaseSelectorViewModel = termbaseSelectorViewModel;

			// These can-execute checks always return true; availability is exposed through the Can
			// properties instead.
			this.AddTermbaseCommand = new RelayCommand(this.addTermbaseExecute, () => true);
			this.RemoveTermbaseCommand = new RelayCommand(this.removeTermbaseExecute, () => true);
			this.MoveDownTermbaseCommand = new RelayCommand(this.moveDownTermbaseExecute, () => true);
			this.MoveUpTermbaseCommand = new RelayCommand(this.moveUpTermbaseExecute, () => true);
			// Only a double click runs the command; a single click has a ClickCount of 1 and is
			// refused.
			this.DoubleClickTermbaseCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(this.doubleClickTermbaseExecute, (arg) => arg.ClickCount == 2);
			this.ToggleUseInQACommand = new RelayCommand(this.toggleUseInQA, () => true);
		}

		public Guid Id { get; private set; }

		public string Name { get; private set; }

		public List<string> Languages { get; private set; }

		public string Url { get; private set; }

		public bool ShowLocation { get; private set; }

		public string DisplayName => this.ShowLocation ? $"[{Url}] {Name}" : Name;

		public string LanguageList
		{
			// Example: languages "en" and "de" give "(en, de)".
			get { return $"({string.Join(", ", this.Languages.ToArray())})"; }
		}

		public int Rank
		{
			get { return this.rank; }
			set
			{
				this.rank = value;
				// An empty name refreshes every binding, so the Can properties, which depend on
				// rank, are read again.
				RaisePropertyChanged(string.Empty);
			}
		}

		public bool CanAdd => this.rank == -1;

		public bool CanRemove => this.rank != -1;

		public bool CanMoveUp => this.rank > 0;

		/// <summary>
		/// Example: with 3 project termbases, ranks 0 and 1 can move down and rank 2 cannot; rank
		/// -1 never can.
		/// </summary>
		public bool CanMoveDown => (this.rank > -1) && (this.rank < (this.termbaseSelectorViewModel.ProjectTBCount - 1));

		public bool Visible
		{
			get { return this.visible; }
			set
			{
				this.visible = value;
				RaisePropertyChanged("Visible");
			}
		}

		/// <summary>
		/// This raises no PropertyChanged, so values assigned in code, as AddTermbase does, are not
		/// pushed to the view by this property.
		/// </summary>
		public bool UseForQA { get; set; }

		private void addTermbaseExecute()
		{
			this.termbaseSelectorViewModel.AddTermbase(this);
		}

		private void removeTermbaseExecute()
		{
			this.termbaseSelectorViewModel.RemoveTermbase(this);
		}

		private void moveDownTermbaseExecute()
		{
			this.termbaseSelectorViewModel.MoveDownTermbase(this);
		}

		private void moveUpTermbaseExecute()
		{
			this.termbaseSelectorViewModel.MoveUpTermbase(this);
		}

		private void doubleClickTermbaseExecute(System.Windows.Input.MouseButtonEventArgs arg)
		{
			// Rank -1 means the termbase is in the available list, so it is added; any other rank
			// removes it.
			if (this.rank == -1) addTermbaseExecute(); else removeTermbaseExecute();
		}

		private void toggleUseInQA()
		{
			this.termbaseSelectorViewModel.ToggleUseInQATermbase(this);
		}

		/// <summary>
		/// The owner implements this contract. CanMoveDown reads ProjectTBCount to find the last
		/// position.
		/// </summary>
		public interface ITermbaseSelectorViewModel
		{
			void AddTermbase(TermbaseViewModel model);

			void RemoveTermbase(TermbaseViewModel model);

			void MoveDownTermbase(TermbaseViewModel model);

			void MoveUpTermbase(TermbaseViewModel model);

			void ToggleUseInQATermbase(TermbaseViewModel model);

			int ProjectTBCount { get; }
		}
	}

}
