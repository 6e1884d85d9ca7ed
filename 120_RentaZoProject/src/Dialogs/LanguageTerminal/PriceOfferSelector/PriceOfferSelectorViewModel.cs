using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Project.Dialogs.LanguageTerminal.Communication;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using XliffLTGuid = System.Guid;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Keeps two lists: AllPriceOffers holds every offer plus the flat fee, and PriceOffers is the
    /// shorter list actually shown.
    /// </summary>
    public class PriceOfferSelectorViewModel : ViewModelBase
    {
        #region observable properties

        private List<PriceOfferViewModel> allPriceOffers;
        public List<PriceOfferViewModel> AllPriceOffers
        {
            get { return allPriceOffers; }
            set { Set(() => AllPriceOffers, ref allPriceOffers, value); }
        }

        private bool areAnalysisOptionsVisible = true;
        public bool AreAnalysisOptionsVisible
        {
            get
            {
                return areAnalysisOptionsVisible;
            }
            set
            {
                Set(() => AreAnalysisOptionsVisible, ref areAnalysisOptionsVisible, value);

                // Pushes the flag to every offer, so AllPriceOffers must be set before this
                // property is assigned.
                foreach (var offer in AllPriceOffers)
                {
                    offer.AreAnalysisOptionsVisible = value;
                }
            }
        }

        private List<PriceOfferViewModel> priceOffers;
        public List<PriceOfferViewModel> PriceOffers
        {
            get { return priceOffers; }
            set { Set(() => PriceOffers, ref priceOffers, value); }
        }

        private PriceOfferViewModel offer;
        public PriceOfferViewModel Offer
        {
            get { return offer; }
            set { Set(() => Offer, ref offer, value); }
        }

        private string searchText = string.Empty;
        public string SearchText
        {
            get { return searchText; }
            set { Set(() => SearchText, ref searchText, value); }
        }

        private bool isFlatFeeActive;
        public bool IsFlatFeeActive
        {
            get { return isFlatFeeActive; }
            set { Set(() => IsFlatFeeActive, ref isFlatFeeActive, value); }
        }

        private bool isOtherExpanded;
        public bool IsOtherExpanded
        {
            get { return isOtherExpanded; }
            set { Set(() => IsOtherExpanded, ref isOtherExpanded, value); }
        }

        private PriceOfferViewModel flatFee;
        /// <summary>
        /// The localized "any client" label is used so searches also match offers that have no
        /// client.
        /// </summary>
        private string anyClientText = RentaZoResourceManager.Instance.GetTrickyString("LanguageTerminal.Track.AnyClient");

        private LTClient ltClient;
        private LTProjectActivities ltActivity;
        private LTLanguagePair ltLanguagePair;

        #endregion

        #region relay commands

        /// <summary>
        /// Occurs when the selection changes in the list view.
        /// </summary>
        public RelayCommand ListViewItemSelectCommand { get; private set; }

        /// <summary>
        /// Occurs when the text is changed in the search text box.
        /// </summary>
        public RelayCommand SearchTextChangeCommand { get; private set; }

        #endregion

        #region constructors

        public PriceOfferSelectorViewModel(List<LTPricingStrategy> pricingStrategies, LTClient client, LTProjectActivities activity, LTLanguagePair languagePair)
        {
            // Only the constructor's copy of this cache goes to Initialize, which does not read
            // it; currencies are loaded again in initializePriceOffers.
            var misc = LTLocalCacheManager.LoadMiscellaneous();

            ListViewItemSelectCommand = new RelayCommand(executeItemSelect, itemSelectCanExecute);
            SearchTextChangeCommand = new RelayCommand(executeSearchOffers, searchOffersCanExecute);

            this.Initialize(pricingStrategies,
                client,
                activity,
                languagePair,
                misc);
        }

        #endregion

        #region command execute and can execute methods

        /// <summary>
        /// Returns true if ListItemSelectedCommand can execute.
        /// </summary>
        private bool itemSelectCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Returns true if SearchOffersCommand can execute.
        /// </summary>
        private bool searchOffersCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Occurs when the selection changes in the offers list view.
        /// </summary>
        private void executeItemSelect()
        {
            // With nothing selected, falls back to the first visible entry so the flat fee flag
            // below stays in step with the list.
            if (Offer == null && PriceOffers.Count > 0)
                Offer = PriceOffers[0];

            if (Offer != null)
            {
                if (Offer.IsOther)
                {
                    // Picking "other" replaces the short list with every offer, flat fee first;
                    // the "other" entry itself is not in AllPriceOffers, so it drops out of the
                    // list.
                    var list = AllPriceOffers.Where(o => !o.IsFlatFee).ToList();
                    var fee = AllPriceOffers.Where(o => o.IsFlatFee).FirstOrDefault();
                    list.Insert(0, fee);

                    PriceOffers = list;
                    IsOtherExpanded = true;
                }

                if (Offer.IsFlatFee)
                {
                    IsFlatFeeActive = true;
                }
                else
                {
                    IsFlatFeeActive = false;
                }
            }
        }

        /// <summary>
        /// Search the loaded offers.
        /// </summary>
        private void executeSearchOffers()
        {
            // Matching ignores case by upper-casing both sides, and an empty search text matches
            // every offer that has a client or a description.
            string searchTextUpper = SearchText.ToUpper();
            // include results that match the search text
            var list = AllPriceOffers.Where(o =>
                (!o.IsFlatFee && o.Details != null && o.Details.Client == null && anyClientText.ToUpper().Contains(searchTextUpper)) ||
                (o.Details != null && o.Details.Client != null && o.Details.Client.ToUpper().Contains(searchTextUpper)) ||
                (!string.IsNullOrEmpty(o.Description) && o.Description.ToUpper().Contains(searchTextUpper))).ToList();

            // The flat fee is always put at the top of the results, whether or not it matched.
            var fee = AllPriceOffers.Where(o => o.IsFlatFee).FirstOrDefault();
            list.Insert(0, fee);
            PriceOffers = list;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Convert a list of pricing strategies from the LT API to
        /// the needed format according to the LT-specific UI.
        /// </summary>
        /// <param name="pricingStrategies">Strategies to convert.</param>
        /// <returns>Converted offers.</returns>
        private List<PriceOfferViewModel> convertPriceOffers(List<LTPricingStrategy> pricingStrategies)
        {
            List<PriceOfferViewModel> priceOfferList = new List<PriceOfferViewModel>();

            if (pricingStrategies != null)
            {
                foreach (var strategy in pricingStrategies)
                {
                    // round the strategy's unit price value for display in the combo box collapsed item
                    var info = CultureInfo.CurrentCulture.NumberFormat;
                    // Drops trailing zeros and keeps up to four decimals in the user's culture,
                    // e.g. 0.12 shows as "0.12" and 0.123456 as "0.1235".
                    var price = strategy.UnitPrice.ToString("0.####", info);

                    priceOfferList.Add(new PriceOfferViewModel(
                        strategy.Id,
                        price + " " + strategy.Currency + " / " + strategy.Unit.ToString(),
                        strategy.Description,
                        
                        // get client data and create a display format model from it
                        strategy.Client != null ? strategy.Client.Name : null,
                        
                        strategy.Activity,
                        strategy.LanguagePair,

                        // get weights for different analysis settings
                        getWeight(strategy.Weights, 8),
                        getWeight(strategy.Weights, 4),
                        getWeight(strategy.Weights, 7),
                        getWeight(strategy.Weights, 5),
                        getWeight(strategy.Weights, 0),
                        getWeight(strategy.Weights, 1),
                        getWeight(strategy.Weights, 2),
                        getWeight(strategy.Weights, 3),
                        getWeight(strategy.Weights, 6),

                        strategy.AnalysisSettings,
                        this.areAnalysisOptionsVisible));
                }
            }

            return priceOfferList;
        }

        /// <summary>
        /// Get the value of the analysis category specified with the index identifier.
        /// </summary>
        /// <param name="weights">List of analysis categories.</param>
        /// <param name="index">Index specifier.</param>
        /// <returns>Weight value.</returns>
        private int getWeight(List<LTAnalysisWeight> weights, int index)
        {
            // A weight list that is missing or too short gives the default 100 for that category.
            if (weights != null && weights.Count > index)
            {
                return weights[index].Value;
            }

            return 100;
        }

        /// <summary>
        /// Expand the price offers with the not available options.
        /// </summary>
        /// <param name="priceOfferList">Offers from the LT API.</param>
        private void expandAllPriceOffers(List<PriceOfferViewModel> priceOfferList)
        {
            // Sorts by the current points and adds the flat fee as the last entry.
            var list = priceOfferList.OrderByDescending(o => o.Points).ToList();

            // Carries over the entered price and currency, since the flat fee entry is created
            // anew each time.
            var details = flatFee == null ? null : flatFee.FlatFeeDetails;

            // add flat fee option
            flatFee = new PriceOfferViewModel(System.Guid.Empty,
                RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.PriceOfferSelector.FlatFee"));
            flatFee.FlatFeeDetails = details;
            flatFee.IsFlatFee = true;
            list.Add(flatFee);

            AllPriceOffers = list;
        }

        /// <summary>
        /// Initialize the price offers UI.
        /// </summary>
        /// <param name="priceOfferList">Price offers from the LT API.</param>
        private void initializePriceOffers(List<PriceOfferViewModel> priceOfferList)
        {
            // The flat fee entry must already exist here, because UpdateCurrencies writes to it
            // without checking.
            var misc = LTLocalCacheManager.LoadMiscellaneous();
            if (misc != null && misc.Currencies != null)
            {
                UpdateCurrencies(misc.Currencies);
            }

            // Saves the selection before the list is rebuilt so it can be restored by ID
            // afterwards.
            var selectedOffer = Offer;

            var ordered = priceOfferList.OrderByDescending(o => o.Points).ToList();
            // Only the four best-ranked offers are shown at first; the rest are reached through
            // the "other" entry.
            var items = ordered.Take(4).ToList();

            var other = new PriceOfferViewModel(System.Guid.Empty,
                RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.PriceOfferSelector.Other"));
            other.IsOther = true;

            // if the preloaded list does not contain any flat fees, 
            // add it to the end of all
            if (ordered.Where(o => o.IsFlatFee).Count() == 0)
                ordered.Add(flatFee);

            AllPriceOffers = ordered;

            // if the preloaded list of the first 4 items do not contain any flat fees, 
            // add it to the end of the list
            if (items.Where(o => o.IsFlatFee).Count() == 0)
                items.Add(flatFee);

            // if the preloaded list of the first 4 items do not contain any "other", 
            // add it to the end of all and collapse them
            if (items.Where(o => o.IsOther).Count() == 0)
            {
                items.Add(other);
                IsOtherExpanded = false;
            }

            // The short list ends with the flat fee followed by "other", unless either is already
            // among the top four.
            PriceOffers = items;

            if (PriceOffers != null && PriceOffers.Any())
            {
                // if there is a selected offer, try restoring its selection
                if (selectedOffer != null)
                {
                    var restoringOffer = PriceOffers.Where(o => o.Id == selectedOffer.Id).FirstOrDefault();

                    if (restoringOffer != null)
                    {
                        Offer = restoringOffer;
                        return;
                    }
                }

                // Falls back to the top entry when the earlier selection is no longer in the short
                // list.
                Offer = PriceOffers[0];
            }
        }

        public void UpdateCurrencies(List<LTCurrency> ltCurrencies)
        {
            // update the price offer's currency list if it is a flat fee
            var price = (flatFee == null || flatFee.FlatFeeDetails == null) ? decimal.Zero : flatFee.FlatFeeDetails.Price;
            // Replaces the details object so it is bound again, keeping only the price the user
            // already entered.
            flatFee.FlatFeeDetails = new PriceOfferFlatFeeDetailsViewModel();
            flatFee.FlatFeeDetails.Price = price;
            flatFee.FlatFeeDetails.RefreshCurrencyList(ltCurrencies);
        }

        /// <summary>
        /// Convert an LTProjectActivity to LTPricingStrategy.Activities.
        /// </summary>
        private LTPricingStrategy.Activities activityToProjectActivityFormat(LTProjectActivities activity)
        {
            // Maps the project activity onto the pricing strategy's activity values, so the
            // ranking compares like with like.
            switch (activity)
            {
                case LTProjectActivities.Translation:
                    return LTPricingStrategy.Activities.Translation;
                case LTProjectActivities.Review1:
                    return LTPricingStrategy.Activities.Review1;
                case LTProjectActivities.Review2:
                    return LTPricingStrategy.Activities.Review2;
                default:
                    return LTPricingStrategy.Activities.Review2;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Update pricing strategies from the latest response values.
        /// </summary>
        private void updatePricingStrategiesFromLTCompleted(System.Threading.Tasks.Task<List<LTPricingStrategy>> task)
        {
            // Stops if the task failed or was cancelled, leaving both the cache and the displayed
            // offers unchanged.
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null))
                return;

            // The downloaded strategies are saved to the local cache only after the UI has been
            // rebuilt.
            var misc = LTLocalCacheManager.LoadPricingStrategies();
            misc.PricingStrategies = task.Result;

            var list = convertPriceOffers(misc.PricingStrategies);
            initializePriceOffers(list);
            CalculatePriceOfferPoints(ltClient, ltActivity, ltLanguagePair);

            LTLocalCacheManager.SavePricingStrategies(misc);
        }

        /// <summary>
        /// Re-init the display with new price offer data.
        /// </summary>
        /// <param name="pricingStrategies">New price offers.</param>
        public void Initialize(
            List<LTPricingStrategy> pricingStrategies,
            LTClient client,
            LTProjectActivities activity,
            LTLanguagePair languagePair,
            RentaZo.Controls.LanguageTerminal.PersistedData.LTLocalMiscellaneousCache miscellaneous = null)
        {
            var list = convertPriceOffers(pricingStrategies);
            // Must run before the points are calculated, since that loops over AllPriceOffers.
            expandAllPriceOffers(list);
            ltActivity = activity;
            ltClient = client;
            ltLanguagePair = languagePair;
            CalculatePriceOfferPoints(client, activity, languagePair);
        }

        /// <summary>
        /// Calculate the points of the displayed price offers based on
        /// client and activity and also initialize the selected offer.
        /// </summary>
        public void CalculatePriceOfferPoints(LTClient client, LTProjectActivities activity, LTLanguagePair languagePair)
        {
            ltActivity = activity;
            ltClient = client;
            ltLanguagePair = languagePair;

            // Entries without details, such as the flat fee, get 0 points and so rank last.
            foreach (var priceOffer in AllPriceOffers)
            {
                priceOffer.Points = priceOffer.Details != null ?
                    PriceOfferPointCalculator.CalculatePoints(priceOffer.Details, client, activityToProjectActivityFormat(activity), languagePair) : 0;
            }

            this.initializePriceOffers(AllPriceOffers);
            this.ResetSelectedItem();
        }

        /// <summary>
        /// Calculate the points of the displayed price offers based on
        /// preselected client and preselected activity.
        /// </summary>
        public void ReCalculatePriceOfferPoints()
        {
            this.CalculatePriceOfferPoints(ltClient, ltActivity, ltLanguagePair);
        }

        /// <summary>
        /// Download the offers asynchronously and update the UI upon ready.
        /// </summary>
        public void DownloadPriceOffers()
        {
            CommunicateWithLT.StartUpdatePricingStrategiesTask(updatePricingStrategiesFromLTCompleted);
        }

        /// <summary>
        /// Reset the selected item to the first one.
        /// </summary>
        public void ResetSelectedItem()
        {
            if (PriceOffers != null && PriceOffers.Any())
            {
                // With exactly two entries, the second selection is set first so that moving to
                // the first one always counts as a change.
                if (PriceOffers.Count == 2)
                {
                    // first call the changed then the reset to the first item
                    // since the reseting of the item will cause the same call
                    // the second time, automatically
                    Offer = PriceOffers[1];
                    Offer = PriceOffers[0];
                }

                // Brings the flat fee flag and expanded list in line with the new selection.
                ListViewItemSelectCommand.Execute(null);
            }
        }

        /// <summary>
        /// Passes the selection to Offers. Select the offer with the given ID.
        /// </summary>
        /// <param name="id">Offer to select.</param>
        public void SetSelectedPriceOffer(XliffLTGuid id)
        {
            // Only searches the shown list, so an offer hidden behind "other" is not selected.
            var selected = PriceOffers == null ? null : PriceOffers.Where(o => o.Id == id).FirstOrDefault();

            if (selected != null)
                Offer = selected;
        }

        #endregion

        #region flat fee methods

        /// <summary>
        /// Return the flat fee offer currently displayed in the UI..
        /// </summary>
        internal LTFlatFee GetFlatFeeOffer()
        {
            // Assumes an offer is selected and, when it has flat fee details, that a currency has
            // been chosen.
            if (Offer.FlatFeeDetails == null)
                return null;

            var fee = new LTFlatFee();
            fee.Price = new LTPrice();
            fee.Price.Amount = Offer.FlatFeeDetails.Price;
            fee.Price.Currency = Offer.FlatFeeDetails.Currency.Code;
            return fee;
        }

        /// <summary>
        /// Set the flat fee offer displayed in the UI.
        /// Currency has to be in the flatFeeDetails.Currencies list.
        /// </summary>
        public void SetFlatFeeOffer(LTFlatFee flatFeeOffer)
        {
            if (flatFeeOffer == null || flatFee == null || flatFee.FlatFeeDetails == null)
                return;

            if (flatFee.FlatFeeDetails.Currencies == null)
                return;

            flatFee.FlatFeeDetails.Price = flatFeeOffer.Price.Amount;
            // Currency codes are matched ignoring case; if none match, no currency is selected.
            flatFee.FlatFeeDetails.Currency = flatFee.FlatFeeDetails.Currencies.Where(
                c => c.Code.ToUpper() == flatFeeOffer.Price.Currency.ToUpper()).FirstOrDefault();
        }

        #endregion
    }
}
