/*
 * Builds a window that fills the finances views with random test data and lets a tester switch the
 * shown downsync state and cost calculation issue. Initialization first generates currencies,
 * target languages, documents, users, assignments and pricing strategies into fields. It then
 * derives people-and-prices rows from the distinct activity-language-user assignments, and
 * tasks-and-costs rows from those rows. Both view models are attached to the finances view model,
 * which is hosted in the element host. The steps must run in this order because each one reads
 * lists filled by earlier steps, and all randomness comes from one shared Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;
using RentaZo.Project.ServerProject.Finances;
using RentaZo.Project.ServerProject.Finances.PeopleAndPrices;
using RentaZo.Project.ServerProject.Finances.TasksAndCosts;
using RentaZo.Security.LT;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Test
{
    [NonLocalized]
    public class FinancesTestForm : Form
    {
        /// <summary>
        /// Shared by every generator. No seed is passed, so the generated data differs between
        /// runs.
        /// </summary>
        private static Random random = new Random();

        /// <summary>
        /// Size of the user pool. Every assignment and every default pricing strategy draws its
        /// user from this pool.
        /// </summary>
        private static readonly int usersCount = 50;

        /// <summary>
        /// Reference currency: a row whose actual currency equals it gets the same price in both
        /// price columns.
        /// </summary>
        private static readonly string defaultCurrency = "USD";
        /// <summary>
        /// Also used as the unit of flat-fee rows in the tasks-and-costs data.
        /// </summary>
        private static readonly UC3Units defaultUnit = UC3Units.Word;
        private static readonly bool isDefaultWeighted = true;

        /// <summary>
        /// Removed from the target language list, so no document or assignment uses it as a target.
        /// </summary>
        private static readonly string sourceLangCode = "eng";
        private static readonly string keywords = string.Empty;

        /// <summary>
        /// Percent inputs for generateBool. A value of 85 gives true for 86 of the 101 possible
        /// draws.
        /// </summary>
        private static readonly int hasLTPairPercent = 85;
        private static readonly int hasPricingStrategyPercent = 85;

        /// <summary>
        /// Root view model. The other two view models are stored on it, and it is passed to the
        /// hosted FinancesView.
        /// </summary>
        private FinancesViewModel financesViewModel;
        private PeopleAndPricesViewModel peopleAndPricesViewModel;
        private TasksAndCostsViewModel tasksAndCostsViewModel;

        /// <summary>
        /// Built from assignments, then used as the input from which tasksAndCosts is built.
        /// </summary>
        private List<PersonAndPriceRawDataItem> peopleAndPrices;
        private List<TasksAndCostsRawDataItem> tasksAndCosts;

        private List<string> currencies;
        private List<PricingStrategy> pricingStrategies;
        private List<User> users;
        private List<string> targetLangCodes;
        private List<TasksAndCostsDocumentDetailsViewModel> documents;
        /// <summary>
        /// Random activity-document-language-user tuples from which both row lists are derived.
        /// </summary>
        private List<Assignment> assignments;

        /// <summary>
        /// A null LTId marks a user without a LanguageTerminal pair, which later gives the NoLTPair
        /// price availability.
        /// </summary>
        private class User
        {
            public Guid UserId { get; set; }
            public string Username { get; set; }
            public Guid? LTId { get; set; }
            public LTUserType LTUserType { get; set; }
        }

        /// <summary>
        /// Activity is 1000 for translation, 2000 for the first review and 3000 for the second
        /// review. Both row builders map these codes to roles.
        /// </summary>
        private class Assignment
        {
            public User User { get; set; }
            public TasksAndCostsDocumentDetailsViewModel Document { get; set; }
            public string Language { get; set; }
            public int Activity { get; set; }
        }

        /// <summary>
        /// initialize must run before the SelectedIndex assignments. Moving a combo from no
        /// selection to index 0 raises SelectedIndexChanged, and both handlers use
        /// financesViewModel and tasksAndCostsViewModel.
        /// </summary>
        public FinancesTestForm()
        {
            InitializeComponent();
            initialize();

            cbDownsyncStatus.SelectedIndex = 0;
            cbCostCalculationIssue.SelectedIndex = 0;
        }

        /// <summary>
        /// Documents need targetLangCodes, assignments need documents and users, and pricing
        /// strategies need users, currencies and languages. The finances view model is created
        /// before the other two because they are stored on it.
        /// </summary>
        private void initialize()
        {
            generateCurrencies();
            generateLanguages();
            generateDocuments();
            generateUsers();
            generateAssignments();
            generatePricingStrategies();

            initializeFinances();
            initializePeopleAndPrices();
            initializeTasksAndCosts();

            // Pushes the generated rows into the tasks-and-costs view model, because its
            // constructor does not receive them.
            this.tasksAndCostsViewModel.Update(this.tasksAndCosts);
        }

        #region Initializations
        private void initializeFinances()
        {
            // The cost calculation issue starts as None, which matches the first entry of
            // cbCostCalculationIssue.
            this.financesViewModel = new FinancesViewModel(null)
            {
                DefaultCurrency = FinancesTestForm.defaultCurrency,
                DefaultUnit = FinancesTestForm.defaultUnit,
                IsDefaultWeighted = FinancesTestForm.isDefaultWeighted,
                CostCalculationInfo = new CostCalculationInfo(null, null, CostCalculationIssue.None)
            };

            // Replacing the host's child means each initialization shows a new view bound to the
            // new view model.
            this.ehFinances.Child = new FinancesView(this.financesViewModel, null, this.ehFinances);
        }

        private void initializePeopleAndPrices()
        {
            this.peopleAndPrices = new List<PersonAndPriceRawDataItem>();

            /*
             * We need pairs of Activity-Language-User to make sure that there is only one set of price.
             */
            var pairs = this.assignments.GroupBy(a => new { Activity = a.Activity, Language = a.Language, User = a.User })
                .Select(g => g.Key)
                .ToList();

            // One row is built per distinct key, so a user who translates several documents into
            // the same language gets a single price setting. The anonymous key compares User by
            // reference, because User does not override equality.
            foreach (var pair in pairs)
            {
                // The defaults describe a LanguageTerminal row with neither a strategy nor a flat
                // fee, and the branches below override them.
                PricingStrategy pricingStrategy = null;
                bool isFlatFee = false;
                decimal flatFee = 0;
                string flatFeeCurrency = string.Empty;
                PriceAvailabilities priceAvailability = PriceAvailabilities.LanguageTerminal;

                // Assignee is not associated with LanguageTerminal user
                if (!pair.User.LTId.HasValue)
                {
                    priceAvailability = PriceAvailabilities.NoLTPair;
                }
                else
                {
                    // Pricing strategy
                    bool hasPricingStrategy = generateBool(FinancesTestForm.hasPricingStrategyPercent);
                    if (hasPricingStrategy)
                    {
                        // generateBool(30) is true for 31 of 101 draws, so roughly three in ten
                        // priced pairs use a flat fee instead of a strategy.
                        isFlatFee = generateBool(30);
                        // Flat fee
                        if (isFlatFee)
                        {
                            // Random.Next excludes its upper bound, so the fee is a whole number
                            // from 50 to 199.
                            flatFee = (decimal)random.Next(50, 200);
                            flatFeeCurrency = getRandomItem(this.currencies);
                        }
                        else
                        {
                            // If the strategy list is empty, the row keeps LanguageTerminal
                            // availability with no strategy and no fee, and
                            // initializeTasksAndCosts then treats it as unpriced.
                            pricingStrategy = this.pricingStrategies.Count > 0 ? getRandomItem(this.pricingStrategies) : null;
                        }
                    }
                    else
                    {
                        // An LT-paired user without a strategy is marked NoPrice, while users
                        // without an LT pair are marked NoLTPair above.
                        priceAvailability = PriceAvailabilities.NoPrice;
                    }
                }

                // Translator is the fallback for any other code, but the generated activities are
                // only 1000, 2000 and 3000.
                var role = PersonAndPriceRawDataItem.Roles.Translator;
                switch (pair.Activity)
                {
                    case 1000: // Translation
                        role = PersonAndPriceRawDataItem.Roles.Translator;
                        break;
                    case 2000: // Review1
                        role = PersonAndPriceRawDataItem.Roles.Reviewer1;
                        break;
                    case 3000: // Review2
                        role = PersonAndPriceRawDataItem.Roles.Reviewer2;
                        break;
                }

                // PeopleAndPricesId is the count before adding, which gives ids 0, 1, 2 and so on
                // in insertion order.
                this.peopleAndPrices.Add(new PersonAndPriceRawDataItem
                {
                    PeopleAndPricesId = this.peopleAndPrices.Count,
                    UserId = pair.User.UserId,
                    Username = pair.User.Username,
                    VendorLTId = pair.User.LTId,
                    VendorLTType = pair.User.LTUserType,
                    Language = pair.Language,
                    PricingStrategy = pricingStrategy,
                    Role = role,
                    PriceAvailability = priceAvailability,
                    IsFlatFee = isFlatFee,
                    FlatFeeAmount = flatFee,
                    FlatFeeCurrency = flatFeeCurrency
                });
            }

            // Built from the finished rows plus the fixed source language, default currency and
            // empty keywords. The strategies are handed over separately as test data.
            this.peopleAndPricesViewModel = new PeopleAndPricesViewModel(this.peopleAndPrices, Guid.Empty, string.Empty, FinancesTestForm.keywords, FinancesTestForm.sourceLangCode, FinancesTestForm.defaultCurrency);
            this.peopleAndPricesViewModel.PricingStrategiesTestData = this.pricingStrategies;

            this.financesViewModel.PeopleAndPricesViewModel = this.peopleAndPricesViewModel;
        }

        private void initializeTasksAndCosts()
        {
            // For each people-and-prices row, one tasks-and-costs row is emitted per matching
            // assignment. Each emitted row copies the person's currency and unit and draws random
            // sizes and prices.
            this.tasksAndCosts = new List<TasksAndCostsRawDataItem>();

            /**
             * We need a dictionary for language-role paired lists of PersonAndPriceRawDataItems.
             */
            var peopleAndPricesDictionary = this.peopleAndPrices.GroupBy(pap => new { Role = pap.Role, Language = pap.Language })
                .ToDictionary(g => g.Key, g => g.Select(v => v).ToList());

            // Filling TaskAndCost list based on People and Prices
            foreach (var personAndPrice in this.peopleAndPrices)
            {
                // Each of the three people-and-prices roles has a matching tasks-and-costs role.
                TasksAndCostsRawDataItem.UserRoles userRole = TasksAndCostsRawDataItem.UserRoles.Translator;
                switch (personAndPrice.Role)
                {
                    case PersonAndPriceRawDataItem.Roles.Translator:
                        userRole = TasksAndCostsRawDataItem.UserRoles.Translator;
                        break;
                    case PersonAndPriceRawDataItem.Roles.Reviewer1:
                        userRole = TasksAndCostsRawDataItem.UserRoles.Reviewer1;
                        break;
                    case PersonAndPriceRawDataItem.Roles.Reviewer2:
                        userRole = TasksAndCostsRawDataItem.UserRoles.Reviewer2;
                        break;
                }

                // A flat fee takes precedence: a row counts as strategy-priced only when it is not
                // a flat fee and has a strategy. With neither flag set, the row has an empty
                // currency and a null unit.
                bool hasPricingStrategy = !personAndPrice.IsFlatFee && personAndPrice.PricingStrategy != null;
                bool isFlatFee = personAndPrice.IsFlatFee;
                string currency = string.Empty;
                if (hasPricingStrategy)
                {
                    currency = personAndPrice.PricingStrategy.Currency;
                }
                else if (isFlatFee)
                {
                    currency = personAndPrice.FlatFeeCurrency;
                }

                UC3Units? unit = null;
                if (hasPricingStrategy || isFlatFee)
                {
                    // Flat-fee rows always take the default unit, Word, so only strategy-priced
                    // rows can become hour based.
                    unit = hasPricingStrategy ? personAndPrice.PricingStrategy.Unit : FinancesTestForm.defaultUnit;
                }

                // Applies the activity-to-role mapping in reverse to find the assignments behind
                // this person. Pairs are distinct and user ids are unique, so each assignment is
                // matched by exactly one people-and-prices row.
                var documents = this.assignments.Where(a =>
                        a.User.UserId == personAndPrice.UserId
                        && a.Language == personAndPrice.Language
                        && ((a.Activity == 1000 && personAndPrice.Role == PersonAndPriceRawDataItem.Roles.Translator)
                        || (a.Activity == 2000 && personAndPrice.Role == PersonAndPriceRawDataItem.Roles.Reviewer1)
                        || (a.Activity == 3000 && personAndPrice.Role == PersonAndPriceRawDataItem.Roles.Reviewer2)))
                    .Select(a => a.Document).ToList();

                foreach (TasksAndCostsDocumentDetailsViewModel document in documents)
                {
                    int? sizeDefault = null;
                    int? sizeActual = null;
                    decimal? price = null;
                    decimal? priceActual = null;

                    // In the case of pricingStrategy, we even have different currencies.
                    // Actual unit is the price unit
                    if (hasPricingStrategy)
                    {
                        // Sizes fall in 100 to 9999 and prices in 100 to 999, because the upper
                        // bounds are exclusive. For a USD strategy the actual price equals the
                        // default price; for another currency, such as EUR, it is an independent
                        // draw.
                        sizeDefault = random.Next(100, 10000);
                        sizeActual = random.Next(100, 10000);
                        price = random.Next(100, 1000);
                        priceActual = FinancesTestForm.defaultCurrency == personAndPrice.PricingStrategy.Currency ? price : random.Next(100, 1000);
                    }
                    // In the case of Flat fee, we have only one size and the same size for both columns. Unit is the default unit.
                    else if (isFlatFee)
                    {
                        sizeDefault = random.Next(100, 10000);
                        sizeActual = sizeDefault;
                        price = random.Next(100, 1000);
                        priceActual = FinancesTestForm.defaultCurrency == personAndPrice.FlatFeeCurrency ? price : random.Next(100, 1000);
                    }
                    // Error, no price; we have only one size
                    else
                    {
                        // An unpriced row keeps both prices and the actual size null.
                        sizeDefault = random.Next(100, 10000);
                    }

                    // Only hour-based rows get a time calculation base, drawn uniformly from all
                    // enum values. Other rows keep null.
                    TasksAndCostsTimeCalculationBase? timeCalculationBase = unit == UC3Units.Hours ? getRandomItem(Enum.GetValues(typeof(TasksAndCostsTimeCalculationBase)).OfType<TasksAndCostsTimeCalculationBase>().ToList()) : (TasksAndCostsTimeCalculationBase?)null;

                    // IsEstimation is drawn only for translator rows, where it is true for 51 of
                    // 101 draws. Reviewer rows are never estimations.
                    tasksAndCosts.Add(new TasksAndCostsRawDataItem
                    {
                        DocumentGuid = document.DocumentId,
                        Document = document.DocumentName,
                        Language = personAndPrice.Language,
                        Role = userRole,
                        SizeInDefaultUnit = sizeDefault,
                        PriceInDefaultCurrency = price,
                        SizeInActualUnit = sizeActual,
                        PriceInActualCurrency = priceActual,
                        UserId = personAndPrice.UserId,
                        User = personAndPrice.Username,
                        ActualCurrency = currency,
                        IsHourBased = unit == UC3Units.Hours,
                        ActualUnit = unit,
                        TimeCalculationBase = timeCalculationBase,
                        IsEstimation = userRole == TasksAndCostsRawDataItem.UserRoles.Translator ? generateBool(50) : false
                    });
                }
            }

            // Receives the target languages and the document list. The rows arrive later through
            // Update.
            this.tasksAndCostsViewModel = new TasksAndCostsViewModel(this.financesViewModel, this.targetLangCodes, this.documents, Guid.Empty, null)
            {
                DefaultCurrency = FinancesTestForm.defaultCurrency,
                DefaultUnit = FinancesTestForm.defaultUnit,
                IsDefaultWeighted = FinancesTestForm.isDefaultWeighted,
            };

            this.financesViewModel.TasksAndCostsViewModel = this.tasksAndCostsViewModel;
        }
        #endregion

        #region Generations
        /// <summary>
        /// Creates 15 strategies, and half the time (51 of 101 draws) a strategy is a default one.
        /// A default strategy gets vendor type Normal tied to a random LT-paired user; the others
        /// get another vendor type with no LT id and an empty name. Weights are attached for 51 of
        /// 101 draws and are null otherwise. At least one user must have an LTId, or getRandomItem
        /// receives an empty list and throws.
        /// </summary>
        private void generatePricingStrategies()
        {
            this.pricingStrategies = new List<PricingStrategy>();
            for (int i = 1; i <= 15; i++)
            {
                bool isDefault = generateBool(50);
                var user = isDefault ? getRandomItem(this.users.Where(u => u.LTId.HasValue).ToList()) : null;

                this.pricingStrategies.Add(new PricingStrategy(
                    Guid.NewGuid(), // Guid
                    new PricingStrategyVendor(
                        isDefault ? PricingStrategyVendorType.Normal : generateAnyVendorType(),
                        isDefault ? user.LTId : null,
                        isDefault ? user.Username : string.Empty
                        ),
                    generatePricingStrategyActivity(),
                    string.Format("Pricing strategy {0}", i),
                    generateLanguagePair(this.targetLangCodes),
                    getRandomItem(currencies),
                    generateUnit(),
                    random.Next(1, 100), // Price
                    generateBool(50) ? generateWeights() : null // Weights
                    ));
            }
        }

        /// <summary>
        /// Picks uniformly among all vendor types except Normal, which only default strategies use.
        /// The enum needs at least one other value.
        /// </summary>
        private static PricingStrategyVendorType generateAnyVendorType()
        {
            var vendorTypes = Enum.GetValues(typeof(PricingStrategyVendorType)).OfType<PricingStrategyVendorType>().ToList();
            vendorTypes.Remove(PricingStrategyVendorType.Normal);
            
            return vendorTypes[random.Next(vendorTypes.Count)];
        }

        /// <summary>
        /// Returns Hours for 71 of 101 draws. Otherwise it picks any unit uniformly, Hours
        /// included, so hour-based strategies end up even more common.
        /// </summary>
        private static UC3Units generateUnit()
        {
            // 70% is we generate time based pricing strategy
            if (generateBool(70))
            {
                return UC3Units.Hours;
            }
            else
            {
                Array values = Enum.GetValues(typeof(UC3Units));
                return (UC3Units)values.GetValue(random.Next(values.Length));
            }
        }

        /// <summary>
        /// Nine weights, each a byte from 50 to 100 inclusive, because the upper bound 101 is
        /// exclusive.
        /// </summary>
        private static LTWeightVector generateWeights()
        {
            return new LTWeightVector(
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101),
                (byte)random.Next(50, 101)
            );
        }

        /// <summary>
        /// Draws two codes and recurses until they differ, so the list must contain at least two
        /// distinct codes. With the five target codes, each attempt repeats with probability 5/25 =
        /// 1/5.
        /// </summary>
        private static PricingStrategyLanguagePair generateLanguagePair(List<string> languages)
        {
            string languageOne = getRandomItem(languages);
            string languageTwo = getRandomItem(languages);

            if (languageOne == languageTwo)
                return generateLanguagePair(languages);

            return new PricingStrategyLanguagePair(languageOne, languageTwo);
        }

        /// <summary>
        /// Includes the default currency USD, so some rows keep equal prices in both currencies.
        /// </summary>
        private void generateCurrencies()
        {
            this.currencies = new List<string>
            {
                "EUR", "HUF", "GBP", "JPY", "USD"
            };
        }

        /// <summary>
        /// Users are numbered from 1. LT-paired users (86 of 101 draws) get a new LT id and a type
        /// other than None; the rest get LTUserType.None.
        /// </summary>
        private void generateUsers()
        {
            this.users = new List<User>();
            for (int i = 1; i <= FinancesTestForm.usersCount; i++)
            {
                bool hasLTPair = generateBool(FinancesTestForm.hasLTPairPercent);
                this.users.Add(new User
                {
                    UserId = Guid.NewGuid(),
                    Username = string.Format("User {0}", i),
                    LTId = hasLTPair ? Guid.NewGuid() : (Guid?)null,
                    LTUserType = hasLTPair ? generateLTUserType() : LTUserType.None
                });
            }
        }

        /// <summary>
        /// Picks uniformly among all LT user types except None, which is kept for users without an
        /// LT pair.
        /// </summary>
        private static LTUserType generateLTUserType()
        {
            var ltUserTypes = Enum.GetValues(typeof(LTUserType)).OfType<LTUserType>().ToList();
            ltUserTypes.Remove(LTUserType.None);

            return ltUserTypes[random.Next(ltUserTypes.Count)];
        }

        /// <summary>
        /// Builds a lowercase string of 5 to 19 letters. If that string already occurs in
        /// existingStrings, it recurses until it draws a new one.
        /// </summary>
        private static string generateString(List<string> existingStrings)
        {
            string validChars = "abcdefghijklmnopqrstuvwxyz";
            int length = random.Next(5, 20);

            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = validChars[random.Next(validChars.Length)];
            }
            string username = new string(chars);

            if (existingStrings.Any(u => u == username))
                return generateString(existingStrings);

            return username;
        }

        /// <summary>
        /// Picks uniformly from every activity value defined by the enum.
        /// </summary>
        private static UC3PricingStrategyActivities generatePricingStrategyActivity()
        {
            Array values = Enum.GetValues(typeof(UC3PricingStrategyActivities));
            return (UC3PricingStrategyActivities)values.GetValue(random.Next(values.Length));
        }

        private void generateLanguages()
        {
            this.targetLangCodes = new List<string>
            {
                "dan", "dut", "eng", "fre", "ger", "hun"
            };

            // Leaves five target codes: dan, dut, fre, ger and hun.
            this.targetLangCodes.Remove(FinancesTestForm.sourceLangCode);
        }

        /// <summary>
        /// Adds five documents, each repeated once per target language with the same document id
        /// but its own second Guid. With five targets that gives 25 entries, named Document1.txt to
        /// Document5.txt.
        /// </summary>
        private void generateDocuments()
        {
            this.documents = new List<TasksAndCostsDocumentDetailsViewModel>();

            for (int d = 1; d <= 5; d++)
            {
                Guid documentId = Guid.NewGuid();

                foreach (string lang in this.targetLangCodes)
                {
                    this.documents.Add(new TasksAndCostsDocumentDetailsViewModel(documentId, Guid.NewGuid(), string.Format("Document{0}.txt", d), lang));
                }
            }
        }

        /// <summary>
        /// For every target language and every document entry, translation, first review and second
        /// review are each included independently (51 of 101 draws). The user is drawn from the
        /// whole pool, LT-paired or not. The inner loop covers the entries of all languages, so 5
        /// languages times 25 entries give 125 combinations.
        /// </summary>
        private void generateAssignments()
        {
            this.assignments = new List<Assignment>();

            foreach (string lang in this.targetLangCodes)
            {
                foreach (TasksAndCostsDocumentDetailsViewModel document in this.documents)
                {
                    bool hasTranslation = generateBool(50);
                    bool hasReview1 = generateBool(50);
                    bool hasReview2 = generateBool(50);

                    if (hasTranslation)
                    {
                        assignments.Add(
                            new Assignment
                            {
                                Activity = 1000,
                                Document = document,
                                Language = lang,
                                User = getRandomItem(users)
                            }
                        );
                    }

                    if (hasReview1)
                    {
                        assignments.Add(
                            new Assignment
                            {
                                Activity = 2000,
                                Document = document,
                                Language = lang,
                                User = getRandomItem(users)
                            }
                        );
                    }

                    if (hasReview2)
                    {
                        assignments.Add(
                            new Assignment
                            {
                                Activity = 3000,
                                Document = document,
                                Language = lang,
                                User = getRandomItem(users)
                            }
                        );
                    }
                }
            }
        }

        // An activity can be Translation, Review1 or Review2
        private static int generateRandomProjectActivity()
        {
            // Next(1, 4) yields 1, 2 or 3, so the result is 1000, 2000 or 3000, the codes
            // Assignment.Activity uses.
            return random.Next(1, 4) * 1000;
        }

        /// <summary>
        /// Uniform pick. An empty list makes Next(0) return 0, so the indexer throws.
        /// </summary>
        private static T getRandomItem<T>(List<T> items)
        {
            return items[random.Next(items.Count)];
        }

        /**
         * The parameter represents in percent how many times we should return with true
         */
        private static bool generateBool(int truePercent)
        {
            // Next(101) returns 0 to 100, so the result is true for truePercent + 1 of the 101
            // values. For example, 50 gives 51/101, 0 still gives 1/101, and 100 or more is always
            // true.
            return truePercent >= random.Next(101);
        }
        #endregion

        #region Test interactions
        private void cbDownsyncStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The indexes follow the item order set in InitializeComponent. With no selection
            // (-1), no branch runs and the model is left unchanged.
            int index = this.cbDownsyncStatus.SelectedIndex;

            // In progress
            if (index == 0)
            {
                this.financesViewModel.DownsyncInfo = null;
                this.financesViewModel.IsDownsyncInProgress = true;
            }
            // Successful
            else if (index == 1)
            {
                // The timestamp is the current UTC time. Only the unsuccessful case passes an
                // error text.
                this.financesViewModel.DownsyncInfo = new LTTimelogDownsyncInfo(DateTime.UtcNow, null, null);
                this.financesViewModel.IsDownsyncInProgress = false;
            }
            // Unsuccessful
            else if (index == 2)
            {
                this.financesViewModel.DownsyncInfo = new LTTimelogDownsyncInfo(DateTime.UtcNow, null, "Some error");
                this.financesViewModel.IsDownsyncInProgress = false;
            }
        }

        private void cbCostCalculationIssue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 4 ('All') combines the three issues as flags.
            int index = this.cbCostCalculationIssue.SelectedIndex;

            if (index == 0) // None
            {
                this.financesViewModel.CostCalculationInfo = new CostCalculationInfo(null, null, CostCalculationIssue.None);
            }
            else if (index == 1) // Not all files have been analyzed
            {
                this.financesViewModel.CostCalculationInfo = new CostCalculationInfo(null, null, CostCalculationIssue.NotAllFilesAreAnalyzed);
            }
            else if (index == 2) // Some vendors don't have price for this activity
            {
                this.financesViewModel.CostCalculationInfo = new CostCalculationInfo(null, null, CostCalculationIssue.VendorWithoutPricing);
            }
            else if (index == 3) // Not all exchange rates are available
            {
                this.financesViewModel.CostCalculationInfo = new CostCalculationInfo(null, null, CostCalculationIssue.NotAllExchangeRatesAvailable);
            }
            else if (index == 4) // Detailed report can't be generated because of more than one issue
            {
                this.financesViewModel.CostCalculationInfo = new CostCalculationInfo(null, null, CostCalculationIssue.NotAllFilesAreAnalyzed | CostCalculationIssue.VendorWithoutPricing | CostCalculationIssue.NotAllExchangeRatesAvailable);
            }

            // Runs after every selection change, so the tasks-and-costs view model receives the
            // rows again with the new issue already set.
            this.tasksAndCostsViewModel.Update(this.tasksAndCosts);
        }

        private void btnReinitialize_Click(object sender, EventArgs e)
        {
            // Rebuilds all data, all view models and the hosted view. The combo boxes keep their
            // selection but their handlers do not run again. The new finances view model therefore
            // starts with no cost calculation issue and without the handler-set downsync values,
            // whatever the boxes show.
            this.initialize();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Container for designer-created components, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Integration.ElementHost ehFinances;
        private System.Windows.Forms.ComboBox cbDownsyncStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbCostCalculationIssue;
        private System.Windows.Forms.Button btnReinitialize;

        /// <summary>
        /// Disposes the designer components when disposing is true, then lets the base form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The element host sits below the top row of controls and is anchored on all sides, so it
        /// resizes with the form. The order of the combo items must match the index checks in the
        /// two SelectedIndexChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.ehFinances = new System.Windows.Forms.Integration.ElementHost();
            this.cbDownsyncStatus = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbCostCalculationIssue = new System.Windows.Forms.ComboBox();
            this.btnReinitialize = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ehFinances
            // 
            this.ehFinances.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ehFinances.Location = new System.Drawing.Point(0, 36);
            this.ehFinances.Name = "ehFinances";
            this.ehFinances.Size = new System.Drawing.Size(784, 525);
            this.ehFinances.TabIndex = 0;
            this.ehFinances.TabStop = false;
            this.ehFinances.Text = "elementHost1";
            this.ehFinances.Child = null;
            // 
            // cbDownsyncStatus
            // 
            this.cbDownsyncStatus.FormattingEnabled = true;
            this.cbDownsyncStatus.Items.AddRange(new object[] {
            "In progress",
            "Successful",
            "Unsuccessful"});
            this.cbDownsyncStatus.Location = new System.Drawing.Point(196, 8);
            this.cbDownsyncStatus.Name = "cbDownsyncStatus";
            this.cbDownsyncStatus.Size = new System.Drawing.Size(136, 21);
            this.cbDownsyncStatus.TabIndex = 1;
            this.cbDownsyncStatus.SelectedIndexChanged += new System.EventHandler(this.cbDownsyncStatus_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(104, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Downsync status";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(352, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(109, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Cost calculation issue";
            // 
            // cbCostCalculationIssue
            // 
            this.cbCostCalculationIssue.FormattingEnabled = true;
            this.cbCostCalculationIssue.Items.AddRange(new object[] {
            "None",
            "Not all files are analyzed",
            "Some vendors don\'t have pricing",
            "Not all exchange rates are available",
            "All"});
            this.cbCostCalculationIssue.Location = new System.Drawing.Point(464, 8);
            this.cbCostCalculationIssue.Name = "cbCostCalculationIssue";
            this.cbCostCalculationIssue.Size = new System.Drawing.Size(136, 21);
            this.cbCostCalculationIssue.TabIndex = 4;
            this.cbCostCalculationIssue.SelectedIndexChanged += new System.EventHandler(this.cbCostCalculationIssue_SelectedIndexChanged);
            // 
            // btnReinitialize
            // 
            this.btnReinitialize.Location = new System.Drawing.Point(8, 8);
            this.btnReinitialize.Name = "btnReinitialize";
            this.btnReinitialize.Size = new System.Drawing.Size(75, 24);
            this.btnReinitialize.TabIndex = 5;
            this.btnReinitialize.Text = "Reinitialize";
            this.btnReinitialize.UseVisualStyleBackColor = true;
            this.btnReinitialize.Click += new System.EventHandler(this.btnReinitialize_Click);
            // 
            // FinancesTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.btnReinitialize);
            this.Controls.Add(this.cbCostCalculationIssue);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbDownsyncStatus);
            this.Controls.Add(this.ehFinances);
            this.MinimumSize = new System.Drawing.Size(600, 300);
            this.Name = "FinancesTestForm";
            this.Text = "Finances Test Form";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
