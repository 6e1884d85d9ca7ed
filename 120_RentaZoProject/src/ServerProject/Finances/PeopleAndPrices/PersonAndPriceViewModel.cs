/*
 * Presents one person's assignment in a language role and turns its pricing into display text and
 * into a transfer object. A price is either strategy based (unit price, currency, unit and
 * optional description) or a flat fee (amount and currency). priceAvailability marks rows with no
 * price or no pair, and those states take precedence in the text. Properties use the MvvmLight Set
 * helper, which raises PropertyChanged only when a value changes. Price is computed on each read,
 * and ToUserWithPrice picks one of three UserWithPrice subtypes from the same fields.
 */
using GalaSoft.MvvmLight;
using RentaZo.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;
using RentaZo.Security.LT;
using System;
using System.Globalization;
using System.Threading;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
    class PersonAndPriceViewModel : ViewModelBase
    {
        private PriceAvailabilities priceAvailability;
        private Guid userId;
        private string username;
        private Guid? vendorLTId;
        private LTUserType vendorLTType;
        private int peopleAndPricesId;
        private PricingStrategy pricingStrategy;
        private bool isFlatFee;
        private decimal flatFeeAmount;
        private string flatFeeCurrency;
        /// <summary>
        /// Fixed four decimals, so 12.5 shows as 12.5000 with the culture's decimal separator.
        /// </summary>
        private string priceFormatString = "0.0000";

        /// <summary>
        /// The hierarchy builder fills this instance through an object initializer, so every field
        /// comes from the raw row.
        /// </summary>
        public PersonAndPriceViewModel()
        {
        }

        /// <summary>
        /// Only identity is set. The price fields keep their defaults, so with no strategy and no
        /// flat fee, Price is empty unless the default availability is NoPrice or NoLTPair.
        /// </summary>
        public PersonAndPriceViewModel(Guid userId, string username, int peopleAndPricesId)
        {
            this.userId = userId;
            this.username = username;
            this.peopleAndPricesId = peopleAndPricesId;
        }

        public PersonAndPriceViewModel(Guid userId, string username, int peopleAndPricesId, PricingStrategy pricingStrategy)
        {
            this.userId = userId;
            this.username = username;
            this.peopleAndPricesId = peopleAndPricesId;
            // A null strategy marks the person as unpriced, so Price shows the not-found text
            // instead of a formatted number.
            this.priceAvailability = pricingStrategy == null ? PriceAvailabilities.NoPrice : PriceAvailabilities.LanguageTerminal;
            this.pricingStrategy = pricingStrategy;
            this.isFlatFee = false;
            this.flatFeeAmount = default(decimal);
            // This goes through the property rather than the field, so it raises PropertyChanged
            // during construction.
            this.FlatFeeCurrency = string.Empty;
        }

        public PersonAndPriceViewModel(Guid userId, string username, int peopleAndPricesId, decimal flatFeeAmount, string flatFeeCurrency)
        {
            this.userId = userId;
            this.username = username;
            this.peopleAndPricesId = peopleAndPricesId;
            // Flat-fee rows get the LanguageTerminal availability and no strategy, so both Price
            // and ToUserWithPrice take their flat-fee branch.
            this.priceAvailability = PriceAvailabilities.LanguageTerminal;
            this.pricingStrategy = null;
            this.isFlatFee = true;
            this.flatFeeAmount = flatFeeAmount;
            this.flatFeeCurrency = flatFeeCurrency;
        }

        public string PriceFormatString
        {
            get { return this.priceFormatString; }
            set
            {
                this.Set(() => this.priceFormatString, ref this.priceFormatString, value);
            }
        }

        public string Price
        {
            get
            {
                // Availability is checked first, so the NoPrice or NoLTPair text wins even when a
                // strategy or flat fee is present.
                if (this.priceAvailability == PriceAvailabilities.NoPrice)
                {
                    return RentaZoResourceManager.Instance.GetString("ServerProject.PeopleAndPrices.NoPriceFound");
                }
                if (this.priceAvailability == PriceAvailabilities.NoLTPair)
                {
                    return RentaZoResourceManager.Instance.GetString("ServerProject.PeopleAndPrices.NoPairInLT");
                }
                if (this.pricingStrategy != null && !this.isFlatFee)
                {
                    // The number uses the current culture's format. UnitPrice 0.12 with currency
                    // EUR and unit Word gives "0.1200 EUR / " plus the localized word text; under
                    // a culture such as de-DE the separator is a comma.
                    NumberFormatInfo provider = CultureInfo.CurrentCulture.NumberFormat;
                    string price = this.pricingStrategy.UnitPrice.ToString(this.priceFormatString, provider);

                    string text = string.Format("{0} {1} / {2}", price, this.pricingStrategy.Currency, this.getLocalizedUnit(this.pricingStrategy.Unit));
                    // A blank or whitespace-only description is left out; any other goes on a
                    // second line in brackets.
                    if (!string.IsNullOrWhiteSpace(this.pricingStrategy.Description))
                    {
                        text = text + Environment.NewLine + $"({this.pricingStrategy.Description})";
                    }
                    return text;
                }
                else if (this.isFlatFee)
                {
                    // This is reached whenever isFlatFee is true, even if a strategy is also set;
                    // an amount of 250 in USD reads "250.0000 USD".
                    NumberFormatInfo provider = CultureInfo.CurrentCulture.NumberFormat;
                    string price = this.flatFeeAmount.ToString(this.priceFormatString, provider);
                    
                    // The outer format call uses the UI culture, while the number itself was
                    // already formatted with the current culture.
                    return string.Format(Thread.CurrentThread.CurrentUICulture, "{0} {1}", price, this.flatFeeCurrency);
                }
                else
                {
                    // A row with neither a strategy nor a flat fee, and availability other than
                    // the two missing states, shows nothing.
                    return string.Empty;
                }
            }
        }

        private string getLocalizedUnit(UC3Units unit)
        {
            // Only these three units have texts; any other value throws, and that exception
            // escapes from the Price getter.
            switch (unit)
            {
                case UC3Units.Character:
                    return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Character", null);
                case UC3Units.Word:
                    return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Word", null);
                case UC3Units.Hours:
                    return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Hour", null);
                default:
                    throw new System.Exception("Invalid unit");
            }
        }

        public PriceAvailabilities PriceAvailability
        {
            get { return this.priceAvailability; }
            set
            {
                this.Set(() => this.PriceAvailability, ref this.priceAvailability, value);
            }

        }

        /// <summary>
        /// Id of the user.
        /// Use this Guid to reference the user along the way, as usernames will become invalid if the user gets renamed.
        /// </summary>
        public Guid UserId
        {
            get { return this.userId; }
            set
            {
                this.Set(() => this.UserId, ref this.userId, value);
            }
        }

        /// <summary>
        /// Userneme of the user.
        /// </summary>
        public string Username
        {
            get { return this.username; }
            set
            {
                this.Set(() => this.Username, ref this.username, value);
            }
        }

        /// <summary>
        /// The ID of the Language Terminal this user belongs to.
        /// </summary>
        public Guid? VendorLTId
        {
            get { return this.vendorLTId; }
            set
            {
                this.Set(() => this.VendorLTId, ref this.vendorLTId, value);
            }
        }

        /// <summary>
        /// Type of the Language Terminal this user belongs to, if any.
        /// </summary>
        public LTUserType VendorLTType
        {
            get { return this.vendorLTType; }
            set
            {
                this.Set(() => this.VendorLTType, ref this.vendorLTType, value);
            }
        }

        /// <summary>
        /// Id of the role entity in the rentaZo project.
        /// </summary>
        public int PeopleAndPricesId
        {
            get { return this.peopleAndPricesId; }
            set
            {
                this.Set(() => this.PeopleAndPricesId, ref this.peopleAndPricesId, value);
            }
        }

        /// <summary>
        /// Pricing strategy for this user, if this user belongs to a language terminal.
        /// </summary>
        public PricingStrategy PricingStrategy
        {
            get { return this.pricingStrategy; }
            set
            {
                this.Set(() => this.PricingStrategy, ref this.pricingStrategy, value);
            }
        }

        /// <summary>
        /// Flat fee usage for this user, if this user belongs to a language terminal.
        /// </summary>
        public bool IsFlatFee
        {
            get { return this.isFlatFee; }
            set
            {
                this.Set(() => this.IsFlatFee, ref this.isFlatFee, value);
            }
        }
        

        /// <summary>
        /// Flat fee amount for this user, if this user belongs to a language terminal
        /// </summary>
        public decimal FlatFeeAmount
        {
            get { return this.flatFeeAmount; }
            set
            {
                this.Set(() => this.FlatFeeAmount, ref this.flatFeeAmount, value);
            }
        }

        /// <summary>
        /// Flat fee currency for this user, if this user belongs to a language terminal
        /// </summary>
        public string FlatFeeCurrency
        {
            get { return this.flatFeeCurrency;}
            set
            {
                this.Set(() => this.FlatFeeCurrency, ref this.flatFeeCurrency, value);
            }
        }

        public UserWithPrice ToUserWithPrice(string targetLanguage, UC3ProjectActivities activity)
        {
            // The strategy is tested before isFlatFee, so when both are present the strategy
            // version is built; Price checks them the other way round. Availability travels as its
            // int value.
            if(this.pricingStrategy != null)
            {
                return new UserWithStrategyBasedPrice(this.peopleAndPricesId, this.userId, this.username, targetLanguage,
                this.vendorLTId, this.vendorLTType, activity, (int)this.PriceAvailability, this.pricingStrategy);
            }else if (this.isFlatFee)
            {
                return new UserWithFlatFeeBasedPrice(this.peopleAndPricesId, this.userId, this.username, targetLanguage,
                this.vendorLTId, this.vendorLTType, activity, (int)this.PriceAvailability, this.flatFeeAmount, this.flatFeeCurrency);
            }else 
            {
                // With neither a strategy nor a flat fee, the user is sent without a price but
                // still carries its availability.
                return new UserWithoutPrice(this.peopleAndPricesId, this.userId, this.username, targetLanguage,
                this.vendorLTId, this.vendorLTType, activity, (int)this.PriceAvailability);
            }
        }
    }
}
