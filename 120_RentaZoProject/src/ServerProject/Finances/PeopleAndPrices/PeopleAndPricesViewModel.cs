/*
 * View model for the people-and-prices list in a server project's finances view, where each row
 * holds an optional translator, first reviewer and second reviewer, each with price data. update
 * builds the hierarchy from the raw data, carries over selection and expansion, and sets one price
 * display format for all rows. Commands refresh through the owning FinancesViewModel, search again
 * for best pricing strategies either locally against PricingStrategiesTestData or on the server
 * through a job, and edit the keywords used in that search. Saved keywords go into the server
 * project document, which is then flagged as changed. Issues counts vendors lacking a language
 * pair or a price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;
using GalaSoft.MvvmLight.Command;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using System.Windows.Forms;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
	/// <summary>
	/// Rows are PeopleAndPricesItemViewModel objects taken from SuspendableObservableCollection;
	/// each of the three role slots may be null, and every loop below checks each slot on its own.
	/// </summary>
	class PeopleAndPricesViewModel : HierarchicalListViewViewModel
	{
		private FinancesViewModel financesViewModel;
		private List<PeopleAndPricesItemViewModel> items;
		private List<PersonAndPriceRawDataItem> rawData;
		private Dictionary<int, UserWithPrice> changedItems;	// changed data goes here, so that FinancesViewModel can save it (if needed) when IsDirty flag is set (ie. on save)

		string keywords = string.Empty;
        string tempKeywords = string.Empty;

		/// <summary>
		/// True only between ModifyKeywordsCommand and a save or Escape; the save and key handlers
		/// do nothing while it is false.
		/// </summary>
		private bool areKeywordsEditable;

		/// <summary>
		/// Chained by both public constructors, so the commands and changedItems exist before
		/// update runs.
		/// </summary>
		private PeopleAndPricesViewModel()
			: base(false)
		{
			this.RefreshCommand = new RelayCommand(() => executeRefreshData());
			this.SearchAgainAllCommand = new RelayCommand(() => executeSearchAgainAll());
			this.SearchAgainSelectedCommand = new RelayCommand(() => executeSearchAgainSelected());
			this.ModifyKeywordsCommand = new RelayCommand(() => executeModifyKeywords());
			this.SaveKeywordsCommand = new RelayCommand(() => executeSaveKeywords());
            this.KeywordsKeyDownCommand = new RelayCommand<KeyEventArgs>((e) => executeKeywordsKeyDown(e));
			changedItems = new Dictionary<int, UserWithPrice>();
		}

		public PeopleAndPricesViewModel(List<PersonAndPriceRawDataItem> rawData, Guid serverProjectGuid, string serverUrl, string keywords, string sourceLanguageCode, string defaultCurrency) : this()
		{
			this.rawData = rawData;
			this.ServerProjectGuid = serverProjectGuid;
			this.ServerUrl = serverUrl;
			this.keywords = keywords;
			this.SourceLanguageCode = sourceLanguageCode;
			this.DefaultCurrency = defaultCurrency;

			update();
		}

		public PeopleAndPricesViewModel(List<PersonAndPriceRawDataItem> rawData, Guid serverProjectGuid, string serverUrl, string keywords, string sourceLanguageCode, string defaultCurrency, FinancesViewModel financesViewModel)
			: this(rawData, serverProjectGuid, serverUrl, keywords, sourceLanguageCode, defaultCurrency)
		{
			// Set only after the chained constructor has already run update, so update must not
			// rely on financesViewModel.
			this.financesViewModel = financesViewModel;
		}

		// test data for testing without the Navision back-end
		internal List<PricingStrategy> PricingStrategiesTestData
		{
			get;
			set;
		}

		/// <summary>
		/// A user with several rows or roles is counted once per issue, because entries are grouped
		/// by UserId and a group counts if any entry has the flag. With no issues the result is an
		/// empty string, and with both issues the two texts are joined with " | ".
		/// </summary>
		public string Issues
		{
			get
			{
				List<PersonAndPriceViewModel> listOfPeopleAndPrices = new List<PersonAndPriceViewModel>();
				foreach (PeopleAndPricesItemViewModel item in this.SuspendableObservableCollection)
				{
					if (item.Translator != null)
					{
						listOfPeopleAndPrices.Add(item.Translator);
					}
					if (item.Reviewer1 != null)
					{
						listOfPeopleAndPrices.Add(item.Reviewer1);
					}
					if (item.Reviewer2 != null)
					{
						listOfPeopleAndPrices.Add(item.Reviewer2);
					}
				}

				int invalidPeopleAndPricesCount = listOfPeopleAndPrices
					.GroupBy(p => p.UserId)
					.Count(g => g.Any(item => item.PriceAvailability == PriceAvailabilities.NoLTPair));

				int withoutPriceCount = listOfPeopleAndPrices
					.GroupBy(p => p.UserId)
					.Count(g => g.Any(item => item.PriceAvailability == PriceAvailabilities.NoPrice));

				string[] issues = new string[]
				{
					invalidPeopleAndPricesCount > 0 ?
						string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.PeopleAndPrices.UnpairedVendorsIssueText"), invalidPeopleAndPricesCount) :
						null,
					withoutPriceCount > 0 ?
						string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.PeopleAndPrices.NoPriceForVendorsIssueText"), withoutPriceCount) :
						null
				};

				return string.Join(" | ", issues.Where(issue => issue != null));
			}
		}

		public List<PeopleAndPricesItemViewModel> Items
		{
			get { return items; }
		}

		public override double NameColumnInitialWidth
		{
			get
			{
				return 110;
			}
		}

		public Dictionary<int, UserWithPrice> ChangedItems
		{
			get { return changedItems; }
		}

		public Guid ServerProjectGuid
		{
			get;
			set;
		}

		public string ServerUrl
		{
			get;
			set;
		}

		public string Keywords
		{
			get 
			{ 
				return keywords; 
			}
			set 
			{
				keywords = value;
				this.RaisePropertyChanged("Keywords");
			}
		}

		public string SourceLanguageCode
		{
			get;
			set;
		}

		public string DefaultCurrency
		{
			get;
			set;
		}

		public bool AreKeywordsEditable
		{
			get 
			{ 
				return areKeywordsEditable; 
			}
			set
			{
				this.areKeywordsEditable = value;
				this.RaisePropertyChanged("AreKeywordsEditable");
			}
		}

		public RelayCommand RefreshCommand
		{
			get;
			private set;
		}

		public RelayCommand SearchAgainAllCommand
		{
			get;
			private set;
		}

		public RelayCommand SearchAgainSelectedCommand
		{
			get;
			private set;
		}

		public RelayCommand ModifyKeywordsCommand
		{
			get;
			private set;
		}

		public RelayCommand SaveKeywordsCommand
		{
			get;
			private set;
		}

        public RelayCommand<KeyEventArgs> KeywordsKeyDownCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// The hierarchy is rebuilt from scratch each time, so selection and expansion are saved
		/// before ClearItems and applied afterwards. A new item regains its state only when its
		/// GetHashCode equals that of an old item.
		/// </summary>
		private void update()
		{
			PeopleAndPricesHierarchyCreationStrategy strategy = new PeopleAndPricesHierarchyCreationStrategy(rawData);
			this.HierarchyCreationStrategy = strategy;

			HashSet<int> selectedHashCodes = new HashSet<int>();
			HashSet<int> expandedHashCodes = new HashSet<int>();
            foreach (HierarchicalListViewItemViewModelBase item in this.suspendableObservableCollection)
            {
                int hashCode = item.GetHashCode();
                if (item.IsSelected)
                {
                    selectedHashCodes.Add(hashCode);
                }
                if (item.NodeType == NodeTypeEnum.Group && item.IsExpanded)
                {
                    expandedHashCodes.Add(hashCode);
                }
            }

            this.ClearItems();
            this.AddItemRangeRecursively(this.CreateHierarchy(), 1);

            // Restore selection and expanding

			foreach (HierarchicalListViewItemViewModelBase item in this.suspendableObservableCollection)
            {
                int hashCode = item.GetHashCode();
                if (selectedHashCodes.Contains(hashCode))
                {
                    item.IsSelected = true;
                }
                // Expansion is restored only for groups that still have children after the
                // rebuild.
                if (item.NodeType == NodeTypeEnum.Group && expandedHashCodes.Contains(hashCode) && item.HasItems)
                {
					item.IsExpanded = true;
				}
            }

			// Price formats are set last, after the rows exist, because setPriceDecimals writes to
			// the rows now in the collection.
			items = strategy.Items;

			int numberOfDecimals = determineNumberOfDecimals();
			setPriceDecimals(numberOfDecimals);
		}

		/// <summary>
		/// Used only by the local search path, which runs only when PricingStrategiesTestData is
		/// non-null. A missing VendorLTId is passed as Guid.Empty, and the language pair combines
		/// the project's source code with the row's target code.
		/// </summary>
		private PricingStrategy determineBestFittingStrategy(PersonAndPriceViewModel personAndPrice, UC3ProjectActivities activity, Bridarix.Utils.Language targetLanguage)
		{
			return PricingStrategyFitnessHelper.DetermineBestFittingPricingStrategy(
				PricingStrategiesTestData.ToArray(), personAndPrice.VendorLTId ?? Guid.Empty, personAndPrice.VendorLTType, activity, new LanguagePair(new Language(SourceLanguageCode), new Language(targetLanguage.LangCode)), Keywords);
		}

		/// <summary>
		/// A null id array means every role; a non-null array limits the search to roles whose
		/// PeopleAndPricesId it contains, so an empty array matches nothing.
		/// </summary>
		private void searchAgain(int[] peopleAndPricesIds)
		{
			int numberOfDecimals = 2;

			if (PricingStrategiesTestData != null)
			{
				bool searchForAll = (peopleAndPricesIds == null);

				// Entries flagged NoLTPair are skipped in every role. Each matched role is
				// replaced by a new PersonAndPriceViewModel holding the best strategy, with the
				// vendor LT id and type copied from the old one.
				foreach (PeopleAndPricesItemViewModel data in this.SuspendableObservableCollection)
				{
					// temporary solution for missing LT-culture pairs for language variants
					if (data.Translator != null && data.Translator.PriceAvailability != PriceAvailabilities.NoLTPair)
					{
						if (searchForAll || peopleAndPricesIds.Contains(data.Translator.PeopleAndPricesId))
						{
							PricingStrategy bestFittingTranslatorStrategy = determineBestFittingStrategy(data.Translator, UC3ProjectActivities.Translator, data.Language);
							numberOfDecimals = getPriceDecimals(bestFittingTranslatorStrategy.UnitPrice);

							data.Translator = new PersonAndPriceViewModel(data.Translator.UserId, data.Translator.Username, data.Translator.PeopleAndPricesId, bestFittingTranslatorStrategy) 
							{ 
								VendorLTId = data.Translator.VendorLTId,
								VendorLTType = data.Translator.VendorLTType
							};
						}
					}

					// temporary solution for missing LT-culture pairs for language variants
					if (data.Reviewer1 != null && data.Reviewer1.PriceAvailability != PriceAvailabilities.NoLTPair)
					{
						if (searchForAll || peopleAndPricesIds.Contains(data.Reviewer1.PeopleAndPricesId))
						{
							PricingStrategy bestFittingEditorStrategy = determineBestFittingStrategy(data.Reviewer1, UC3ProjectActivities.Reviewer1, data.Language);
							numberOfDecimals = getPriceDecimals(bestFittingEditorStrategy.UnitPrice);

							data.Reviewer1 = new PersonAndPriceViewModel(data.Reviewer1.UserId, data.Reviewer1.Username, data.Reviewer1.PeopleAndPricesId, bestFittingEditorStrategy) 
							{ 
								VendorLTId = data.Reviewer1.VendorLTId,
								VendorLTType = data.Reviewer1.VendorLTType
							};
						}

					}

						// temporary solution for missing LT-culture pairs for language variants
					if (data.Reviewer2 != null && data.Reviewer2.PriceAvailability != PriceAvailabilities.NoLTPair)
					{
						if (searchForAll || peopleAndPricesIds.Contains(data.Reviewer2.PeopleAndPricesId))
						{
							PricingStrategy bestFittingReviewer2Strategy = determineBestFittingStrategy(data.Reviewer2, UC3ProjectActivities.Reviewer2, data.Language);
							numberOfDecimals = getPriceDecimals(bestFittingReviewer2Strategy.UnitPrice);

							data.Reviewer2 = new PersonAndPriceViewModel(data.Reviewer2.UserId, data.Reviewer2.Username, data.Reviewer2.PeopleAndPricesId, bestFittingReviewer2Strategy) 
							{ 
								VendorLTId = data.Reviewer2.VendorLTId,
								VendorLTType = data.Reviewer2.VendorLTType
							};
						}
					}

					// numberOfDecimals holds the decimals of the most recently recomputed price,
					// not a maximum, and is applied to all rows after each row is processed.
					setPriceDecimals(numberOfDecimals);
				}

				// The local path ends here, so the server is never contacted while test data is
				// set.
				RefreshIssues();

				return;
			}

			// Without a server URL the search does nothing at all.
			if (string.IsNullOrEmpty(ServerUrl))
			{
				return;
			}

			// The id array, null included, is passed on to the server job, which runs under a
			// progress form before the data is reloaded and the format is recomputed.
			LTRecalculateBestPricingStrategiesJob job = new LTRecalculateBestPricingStrategiesJob(ServerUrl, ServerProjectGuid, peopleAndPricesIds, Keywords);
			ClientJobExecuter.ExecuteWithProgressForm(job, ThreadParentFormHelper.CurrentThreadsParentForm);

			executeRefreshData();

			numberOfDecimals = determineNumberOfDecimals();
			setPriceDecimals(numberOfDecimals);
		}

		/// <summary>
		/// Starts at 2 and keeps the largest count over all priced roles. A role's price is its
		/// flat fee when IsFlatFee is set, otherwise its strategy's unit price, or zero with no
		/// strategy. Because getPriceDecimals returns only 2 or 4, the loop stops at the first
		/// value above 2.
		/// </summary>
		private int determineNumberOfDecimals()
		{
			if (this.SuspendableObservableCollection == null)
			{
				return 0;
			}

			int numberOfDecimals = 2;
			foreach (PeopleAndPricesItemViewModel item in this.SuspendableObservableCollection)
			{
				if (item.Reviewer1 != null && item.Reviewer1.PriceAvailability != PriceAvailabilities.NoPrice)
				{
					numberOfDecimals = Math.Max(numberOfDecimals, getPriceDecimals(item.Reviewer1.IsFlatFee ? item.Reviewer1.FlatFeeAmount : item.Reviewer1.PricingStrategy == null ? decimal.Zero : item.Reviewer1.PricingStrategy.UnitPrice));
				}
				
				if (item.Reviewer2 != null && item.Reviewer2.PriceAvailability != PriceAvailabilities.NoPrice)
				{
					numberOfDecimals = Math.Max(numberOfDecimals, getPriceDecimals(item.Reviewer2.IsFlatFee ? item.Reviewer2.FlatFeeAmount : item.Reviewer2.PricingStrategy == null ? decimal.Zero : item.Reviewer2.PricingStrategy.UnitPrice));
				}

				if (item.Translator != null && item.Translator.PriceAvailability != PriceAvailabilities.NoPrice)
				{
					numberOfDecimals = Math.Max(numberOfDecimals, getPriceDecimals(item.Translator.IsFlatFee ? item.Translator.FlatFeeAmount : item.Translator.PricingStrategy == null ? decimal.Zero : item.Translator.PricingStrategy.UnitPrice));
				}

				if (numberOfDecimals > 2)
				{
					break;
				}
			}

			return numberOfDecimals;
		}

		/// <summary>
		/// Maps a price to 2 or 4 display decimals. Zero and negative numbers skip the loop and
		/// give 2, 0.5 counts 1 place and gives 2, and any exception in the loop gives 4.
		/// </summary>
		private int getPriceDecimals(decimal number)
		{
			int numberOfDecimals = 0;

			try
			{
				decimal divider = 1.0m;

				if (number > 0.0m)
				{
					// numberOfDecimals is the real count of decimal places, since the first check
					// multiplies by 1: 0.125 leaves the loop at divider 1000 with a
					// count of 3.
					while ((number * divider) % 1 != 0.0m)
					{
						divider *= 10.0m;
						numberOfDecimals++;
					}
				}
			}
			catch
			{
				return 4;
			}

			if (numberOfDecimals <= 2)
			{
				return 2;
			}

			return 4;
		}

		/// <summary>
		/// The builder is created with capacity 2 + numberOfDecimals, and zeros are added until
		/// that length is reached: 2 gives "0.00" and 4 gives "0.0000".
		/// </summary>
		private void setPriceDecimals(int numberOfDecimals)
		{
			StringBuilder decimalsString = new StringBuilder("0.", 2 + numberOfDecimals);
			for (int i = 0; i < decimalsString.Capacity - 2; i++)
			{
				decimalsString.Append("0");
			}
			string precisionFormat = decimalsString.ToString();

			foreach (PeopleAndPricesItemViewModel item in this.SuspendableObservableCollection)
			{
				if (item.Reviewer1 != null)
				{
					item.Reviewer1.PriceFormatString = precisionFormat;
				}

				if (item.Reviewer2 != null)
				{
					item.Reviewer2.PriceFormatString = precisionFormat;
				}

				if (item.Translator != null)
				{
					item.Translator.PriceFormatString = precisionFormat;
				}
			}
		}


		/// <summary>
		/// Does nothing when no FinancesViewModel was supplied.
		/// </summary>
		private void executeRefreshData()
		{
			if (this.financesViewModel != null)
			{
                // Invalidate the local cache and reload all people and prices from the server
				this.financesViewModel.InvalidatePeopleAndPrices();
                this.financesViewModel.Refresh();
			}
		}

		/// <summary>
		/// Needs financesViewModel to be set. A false answer from WarnUserOfPendingChanges cancels
		/// the search before the confirmation dialog is shown.
		/// </summary>
		private void executeSearchAgainAll()
		{
			if (!this.financesViewModel.WarnUserOfPendingChanges())
			{
				return;
			}

			if (MessageBox.Show(
				ThreadParentFormHelper.CurrentThreadsParentForm,
				RentaZoResourceManager.Instance.GetString("ServerProject.PeopleAndPrices.ConfirmSearchAgainBestPrices.Message"),
				RentaZoResourceManager.Instance.GetString("ServerProject.PeopleAndPrices.ConfirmSearchAgainBestPrices.Caption"),
				MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// Pass it a null instead of the list of all IDs 
				searchAgain(null);
			}
		}

		/// <summary>
		/// Each role is added according to its own selection flag, so one row can add one, two or
		/// all three roles.
		/// </summary>
		private void executeSearchAgainSelected()
		{
			if (!this.financesViewModel.WarnUserOfPendingChanges())
			{
				return;
			}

			// we need PeopleAndPricesIds in order to select items through API from server...
			List<PersonAndPriceViewModel> selectedPersonAndRolesToSearchPricesFor = new List<PersonAndPriceViewModel>();
			foreach (PeopleAndPricesItemViewModel data in this.SuspendableObservableCollection)
			{
				if (data.IsTranslationSelected)
				{
					selectedPersonAndRolesToSearchPricesFor.Add(data.Translator);
				}

				if (data.IsReview1Selected)
				{
					selectedPersonAndRolesToSearchPricesFor.Add(data.Reviewer1);
				}

				if (data.IsReview2Selected)
				{
					selectedPersonAndRolesToSearchPricesFor.Add(data.Reviewer2);
				}
			}

			int[] selectedPeopleAndPriceIds = selectedPersonAndRolesToSearchPricesFor.Select(i => i.PeopleAndPricesId).ToArray();
			searchAgain(selectedPeopleAndPriceIds);
		}

		/// <summary>
		/// The current text is kept in tempKeywords so that Escape can restore it.
		/// </summary>
		private void executeModifyKeywords()
		{
			this.tempKeywords = this.Keywords;
			this.AreKeywordsEditable = true;
		}

		/// <summary>
		/// Each exit leaves edit mode and clears the snapshot. Only changed keywords reach the
		/// document, and the changed flag is set only when they differ from the stored LT project
		/// keywords. No price search is started here.
		/// </summary>
		private void executeSaveKeywords()
		{
			if (!this.AreKeywordsEditable)
			{
                this.tempKeywords = string.Empty;
				return;
			}

			if (this.Keywords == this.tempKeywords)
			{
                this.tempKeywords = string.Empty;
				this.AreKeywordsEditable = false;
				return;
			}

			this.tempKeywords = string.Empty;
			this.AreKeywordsEditable = false;

			// Without a FinancesViewModel or document, the new keywords stay in this view model
			// only.
			ServerProjectDocument currentSPDocument = this.financesViewModel?.SPDocument;
			if (currentSPDocument == null)
			{
				return;
			}

			LTClientProjectInfo spLtProjectInfo = currentSPDocument.ServerProjectDetailedInfo.LTProjectInfo;
			if (spLtProjectInfo.Keywords != this.Keywords)
			{
				spLtProjectInfo.Keywords = this.Keywords;
				currentSPDocument.SetChangedFlag(spLtProjectInfo);
			}
		}

		private void executeKeywordsKeyDown(KeyEventArgs e)
		{
			if (!this.AreKeywordsEditable)
			{
				return;
			}

			// Return only clears keyboard focus and stays in edit mode; Escape restores the
			// snapshot and leaves edit mode without saving.
			if (e.Key == Key.Return)
			{
				Keyboard.ClearFocus();
				
				return;
			}

			if (e.Key == Key.Escape)
			{
                this.Keywords = this.tempKeywords;
				this.AreKeywordsEditable = false;

				Keyboard.ClearFocus();
			}

		}

		/// <summary>
		/// Raises the change notification so the view reads Issues again; the local search path
		/// calls this after updating roles.
		/// </summary>
		internal void RefreshIssues()
		{
            this.RaisePropertyChanged("Issues");
		}
	}
}
