/*
 * WPF dialog for choosing a pricing strategy or a flat fee for a vendor and activity. The
 * constructor loads strategies from the server project manager for serverUrl, or takes the
 * supplied test list without contacting the server. It hands them to the embedded price offer
 * selector, which tracks the selection. Callers preset the selection with SetPricingStrategyId or
 * SetFlatFee and read the result from SelectedPricingStrategy and SelectedFlatFeeOffer. Save is
 * enabled only while no element in the logical tree reports a validation error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Project.Dialogs.LanguageTerminal.Communication;
using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;
using RentaZo.Project.ServerProject.Finances;
using GalaSoft.MvvmLight.Command;
using System.Reflection;
using RentaZo.Security.LT;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.Dialogs.LanguageTerminal.Finances
{
    public partial class SPPricingStrategyWindow : Window
    {
        /// <summary>
        /// Full list given to the selector; SelectedPricingStrategy searches it by the selector's
        /// selected id.
        /// </summary>
        public List<PricingStrategy> pricingStrategies;

        public RelayCommand SaveCommand {get; private set;}

        public SPPricingStrategyWindow(
            string serverUrl,
            UC3ProjectActivities activity,
            Guid vendorLTId,
            LTUserType vendorLTType, 
            PricingStrategyLanguagePair languagePair,
            string keywords,
            string username,
            string defaultCurrency,
            List<PricingStrategy> pricingStrategiesTestData = null)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            // Closing cancels the shared CommunicateWithLT token source, which stops pending LT
            // tasks started by any caller, not only this window's.
            this.Closed += SPPricingStrategyWindow_Closed;

            // canSave decides whether btnSave is enabled, so Save is unavailable while any field
            // is invalid.
            SaveCommand = new RelayCommand(this.save, this.canSave);
            this.btnSave.Command = SaveCommand;

            // This is just to make possible to write unit tests that ensure the display order
            if (pricingStrategiesTestData != null)
            {
                this.pricingStrategies = pricingStrategiesTestData;
                this.priceOfferSelector.InitializePriceOffers(
                    null,
                    this.pricingStrategies,
                    vendorLTId,
                    vendorLTType,
                    activity,
                    languagePair,
                    keywords,
                    username,
                    defaultCurrency);
                // Returns early so no server call is made for test data.
                return;
            }

            var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
            // Only download the price offers of the Server.
            this.pricingStrategies = serverProjectManager.ListPricingStrategies().ToList();

            this.priceOfferSelector.InitializePriceOffers(
                serverUrl,
                this.pricingStrategies,
                vendorLTId,
                vendorLTType,
                activity,
                languagePair,
                keywords,
                username,
                defaultCurrency);
        }

        private void SPPricingStrategyWindow_Closed(object sender, EventArgs e)
        {
            CommunicateWithLT.Cancel();
        }

        // The controls in SPPriceOfferSelectorView render the price offers with respect to its internal 
        // tracking scheme regarding which offer is selected. 
        // In order to keep the SPPricingStrategyWindow's interface consistent with the assignment wizard,
        // these methods are used to externally set which price offer is selected (so that a "change price offer"
        // window could be opened with a given price offer already selected).
        public void SetPricingStrategyId(Guid pricingStrategyId)
        {               
            this.priceOfferSelector.SetSelectedPriceOfferId(pricingStrategyId);
        }

        public void SetFlatFee(FlatFee flatFee)
        {
            this.priceOfferSelector.SetFlatFeeOffer(flatFee);
        }

        public PricingStrategy SelectedPricingStrategy
        {
            get         
            {
                // Returns null when no strategy has the selected id; GetSelectedPriceOfferId is
                // called again for each strategy compared.
                return this.pricingStrategies.FirstOrDefault(ps => ps.StrategyId == this.priceOfferSelector.GetSelectedPriceOfferId());
            }
        }

        public FlatFee SelectedFlatFeeOffer
        {
            get
            {
                return this.priceOfferSelector.GetFlatFeeOffer();
            }
        }
        private bool canSave() 
        {
            return !hasValidationError(this);
        }

        private void save() 
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and returns true
            // to the caller.
            DialogResult = true;
        }

        private bool hasValidationError(DependencyObject obj)
        {
            // Recurses depth-first through logical children and stops at the first element with a
            // validation error; children that are not DependencyObjects, such as plain strings,
            // are skipped.
            return Validation.GetHasError(obj) ||
                LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>().Any(hasValidationError);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            HelpHelper.ShowHelp("Change-pricing-strategy.html");
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                // F1 opens the same help page as the Help button.
                this.btnHelp_Click(this, new RoutedEventArgs());
            }
        }
    }
}
