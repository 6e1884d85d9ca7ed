using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Security.LT;
using ViewModelBase = GalaSoft.MvvmLight.ViewModelBase;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
	/// <summary>
	/// ViewModel for the Supplier Portal price offer selector
	/// </summary>
	public class SPPriceOfferSelectorViewModel : ViewModelBase
	{
		#region Construction
		public SPPriceOfferSelectorViewModel(string serverUrl, List<PricingStrategy> pricingStrategies, Guid vendorLTId, LTUserType vendorLTType,
			UC3ProjectActivities activity, PricingStrategyLanguagePair languagePair, string keywords, string username, string defaultCurrency)
		{
			this.serverUrl = serverUrl;
			ListViewItemSelectCommand = new RelayCommand(executeItemSelect, itemSelectCanExecute);
			SearchTextChangeCommand = new RelayCommand(executeSearchOffers, searchOffersCanExecute);
			Initialize(pricingStrategies, vendorLTId, vendorLTType, activity, languagePair, keywords, username, defaultCurrency, serverUrl);
		}
		#endregion Construction

		#region Properties
		public List<SPPriceOfferViewModel> AllPriceOffers
		{
			get { return this.allPriceOffers; }
			set { this.Set(() => this.AllPriceOffers, ref this.allPriceOffers, value); }
		}
		private List<SPPriceOfferViewModel> allPriceOffers;

		public List<SPPriceOfferViewModel> PriceOffers
		{
			get { return this.priceOffers; }
			set { this.Set(() => this.PriceOffers, ref this.priceOffers, value); }
		}
		private List<SPPriceOfferViewModel> priceOffers;

		public SPPriceOfferViewModel Offer
		{
			get { return this.offer; }
			set { this.Set(() => this.Offer, ref this.offer, value); }
		}
		private SPPriceOfferViewModel offer;

		public string SearchText
		{
			get { return this.searchText; }
			set { this.Set(() => this.SearchText, ref this.searchText, value); }
		}
		private string searchText = string.Empty;

		public bool IsFlatFeeActive
		{
			get { return this.isFlatFeeActive; }
			set { this.Set(() => this.IsFlatFeeActive, ref this.isFlatFeeActive, value); }
		}
		private bool isFlatFeeActive;

		public bool IsOtherExpanded
		{
			get { return this.isOtherExpanded; }
			set { this.Set(() => this.IsOtherExpanded, ref this.isOtherExpanded, value); }
		}
		private bool isOtherExpanded;

		public string Keywords
		{
			get { return this.keywords; }
			set { this.Set(() => this.Keywords, ref this.keywords, value); }
		}

		public RelayCommand ListViewItemSelectCommand { get; private set; }
		public RelayCommand SearchTextChangeCommand { get; private set; }

		#endregion Properties

		#region Private Methods
		/// <summary>
		/// ListViewItemSelectCommand's CanExecute
		/// </summary>
		private bool itemSelectCanExecute()
		{
			return true;
		}

		/// <summary>
		/// SearchTextChangeCommand's CanExecute
		/// </summary>
		private bool searchOffersCanExecute()
		{
			return true;
		}

		/// <summary>
		/// ListViewItemSelectCommand's Execute
		/// </summary>
		private void executeItemSelect()
		{
			//If its null when nothing is selected the first item should be selected
			if (this.Offer == null && this.PriceOffers.Count > 0)
			{
				this.Offer = this.PriceOffers[0];
			}

			if (this.Offer != null)
			{
				//If we are in the other category we should check for the flat fee's price
				if (this.Offer.IsOther)
				{
					//We do this because flat fee should be sorted to top
					List<SPPriceOfferViewModel> offers = this.AllPriceOffers.Where(o => !o.IsFlatFee && !o.IsOther).ToList();
					var s = this.AllPriceOffers.FirstOrDefault(o => o.IsFlatFee);
					offers.Insert(0, s);

					// PriceOffers is bound to the view, so the list is replaced on the UI thread.
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						this.PriceOffers = offers;
					});
					this.IsOtherExpanded = true;
				}

				// IsFlatFeeActive mirrors whether the current selection is the flat fee.
				if (this.Offer.IsFlatFee)
				{
					this.IsFlatFeeActive = true;
				}
				else
				{
					this.IsFlatFeeActive = false;
				}
			}
		}

		/// <summary>
		/// SearchTextChangeCommand's Execute
		/// </summary>
		private void executeSearchOffers()
		{
			string upperText = this.SearchText.ToUpper();

			// The search ignores case. Because SearchText starts empty, an empty search matches
			// every offer that has vendor details.
			List<SPPriceOfferViewModel> offers = this.AllPriceOffers.Where(o => !o.IsFlatFee && o.Details != null && o.Details.DisplayVendor.ToUpper().Contains(upperText)
				|| !String.IsNullOrEmpty(o.Description) && o.Description.ToUpper().Contains(upperText)).ToList();

			// The flat fee is always put first, whether or not it matches the search text. The
			// "other" row is never included.
			var s = this.AllPriceOffers.Where(o => o.IsFlatFee).FirstOrDefault();
			offers.Insert(0, s);
			this.PriceOffers = offers;
		}

		#endregion Private Methods

		#region Public Methods
		public void Initialize(List<PricingStrategy> pricingStrategies, Guid vendorLTId, LTUserType vendorLTType,
			UC3ProjectActivities activity, PricingStrategyLanguagePair languagePair, string keywords, string username, string defaultCurrency, string serverUrl)
		{
			this.activity = activity;
			this.vendorLTId = vendorLTId;
			this.vendorLTType = vendorLTType;
			this.languagePair = languagePair;
			this.keywords = keywords;
			this.username = username;
			this.defaultCurrency = defaultCurrency;
			this.serverUrl = serverUrl;

			// The fields above must be set first, because expandAllPriceOffers reads username,
			// activity, languagePair, defaultCurrency and serverUrl to build the flat fee.
			List<SPPriceOfferViewModel> convPricingStrategies = convertPriceOffers(pricingStrategies);

			//Expand all price offerss
			expandAllPriceOffers(convPricingStrategies);

			//Calculate points based on weights set
			CalculatePriceOfferPoints(vendorLTId, vendorLTType, activity, languagePair);
		}

		/// <summary>
		/// Calculates price offer points based on diffrent offers
		/// </summary>
		public void CalculatePriceOfferPoints(Guid vendorLTId, LTUserType vendorLTType, UC3ProjectActivities activity, PricingStrategyLanguagePair languagePair)
		{
			this.activity = activity;
			this.vendorLTId = vendorLTId;
			this.vendorLTType = vendorLTType;
			this.languagePair = languagePair;

			foreach (SPPriceOfferViewModel offer in this.AllPriceOffers)
			{
				// Entries without Details (the flat fee) score 0, so any offer with a higher
				// fitness ranks above the flat fee.
				offer.Points = offer.Details == null ? 0 :
					PricingStrategyFitnessHelper.CalculatePriceFitness(offer.PricingStrategy, vendorLTId, vendorLTType, activity, new LanguagePair(languagePair.SourceLangCode, languagePair.TargetLangCode), this.keywords);
			}

			this.initializePriceOffers(this.AllPriceOffers);
			this.ResetSelectedItem();
		}

		/// <summary>
		/// Recalculates price offer points
		/// </summary>
		public void ReCalculatePriceOfferPoints()
		{
			// Scoring reads the keywords field, so set Keywords before calling this.
			this.CalculatePriceOfferPoints(this.vendorLTId, this.vendorLTType, this.activity, this.languagePair);
		}

		/// <summary>
		/// If some offer is selected we should unselect it
		/// </summary>
		public void ResetSelectedItem()
		{
			if (this.PriceOffers != null && this.PriceOffers.Any())
			{
				//We do this swap so the listview will execute items select again if the first item is already selected
				if (this.PriceOffers.Count == 2)
				{
					this.Offer = this.PriceOffers[1];
					this.Offer = this.PriceOffers[0];
				}

				//Make sure to calculate flat fee usage based on Offer property
				this.ListViewItemSelectCommand.Execute(null);
			}
		}

		/// <summary>
		/// Sets selected price offer
		/// </summary>
		public void SetSelectedPriceOffer(Guid id)
		{
			if (this.PriceOffers != null && this.AllPriceOffers != null)
			{
				// Find price offer
				var priceOffer = this.AllPriceOffers.FirstOrDefault(o => o.PricingStrategy != null && o.PricingStrategy.StrategyId == id);

				// Select the found price offer
				if (priceOffer != null && !priceOffer.IsFlatFee && !priceOffer.IsOther)
				{
					if (!this.PriceOffers.Contains(priceOffer))
					{
						// Index 4 puts an offer from outside the top four right after them, ahead
						// of the flat fee and "other".
						this.PriceOffers.Insert(Math.Min(4, this.PriceOffers.Count), priceOffer);
					}
					this.Offer = priceOffer;
				}
			}
		}

		/// <summary>
		/// If there is a flat fee offer this method will return it
		/// </summary>
		public FlatFee GetFlatFeeOffer()
		{
			// Only the flat fee row has FlatFeeDetails, so any other selection gives null.
			if (this.Offer.FlatFeeDetails == null)
			{
				return null;
			}

			return new FlatFee(this.Offer.FlatFeeDetails.Price, this.Offer.FlatFeeDetails.Currency == null ? null : this.Offer.FlatFeeDetails.Currency.Code);
		}

		/// <summary>
		/// Sets flat fee offer
		/// </summary>
		public void SetFlatFeeOffer(FlatFee flatFeeOffer)
		{
			if (flatFeeOffer != null)
			{
				this.flatFee.FlatFeeDetails.Price = flatFeeOffer.Price;
				// If no currency with that code is known, Currency becomes null.
				this.flatFee.FlatFeeDetails.Currency = this.flatFee.FlatFeeDetails.Currencies.FirstOrDefault(c => c.Code == flatFeeOffer.Currency);
				this.Offer = this.flatFee;

				// Re-running selection sets IsFlatFeeActive from the new Offer.
				this.ResetSelectedItem();
			}
		}
		#endregion Public Methods

		#region Private Fields

		private string serverUrl;
		private Guid vendorLTId;
		private LTUserType vendorLTType;
		private UC3ProjectActivities activity;
		private PricingStrategyLanguagePair languagePair;
		private string keywords = string.Empty;
		private SPPriceOfferViewModel flatFee;
		private string username = string.Empty;
		private string defaultCurrency = string.Empty;

		#endregion Private Fields

		#region Helper Methods

		/// <summary>
		/// Converts Price Offers List
		/// </summary>
		private List<SPPriceOfferViewModel> convertPriceOffers(List<PricingStrategy> pricingStrategies)
		{
			var nfi = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;

			return pricingStrategies.ConvertAll(s =>
			{
				// Up to four decimals with no trailing zeros, using the current culture's
				// separator. For example 2.5000 shows as "2.5", giving "2.5 <currency> / <unit>".
				string price = s.UnitPrice.ToString("0.####", nfi);

				return new SPPriceOfferViewModel(String.Format("{0} {1} / {2}", price, s.Currency, getLocalizedUnit(s.Unit)), s.Description,
					s.Vendor, s.Activity, s.LanguagePair, s.Weights)
				{
					// The strategy is kept for fitness scoring and for matching by StrategyId.
					PricingStrategy = s
				};
			});
		}

		/// <summary>
		/// Returns localized unit
		/// </summary>
		private string getLocalizedUnit(UC3Units unit)
		{
			switch (unit)
			{
				case UC3Units.Character:
					return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Character");

				case UC3Units.Word:
					return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Word");

				case UC3Units.Hours:
					return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Hour");

				default:
					// Any unit other than these three makes the whole conversion throw.
					throw new Exception("Invalid unit");
			}
		}

		/// <summary>
		/// Gets weight of analytics type
		/// </summary>
		private int getWeight(List<LTAnalysisWeight> weights, string key)
		{
			if (weights != null)
			{
				LTAnalysisWeight? weight = weights.FirstOrDefault(w => w.Key == key);
				if (!weight.HasValue)
				{
					//Prio 4 by default
					return 100;
				}

				return weight.Value.Value;
			}

			return 100;
		}

		/// <summary>
		/// Expands all price offers
		/// </summary>
		private void expandAllPriceOffers(List<SPPriceOfferViewModel> priceOfferList)
		{
			// Points are still 0 here, and OrderByDescending is stable, so this keeps the input
			// order. Real ranking happens in initializePriceOffers.
			List<SPPriceOfferViewModel> priceOffers = priceOfferList.OrderByDescending(o => o.Points).ToList();

			//Add flat fee at the list
			this.flatFee = new SPPriceOfferViewModel(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.PriceOfferSelector.FlatFee"), this.username, this.activity, new Language(this.languagePair.TargetLangCode), this.defaultCurrency);
			this.flatFee.RefreshCurrencies(this.serverUrl);
			priceOffers.Add(this.flatFee);

			this.AllPriceOffers = priceOffers;
		}

		/// <summary>
		/// Converts activity to activity code
		/// </summary>
		private int activityToActivityCode(LTProjectActivities activity)
		{
			switch (activity)
			{
				case LTProjectActivities.Translation:
					return 1000;

				case LTProjectActivities.Review1:
					return 2000;

				case LTProjectActivities.Review2:
					return 3000;

				default:
					throw new ArgumentOutOfRangeException("activity");
			}
		}

		/// <summary>
		/// Initializes price offers based on a general price offer list and also saves the old selected item if it exists
		/// </summary>
		private void initializePriceOffers(List<SPPriceOfferViewModel> priceOfferList)
		{
			// Captured before PriceOffers is replaced, because the new list holds different row
			// objects.
			SPPriceOfferViewModel selectedOffer = this.Offer;

			//Sort by points
			List<SPPriceOfferViewModel> allPriceOffers = priceOfferList.OrderByDescending(o => o.Points).ToList();

			//Take the best 4 and create the "other" category
			List<SPPriceOfferViewModel> priceOffers = allPriceOffers.Take(4).ToList();

			//Create "other" offer
			var other = new SPPriceOfferViewModel(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.PriceOfferSelector.Other"))
			{
				IsOther = true
			};

			//Make sure there is always a flat fee
			if (allPriceOffers.Where(o => o.IsFlatFee).Count() == 0)
			{
				allPriceOffers.Add(this.flatFee);
			}

			//Set AllPriceOffers
			this.AllPriceOffers = allPriceOffers;

			//Make sure there is always a flat fee and set Other Offer
			if (priceOffers.Where(o => o.IsFlatFee).Count() == 0)
			{
				priceOffers.Add(this.flatFee);
			}

			if (priceOffers.Where(o => o.IsOther).Count() == 0)
			{
				priceOffers.Add(other);
				// A new "other" row means the full list is collapsed again.
				this.IsOtherExpanded = false;
			}

			//Set PriceOffers
			this.PriceOffers = priceOffers;

			if (this.PriceOffers != null && this.PriceOffers.Any())
			{
				//Try to select the exisinting offer
				if (selectedOffer != null)
				{
					// A previous selection is kept only if its strategy is still in the shown
					// list. The flat fee has no strategy, so a selected flat fee falls back to the
					// first row.
					var offer = this.PriceOffers.Where(o => o.PricingStrategy != null && selectedOffer.PricingStrategy != null && o.PricingStrategy.StrategyId == selectedOffer.PricingStrategy.StrategyId).FirstOrDefault();
					if (offer != null)
					{
						this.Offer = offer;
						return;
					}
				}

				//Selected offer did not exist select the first one
				this.Offer = this.PriceOffers[0];
			}
		}
		#endregion Helper Methods
	}
}
