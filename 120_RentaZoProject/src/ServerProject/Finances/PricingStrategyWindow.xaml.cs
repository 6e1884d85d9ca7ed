/*
 * Lets the user pick a pricing strategy or a flat-fee offer for one client, activity and language
 * pair through the priceOfferSelector control. The constructor fills the selector from stored
 * strategies, then starts a background refresh that reloads the strategies and fills the selector
 * again. Values passed to SetPricingStrategyId and SetFlatFee are kept in fields so the refresh
 * can apply them again. Save only sets DialogResult, and the caller reads the choice through the
 * two Selected properties.
 */
namespace RentaZo.Project.ServerProject.Finances
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    using RentaZo.Common.LanguageTerminal;
    using RentaZo.Common.LanguageTerminal.Client;
    using RentaZo.Common.LanguageTerminal.Data;
    using RentaZo.Controls.LanguageTerminal.Preferences;
    using RentaZo.Controls;
    using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;

    /// <summary>
    /// Interaction logic for PricingStrategyWindow.xaml
    /// </summary>
    [Bridarix.Utils.GUI.RentaZoLocalized]
    public partial class PricingStrategyWindow : Window
    {
        private LTProjectActivities activity;

        private LTClient client;

        private LTLanguagePair languagePair;

        private Guid pricingStrategyId;

        private LTFlatFee flatFee;

        public PricingStrategyWindow(LTClient client, LTProjectActivities activity, LTLanguagePair languagePair)
        {
            // Only the language pair is checked; a null client or activity is passed to the
            // selector as it is.
            if (languagePair == null)
            {
                throw new System.ArgumentNullException("languagePair cannot be NULL.");
            }

            InitializeComponent();

            RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(
                System.Reflection.Assembly.GetExecutingAssembly(),
                (FrameworkElement)this);
            this.client = client;
            this.activity = activity;
            this.languagePair = languagePair;

            // Filling the selector before the refresh gives the dialog content at once; when
            // nothing is stored, null comes back and the selector stays unfilled until the refresh
            // finishes.
            LanguageTerminalPricingStrategies pricingStrategies = LanguageTerminalPreferencesManager.LoadPricingStrategies();
            if (pricingStrategies != null)
            {
                this.priceOfferSelector.InitializePriceOffers(pricingStrategies.PricingStrategies, this.client, this.activity, this.languagePair);
            }

            updatePricingStrategies();
        }

        private async void updatePricingStrategies()
        {
            // The continuation hands any fault to the exception handler instead of rethrowing, so
            // the await completes either way. The reload below then still runs, back on the
            // context the method was called from.
            await Task.Factory.StartNew(() =>
            {
                LanguageTerminalPreferencesHelper.UpdatePricingStrategies();
            }).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                }
            });

            var pricingStrategies = LanguageTerminalPreferencesManager.LoadPricingStrategies();
            if (pricingStrategies != null)
            {
                this.priceOfferSelector.InitializePriceOffers(pricingStrategies.PricingStrategies, this.client, this.activity, this.languagePair);
            }

            // Applies the stored selection again after refilling; the flat fee is restored only
            // while no strategy id is set, that is, while the id is Guid.Empty.
            this.priceOfferSelector.SetSelectedPriceOfferId(this.pricingStrategyId);
            if (this.pricingStrategyId == Guid.Empty)
            {
                this.priceOfferSelector.SetFlatFeeOffer(this.flatFee);
            }
        }

        public LTPricingStrategy SelectedPricingStrategy
        {
            get
            {
                return LanguageTerminalPreferencesHelper.GetPricingStrategyById(this.priceOfferSelector.GetSelectedPriceOfferId());
            }
        }

        public LTFlatFee SelectedFlatFeeOffer
        {
            get
            {
                return this.priceOfferSelector.GetFlatFeeOffer();
            }
        }

        public void SetPricingStrategyId(Guid id)
        {
            this.pricingStrategyId = id;
            this.priceOfferSelector.SetSelectedPriceOfferId(this.pricingStrategyId);
        }

        public void SetFlatFee(LTFlatFee flatFee)
        {
            this.flatFee = flatFee;
            this.priceOfferSelector.SetFlatFeeOffer(flatFee);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
