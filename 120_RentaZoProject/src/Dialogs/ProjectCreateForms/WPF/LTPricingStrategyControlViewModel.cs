using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.Project.Dialogs.LanguageTerminal.Communication;
using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;

namespace RentaZo.Project.Dialogs.ProjectCreateForms.WPF
{
    /// <summary>
    /// Viewmodel for LTPricingStrategyControlView control
    /// </summary>
    public class LTPricingStrategyControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Id of the project
        /// </summary>
        private string projectId;
        /// <summary>
        /// LT customer
        /// </summary>
        private LTClient ltClient;
        /// <summary>
        /// Language pair belongs to LT project
        /// </summary>
        private LTLanguagePair ltLanguagePair;

        /// <summary>
        /// Defaults to Translation and is changed only by the three ChangeActivityTo commands.
        /// </summary>
        private LTProjectActivities activity;

        /// <summary>
        /// Client's Text gets from project create form
        /// </summary>
        private string clientText;

        /// <summary>
        /// Determines if the user is an administrator
        /// </summary>
        private bool isAdmin;

        public string ProjectId
        {
            get { return this.projectId; }
            set
            {
                this.Set(() => this.ProjectId, ref this.projectId, value);
            }
        }

        public LTProjectActivities Activity
        {
            get
            {
                return this.activity;
            }
            set
            {
                this.Set(() => this.Activity, ref this.activity, value);
            }
        }

        public string ClientText
        {
            get { return this.clientText; }
            set
            {
                this.Set(() => this.ClientText, ref this.clientText, value);
            }
        }

        public bool IsAdmin
        {
            get { return this.isAdmin; }
            set { this.Set(() => this.IsAdmin, ref this.isAdmin, value); }
        }

        private PriceOfferSelectorViewModel priceOfferSelectorViewModel;
        public PriceOfferSelectorViewModel PriceOfferSelectorViewModel
        {
            get { return this.priceOfferSelectorViewModel; }
            set { this.Set(() => this.PriceOfferSelectorViewModel, ref this.priceOfferSelectorViewModel, value); }
        }

        //changes client text also
        public LTClient Client
        {
            get
            {
                return this.ltClient;
            }
            set
            {
                this.Set(() => this.Client, ref this.ltClient, value);
                this.ClientText = (this.ltClient != null ? this.ltClient.Name : string.Empty);
            }
        }

