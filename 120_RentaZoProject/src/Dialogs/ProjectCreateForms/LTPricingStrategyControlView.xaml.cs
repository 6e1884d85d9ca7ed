/*
 * A WPF user control that wraps a pricing-strategy view model and gives the project-create form
 * methods to push the client, client text, language pair and pricing strategies in, and to read
 * the selected offer, project id, activity and flat fee out. The setters for client and language
 * pair ask the price offer selector to recalculate its points. Getters return a default
 * (Guid.Empty, null or Translation) when the view model or its selector is missing. The link
 * handler opens an authenticated Language Terminal page in the browser and first creates the
 * client there if none is known.
 */
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.Project.Dialogs.ProjectCreateForms.WPF;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
    /// <summary>
    /// Interaction logic for LTPricingStrategyControlView.xaml
    /// </summary>
    public partial class LTPricingStrategyControlView : UserControl
    {
        /// <summary>
        /// Instance of ViewModel - used to create the GUI
        /// </summary>
        private LTPricingStrategyControlViewModel viewModel;

        /// <summary>
        /// Default constructor
        /// </summary>
        public LTPricingStrategyControlView()
        {
            InitializeComponent();

            //Initialization of ViewModel + Localization
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            this.viewModel = new LTPricingStrategyControlViewModel();
            // XAML bindings resolve against this view model from here on.
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Initialize Pricing Strategy information
        /// </summary>
        public void Initialize()
        {
            // The view model returns without syncing when no Language Terminal user is logged in;
            // otherwise it starts background updates of pricing strategies and currencies.
            viewModel.Initialize();
        }

        /// <summary>
        /// Initialize the price offers control.
        /// </summary>
        public void InitializePriceOffers(List<LTPricingStrategy> pricingStrategies, LTClient client, LTProjectActivities activity, LTLanguagePair languagePair)
        {
            // Replaces the selector built from the local cache in the view model's constructor;
            // Set raises a property change so bound controls pick up the new selector.
            viewModel.PriceOfferSelectorViewModel = new LanguageTerminal.PriceOfferSelector.PriceOfferSelectorViewModel(pricingStrategies, client, activity, languagePair);
        }
        
        /// <summary>
        /// Calculate priceOffers
        /// </summary>
        public void CalculatePriceOfferPoints(LTClient client,LTProjectActivities activity, LTLanguagePair languagePair)
        {
            // When no selector exists, the call is skipped without any error.
            if (viewModel != null && viewModel.PriceOfferSelectorViewModel != null)
            {
                viewModel.PriceOfferSelectorViewModel.CalculatePriceOfferPoints(client, activity, languagePair);
            }
        }

        /// <summary>
        /// Should be called if the account is wrong
        /// </summary>
        public void setClient(LTClient client)
        {
            if (this.viewModel != null)
            {
                // The view model's Client setter also rewrites ClientText to the client's name, or
                // to an empty string for null.
                this.viewModel.Client = client;
                if (this.viewModel.PriceOfferSelectorViewModel != null)
                    this.viewModel.PriceOfferSelectorViewModel.ReCalculatePriceOfferPoints();
            }
        }

        /// <summary>
        /// Should be called if the account is wrong
        /// </summary>
        public void setClientText(string clientText)
        {
            if (this.viewModel != null)
            {
                // Only the text changes and Client keeps its value; linkNewPricing_Click uploads a
                // client from this text when Client is null.
                this.viewModel.ClientText = clientText;
            }
        }

        /// <summary>
        /// Sets the language pair
        /// </summary>
        public void SetLanguagePair(LTLanguagePair languagePair)
        {
            if (this.viewModel != null)
            {
                this.viewModel.LanguagePair = languagePair;
                if (this.viewModel.PriceOfferSelectorViewModel != null)
                    this.viewModel.PriceOfferSelectorViewModel.ReCalculatePriceOfferPoints();
            }
        }

        public Guid GetSelectedPriceOfferId()
        {
            // Guid.Empty stands for no selected offer, including when the selector is missing.
            return (this.viewModel != null && this.viewModel.PriceOfferSelectorViewModel != null && this.viewModel.PriceOfferSelectorViewModel.Offer != null ? this.viewModel.PriceOfferSelectorViewModel.Offer.Id : Guid.Empty);
        }

        public string GetProjectId()
        {
            return (this.viewModel != null ? this.viewModel.ProjectId : null);
        }

        public LTProjectActivities GetActivity()
        {
            // Translation matches the activity the view model sets in its constructor.
            return (this.viewModel != null ? this.viewModel.Activity : LTProjectActivities.Translation);
        }
        
        /// <summary>
        /// Returns the flat fee offer.
        /// </summary>
        public LTFlatFee GetFlatFeeOffer()
        {
            return (this.viewModel != null && this.viewModel.PriceOfferSelectorViewModel != null ? this.viewModel.PriceOfferSelectorViewModel.GetFlatFeeOffer() : null);
        }

        #region Event handlers

        /// <summary>
        /// Starts the LT in the browser
        /// </summary>
        private void linkNewPricing_Click(object sender, RoutedEventArgs e)
        {
            //Make sure the client is created in the Language Terminal
            if (this.viewModel.Client == null)
            {
                // This upload runs outside the try below, so an exception here is not caught by
                // this handler. The returned client also overwrites ClientText through the Client
                // setter.
                this.viewModel.Client = LanguageTerminalPreferencesHelper.UploadClientIfUnknownByLT(this.viewModel.ClientText);
            }

            var link = new UserServiceWrapper.LinkParam();
            // Missing values become empty strings. For example, activity Review1, no language pair
            // and a client with id 7 give activity "Review1", language "" and client "7".
            link.Add("activity", this.viewModel.Activity.ToString());
            link.Add("language", (this.viewModel.LanguagePair == null ? string.Empty : this.viewModel.LanguagePair.Id.ToString()));
            link.Add("client", (this.viewModel.Client == null ? string.Empty : this.viewModel.Client.Id.ToString()));
            try
            {
                // Any failure in building the link or starting the browser shows one generic
                // communication error, and the exception details are dropped.
                var downloadUrl = UserServiceWrapper.DownloadAuthenticatedLink(UserServiceWrapper.UserLinks.ReferenceMaterials, link);
                Process.Start(new ProcessStartInfo(downloadUrl));
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(RentaZoResourceManager.Instance.GetString("LanguageTerminal.UnexpectedErrorInLTCommunication"), RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CommunicationError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
    }
}
