/*
 * View model for a dialog that links a local project document to a project on the LT service. The
 * constructor turns the service's clients, subjects and language pairs into sorted display lists,
 * selects the project's current values from them (or builds IsNew entries for values the service
 * lacks), and creates the commands and a price offer selector seeded from the locally cached
 * pricing strategies. Initialize starts background refreshes of metadata, pricing strategies and
 * currencies; their completion handlers rebuild the lists, re-seed the selector and save the
 * caches. executeCreate packs the selections into an LTProjectCreateInfo, runs the creation on a
 * worker task, writes deadline, client and subject back to the document, and calls CloseAction
 * only when creation did not fault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Application;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Cas;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Project.Dialogs.LanguageTerminal.Communication;
using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZoResourceManager = RentaZo.Common.RentaZoResourceManager;
using Task = System.Threading.Tasks.Task;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject
{
    /// <summary>
    /// Each property setter goes through ViewModelBase.Set, which stores the value and raises
    /// PropertyChanged only when the value actually changes. The bound view therefore refreshes
    /// after every assignment made here, including those made inside the completion handlers.
    /// </summary>
    public class TrackLTProjectViewModel : ViewModelBase
    {
        #region Initializers

        public TrackLTProjectViewModel(
            LTUserRoles role,
            ProjectDocument pDoc,
            string projectName,
            string projectId,
            string clientId,
            RentaZo.Common.LanguagePair languagePair,
            string subject,
            DateTime? deadline,
            LTProjectActivities activity,
            List<LTClient> clients,
            List<LTLanguagePair> languagePairs,
            List<LTSubject> subjects)
        {
            // Role has to be assigned before the three Init calls below, because each of them
            // reads Role to decide whether a project-specific entry joins its list.
            Role = role;
            projectDoc = pDoc;
            // Primary admins and admins count as admins. The same two roles decide, in the Init
            // methods, whether project-specific entries appear in the lists.
            isAdmin = (Role == LTUserRoles.Admin) || (Role == LTUserRoles.PrimaryAdmin);

            // Initialize data
            TrackLTProjectViewModel.ClientData clientData = InitClients(clients, clientId);
            TrackLTProjectViewModel.SubjectData subjectData = InitSubjects(subjects, subject);
            // The project's pair is wrapped with an empty id because InitLanguagePairs matches
            // only on language codes, never on id. If it matches a service pair, the service entry
            // and its id are selected; otherwise a fresh IsNew entry with a new Guid is made. For
            // example, project codes "en"/"de" select a service pair whose SourceLanguage is "en"
            // and TargetLanguage is "de", compared exactly and case-sensitively.
            TrackLTProjectViewModel.LanguagePairData languagePairData = InitLanguagePairs(
                languagePairs,
                languagePair != null
                    ? new LanguagePairDisplayed(Guid.Empty, new Bridarix.Utils.Language(languagePair.Source.LangCode), new Bridarix.Utils.Language(languagePair.Target.LangCode))
                    : null);

            ProjectName = projectName;
            // Client, Subject and LanguagePair stay null when the project gives no value. Any of
            // them may be an IsNew entry that is not in its list for roles other than primary
            // admin and admin.
            Client = clientData.ProjectClient;
            ProjectId = projectId;
            LanguagePair = languagePairData.ProjectLangPair;

            Subject = subjectData.ProjectSubject;
            Deadline = deadline;
            Activity = activity;
            Clients = clientData.Clients;
            LanguagePairs = languagePairData.LanguagePairs;
            Subjects = subjectData.Subjects;

            // Only ResetSubjectCommand has a real condition, Subject not null. The other commands
            // can always execute.
            CreateCommand = new RelayCommand(executeCreate, createCanExecute);
            CalculateCommand = new RelayCommand(executeCalculate, calculateCanExecute);
            ResetSubjectCommand = new RelayCommand(executeResetSubject, resetSubjectCanExecute);
            DownloadCommand = new RelayCommand(executeDownload, downloadCanExecute);
            ChangeActivityToReview1Command =
                new RelayCommand(executeChangeActivityToReview1, changeActivityToReview1CommandCanExecute);
            ChangeActivityToReview2Command =
                new RelayCommand(executeChangeActivityToReview2, changeActivityToReview2CanExecute);
            ChangeActivityToTranslationCommand =
                new RelayCommand(executeChangeActivityToTranslation, changeActivityToTranslationCanExecute);

            // Initialize the offer selector
            LTLocalPricingStrategyCache pricingStrategies = LTLocalCacheManager.LoadPricingStrategies();
            // The selector receives LtClient and LtLanguagePair only when a service entry matched
            // the project's value. For an IsNew client or pair, or for none at all, it receives
            // null.
            PriceOfferSelectorViewModel = new PriceOfferSelectorViewModel(
                pricingStrategies.PricingStrategies,
                clientData.LtClient,
                Activity,
                languagePairData.LtLanguagePair);
        }

        /// <summary>
        /// Called separately after construction. Without stored user data, or when that data
        /// reports it is not set, nothing is refreshed, and the dialog keeps the lists passed to
        /// the constructor and the cached pricing strategies.
        /// </summary>
        public void Initialize()
        {
            ILanguageTerminalUserData userData = UserDataStore.Load();
            if ((userData == null) || (userData.IsSet() == false))
            {
                return;
            }

            // The three refreshes are started one after another without waiting for each other.
            // Each result is applied only by its own completion handler below.
            CommunicateWithLT.StartUpdateMetadataTask(updateFromLTCompleted);
            CommunicateWithLT.StartUpdatePricingStrategiesTask(updatePricingStrategiesFromLTCompleted);
            CommunicateWithLT.StartUpdateCurrenciesTask(updateCurrenciesFromLTCompleted);
        }

        #endregion

        #region Action properties

        /// <summary>
        /// Assigned by whoever shows the dialog. executeCreate invokes it without a check once
        /// creation succeeds, so it must be set before CreateCommand can run.
        /// </summary>
        public Action CloseAction { get; set; }

        #endregion

        #region Properties 

        private LTUserRoles role;

        public LTUserRoles Role
        {
            get { return role; }
            set { Set(() => Role, ref role, value); }
        }

        private string projectName;

        public string ProjectName
        {
            get { return projectName; }
            set { Set(() => ProjectName, ref projectName, value); }
        }

        private PriceOfferClient client;

        public PriceOfferClient Client
        {
            get { return client; }
            set { Set(() => Client, ref client, value); }
        }

        private string projectId;

        public string ProjectId
        {
            get { return projectId; }
            set { Set(() => ProjectId, ref projectId, value); }
        }

        private LanguagePairDisplayed languagePair;

        public LanguagePairDisplayed LanguagePair
        {
            get { return languagePair; }
            set { Set(() => LanguagePair, ref languagePair, value); }
        }

        private PriceOfferSubject subject;

        public PriceOfferSubject Subject
        {
            get { return subject; }
            set { Set(() => Subject, ref subject, value); }
        }

        private DateTime? deadline;

        public DateTime? Deadline
        {
            get { return deadline; }
            set { Set(() => Deadline, ref deadline, value); }
        }

        private LTProjectActivities activity;

        public LTProjectActivities Activity
        {
            get { return activity; }
            set { Set(() => Activity, ref activity, value); }
        }

        private PriceOfferSelectorViewModel priceOfferSelectorViewModel;

        public PriceOfferSelectorViewModel PriceOfferSelectorViewModel
        {
            get { return priceOfferSelectorViewModel; }
            set { Set(() => PriceOfferSelectorViewModel, ref priceOfferSelectorViewModel, value); }
        }

        private List<PriceOfferClient> clients;

        public List<PriceOfferClient> Clients
        {
            get { return clients; }
            set { Set(() => Clients, ref clients, value); }
        }

        private List<LanguagePairDisplayed> languagePairs;

        public List<LanguagePairDisplayed> LanguagePairs
        {
            get { return languagePairs; }
            set { Set(() => LanguagePairs, ref languagePairs, value); }
        }

        private List<PriceOfferSubject> subjects;

        public List<PriceOfferSubject> Subjects
        {
            get { return subjects; }
            set { Set(() => Subjects, ref subjects, value); }
        }

        private ProjectDocument projectDoc;
        /// <summary>
        /// True for the whole of executeCreate, from before the language pair upload until the
        /// document fields have been written back.
        /// </summary>
        private bool isTrackingInProgress;

        public bool IsTrackingInProgress
        {
            get { return isTrackingInProgress; }
            set { Set(() => IsTrackingInProgress, ref isTrackingInProgress, value); }
        }


        private bool isAdmin;

        /// <summary>
        /// Set once in the constructor from Role, where primary admin and admin both count as
        /// admin.
        /// </summary>
        public bool IsAdmin
        {
            get { return isAdmin; }
            set { Set(() => IsAdmin, ref isAdmin, value); }
        }
        #endregion


        #region Commands

        public RelayCommand CreateCommand { get; private set; }
        public RelayCommand CalculateCommand { get; private set; }
        public RelayCommand ResetSubjectCommand { get; private set; }
        public RelayCommand DownloadCommand { get; private set; }
        public RelayCommand ChangeActivityToReview1Command { get; private set; }
        public RelayCommand ChangeActivityToReview2Command { get; private set; }
        public RelayCommand ChangeActivityToTranslationCommand { get; private set; }


        private bool createCanExecute()
        {
            return true;
        }

        private bool calculateCanExecute()
        {
            return true;
        }

        private bool resetSubjectCanExecute()
        {
            return Subject != null;
        }

        private bool downloadCanExecute()
        {
            return true;
        }

        private bool changeActivityToReview1CommandCanExecute()
        {
            return true;
        }

        private bool changeActivityToReview2CanExecute()
        {
            return true;
        }

        private bool changeActivityToTranslationCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Declared async void because it is a RelayCommand handler. Everything before the await
        /// runs synchronously on the calling thread, including the language pair upload and the
        /// cache reads.
        /// </summary>
        private async void executeCreate()
        {
            IsTrackingInProgress = true;

            // Set unsaved options
            LTLanguagePair ltLanguagePair = null;
            if (LanguagePair != null)
            {
                // The selected pair is handed over by codes, and the helper returns the service's
                // pair for them. This applies to an IsNew pair too, so a pair the service did not
                // list can still reach the create info.
                ltLanguagePair = LanguageTerminalPreferencesHelper.UploadLanguagePairIfUnknownByLT(
                    LanguagePair.SourceLanguage.LangCode,
                    LanguagePair.TargetLanguage.LangCode);
            }

            LTClient ltClient = null;
            // An IsNew client has no service id, so it is sent as a null LTClient. Its name still
            // travels in ClientName below. Subjects follow the same rule, with SubjectValue
            // carrying the name.
            if ((Client != null) && !Client.IsNew)
            {
                ltClient = new LTClient(Client.Id, Client.Name);
            }

            LTSubject ltSubject = null;
            if (Subject != null && !Subject.IsNew)
            {
                ltSubject = new LTSubject(Subject.Id, Subject.Name);
            }
            // Only a flat-fee offer carries a currency, and that currency's last-used time is
            // refreshed in the local cache before the project is created.
            if (priceOfferSelectorViewModel.Offer?.FlatFeeDetails != null)
            {
                LanguageTerminalPreferencesHelper.RefreshLocalCurrencyLastUsedTime(priceOfferSelectorViewModel.Offer.FlatFeeDetails.Currency.Code);
            }
            // The offer's id selects the full pricing strategy from a freshly loaded cache.
            // pricingStrategy stays null when the cache has no list or when no strategy has that
            // id.
            Guid offerId = priceOfferSelectorViewModel.Offer != null
                ? priceOfferSelectorViewModel.Offer.Id
                : Guid.Empty;
            LTLocalPricingStrategyCache pricingStrategies = LTLocalCacheManager.LoadPricingStrategies();
            LTPricingStrategy pricingStrategy = null;
            if (pricingStrategies.PricingStrategies != null)
            {
                pricingStrategy =
                    pricingStrategies.PricingStrategies.Where(s => s.Id == offerId).FirstOrDefault();
            }

            var ltProjectCreateInfo = new LTProjectCreateInfo
            {
                Activity = Activity,
                Client = ltClient,
                ClientName = Client != null ? Client.Name : string.Empty,
                ClientProjectId = ProjectId,
                Deadline = Deadline,
                FlatFee = priceOfferSelectorViewModel.GetFlatFeeOffer(),
                LanguagePair = ltLanguagePair,
                Name = ProjectName,
                PricingStrategy = pricingStrategy,
                Subject = ltSubject,
                SubjectValue = Subject != null ? Subject.Name : string.Empty
            };

            // Captured by the continuation and set to false there when the creation task faults.
            // Because the await waits for the ContinueWith task, the value is final by the time it
            // is checked below.
            bool creationSuccess = true;

            await Task.Factory.StartNew(() =>
            {
                LTProjectManager.CreateLTCounterpart(projectDoc, ltProjectCreateInfo);
            }).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    creationSuccess = false;
                    // t.Exception is an AggregateException, so its first inner exception is
                    // tested. A credential failure goes to the shared exception handler with the
                    // flag true; any other failure shows the communication error message box.
                    if (t.Exception.InnerException is InvalidCredentialCasException casException)
                    {
                        ExceptionHandler.Instance.ProcessException(casException, true);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(
                            RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CommunicationErrorText"),
                            RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CommunicationError"),
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand);
                    }
                }
            });
            // These assignments run after the continuation whether or not creation succeeded, so
            // the local project takes the chosen deadline, client and subject in both cases.
            // Client and subject are taken by name, so a project-specific entry marked IsNew is
            // kept as well.
            projectDoc.Deadline = Deadline;
            projectDoc.ClientID = Client?.Name;
            projectDoc.Subject = Subject?.Name;
            IsTrackingInProgress = false;

            // Close the project creation window 
            if (creationSuccess)
            {
                // Runs only after a successful creation. After a failure the dialog stays open
                // with the user's choices intact, so CreateCommand can be run again.
                CloseAction();
            }
        }

        /// <summary>
        /// Recomputes the offer points from the current client, activity and pair. ClientToLTFormat
        /// and LanguagePairToLTFormat turn an empty selection into an empty client or a null pair.
        /// </summary>
        private void executeCalculate()
        {
            PriceOfferSelectorViewModel.CalculatePriceOfferPoints(ClientToLTFormat(), Activity,
                LanguagePairToLTFormat());
        }

        private void executeResetSubject()
        {
            Subject = null;
        }

        private void executeDownload()
        {
            PriceOfferSelectorViewModel.DownloadPriceOffers();
        }

        private void executeChangeActivityToReview1()
        {
            // Activity is set before the recalculation because the call reads the new value. The
            // two handlers that follow keep the same order.
            Activity = LTProjectActivities.Review1;
            PriceOfferSelectorViewModel.CalculatePriceOfferPoints(ClientToLTFormat(), Activity,
                LanguagePairToLTFormat());
        }

        private void executeChangeActivityToReview2()
        {
            Activity = LTProjectActivities.Review2;
            PriceOfferSelectorViewModel.CalculatePriceOfferPoints(ClientToLTFormat(), Activity,
                LanguagePairToLTFormat());
        }

        private void executeChangeActivityToTranslation()
        {
            Activity = LTProjectActivities.Translation;
            PriceOfferSelectorViewModel.CalculatePriceOfferPoints(ClientToLTFormat(), Activity,
                LanguagePairToLTFormat());
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The clientId argument is compared with each client's Name, not its Id, so a name must be
        /// passed here. The refresh handler does exactly that. If several service clients share
        /// that name, the last one in the list wins, because each match overwrites the previous
        /// one.
        /// </summary>
        private ClientData InitClients(List<LTClient> clients, string clientId)
        {
            var data = new ClientData();

            if (clients != null)
            {
                // Convert LT clients to offer clients object
                foreach (var ltClient in clients)
                {
                    // Entries built from service clients are never IsNew; only the fallback entry
                    // below is.
                    var offerClient = new PriceOfferClient(ltClient.Id, ltClient.Name, false);
                    if (!string.IsNullOrEmpty(clientId) && clientId.Equals(ltClient.Name))
                    {
                        data.LtClient = ltClient;
                        data.ProjectClient = offerClient;
                    }

                    data.Clients.Add(offerClient);
                }
            }

            // When the project names a client the service does not list, a local entry is created
            // with IsNew set. Only primary admins and admins see it in the list, but it is still
            // selected for other roles.
            if (!string.IsNullOrEmpty(clientId) && (data.ProjectClient == null))
            {
                // Client is not found in the known clients, add project specific one
                data.ProjectClient = new PriceOfferClient(Guid.NewGuid(), clientId, isNew: true);
                if ((Role == LTUserRoles.PrimaryAdmin) || (Role == LTUserRoles.Admin))
                {
                    data.Clients.Add(data.ProjectClient);
                }
            }

            // Sort alphabetically to give friendlier view on the list, but first put our project specific clients at 
            // the start
            data.Clients =
                data.Clients.OrderByDescending(c => c.IsNew).ThenBy(c => c.Name).ToList();

            return data;
        }

        /// <summary>
        /// Matches the subject text against each service subject's Value. Unlike the other two Init
        /// methods, no service object is kept, because only the display entry is needed later.
        /// </summary>
        private SubjectData InitSubjects(List<LTSubject> subjects, string subject)
        {
            var data = new SubjectData();

            if (subjects != null)
            {
                // Convert LT subjects to offer subjects object
                foreach (var ltSubject in subjects)
                {
                    var offerSubject = new PriceOfferSubject(ltSubject.Id, ltSubject.Value, false);
                    if (!string.IsNullOrEmpty(subject) && subject.Equals(ltSubject.Value))
                    {
                        data.ProjectSubject = offerSubject;
                    }

                    data.Subjects.Add(offerSubject);
                }
            }

            // An empty or null subject creates no entry, so Subject stays null and
            // ResetSubjectCommand cannot execute.
            if (!string.IsNullOrEmpty(subject) && (data.ProjectSubject == null))
            {
                // Subject project is not found in the known subjects, add project specific one
                data.ProjectSubject = new PriceOfferSubject(Guid.NewGuid(), subject, isNew: true);
                if ((Role == LTUserRoles.PrimaryAdmin) || (Role == LTUserRoles.Admin))
                {
                    data.Subjects.Add(data.ProjectSubject);
                }
            }

            // Sort alphabetically to give friendlier view on the list, but first put our project specific subjects at 
            // the start
            data.Subjects =
                data.Subjects.OrderByDescending(s => s.IsNew).ThenBy(s => s.Name).ToList();
            return data;
        }

        /// <summary>
        /// A match needs both codes to be non-empty and exactly equal to the service pair's
        /// SourceLanguage and TargetLanguage. Pairs with only one side set never match and never
        /// produce an IsNew entry, so such a selection becomes null.
        /// </summary>
        private LanguagePairData InitLanguagePairs(List<LTLanguagePair> languagePairs, LanguagePairDisplayed languagePair)
        {
            var data = new LanguagePairData();

            if (languagePairs != null)
            {
                // Convert LT language pairs to offer language pairs object
                foreach (var ltLanguagePair in languagePairs)
                {
                    var offerLp = new LanguagePairDisplayed(ltLanguagePair.Id, new Bridarix.Utils.Language(ltLanguagePair.SourceLanguage), new Bridarix.Utils.Language(ltLanguagePair.TargetLanguage));
                    if (languagePair != null
                        && languagePair.SourceLanguage != null
                        && !string.IsNullOrEmpty(languagePair.SourceLanguage.LangCode)
                        && languagePair.SourceLanguage.LangCode.Equals(ltLanguagePair.SourceLanguage)
                        && languagePair.TargetLanguage != null
                        && !string.IsNullOrEmpty(languagePair.TargetLanguage.LangCode)
                        && languagePair.TargetLanguage.LangCode.Equals(ltLanguagePair.TargetLanguage))
                    {
                        data.LtLanguagePair = ltLanguagePair;
                        data.ProjectLangPair = offerLp;
                    }

                    data.LanguagePairs.Add(offerLp);
                }
            }

            if (languagePair != null
                && languagePair.SourceLanguage != null
                && !string.IsNullOrEmpty(languagePair.SourceLanguage.LangCode)
                && languagePair.TargetLanguage != null
                && !string.IsNullOrEmpty(languagePair.TargetLanguage.LangCode)
                && data.ProjectLangPair == null)
            {
                // Language pair project is not found in the known language pairs, add project specific one
                data.ProjectLangPair = new LanguagePairDisplayed(Guid.NewGuid(), languagePair.SourceLanguage, languagePair.TargetLanguage, isNew: true);
                if ((Role == LTUserRoles.PrimaryAdmin) || (Role == LTUserRoles.Admin))
                {
                    data.LanguagePairs.Add(data.ProjectLangPair);
                }
            }

            // Sort alphabetically to give friendlier view on the list, but first put our project specific languagePairs at 
            // the start
            data.LanguagePairs =
                data.LanguagePairs
                    .OrderByDescending(lp => lp.IsNew)
                    .ThenBy(lp => lp.SourceLanguage.DisplayName)
                    .ThenBy(lp => lp.TargetLanguage.DisplayName)
                    .ToList();

            return data;
        }

        /// <summary>
        /// Leaves lists and caches untouched when CompletionFuncNeedToReturn says so. Otherwise it
        /// rebuilds all three lists with the current selections as keys. A selection that still
        /// exists becomes the service entry; one that vanished becomes an IsNew entry.
        /// </summary>
        private void updateFromLTCompleted(System.Threading.Tasks.Task<CommunicateWithLT.UpdateFromLtResult> task)
        {
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null))
            {
                return;
            }

            LTLocalLanguageCache localLanguageCache = LTLocalCacheManager.LoadLanguages();
            LTLocalProjectMetaCache localProjectMetaCache = LTLocalCacheManager.LoadProjectMeta();

            CommunicateWithLT.UpdateFromLtResult updateFromLtResult = task.Result;

            // Update language pairs data
            localLanguageCache.LanguagePairs = updateFromLtResult.LanguagePairs;
            // The current LanguagePair may itself be IsNew. Since matching uses codes only, a pair
            // the service now lists is swapped for the service entry and its id.
            LanguagePairData languagePairData = InitLanguagePairs(localLanguageCache.LanguagePairs, LanguagePair);
            LanguagePairs = languagePairData.LanguagePairs;
            LanguagePair = languagePairData.ProjectLangPair;

            // Update client data
            localProjectMetaCache.Clients = updateFromLtResult.Clients;
            // With no client selected an empty name is passed, which selects nothing and adds no
            // IsNew entry.
            ClientData clientData = InitClients(localProjectMetaCache.Clients, Client != null ? Client.Name : string.Empty);
            Clients = clientData.Clients;
            Client = clientData.ProjectClient;

            // Update subjects data
            localProjectMetaCache.Subjects = updateFromLtResult.Subjects;
            SubjectData subjectData = InitSubjects(localProjectMetaCache.Subjects, Subject != null ? Subject.Name : string.Empty);
            Subjects = subjectData.Subjects;
            Subject = subjectData.ProjectSubject;

            // Both caches are saved only after all three lists have been assigned, so the saved
            // caches hold the same service lists the view now shows.
            LTLocalCacheManager.SaveLanguages(localLanguageCache);
            LTLocalCacheManager.SaveProjectMeta(localProjectMetaCache);
        }

        private void updatePricingStrategiesFromLTCompleted(System.Threading.Tasks.Task<List<LTPricingStrategy>> task)
        {
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null))
            {
                return;
            }
            LTLocalPricingStrategyCache localPricingCache = LTLocalCacheManager.LoadPricingStrategies();
            List<LTPricingStrategy> pricingStrategies = task.Result;
            localPricingCache.PricingStrategies = pricingStrategies;
            // The selector is rebuilt from the fresh strategies together with the current client,
            // activity and pair, so offers match what the user has chosen since the dialog opened.
            // The cache is saved after that.
            PriceOfferSelectorViewModel.Initialize(pricingStrategies, new LTClient(Client?.Id ?? Guid.Empty, Client?.Name ?? string.Empty), Activity,  LanguagePairToLTFormat());
            LTLocalCacheManager.SavePricingStrategies(localPricingCache);
        }

        private void updateCurrenciesFromLTCompleted(System.Threading.Tasks.Task<List<LTCurrency>> task)
        {
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null))
            {
                return;
            }
            List<LTCurrency> currencies = task.Result;
            // The currencies only reach the selector; nothing here stores them in a local cache.
            PriceOfferSelectorViewModel.UpdateCurrencies(currencies);
        }

        private void uploadLanguagePairToLTCompleted(System.Threading.Tasks.Task<LTLanguagePair> task)
        {
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null))
            {
                return;
            }
            LTLocalLanguageCache localLanguageCache = LTLocalCacheManager.LoadLanguages();
            LTLanguagePair uploadedLanguagePair = task.Result;
            localLanguageCache.LanguagePairs.Add(uploadedLanguagePair);
            LTLocalCacheManager.SaveLanguages(localLanguageCache);
        }

        /// <summary>
        /// Returns null when no language pair is selected. A side with no language throws here.
        /// </summary>
        private LTLanguagePair LanguagePairToLTFormat()
        {
            if (LanguagePair == null)
            {
                return null;
            }

            var lp = new LTLanguagePair();
            // The id is copied as it stands, so an IsNew pair carries the Guid generated for it
            // locally rather than a service id.
            lp.Id = LanguagePair.Id;
            lp.SourceLanguage = LanguagePair.SourceLanguage.LangCode;
            lp.TargetLanguage = LanguagePair.TargetLanguage.LangCode;

            return lp;
        }

        private LTClient ClientToLTFormat()
        {
            // With no client selected this yields Guid.Empty and an empty name. An IsNew client
            // keeps its locally generated id.
            return new LTClient(Client?.Id ?? Guid.Empty, Client?.Name ?? string.Empty);
        }

        /// <summary>
        /// Result holder for InitLanguagePairs. LtLanguagePair is set only when a service pair
        /// matched; ProjectLangPair is also set for an IsNew pair; the list starts empty, so it is
        /// never null.
        /// </summary>
        private class LanguagePairData
        {
            public LanguagePairDisplayed ProjectLangPair;
            public LTLanguagePair LtLanguagePair;

            public List<LanguagePairDisplayed> LanguagePairs = new List<LanguagePairDisplayed>();
        }

        /// <summary>
        /// Result holder for InitClients, following the same pattern: LtClient is set only on a
        /// service match, while ProjectClient may be an IsNew entry.
        /// </summary>
        private class ClientData
        {
            public PriceOfferClient ProjectClient;
            public LTClient LtClient;

            public List<PriceOfferClient> Clients = new List<PriceOfferClient>();
        }

        /// <summary>
        /// Result holder for InitSubjects. It has no service-object field because InitSubjects
        /// keeps only the display entry.
        /// </summary>
        private class SubjectData
        {
            public PriceOfferSubject ProjectSubject;

            public List<PriceOfferSubject> Subjects = new List<PriceOfferSubject>();
        }

        #endregion
    }
}