        public LTLanguagePair LanguagePair
        {
            get
            {
                return this.ltLanguagePair;
            }
            set
            {
                this.Set(() => this.LanguagePair, ref this.ltLanguagePair, value);
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public LTPricingStrategyControlViewModel()
        {
            //Activity
            this.Activity = LTProjectActivities.Translation;

            //Get information about the user
            var userData = UserDataStore.Load() as LanguageTerminalUserData;
            // Without stored, set user data, IsAdmin stays false.
            if (userData != null && userData.IsSet())
            {
                // Both Admin and PrimaryAdmin (the finance-owning admin) count as administrator.
                this.IsAdmin = (userData.Role == LTUserRoles.Admin || userData.Role == LTUserRoles.PrimaryAdmin);
            }

            //Commands
            this.DownloadCommand = new RelayCommand(executeDownload, downloadCanExecute);

            this.ChangeActivityToReview1Command = new RelayCommand(executeChangeActivityToReview1, changeActivityToReview1CommandCanExecute);
            this.ChangeActivityToReview2Command = new RelayCommand(executeChangeActivityToReview2, changeActivityToReview2CanExecute);
            this.ChangeActivityToTranslationCommand = new RelayCommand(executeChangeActivityToTranslation, changeActivityToTranslationCanExecute);

            //Initialize Pricing Strategies if it is used
            var cache = LTLocalCacheManager.LoadPricingStrategies();

            // The selector is built from the local cache, so offers can show before any server
            // sync. A missing cache passes null strategies. At this point Client and LanguagePair
            // are still null and Activity is Translation.
            this.PriceOfferSelectorViewModel = new PriceOfferSelectorViewModel((cache == null ? null : cache.PricingStrategies), Client, Activity, LanguagePair);
        }

        /// <summary>
        /// Initialize Pricing Strategy information
        /// </summary>
        public void Initialize()
        {
            //Get user data, if not logged in we can not sync with LT but it is alright
            var userData = UserDataStore.Load() as LanguageTerminalUserData;
            // Without login data no sync is started, and the selector keeps the strategies loaded
            // from the cache in the constructor.
            if (userData == null || !userData.IsSet()) return;

            // The strategy and currency downloads are started separately, and each one reports
            // through its own completion callback.
            CommunicateWithLT.StartUpdatePricingStrategiesTask(this.updatePricingStrategiesFromLTCompleted);
            CommunicateWithLT.StartUpdateCurrenciesTask(this.updateCurrenciesFromLTCompleted, null);
        }
        
        #region Commands

        /// <summary>
        /// Command for Download Pricing Strategies
        /// </summary>
        public RelayCommand DownloadCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Command for changing the activity to Review 1
        /// </summary>
        public RelayCommand ChangeActivityToReview1Command
        {
            get;
            private set;
        }

        /// <summary>
        /// Command for changing the activity to Review 2
        /// </summary>
        public RelayCommand ChangeActivityToReview2Command
        {
            get;
            private set;
        }

        /// <summary>
        /// Command for changing the activity to Translation
        /// </summary>
        public RelayCommand ChangeActivityToTranslationCommand
        {
            get;
            private set;
        }
        #endregion

        #region Command functions

        /// <summary>
        /// CanExecute for DownloadCommand
        /// </summary>
        private bool downloadCanExecute()
        {
            // Always true, so the download link is never disabled.
            return true;
        }

        /// <summary>
        /// CanExecute for ChangeActivityToReview1Command
        /// </summary>
        private bool changeActivityToReview1CommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// CanExecute for ChangeActivityToReview2Command
        /// </summary>
        private bool changeActivityToReview2CanExecute()
        {
            return true;
        }

        /// <summary>
        /// CanExecute for ChangeActivityToTranslationCommand
        /// </summary>
        private bool changeActivityToTranslationCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Handles the download button click event
        /// </summary>
        private void executeDownload()
        {
            // The download itself is left to the selector view model.
            this.PriceOfferSelectorViewModel.DownloadPriceOffers();
        }

        private void executeChangeActivityToReview1()
        {
            // Activity is assigned before recalculating because the call below reads it back. The
            // same order holds in the Review2 and Translation handlers.
            this.Activity = LTProjectActivities.Review1;
            this.PriceOfferSelectorViewModel.CalculatePriceOfferPoints(Client, Activity, LanguagePair);
        }

        private void executeChangeActivityToReview2()
        {
            this.Activity = LTProjectActivities.Review2;
            this.PriceOfferSelectorViewModel.CalculatePriceOfferPoints(Client, Activity, LanguagePair);
        }

        private void executeChangeActivityToTranslation()
        {
            this.Activity = LTProjectActivities.Translation;
            this.PriceOfferSelectorViewModel.CalculatePriceOfferPoints(Client, Activity, LanguagePair);
        }

        #endregion

        #region Callback functions

        /// <summary>
        /// Called when download action is completed
        /// </summary>
        private void updatePricingStrategiesFromLTCompleted(System.Threading.Tasks.Task<System.Collections.Generic.List<LTPricingStrategy>> task)
        {
            //the download is not starter
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null)) return;

            //Get the chache and save the result
            var cache = LTLocalCacheManager.LoadPricingStrategies();
            // Result is read only after CompletionFuncNeedToReturn has let the task through.
            var loadResult = task.Result;
            // The downloaded list replaces the cached strategies as a whole.
            cache.PricingStrategies = loadResult;
            //Reinitialize controls
            this.PriceOfferSelectorViewModel.Initialize(loadResult, this.Client, this.Activity, this.LanguagePair);
            // The cache is saved after the selector has been reinitialized, so later instances of
            // this view model start from the downloaded list.
            LTLocalCacheManager.SavePricingStrategies(cache);
        }

        /// <summary>
        /// Called when download action is completed
        /// </summary>
        private void updateCurrenciesFromLTCompleted(System.Threading.Tasks.Task<System.Collections.Generic.List<LTCurrency>> task)
        {
            //the download is not starter
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null)) return;

            var loadResult = task.Result;
            // Currencies go only to the selector and are not written to a cache here.
            this.PriceOfferSelectorViewModel.UpdateCurrencies(loadResult);
        }
        #endregion
    }
}
