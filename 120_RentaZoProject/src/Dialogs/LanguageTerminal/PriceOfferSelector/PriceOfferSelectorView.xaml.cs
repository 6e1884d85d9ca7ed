using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Interaction logic for PriceOfferSelectorView.xaml
    /// </summary>
    public partial class PriceOfferSelectorView : UserControl
    {
        /// <summary>
        /// Stays null until InitializePriceOffers runs, so every public method here checks it
        /// before use.
        /// </summary>
        PriceOfferSelectorViewModel viewModel;

        public PriceOfferSelectorView()
        {
            InitializeComponent();
            // Runs after InitializeComponent because localization walks the already built control
            // tree to set its texts.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        public void InitializePriceOffers(
            List<LTPricingStrategy> pricingStrategies,
            LTClient client,
            LTProjectActivities activity,
            LTLanguagePair languagePair)
        {
            // Each call builds a fresh view model and rebinds it, dropping any earlier selection
            // and flat fee values.
            viewModel = new PriceOfferSelectorViewModel(pricingStrategies, client, activity, languagePair);
            this.DataContext = viewModel;
        }

        public System.Guid GetSelectedPriceOfferId()
        {
            // Returns Guid.Empty when nothing is selected, the same ID the flat fee and "other"
            // entries carry, so callers cannot tell those cases apart by ID.
            if (viewModel == null || viewModel.Offer == null)
                return System.Guid.Empty;

            return viewModel.Offer.Id;
        }

        /// <summary>
        /// Select the offer with the given ID.
        /// </summary>
        /// <param name="id">Offer to select.</param>
        public void SetSelectedPriceOfferId(System.Guid id)
        {
            if (viewModel != null)
                viewModel.SetSelectedPriceOffer(id);
        }

        /// <summary>
        /// Set the flat fee offer displayed in the list.
        /// </summary>
        public void SetFlatFeeOffer(LTFlatFee flatFee)
        {
            // Ignored before initialization; the view model also skips it when no currency list
            // has been loaded.
            if (viewModel != null)
                viewModel.SetFlatFeeOffer(flatFee);
        }

        /// <summary>
        /// Return the flat fee offer currently displayed in the list.
        /// </summary>
        public LTFlatFee GetFlatFeeOffer()
        {
            if (viewModel == null)
                return null;

            return viewModel.GetFlatFeeOffer();
        }
    }
}
